/*
 * Shows an app-download page whose view model is injected by MEF as its DataContext, with a fresh
 * instance per import, and whose class-register button tells the enclosing ClassBindingView to go
 * to page 0.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Login.Views.SubClass
{
    [Export(typeof(AppDownloadView)), PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public partial class AppDownloadView : UserControl
    {
        public AppDownloadView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The view model lives only in DataContext, so the getter casts it back, and the getter
        /// throws if DataContext is set to some other type.
        /// </summary>
        [Import]
        public AppDownloadViewModel ViewModel { get { return (AppDownloadViewModel)this.DataContext; } set { this.DataContext = value; } }
        //返回班级绑定页面
        private void ClassRegisterButton_Click(object sender, RoutedEventArgs e)
        {
            this.FindParentByVisual<ClassBindingView>().Go(0);
        }
    }
}
