using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Windows;
using System.Windows.Media;
using Link.Infrastructure.Models;
using Link.Infrastructure.Modules;
using Link.PptShare.Controls;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using ProcessHandle;
using ProcessHandle.Helper;
using ProcessService.Interfaces;
using ProcessService.Models;
using UIUtility;
using Utility;
using Velrifen.TeacherPc.PptShare.Views;

namespace Link.PptShare
{
    /// <summary>
    /// PPT分享:PPT放映由辅助进程(WinloginHandle)完成,幻灯片图片写到 {pptConvertDir}\{md5}\{n}.jpg,
    /// 手机经内核的 PptImage 取图。放映时全屏批注层(PostilView)把PC上的笔迹发给手机(PptInkDrawBegin/PptInkDraw)。
    /// 手机→PC:PptQuery;PptStart {FullName, IsWps};PptClick bool(true = 下一步);PptSelect int(页号);
    /// PptStop;PptPostil 1/0(批注层接收鼠标与否);PptInkPenColor "#AARRGGBB"。
    /// PC→手机:PptQueryResult 列表;PptStartResult PptReturnModel(失败为null);PptSlideChanged 页号;
    /// PptShowEnd;PptError 错误信息。
    /// 启动时调用 Init(与内核 Start 相同的 pptConvertDir),退出时调用 Release。
    /// </summary>
    [ModuleExExport(typeof(PptShareModule), typeof(PptShareModule))]
    [Export(typeof(ILinkBaseModule))]
    [Export(typeof(PptShareModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PptShareModule : ILinkBaseModule, IModule, IPptHandelCallBack
    {
        private readonly WinloginHandle winloginHandle;
        private ServiceHost serviceHost;
        private string pptConvertDir;
        private Guid queryID;
        private Guid startID;
        /// <summary>
        /// 当前放映的ID(PptReturnModel.ID),0 = 未放映
        /// </summary>
        private int showID;
        private PostilView postilView;
        private Window w;

        [ImportingConstructor]
        public PptShareModule(WinloginHandle handle)
        {
            this.winloginHandle = handle;
        }

        /// <summary>
        /// 初始化:记下幻灯片图片目录,打开辅助进程的回调
        /// </summary>
        public void Init(string pptConvertDir)
        {
            lock (this)
            {
                this.pptConvertDir = pptConvertDir;
                if (this.serviceHost == null)
                {
                    this.winloginHandle.Init();
                    this.serviceHost = new ServiceHost(this);

                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    binding.ReceiveTimeout = TimeSpan.FromSeconds(3);
                    binding.SendTimeout = TimeSpan.FromSeconds(3);

                    var contract = ContractDescription.GetContract(typeof(IPptHandelCallBack));
                    string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IPptHandelCallBack).Name, this.winloginHandle.MainProcessID.ToString("N"));
                    this.serviceHost.AddServiceEndpoint(new ServiceEndpoint(contract, binding, new EndpointAddress(address)));
                    this.serviceHost.Open();
                }
            }
        }

        /// <summary>
        /// 退出:停止放映,结束辅助进程,关闭回调
        /// </summary>
        public void Release()
        {
            lock (this)
            {
                if (this.showID != 0)
                {
                    this.showID = 0;
                    CallService(s => s.Stop());
                }
                this.winloginHandle.StopProcess();
                this.winloginHandle.Release();
                if (this.serviceHost != null)
                {
                    this.serviceHost.Close();
                    this.serviceHost = null;
                }
            }
        }

        #region ILinkBaseModule 成员

        public bool OnReceiveCmd(AssistantContext context, BaseCmd cmd)
        {
            bool handle = true;
            int i;
            bool b;
            switch (cmd.Action)
            {
                case "PptQuery":
                    this.queryID = Guid.NewGuid();
                    var query = this.queryID;
                    StartProcessIfDead();
                    CallService(s => s.Query(query));
                    break;

                case "PptStart":
                    if (cmd.Data == null)
                    {
                        break;
                    }
                    PptQueryModel model = JsonConvert.DeserializeObject<PptQueryModel>(cmd.Data.ToString());
                    bool isWps = model.IsWps == true;
                    this.startID = Guid.NewGuid();
                    var start = this.startID;
                    StartProcessIfDead();
                    if (isWps)
                    {
                        new WpsPptAutoRecoverHelper().Init(ProcessServiceConstants.ServiceID, Environment.UserName);
                    }
                    CallService(s => s.Start(start, isWps, model.FullName, this.pptConvertDir));
                    break;

                case "PptClick":
                    if (this.showID != 0 && cmd.Data != null && bool.TryParse(cmd.Data.ToString(), out b))
                    {
                        CallService(s => s.ClickSlide(b));
                    }
                    break;

                case "PptSelect":
                    if (this.showID != 0 && cmd.Data != null && int.TryParse(cmd.Data.ToString(), out i))
                    {
                        CallService(s => s.SelectSlide(i));
                    }
                    break;

                case "PptStop":
                    if (this.showID != 0)
                    {
                        this.showID = 0;
                        CallService(s => s.Stop());
                        Application.Current.Dispatcher.BeginInvoke(new Action(ClosePostil), null);
                    }
                    break;

                case "PptPostil":
                    if (cmd.Data != null && int.TryParse(cmd.Data.ToString(), out i))
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (this.postilView != null)
                            {
                                this.postilView.AllowPostil = (i == 1);
                            }
                        }), null);
                    }
                    break;

                case "PptInkPenColor":
                    if (cmd.Data == null)
                    {
                        break;
                    }
                    var color = cmd.Data.ToString();
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (this.postilView != null)
                        {
                            try
                            {
                                this.postilView.SetColor(color);
                            }
                            catch (MsgException)
                            {
                            }
                        }
                    }), null);
                    break;

                default:
                    handle = false;
                    break;
            }
            return handle;
        }

        public void OnStop(AssistantContext context)
        {
            if (this.showID != 0)
            {
                this.showID = 0;
                CallService(s => s.Stop());
                Application.Current.Dispatcher.BeginInvoke(new Action(ClosePostil), null);
            }
        }

        #endregion

        #region IPptHandelCallBack 成员

        public void OnSlideSelectionChanged(Guid childID, int id, int number)
        {
            if (id != this.showID)
            {
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.postilView != null)
                {
                    this.postilView.ViewModel.SetIndex(number);
                }
            }), null);
            SendCmd("PptSlideChanged", number);
        }

        public void OnSlideShowEnd(Guid childID, int id)
        {
            if (id != this.showID)
            {
                return;
            }
            this.showID = 0;
            Application.Current.Dispatcher.BeginInvoke(new Action(ClosePostil), null);
            SendCmd("PptShowEnd", null);
        }

        public void StartResult(Guid id, PptReturnModel pptReturn)
        {
            if (id != this.startID)
            {
                return;
            }
            if (pptReturn != null)
            {
                this.showID = pptReturn.ID;
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowPostil(pptReturn.StartNumber, pptReturn.SlideCount)), null);
            }
            SendCmd("PptStartResult", pptReturn);
        }

        public void QueryResult(Guid id, List<PptQueryModel> pptReturn)
        {
            if (id == this.queryID)
            {
                SendCmd("PptQueryResult", pptReturn);
            }
        }

        public void OnPptError(bool isWps, string msg)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                new PptErrorNotifyWindow("演示文稿出错,可点击“清理进程”后重试", msg, isWps).Notify();
            }), null);
            SendCmd("PptError", msg);
        }

        #endregion

        /// <summary>
        /// 全屏批注层,盖在放映上;不批注时鼠标穿透
        /// </summary>
        private void ShowPostil(int number, int count)
        {
            ClosePostil();
            this.postilView = ServiceLocator.Current.GetInstance<PostilView>();
            this.postilView.ViewModel.ScreenWidth = SystemParameters.PrimaryScreenWidth;
            this.postilView.ViewModel.ScreenHeight = SystemParameters.PrimaryScreenHeight;
            this.postilView.ViewModel.Init(number, count);

            this.w = new Window();
            this.w.Content = this.postilView;
            this.w.WindowStyle = WindowStyle.None;
            this.w.AllowsTransparency = true;
            this.w.Background = Brushes.Transparent;
            this.w.ResizeMode = ResizeMode.NoResize;
            this.w.ShowInTaskbar = false;
            this.w.ShowActivated = false;
            this.w.Topmost = true;
            this.w.Left = 0;
            this.w.Top = 0;
            this.w.Width = SystemParameters.PrimaryScreenWidth;
            this.w.Height = SystemParameters.PrimaryScreenHeight;
            this.w.Closing += w_Closing;
            this.w.Show();
        }

        private void ClosePostil()
        {
            if (this.w != null)
            {
                this.w.Close();
            }
        }

        void w_Closing(object sender, CancelEventArgs e)
        {
            this.w.Content = null;
            this.w = null;
            this.postilView = null;
        }

        private void StartProcessIfDead()
        {
            if (this.winloginHandle.HeartBeat() == false)
            {
                this.winloginHandle.StopProcess();
                this.winloginHandle.StartProcess();
            }
        }

        private void CallService(Action<IPptHandelService> call)
        {
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(3);
            binding.SendTimeout = TimeSpan.FromSeconds(3);

            var contract = ContractDescription.GetContract(typeof(IPptHandelService));
            string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IPptHandelService).Name, this.winloginHandle.ChildProcessID.ToString("N"));
            var endpoint = new ServiceEndpoint(contract, binding, new EndpointAddress(address));
            try
            {
                using (var factory = new ChannelFactory<IPptHandelService>(endpoint))
                {
                    call(factory.CreateChannel());
                }
            }
            catch
            {
            }
        }

        private void SendCmd(string action, object data)
        {
            var kernel = ServiceLocator.Current.GetAllInstances<IAssistantKernelModule>().FirstOrDefault();
            if (kernel != null)
            {
                kernel.SendCmd(JsonConvert.SerializeObject(new BaseCmd() { Action = action, Data = data }));
            }
        }

        public void Initialize()
        {
        }
    }
}
