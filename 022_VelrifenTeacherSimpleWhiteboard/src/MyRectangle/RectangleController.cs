using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using Velrifen.TeacherSimple.Whiteboard.MySquare;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyRectangle
{
    /// <summary>
    /// Draws rectangles by dragging from one corner to the other. A rectangle is a Rectangle
    /// shape like a square, so it shares the square's action bar and add/remove command; only its
    /// move is its own (a square's move command would restore it with equal sides).
    /// </summary>
    public class RectangleController : SquareController
    {
        private Rectangle currentRectangle;
        private Point startPoint;

        public RectangleController(DrawingboardContext drawingContext, FrameworkElement frameworkElement,
            UIElementCollection uiElementCollection, CommandStack commandManager)
            : base(drawingContext, frameworkElement, uiElementCollection, commandManager)
        {
        }

        public override void OnMouseLeftButtonDown(Point pt, MouseButtonEventArgs e)
        {
            if (BoardOperateTypes.Rectangle == context.BoardOperate)
            {
                startPoint = pt;
                currentRectangle = new Rectangle();
                currentRectangle.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(context.CurrentShapeColor));
                currentRectangle.StrokeThickness = context.CurrentShapeSize;
                currentRectangle.Fill = new SolidColorBrush(Colors.Transparent);
                currentRectangle.Margin = new Thickness(startPoint.X, startPoint.Y, 0, 0);
                currentRectangle.Width = 1;
                currentRectangle.Height = 1;
                currentRectangle.Tag = new RectangleHandler(this, currentRectangle);

                Children.Add(currentRectangle);
                Panel.SetZIndex(currentRectangle, Children.Count - 1);
                currentRectangle.CaptureMouse();
                e.Handled = true;
            }
        }

        public override void OnMouseMove(Point pt, MouseEventArgs e)
        {
            if (BoardOperateTypes.Rectangle == context.BoardOperate && currentRectangle != null)
            {
                currentRectangle.Margin = new Thickness(Math.Min(pt.X, startPoint.X), Math.Min(pt.Y, startPoint.Y), 0, 0);
                currentRectangle.Width = Math.Abs(pt.X - startPoint.X);
                currentRectangle.Height = Math.Abs(pt.Y - startPoint.Y);
                e.Handled = true;
            }
        }

        public override void OnMouseLeftButtonUp(Point pt, MouseButtonEventArgs e)
        {
            if (BoardOperateTypes.Rectangle == context.BoardOperate)
            {
                if (currentRectangle != null)
                {
                    int zIndex = Children.Count - 1;
                    CommandMgr.Enqueue(new SquareAddOrRemoveCmd(currentRectangle, this, true, zIndex));
                    this.OnAdded(currentRectangle, zIndex);
                    currentRectangle.ReleaseMouseCapture();
                    currentRectangle = null;
                }
                e.Handled = true;
            }
        }
    }
}
