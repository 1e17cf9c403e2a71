/*
 * Shows a picture resource and hands zoom, drag and wheel handling to a PictureProcessing object
 * built over img, scrollViewer and content. Touch manipulations on img send each frame's scale and
 * translation deltas to it. Left-button drags on content send the total pointer offset from the
 * press point, applied to the transform offset saved at press time. When a gesture ends,
 * PictureProcess.TurnPage must accept the horizontal move. Turn then also requires more than half
 * the scroll viewer's width before it moves the view model and shows the new file. The first
 * Loaded event shows the starting file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfUtility;
using WpfUtility.PictureProcess;

namespace ResourceBrowser.Views
{
    /// <summary>
    /// PictureView.xaml 的交互逻辑
    /// </summary>
    public partial class PictureView : UserControl,IBaseView
    {
        public PictureView(IBrowseHandler iBrowseHandler)
        {
            InitializeComponent();
            Loaded += PictureView_Loaded;
            // The view model gets this view as well as the browse handler.
            ViewModel = new PictureViewModel(this,iBrowseHandler);
            ViewModel.CanClockwise = true;
            ViewModel.CanMagnify = true;
            ViewModel.CanShrink = true;
            img.IsManipulationEnabled = true;
            content.IsManipulationEnabled = true;
            img.ManipulationStarting += img_ManipulationStarting;
            img.ManipulationDelta += img_ManipulationDelta;
            img.ManipulationCompleted += img_ManipulationCompleted;
            // While loaded, a display settings change resets the image transform to identity through
            // the handler below.
            Unloaded += PictureView_Unloaded;
            // Built after InitializeComponent so the named elements it receives already exist.
            PictureProcess = new PictureProcessing(img, scrollViewer, content);
        }

        public PictureProcessing PictureProcess { get; private set; }

        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree; this flag limits the
        /// initial image load to the first time.
        /// </summary>
        bool isLoad = false;

        private void PictureView_Loaded(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            if (!isLoad)
            {
                isLoad = true;
                if (File.Exists(ViewModel.ResourceFile.FileFullName))
                {
                    PictureProcess.ShowImage(ViewModel.ResourceFile.FileFullName);
                }
                else
                {
                    // A missing file clears the image instead of passing a bad path to ShowImage.
                    img.Source = null;
                }
            }
        }

        private void PictureView_Unloaded(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        #region IBaseView 接口

        public PictureViewModel ViewModel
        {
            get { return this.DataContext as PictureViewModel; }
            set { this.DataContext = value; }
        }

        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // new Matrix() is the identity, so any zoom and pan on the image is discarded.
            matrixTransform.Matrix = new Matrix();
        }

        #endregion

        /// <summary>
        /// Example: with a scrollViewer ActualWidth of 600, the offset must be above 300 or below -300;
        /// exactly 300 does not turn.
        /// </summary>
        public bool CanPageTurn(double offsetX)
        {
            var isDragEnd = false;

            if (offsetX > 0)
            {
                if (offsetX > scrollViewer.ActualWidth / 2)
                    isDragEnd = true;
            }
            else if (offsetX < 0)
            {
                if (-offsetX > scrollViewer.ActualWidth / 2)
                    isDragEnd = true;
            }
            return isDragEnd;

        }

        /// <summary>
        /// A positive offset (drag right) goes back and a negative one goes forward. After the view
        /// model moves, the new current file is shown through PictureProcessing.
        /// </summary>
        private void Turn(double offsetX)
        {
            if (offsetX > 0)
            {
                if (CanPageTurn(offsetX) &&  ViewModel.CanPrevious)
                {                    
                        ViewModel.Previous();
                        PictureProcess.ShowImage(ViewModel.ResourceFile.FileFullName);
                }               
            }
            else if (offsetX < 0)
            {
                if (CanPageTurn(offsetX) &&  ViewModel.CanNext)
                {
                        ViewModel.Next();
                        PictureProcess.ShowImage(ViewModel.ResourceFile.FileFullName);
                }
            }
        }

        private void img_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            var x = e.TotalManipulation.Translation.X;
            var ma = img.RenderTransform.Value;
            if (PictureProcess.TurnPage(x))
            {
                Turn(x);
            }
        }

        private void img_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            var ma = img.RenderTransform.Value;
            var delta = e.DeltaManipulation;

            // Scale deltas go into DeltaX and DeltaY and translation into TranslateX and
            // TranslateY, with the image's current render matrix passed alongside.
            var pm = new PictureModel
            {
                DeltaX = delta.Scale.X,
                DeltaY = delta.Scale.Y,
                TranslateX = delta.Translation.X,
                TranslateY = delta.Translation.Y
            };
            PictureProcess.ManipulationDelta(pm, ma);
        }

        private void img_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Manipulation coordinates are reported relative to scrollViewer, which the image's
            // render transform does not move.
            e.ManipulationContainer = scrollViewer;
            e.Mode = ManipulationModes.All;
        }

        Point startPoint;
        Point startOffset;
        private void content_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var ma = img.RenderTransform.Value;
            // Measured against scrollViewer, which the image's render transform does not move, so
            // the offset reflects real pointer travel.
            startPoint = Mouse.GetPosition(scrollViewer);
            startOffset = new Point(ma.OffsetX, ma.OffsetY);
            PictureProcess.DoMouseDown(ma);
            img.CaptureMouse();
            // Handling the press keeps it from bubbling further.
            e.Handled = true;
        }

        private void content_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var mp = Mouse.GetPosition(scrollViewer);
            // A release without a press on the picture (no capture) turns no page.
            var x = img.IsMouseCaptured ? mp.X - startPoint.X : 0;
            if (img.IsMouseCaptured) img.ReleaseMouseCapture();
            if (PictureProcess.TurnPage(x))
            {
                Turn(x);
            }
            e.Handled = true;
        }

        private void content_MouseMove(object sender, MouseEventArgs e)
        {
            // Only moves during a press that captured the mouse drag the image.
            if (!img.IsMouseCaptured)
                return;

            var mp = Mouse.GetPosition(scrollViewer);
           
            var x = mp.X - startPoint.X;
            var y = mp.Y - startPoint.Y;

             // The offsets are reset to the press-time values so the total offset x, y is applied
             // once, instead of adding up over every move event.
             var ma = img.RenderTransform.Value;
            ma.OffsetX = startOffset.X;
            ma.OffsetY = startOffset.Y;
            var pm = new PictureModel
            {
               CenterX = img.Width / 2,
                 CenterY=img.Height/2,
                DeltaX = 0,
                DeltaY = 0,
                TranslateX = x,
                TranslateY = y
            };

            PictureProcess.DoMouseMove(pm, ma);
            e.Handled = true;
        }

        private void content_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Example: one wheel notch of 120 gives 0.12 on both axes, and a notch the other way
            // gives -0.12.
            var pm = new PictureModel { DeltaX = e.Delta * 0.001, DeltaY = e.Delta * 0.001 };
            PictureProcess.DowheelZoom(pm);
            
        }

        public void Play()
        {
            
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }
    }
}
