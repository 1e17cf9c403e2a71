/*
 * Backs the shared assistant view. It shows a connection code built from the machine's network
 * addresses, fills in the hotspot name and password, and handles disconnecting, starting or
 * stopping the hotspot and opening the guide window. Address data comes from the imported
 * IPListener when imports are satisfied and again on each IP change. Init turns that data into the
 * code text and view-model fields. A connection event starts a three-second timer that closes the
 * host window once the kernel is connected and the idle tick divided by 1000 exceeds 3. Slow work
 * runs through BackgroundThread.Run over mainGrid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Utility.SystemSupport;

using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using UIUtility;
using IPCommon;
using System.Windows.Threading;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Utility;

namespace Velrifen.TeacherSimple.LinkGuide.Views
{
    /// <summary>
    /// AssistantView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(AssistantView))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class AssistantView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Optional and recomposable; when it is absent, OnImportsSatisfied skips Init and the code
        /// text stays unset.
        /// </summary>
        [Import(AllowRecomposition = true, AllowDefault = true)]
        IPListener ipListener;

        private IPHelper ipHelper = new IPHelper();
        /// <summary>
        /// Ticks on the UI thread every three seconds while the kernel reports connected. It is
        /// stopped on disconnect, on Unloaded and after it closes the window.
        /// </summary>
        private DispatcherTimer handleDispatcherTimer;

        [ImportingConstructor]
        public AssistantView(IEventAggregator iEventAggregator)
        {
            InitializeComponent();

            handleDispatcherTimer = new DispatcherTimer
            {
                Interval = new TimeSpan(0, 0, 3)
            };

           handleDispatcherTimer.Tick+=HandleDispatcherTimer_Tick;

            Unloaded += AssistantView_Unloaded;

            // The part is shared, so this subscription is made once and reopening the window adds
            // no handlers. ThreadOption.UIThread lets the handler start and stop the
            // DispatcherTimer directly.
            iEventAggregator.GetEvent<Link.Infrastructure.Events.OnConnectChangedEvent>().Subscribe((connected) =>
            {
                if (connected)
                {
                    handleDispatcherTimer.Start();
                }
                else
                {
                    handleDispatcherTimer.Stop();
                }

            }, ThreadOption.UIThread);
        }

        private void AssistantView_Unloaded(object sender, RoutedEventArgs e)
        {
            handleDispatcherTimer.Stop();
        }

        private void HandleDispatcherTimer_Tick(object sender, EventArgs e)
        {
           var idle= LastInputHelper.GetIdleTick();
           // Example: an idle value of 4500 exceeds 3 after the division and closes the window if
           // connected; 3000 does not. The timer is stopped first so it cannot fire again while
           // the window closes.
           if ((idle/1000) > 3 && ViewModel.AssistantKernel.IsConnected)
              {
                  handleDispatcherTimer.Stop();
                  Window window = Window.GetWindow(this);
                  if (window != null)
                  {
                      window.Close();
                  }
             }
        }

        /// <summary>
        /// This is a property import, so it is set after the constructor and before
        /// OnImportsSatisfied, and Init relies on it. The view model is stored as the DataContext
        /// for bindings.
        /// </summary>
        [Import]
        public AssistantViewModel ViewModel
        {
            get { return (AssistantViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        #region IPartImportsSatisfiedNotification 成员

        public void OnImportsSatisfied()
        {
            if (ipListener != null)
            {
                // Removing the handler before adding it keeps a single handler when recomposition
                // calls this method again.
                ipListener.IPChangedEvent -= IpListener_IPChangedEvent;
                ipListener.IPChangedEvent += IpListener_IPChangedEvent;
                var current = ipListener.GetCurrent();
                List<NetworkCardModel> ips = ipListener.GetIps();
                this.Init(current, ips);
            }
        }
        #endregion

        private void IpListener_IPChangedEvent(object sender, EventArgs e)
        {
            IPListener listener = sender as IPListener;
            // Init writes UI controls, so the refresh is queued onto the view's dispatcher instead
            // of running on the raising thread.
            this.Dispatcher.BeginInvoke((Action)delegate()
            {
                var current = listener.GetCurrent();
                List<NetworkCardModel> ips = listener.GetIps();
                Init(current, ips);
            });
        }

        private void Init(NetworkCardModel current, List<NetworkCardModel> list)
        {
            HashSet<string> hs = new HashSet<string>();

            foreach (var l in list)
            {
                if (!string.IsNullOrEmpty(l.IP))
                {
                    hs.Add(l.IP);
                }
            }
            string loginUriString = string.Format("#$http://{0}:{1}/@@" + ipHelper.GetAllIps(hs, current.IP), current.IP, ViewModel.AssistantKernel.HttpPort);
            this.loginQrCodeNet.Text = loginUriString;

            var desc = current.Name;

            ViewModel.IsWireless = current.IsWireless;
            var wirelessName = default(string);
            if (ViewModel.IsWireless)
            {
                wirelessName = current.WirelessName;
            }
            // Falls back to the card's Name when the connection is wired or the wireless name is
            // empty.
            if (string.IsNullOrEmpty(wirelessName))
            {
                ViewModel.WirelessName = desc;
            }
            else
            {
                ViewModel.WirelessName = wirelessName;
            }
            // Filled only while WifiName is still empty, so a name typed by the user survives
            // later IP refreshes. A running hotspot's HostName and Password take priority.
            // Otherwise the stored settings are used; a missing name is generated as six random
            // characters after a fixed prefix, a missing password as nine, and both are saved
            // back.
            if (string.IsNullOrEmpty(ViewModel.WifiName))
            {
                if (string.IsNullOrEmpty(ViewModel.WifiShare.HostName))
                {
                    var b = OptionMgr.Instance.GetSettings<BusinessOption>();
                    if (string.IsNullOrEmpty(b.WifiName))
                    {
                        b.WifiName = string.Format("VelrifenWifi{0}", ViewModel.WifiShare.GetRandomString(6));
                    }
                    if (string.IsNullOrEmpty(b.WifiPassword))
                    {
                        b.WifiPassword = ViewModel.WifiShare.GetRandomString(9);
                    }
                    ViewModel.WifiName = b.WifiName;
                    ViewModel.WifiPassword = b.WifiPassword;
                    OptionMgr.Instance.SaveSettings(b);
                }
                else
                {
                    ViewModel.WifiName = ViewModel.WifiShare.HostName;
                    ViewModel.WifiPassword = ViewModel.WifiShare.Password;
                }
            }
        }

        private void DisconnectButton_Click(object sender, RoutedEventArgs e)
        {
            BackgroundThread.Run(ViewModel.AssistantKernel, this.mainGrid, DisconnectAssitant);
        }

        /// <summary>
        /// Runs on the background path. It sends a JSON Disconnect command through the kernel
        /// before dropping the link and returns null.
        /// </summary>
        public object DisconnectAssitant(object values)
        {
         var  assistantModule = (values as Link.Infrastructure.Modules.IAssistantKernelModule);
         var baseCmd = new Link.Infrastructure.Models.BaseCmd();
         baseCmd.Action = "Disconnect";
        assistantModule.SendCmd(Newtonsoft.Json.JsonConvert.SerializeObject(baseCmd) );

        //等待发送成功后再退出连接
        System.Threading.Thread.Sleep(500);

         assistantModule.Disconnect();
            return null;
        }

        private void StartShareWifiButton_Click(object sender, RoutedEventArgs e)
        {
            // Acts as a toggle. When the hotspot is not running, validation must pass first, and
            // any messages are shown on mainGrid instead of starting.
            if (!ViewModel.WifiShare.IsStarted)
            {
                var error = this.ViewModel.Error;

                if (!string.IsNullOrEmpty(error))
                {
                    Notification.Notify(mainGrid, error);
                    return;
                }
                // Name, password and handler are captured into a tuple at click time and handed to
                // WifiStartBegin.
                BackgroundThread.Run(new  Tuple<string, string,WifiShareHandler>(ViewModel.WifiName, ViewModel.WifiPassword, ViewModel.WifiShare), mainGrid, WifiStartBegin, WifiStartEnd);
            }
            else
            {
                ViewModel.WifiShare.Stop();
            }
        }


        /// <summary>
        /// Starts the hotspot, then stores the name and password in the business settings whether
        /// Start returns true or false. Any exception is rethrown as MsgException carrying only the
        /// original message. The boxed result is returned after a 400 ms pause.
        /// </summary>
        public object WifiStartBegin(object obj)
        {
            var tuple = obj as Tuple<string, string, WifiShareHandler>;
            var wifiShare=  tuple.Item3;
            bool success = false;
            try
            {
                success = wifiShare.Start(tuple.Item1, tuple.Item2);
                var b = OptionMgr.Instance.GetSettings<BusinessOption>();
                b.WifiName = tuple.Item1;
                b.WifiPassword = tuple.Item2;
                OptionMgr.Instance.SaveSettings(b);
            }
            catch (Exception exp)
            {
                throw new MsgException(exp.Message);
            }
            System.Threading.Thread.Sleep(400);
            return success;
        }

        public void WifiStartEnd(object obj)
        {
            Convert.ToBoolean(obj);
        }

        /// <summary>
        /// Kept between clicks so that a second click reuses and activates the open guide window;
        /// its Closing handler clears it so a closed window is rebuilt.
        /// </summary>
        Window guideWindow;
        private void GuideButton_Click(object sender, RoutedEventArgs e)
        {
            // When LinkGuideModule created the host window, closing it first runs that module's
            // Closing handler, which detaches this view.
            Window.GetWindow(this).Close();
            if (guideWindow == null)
            {
                GuideMainView mainView = ServiceLocator.Current.GetInstance<GuideMainView>();
                guideWindow = WindowFactory.CreateDialogCanMinimize(mainView, string.Empty);
                mainView.Go(1);
                guideWindow.ResizeMode = ResizeMode.NoResize;
                guideWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                guideWindow.Owner = Application.Current.MainWindow;
                guideWindow.Closing += GuideWindow_Closing;
            }
            guideWindow.Show();
            guideWindow.Activate();
        }

        private void GuideWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.guideWindow = null;
        }
    }
}
