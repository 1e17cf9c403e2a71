/*
 * Code-behind for a WPF settings panel whose view model MEF injects as its DataContext; a button
 * opens a WinForms file dialog and stores the single chosen path in the view model's BookOption.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.GeneralSetting.Views.SubSettings
{
    /// <summary>
    /// EbookSettingView.xaml 的交互逻辑
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class EbookSettingView : UserControl
    {
        public EbookSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A typed view over DataContext, so XAML bindings and this handler share one view model
        /// object.
        /// </summary>
        [Import]
        public EbookSettingViewModel ViewModel
        {
            get { return (EbookSettingViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void SelectEbookButton_Click(object sender, RoutedEventArgs e)
        {
            using (var dialog = new System.Windows.Forms.OpenFileDialog())
            {
                // Kept off so that picking a shortcut yields the shortcut's own path, not its
                // target.
                dialog.DereferenceLinks = false;
                dialog.Multiselect = false;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var bookpath = dialog.FileName;
                    // An empty name is ignored, so this handler never blanks BookPath.
                    if (string.IsNullOrEmpty(bookpath))
                    {
                        return;
                    }
                    this.ViewModel.BookOption.BookPath = bookpath;
                }
            }
        }
    }
}
