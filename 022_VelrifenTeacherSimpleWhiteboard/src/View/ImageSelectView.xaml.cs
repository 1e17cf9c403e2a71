/*
 * A popup for choosing a board background and its fit mode, clearing the background, or inserting
 * a picture. Background changes go out through OnBackgroudChangedEvent as file name, mode and an
 * isEnd flag: choosing a background file and closing the popup send isEnd true, while the mode
 * buttons and clearing send false. The view model's ImageSelecting flag links the dialog buttons
 * to Popup_Closed, because once a file dialog has been opened the close sends no final event.
 * Inserting a picture goes out separately through OnImageSelectedEvent.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    /// <summary>
    /// ImageSelectView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ImageSelectView))]
    public partial class ImageSelectView : UserControl
    {
        Popup popup;
        /// <summary>
        /// Each extension is listed in lower and upper case, and both file dialogs use this same
        /// filter.
        /// </summary>
        string filter = "image files(*.png;*.PNG;*.jpeg;*.JPEG;*.jpg;*.JPG;*.bmp;*.BMP)|*.png;*.PNG;*.jpeg;*.JPEG;*.jpg;*.JPG;*.bmp;*.BMP";
        public ImageSelectView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ImageSelectView_Loaded);
        }

        private void ImageSelectView_Loaded(object sender, RoutedEventArgs e)
        {
            this.backgroudButton.Focus();
            // The popup is looked up and hooked only on the first load, so showing the view again
            // does not attach Popup_Closed twice.
            if (this.popup == null)
            {
                this.popup = this.FindParentByLogical<Popup>();
                this.popup.Closed += new EventHandler(Popup_Closed);
            }
            // Cleared on every load, so a background file chosen earlier is not resent on close
            // unless picked again, and a dialog opened in an earlier showing no longer holds
            // back the final event.
            ViewModel.BackgroudFileName = null;
            ViewModel.ImageSelecting = false;
        }

        /// <summary>
        /// Closing the popup sends a final event unless a file dialog was opened while it was
        /// shown.
        /// </summary>
        void Popup_Closed(object sender, EventArgs e)
        {
            if (!ViewModel.ImageSelecting)
            {
                OnEvent(true);
            }
        }
        [Import]
        public ImageSelectViewModel ViewModel
        {
            get { return this.DataContext as ImageSelectViewModel; }
            set { this.DataContext = value;}
        }

        public event OnBackgroudChangedEventHandler OnBackgroudChangedEvent;
        public event OnImageSelectedEventHandler OnImageSelectedEvent;

        private void backgroudButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before the dialog opens and left set even if it is cancelled, so a cancelled
            // pick also stops the close from sending a final event.
            ViewModel.ImageSelecting = true;
            using (var d = new System.Windows.Forms.OpenFileDialog() )
            {
                d.Multiselect = false;
                d.Filter = filter;
                if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ViewModel.BackgroudFileName = d.FileName;
                    // A chosen background is final and is sent with the current mode.
                    OnEvent(true);
                }
            }
        }

        private void fillingButton_Click(object sender, RoutedEventArgs e)
        {
            // Mode buttons send the mode with whatever file name is held, which is null if none
            // was chosen in this showing.
            ViewModel.PicMode = PicModeTypes.Filling;
            OnEvent(false);
        }

        private void stretchedButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.PicMode = PicModeTypes.Stretched;
            OnEvent(false);
        }

        private void centerButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.PicMode = PicModeTypes.Center;
            OnEvent(false);
        }

        private void OnEvent(bool isEnd)
        {
            // Nothing is sent when no handler is attached.
            if ( OnBackgroudChangedEvent != null)
                OnBackgroudChangedEvent(ViewModel.BackgroudFileName, ViewModel.PicMode,isEnd); 
        }

        private void picButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ImageSelecting = true;
            using (var d = new System.Windows.Forms.OpenFileDialog())
            {
                d.Multiselect = false;
                d.Filter = filter;
                if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (OnImageSelectedEvent != null)
                        OnImageSelectedEvent(d.FileName);
                    // After a picture is inserted, the board's operation is reset to None, so
                    // DrawingContext must be set by then.
                    ViewModel.DrawingContext.OnOperationChanged(BoardOperateTypes.None);
                }
            }

        }

        private void clearBackgroudButton_Click(object sender, RoutedEventArgs e)
        {
            // Sends a null file name with the current mode as a non-final change.
            ViewModel.BackgroudFileName = null;
            OnEvent(false);
        }


     

    }

    public delegate void OnBackgroudChangedEventHandler(string backgroudFileName, PicModeTypes picMode,bool isEnd);

    public delegate void OnImageSelectedEventHandler(string fileName);


}
