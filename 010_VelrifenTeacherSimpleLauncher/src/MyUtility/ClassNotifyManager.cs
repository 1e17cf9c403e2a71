/*
 * Shows the newest notice in a small topmost window at the bottom right of the work area while the
 * launcher is in the tray. One window is kept: a later notice replaces the one shown. The window
 * hosts ClassNotifyView, whose buttons close it.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using Velrifen.TeacherSimple.Launcher.Models;
using Velrifen.TeacherSimple.Launcher.Views;

namespace Velrifen.TeacherSimple.Launcher.MyUtility
{
    public class ClassNotifyManager
    {
        private Window window;

        public void Notify(NoticeData data, ObservableCollection<NoticeData> notices)
        {
            if (window == null)
            {
                var view = ServiceLocator.Current.GetInstance<ClassNotifyView>();
                var w = new Window();
                w.Content = view;
                w.WindowStyle = WindowStyle.None;
                w.ResizeMode = ResizeMode.NoResize;
                w.SizeToContent = SizeToContent.WidthAndHeight;
                w.Topmost = true;
                w.ShowInTaskbar = false;
                w.ShowActivated = false;
                w.SizeChanged += (s, e) =>
                {
                    w.Left = SystemParameters.WorkArea.Right - w.ActualWidth;
                    w.Top = SystemParameters.WorkArea.Bottom - w.ActualHeight;
                };
                w.Closed += (s, e) =>
                {
                    if (window == w) window = null;
                };
                window = w;
                w.Show();
            }
            var viewModel = ((ClassNotifyView)window.Content).ViewModel;
            viewModel.NoticeData = data;
            viewModel.Notices = notices;
        }

        public void Close()
        {
            if (window != null)
            {
                window.Close();
            }
        }
    }
}
