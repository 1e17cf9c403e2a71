/*
 * Hosts the floating round-plate toolbar in a borderless, transparent, topmost window. The window
 * is built on the first Show call and reused until it closes. The view is resolved once and placed
 * into each new window. Show positions the window, sets IsStarted and calls the launcher's Tray.
 * Closing the window detaches the view, forgets the window, clears IsStarted and calls UnTray, so
 * the next Show builds a fresh window. A location handler keeps the window near the primary
 * screen. The Shared creation policy gives one instance per container, so every importer of
 * IFloatingModule sees the same window state.
 */
using Velrifen.TeacherSimple.Floating.Views;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel.Composition;
using UIUtility;
using System.Windows;
using WpfUtility.Controls;
using System.Windows.Media;

namespace Velrifen.TeacherSimple.Floating
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IFloatingModule))]
    [ModuleExExport(typeof(IFloatingModule), typeof(FloatingModule))]
    public class FloatingModule : NotificationObject, IFloatingModule, IModule
    {
        /// <summary>
        /// Null whenever no window is open. W_Closing resets it, and Show creates a new window when
        /// it finds null.
        /// </summary>
        private Window w;
        /// <summary>
        /// Resolved on the first Show and kept for the life of the module, so every window shows
        /// the same view and the same annotation state.
        /// </summary>
        private RoundPlateView roundPlateView;

        /// <summary>
        /// AllowDefault lets composition succeed when no ILauncherModule is exported.
        /// AllowRecomposition lets the value be replaced later if the catalog changes.
        /// </summary>
        [Import(AllowRecomposition=true,AllowDefault=true)]
        private ILauncherModule launcherModule;

        public FloatingModule() { 
            
        }

        #region IFloatingModule 成员

        private bool isStarted;
        public bool IsStarted
        {
            get
            {
                return isStarted;
            }
            private set
            {
                isStarted = value;
                this.RaisePropertyChanged(() => IsStarted);
            }
        }

        /// <summary>
        /// Closes the view's Postil before the window. Closing the window raises Closing, and
        /// W_Closing then resets the state. Does nothing when no window is open.
        /// </summary>
        public void Close()
        {
            if (w != null)
            {
                roundPlateView.ViewModel.Postil.Close();
                w.Close();
            }
        }

        public void Show(double top, double left)
        {
            if (roundPlateView == null)
            {
                roundPlateView = ServiceLocator.Current.GetInstance<RoundPlateView>();
            }

            if (w == null)
            {
                w = new Window();

                w.WindowState = WindowState.Normal;
                w.WindowStyle = WindowStyle.None;
                // WPF only accepts AllowsTransparency with WindowStyle.None, and it must be set
                // before the window is first shown.
                w.AllowsTransparency = true;
                w.SizeToContent = SizeToContent.WidthAndHeight;
                w.Background = new SolidColorBrush(Colors.Transparent);
                w.Icon = WindowFactory.GetAppIcon();
                w.WindowStartupLocation = WindowStartupLocation.Manual;
                w.ResizeMode = ResizeMode.NoResize;

                w.LocationChanged += new EventHandler(W_LocationChanged);
                
                w.Focusable = false;
                w.Focusable = false;
                w.Topmost = true;
                w.ShowInTaskbar = false;

                w.Content = roundPlateView;

                w.Closing += new System.ComponentModel.CancelEventHandler(W_Closing);
            }

            // Top and Left are applied on every call, including when an existing window is reused.
            w.Top = top;
            w.Left = left;
            IsStarted = true;
            w.Show();
            w.Activate();
            launcherModule.Tray();
        }

        void W_LocationChanged(object sender, EventArgs e)
        {
            if (w != null)
            {
                // Setting Left or Top here moves the window and raises LocationChanged again, but
                // the new value already meets the bound, so it settles. With a screen width of
                // 1920 and Left at 1850, 1920 - 1850 = 70 < 135, so Left becomes 1785. Top is kept
                // between -135 and the screen height minus 220.
                if (SystemParameters.PrimaryScreenWidth - w.Left < 135)
                {
                    w.Left = SystemParameters.PrimaryScreenWidth - 135;
                }

                if (w.Left < -135)
                {
                    w.Left = -135;
                }

                if (SystemParameters.PrimaryScreenHeight - w.Top < 220)
                {
                    w.Top = SystemParameters.PrimaryScreenHeight - 220;
                }

                if (w.Top < -135)
                {
                    w.Top = -135;
                }
            }
        }

        void W_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A WPF element can have only one parent. Clearing Content frees the shared view so
            // the next window can host it.
            w.Content = null;
            w = null;
            IsStarted = false;

            launcherModule.UnTray();
        }

        #endregion

        #region IModule 成员

        public void Initialize()
        {
            
        }

        #endregion
    }
}
