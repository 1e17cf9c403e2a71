/*
 * Drives the login panel, which offers account and password login and QR code login. LoginVerify
 * passes the credentials to BackgroundThread.Run. Its begin step calls the user adaptor and
 * records the user with LoginRecordHelper, and its end step copies the user into the view model's
 * LoginStatus. The QR loop starts on Loaded or on logout and builds its code text from the current
 * network address. It uploads the code once, then polls the code's status every 3 seconds until
 * someone logs in or two minutes pass. The timer callback and the login path share qrCode,
 * isLogining and the login record, and the callback touches UI state only through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using UIUtility;
using System.ComponentModel.Composition;
using Velrifen.TeacherSimple.Login.Helper;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using System.Windows.Threading;
using WpfUtility.Controls;
using Velrifen.TeacherSimple.Login.Models;
using Nelibur.ObjectMapper;
using Velrifen.TeacherSimple.Infrastructure.Option;
using System.Timers;
using IPCommon;
using Utility.SystemSupport;
using Newtonsoft.Json.Linq;

namespace Velrifen.TeacherSimple.Login.Views
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(LoginView))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class LoginView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// 账号适配器
        /// </summary>
        UserAdaptor userAdaptor;

        /// <summary>
        /// Uploads the QR code and queries its scan status; the constructor builds it from the same
        /// AdaptHttpUrl as userAdaptor.
        /// </summary>
        QrcodeAdaptor qrcodeAdaptor;

        /// <summary>
        /// Persisted list of logged-in users plus the last user's ID. It is null until the first
        /// Loaded reads it, so OnLoginedToLog and the delete handler need Loaded to have run. It is
        /// written back after each login and each account deletion.
        /// </summary>
        LoginRecordHelper loginRecordHelper;

        IPHelper ipHelper = new IPHelper();
        /// <summary>
        /// Measures how long the current scan loop has run; StartScanLoop restarts it and every
        /// timer tick checks it against two minutes.
        /// </summary>
        System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
        
        /// <summary>
        /// Optional import: with no IPListener exported this stays null, and OnImportsSatisfied
        /// then leaves current and ipList unset.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        IPListener ipListener;

        NetOption netOption;

        /// <summary>
        /// 扫描码
        /// </summary>
        string qrCode;
        /// <summary>
        /// True once UploadQrcode accepted the current qrCode. It is reset whenever a new code is
        /// generated, so the timer uploads that code before polling it.
        /// </summary>
        bool qrCodeRegistered = false;

        public LoginView()
        {
            InitializeComponent();
            Loaded += LoginView_Loaded;
            // Both adaptors below are built against the AdaptHttpUrl read here, and InitScanCode
            // later uses HttpPort from the same settings.
            netOption = Infrastructure.Option.OptionMgr.Instance.GetSettings<NetOption>();
            userAdaptor = new UserAdaptor(netOption.AdaptHttpUrl);
            qrcodeAdaptor = new QrcodeAdaptor(netOption.AdaptHttpUrl);

            sacnTimer = new Timer();
            // With AutoReset off the timer fires once per Start or Enabled = true, and the Elapsed
            // handler re-arms it itself, so ticks never overlap.
            sacnTimer.AutoReset = false;
            sacnTimer.Elapsed += sacnTimer_Elapsed;
        }

        public void OnImportsSatisfied()
        {
            if (ipListener != null)
            {
                // Unsubscribing first keeps the handler from being attached twice when imports are
                // satisfied again on recomposition.
                ipListener.IPChangedEvent -= IpListener_IPChangedEvent;
                ipListener.IPChangedEvent += IpListener_IPChangedEvent;
                current = ipListener.GetCurrent();
                ipList = ipListener.GetIps();
            }
        }

        private void IpListener_IPChangedEvent(object sender, EventArgs e)
        {
            // The update is queued to the Dispatcher because InitScanCode writes
            // loginQrCodeNet.Text. Passing false keeps the existing qrCode, so only the address
            // part of the text changes and no new upload is needed.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                current = ipListener.GetCurrent();
                ipList = ipListener.GetIps();
                InitScanCode(false);
            }));
        }

        List<NetworkCardModel> ipList; NetworkCardModel current;

        /// <summary>
        /// Builds the text shown in loginQrCodeNet while the scan loop runs. With createQrCode true
        /// it issues a fresh code that must be uploaded again; with false it reuses the current
        /// one.
        /// </summary>
        private void InitScanCode(bool createQrCode)
        {
            if (ViewModel.IsScanLoop)
            {
                // Collects the distinct non-empty IPs, which IPHelper.GetAllIps combines with the
                // current IP for the tail of the text.
                var ipSet = new HashSet<string>();
                foreach (var item in ipList)
                {
                    if (!string.IsNullOrEmpty(item.IP))
                    {
                        ipSet.Add(item.IP);
                    }
                }
                if (createQrCode)
                {
                    // Format "N" yields 32 hex digits with no hyphens.
                    qrCode = Guid.NewGuid().ToString("N");
                    qrCodeRegistered = false;
                }
                var text = string.Format($"#${"http"}://{current.IP}:{netOption.HttpPort}/@" + qrCode + $"@{ipHelper.GetAllIps(ipSet, current.IP)}");

                loginQrCodeNet.Text = text;
            }
            else
            {
                loginQrCodeNet.Text = null;
            }
        }

        private void LoginView_Loaded(object sender, RoutedEventArgs e)
        {
            // Resets the date selection to today on every load.
            ViewModel.SelectDate = DateTime.Now.Date;
            // Reads the record and attaches the delete handler only on the first load, so later
            // loads neither re-add users nor subscribe twice.
            if (loginRecordHelper == null)
            {
                loginRecordHelper = LoginRecordHelper.Read();
                if (loginRecordHelper != null&&loginRecordHelper.Users!=null&&loginRecordHelper.Users.Count>0)
                {
                    // Preselects the account of the last logged-in user, matched by ID.
                    var firstVrUser = loginRecordHelper.Users.FirstOrDefault(x => x.ID==loginRecordHelper.LastUser);
                    if (firstVrUser != null)
                    {
                        ViewModel.Account = firstVrUser.UserName;
                    }
                    foreach (var item in loginRecordHelper.Users)
                    {
                        ViewModel.Users.Add(item);
                    }
                }
                ViewModel.DeleteAccountEvent += ViewModel_DeleteAccountEvent;
            }
            // Does nothing if a loop is already running.
            StartScanLoop();
        }

        private void ViewModel_DeleteAccountEvent(object sender, EventArgs e)
        {
            // The view model passes the removed UserInfo as sender. List.Remove matches it by
            // Equals before the record is saved.
            var userInfo = sender as UserInfo;
            if (loginRecordHelper.Users!=null)
            {
                loginRecordHelper.Users.Remove(userInfo);
                LoginRecordHelper.Write(loginRecordHelper);
            }
        }

        [Import]
        public LoginViewModel ViewModel
        {
            // The view model lives in DataContext; the MEF import sets it.
            get { return (LoginViewModel)DataContext; }
            set { DataContext = value; }
        }

        private void TitleThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Window window = Window.GetWindow(this);
            // Dragging the title thumb moves the hosting window by the drag delta.
            window.Left += e.HorizontalChange;
            window.Top += e.VerticalChange;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // TryLogin sets IsWindowContent to true when it hosts the view in its own window;
            // false means the view sits in a Popup, which is closed instead.
            if (ViewModel.IsWindowContent)
            {
                Window.GetWindow(this).Close();
            }
            else
            {
                this.FindParentByLogical<Popup>().IsOpen = false;
            }
        }

        private void PasswordTextBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be bound, so each change is copied to the view model by
            // hand.
            ViewModel.Password = PasswordTextBox.Password;
        }

        private void PasswordTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter takes the same path as the login button.
            if (e.Key==Key.Return)
            {
                var userName = ViewModel.Account;
                var password = ViewModel.Password;
               
                LoginVerify(userName,password);
            }
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            var userName = ViewModel.Account;
            var password = ViewModel.Password;
            LoginVerify(userName, password);
        }

        /// <summary>
        /// 检查账户是否可用
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public void LoginVerify(string userName, string password)
        {
            lock (this)
            {
                // isLogining makes the timer callback skip uploading and polling while a password
                // login is in progress; both the end and the error callback clear it.
                isLogining = true;
                // Passes the credential tuple with mainGrid and the begin, end and error
                // callbacks. LoginVerifyEnd treats its argument as a UserInfo and ignores anything
                // else.
                BackgroundThread.Run(new Tuple<string, string>(userName, password), mainGrid, LoginVerifyBegin, LoginVerifyEnd, LoginVerifyError, null);
            }
        }

        private object LoginVerifyBegin(object values)
        {
            Tuple<string, string> tuple = values as Tuple<string, string>;
            UserModel userModel = null;
            var userName = tuple.Item1;
            var password = tuple.Item2;
            userModel = userAdaptor.Login(userName, password);
            // A login counts only if the adaptor returns a model with a non-empty userId;
            // otherwise null is returned and nothing is recorded.
            if (userModel != null && !string.IsNullOrEmpty(userModel.userId))
            {
                return OnLoginedToLog(userModel);
            }
            return null;
        }

        /// <summary>
        /// Maps the server model to UserInfo with TinyMapper and removes any stored entry with the
        /// same ID, so each ID appears once, at the end of the list. It then marks the user as last
        /// and saves the record. LoginVerifyBegin calls it, and so does the timer callback, off the
        /// Dispatcher.
        /// </summary>
        private UserInfo OnLoginedToLog(UserModel userModel)
        {
            UserInfo user = TinyMapper.Map<UserInfo>(userModel);
            var oldUser = loginRecordHelper.Users.FirstOrDefault(x=>x.ID==user.ID);
            if (oldUser!=null)
            {
                loginRecordHelper.Users.Remove(oldUser);
            }
            loginRecordHelper.Users.Add(user);
            loginRecordHelper.LastUser = user.ID;
            LoginRecordHelper.Write(loginRecordHelper);
            return user;
        }

        /// <summary>
        /// Adds the user to the view model list only if no entry has the same ID, then fills
        /// LoginStatus. The timer reads LoginStatus.Logined to stop the scan loop.
        /// </summary>
        private void OnLoginedToView(UserInfo userInfo)
        {
            if (userInfo!=null)
            {
                if (ViewModel.Users.FirstOrDefault(x=>x.ID==userInfo.ID) ==null)
                {
                    ViewModel.Users.Add(userInfo);
                }
                ViewModel.LoginStatus.Logined = true;
                ViewModel.LoginStatus.TeacherName = userInfo.Name;
                ViewModel.LoginStatus.TeacherID = userInfo.ID;
                ViewModel.LoginStatus.TeacherUserName = userInfo.UserName;
            }
        }

        private void LoginVerifyEnd(object values)
        {
            UserInfo userInfo = values as UserInfo;
            OnLoginedToView(userInfo);
            isLogining = false;
        }

        private void LoginVerifyError(Exception ex)
        {
            Notification.Notify(mainGrid, ex.Message, "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Error, 2000);
            // Clearing the flag lets the next timer tick resume uploading and polling.
            isLogining = false;
        }

        private void StartScanLoop()
        {
            // Runs only when no loop is active, so repeated loads or clicks do not replace the
            // code or restart the two-minute window.
            if (!ViewModel.IsScanLoop)
            {
                ViewModel.IsScanLoop = true;
                InitScanCode(true);
                // An interval of 1 ms makes the first tick come almost at once; later ticks use
                // 3000 ms.
                sacnTimer.Interval = 1;
                sacnTimer.Start();
                watch.Restart();
            }
        }

        private void StopScanLoop()
        {
            sacnTimer.Stop();
            ViewModel.IsScanLoop = false;
            // Clears the code text; with IsScanLoop false, an IP change also keeps it empty.
            loginQrCodeNet.Text = string.Empty;
        }

        Timer sacnTimer;

        /// <summary>
        /// Timer callback runs on a pool thread; AutoReset is off so polls never overlap, and UI
        /// state is read and written through Dispatcher.Invoke.
        /// </summary>
        private void sacnTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            sacnTimer.Enabled = false;
            bool logined = false;
            // Reads the login flag on the UI thread before any network call.
            Dispatcher.Invoke(new Action(()=> { logined = ViewModel.LoginStatus.Logined; }));
            string error = null;
            //上传二维码
            if (!logined && !isLogining && !qrCodeRegistered)
            {
                // Uploads only while nobody is logged in, no password login runs and the current
                // code is not yet accepted. An exception leaves qrCodeRegistered false, so the
                // next tick retries, and its message goes to QrCodeError.
                try
                {
                    qrCodeRegistered = qrcodeAdaptor.UploadQrcode("#$" + qrCode);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                Dispatcher.Invoke(new Action(()=>{ ViewModel.QrCodeUploaded = qrCodeRegistered; ViewModel.QrCodeError = error; }));
            }
            if (qrCodeRegistered && !isLogining && !logined)
            {
                //从服务器扫扫描记录
                UserModel user = null;
                // Set by GetQrcodeStatus when the server reports the code as invalid.
                bool invaild = false;
                try
                {
                    user = qrcodeAdaptor.GetQrcodeStatus("#$" + qrCode, out invaild);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                if (invaild)
                {
                    // Generates a new code on the UI thread, which resets qrCodeRegistered, so the
                    // next tick uploads it before polling again.
                    Dispatcher.Invoke(new Action(()=> { InitScanCode(true); }));
                }
                Dispatcher.Invoke(new Action(()=> { ViewModel.QrCodeUploaded = qrCodeRegistered;ViewModel.QrCodeError = error; }));
                // A scan counts only when the returned model has non-empty userId, userName and
                // password. It is recorded on this thread and shown on the UI thread.
                if (user!=null&&!string.IsNullOrEmpty(user.userId)&&!string.IsNullOrEmpty(user.userName)&&!string.IsNullOrEmpty(user.password))
                {
                    UserInfo userInfo = OnLoginedToLog(user);
                    Dispatcher.Invoke(new Action(()=> { OnLoginedToView(userInfo); }));
                }
            }
            // Decides whether to re-arm. More than 120000 ms (2 × 60 × 1000) since StartScanLoop
            // ends the loop, and so does a login; otherwise the next tick is set 3000 ms out.
            // Running this on the Dispatcher lets StopScanLoop write loginQrCodeNet.
            Dispatcher.Invoke(new Action(()=> {
                logined = ViewModel.LoginStatus.Logined;
                if (watch.ElapsedMilliseconds>2*60*1000)
                {
                    StopScanLoop();
                }
                else if (logined)
                {
                    StopScanLoop();
                }
                else
                {
                    sacnTimer.Interval = 3000;
                    sacnTimer.Enabled = true;
                }
            }));
    
        }

        private void ExitLoginButton_Click(object sender, RoutedEventArgs e)
        {
            // Logging out clears LoginStatus and starts a fresh scan loop with a new code.
            ViewModel.LoginStatus.Logined = false;
            ViewModel.LoginStatus.TeacherID = 0;
            ViewModel.LoginStatus.TeacherName = null;
            ViewModel.LoginStatus.TeacherUserName = null;
            StartScanLoop();
        }

        private void ResetScanButton_Click(object sender, RoutedEventArgs e)
        {
            // Has an effect only once the loop has stopped, after a timeout or a login.
            StartScanLoop();
        }

        /// <summary>
        /// Shared between the UI thread and the timer callback.
        /// </summary>
        bool isLogining = false;
    }
}
