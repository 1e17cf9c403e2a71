/*
 * Shows each received JPEG frame in the Image control and passes its direction to the view model,
 * which MEF supplies through the imported ViewModel property that also serves as the DataContext.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.IO;

namespace Link.CameraShare.Views
{
    /// <summary>
    /// Interaction logic for DesktopShareView.xaml
    /// </summary>
    [Export(typeof(DesktopShareView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DesktopShareView : UserControl
    {
        public DesktopShareView()
        {
            InitializeComponent();
        }

        [Import]
        public DesktopShareViewModel ViewModel
        {
            get { return this.DataContext as DesktopShareViewModel; }
            set { this.DataContext = value; }
        }

        public void OnReceive(byte[] jpgBuffer, byte direction)
        {
            // BeginInvoke queues the work on the UI thread without waiting, and any decode failure
            // is swallowed, so a bad frame is dropped and the previous picture stays.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    BitmapImage bitmap = null;
                    bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad decodes the whole stream during EndInit, so the bitmap does not
                    // depend on the stream afterwards.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    MemoryStream stream = new MemoryStream(jpgBuffer);
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();

                    this.displayImage.Source = bitmap;
                    ViewModel.Direction = direction;
                }
                catch
                {
                } 
            }));
        }
    }
}
