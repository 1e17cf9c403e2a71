/*
 * Unbinds this device from its class after a user confirms, either through a demo user that the
 * server reports for this class or by scanning a displayed QR code. When loaded, the view first
 * asks the class-brand service for a demo user on a background thread; if that user's class
 * matches brandClassID it goes straight to the confirmation, otherwise it starts the scan loop.
 * The scan loop runs a one-shot System.Timers.Timer that uploads the code once, then polls its
 * status every three seconds for up to two minutes, and sends every UI and view model change
 * through the Dispatcher. A confirmed unbind clears the stored binding, stops the launcher module
 * and closes the window.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using UIUtility;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using System.Timers;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.Launcher.Helper;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Launcher.Views
{
    /// <summary>
    /// 非绑定定状态的控件
    /// </summary>
    [Export(typeof(UnBindingView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UnBindingView : UserControl
    {
        /// <summary>
        /// Started when a scan loop begins; the timer handler stops the loop once it shows more
        /// than 120000 ms.
        /// </summary>
        private System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// 构造函数
        /// </summary>
        public UnBindingView()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(UnBindingView_Loaded);
            this.Unloaded += new RoutedEventHandler(UnBindingView_Unloaded);

            // Both adaptors are built from the same configured base URL, and the timer is only
            // wired here; nothing runs until the view is loaded.
            this.netOption = Infrastructure.Option.OptionMgr.Instance.GetSettings<Infrastructure.Option.NetOption>();
            qrcodeAdaptor = new QrcodeAdaptor(netOption.AdaptHttpUrl);
            classBrandAdaptor = new ClassBrandAdaptor(netOption.AdaptHttpUrl);
            sacnTimer = new Timer();
            // With AutoReset off each Start gives one Elapsed call, and the handler re-arms the
            // timer itself, so poll requests never overlap.
            sacnTimer.AutoReset = false;
            sacnTimer.Elapsed += sacnTimer_Elapsed;
        }

        /// <summary>
        /// 绑定管理类
        /// </summary>
        public void Init(ClassBindingManager classBinding, string deviceID, int classID)
        {
            // Must be called before the view loads, because DetectEnd compares the demo user's
            // class against brandClassID and UnBindingBegin sends brandDeviceID.
            this.classBindingManager = classBinding;
            this.brandClassID = classID;
            this.brandDeviceID = deviceID;
        }

        /// <summary>
        /// Stops the timer and both adaptors, so polling does not continue after the view leaves
        /// the tree.
        /// </summary>
        void UnBindingView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.StopScanLoop();
        }

        void UnBindingView_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.DemoClassDetecting = true;
            // GetDemoUser runs on a background thread and DetectEnd receives its result; mainGrid
            // is passed to the helper together with the callbacks.
            BackgroundThread.Run(null, this.mainGrid, DetectBegin, DetectEnd, null, null);
        }

        private object DetectBegin(object obj)
        {
            return this.classBrandAdaptor.GetDemoUser();
        }

        private void DetectEnd(object obj)
        {
            // If the view was hidden while detection ran, the result is dropped and no scan loop
            // is started.
            if (this.IsVisible)
            {
                var userInfo = obj as ClassBrandDemoModel;
                // The class id is compared as a string, so a demo user for class 12 matches only
                // when the server returns exactly "12".
                if (userInfo != null && userInfo.classId == brandClassID.ToString())
                {
                    int id = 0;
                    // A demo match only proceeds when userId parses as an integer; otherwise
                    // neither unbinding nor scanning starts from here.
                    if (int.TryParse(userInfo.userId, out id))
                    {
                        this.UnBinding(id, true);
                    }
                }
                else
                {
                    this.StartScanLoop();
                }
            }
        }

        /// <summary>
        /// MEF sets the imported view model as the DataContext, so XAML bindings and this
        /// code-behind use the same object.
        /// </summary>
        [Import]
        public UnBindingViewModel ViewModel
        {
            get { return (UnBindingViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        #region 属性
        /// <summary>
        /// 上传的二维码
        /// </summary>
        private string qrCode;

        /// <summary>
        /// Reset to false for each new code; while false the timer uploads the code, and once true
        /// it polls status instead.
        /// </summary>
        private bool qrCodeRegistered;

        //校园网配置
        private NetOption netOption;

        /// <summary>
        /// 二维码适配里程
        /// </summary>
        private QrcodeAdaptor qrcodeAdaptor;


        private ClassBrandAdaptor classBrandAdaptor;

        private Timer sacnTimer;

        private ClassBindingManager classBindingManager;

        private string brandDeviceID;

        private int brandClassID;

        #endregion

        #region 方法

        private void StartScanLoop()
        {
            // The IsScanLoop guard makes repeated calls, for example from the reset button, do
            // nothing while a loop is already running.
            if (!this.ViewModel.IsScanLoop)
            {
                this.ViewModel.IsScanLoop = true;
                this.ViewModel.DemoClassDetecting = false;
                InitScanCode();
                // A 1 ms first interval makes the first upload happen almost at once; later rounds
                // use 3000 ms.
                sacnTimer.Interval = 1d;
                sacnTimer.Start();
                // Restarting the stopwatch gives each loop its own two-minute budget.
                watch.Restart();
            }
        }

        /// <summary>
        /// Clearing IsScanLoop here is what lets a later StartScanLoop pass its guard again.
        /// </summary>
        private void StopScanLoop()
        {
            qrcodeAdaptor.Stop();
            sacnTimer.Stop();
            classBrandAdaptor.Stop();
            this.ViewModel.IsScanLoop = false;
            this.loginQrCodeNet.Text = string.Empty;
        }

        /// <summary>
        /// 初始化扫描码
        /// </summary>
        private void InitScanCode()
        {
            if (this.ViewModel.IsScanLoop)
            {
                qrCodeRegistered = false;
                // Format "N" gives 32 hex digits without hyphens. The displayed text and the
                // uploaded value use different wrappers around that same code: the display text is
                // "#$@", the code, then "@", while the upload sends "#$" followed by the code.
                this.qrCode = Guid.NewGuid().ToString("N");
                var qrcode = "#$@" + this.qrCode + "@";
                this.loginQrCodeNet.Text = qrcode;
            }
            else
            {
                this.loginQrCodeNet.Text = null;
            }
        }

        /// <summary>
        /// 检测二维码状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sacnTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread. Disabling the timer first keeps the handler from
            // running again until it decides to re-arm.
            sacnTimer.Enabled = false;
            string error = null;

            if (!qrCodeRegistered)
            {
                try
                {
                    // An exception leaves qrCodeRegistered false, so the next round three seconds
                    // later tries the upload again.
                    qrCodeRegistered = qrcodeAdaptor.UploadQrcode("#$" + this.qrCode);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.ViewModel.QrCodeUploaded = qrCodeRegistered;
                    this.ViewModel.QrCodeError = error;
                }));
            }

            bool hasUser = false;
            // Polling starts in the same call that completed the upload, without waiting for the
            // next interval.
            if (qrCodeRegistered)
            {
                var needReloadQr = false;
                UserModel user = null;
                try
                {
                    user = qrcodeAdaptor.GetQrcodeStatus("#$" + this.qrCode, out needReloadQr);
                    // A scan counts only when userId, userName and password are all non-empty;
                    // anything less is treated as no scan yet.
                    if (user != null
                        && !string.IsNullOrEmpty(user.userId)
                        && !string.IsNullOrEmpty(user.userName)
                        && !string.IsNullOrEmpty(user.password))
                    {
                        hasUser = true;
                    }
                    else
                    {
                        user = null;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }

                // A new code is made after any accepted scan, as well as whenever the service asks
                // for one, so a code that has been used is not displayed again.
                if (user != null)
                {
                    needReloadQr = true;
                }

                if (needReloadQr)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        InitScanCode();
                    }));
                }

                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.ViewModel.QrCodeUploaded = qrCodeRegistered;
                    this.ViewModel.QrCodeError = error;
                }));

                // int.Parse runs on the UI thread; StopScanLoop comes first, so the timer is not
                // re-armed while the confirmation dialog is open.
                if (user != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.StopScanLoop();
                        this.UnBinding(int.Parse(user.userId));
                    }));
                }
            }

            if (!hasUser)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The 120000 ms limit is checked only between rounds, so a loop can run up to
                    // one interval past two minutes. Once stopped, the loop restarts only through
                    // the reset button or a failed unbind.
                    if (this.watch.ElapsedMilliseconds > 120000)
                    {
                        this.StopScanLoop();
                    }
                    else if (this.ViewModel.IsScanLoop)
                    {
                        sacnTimer.Interval = 3000;
                        sacnTimer.Enabled = true;
                    }
                })); 
            }
        }

        /// <summary>
        /// 解绑设备
        /// </summary>
        /// <param name="useID"></param>
        private void UnBinding(int useID, bool isDemo = false)
        {
            // Shows the confirmation dialog. If the user declines, a demo unbind closes the whole
            // window, while a scanned unbind goes back to scanning with a new code.
            if (MessageBoxWrap.Show("确定解绑?")==true)
            {
                // The user id travels as the background argument; UnBindingBegin makes the service
                // call and UnBindingEnd or UnBindingError handles the outcome.
                BackgroundThread.Run(useID, this.mainGrid, UnBindingBegin, UnBindingEnd, UnBindingError,null);
            }
            else
            {
                if (isDemo)
                {
                    Window.GetWindow(this).Close();
                }
                else
                {
                    this.StartScanLoop();
                }
            }
        }

        private object UnBindingBegin(object obj)
        {
            var userId = Convert.ToInt32(obj);
            return classBrandAdaptor.UnbindBrandDevice(userId, brandDeviceID);
        }

        private void UnBindingEnd(object obj)
        {
            bool result = Convert.ToBoolean(obj);
            if (result)
            {
                // Saving an empty ClassBindingModel replaces the current binding before the
                // launcher module, resolved through the service locator, is stopped and the window
                // closes.
                this.classBindingManager.Binding(new ClassBindingModel());
                ServiceLocator.Current.GetInstance<LauncherModule>().Stop();
                Window.GetWindow(this).Close();
            }
            else
            {
                // A false result from the service returns to scanning, and StartScanLoop shows a
                // new code.
                this.StartScanLoop();
            }
        }

        private void UnBindingError(Exception ex)
        {
            Notification.Notify(ex.Message, "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, NotifyIcon.Information, true, 2000);
            // After an error, scanning resumes only while the view is visible.
            if (this.IsVisible)
            {
                this.StartScanLoop();
            }
        }
        #endregion

        private void ResetScanButton_Click(object sender, RoutedEventArgs e)
        {
            this.StartScanLoop();
        }
    }
}
