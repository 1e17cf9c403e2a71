/*
 * Plays one video file at a time in a dialog, using a single lazily created SimpleVideoMgr and one
 * reused SimpleVideoView. Each Start stops current playback, closes any open window, and opens a
 * new 640x530 window owned by the main window before starting the file. Closing the window,
 * whether by the user or by Stop, stops playback and detaches the view.
 */
using Velrifen.TeacherSimple.UICommon.Controls;
using UIUtility;
using System.Windows;
using System.ComponentModel;

namespace Velrifen.TeacherSimple.UICommon
{
    public class SimpleVideoMgr
    {
        private static readonly object lockObj = new object();
        private static SimpleVideoMgr instance = null;
        public static SimpleVideoMgr Instance
        {
            get
            {
                // Double-checked locking takes the lock only while no instance exists yet. The
                // second check stops two threads from both creating one.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new SimpleVideoMgr();
                        }
                    }
                }
                return instance;
            }
        }
        SimpleVideoView simpleVideoView;
        Window w;

        private SimpleVideoMgr()
        {

        }

        public void Start(string fileName)
        {

            if (simpleVideoView == null)
            {
                simpleVideoView = new SimpleVideoView();
            }
            simpleVideoView.Stop(null);
            if (w != null)
            {
                w.Close();
            }
            w = WindowFactory.CreateDialogNoCorner(simpleVideoView, "视频播放");
            w.BorderThickness = new Thickness();
            w.WindowStyle = WindowStyle.None;
            w.ResizeMode = ResizeMode.CanResize;
            w.SizeToContent = SizeToContent.Manual;
            w.Width = 640;
            w.Height = 530;
            w.Owner = Application.Current.MainWindow;
            w.Closing += new CancelEventHandler(W_Closing);
            w.Show();
            simpleVideoView.Start(fileName);
        }
        void W_Closing(object sender, CancelEventArgs e)
        {
            if (simpleVideoView != null)
            {
                simpleVideoView.Stop(null);
            }
            // Detaching the content lets the next window host the same view.
            w.Content = null;
            w = null;
        }
        public void Stop()
        {
            if (w != null)
            {
                w.Close();
            }
        }
    }
}
