/*
 * Code-behind for the class-notice popup. MEF builds a new instance for each import and injects
 * its view model as the DataContext. The close button only closes the hosting window. The notice
 * button also closes it, then uses the service locator to dismiss the first registered
 * lesson-preparation and homework screens, zero the badge count and restore the launcher from the
 * tray.
 */
namespace Velrifen.TeacherSimple.Launcher.Views
{
    using System.Windows;
    using System.Windows.Controls;

    using Velrifen.TeacherSimple.Infrastructure.Modules;

    using Microsoft.Practices.ServiceLocation;

    using System.ComponentModel.Composition;
    using System.Linq;

    /// <summary>
    /// ClassNotifyView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(ClassNotifyView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ClassNotifyView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClassNotifyView"/> class.
        /// </summary>
        public ClassNotifyView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF assigns this after construction, and the setter stores it as the DataContext; the
        /// getter's cast throws if the DataContext holds another type.
        /// </summary>
        [Import]
        public ClassNotifyViewModel ViewModel
        {
            get
            {
                return (ClassNotifyViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Window.GetWindow finds the window hosting this control, so the view must be shown
            // inside a Window.
            Window.GetWindow(this).Close();
        }

        private void NoticeButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
            var module = ServiceLocator.Current.GetInstance<LauncherModule>();
            // FirstOrDefault yields null instead of throwing when no such module is registered, so
            // an absent module is simply skipped.
            var lessonPreparationModule = ServiceLocator.Current.GetAllInstances<ILessonPreparationModule>().FirstOrDefault();
            if(lessonPreparationModule!=null)
            {
                lessonPreparationModule.UnPresent();
            }

            var homeworkModule = ServiceLocator.Current.GetAllInstances<IHomeworkModule>().FirstOrDefault();
            if (homeworkModule != null)
            {
                homeworkModule.UnPresent();
            }
            module.RedDot = 0;
            module.UnTray();
        }
    }
}
