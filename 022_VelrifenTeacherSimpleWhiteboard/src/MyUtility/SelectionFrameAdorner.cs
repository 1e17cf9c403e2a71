using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Velrifen.TeacherSimple.Whiteboard.MyUtility
{
    /// <summary>
    /// Marks a selected shape or picture with a dashed frame; clicks pass through to the element.
    /// </summary>
    public class SelectionFrameAdorner : Adorner
    {
        private static readonly Pen framePen = CreatePen();

        public SelectionFrameAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        private static Pen CreatePen()
        {
            var pen = new Pen(Brushes.DodgerBlue, 1) { DashStyle = DashStyles.Dash };
            pen.Freeze();
            return pen;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(null, framePen, new Rect(AdornedElement.RenderSize));
        }
    }
}
