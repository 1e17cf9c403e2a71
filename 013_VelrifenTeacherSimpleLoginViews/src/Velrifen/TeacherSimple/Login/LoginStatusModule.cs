/*
 * Exposes the login state as change-notifying properties and decides where the login and class
 * binding views are shown. TryLogin puts the shared LoginView either into a caller's Popup or into
 * a new owned dialog window. It first detaches the view from its previous host, since one element
 * can have only one parent. TryClassBingding and CancelBingding add and remove a ClassBindingView
 * over a given Grid. Initialize runs the mapping setup, and Start and Stop drive a notification
 * service created in OnImportsSatisfied.
 */
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Login.Models;
using Velrifen.TeacherSimple.Login.Views;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using UIUtility;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.Login
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ILoginStatusModule))]
    [Export(typeof(LoginStatusModule))]
    [ModuleExExport(typeof(ILoginStatusModule), typeof(LoginStatusModule))]
    public class LoginStatusModule : NotificationObject, ILoginStatusModule, IModule, IPartImportsSatisfiedNotification
    {
        Popup lastPopup;
        Window lastWindow;
        LoginView loginView;
        Services.NotieService notieService;

        ClassBindingView classBindingView;
        /// <summary>
        /// Non-null while a ClassBindingView is shown, and serves as the guard against adding a
        /// second one.
        /// </summary>
        Grid parent;

        public LoginStatusModule()
        {
        }

        public void OnImportsSatisfied()
        {
            // Resolves the launcher module after imports and hands it, with this module, to the
            // notification service; Start and Stop depend on this having run.
            ILauncherModule launcherModule = ServiceLocator.Current.GetInstance<ILauncherModule>();
            notieService = new Services.NotieService(this, launcherModule);
        }

        /// <summary>
        /// 表示是否已登录
        /// </summary>
        bool logined;
        public bool Logined
        {
            get { return logined; }
            set
            {
                logined = value;
                RaisePropertyChanged(()=> this.Logined);
            }
        }

        /// <summary>
        /// 表示登录人的ID
        /// </summary>
        int teacherID;
        public int TeacherID
        {
            get { return teacherID; }
            set
            {
                teacherID = value;
                RaisePropertyChanged(()=> this.TeacherID);
            }
        }

        /// <summary>
        /// 表示登录人的UserName
        /// </summary>
        string teacherUserName;

        public string TeacherUserName
        {
            get { return teacherUserName; }
            set
            {
                teacherUserName = value;
                RaisePropertyChanged(()=> this.TeacherUserName);
            }
        }


        /// <summary>
        /// 表示登录人姓名
        /// </summary>
        string teacherName;

        public string TeacherName
        {
            get { return teacherName; }
            set { teacherName = value;RaisePropertyChanged(()=> this.TeacherName); }
        }

        /// <summary>
        /// 尝试登录
        /// </summary>
        public void TryLogin(Popup popup)
        {
            if (lastPopup != null)
            {
                // Detaching Child before closing frees loginView so it can be re-parented below.
                lastPopup.Child = null;
                lastPopup.IsOpen = false;
                lastPopup = null;
            }
            if (lastWindow != null)
            {
                // Closing raises LastWindow_Closing, which clears Content and nulls lastWindow.
                lastWindow.Close();
            }
            if (loginView == null)
            {
                // Resolved once and reused on every call.
                loginView = ServiceLocator.Current.GetInstance<LoginView>();
            }
            if (popup != null)
            {
                // Tells LoginView's close button to close the popup rather than a window.
                loginView.ViewModel.IsWindowContent = false;
                popup.Child = loginView;
                popup.IsOpen = true;
                lastPopup = popup;
            }
            else
            {
                loginView.ViewModel.IsWindowContent = true;
                // Creates a borderless, non-resizable, transparent dialog centered on screen and
                // owned by the main window.
                lastWindow = WindowFactory.CreateDialogCanMinimize(loginView,"登录");
                lastWindow.WindowState = WindowState.Normal;
                lastWindow.ResizeMode = ResizeMode.NoResize;
                lastWindow.WindowStyle = WindowStyle.None;
                lastWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                lastWindow.Owner = Application.Current.MainWindow;
                lastWindow.AllowsTransparency = true;
                lastWindow.Closing += LastWindow_Closing;
                lastWindow.Show();
            }
        }

        private void LastWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing Content releases loginView so a later TryLogin can place it elsewhere.
            lastWindow.Content = null;
            lastWindow = null;
        }

        //绑定班级
        /// <summary>
        /// 绑定班级
        /// </summary>
        /// <param name="parent">父亲容器</param>
        public void TryClassBingding(Grid parent)
        {
            // Shows only one binding view at a time; a call while one is shown does nothing until
            // CancelBingding.
            if (this.parent==null)
            {
                this.parent = parent;
                classBindingView = ServiceLocator.Current.GetInstance<ClassBindingView>();
                classBindingView.Go(0, null,0);
                parent.Children.Add(classBindingView);
                // Spans and z-order of int.MaxValue make the view cover every row and column and
                // sit above its siblings.
                Grid.SetColumnSpan(classBindingView,int.MaxValue);
                Grid.SetRowSpan(classBindingView,int.MaxValue);
                Panel.SetZIndex(classBindingView, int.MaxValue);
            }
        }

        /// <summary>
        /// 取消绑定班级
        /// </summary>
        public void CancelBingding()
        {
            if (parent!=null)
            {
                parent.Children.Remove(classBindingView);
                parent = null;
                classBindingView = null;
            }
        }

        public void Initialize()
        {
            Helper.MapHelper.CreateBing();
        }

        public void Start()
        {
            notieService.Start();
        }

        public void Stop()
        {
            notieService.Stop();
        }

        public FrameworkElement GetDownload()
        {
            // Returns whatever the container supplies for DownloadView on each call.
            return ServiceLocator.Current.GetInstance<DownloadView>();
        }
    }
}
