/*
 * Shows a message with OK and Cancel buttons and reports the choice through DialogResult, so a
 * ShowDialog caller gets true for OK, null for Cancel and false for the header's X button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using UIUtility;

namespace Velrifen.TeacherSimple.UIImpliment.Controls
{
    /// <summary>
    /// Interaction logic for MessageBoxWindow.xaml
    /// </summary>
    public partial class MessageBoxWindow : ModernWindow
    {
        public MessageBoxWindow( Window owner, string messageBoxText, string caption)
        {
            InitializeComponent();
            this.Icon = WindowFactory.GetAppIcon();
            WindowFactory.SetOwner(owner, this);
            this.TitleTextBlock.Text = caption;
            if (!string.IsNullOrEmpty(caption))
                this.Title = caption;
            this.MessageText.Text = messageBoxText;
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Null rather than false marks Cancel, which keeps it distinct from the X button's
            // false.
            this.DialogResult = null;
            this.Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void HeaderBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The pressed-state check keeps DragMove from being called when the left button is no
            // longer down, which it does not allow.
            if(e.ButtonState == MouseButtonState.Pressed)
                Window.GetWindow(this).DragMove();
        }
    }
}
