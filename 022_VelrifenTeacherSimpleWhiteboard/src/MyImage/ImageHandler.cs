/*
 * Lets the user drag an image on the board and records each finished drag as an undoable command.
 * Mouse-down selects the image and swaps its adorners for a new outer action bar and an
 * ImageAdorner. It then notes the pointer position, snapshots the model into oldImageModel and
 * captures the mouse. Mouse-move moves the Margin relative to that snapshot. Mouse-up turns a real
 * move into an ImageStateChangeCmd and shows the bar again. The three handlers share
 * isMouseLeftDown, startPoint and oldImageModel, so they rely on down coming before move and up.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Nelibur.ObjectMapper;
using System.Windows.Documents;

namespace Velrifen.TeacherSimple.Whiteboard.MyImage
{
    public class ImageHandler
    {
        Image currentImage;
        ImageModel currentImageModel;
        ImageController controller;

        bool isMouseLeftDown;
        private Point startPoint;

        /// <summary>
        /// Copy of the model taken at mouse-down, which keeps it apart from later changes to
        /// currentImageModel. It is the base for offsets while dragging and the "old" state kept in
        /// the command.
        /// </summary>
        ImageModel oldImageModel;
        ImageOutsideAdorner outsideAdorner;

        public ImageHandler(ImageController imageController, Image image, ImageModel imageModel)
        {
            controller = imageController;
            currentImage = image;
            currentImageModel = imageModel;

            image.PreviewMouseLeftButtonDown += Image_PreviewMouseLeftButtonDown;
            image.PreviewMouseMove += Image_PreviewMouseMove;
            image.PreviewMouseLeftButtonUp += Image_PreviewMouseLeftButtonUp;           
            
        }

        void Image_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isMouseLeftDown)
            {
                Image image = sender as Image;
                // If the pointer comes up where it went down, the click only selects and no
                // command is recorded.
                if (e.GetPosition(controller.Parent) != startPoint)
                {
                    // The new state is a fresh copy of the snapshot with only Left and Top
                    // changed. It is then copied into the shared currentImageModel, so the model
                    // matches the moved element while the command holds its own before and after
                    // states.
                    ImageModel newImageModel = new ImageModel();
                    TinyMapper.Map<ImageModel, ImageModel>(oldImageModel, newImageModel);
                    newImageModel.Left = image.Margin.Left;
                    newImageModel.Top = image.Margin.Top;
                    TinyMapper.Map<ImageModel, ImageModel>(newImageModel, currentImageModel);
                    ImageStateChangeCmd cmd = new ImageStateChangeCmd(
                         currentImageModel, controller, oldImageModel, newImageModel);
                    controller.CommandMgr.Enqueue(cmd);
                }
                image.ReleaseMouseCapture();
                isMouseLeftDown = false;
                if (outsideAdorner != null)
                {
                    outsideAdorner.ShowBar();
                }
                e.Handled = true;
            }
        }

        void Image_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseLeftDown && e.LeftButton == MouseButtonState.Pressed)
            {
                Image image = sender as Image;
                Point endPoint = e.GetPosition(controller.Parent);
                double offsetY = endPoint.Y - startPoint.Y;
                double offsetX = endPoint.X - startPoint.X;    
                // Example: snapshot Left 100, Top 50, press at (200, 200), pointer now at (230,
                // 190) gives a Margin of (130, 40).
                image.Margin = new Thickness(oldImageModel.Left + offsetX,
                        oldImageModel.Top + offsetY, 0, 0);
            }
        }

        void Image_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseLeftDown = true;
            Image image = sender as Image;
            // Any adorners already on this image are removed first, so repeated presses do not
            // pile up bars and handles.
            AdornerLayer l = AdornerLayer.GetAdornerLayer(image);
            Adorner[] adorner = l.GetAdorners(image);
            if (adorner != null && adorner.Length > 0)
            {
                foreach (Adorner a in adorner)
                {
                    l.Remove(a);
                }
            }

            outsideAdorner = new ImageOutsideAdorner(image, controller);
            l.Add(outsideAdorner);
            var imageAdorner = new ImageAdorner(controller, currentImageModel, image, outsideAdorner);
            l.Add(imageAdorner);
            controller.OnShapeSelected(image);
            startPoint = e.GetPosition(controller.Parent);

            oldImageModel = new ImageModel();
            TinyMapper.Map<ImageModel, ImageModel>(currentImageModel, oldImageModel);

            // Capturing the mouse keeps move and up events coming to this image even when the
            // pointer leaves it during a fast drag.
            image.CaptureMouse();
            e.Handled = true;
            outsideAdorner.HideBar();
        }
    }
}
