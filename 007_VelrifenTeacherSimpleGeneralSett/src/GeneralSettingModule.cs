/*
 * Opens the system settings dialog for the teacher client and steers focus to the setting that
 * caused an error. Show builds the dialog once around a NewSettingView obtained from the service
 * locator, records which error was reported and blocks in ShowDialog. When the window loads,
 * W_Loaded selects the matching text box. W_Closing undoes the wiring and clears the window field,
 * so the next Show builds a new dialog.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Velrifen.TeacherSimple.GeneralSetting;
using Velrifen.TeacherSimple.GeneralSetting.Views;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.ViewModel;
using UIUtility;
using Microsoft.Practices.ServiceLocation;

namespace Velrifen.TeacherSimple.GeneralSetting
{
    /// <summary>
    /// With the shared creation policy there is one module instance, so the window field below
    /// persists between Show and Close calls.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IGeneralSettingModule))]
    [ModuleExExport(typeof(IGeneralSettingModule), typeof(GeneralSettingModule))]
    public class GeneralSettingModule:NotificationObject,IGeneralSettingModule,IModule
    {
       #region 成员变量
        private NewSettingView settingView;
        /// <summary>
        /// Null whenever no dialog is open: Show sets it and W_Closing clears it.
        /// </summary>
        private Window w;
        private bool isHttpPortError;
        private bool isEbookError;
        private bool isDoubleClassroomError;
        #endregion

        /// <summary>
        /// Closing the window raises Closing, so W_Closing resets the state here too.
        /// </summary>
        public void Close()
        {
            if (w != null)
            {
                w.Close();
            }
        }

        /// <summary>
        /// The flags are stored before the null check; if the dialog is already open, Loaded does
        /// not fire again, so new flags only take effect on the next opening.
        /// </summary>
        public void Show(bool httpPortError = false,bool ebookError = false,bool doubleClassroomError = false)
        {
            this.isHttpPortError = httpPortError;
            this.isEbookError = ebookError;
            this.isDoubleClassroomError = doubleClassroomError;
            if (w == null)
            {
                settingView = ServiceLocator.Current.GetInstance<NewSettingView>();
                w = WindowFactory.CreateDialogNoCorner(settingView, "系统设置");

                w.BorderThickness = new Thickness(0);
                w.ResizeMode = ResizeMode.NoResize;
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                WindowGlows.GlowManager.SetInactiveGlowBrush(w,
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black));
                WindowGlows.GlowManager.SetActiveGlowBrush(w,
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black));
                WindowGlows.GlowManager.SetEnableGlow(w, true);

                w.Closing += W_Closing;
                w.Loaded += W_Loaded;

                // The owner is set before ShowDialog because a modal window's owner must be fixed
                // before it is shown.
                WindowFactory.SetOwner(null, w);

                // Blocks until the dialog closes, so Show does not return while the settings
                // window is open.
                w.ShowDialog();
            }
            else
            {
                w.Activate();
            }
        }

        private void W_Loaded(object sender, RoutedEventArgs e)
        {
            // Only one field gets focus, checked in this order: HTTP port, then e-book, then
            // double classroom; the port box also switches the view model to advanced mode first.
            if (isHttpPortError)
            {
                settingView.ViewModel.Advanced = true;
                settingView.httpPortTextBox.Focus();
                settingView.httpPortTextBox.SelectAll();
            }
            else if(isEbookError)
            {
                settingView.EBookTextBox.Focus();
                settingView.EBookTextBox.SelectAll();
            }
            else if (isDoubleClassroomError)
            {
                settingView.DoubleClassroomTextBox.Focus();
                settingView.DoubleClassroomTextBox.SelectAll();
            }
        }

        void W_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            w.Closing -= W_Closing;
            w.Loaded -= W_Loaded;
            // Detaching the content releases the view; nulling the field makes the next Show
            // create a new window instead of activating this closing one.
            w.Content = null;
            w = null;
        }

        public void Initialize()
        {
        }
    }
}
