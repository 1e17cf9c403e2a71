/*
 * An activation dialog with three routes: scan a QR code and wait for the server to report an
 * activation code, type a code by hand, or take a one-time 90-day trial. On load it fills in the
 * machine's registration code and starts the scan loop. The loop shows a URL as a QR code and
 * polls the server on a timer thread, sending view and registration work back through the
 * Dispatcher. Every successful route registers through the RegisterManager assigned by
 * RegisterModule, then notifies the user and closes the host window. Register and LogCollection
 * must therefore be set before the view loads.
 */
using Velrifen.Adaptor.Common;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.Register.Helper;
using Velrifen.TeacherSimple.Register.Models;
using Velrifen.TeacherSimple.Register.Service;
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using UIUtility;
using Utility.Serialize;

namespace Velrifen.TeacherSimple.Register.Views
{
    /// <summary>
    /// NewRegisterView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(NewRegisterView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class NewRegisterView : UserControl
    {
        public RegisterManager Register { get; set; }
        public LogCollectionImpl LogCollection { get; set; }
        NetOption netOption;
        /// <summary>
        /// Its 32-digit "N" form names the registry value that marks the trial as used.
        /// </summary>
        Guid trialCode = Guid.Parse("CCB25E11-FDCD-405E-BA4B-C7ADDE7F0ADC");
        /// <summary>
        /// True when the adaptor URL contains "test" in any letter case; selects which registry key
        /// holds the trial flag.
        /// </summary>
        bool isTest = false;
        Timer sacnTimer;

        ActivateCodeAdaptorPart2 activateCodeAdaptorPart2;
        public NewRegisterView()
        {
            InitializeComponent();

            Loaded += NewRegisterView_Loaded;
            netOption = OptionMgr.Instance.GetSettings<NetOption>();
            string url = netOption.AdaptHttpUrl;
            if (!string.IsNullOrEmpty(url))
            {
                url = url.ToLower();
                if (url.Contains("test")) { isTest = true; }
            }
            activateCodeAdaptorPart2 = new ActivateCodeAdaptorPart2(netOption.AdaptHttpUrl);
            // A System.Timers.Timer raises Elapsed on a worker thread, which is why the handler
            // goes through the Dispatcher for anything touching the view or view model.
            sacnTimer = new Timer();
            sacnTimer.Interval = 3000;
            sacnTimer.Elapsed += SacnTimer_Elapsed;
            this.Unloaded += NewRegisterView_Unloaded;
        }

        private void NewRegisterView_Unloaded(object sender, RoutedEventArgs e)
        {
            StopLoop();
            activateCodeAdaptorPart2.Stop();
        }

        /// <summary>
        /// Restarted by StartLoop; the poll gives up once it passes two minutes.
        /// </summary>
        Stopwatch watch = new Stopwatch();
        private void SacnTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped during the request so a slow call cannot overlap the next tick; it is
            // restarted below only if polling continues.
            sacnTimer.Stop();
            string registerCode = null;
            RegisterStateModel rsm = null;
            this.Dispatcher.Invoke(new Action(()=> 
            {
                registerCode = ViewModel.RegisterCode;
            }));
            try
            {
                // Network or server errors are swallowed and treated as no answer, so polling
                // simply carries on.
                rsm = activateCodeAdaptorPart2.GetActivateInfo(registerCode);

            }
            catch { }
            bool result = false;
            if (rsm != null && !string.IsNullOrEmpty(rsm.activateCode))
            {
                this.Dispatcher.Invoke(new Action(()=>
                {
                    DateTime? dt = null;
                    VerifyResult verifyResult = VerifyResult.Success;
                    DateTime oldDt = DateTime.MinValue;
                    bool oldState = Register.IsRegistered(out oldDt);
                    result = Register.TryRegistered(rsm.activateCode, out dt, out verifyResult, false);
                    // If the code registers with the same expiry as the current registration,
                    // nothing new was activated, so result becomes false and polling goes on.
                    // Otherwise the code is registered again, this time with the last argument
                    // true.
                    if (result && oldState && oldDt == dt.Value)
                    {
                        result = false;
                    }
                    else
                    {
                        result = Register.TryRegistered(rsm.activateCode, out dt, out verifyResult, true);
                        if (result)
                        {
                            var e1 = new RegisterLogInfo();
                            e1.RegisterCode = ViewModel.RegisterCode;
                            e1.ActivatedTime = TimeHelper.DateTimeToUtcS(DateTime.Now);
                            // The record carries the registration code and the activation moment
                            // converted by TimeHelper, and it is queued before the window closes.
                            LogCollection.Add(e1);

                            Notification.Notify($"经服务器获知已激活，过期时间 {dt.Value.ToString("yyyy-MM-dd")}", icon: NotifyIcon.Success);
                            Window.GetWindow(this).Close();
                        }
                    }
                }));
            }
            if (!result)
            {
                // Gives up after 2 * 60 * 1000 = 120000 ms; with 3000 ms between polls plus
                // request time, that is at most about 40 polls. StopLoop runs on the UI thread
                // because it changes the view model and the QR control.
                if(watch.ElapsedMilliseconds > 2 * 60 * 1000)
                {
                    this.Dispatcher.Invoke(new Action(()=> 
                    {
                        StopLoop();
                    }));
                }
                else
                {
                    sacnTimer.Start();
                }
            }

        }

        private void StartLoop()
        {
            // IsLoop blocks a restart while polling, so a repeat click keeps the running timer and
            // stopwatch.
            if (!ViewModel.IsLoop)
            {
                watch.Restart();
                ViewModel.IsLoop = true;
                string url = netOption.AdaptHttpUrl.ToLower();
                if (url.StartsWith("http") && !url.StartsWith("https"))
                {
                    url = url.Insert(4, "s");
                }
                var text = $"{url}/H5/Index/appClassHDPay.html?registerCode={ViewModel.RegisterCode}";
                qrCodeNet.Text = text;
                sacnTimer.Start();
            }
        }
        private void StopLoop()
        {
            if (ViewModel.IsLoop)
            {
                ViewModel.IsLoop = false;
                // Clearing Text removes the QR code so an expired link is not left on screen.
                qrCodeNet.Text = null;
                sacnTimer.Stop();
            }
        }

        private void NewRegisterView_Loaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(ViewModel.RegisterCode))
            {
                // Kept if already set, so loading the view again does not re-read the code.
                ViewModel.RegisterCode = Register.GetRegisterCode();
            }
            StartLoop();
        }
        [Import]
        public NewRegisterViewModel ViewModel
        {
            // The imported view model is the DataContext itself, so the bindings and this property
            // share one instance.
            get { return (NewRegisterViewModel)DataContext; }
            set { DataContext = value; }
        }

        private void ResetScanButton_Click(object sender, RoutedEventArgs e)
        {
            StartLoop();
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            DateTime? dt = null;
            VerifyResult verifyResult = VerifyResult.Success;
            // CDCode holds the hand-typed activation code; the last argument is true here, as in
            // the server route.
            if (Register.TryRegistered(ViewModel.CDCode, out dt, out verifyResult, true))
            {
                var e1 = new RegisterLogInfo();
                e1.RegisterCode = ViewModel.RegisterCode;
                e1.ActivatedTime = TimeHelper.DateTimeToUtcS(DateTime.Now);
                LogCollection.Add(e1);
                Notification.Notify($"过期时间 {dt.Value.ToString("yyyy-MM-dd")}", icon: NotifyIcon.Success);
                Window.GetWindow(this).Close();
            }
            else
            {
                // Messages are shown only for FormatError, NotLocal, and Overdue with a known
                // date; any other failure shows nothing and leaves the dialog open.
                switch (verifyResult)
                {
                    case VerifyResult.FormatError:
                        Notification.Notify($"激活码格式错误", icon: NotifyIcon.Error);
                        break;
                    case VerifyResult.NotLocal:
                        Notification.Notify("非本机激活码", icon: NotifyIcon.Error);
                        break;
                    case VerifyResult.Overdue:
                        if (dt.HasValue)
                        {
                            Notification.Notify($"该注册码已过期【{dt.Value.ToString("yyyy-MM-dd")}】，请重新申请", icon: NotifyIcon.Error);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void TrialButton_Click(object sender, RoutedEventArgs e)
        {
            // Midnight at the start of the 90th day from today: a click at any hour on day D gives
            // a trial ending at 00:00 of day D+90.
            DateTime trialEndTime = DateTime.Now.AddDays(90).Date;
            if (GetTrial())
            {
                Notification.Notify("已经试用过", icon: NotifyIcon.Error);
                return;
            }

            DateTime oldExpireTime = DateTime.MinValue;
            if (Register.IsRegistered(out oldExpireTime))
            {
                var oldDate = oldExpireTime.Date;
                // An expiry dated today still counts as valid, so a trial is refused until the day
                // after expiry.
                if (oldDate >= DateTime.Now.Date)
                {
                    Notification.Notify("当前已注册且未过期", icon: NotifyIcon.Error);
                    return;
                }
            }

            DateTime? dt = null;
            VerifyResult verifyResult = VerifyResult.Success;
            // Builds a local code for the trial end and registers it like a typed code; SetTrial
            // runs only after that succeeds, so a failed registration leaves the trial available.
            string localCode = Register.Create(trialEndTime);
            if (Register.TryRegistered(localCode, out dt, out verifyResult, true))
            {
                SetTrial();
                Notification.Notify($"过期时间 {dt.Value.ToString("yyyy-MM-dd")}", icon: NotifyIcon.Success);
                Window.GetWindow(this).Close();
            }
        }

        /// <summary>
        /// The flag is only read, so a user without write access to LocalMachine still sees it. A
        /// missing key is "trial not used".
        /// </summary>
        private bool GetTrial()
        {
            bool result = false;
            try
            {
                var lm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software");
                Microsoft.Win32.RegistryKey softWare = null;
                // Uses the same key choice as SetTrial, so test and normal installs track the
                // trial separately.
                if (isTest)
                {
                    softWare = lm.OpenSubKey("Velrifen Teach Box Test");
                }
                else
                {
                    softWare = lm.OpenSubKey("Velrifen Teach Box");
                }
                if(softWare != null)
                {
                    // Only the value's presence matters, not its content.
                    result = softWare.GetValue(trialCode.ToString("N")) != null;
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Marks the trial as used under LocalMachine, in the key GetTrial reads. Errors are
        /// swallowed, so a failed write does not undo the activation that already succeeded.
        /// </summary>
        public void SetTrial()
        {
            try
            {
                // Opened for writing; without write access to LocalMachine this throws and the
                // flag is not stored.
                var lm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", true);
                string name = isTest ? "Velrifen Teach Box Test" : "Velrifen Teach Box";
                var softWare = lm.OpenSubKey(name, true);
                if (softWare == null)
                {
                    softWare = lm.CreateSubKey(name);
                }
                softWare.SetValue(trialCode.ToString("N"), 1);
            }
            catch { }
        }
    }
}
