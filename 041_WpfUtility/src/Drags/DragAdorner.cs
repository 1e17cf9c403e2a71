/*
 * Draws a copy of a UI element, at the given brush opacity, on an adorner layer and shifts it by
 * stored offsets, for showing the element under the pointer during a drag. The copy is a Rectangle
 * filled with a VisualBrush of the element, and it is the adorner's only visual child. Callers
 * move it with UpdatePosition, which stores offsets that GetDesiredTransform adds as a translation
 * after the layer's own transform.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfUtility.Drags
{
    /// <summary>
    /// 拖拽元素
    /// </summary>
    public class DragAdorner : Adorner
    {
        private UIElement visual;

        /// <summary>
        /// 自定义绘制视觉元素对象
        /// </summary>
        private Rectangle rectangle;

        private double leftOffset;

        private double topOffset;

        /// <summary>
        /// 主要作用是generate and render a semi-transparent image of the Button control that moves with the mouse when performing a drag and drop.
        /// </summary>
        /// <param name="ownerUIElement">UI元素宿主，拖拽应用元素的宿主</param>
        /// <param name="adornerElement">待拖拽的元素</param>
        /// <param name="opacity">transparency when a UIElement is moved with the mouse to indicate a "drag" operation.</param>
        public DragAdorner(UIElement ownerUIElement, UIElement adornerElement, double opacity = 1) : base(ownerUIElement)
        {
            Owner = ownerUIElement;
            Adorner = adornerElement;

            // A VisualBrush paints the element's current rendering, so later changes to the
            // element also show in the copy.
            VisualBrush brush = new VisualBrush(adornerElement);
            brush.Opacity = opacity;
            rectangle = new Rectangle();

            // ActualWidth and ActualHeight are 0 before the element's first layout pass, which
            // gives an empty rectangle; UpdateSize can set the size later.
            if (adornerElement is FrameworkElement)
            {
                rectangle.Width = (adornerElement as FrameworkElement).ActualWidth;
                rectangle.Height = (adornerElement as FrameworkElement).ActualHeight;
            }
            else
            {
                rectangle.Width = adornerElement.DesiredSize.Width;
                rectangle.Height = adornerElement.DesiredSize.Height;
            }

            rectangle.Fill = brush;
            visual = rectangle;
        }

        public void UpdateSize(double width, double height)
        {
            rectangle.Width = width;
            rectangle.Height = height;
        }

        public void UpdatePosition(double left, double top)
        {
            LeftOffset = left;
            TopOffset = top;
            // Parent is null until the adorner has been added to a layer; the offsets are then
            // only stored, and they apply when the layer next queries the transform.
            AdornerLayer adornerLayer = (AdornerLayer)this.Parent;
            if (adornerLayer != null)
            {
                adornerLayer.Update(this.AdornedElement);
            }
        }

        /// <summary>
        /// 拖拽对象的父节点
        /// </summary>
        public System.Windows.UIElement Owner { get; private set; }

        public UIElement Adorner
        {
            private set;
            get;
        }

        public double LeftOffset
        {
            get { return leftOffset; }
            private set { this.leftOffset = value; }
        }

        public double TopOffset
        {
            get { return topOffset; }
            private set { this.topOffset = value; }
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 1;//因为在重载的GetVisualChild方法只会返回1个
            }
        }

        /// <summary>
        /// Returns the rectangle for any index, matching the child count of 1.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return visual;
        }

        protected override Size MeasureOverride(Size finalSize)
        {
            visual.Measure(finalSize);
            return visual.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The rectangle is arranged at the origin; its on-screen position comes only from the
            // transform.
            visual.Arrange(new Rect(visual.DesiredSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            //写成这样避免 warning CS0272
            result.Children.Add(base.GetDesiredTransform(transform));
            // Offsets of (30, 12) move the copy 30 units right and 12 down after the base
            // transform.
            result.Children.Add(new TranslateTransform(leftOffset, topOffset));
            return result;
        }
    }
}
