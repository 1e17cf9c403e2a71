/*
 * Finds the class bound to this device and keeps an instant-messaging session open for it. Start
 * stores the saved binding and runs a BackgroundWorker that asks the class-brand web service for
 * class and IM login data, keyed by the device's register code. The completion handler then does
 * one of four things: it schedules a retry on a growing timer, reports an unbinding, reports a
 * class change, or accepts the data and starts the IM client. After the client starts, a
 * System.Timers.Timer keeps trying to log in every ten seconds until a login succeeds. Native
 * message callbacks become NoticeInfo objects passed out through OnRecieveEvent, connection state
 * is shown through ErrorInfo, and Stop tears everything down.
 */
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Launcher.Helper;
using Velrifen.TeacherSimple.Launcher.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using Utility;
using Velrifen.TeacherSimple.Infrastructure.Option;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Utility.Serialize;

namespace Velrifen.TeacherSimple.Launcher.MyUtility
{
    public class NoticeManager : NotificationObject
    {
        /// <summary>
        /// Both adaptors are built on the configured AdaptHttpUrl, and Stop stops both of them.
        /// </summary>
        ClassBrandAdaptor classBrandAdaptor;
        ClassAdaptor classAdaptor;
        EaseShell easeShell;
        String appKey;
        /// <summary>
        /// Retry timer for the class lookup. It starts only after a failed lookup, and its interval
        /// comes from retryTime.
        /// </summary>
        DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Login retry timer. It exists only after the IM client has been initialised, which is why
        /// Stop touches it only when easeIsStarted is true.
        /// </summary>
        System.Timers.Timer easeTimer;
        /// <summary>
        /// True between IM initialisation and Stop. It makes initialisation happen once per
        /// Start/Stop cycle, and it makes a pending login tick return without doing anything after
        /// Stop.
        /// </summary>
        bool easeIsStarted;
        readonly object easeLock = new object();
        /// <summary>
        /// The lookup currently running, or null when none is running. Stop cancels it through this
        /// field.
        /// </summary>
        BackgroundWorker worker;

        /// <summary>
        /// The last accepted binding. Its ClassID is compared with each service result to tell a
        /// class change from a refresh.
        /// </summary>
        ClassBindingModel classBingding;
        /// <summary>
        /// Senders differ by event: OnRecieveEvent passes the NoticeInfo, OnClassUnBindingEvent
        /// passes this manager, OnClassChangeBindingEvent passes the new ClassBindingModel, and
        /// OnGetClassInfoBindingEvent passes the updated ClassBinding.
        /// </summary>
        public event EventHandler OnRecieveEvent;
        public event EventHandler OnClassUnBindingEvent;
        public event EventHandler OnClassChangeBindingEvent;
        public event EventHandler OnGetClassInfoBindingEvent;

        public ClassBindingModel ClassBinding
        {
            get
            {
                return classBingding;
            }
            set
            {
                this.classBingding = value;
                this.RaisePropertyChanged(() => this.ClassBinding);
            }
        }

        /// <summary>
        /// Status text for the view. A failure sets a message, a successful connect sets an empty
        /// string, and Stop sets null.
        /// </summary>
        String errorInfo;
        public String ErrorInfo
        {
            get
            {
                return errorInfo;
            }
            protected set
            {
                errorInfo = value;
                this.RaisePropertyChanged(() => this.ErrorInfo);
            }
        }

        /// <summary>
        /// The three callbacks are handed to EaseShell here, so message and connection events are
        /// wired before Init is ever called. The app key is chosen by the configuration's test
        /// flag.
        /// </summary>
        public NoticeManager()
        {
            easeShell = new EaseShell(OnTextMessageCallback, OnConnectedCallback, OnDisconnectedCallback);

            var config = OptionMgr.Instance.GetSettings<NetOption>();
            classBrandAdaptor = new ClassBrandAdaptor(config.AdaptHttpUrl);
            classAdaptor = new ClassAdaptor(config.AdaptHttpUrl);
            if (config.IsTest())
            {
                appKey = "YOUR_ORG#YOUR_TEST_APP";
            }
            else
            {
                appKey = "YOUR_ORG#YOUR_APP";
            }
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += DispatcherTimer_Tick;
        }
        /// <summary>
        /// Retry delay in seconds. It grows by 30 after each failed lookup up to 240, and Stop
        /// resets it to 0.
        /// </summary>
        int retryTime;
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            dispatcherTimer.Stop();
            TryGetClassInfo();
        }

        /// <summary>
        /// classBindingModel must not be null, because the completion handler reads
        /// ClassBinding.ClassID to detect a class change.
        /// </summary>
        public void Start(ClassBindingModel classBindingModel)
        {
            this.ClassBinding = classBindingModel;

            TryGetClassInfo();
        }
        /// <summary>
        /// Returns true as soon as any character has a code of 128 or above, and false for an empty
        /// or all-ASCII string. For example, an all-ASCII path gives false, while a path containing
        /// a Chinese folder name gives true.
        /// </summary>
        bool IsChinaString(String str)
        {
            bool result = false;
            for (int i = 0; i < str.Length; i++)
            {
                if (Convert.ToInt32(Convert.ToChar(str.Substring(i, 1))) < Convert.ToInt32(Convert.ToChar(128)))
                {
                    result = false;
                }
                else
                {
                    return result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs on the thread that started the worker, which is the UI thread when the call comes
        /// from Start or a DispatcherTimer tick. The Result tuple holds the class data, an error
        /// flag and the register code that was used.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled && sender == worker)
            {
                var args = e.Result as Tuple<ClassImUserModel, bool, string>;
                var result = args.Item1;
                var isError = args.Item2;
                var brandDeviceID = args.Item3;
                // Backoff trace: failures give delays of 30, 60, 90 and so on up to 240 seconds.
                // Once retryTime reaches 240 the check fails, so the delay stays at 240.
                if (isError==true)
                {
                    ErrorInfo = "未连接到服务器";
                    if (retryTime<240)
                    {
                        retryTime += 30;
                    }
                    dispatcherTimer.Interval = TimeSpan.FromSeconds(retryTime);
                    dispatcherTimer.Start();
                    
                }
                else if (result != null)
                {
                    // The int.Parse calls cannot fail here, because DoWork only returns a non-null
                    // item after both IDs parsed as nonzero integers.
                    var binding = new ClassBindingModel();
                    binding.ClassID = int.Parse(result.classId);
                    binding.ClassName = result.name;

                    binding.BrandDeviceID = brandDeviceID;
                    binding.UserName = result.userName;
                    binding.Password = result.password;
                    binding.DeviceID = int.Parse(result.deviceId);
                    binding.DeviceName = result.deviceName;
                    int num = 0;
                    int.TryParse(result.columnNum, out num);
                    binding.ColumnNum = num;
                    int.TryParse(result.rowNum, out num);
                    binding.RowNum = num;
                    // When the server reports another class, the new model goes out through the
                    // event while ClassBinding and the IM session stay unchanged; the subscriber
                    // decides what happens next.
                    if (this.ClassBinding.ClassID != binding.ClassID)
                    {
                        if (OnClassChangeBindingEvent != null)
                        {
                            OnClassChangeBindingEvent(binding, new EventArgs());
                        }
                    }
                    else
                    {
                        // When the class is the same, the fresh model replaces the stored one.
                        // This fills UserName and Password, which are not read back from the
                        // settings file.
                        this.ClassBinding = binding;
                        if (OnGetClassInfoBindingEvent != null)
                        {
                            OnGetClassInfoBindingEvent(ClassBinding, new EventArgs());
                        }
                        // Later successful lookups in the same Start/Stop cycle only refresh the
                        // binding and do not initialise the IM client again.
                        if (easeIsStarted == false)
                        {
                            easeIsStarted = true;
                            if (easeShell != null)
                            {
                                string temppath = null;
                                // The IM client gets a folder whose full path is plain ASCII. The
                                // code tries the app's Data folder first, then a folder under
                                // LocalApplicationData, then a folder at the root of the app's
                                // drive.
                                temppath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", "EaseTemp");
                                if (IsChinaString(temppath))
                                {
                                    temppath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "VelrifenTeachBoxTemp", "Data", "EaseTemp");
                                }
                                if (IsChinaString(temppath))
                                {
                                    temppath = Path.Combine(Directory.GetDirectoryRoot(System.AppDomain.CurrentDomain.BaseDirectory), "VelrifenTeachBoxTemp", "Data", "EaseTemp");
                                }
                                if (!Directory.Exists(temppath))
                                {
                                    Directory.CreateDirectory(temppath);
                                }
                                // Any config.json and server.json left in the folder from earlier
                                // runs are deleted before Init.
                                var configPath = Path.Combine(temppath, "config.json");
                                if (File.Exists(configPath))
                                {
                                    File.Delete(configPath);
                                }
                                configPath = Path.Combine(temppath, "server.json");
                                if (File.Exists(configPath))
                                {
                                    File.Delete(configPath);
                                }

                                easeShell.Init(appKey, temppath);
                            }
                            else
                            {
                                ErrorInfo = "win7及以上系统才能接收消息";
                            }
                            // The first login attempt fires after 100 ms; EaseTimer_Elapsed then
                            // changes the interval to 10 seconds.
                            easeTimer = new System.Timers.Timer();
                            easeTimer.Interval = 100;
                            easeTimer.Elapsed += EaseTimer_Elapsed;
                            easeTimer.Start();

                        }
                    }
                }
                else
                {
                    // Reached when DoWork hit a MsgException, meaning the service answered but
                    // gave no usable class data. This is reported as an unbinding, not retried.
                    if (OnClassUnBindingEvent != null)
                    {
                        OnClassUnBindingEvent(this, new EventArgs());
                    }
                }
            }
            // Clearing the field marks that no lookup is running, so Stop does not cancel a worker
            // that has already finished. A lookup started meanwhile (by a Stop and Start from an
            // event above) keeps its field.
            if (worker == sender)
            {
                worker = null;
            }

        }

        /// <summary>
        /// Runs on a thread-pool thread. Missing data or invalid fields raise MsgException, which
        /// gives a null item with isError false (treated as unbound). Any other exception, such as
        /// a network failure, sets isError true so the lookup is retried.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var brandDeviceID = e.Argument as string;
            bool isError = false;
            ClassImUserModel item = null;
            try
            {
                item = classBrandAdaptor.GetClassInfoByBrandDevice(brandDeviceID);
                if (item != null)
                {
                    // Example: a classId of "12" passes, while "0", "" or "abc" all raise
                    // MsgException. The same rule applies to deviceId.
                    int clsID =0;
                    int devID= 0;
                    if (int.TryParse(item.classId, out clsID))
                    {
                        if (clsID==0)
                        {
                            throw new MsgException("class id isn't int");
                        }
                    }
                    else
                    {
                        throw new MsgException("class id isn't int");
                    }

                    if (int.TryParse(item.deviceId, out devID))
                    {
                        if (devID == 0)
                        {
                            throw new MsgException("device id isn't int");
                        }

                    }
                    else
                    {
                        throw new MsgException("device id isn't int");
                    }

                    if (String.IsNullOrEmpty(item.userName)||String.IsNullOrEmpty(item.password))
                    {
                        throw new MsgException("im user info is empty");
                    }

                }
                else
                {
                    throw new MsgException("cann't get class infomation");
                }
            }
            catch (MsgException)
            {
                item = null;
                isError = false;
            }
            catch (Exception)
            {
                isError = true;
            }
            e.Result = new Tuple<ClassImUserModel,bool, string>(item, isError, brandDeviceID);
           
        }

        /// <summary>
        /// Each call creates a new worker and replaces the field. The register code is read through
        /// the service locator on the calling thread and passed to DoWork as its argument.
        /// </summary>
        void TryGetClassInfo()
        {
            worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            var brandDeviceID = ServiceLocator.Current.GetInstance<IRegisterModule>().GetRegisterCode();
     
            worker.RunWorkerAsync(brandDeviceID);
        }
        /// <summary>
        /// Runs on a thread-pool thread. The timer is stopped before Login, so a slow login cannot
        /// overlap the next tick.
        /// </summary>
        private void EaseTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (easeIsStarted == false)
            {
                return;
            }
            var timer = (sender as System.Timers.Timer);
            timer.Stop();
            timer.Interval = 10000;
            var result = true;
            // Without stored credentials the login is skipped and result stays true, so the loop
            // ends without a login.
            lock (easeLock)
            {
                if (easeIsStarted == false)
                {
                    return;
                }
                if (easeShell != null && !String.IsNullOrEmpty(this.ClassBinding.UserName) && !String.IsNullOrEmpty(this.ClassBinding.Password))
                {
                    result = easeShell.Login(this.ClassBinding.UserName, this.ClassBinding.Password);
                }

                // The timer restarts only when a login failed and Stop has not run since.
                if (easeIsStarted == true && result == false)
                {
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// Resets the lookup backoff, stops both adaptors and cancels any running lookup. If the IM
        /// client was started, it also logs out, releases the client and stops the login loop.
        /// </summary>
        public void Stop()
        {
            dispatcherTimer.Stop();
            retryTime = 0;
            classBrandAdaptor.Stop();
            classAdaptor.Stop();
            if (worker!=null)
            {
                worker.CancelAsync();
                worker = null;
            }
            lock (easeLock)
            {
                if (easeIsStarted != false)
                {
                    easeIsStarted = false;
                    if (easeShell != null)
                    {
                        easeShell.Logout();
                        easeShell.Release();
                    }
                    easeTimer.Stop();
                }
            }
            ErrorInfo = null;
        }

        /// <summary>
        /// Each native pointer and length pair is copied into a managed byte array and decoded as
        /// UTF-8. The notice is raised on whatever thread delivers the callback; unlike the
        /// connection callbacks, it is not marshaled to the dispatcher.
        /// </summary>
        private void OnTextMessageCallback(IntPtr id, int idLength, IntPtr msg, int msgLength, IntPtr from, int fromLength, IntPtr to, int toLength, IntPtr ext, int extLength, long timespan, int messageBodyType, int duration, IntPtr displayName, int displayNameLength)
        {
            Byte[] idBytes = new Byte[idLength];
            Marshal.Copy(id, idBytes, 0, idLength);
            var pid = System.Text.Encoding.UTF8.GetString(idBytes);

            Byte[] msgBytes = new Byte[msgLength];
            Marshal.Copy(msg, msgBytes, 0, msgLength);
            var pmsg = System.Text.Encoding.UTF8.GetString(msgBytes);

            Byte[] fromBytes = new Byte[fromLength];
            Marshal.Copy(from, fromBytes, 0, fromLength);
            var pfrom = System.Text.Encoding.UTF8.GetString(fromBytes);

            Byte[] toBytes = new Byte[toLength];
            Marshal.Copy(to, toBytes, 0, toLength);
            var pto = System.Text.Encoding.UTF8.GetString(toBytes);

            // Ext and the display name are optional and stay null when their length is zero.
            string pext = null;
            if (extLength > 0)
            {
                Byte[] extBytes = new Byte[extLength];
                Marshal.Copy(ext, extBytes, 0, extLength);
                pext = System.Text.Encoding.UTF8.GetString(extBytes);
            }

            string pdisplayName = null;
            if (displayNameLength>0)
            {
                Byte[] displayNameBytes = new Byte[displayNameLength];
                Marshal.Copy(displayName, displayNameBytes, 0, displayNameLength);
                pdisplayName = System.Text.Encoding.UTF8.GetString(displayNameBytes);
                // A display name that starts with this bracketed marker has the marker removed.
                // For example, the marker followed by "Teacher A" becomes "Teacher A".
                var needUpdate = "[需更新版本]";
                if (pdisplayName.StartsWith(needUpdate))
                {
                    try
                    {
                        pdisplayName = pdisplayName.Substring(needUpdate.Length, pdisplayName.Length - needUpdate.Length);
                    }
                    catch
                    {

                    }
                  
                }
            }

            // Any exception while building or raising the notice is swallowed, including one
            // thrown by an OnRecieveEvent subscriber.
            try
            {
                var notice = new NoticeInfo();
                notice.ClassID = this.ClassBinding.ClassID;
                notice.LocalTime = TimeHelper.DateTimeToUTC(DateTime.Now);
                notice.Msg = pmsg;
                notice.MsgID = pid;
                notice.Ext = pext;
                notice.FromID = pfrom;
                notice.DeviceID = this.ClassBinding.DeviceID;
                notice.ToID = pto;
                notice.TimeSpan = timespan;
                notice.MsgType = messageBodyType;
                notice.Duration = duration;
                notice.DisplayName = pdisplayName;
                // The ext JSON's "type" value becomes Category. For example, {"type":2} gives 2.
                // If the value is missing or cannot be read, Category stays 0.
                if (!String.IsNullOrEmpty(pext))
                {
                    
                    try
                    {
                        JObject root = JsonConvert.DeserializeObject<JObject>(pext);
                        var categoryModel = root["type"];
                        if (categoryModel != null)
                        {
                            notice.Category = JsonConvert.DeserializeObject<int>(JsonConvert.SerializeObject(categoryModel));
                        }
                       
                    }
                    catch 
                    {
                       
                    }
                  
                }

                if (OnRecieveEvent != null)
                {
                    OnRecieveEvent(notice, new EventArgs());
                }
            }
            catch
            { }
        }

        /// <summary>
        /// The connection callbacks come from the IM client. BeginInvoke moves the ErrorInfo change
        /// onto the UI thread, where its PropertyChanged notification is raised.
        /// </summary>
        private void OnDisconnectedCallback()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ErrorInfo = "连接中断";
            }));
        }

        private void OnConnectedCallback()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ErrorInfo = "";
            }));
        }
    }
}
