using System.Windows;
using System.Windows.Controls;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyImage
{
    /// <summary>
    /// The action bar of a selected picture.
    /// </summary>
    public partial class ImageActionView : UserControl
    {
        Image _image;
        ImageController _imageController;

        public ImageActionView(Image image, ImageController imageController)
        {
            InitializeComponent();
            _image = image;
            _imageController = imageController;
        }

        /// <summary>
        /// The remove command is queued before the picture is removed; it keeps the picture's
        /// z-index for undo. The bar closes itself, as the picture controller's removal leaves
        /// the adorners to the adorner layer.
        /// </summary>
        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            outsidePopup.IsOpen = false;
            CommandItem cmd = _imageController.GetRemoveCmd(_image, Panel.GetZIndex(_image));
            _imageController.CommandMgr.Enqueue(cmd);
            _imageController.OnRemoved(_image);
        }
    }
}
