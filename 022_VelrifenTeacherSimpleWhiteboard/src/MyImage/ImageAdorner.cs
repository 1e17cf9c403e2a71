using System.Windows.Controls;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyImage
{
    /// <summary>
    /// The selection frame of a picture; its action bar is the outside adorner.
    /// </summary>
    public class ImageAdorner : SelectionFrameAdorner
    {
        public ImageAdorner(ImageController imageController, ImageModel imageModel, Image image, ImageOutsideAdorner outsideAdorner)
            : base(image)
        {
        }
    }
}
