/*
 * Shows a notification in its own small window, placed at a screen edge or the centre, and closes
 * it after a set time. The constructor fills the message and sets topmost, owner and alignment,
 * then prepares a timer. Notify shows the window, positions it from its measured size and starts
 * the timer. Each Elapsed event, raised on a pool thread, asks the dispatcher to close the window
 * unless it is already closed. OnClosed marks the window closed and stops and disposes the timer,
 * however the window was closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using System.Timers;
using Utility;
namespace UIUtility.DefaultNotificationImpl
{
    /// <summary>
    /// NotifyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    internal partial class NotifyWindow : Window
    {
        private Timer timer;
        /// <summary>
        /// Written by OnClosed and read inside the dispatcher callback, so a tick that arrives
        /// after another close does not close the window a second time.
        /// </summary>
        private volatile bool isClosed = false;
        private HorizontalAlignment horizontalAlignment;
        private VerticalAlignment verticalAlignment;
        /// <summary>
        /// Overwritten by the constructor's duration, which must be above zero for the timer
        /// interval.
        /// </summary>
        private int waitTime = 2000;

        private NotifyWindow()
        {
            this.InitializeComponent();

            // The window appears without taking focus from the window the user is working in.
            this.ShowActivated = false;
            this.ShowInTaskbar = false;
        }
        /// <summary>
        /// 인터페이스       
        /// </summary>
        /// <param name="owner">부모 뷰어</param>        
        /// <param name="messageBoxText">메세지 텍스트</param>
        /// <param name="caption">메세지 타이틀</param>
        /// <param name="horizontal">MessageBox창이 보일 가로 위치</param>
        /// <param name="vertical">MessageBox창이 보일 세로 위치</param>
        /// <param name="notifyIcon">표시될 아이콘</param>
        /// <param name="topMost">창이 최상위에 둘 것 인가?</param>
        internal NotifyWindow(Window owner, string messageBoxText, string caption, HorizontalAlignment horizontal, VerticalAlignment vertical, NotifyIcon notifyIcon, bool topMost, int durationMilliseconds)
            : this()
        {
            // With a null or empty caption, the title stays as the window's markup sets it.
            if (!string.IsNullOrEmpty(caption))
            {
                this.Title = caption;
            }

            messageTextBlock.Text = messageBoxText;

            this.Topmost = topMost;

            this.waitTime = durationMilliseconds;

            this.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;

            // 부모가 없는 경우 프레임워크에서 Null, 프로그램 상황에서 null입니다. MessageBot 참조
            if (owner == null)
            {
                // 현재어플리케이션하 MainWindow 다름
                if (this.Owner != System.Windows.Application.Current.MainWindow)
                {
                    this.Owner = System.Windows.Application.Current.MainWindow;
                }
            }
            else
            {
                this.Owner = owner;
            }

            this.horizontalAlignment = horizontal;
            this.verticalAlignment = vertical;

            timer = new Timer();
            timer.Elapsed += new ElapsedEventHandler(m_Timer_Elapsed);
            timer.Interval = waitTime;
        }

        void m_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke( 
            new Action(() => {
                                if (!isClosed)
                                {
                                    this.Close(); 
                                }
                             }));
                             
        }

        protected override void OnClosed(EventArgs e)
        {
            isClosed = true;

            base.OnClosed(e);

            if (timer != null)
            {
                // The timer keeps ticking until here, so stopping it in OnClosed ends it whether a
                // tick, the user or code closed the window.
                timer.Stop();
                timer.Dispose();
            }
        }

        public void Notify()
        {
            // Showing first runs layout, so DesiredSize below holds the window's measured size.
            this.Show();

            // 상하 정렬
            switch (this.verticalAlignment)
            {
                case System.Windows.VerticalAlignment.Top:
                    this.Top = 0;
                    break;
                case System.Windows.VerticalAlignment.Center:
                    // Centre uses the full primary screen height: a screen 1080 high and a window
                    // 120 high give Top 480.
                    this.Top = (SystemParameters.PrimaryScreenHeight - this.DesiredSize.Height) / 2;
                    break;
                case System.Windows.VerticalAlignment.Bottom:
                default:
                    // Bottom and any other value place the window against the bottom of the work
                    // area, which excludes the taskbar; a work area 1040 high and a window 120
                    // high give Top 920.
                    this.Top = SystemParameters.WorkArea.Height - this.DesiredSize.Height;
                    break;
            }

            // 수평 정렬
            switch (this.horizontalAlignment)
            {
                case System.Windows.HorizontalAlignment.Left:
                    this.Left = 0;
                    break;
                case System.Windows.HorizontalAlignment.Center:
                    this.Left = (SystemParameters.PrimaryScreenWidth - this.DesiredSize.Width) / 2;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                default:
                    // Right and Stretch put the window against the right edge of the work area.
                    this.Left = SystemParameters.WorkArea.Width - this.DesiredSize.Width;
                    break;
            }

            timer.Start();
        }
    }
}
