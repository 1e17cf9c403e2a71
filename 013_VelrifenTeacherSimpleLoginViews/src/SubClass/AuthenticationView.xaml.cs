/*
 * Runs the QR sign-in loop for binding this device to a class: InitScanCode puts a fresh random
 * code on screen, and a timer tick registers that code with the server, then polls it every three
 * seconds until a complete user comes back, the code expires or two minutes pass. A signed-in user
 * is handed to a background run whose begin step fetches and pinyin-tags that user's schools and
 * whose end step moves the parent ClassBindingView to the school list. The demo button runs a
 * separate background bind of a demo user. Timer ticks run off the UI thread, so every change to
 * controls or the view model goes through the Dispatcher.
 */
using Velrifen.Adaptor.Common;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Login.Models;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Threading;
using UIUtility;
using Utility.SystemSupport;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Login.Views.SubClass
{
    [Export(typeof(AuthenticationView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AuthenticationView : UserControl
    {
        /// <summary>
        /// Measures time since the loop last started; the tick stops the loop once it passes 120000
        /// ms, which is two minutes.
        /// </summary>
        Stopwatch watch = new Stopwatch();
        QrcodeAdaptor qrcodeAdaptor;
        ClassAdaptor classAdaptor;
        MonitorAdaptorPart1 monitorAdaptorPart1;

        ClassBrandAdaptor classBrandAdaptor;

        public AuthenticationView()
        {
            InitializeComponent();
            // All four adaptors are built from the same AdaptHttpUrl setting, so they share one
            // server base address.
            var netOption = Infrastructure.Option.OptionMgr.Instance.GetSettings<Infrastructure.Option.NetOption>();
            this.qrcodeAdaptor = new QrcodeAdaptor(netOption.AdaptHttpUrl);
            this.monitorAdaptorPart1 = new MonitorAdaptorPart1(netOption.AdaptHttpUrl);
            this.classAdaptor = new ClassAdaptor(netOption.AdaptHttpUrl);
            this.classBrandAdaptor = new ClassBrandAdaptor(netOption.AdaptHttpUrl);
            this.sacnTimer = new System.Timers.Timer();
            this.sacnTimer.Elapsed += sacnTimer_Elapsed;
            this.Loaded += AuthenticationView_Loaded;
            this.Unloaded += AuthenticationView_Unloaded;
        }

        /// <summary>
        /// Leaving the visual tree stops the demo adaptor and the scan loop, so no tick keeps
        /// polling for a view that is gone.
        /// </summary>
        private void AuthenticationView_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.classBrandAdaptor.Stop();
            this.StopScanLoop();
        }

        private void AuthenticationView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.StartScanLoop();
        }

        /// <summary>
        /// Gets or sets view model of the login view.
        /// </summary>
        [Import]
        public AuthenticationViewModel ViewModel
        {
            // The view model is exported as Shared while this view is NonShared, so every instance
            // of this view reads and writes the same IsScanLoop and QR status.
            get { return (AuthenticationViewModel)DataContext; }
            set { DataContext = value; }
        }

        private void StartScanLoop()
        {
            // IsScanLoop guards against a second start: clicking refresh while the loop runs
            // changes nothing, and only a stopped loop (timeout, sign-in or unload) gets a new
            // code.
            if (!ViewModel.IsScanLoop)
            {
                ViewModel.IsScanLoop = true;
                this.InitScanCode();
                // The first tick fires after 1 ms so registration starts at once; the tick itself
                // then sets the 3000 ms polling interval.
                this.sacnTimer.AutoReset = false;
                this.sacnTimer.Interval = 1;
                this.sacnTimer.Start();
                this.watch.Restart();
            }
        }

        private void sacnTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // AutoReset is off, so ticks do not overlap while network calls run; the 3000 ms
            // interval is set and the timer re-enabled at the end only if the loop should go on
            // (setting Interval here would already re-arm the timer).
            this.sacnTimer.Enabled = false;

            string error = null;

            // Registration is retried on every tick until UploadQrcode returns true; a thrown
            // error is shown through QrCodeError and the next tick tries again.
            if (!this.qrCodeRegistered)
            {
                try
                {
                    //注册Qrcode
                    this.qrCodeRegistered = this.qrcodeAdaptor.UploadQrcode("#$" + this.qrCode);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.ViewModel.QrCodeUploaded = this.qrCodeRegistered;
                    this.ViewModel.QrCodeError = error;
                }));
            }

            bool needStop = false;
            if (this.qrCodeRegistered)
            {
                bool isExpired = false;
                UserModel user = null;
                try
                {
                    // The poll uses the same "#$" prefix as the upload. A user counts only when
                    // userId, userName and password are all non-empty; a partial answer is
                    // discarded and polling continues.
                    user = qrcodeAdaptor.GetQrcodeStatus("#$" + qrCode, out isExpired);
                    if (user != null && !string.IsNullOrEmpty(user.userId) && !string.IsNullOrEmpty(user.userName) && !string.IsNullOrEmpty(user.password))
                    {
                        needStop = true;
                    }
                    else
                        user = null;
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }

                // A successful sign-in is treated like expiry, so InitScanCode runs: it resets
                // qrCodeRegistered and, since IsScanLoop is still true, shows a new code, which
                // StopScanLoop then clears.
                if (user != null)
                    isExpired = true;
                if (isExpired)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.InitScanCode();
                    }));
                }

                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.ViewModel.QrCodeUploaded = this.qrCodeRegistered;
                    this.ViewModel.QrCodeError = error;
                }));

                if (user != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.StopScanLoop();

                        BackgroundThread.Run(user, this.mainGrid, this.GetSchoolBegin, this.GetSchoolEnd, this.GetSchoolError, null);
                    }));
                }
            }

            // needStop is set only for a complete user; on any other outcome, including errors,
            // the timer is re-armed unless more than 120000 ms have passed since the loop started,
            // in which case the loop stops and the code is cleared.
            if (!needStop)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (this.watch.ElapsedMilliseconds > 120000)
                    {
                        this.StopScanLoop();
                        return;
                    }

                    if (!this.ViewModel.IsScanLoop)
                        return;

                    this.sacnTimer.Interval = 3000;
                    this.sacnTimer.Enabled = true;
                }));
            }
        }

        /// <summary>
        /// Begin step for the sign-in run, receiving the UserModel passed to BackgroundThread.Run.
        /// A userId that does not parse as an int yields an empty list rather than an error;
        /// otherwise each school gets full and first-letter pinyin of its name.
        /// </summary>
        private object GetSchoolBegin(object obj)
        {
            UserModel model = obj as UserModel;

            int userID = 0;

            bool canBind = true;
            var dataList = new List<SchoolDataModel>();

            if (int.TryParse(model.userId, out userID))
            {
                if (canBind)
                {
                    var list = this.monitorAdaptorPart1.GetSchoolList(userID);
                    if (list != null && list.Count > 0)
                    {
                        foreach (var school in list)
                        {
                            var data = new SchoolDataModel();
                            data.School = school;

                            data.PinyinCode = Utility.PinYinHelper.PinYinHelper.GetPinyin(school.name);
                            data.SimplePinyinCode = Utility.PinYinHelper.PinYinHelper.GetFirstPinyin(school.name);

                            dataList.Add(data);
                        }
                    }
                }
            }

            // The tuple shape must match the cast in GetSchoolEnd, or that cast yields null.
            return Tuple.Create(dataList, model, canBind);
        }

        private void GetSchoolEnd(object obj)
        {
            // Results arriving after the view is hidden are dropped, and the loop is not
            // restarted.
            if (!this.IsVisible)
                return;

            var tuple = obj as Tuple<List<SchoolDataModel>, UserModel, bool>;
            var data = tuple.Item1;
            var userModel = tuple.Item2;

            // A false third item reports that the account cannot bind and reopens the scan loop.
            if (!tuple.Item3)
            {

                Notification.Notify(string.Format("该账号【{0}】不是班主任,不可绑定", userModel.realName));
                this.StartScanLoop();
                return;
            }

            // With at least one school, the parent ClassBindingView is told to go to page 2 with
            // the list and the parsed userId; an empty list notifies the teacher and restarts
            // scanning.
            if (data != null && data.Count > 0)
            {
                var view = this.FindParentByVisual<ClassBindingView>();
                view.Go(2, data, int.Parse(userModel.userId));
            }
            else
            {
                Notification.Notify(string.Format("该账号【{0}】未分配可管理学校", userModel.realName));

                this.StartScanLoop();
            }
        }

        /// <summary>
        /// Errors from the run are shown and scanning restarts, unless the view is no longer
        /// visible.
        /// </summary>
        private void GetSchoolError(Exception ex)
        {
            if (!this.IsVisible)
                return;

            Notification.Notify(ex.Message);
            this.StartScanLoop();
        }


        private System.Timers.Timer sacnTimer;
        private string qrCode;
        private bool qrCodeRegistered = false;

        /// <summary>
        /// Stops every scan-related adaptor and the timer, marks the loop idle and blanks the QR
        /// image; StartScanLoop is the only way back.
        /// </summary>
        private void StopScanLoop()
        {
            this.qrcodeAdaptor.Stop();
            this.monitorAdaptorPart1.Stop();
            this.classAdaptor.Stop();
            this.sacnTimer.Stop();
            this.ViewModel.IsScanLoop = false;
            this.loginQrCodeNet.Text = string.Empty;
        }

        private void InitScanCode()
        {
            if (this.ViewModel.IsScanLoop)
            {
                this.qrCodeRegistered = false;

                // Format "N" gives 32 hex digits with no hyphens; the displayed text wraps them as
                // "#$@" + code + "@", while the server calls use "#$" + code.
                this.qrCode = Guid.NewGuid().ToString("N");
                string content = "#$@" + qrCode + "@";
                this.loginQrCodeNet.Text = content;
            }
            else
            {
                // When the loop is idle the image is cleared instead of showing a code.
                this.loginQrCodeNet.Text = null;
            }
        }

        /// <summary>
        /// Asks the parent ClassBindingView for page 1 with no data and id 0.
        /// </summary>
        private void AppDownloadButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var view = this.FindParentByVisual<ClassBindingView>();
            view.Go(1, null, 0);
        }
        private void ResetScanButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.StartScanLoop();
        }

        private void DemoClassButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The register code is read on the UI thread and passed as the argument that DemoBegin
            // receives.
            BackgroundThread.Run(ServiceLocator.Current.GetInstance<Velrifen.TeacherSimple.Infrastructure.Modules.IRegisterModule>().GetRegisterCode(), this.mainGrid, this.DemoBegin, this.DemoEnd, null, null);
        }

        [Import(AllowRecomposition = true, AllowDefault = true)]
        public IPCommon.IPListener IPListener { get; set; }

        private object DemoBegin(object obj)
        {
            string registerCode = obj as string;

            // No demo user makes this method return null, which DemoEnd reports as a failed bind.
            var demo = this.classBrandAdaptor.GetDemoUser();

            if (demo != null)
            {
                // classId and userId are parsed with int.Parse, so a non-numeric value throws
                // instead of returning.
                var classID = int.Parse(demo.classId);
                var className = demo.className;
                var teacherID = int.Parse(demo.userId);
                var machine = new MachineHelper();
                var cpu = machine.GetCpuInfo();
                // Binds the device to the demo class, sending the register code together with OS,
                // MAC, CPU, disk and memory details; the returned bool becomes the fifth tuple
                // item.
                var isBound = this.classBrandAdaptor.BindBrandDevice(
                       classID,
                       teacherID,
                       registerCode,
                       Environment.OSVersion.Version.ToString(),
                       "1.1.62.50417",
                       IPListener.GetCurrent().Mac,
                       cpu.Name,
                       cpu.Speed,
                       cpu.Count,
                       new GetOSystem().OSystemName,
                       machine.GetDiskSize(),
                       machine.GetPhisicalMemory());

                return Tuple.Create(classID, className, teacherID, registerCode, isBound);
            }
            return null;
        }

        private void DemoEnd(object obj)
        {
            var tuple = obj as Tuple<int, string, int, string, bool>;
            if (tuple != null)
            {
                var classID = tuple.Item1;
                var className = tuple.Item2;
                var teacherID = tuple.Item3;
                var registerCode = tuple.Item4;
                var isBound = tuple.Item5;

                // A hidden view skips only a failure message; a successful bind is still announced
                // and completed.
                if (!this.IsVisible && !isBound)
                    return;

                if (!isBound)
                {
                    Notification.Notify("绑定失败");
                    return;
                }

                // Success is shown centered for 2000 ms, then binding mode is cancelled and the
                // launcher is told which class the device is now bound to.
                Notification.Notify("绑定成功", "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, NotifyIcon.Success, true, 2000);

                ServiceLocator.Current.GetInstance<LoginStatusModule>().CancelBingding();
                ServiceLocator.Current.GetInstance<Infrastructure.Modules.ILauncherModule>().OnBound(classID, className, registerCode);
            }
            else
            {
                Notification.Notify("绑定失败");
            }
        }
    }
}
