/*
 * Final wizard step: the view shows the computer and teacher names from its view model and lets
 * the user go back or close the window. MEF imports the view model into DataContext. Both names
 * are read once in the view model's constructor, so they do not follow later changes to the host
 * name or login unless they are set through the properties.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Velrifen.TeacherSimple.Infrastructure.Modules;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Velrifen.TeacherSimple.Infrastructure;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.LinkGuide.Views
{
    /// <summary>
    /// ThirdView.xaml 的交互逻辑:向导第3步,显示电脑名称和教师
    /// </summary>
    [Export(typeof(ThirdView))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public partial class ThirdView : UserControl
    {
        public ThirdView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DataContext makes the imported ThirdViewModel the binding source, and the getter
        /// casts it back.
        /// </summary>
        [Import]
        public ThirdViewModel ViewModel
        {
            set { this.DataContext = value; }
            get { return (ThirdViewModel)this.DataContext; }
        }

        private void PreviousButton_Click(object sender, RoutedEventArgs e)
        {
            // Navigation is handed to the enclosing GuideMainView rather than done here.
            GuideMainView MainView = this.FindParentByVisual<GuideMainView>();
            MainView.Go(2);
        }

        private void FinishButton_Click(object sender, RoutedEventArgs e)
        {
            // The hosting window is closed if there is one; without a window the click does
            // nothing.
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }
    }

    [Export(typeof(ThirdViewModel))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ThirdViewModel : NotificationObject
    {

        string computerName;
        string teacherName;
        public ThirdViewModel()
        {
            try
            {
                // A failed host-name lookup is swallowed, which leaves ComputerName null.
                computerName = System.Net.Dns.GetHostName();
            }
            catch
            { }
            ILoginStatusModule loginStatusModule = ServiceLocator.Current.GetAllInstances<ILoginStatusModule>().FirstOrDefault();
            // The teacher name is shown only when the first registered login module has a non-zero
            // TeacherID and a non-empty name; otherwise it stays null.
            if (loginStatusModule != null && loginStatusModule.TeacherID != 0 && !string.IsNullOrEmpty(loginStatusModule.TeacherName))
            {
                teacherName = loginStatusModule.TeacherName;

            }
        }
        
        public string ComputerName
        {
            get
            {
                return computerName;
            }
            set
            {
                this.computerName = value;
                RaisePropertyChanged(() => ComputerName);
            }
        }

        /// <summary>
        /// Gets Accesses 教师名称.
        /// </summary>
        /// <value>
        /// 教师名称.
        /// </value>
        public string TeacherName
        {
            get
            {
                return teacherName;
            }
            set
            {
                this.teacherName = value;
                RaisePropertyChanged(() => TeacherName);
            }

        }
   
    }
}
