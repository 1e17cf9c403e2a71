/*
 * Shows an error window that does not take focus, closes itself five seconds after Notify is
 * called, and lets the user end the presentation processes. The parameterless constructor loads
 * the layout, sets the owner and creates the timer. The other constructor runs it first, then
 * fills in the texts and the wps flag. The timer fires on a worker thread, so its handler passes
 * Close to the window's Dispatcher, and OnClosed then stops and disposes the timer.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Timer = System.Timers.Timer;

namespace Link.PptShare.Controls
{
    /// <summary>
    /// PptErrorNotifyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PptErrorNotifyWindow : Window
    {
        /// <summary>
        /// 窗体计时器
        /// </summary>
        private Timer timer;
        /// <summary>
        /// 窗体是否是被关闭状态
        /// </summary>
        private bool isClosed;
        /// <summary>
        /// 信息延迟时间
        /// </summary>
        private int waitTime = 5000;
        private bool wps;
        public PptErrorNotifyWindow(string tip,string detail,bool  isWps)
            :this()
        {
            this.Title = "";
            this.messageTextBlock.Text = tip;
            this.detailTextBlock.Text = detail;
            this.wps = isWps;
        }

        public PptErrorNotifyWindow()
        {
            this.InitializeComponent();
            // A window cannot own itself, so the owner is set only when this window is not the
            // main window.
            if (this != System.Windows.Application.Current.MainWindow)
            {
                this.Owner = System.Windows.Application.Current.MainWindow;
            }
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.ShowActivated = false;
            this.ShowInTaskbar = false;
            timer = new Timer();
            timer.Elapsed += new System.Timers.ElapsedEventHandler(m_Timer_Elapsed);
            // The waitTime of 5000 ms gives the five-second auto close. The timer does not start
            // until Notify is called.
            timer.Interval = waitTime;
        }

        private void m_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            //通过Dispatcher为主线程创建一个委托
            this.Dispatcher.Invoke(new Action(() =>
            {
                //close时会判断timer是否为null，故timer应在此方法之前完成初始化
                Close();
            }));
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            isClosed = true;
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        public void Notify()
        {
            // Topmost keeps the notice above other windows, even though it is shown without being
            // activated.
            Topmost = true;
            timer.Start();
            Show();
        }

      

        private void clearProcessButton_Click(object sender, RoutedEventArgs e)
        {
            // The wps flag passed to the constructor chooses which process name is ended.
            if (wps)
            {
                this.StopProcess("wpp");
            }
            else
            {
                this.StopProcess("POWERPNT");
            }
        }

        public void StopProcess(string processName)
        {
            Process[] ps = Process.GetProcessesByName(processName);
            // When no process has that name, there is nothing to do.
            if (ps == null || ps.Length == 0)
            {
                return;
            }
            try
            {
                foreach (Process p in ps)
                {
                    // Each kill has its own try, so a process that cannot be ended does not stop
                    // the rest. WaitForExit blocks the calling thread until that process has
                    // exited.
                    try
                    {
                        p.Kill();
                        p.WaitForExit();

                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
