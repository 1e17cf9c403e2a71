/*
 * Code-behind for the floating scoreboard view: MEF creates a new instance per import and injects
 * the view model as the DataContext that the bindings read. Its handlers let the teacher drag the
 * host window, dock the board back into the launcher, and open a ranked student's record. Both
 * student handlers call MainView directly, so it must be assigned before a rank button is clicked.
 */
namespace Velrifen.TeacherSimple.StudentFile.Views
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Velrifen.TeacherSimple.Infrastructure.Modules;
    using Velrifen.TeacherSimple.StudentFile.Models;
    using Microsoft.Practices.ServiceLocation;
    using System.Linq;

    /// <summary>
    /// 积分榜的视图。
    /// </summary>
    [Export(typeof(ScoreboardView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ScoreboardView : UserControl
    {
        public ScoreboardView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MainView。
        /// </summary>
        public MainView MainView
        {
            get;
            set;
        }

        /// <summary>
        /// The setter stores the imported view model as DataContext, so bindings such as
        /// RankListVM.TotalRankList resolve against it; the getter casts it back.
        /// </summary>
        [Import]
        public ScoreboardViewModel ViewModel
        {
            get { return (ScoreboardViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private void mainBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be held down, so the call is guarded.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                Window.GetWindow(this).DragMove();
            }
        }

        private void dockButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
            // Only the first launcher module found is used, and it is un-trayed only when it
            // reports IsTray.
            var launcher = ServiceLocator.Current.GetAllInstances<ILauncherModule>().FirstOrDefault();
            if (launcher != null && launcher.IsTray)
            {
                launcher.UnTray();
            }       
        }

        private void DayRankButton_Click(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            // The clicked button's DataContext is the row item bound in the template.
            var model = element.DataContext as RankDayModel;

            // 点击学生
            if (model.Changed)
            {
                // A daily row is matched by student ID to its overall ranking entry, whose
                // StudentData opens the record.
                var data = this.ViewModel.RankListVM.TotalRankList.FirstOrDefault(x => x.StudentData.Student.ID == model.Student.ID);
                this.MainView.ShowStudent(data.StudentData);
            }
        }
        
        private void TotalButton_Click(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            var model = element.DataContext as RankTotalModel;

            // Overall rows already hold StudentData, so no lookup is needed.
            this.MainView.ShowStudent(model.StudentData);
        }
    }
}
