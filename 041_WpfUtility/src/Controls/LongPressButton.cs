using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WpfUtility.Controls
{
    /// <summary>
    /// A button that raises LongPressed once the left button has been held for LongPressTime
    /// (the new value is the held time in milliseconds), and ReleasePressed when that long press
    /// is released.
    /// </summary>
    public class LongPressButton : Button
    {
        public static readonly RoutedEvent LongPressedEvent =
            EventManager.RegisterRoutedEvent("LongPressed", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(LongPressButton));

        public static readonly RoutedEvent ReleasePressedEvent =
            EventManager.RegisterRoutedEvent("ReleasePressed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LongPressButton));

        private readonly DispatcherTimer timer;
        private bool isLongPressed;

        public LongPressButton()
        {
            LongPressTime = 800;
            timer = new DispatcherTimer();
            timer.Tick += Timer_Tick;
        }

        public event RoutedPropertyChangedEventHandler<double> LongPressed
        {
            add { AddHandler(LongPressedEvent, value); }
            remove { RemoveHandler(LongPressedEvent, value); }
        }

        public event RoutedEventHandler ReleasePressed
        {
            add { AddHandler(ReleasePressedEvent, value); }
            remove { RemoveHandler(ReleasePressedEvent, value); }
        }

        /// <summary>
        /// Milliseconds the button must be held.
        /// </summary>
        public double LongPressTime { get; set; }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            isLongPressed = false;
            timer.Interval = TimeSpan.FromMilliseconds(LongPressTime);
            timer.Start();
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            timer.Stop();
            if (isLongPressed)
            {
                isLongPressed = false;
                RaiseEvent(new RoutedEventArgs(ReleasePressedEvent, this));
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            timer.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            isLongPressed = true;
            RaiseEvent(new RoutedPropertyChangedEventArgs<double>(0, LongPressTime, LongPressedEvent));
        }
    }
}
