/*
 * Runs the voice assistant. It owns a cloud recognition pool, a microphone detector and four local
 * recognizers for menus, score items, students and commands, and it starts and stops them
 * together. It also keeps an awake state with a countdown. Audio chunks from the detector go to
 * the pool only while the assistant is awake, and each chunk restarts the countdown. Recognized
 * text is published as a VoiceRecognitionEvent and, like local results, appended to the settings
 * dialog's log while that dialog is open. OnImportsSatisfied must run before Start, Stop or
 * OnDetectVolumeChanged, because it creates the pool and the detector. A localhost HTTP host,
 * opened by StartHttp on the port given to Init, lets outside callers wake the assistant or inject
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using Velrifen.TeacherSimple.Infrastructure.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Velrifen.TeacherSimple.VoiceAssistant.MyUtility;
using NAudio.CoreAudioApi;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Documents;
using UIUtility;
using Velrifen.TeacherSimple.VoiceAssistant.Views;
using Velrifen.TeacherSimple.VoiceAssistant.Services;
using Velrifen.TeacherSimple.VoiceAssistant.WcfServices;

namespace Velrifen.TeacherSimple.VoiceAssistant
{
    /// <summary>
    /// With the shared creation policy, one instance per container serves both the interface export
    /// and the concrete-type export.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ModuleExExport(typeof(IVoiceAssistantModule), typeof(VoiceAssistantModule))]
    [Export(typeof(IVoiceAssistantModule))]
    [Export(typeof(VoiceAssistantModule))]
    public class VoiceAssistantModule : NotificationObject, IVoiceAssistantModule, IModule, IDetectVoice, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// 唤醒等待时长
        /// </summary>
        public const int AwakeMaxSeconds = 30;

        /// <summary>
        /// 最小音量，音量图的最小值
        /// </summary>
        public const float MinVolume = -96;
        /// <summary>
        /// 最大音量，音量图路的最大值
        /// </summary>
        public const float MaxVolume = 0;

        /// <summary>
        /// Set only by Init, which has to run before StartHttp for the host to listen on the
        /// intended port.
        /// </summary>
        private int httpPort;
        /// <summary>
        /// Created by StartHttp and closed and cleared by StopHttp. Both methods hold lock(this)
        /// while they touch it.
        /// </summary>
        private WebServiceHost host;

        /// <summary>
        /// 事件管理器
        /// </summary>
        private IEventAggregator eventAggregator;
        /// <summary>
        /// 调用百度语音识别并返回结果
        /// </summary>
        private SpeechRecognitionHttpPool speechRecognitionHttpPool;
        /// <summary>
        /// 麦克风显示
        /// </summary>
        private MicrophoneDetector microphoneDetector;
        /// <summary>
        /// Non-null only while ShowSetting's modal dialog is open. Every log writer checks it
        /// before appending.
        /// </summary>
        private SpeechRecognitionSettingView speechRecognitionSettingView;

        /// <summary>
        /// 所有大菜单的语音服务
        /// </summary>
        private MenuSpeechRecognition menuSpeechRecognition;
        /// <summary>
        /// 所有已定义的常用评分项的语音服务
        /// </summary>
        private ScoreSpeechRecognition scoreSpeechRecognition;
        /// <summary>
        /// 当前班级有评分先的学生的语音服务
        /// </summary>
        private StudentSpeechRecognition studentSpeechRecognition;
        /// <summary>
        /// 本地命令的语音服务
        /// </summary>
        private CommandSpeechRecognition commandSpeechRecognition;
        /// <summary>
        /// 只有学生名字的学生数组
        /// </summary>
        private string[] studentNames;
        /// <summary>
        /// 有同学近似名字的学生数组
        /// </summary>
        private string[] studentCloseNames;
        /// <summary>
        /// 所有已启用的大菜单名称数组
        /// </summary>
        private string[] menuNames;
        /// <summary>
        /// 所有已启用的评分项名称数组
        /// </summary>
        private string[] scoreNames;
        /// <summary>
        /// 是否Win7 操作系统及以上版本
        /// </summary>
        private bool isWin7OrBetter;

        /// <summary>
        /// Created lazily by AwakeCountdown or StartProcess and discarded by Stop. It ticks once
        /// per second to count AwakeRemainSeconds down.
        /// </summary>
        private DispatcherTimer dispatcherTimer;

        /// <summary>
        /// Reset to MinVolume on construction, on start and on stop. Live values arrive through
        /// OnCurrentVolume.
        /// </summary>
        private float currentVolume;
        /// <summary>
        /// 是否已经开启
        /// </summary>
        private bool isStarted;
        /// <summary>
        /// 是否已经加载百度语音服务成功
        /// </summary>
        private bool connected;
        /// <summary>
        /// 是否被语音助手唤醒
        /// </summary>
        private bool isAwake;
        /// <summary>
        /// 剩余唤醒时间
        /// </summary>
        private int awakeRemainSeconds;


        [ImportingConstructor]
        public VoiceAssistantModule(IEventAggregator iEventAggregator)
        {
            eventAggregator = iEventAggregator;

            // Windows 7 reports version 6.1. Vista (6.0) fails the test, Windows 8 (6.2) passes
            // the first clause, and 10.0 passes through Major > 6.
            isWin7OrBetter = (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Version.Minor >= 1) || Environment.OSVersion.Version.Major > 6;

            currentVolume = MinVolume;

            // Both handlers write into the dialog's RichTextBox, so they are delivered on the UI
            // thread.
            eventAggregator.GetEvent<VoiceCommandEvent>().Subscribe(OnVoiceCommand, ThreadOption.UIThread);
            eventAggregator.GetEvent<VoiceLocalRecognitionEvent>().Subscribe(OnVoiceLocalRecognition, ThreadOption.UIThread);

            // Unlike the menu, score and student recognizers, this one is created here, so
            // StartProcess and Stop call it without a null check.
            commandSpeechRecognition = new CommandSpeechRecognition(iEventAggregator, null);
        }

        /// <summary>
        /// The awake countdown runs once a second. When it reaches zero the assistant goes back to
        /// sleep and publishes Sleep once, then the timer stops so it does not publish
        /// again.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            AwakeRemainSeconds--;
            if (AwakeRemainSeconds <= 0)
            {
                IsAwake = false;
                eventAggregator.GetEvent<VoiceCommandEvent>().Publish(VoiceCommands.Sleep);
                dispatcherTimer.Stop();
            }
        }

        /// <summary>
        /// 让语音助手休眠
        /// </summary>
        public void Sleep()
        {
            // Unlike the tick path, this publishes Sleep even when the assistant is already
            // asleep, and it also zeroes the remaining seconds.
            IsAwake = false;
            eventAggregator.GetEvent<VoiceCommandEvent>().Publish(VoiceCommands.Sleep);

            if (dispatcherTimer != null)
            {
                dispatcherTimer.Stop();
            }
            AwakeRemainSeconds = 0;
        }

        /// <summary>
        /// An Awake command always restarts the full 30-second countdown. Every command except
        /// Sleep is also logged to the open settings view.
        /// </summary>
        private void OnVoiceCommand(VoiceCommands cmd)
        {
            if (cmd == VoiceCommands.Awake)
            {
                IsAwake = true;
                AwakeCountdown();
            }

            if (cmd != VoiceCommands.Sleep)
            {
                if (speechRecognitionSettingView != null)
                {
                    if (speechRecognitionSettingView.VoiceRichTextBox.Document != null)
                    {
                        int blockLength = speechRecognitionSettingView.VoiceRichTextBox.Document.Blocks.Count;
                        // Only the oldest block is dropped, one per call, so the log stays close
                        // to 50 blocks and does not grow without limit.
                        if (blockLength > 50)//超过50条，则删除头部
                        {
                            Block block = speechRecognitionSettingView.VoiceRichTextBox.Document.Blocks.First();
                            speechRecognitionSettingView.VoiceRichTextBox.Document.Blocks.Remove(block);
                        }
                    }

                    // The "local:" prefix and the HH:mm:ss time keep these entries apart from
                    // cloud results, which are logged with a different prefix.
                    speechRecognitionSettingView.VoiceRichTextBox.AppendText("local:" + DateTime.Now.ToString("HH:mm:ss") + " " + cmd.ToString() + "\r\n");
                    speechRecognitionSettingView.VoiceRichTextBox.ScrollToEnd();
                }
            }
        }

        /// <summary>
        /// Local recognition text is only logged here; nothing is published from this handler.
        /// </summary>
        private void OnVoiceLocalRecognition(VoiceLocalRcognitionModel voiceLocalRcognitionModel)
        {
            if (speechRecognitionSettingView != null)
            {
                if (speechRecognitionSettingView.VoiceRichTextBox.Document != null)
                {
                    int blockLength = speechRecognitionSettingView.VoiceRichTextBox.Document.Blocks.Count;
                    if (blockLength > 50)//超过50条，则删除头部
                    {
                        Block block = speechRecognitionSettingView.VoiceRichTextBox.Document.Blocks.First();
                        speechRecognitionSettingView.VoiceRichTextBox.Document.Blocks.Remove(block);
                    }
                }

                speechRecognitionSettingView.VoiceRichTextBox.AppendText("local:" + DateTime.Now.ToString("HH:mm:ss") + " " + voiceLocalRcognitionModel.Text + "\r\n");
                speechRecognitionSettingView.VoiceRichTextBox.ScrollToEnd();
            }
        }

        public void OnDetectVolumeChanged(float detectVolume)
        {
            // Requires OnImportsSatisfied to have run, since microphoneDetector is created there.
            microphoneDetector.DetectVolume = detectVolume;
        }

        /// <summary>
        /// 当前语音音量
        /// </summary>
        public float CurrentVolume
        {
            get { return currentVolume; }
            set
            {
                currentVolume = value;
                // Raised on every set, even when the value is unchanged. Updates come through
                // OnCurrentVolume, which already runs on the UI dispatcher.
                this.RaisePropertyChanged(() => CurrentVolume);
            }
        }

        /// <summary>
        /// 是否已经开启
        /// </summary>
        public bool IsStarted
        {
            get { return isStarted; }
            set
            {
                isStarted = value;
                this.RaisePropertyChanged(() => IsStarted);
            }
        }

        /// <summary>
        /// 是否已经加载百度语音服务成功
        /// </summary>
        public bool Connected
        {
            get { return connected; }
            set
            {
                connected = value;
                this.RaisePropertyChanged(() => Connected);
            }
        }
        /// <summary>
        /// 是否被语音助手唤醒
        /// </summary>
        public bool IsAwake
        {
            get { return isAwake; }
            set
            {
                isAwake = value;
                this.RaisePropertyChanged(() => IsAwake);
            }
        }

        public int AwakeRemainSeconds
        {
            get { return awakeRemainSeconds; }
            protected set
            {
                // Only this class changes the countdown, through AwakeCountdown, the tick handler
                // and Sleep.
                awakeRemainSeconds = value;
                this.RaisePropertyChanged(() => AwakeRemainSeconds);
            }
        }

        #region IModule implementation

        /// <summary>
        /// Empty. Setup happens in the constructor, in OnImportsSatisfied and in the Init methods.
        /// </summary>
        public void Initialize()
        {
        }

        #endregion

        #region 百度语音识别连接事件

        public void OnDetectVoice(List<byte[]> datas)
        {
            // While asleep, detected audio is dropped and never reaches the recognition pool.
            if (IsAwake)
            {
                speechRecognitionHttpPool.Recognition(datas);

                // Each detected chunk resets the countdown to 30 seconds, so the assistant stays
                // awake as long as it keeps hearing sound.
                AwakeCountdown();//检测到声音，就延续唤醒时间
            }
        }

        /// <summary>
        /// 与百度语音断开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDisConnectedEvent(object sender, EventArgs e)
        {
            // The pool's connection events are moved onto the UI dispatcher before they touch the
            // bound Connected property.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.Connected = false;
                }));
        }

        /// <summary>
        /// 与百度语音连接成功事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnConnectedEvent(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.Connected = true;
                }));
        }

        /// <summary>
        /// 语音识别事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRecognizeEvent(object sender, EventArgs e)
        {
            // The pool passes the recognized text as the sender, not inside the event args.
            string txt = sender as string;
            if (!string.IsNullOrEmpty(txt))
            {
                // Leading and trailing full-width commas are stripped, so "，打开，" becomes "打开".
                // Text made only of commas becomes empty and is dropped by the next check.
                txt = txt.Trim('，');
                if (!string.IsNullOrEmpty(txt))
                {
                    VoiceRecognitionModel message = new VoiceRecognitionModel();
                    message.Content = txt;
                    message.Time = DateTime.Now;
                    // Published on the thread that raised the event; only the log write below is
                    // moved to the UI thread.
                    eventAggregator.GetEvent<VoiceRecognitionEvent>().Publish(message);

                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (speechRecognitionSettingView != null)
                        {
                            if (speechRecognitionSettingView.VoiceRichTextBox.Document != null)
                            {
                                int blockLength = speechRecognitionSettingView.VoiceRichTextBox.Document.Blocks.Count;
                                if (blockLength > 50)//超过50条，则删除头部
                                {
                                    Block block = speechRecognitionSettingView.VoiceRichTextBox.Document.Blocks.First();
                                    speechRecognitionSettingView.VoiceRichTextBox.Document.Blocks.Remove(block);
                                }
                            }

                            speechRecognitionSettingView.VoiceRichTextBox.AppendText("百度:" + DateTime.Now.ToString("HH:mm:ss") + " " + txt + "\r\n");
                            speechRecognitionSettingView.VoiceRichTextBox.ScrollToEnd();
                        }
                    }));
                }
            }
        }

        #endregion


        #region 开启或关闭实时语音识别





        /// <summary>
        /// 开启实时语音识别
        /// </summary>
        public void Start(MMDevice device)
        {
            // On systems older than Windows 7, Start and Stop both return without doing anything.
            if (!isWin7OrBetter)
            {
                return;
            }

            // A second Start while the assistant is already running is ignored.
            if (!IsStarted)
            {
                StartProcess(device);
            }
        }

        public void Stop()
        {
            if (!isWin7OrBetter)
            {
                return;
            }
            if (IsStarted)
            {
                // IsStarted is cleared first. Then the pool, the detector and each recognizer that
                // exists are stopped.
                IsStarted = false;
                speechRecognitionHttpPool.Stop();
                microphoneDetector.Stop();
                CurrentVolume = MinVolume;

                if (menuSpeechRecognition != null)
                {
                    menuSpeechRecognition.Stop();

                }
                if (scoreSpeechRecognition != null)
                {
                    scoreSpeechRecognition.Stop();
                }
                if (studentSpeechRecognition != null)
                {
                    studentSpeechRecognition.Stop();
                }

                commandSpeechRecognition.Stop();

                if (dispatcherTimer != null)
                {
                    dispatcherTimer.Stop();
                    // Dropped so that the next StartProcess or AwakeCountdown builds a fresh
                    // timer.
                    dispatcherTimer = null;
                }
            }
        }

        /// <summary>
        /// 开启唤醒等待
        /// </summary>
        public void AwakeCountdown()
        {
            // Lazy creation, the same as in StartProcess, so this works even before the assistant
            // has been started.
            if (dispatcherTimer == null)
            {
                dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Interval = TimeSpan.FromSeconds(1);//每隔1秒检测
                dispatcherTimer.Tick += DispatcherTimer_Tick;
            }
            if (dispatcherTimer != null)
            {
                // Stopping and then starting resets the interval, so the first tick after a reset
                // comes a full second later. For example, with 3 seconds left, a reset sets 30,
                // and the next tick brings it to 29.
                dispatcherTimer.Stop();
                AwakeRemainSeconds = AwakeMaxSeconds;
                dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// Moved onto the UI dispatcher so the binding sees CurrentVolume change on the UI thread.
        /// </summary>
        public void OnCurrentVolume(float volume)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
           {
               CurrentVolume = volume;
           }));
        }

        /// <summary>
        /// 设置为默认麦克风
        /// 返回是否启动成功
        /// </summary>
        public bool StartDefault(out string errorMsg)
        {
            // errorMsg stays null on success, when the assistant is already started, and when an
            // exception is caught; exceptions are shown only as a notification.
            errorMsg = null;

            if (!isWin7OrBetter)
            {
                errorMsg = "win7及以上电脑才支持语音助手";

                // isStarted is always false here, because StartProcess is reached only through the
                // Windows 7 checks.
                return isStarted;
            }


            if (isStarted)//若已经启用语音助手，则不能进行切换
            {
                return isStarted;
            }

            try
            {
                // Only active capture endpoints are candidates.
                List<MMDevice> devices = new MMDeviceEnumerator().EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active).ToList();

                VoiceAssistantOption voiceAssistantOption = OptionMgr.Instance.GetSettings<VoiceAssistantOption>();

                MMDevice defaultDevice = null;
                // The saved MicrophoneName is matched against FriendlyName. If no name is saved or
                // no device matches, the first active device is used, for example when the saved
                // microphone is unplugged.
                if (!string.IsNullOrEmpty(voiceAssistantOption.MicrophoneName) && devices.Count > 0)
                {
                    defaultDevice = devices.FirstOrDefault((x) => { return x.FriendlyName == voiceAssistantOption.MicrophoneName; });
                }
                if (defaultDevice == null)//没有找到
                {
                    if (devices.Count > 0)
                    {
                        defaultDevice = devices[0];
                    }
                }

                if (defaultDevice != null)
                {
                    if (!IsStarted)
                    {
                        StartProcess(defaultDevice);
                    }
                    else
                    {
                        IsStarted = false;
                    }
                }
                else
                {
                    errorMsg = "无语音输入设备";
                }
            }
            catch (Exception ex)
            {
                // The exception is shown as a centred two-second error notification. Because
                // StartProcess sets IsStarted before its other steps, a failure inside it still
                // leaves the return value true.
                Notification.Notify(ex.Message, "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Error, true, 2000);
            }

            return isStarted;
        }

        /// <summary>
        /// 开启各个服务
        /// </summary>
        private void StartProcess(MMDevice device)
        {
            // Set before the services start, so Start and StartDefault see the assistant as
            // running from this point on.
            IsStarted = true;

            CurrentVolume = MinVolume;

            speechRecognitionHttpPool.Start();
            microphoneDetector.Start(device);
            // The switcher is used as Init, then Swith with the chosen device's ID, then Release,
            // in that order.
            AudioSwitcherShell audioSwitcher = new AudioSwitcherShell();

            audioSwitcher.Init();
            audioSwitcher.Swith(device.ID);
            audioSwitcher.Release();


            // Recognizers created by the Init methods before the start are started here. Ones
            // created later are started by the Init methods themselves when isStarted is true.
            if (menuSpeechRecognition != null)
            {
                menuSpeechRecognition.Start();

            }
            if (scoreSpeechRecognition != null)
            {
                scoreSpeechRecognition.Start();
            }
            if (studentSpeechRecognition != null)
            {
                studentSpeechRecognition.Start();
            }

            commandSpeechRecognition.Start();

            // The timer is created but not started. Counting begins only when AwakeCountdown runs.
            if (dispatcherTimer == null)
            {
                dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Interval = TimeSpan.FromSeconds(1);//每隔1秒检测
                dispatcherTimer.Tick += DispatcherTimer_Tick;
            }
        }

        public void Awake()
        {
            // Only publishes the Awake command. This module's OnVoiceCommand receives it, sets
            // IsAwake and starts the countdown.
            if (isStarted)
            {
                eventAggregator.GetEvent<VoiceCommandEvent>().Publish(VoiceCommands.Awake);
            }
        }

        #endregion


        #region VoiceAssistant

        public void ShowSetting()
        {
            if (isWin7OrBetter)
            {
                // The view is non-shared, so each call gets a fresh dialog view.
                speechRecognitionSettingView = ServiceLocator.Current.GetInstance<SpeechRecognitionSettingView>();
                Window dialog = WindowFactory.CreateDialog(speechRecognitionSettingView, "语音助手");
                dialog.ResizeMode = ResizeMode.NoResize;
                dialog.Owner = Application.Current.MainWindow;
                // ShowDialog blocks until the dialog closes. The field is cleared afterwards so
                // the log writers stop writing to a closed view.
                dialog.ShowDialog();
                speechRecognitionSettingView = null;
            }
            else
            {
                Notification.Notify("仅支持win7及以上的系统", "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Information, true, 2000);
            }
        }

        private WebServiceHost Create(object instance, string name, Type interfaceType, int httpPort)
        {
            string wcfUriString = string.Format("http://localhost:{0}/api/{1}", httpPort, name);
            var baseAddress = new Uri(wcfUriString);

            // Create the WebServiceHost.
            var host = new WebServiceHost(instance, baseAddress);

            // Buffer and received-message limits are 10,485,760 bytes each, and the system proxy
            // is not used.
            var behavior = new WebHttpBinding()
            {
                MaxBufferSize = 1024 * 1024 * 10,
                MaxReceivedMessageSize = 1024 * 1024 * 10,
                UseDefaultWebProxy = false,
            };
            // Create the ServiceEndpoint.
            host.AddServiceEndpoint(interfaceType, behavior, "");
            {
                //最大并发为20
                var serviceBehavior = new System.ServiceModel.Description.ServiceThrottlingBehavior()
                {
                    MaxConcurrentSessions = 20,
                    MaxConcurrentCalls = 20
                };
                // Allows at most 20 concurrent sessions and 20 concurrent calls.
                host.Description.Behaviors.Add(serviceBehavior);
                try
                {
                    host.Open();
                }
                catch
                {
                    // A host that fails to open is aborted and the exception is rethrown.
                    // StartHttp turns that into a false result.
                    host.Abort();
                    throw;
                }
            }


            return host;
        }

        /// <summary>
        /// 初始化。这个是实例化后调用的。用于设置http服务端口
        /// </summary>
        /// <param name="_httpPort"></param>
        public void Init(int _httpPort)
        {
            this.httpPort = _httpPort;
        }

        /// <summary>
        /// 开启语音助手的http服务
        /// </summary>
        public bool StartHttp()
        {
            bool success = true;
            // Serialized with StopHttp, so the two never touch host at the same time.
            lock (this)
            {
                // The host is built around this single service object, which matches the service's
                // InstanceContextMode.Single.
                VoiceAssistantWcfService voiceAssistantHttpService = new VoiceAssistantWcfService(this.eventAggregator, this);
                try
                {
                    host = this.Create(voiceAssistantHttpService, "VoiceAssistant", typeof(IVoiceAssistantWcfService), this.httpPort);
                }
                catch
                {
                    // The failure is reported only as false, and the exception itself is
                    // discarded.
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// 停止语音助手的http服务
        /// </summary>
        public void StopHttp()
        {
            lock (this)
            {
                try
                {
                    if (host != null)
                    {
                        // Any error from Close is swallowed by the empty catch below.
                        host.Close();
                        host = null;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 属性赋值完成后调用。
        /// </summary>
        public void OnImportsSatisfied()
        {
            // The registration module must be resolvable from the service locator when imports are
            // satisfied, because the pool is built from its code.
            string registerCode = ServiceLocator.Current.GetInstance<IRegisterModule>().GetRegisterCode();
            speechRecognitionHttpPool = new SpeechRecognitionHttpPool(registerCode);
            speechRecognitionHttpPool.RecognizeEvent += new System.EventHandler(OnRecognizeEvent);
            speechRecognitionHttpPool.ConnectedEvent += new System.EventHandler(OnConnectedEvent);
            speechRecognitionHttpPool.DisconnectedEvent += new System.EventHandler(OnDisConnectedEvent);
            // The detector receives this module as its IDetectVoice callback, which is how
            // OnDetectVoice gets called.
            microphoneDetector = new MicrophoneDetector(this);
        }

        public void InitStudents(string[] _studentNames, string[] _closeNames)
        {
            this.studentNames = _studentNames;
            this.studentCloseNames = _closeNames;

            // The old recognizer is stopped and replaced. The new one is started only if the
            // assistant is running; otherwise StartProcess starts it later.
            if (studentSpeechRecognition != null)
            {
                studentSpeechRecognition.Stop();
            }

            studentSpeechRecognition = new StudentSpeechRecognition(eventAggregator, studentNames, studentCloseNames);
            if (this.isStarted)
            {
                studentSpeechRecognition.Start();
            }
        }

        /// <summary>
        /// Same replace-and-restart pattern as InitStudents, applied to menu names.
        /// </summary>
        public void InitMenus(string[] _menuNames)
        {
            this.menuNames = _menuNames;

            if (menuSpeechRecognition != null)
            {
                menuSpeechRecognition.Stop();
            }

            menuSpeechRecognition = new MenuSpeechRecognition(eventAggregator, menuNames);
            if (this.isStarted)
            {
                menuSpeechRecognition.Start();
            }
        }

        /// <summary>
        /// Same replace-and-restart pattern as InitStudents, applied to score item names.
        /// </summary>
        public void InitScoreItems(string[] _scoreNames)
        {
            this.scoreNames = _scoreNames;

            if (scoreSpeechRecognition != null)
            {
                scoreSpeechRecognition.Stop();
            }

            scoreSpeechRecognition = new ScoreSpeechRecognition(eventAggregator, scoreNames);

            if (this.isStarted)
            {
                scoreSpeechRecognition.Start();
            }
        }

        #endregion
    }
}
