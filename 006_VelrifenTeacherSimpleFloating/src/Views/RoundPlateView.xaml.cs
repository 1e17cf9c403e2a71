/*
 * Code-behind for the round-plate toolbar. On its first Loaded it puts pen and eraser selector
 * views into popups, each wired to the view model's PostilView, so all tools act on one annotation
 * surface. Most buttons load a module by its interface's full name through IModuleManager, then
 * resolve it from the ServiceLocator and toggle it between its two states. The drag button both
 * moves the host window and folds the plate. Eight launcher buttons are filled from the
 * IOtherAppModule list and start the chosen program. Each resolve yields a new view because of
 * NonShared, so the host keeps its own reference to reuse it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;
using System.ComponentModel.Composition;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Modularity;
using Velrifen.TeacherSimple.Infrastructure.Models;
using WpfUtility.Controls;
using Velrifen.TeacherSimple.Floating.Controls;

namespace Velrifen.TeacherSimple.Floating.Views
{
    [Export(typeof(RoundPlateView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class RoundPlateView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Loaded can fire again when the control is re-added to a visual tree, as happens when a
        /// new floating window takes it as content. This flag keeps the popups from being rebuilt.
        /// </summary>
        private bool loaded = false;

        public RoundPlateView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(RoundPlateView_Loaded);
        }

        void RoundPlateView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;

                SelectPenView selectPenView = ServiceLocator.Current.GetInstance<SelectPenView>();
                PenPopup.Child = selectPenView;
                // The pen selector gets the same PostilView instance as the toolbar, so size and
                // colour picked there change the surface the toolbar shows.
                selectPenView.ViewModel.Postil = this.ViewModel.Postil;

                SelectEraserView selectEraserView = ServiceLocator.Current.GetInstance<SelectEraserView>();
                EraserPopup.Child = selectEraserView;
                selectEraserView.ViewModel.Postil = this.ViewModel.Postil;

                PopopHelper.SetPopupPlacementTarget(LoginPopup, this.LoginButton);
            }

        }

        /// <summary>
        /// The view model is stored as the DataContext, so XAML bindings and code-behind share one
        /// object. MEF sets this import after construction, before Loaded runs.
        /// </summary>
        [Import]
        public RoundPlateViewModel ViewModel { get { return (RoundPlateViewModel)this.DataContext; } set { this.DataContext = value; } }

        /// <summary>
        /// The module must be loaded before GetInstance can resolve it. The name passed is the
        /// interface's full type name. The call then toggles the drawing board: Close if started,
        /// otherwise Show.
        /// </summary>
        private void DrawingboardButton_Click(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(IDrawingboardModule).FullName);
            IDrawingboardModule drawingboard = ServiceLocator.Current.GetInstance<IDrawingboardModule>();
            if (drawingboard.IsStarted)
            {
                drawingboard.Close();
            }
            else
            {
                drawingboard.Show(null, true);
            }
        }

        #region 拖动

        /// <summary>
        /// Set on mouse down and cleared after one DragMove, so a single press starts at most one
        /// drag. Mouse up also clears it.
        /// </summary>
        private bool pressed = false;
        private void DragButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            pressed = true;
        }
        private void DragButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Folding is blocked while the Postil is showing, so the drawing tools stay reachable.
            if (!ViewModel.Postil.ViewModel.IsShowed)
            {
                ViewModel.Folded = !ViewModel.Folded;
            }

            pressed = false;
        }

        private void DragButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && pressed)
            {
                Window.GetWindow(this).DragMove();
                pressed = false;
            }
        }

        #endregion

        /// <summary>
        /// Closes the Postil first, then the host window. Under FloatingModule, that window's
        /// Closing handler resets IsStarted and calls UnTray.
        /// </summary>
        private void HideButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.Postil.ViewModel.IsShowed)
            {
                ViewModel.Postil.Close();
            }
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// After Show, ChangeToPen is called with the stored pen size and colour, so the surface
        /// opens in pen mode with the last settings.
        /// </summary>
        private void PostilButton_Click(object sender, RoutedEventArgs e)
        {
            if (!ViewModel.Postil.ViewModel.IsShowed)
            {
                ViewModel.Postil.Show(Window.GetWindow(this));
                ViewModel.Postil.ChangeToPen(ViewModel.Postil.ViewModel.CurrentPenSize, ViewModel.Postil.ViewModel.CurrentPenColor);
            }
            else
            {
                ViewModel.Postil.Close();
            }
        }

        private void CursorButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Postil.ChangeToNone();
        }

        /// <summary>
        /// Switches to the pen before opening the size and colour popup, so a choice made there
        /// applies to the active tool.
        /// </summary>
        private void PenButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Postil.ChangeToPen(ViewModel.Postil.ViewModel.CurrentPenSize, ViewModel.Postil.ViewModel.CurrentPenColor);
            PenPopup.IsOpen = true;
        }

        private void EraserButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Postil.ChangeToEraser(ViewModel.Postil.ViewModel.CurrentEraserSize);
            EraserPopup.IsOpen = true;
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Postil.Clear();
        }

        private void UndoButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Postil.Undo();
        }

        private void RedoButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Postil.Redo();
        }

        /// <summary>
        /// Ensures the module is loaded and AppChangedEvent is subscribed only once. Without it,
        /// each click would add another handler and rebuild the buttons again on every change.
        /// </summary>
        private bool otherAppInited = false;
        private void OtherAppButton_Click(object sender, RoutedEventArgs e)
        {
            InitOtherAppModule();

            // The handler reads the list from its sender, so it is called directly with the module
            // to fill the buttons right away when the panel is turned on.
            if (!ViewModel.OtherAppChecked)
            {
                ViewModel.OtherAppChecked = true;

                IOtherAppModule module = ServiceLocator.Current.GetInstance<IOtherAppModule>();
                this.OtherAppModule_AppChangedEvent(module, new EventArgs());
            }
            else
            {
                ViewModel.OtherAppChecked = false;
            }
        }

        private void AddAppButton_Click(object sender, RoutedEventArgs e)
        {
            InitOtherAppModule();

            IOtherAppModule module = ServiceLocator.Current.GetInstance<IOtherAppModule> ();
            module.Show(Window.GetWindow(this));
        }

        private void InitOtherAppModule()
        {
            if (!otherAppInited)
            {
                otherAppInited = true;

                ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(IOtherAppModule).FullName);
                ServiceLocator.Current.GetInstance<IOtherAppModule>().AppChangedEvent += new EventHandler(OtherAppModule_AppChangedEvent);
            }
        }

        private void OtherAppModule_AppChangedEvent(object sender, EventArgs e)
        {
            // A null list is treated as empty, so all eight buttons are just cleared.
            var appInfos = (sender as IOtherAppModule).GetAll();
            if (appInfos == null)
            {
                appInfos = new List<OtherApplicationInfo>();
            }

            // All slots are cleared first, so buttons past the number of qualifying apps show
            // nothing and do nothing on click.
            appTop1Button.DataContext = null;
            appTop2Button.DataContext = null;
            appTop3Button.DataContext = null;
            appTop4Button.DataContext = null;
            appBottom1Button.DataContext = null;
            appBottom2Button.DataContext = null;
            appBottom3Button.DataContext = null;
            appBottom4Button.DataContext = null;

            // Pushed in reverse, so pops come out as top1, bottom1, top2, bottom2, and so on,
            // alternating rows.
            Stack<CircleButton> stack = new Stack<CircleButton>();
            stack.Push(appBottom4Button);
            stack.Push(appTop4Button);
            stack.Push(appBottom3Button);
            stack.Push(appTop3Button);
            stack.Push(appBottom2Button);
            stack.Push(appTop2Button);
            stack.Push(appBottom1Button);
            stack.Push(appTop1Button);

            // Keeps entries with ShowOrder >= 0 and a non-empty FullName, sorts them by ShowOrder
            // and caps the count at 8. With ten qualifying entries ordered 0 to 9, orders 0 to 7
            // fill top1, bottom1 through bottom4, and 8 and 9 are not shown. With three entries,
            // only top1, bottom1 and top2 are filled.
            var toBeAddedInfos = appInfos.Where(c => c.ShowOrder >= 0).Where(c => !string.IsNullOrEmpty(c.FullName)).OrderBy(c => c.ShowOrder).ToList();
            int limitedCount = (toBeAddedInfos.Count > 8 ? 8 : toBeAddedInfos.Count);
            for (int i = 0; i < limitedCount; i++)
            {
                var info = toBeAddedInfos[i];
                var button = stack.Pop();
                button.DataContext = info;
            }
        }

        private void appButton_Click(object sender, RoutedEventArgs e)
        {
            // Empty slots have a null DataContext, so clicking them does nothing.
            OtherApplicationInfo appInfo = (sender as FrameworkElement).DataContext as OtherApplicationInfo;
            if (appInfo != null && !string.IsNullOrEmpty(appInfo.FullName))
            {
                try
                {
                    // FullName goes straight to Process.Start. Any exception is caught and
                    // ignored, so a path that fails to start gives no message.
                    Process.Start(appInfo.FullName);
                }
                catch
                { 
                }
            }
        }

        /// <summary>
        /// Toggles recording: when not running it opens the settings owned by the host window,
        /// otherwise it stops.
        /// </summary>
        private void RecordScreenButton_Click(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(IRecordScreenModule).FullName);

            IRecordScreenModule recordScreen = ServiceLocator.Current.GetInstance<IRecordScreenModule>();

            if (!recordScreen.IsRuning)
            {
                recordScreen.Setting(Window.GetWindow(this));
            }
            else
            {
                recordScreen.Stop();
            }
        }

        /// <summary>
        /// Toggles the camera display based on CameraDisplayed.
        /// </summary>
        private void CameraButton_Click(object sender, RoutedEventArgs e)
        {
            IRecordScreenModule recordScreen = ServiceLocator.Current.GetInstance<IRecordScreenModule>();

            if (!recordScreen.CameraDisplayed)
            {
                recordScreen.ShowCamera();
            }
            else
            {
                recordScreen.HideCamera();
            }
        }

        private void AssistantButton_Click(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(ILinkGuideModule).FullName);

            ILinkGuideModule guide = ServiceLocator.Current.GetInstance<ILinkGuideModule>();
            if (!guide.Opened)
            {
                guide.Show();
            }
            else
            {
                guide.Close();
            }
        }

        /// <summary>
        /// The homework module is loaded here as well as the login-status module, before TryLogin
        /// is given the popup to anchor to.
        /// </summary>
        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            IModuleManager moduleManager = ServiceLocator.Current.GetInstance<IModuleManager>();
            moduleManager.LoadModule (typeof(ILoginStatusModule).FullName);
            moduleManager.LoadModule (typeof(IHomeworkModule).FullName);
            ServiceLocator.Current.GetInstance<ILoginStatusModule>().TryLogin(this.LoginPopup);
        }

        /// <summary>
        /// The first click moves the launcher to the tray. When it is already in the tray, the
        /// click closes the floating window, and FloatingModule's Closing handler then calls
        /// UnTray.
        /// </summary>
        private void TrayButton_Click(object sender, RoutedEventArgs e)
        {
            if (!this.ViewModel.LauncherModule.IsTray)
            {
                this.ViewModel.LauncherModule.Tray();
            }
            else
            {
                Window.GetWindow(this).Close();
            }
        }
    }
}
