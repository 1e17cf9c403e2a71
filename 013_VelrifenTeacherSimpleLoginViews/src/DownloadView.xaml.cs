/*
 * Shows the download UI bound to an MEF-imported `DownloadViewModel`, and its close button
 * dismisses the `Popup` that contains it. Because it is exported as NonShared, each MEF resolution
 * yields a new view.
 */
using Velrifen.TeacherSimple.Infrastructure;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Login.Views
{
    /// <summary>
    /// DownloadView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(DownloadView)), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DownloadView : UserControl
    {
        public DownloadView()
        {
            InitializeComponent();
            
        }
		
		[Import]
		public DownloadViewModel ViewModel
        {
            get { return (DownloadViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Walks up the logical tree; if the view is not inside a `Popup`, the click does
            // nothing.
            Popup popup = this.FindParentByLogical<Popup>();
            if (popup != null)
                popup.IsOpen = false;
        }
    }
}
