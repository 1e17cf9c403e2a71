using System.Windows.Controls;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyImage
{
    /// <summary>
    /// A picture put on or taken off a board; isAdd picks the direction. The picture is held by
    /// its model: re-adding builds a new element from it, removing finds the element the
    /// controller now shows for it.
    /// </summary>
    public class ImageAddOrRemoveCmd : CommandItem
    {
        ImageModel currentImageModel;
        ImageController controller;
        bool _isAdd;
        int _zIndex;

        public ImageAddOrRemoveCmd(ImageModel imageModel, ImageController imageController, bool isAdd, int zIndex)
        {
            currentImageModel = imageModel;
            controller = imageController;
            _isAdd = isAdd;
            _zIndex = zIndex;
        }

        public override void Undo()
        {
            if (_isAdd)
                Remove();
            else
                Add();
        }

        public override void Redo()
        {
            if (_isAdd)
                Add();
            else
                Remove();
        }

        private void Add()
        {
            Image image = controller.Create(currentImageModel);
            image.Tag = new ImageHandler(controller, image, currentImageModel);
            controller.OnAdded(image, _zIndex);
            controller.OnAddedEx(currentImageModel, image);
        }

        private void Remove()
        {
            Image image = controller.GetEx(currentImageModel);
            if (image != null)
                controller.OnRemoved(image);
        }
    }
}
