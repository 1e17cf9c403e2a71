using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfUtility.Controls
{
    public delegate void FeedbackEventHandler(bool isTop);

    /// <summary>
    /// A list box that exposes its ScrollViewer once the template is applied and raises
    /// FeedbackEvent when a vertical scroll reaches the top (true) or the bottom (false), which the
    /// views use for paging.
    /// </summary>
    public class ListBoxEx : ListBox
    {
        public event FeedbackEventHandler FeedbackEvent;

        public ScrollViewer ScrollViewer { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (ScrollViewer != null)
                ScrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            ScrollViewer = FindScrollViewer(this);
            if (ScrollViewer != null)
                ScrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
        }

        private static ScrollViewer FindScrollViewer(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                ScrollViewer found = child as ScrollViewer ?? FindScrollViewer(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Scrolls of viewers inside the items bubble up here too; only the list's own counts.
            if (e.OriginalSource != ScrollViewer || e.VerticalChange == 0 || FeedbackEvent == null)
                return;
            if (e.VerticalOffset <= 0)
                FeedbackEvent(true);
            else if (e.VerticalOffset >= e.ExtentHeight - e.ViewportHeight)
                FeedbackEvent(false);
        }
    }
}
