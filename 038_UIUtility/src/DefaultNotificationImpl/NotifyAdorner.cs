/*
 * Hosts a notification view over an element, placed inside the element's bounds by the given
 * alignments (Stretch fills that direction).
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace UIUtility.DefaultNotificationImpl
{
    internal class NotifyAdorner : Adorner
    {
        private readonly UIElement child;
        private readonly HorizontalAlignment horizontal;
        private readonly VerticalAlignment vertical;

        public NotifyAdorner(FrameworkElement adornedElement, UIElement child, HorizontalAlignment horizontal, VerticalAlignment vertical)
            : base(adornedElement)
        {
            this.child = child;
            this.horizontal = horizontal;
            this.vertical = vertical;
            AddVisualChild(child);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Size area = AdornedElement.RenderSize;
            Size size = child.DesiredSize;
            double width = horizontal == HorizontalAlignment.Stretch ? area.Width : size.Width;
            double height = vertical == VerticalAlignment.Stretch ? area.Height : size.Height;
            double x = 0, y = 0;
            if (horizontal == HorizontalAlignment.Center)
                x = (area.Width - width) / 2;
            else if (horizontal == HorizontalAlignment.Right)
                x = area.Width - width;
            if (vertical == VerticalAlignment.Center)
                y = (area.Height - height) / 2;
            else if (vertical == VerticalAlignment.Bottom)
                y = area.Height - height;
            child.Arrange(new Rect(x, y, width, height));
            return finalSize;
        }
    }
}
