/*
 * Records the primary screen and an optional audio device to an MP4, and manages a floating camera
 * preview window. Setting opens a settings dialog whose view model Result must be true before
 * Start does anything. Start shows a modal ReadyStartWindow, builds the H.264 and AAC parameters,
 * starts ScreenRecorder and starts a one-second timer that copies the recorder's elapsed time into
 * RecordSeconds. Stop ends the recording, saves a JPEG of the first frame, moves the video into
 * SimpleRecord/RecordScreen under a timestamp name and shows the result dialog. IsRuning,
 * RecordSeconds and CameraDisplayed raise change notifications so bound UI can follow the state.
 */
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.RecordScreen.Controls;
using Velrifen.TeacherSimple.RecordScreen.Models;
using Velrifen.TeacherSimple.RecordScreen.Views;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using UIUtility;
using Utility.ScreenCaptureSupport;
using AVCommon;
using WpfUtility;
using D3DUtility;
using AVCommon.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using AVCommon.MyUtility;
using System.Drawing;
using NAudio.CoreAudioApi;

namespace Velrifen.TeacherSimple.RecordScreen
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IRecordScreenModule))]
    [ModuleExExportAttribute(typeof(IRecordScreenModule), typeof(RecordScreenModule))]
    public class RecordScreenModule : NotificationObject, IRecordScreenModule, IModule
    {
        /// <summary>
        /// The single recorder is reused by every Start/Stop pair; Stop reads its FirstBitmap,
        /// FirstNV12, ScreenCapturePara and SavePath after stopping it.
        /// </summary>
        ScreenRecorder screenRecorder = new ScreenRecorder();

        /// <summary>
        /// Non-null only while the settings dialog is open; Setting uses it to refuse a second
        /// dialog.
        /// </summary>
        private Window settingWindow;
        /// <summary>
        /// Non-null while the camera window exists; CameraWindow_Closing clears it so the next
        /// ShowCamera builds a fresh window and view.
        /// </summary>
        private Window cameraWindow;
        private SettingView settingView;
        private CameraView cameraView;
        private DispatcherTimer dispatcherTimer;//定时器

        private bool isRuning;//正在录屏

        private int recordSeconds;//录屏时间

        private bool cameraDisplayed;
        
        public RecordScreenModule()
        {
            
        }
        /// <summary>
        /// Refuses to open while a dialog is already open or a recording is running.
        /// </summary>
        public void Setting(Window owner)
        {
            if (settingWindow != null)
                return;
            
            if (IsRuning)
                return;

            settingView = ServiceLocator.Current.GetInstance<SettingView>();
            // Result is reset first, so Start only proceeds if this dialog instance later sets it
            // to true.
            settingView.ViewModel.Result = false;
            settingWindow = WindowFactory.CreateDialog(settingView, "录屏设置");
            settingWindow.ResizeMode = ResizeMode.NoResize;
            settingWindow.WindowStyle = WindowStyle.None;
            settingWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            settingWindow.ShowInTaskbar = false;
            settingWindow.Topmost = true;
            settingWindow.Padding = new Thickness(2);
            settingWindow.Owner = owner;
            settingWindow.Closing += SettingWindow_Closing;
            settingWindow.Show();
        }

        /// <summary>
        /// Clearing the field lets Setting open the dialog again. settingView is kept, so Start can
        /// still read the chosen options after the window has closed.
        /// </summary>
        private void SettingWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            settingWindow.Content = null;
            settingWindow = null;
        }

        public void Start()
        {
            // Nothing starts until settings have been confirmed at least once.
            if (settingView == null || !settingView.ViewModel.Result)
                return;

            ReadyStartWindow readyStartWindow = new ReadyStartWindow();
            readyStartWindow.Owner = Application.Current.MainWindow;
            readyStartWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            readyStartWindow.Topmost = true;
            // ShowDialog blocks, so capture begins only after the ready window closes. The
            // IsRuning check comes afterwards, so a Start call during a recording still shows this
            // window and then returns.
            readyStartWindow.ShowDialog();

            if (IsRuning)
                return;

            IsRuning = true;

            MMDevice audioDevice = null;

            // A negative key means no audio source. audioDevice then stays null and the recorder
            // is started without one; otherwise the key is used as an index into Devices.
            if (settingView.ViewModel.SelectAudio != null && settingView.ViewModel.SelectAudio.Key >= 0)
            {
                audioDevice = settingView.ViewModel.Devices[settingView.ViewModel.SelectAudio.Key];
            }

            BitBltPrimaryScreen screen = new BitBltPrimaryScreen();
            System.Windows.Size size = screen.GetScreenSize(true);
            // cx and cy keep the captured screen size. x and y start as copies and are passed by
            // reference to OutPutRect, and the values it leaves become the encode size.
            uint cx = (uint)size.Width;
            uint cy = (uint)size.Height;

            uint x = cx;
            uint y = cy;
            DesktopCapture.OutPutRect(ref x, ref y, 1);

            bool isObs = false;

            OperatingSystem winOs = Environment.OSVersion;
            // Allows Windows 6.1 and later. 6.1 passes the first test; 10.0 fails it because Minor
            // is 0 but passes Major > 6; 6.0 fails both. isObs is set only when SSE2 is also
            // reported, and any exception from that probe leaves it false.
            if (((winOs.Version.Major >= 6 && winOs.Version.Minor >= 1) || winOs.Version.Major > 6) )
            {
                try
                {
                    if (DesktopCapture.HasSSE2Support())
                        isObs = true;
                }
                catch
                {

                }
            }
            ScreenCaptureH264Parameter screenCaptureH264Parameter = new ScreenCaptureH264Parameter();
            screenCaptureH264Parameter.Bitrate = 4000;
            screenCaptureH264Parameter.MaxBitrate = 4200;
            screenCaptureH264Parameter.Scale = 1.0f;
            screenCaptureH264Parameter.CaptureFrameRate = 20;
            screenCaptureH264Parameter.Keyintmax = 100;
            screenCaptureH264Parameter.Redundant = 0;
            screenCaptureH264Parameter.NotCombineNal = true;
            screenCaptureH264Parameter.NotRepeatheaders = true;
            screenCaptureH264Parameter.NotUnPack = true;
            screenCaptureH264Parameter.IsObs = isObs;
            screenCaptureH264Parameter.EncodeHeight = (int)y;
            screenCaptureH264Parameter.EncodeWidth = (int)x;
            screenCaptureH264Parameter.CaptureWidth = (int)cx;
            screenCaptureH264Parameter.CaptureHeight = (int)cy;
            screenCaptureH264Parameter.Threads = 1;

            // The noise gate values for the audio encoder come from the saved ScreenRecordOption
            // settings. Denoising itself is turned off.
            ScreenRecordOption screenRecordOption = OptionMgr.Instance.GetSettings<ScreenRecordOption>();

            AudioCaptureAACParameter audioCaptureAACParameter = new AudioCaptureAACParameter();
            audioCaptureAACParameter.IsDenoise = false;
            audioCaptureAACParameter.AttackTime = screenRecordOption.AttackTime;
            audioCaptureAACParameter.CloseThreshold = screenRecordOption.CloseThreshold;
            audioCaptureAACParameter.HoldTime = screenRecordOption.HoldTime;
            audioCaptureAACParameter.OpenThreshold = screenRecordOption.OpenThreshold;
            audioCaptureAACParameter.ReleaseTime = screenRecordOption.ReleaseTime;

            // Always writes to test.mp4 in the application base directory; Stop then moves that
            // file to its final name.
            screenRecorder.Start(AppDomain.CurrentDomain.BaseDirectory, "test.mp4", screenCaptureH264Parameter, audioDevice, audioCaptureAACParameter);

            // One timer serves every recording and Stop stops it. RecordSeconds is refreshed once
            // a second from the recorder's own clock rather than by counting ticks.
            if (dispatcherTimer == null)
            {
                dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Interval = TimeSpan.FromSeconds(1);
                dispatcherTimer.Tick += DispatcherTimer_Tick;
            }
            dispatcherTimer.Start();
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Rounds down to whole seconds; for example 61999 ms gives 61.
            RecordSeconds = (int)(screenRecorder.RecordMilliseconds / 1000.0);
        }

        /// <summary>
        /// Closing the window fires CameraWindow_Closing, which releases the camera and clears the
        /// fields.
        /// </summary>
        public void HideCamera()
        {
            if (cameraWindow != null)
            {
                
                cameraWindow.Close();
            }
        }
        /// <summary>
        /// An existing window is reused. It is moved to the top-left corner after every Show, and
        /// CameraDisplayed is set on each call.
        /// </summary>
        public void ShowCamera()
        {
            if (cameraWindow == null)
            {
                // CameraView is exported NonShared, so each new window gets its own view and
                // camera reader.
                cameraView = ServiceLocator.Current.GetInstance<CameraView>();
                cameraWindow = WindowFactory.CreateDialogNoCorner(cameraView, "录屏设置");
                cameraWindow.SizeToContent = SizeToContent.Manual;
                cameraWindow.Width = 500;
                cameraWindow.Height = 450;
                cameraWindow.WindowStyle = WindowStyle.None;
                cameraWindow.ResizeMode = ResizeMode.CanResize;
                cameraWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                cameraWindow.Closing += CameraWindow_Closing;                
            }
            cameraWindow.Show();
            cameraWindow.Activate();
            cameraWindow.Left = 0;
            cameraWindow.Top = 0;
            CameraDisplayed = true;
        }

        /// <summary>
        /// Clears the references and closes the camera before the window goes away, so a later
        /// ShowCamera starts clean.
        /// </summary>
        private void CameraWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            cameraWindow.Content = null;
            cameraWindow = null;
            cameraView.CloseCamera();
            cameraView = null;
            CameraDisplayed = false;           
        }

        /// <summary>
        /// Does nothing unless a recording is running. Stopping the timer leaves RecordSeconds at
        /// its last value for the message below.
        /// </summary>
        public void Stop()
        {
            if (!IsRuning)
                return;

            IsRuning = false;
            dispatcherTimer.Stop();
            screenRecorder.Stop();


            // A 14-digit year-month-day-hour-minute-second stamp, shared by the JPEG and the MP4
            // so the two files pair up.
            string fileName = DateTime.Now.ToString("yyyyMMddHHmmss");


            string screenRecord = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SimpleRecord", "RecordScreen");
            if(!System.IO.Directory.Exists(screenRecord))
            {
                System.IO.Directory.CreateDirectory(screenRecord);
            }
            string jpeg = System.IO.Path.Combine(screenRecord, fileName + ".jpg");
            // The thumbnail comes from a captured bitmap if there is one. Otherwise it is
            // converted from the first NV12 frame at the encode size, and if neither exists no
            // JPEG is written.
            if (screenRecorder.FirstBitmap != null)
            {
                screenRecorder.FirstBitmap.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
                screenRecorder.FirstBitmap.Dispose();
                screenRecorder.FirstBitmap = null;
            }
            else if(screenRecorder.FirstNV12 != null)
            {
                var width = screenRecorder.ScreenCapturePara.EncodeWidth;
                var height = screenRecorder.ScreenCapturePara.EncodeHeight;

                YuvHelper yuvHelper = new YuvHelper();
                Bitmap bitmap = yuvHelper.ConvertNV12ToBitmap(width, height, screenRecorder.FirstNV12);
                bitmap.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
                bitmap.Dispose();
            }

            string mp4 = System.IO.Path.Combine(screenRecord, fileName + ".mp4");
            // If a file with this name already exists, for example after two recordings stopped
            // within the same second, the move is skipped and the recording stays at SavePath.
            if (!System.IO.File.Exists(mp4))
            {
                System.IO.File.Move(screenRecorder.SavePath, mp4);
            }

            FileOpenDiag.Show(null, "录屏时间 " + Format(TimeSpan.FromSeconds(RecordSeconds)), "录屏结束", mp4, System.IO.Path.GetFileNameWithoutExtension(mp4), "video(*.mp4;)|*.mp4;", FileOpenMode.OpenAndSaveAs);
        }

        /// <summary>
        /// Hours are shown only when nonzero, with {2} putting them first. 3725 s gives 01:02:05
        /// and 65 s gives 01:05, each part padded to two digits.
        /// </summary>
        public string Format(TimeSpan ts)
        {
            if (ts.Hours > 0)
            {
                return string.Format(@"{2}:{0}:{1}", ts.Minutes.ToString().PadLeft(2, '0'), ts.Seconds.ToString().PadLeft(2, '0'), ts.Hours.ToString().PadLeft(2, '0'));                
            }
            else
            {
                return string.Format(@"{0}:{1}", ts.Minutes.ToString().PadLeft(2, '0'), ts.Seconds.ToString().PadLeft(2, '0'));
            }
        }

        public bool IsRuning 
        {
            get { return isRuning; }
            private set
            {
                isRuning = value;
                RaisePropertyChanged(() => IsRuning);
            }
        }

        public int RecordSeconds 
        { 
            get { return recordSeconds; }
            private set
            {
                recordSeconds = value;
                RaisePropertyChanged(() => RecordSeconds);
            }
        }

        public bool CameraDisplayed
        {
            get { return cameraDisplayed; }
            private set
            {
                cameraDisplayed = value;
                RaisePropertyChanged(() => CameraDisplayed);
            }
        }

        /// <summary>
        /// Required by IModule; all setup happens lazily in Setting, Start and ShowCamera.
        /// </summary>
        public void Initialize()
        {
           
        }
    }
}
