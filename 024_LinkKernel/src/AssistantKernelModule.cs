/*
 * Runs the classroom-assistant side of the kernel. Start opens two REST hosts, Assistant and User,
 * on localhost at HttpPort, and creates the AssistantServer that both this module and the
 * Assistant service use. The channel and peer classes call back into this module. TCP and UDP text
 * commands are parsed as BaseCmd JSON and offered to each imported link module until one accepts.
 * Camera and audio packets go to the optional camera share module. Connect and disconnect are
 * published through the event aggregator and copied into bindable properties on the UI dispatcher.
 * Init must set the port before Start, and Stop closes the hosts and the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using Link.Infrastructure.Events;
using Link.Infrastructure.External;
using Link.Infrastructure.LinkModels;
using Link.Infrastructure.Models;
using Link.Infrastructure.Modules;
using Link.Infrastructure.Protocol;
using Link.Kernel.Proxys.Assistant;
using Link.Kernel.WcfServices;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using System.ServiceModel.Web;
using Microsoft.Practices.Prism.Modularity;
using Utility.Transfer;
using System.ServiceModel;
using System.ServiceModel.Description;
using HttpCommon;
using UIUtility;

namespace Link.Kernel
{
    [Export(typeof(IAssistantKernelModule))]
    [Export(typeof(AssistantKernelModule))]
    [ModuleSubExport(typeof(IAssistantKernelModule), typeof(AssistantKernelModule), typeof(MouseShare.MouseKeyboardModule),
                                                                        typeof(PhotoShare.PhotoShareModule), typeof(CameraShare.CameraShareModule),
                                                                        typeof(PptShare.PptShareModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AssistantKernelModule : NotificationObject, IAssistantKernelModule, IModule
    {
        #region Fields

        /// <summary>
        /// Created anew on every Start and handed to the Assistant WCF service. SendCmd and
        /// Disconnect do nothing while it is still null, that is, before the first Start.
        /// </summary>
        private AssistantServer assistantServer;
        /// <summary>
        /// Holds the opened REST hosts so Stop can close them. Start only appends to it, and only
        /// Stop clears it.
        /// </summary>
        private List<WebServiceHost> hosts;
        private IEventAggregator eventAggregator;
        private int httpPort;
        private string deviceName;
        private bool isConnected;

        /// <summary>
        /// Every imported link module is offered each incoming command, in enumeration order.
        /// Recomposition can change this set at runtime.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        IEnumerable<ILinkBaseModule> linkModules { get; set; }

        /// <summary>
        /// AllowDefault leaves this null when no camera share module is exported, so both receive
        /// methods check it before forwarding.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        ICameraShareModule cameraShareModule { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// 课堂助手http端口
        /// </summary>
        public int HttpPort
        {
            get { return httpPort; }
            private set
            {
                httpPort = value;
                // Raises change notification so bound UI sees the new port.
                this.RaisePropertyChanged(() => HttpPort);
            }
        }

        /// <summary>
        /// 已连接设备名
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            private set
            {
                deviceName = value;
                this.RaisePropertyChanged(() => DeviceName);
            }
        }

        /// <summary>
        /// 设备是否已连接
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                isConnected = value;
                // The connection handlers call this setter on the UI dispatcher because bound
                // views observe it.
                this.RaisePropertyChanged(() => IsConnected);
            }
        }

        /// <summary>
        /// Assistant上下文
        /// </summary>
        private AssistantContext context = new AssistantContext();

        /// <summary>
        /// 断开连接提示
        /// </summary>
        bool disConnectedPrompt = true;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public AssistantKernelModule(IEventAggregator iEventAggregator)
        {
            hosts = new List<WebServiceHost>();
            // The aggregator is used only to publish OnConnectChangedEvent on connect and
            // disconnect.
            eventAggregator = iEventAggregator;
        }

        #endregion

        #region Methods

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="httpPort"></param>
        public void Init(int httpPort)
        {
            // Start reads httpPort for both host URLs, so this must run first. The value goes
            // through the property so the change is announced.
            this.HttpPort = httpPort;
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        /// <param name="pptConvertDir"></param>
        /// <param name="photoReceiveDir"></param>
        /// <param name="assitantDataType">传输数据类型</param>
        public bool Start(string pptConvertDir, string photoReceiveDir, Int16 assitantDataType)
        {
            bool success = true;
            // Locking on this instance serializes Start against Stop, so the host list and server
            // field are not changed while they are being closed.
            lock (this)
            {
                // Any earlier server is replaced here. Stopping it is left to Stop.
                this.assistantServer = new AssistantServer(assitantDataType);
                AssistantWcfService assistantService = new AssistantWcfService(pptConvertDir, photoReceiveDir, this.assistantServer);
                UserWcfService userService = new UserWcfService();
                try
                {
                    WebServiceHost assistantHost = Create(assistantService, "Assistant", typeof(IAssistantWcfService), httpPort);
                    this.hosts.Add(assistantHost);
                    WebServiceHost userHost = Create(userService, "User", typeof(IUserWcfService), httpPort);
                    this.hosts.Add(userHost);
                }
                catch
                {
                    // Any exception, including the User host failing after the Assistant host
                    // opened, only makes the result false. A host that did open stays in the list
                    // until Stop.
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// 停止服务
        /// </summary>
        public void Stop()
        {
            lock (this)
            {
                if (this.hosts != null)
                {
                    // Each host is closed on its own, and a failing Close is swallowed so the
                    // remaining hosts still get closed.
                    foreach (WebServiceHost host in this.hosts)
                    {
                        try
                        {
                            host.Close();
                        }
                        catch
                        {
                        }
                    }
                    this.hosts.Clear();
                }

                if (this.assistantServer != null)
                {
                    // The reference is kept after stopping, so SendCmd and Disconnect still
                    // forward to this server.
                    this.assistantServer.Stop();
                }
            }
        }

        /// <summary>
        /// 发送命令
        /// </summary>
        /// <param name="cmd"></param>
        public void SendCmd(string cmd)
        {
            if (this.assistantServer != null)
            {
                this.assistantServer.SendCmd(cmd);
            }
        }


        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {
            if (this.assistantServer != null)
            {
                this.assistantServer.Disconnect();
            }
        }


        /// <summary>
        /// 收到摄像头数据
        /// </summary>
        /// <param name="package"></param>
        public void OnReceiveCameraData(AssistantVideoPackage package)
        {
            if (this.cameraShareModule != null)
            {
                // Passes the shared context, so the camera module sees the same connection state
                // as the link modules.
                this.cameraShareModule.OnReceiveData(this.context, package);
            }
        }


        /// <summary>
        /// 收到音频数据
        /// </summary>
        /// <param name="package"></param>
        public void OnReceiveAudioData(AssistantAudioPackage package)
        {
            if (this.cameraShareModule != null)
            {
                this.cameraShareModule.OnReceiveAudioData(this.context, package);
            }
        }

        /// <summary>
        /// 收到命令
        /// </summary>
        /// <param name="cmd"></param>
        public void OnReceiveTcpCmd(string cmd)
        {
            BaseCmd baseCmd = null;
            try
            {
                // Malformed JSON leaves baseCmd null, which skips both the AssistantInfo handling
                // and the module dispatch below.
                baseCmd = JsonConvert.DeserializeObject<BaseCmd>(cmd);
            }
            catch
            {
            }

            // An AssistantInfo command updates the device name and the prompt flag, and it is
            // still offered to the link modules afterwards.
            if (baseCmd != null && baseCmd.Action == "AssistantInfo")
            {
                try
                {
                    AssistantInfoModel aim = JsonConvert.DeserializeObject<AssistantInfoModel>(baseCmd.Data.ToString());

                    // Type 1 suppresses the disconnect notification in OnDisconnected. Any other
                    // type turns it back on.
                    this.disConnectedPrompt = (aim.Type != 1);

                    // BeginInvoke queues the update on the UI thread without waiting, because
                    // DeviceName feeds bound UI and this method runs on a receive thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.DeviceName = aim.DeviceName;
                    }));
                }
                catch
                {

                }
            }

            if (this.linkModules != null && baseCmd != null)
            {
                foreach (ILinkBaseModule lbm in this.linkModules)
                {
                    // The first module that returns true consumes the command, so later modules
                    // never see it.
                    if (lbm.OnReceiveCmd(this.context, baseCmd))
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// 收到UDP命令
        /// </summary>
        /// <param name="cmd"></param>
        public void OnReceiveUdpCmd(string cmd)
        {
            BaseCmd baseCmd = null;
            try
            {
                baseCmd = JsonConvert.DeserializeObject<BaseCmd>(cmd);
            }
            catch
            { }

            // Same dispatch as for TCP commands, but without the AssistantInfo handling.
            if (this.linkModules != null && baseCmd != null)
            {
                foreach (ILinkBaseModule lbm in this.linkModules)
                {
                    if (lbm.OnReceiveCmd(this.context, baseCmd))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 已连接事件
        /// </summary>
        public void OnConnected()
        {
            this.context.Connected = true;
            // Resets the flag, so each new connection shows the disconnect notice unless its
            // AssistantInfo carries Type 1.
            disConnectedPrompt = true;
            //通知基础事件状态改变
            eventAggregator.GetEvent<OnConnectChangedEvent>().Publish(true);
            // Invoke is synchronous, so IsConnected is already true on the UI thread when
            // OnConnected returns.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.IsConnected = true;
            }));
        }

        /// <summary>
        /// 已断开事件
        /// </summary>
        public void OnDisconnected()
        {
            // The context is updated before the modules are stopped, so each OnStop already sees
            // Connected as false.
            this.context.Connected = false;
            //通知基础事件状态改变
            eventAggregator.GetEvent<OnConnectChangedEvent>().Publish(false);

            if (this.linkModules != null)
            {
                foreach (ILinkBaseModule lbm in this.linkModules)
                {
                    // Every module is stopped, not only the one that handled the last command.
                    lbm.OnStop(this.context);
                }
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsConnected = false;
                this.DeviceName = string.Empty;
                // disConnectedPrompt is read when the queued action runs, not at the moment the
                // disconnect arrived.
                if (this.disConnectedPrompt)
                {
                    Notification.Notify("课堂助手断开连接", NotifyIcon.Error, true, 2000);
                }
            }));
        }

        /// <summary>
        /// Prism module entry point, and it does nothing. The real work starts through Init and
        /// Start.
        /// </summary>
        public void Initialize()
        {
        }
        #endregion        

        #region Helpers

        /// <summary>
        /// 创建RESTfull服务
        /// </summary>
        /// <param name="instance">服务实例</param>
        /// <param name="name">服务名</param>
        /// <param name="port">端口</param>
        private WebServiceHost Create(object instance, string name, Type interfaceType, int httpPort)
        {
            // The URL binds to localhost with the service name as the last path segment under
            // /api.
            string url = string.Format("http://localhost:{0}/api/{1}", httpPort, name);
            WebServiceHost host = new WebServiceHost(instance, new Uri(url));

            WebHttpBinding webHttp = new WebHttpBinding();
            // Buffer and message limits are 1024*1024*10 = 10,485,760 bytes, which caps the size
            // of any request such as a photo upload.
            webHttp.MaxBufferSize = 1024 * 1024 * 10;
            webHttp.MaxReceivedMessageSize = 1024 * 1024 * 10;
            webHttp.UseDefaultWebProxy = false;
            host.AddServiceEndpoint(interfaceType, webHttp, "");

            ServiceThrottlingBehavior stb = new ServiceThrottlingBehavior();
            // Each host allows at most 10 concurrent calls and 10 concurrent sessions. WCF queues
            // requests beyond that.
            stb.MaxConcurrentSessions = 10;
            stb.MaxConcurrentCalls = 10;
            host.Description.Behaviors.Add(stb);

            try
            {
                host.Open();
            }
            catch
            {
                // Abort releases the half-opened host before rethrowing, so Start records the
                // failure and this host is never added to the list.
                host.Abort();
                throw;
            }
            return host;
        }

        #endregion
    }
}
