/*
 * Shows a notification as an adorner over a given element and removes it after a set time. The
 * constructor fills the title and message text and prepares a timer with the duration. Notify adds
 * a NotifyAdorner carrying this view to the element's adorner layer and starts the timer. When the
 * timer fires on a pool thread, the removal is passed to the view's dispatcher, and the timer is
 * then stopped and disposed, so each view notifies once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using System.Timers;
using Utility;
namespace UIUtility.DefaultNotificationImpl
{
    /// <summary>
    /// NotifyView.xaml에 대한 상호 작용 논리
    /// </summary>
    internal partial class NotifyView : UserControl
    {
        private FrameworkElement container;
        private HorizontalAlignment horizontalAlignment;
        private VerticalAlignment verticalAlignment;
        private int waitTime;
        /// <summary>
        /// System.Timers.Timer, whose Elapsed event runs on a thread pool thread rather than the UI
        /// thread.
        /// </summary>
        private Timer timer;

        private NotifyAdorner notifyAdorner;

        /// <summary>
        /// 인터페이스       
        /// </summary>
        /// <param name="messageBoxText">메세지 텍스트</param>
        /// <param name="caption">메세지 타이틀</param>
        /// <param name="horizontal">MessageBox창이 보일 가로 위치</param>
        /// <param name="vertical">MessageBox창이 보일 세로 위치</param>
        /// <param name="notifyIcon">표시될 아이콘</param>
        internal NotifyView(FrameworkElement layer, string messageBoxText, string caption, HorizontalAlignment horizontal, VerticalAlignment vertical, NotifyIcon notifyIcon, int durationMilliseconds)
        {
            this.InitializeComponent();

            titleTextBlock.Text = caption;
            messageTextBlock.Text = messageBoxText;           

            this.container = layer;
            
            this.horizontalAlignment = horizontal;
            this.verticalAlignment = vertical;

            this.waitTime = durationMilliseconds;

            timer = new Timer();
            timer.Elapsed += new ElapsedEventHandler(m_Timer_Elapsed);
            // The interval must be greater than zero; a duration of 0 or less makes the timer
            // throw ArgumentException here.
            timer.Interval = waitTime; 
        }

        void m_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Invoke blocks this pool thread until the dispatcher has removed the adorner, so the
            // timer is disposed only after the removal.
            this.Dispatcher.Invoke(
            new Action(() =>
                {
                    AdornerLayer dragAdornerLayer = AdornerLayer.GetAdornerLayer(container);

                    if (notifyAdorner != null && dragAdornerLayer != null)
                    {
                        dragAdornerLayer.Remove(notifyAdorner);
                        // Clearing the field means a later pass finds nothing to remove.
                        notifyAdorner = null;
                    }
                }));

            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        public void Notify()
        {
            // Precondition: container must sit under an adorner layer, such as the one a Window
            // provides; otherwise this returns null and the Add below fails.
            AdornerLayer dragAdornerLayer = AdornerLayer.GetAdornerLayer(container);

            this.notifyAdorner = new NotifyAdorner(this.container, this, this.horizontalAlignment, this.verticalAlignment);
            dragAdornerLayer.Add(notifyAdorner);

            timer.Start();
        }
    }       
}
