/*
 * Undoable change of an image's position, size, rotation and z-index between two saved ImageModel
 * snapshots. Undo and Redo run the same steps with the old or new snapshot. They find the live
 * element through the controller's GetEx, apply the snapshot to it, then copy the snapshot into
 * the shared model so later drags start from the restored state.
 */
using Velrifen.TeacherSimple.Whiteboard.MyUtility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Nelibur.ObjectMapper;

namespace Velrifen.TeacherSimple.Whiteboard.MyImage
{
    public class ImageStateChangeCmd : CommandItem
    {
        ImageController controller;
        /// <summary>
        /// The model instance registered with the controller. It must stay the same object, since
        /// GetEx looks it up by reference and TinyMapper only overwrites its properties.
        /// </summary>
        ImageModel currentImage;
        ImageModel oldImageModel;
        ImageModel newImageModel;
        public ImageStateChangeCmd(ImageModel image,
            ImageController imageController, ImageModel oldState,
            ImageModel newState) : base()
        {
            currentImage = image;
            controller = imageController;
            oldImageModel = oldState;
            newImageModel = newState;
        }       

        public override void Undo()
        {
            Image image = controller.GetEx(currentImage);
            image.Margin = new Thickness(oldImageModel.Left, oldImageModel.Top, 0, 0);
            image.Width = oldImageModel.Width;
            image.Height = oldImageModel.Height;
            // The rotation is rebuilt from scratch around the image's centre. For example, a
            // 200×100 image with Angle 30 turns 30 degrees about (100, 50).
            Matrix matrix = new Matrix();
            matrix.RotateAt(oldImageModel.Angle,
                oldImageModel.Width / 2, oldImageModel.Height / 2);
            image.RenderTransform = new MatrixTransform(matrix);

            // The z-index is set on the element directly, then the whole snapshot is copied into
            // the model so both agree.
            Panel.SetZIndex(image, oldImageModel.ZIndex);
            TinyMapper.Map<ImageModel, ImageModel>(oldImageModel, currentImage);
        }

        public override void Redo()
        {
            Image image = controller.GetEx(currentImage);
            image.Margin = new Thickness(newImageModel.Left, newImageModel.Top, 0, 0);
            image.Width = newImageModel.Width;
            image.Height = newImageModel.Height;
            Matrix matrix = new Matrix();
            matrix.RotateAt(newImageModel.Angle,
                newImageModel.Width / 2, newImageModel.Height / 2);
            image.RenderTransform = new MatrixTransform(matrix);

            Panel.SetZIndex(image, newImageModel.ZIndex);
            TinyMapper.Map<ImageModel, ImageModel>(newImageModel, currentImage);
        }
    }
}
