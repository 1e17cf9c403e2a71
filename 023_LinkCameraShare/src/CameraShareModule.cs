using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Link.CameraShare.Models;
using Link.CameraShare.MyUtility;
using Link.CameraShare.Views;
using Link.Infrastructure.Models;
using Link.Infrastructure.Modules;
using Link.Infrastructure.Protocol;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using UIUtility;

namespace Link.CameraShare
{
    /// <summary>
    /// 摄像头分享:手机发命令 CameraShare,Data 1 = 打开H.264视频(StudentShareView),2 = 打开JPEG画面
    /// (DesktopShareView),0 = 关闭。打开后,内核转来的视频包经接收器拼成帧,显示在全屏窗口里;
    /// 音频包交给 PlayAACEvent。连接断开时关闭。
    /// </summary>
    [ModuleExExport(typeof(CameraShareModule), typeof(CameraShareModule))]
    [Export(typeof(ICameraShareModule))]
    [Export(typeof(ILinkBaseModule))]
    [Export(typeof(CameraShareModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CameraShareModule : ICameraShareModule, ILinkBaseModule, IModule
    {
        private readonly object lockObj = new object();
        private StudentReceiverH264 receiverH264 = new StudentReceiverH264();
        private StudentReceiverJpg receiverJpg = new StudentReceiverJpg();
        /// <summary>
        /// 0 = 未打开,1 = H.264,2 = JPEG
        /// </summary>
        private int shareType;
        private StudentShareView studentShareView;
        private DesktopShareView desktopShareView;
        private Window w;

        /// <summary>
        /// 收到的音频(AAC)数据
        /// </summary>
        public event PlayAACEventHandler PlayAACEvent;

        public CameraShareModule()
        {
            receiverH264.DisplayDataEvent += ReceiverH264_DisplayDataEvent;
            receiverJpg.DisplayDataEvent += ReceiverJpg_DisplayDataEvent;
        }

        #region ICameraShareModule 成员

        public void OnReceiveData(AssistantContext context, AssistantVideoPackage package)
        {
            lock (lockObj)
            {
                if (shareType == 1)
                {
                    receiverH264.Receive(package);
                }
                else if (shareType == 2)
                {
                    receiverJpg.Receive(package);
                }
            }
        }

        public void OnReceiveAudioData(AssistantContext context, AssistantAudioPackage package)
        {
            var handler = PlayAACEvent;
            if (shareType != 0 && handler != null)
            {
                handler(package.Data, package.Rate, package.Bit, package.Channels);
            }
        }

        #endregion

        #region ILinkBaseModule 成员

        public bool OnReceiveCmd(AssistantContext context, BaseCmd cmd)
        {
            if (cmd.Action != "CameraShare")
            {
                return false;
            }
            int type;
            if (cmd.Data != null && int.TryParse(cmd.Data.ToString(), out type))
            {
                if (type == 0)
                {
                    Close();
                }
                else if (type == 1 || type == 2)
                {
                    Open(type);
                }
            }
            return true;
        }

        public void OnStop(AssistantContext context)
        {
            Close();
        }

        #endregion

        private void Open(int type)
        {
            lock (lockObj)
            {
                if (shareType == type)
                {
                    return;
                }
                StopReceiver();
                shareType = type;
                if (type == 1)
                {
                    receiverH264.Start();
                }
                else
                {
                    receiverJpg.Start();
                }
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CloseWindow();
                FrameworkElement view;
                if (type == 1)
                {
                    view = ServiceLocator.Current.GetInstance<StudentShareView>();
                }
                else
                {
                    view = ServiceLocator.Current.GetInstance<DesktopShareView>();
                }

                w = new Window();
                w.Content = view;
                w.Background = Brushes.Black;
                w.BorderThickness = new Thickness(0);
                w.Icon = WindowFactory.GetAppIcon();
                w.WindowStyle = WindowStyle.None;
                w.ResizeMode = ResizeMode.NoResize;
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                w.ShowInTaskbar = false;
                w.Topmost = true;
                w.WindowState = WindowState.Maximized;
                w.Owner = Application.Current.MainWindow;
                w.Closing += w_Closing;
                w.Show();

                // 窗口显示后才把帧交给视图
                studentShareView = view as StudentShareView;
                desktopShareView = view as DesktopShareView;
            }), null);
        }

        private void Close()
        {
            lock (lockObj)
            {
                if (shareType == 0)
                {
                    return;
                }
                StopReceiver();
                shareType = 0;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(CloseWindow), null);
        }

        private void StopReceiver()
        {
            if (shareType == 1)
            {
                receiverH264.Stop();
            }
            else if (shareType == 2)
            {
                receiverJpg.Stop();
            }
        }

        private void CloseWindow()
        {
            if (w != null)
            {
                w.Close();
            }
        }

        void w_Closing(object sender, CancelEventArgs e)
        {
            var view = studentShareView;
            studentShareView = null;
            desktopShareView = null;
            if (view != null)
            {
                view.Release();
            }
            w.Content = null;
            w = null;
        }

        private void ReceiverH264_DisplayDataEvent(StudentBackwardDataH264 data)
        {
            var view = studentShareView;
            if (view != null)
            {
                view.OnReceive(data);
            }
        }

        private void ReceiverJpg_DisplayDataEvent(StudentBackwardDataH264 data)
        {
            var view = desktopShareView;
            if (view != null)
            {
                view.OnReceive(data.Data, data.Direction);
            }
        }

        public void Initialize()
        {
        }
    }
}
