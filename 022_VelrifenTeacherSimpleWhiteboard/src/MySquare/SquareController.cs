using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MySquare
{
    /// <summary>
    /// Draws squares by dragging from a corner; the side is the larger of the two drag distances.
    /// </summary>
    public class SquareController : BaseController
    {
        private Rectangle currentRectangle;
        private Point startPoint;

        public SquareController(DrawingboardContext drawingContext, FrameworkElement frameworkElement,
            UIElementCollection uiElementCollection, CommandStack commandManager)
            : base(drawingContext, frameworkElement, uiElementCollection, commandManager)
        {
        }

        public override CommandItem GetRemoveCmd(FrameworkElement fe, int zIndex)
        {
            return new SquareAddOrRemoveCmd(fe as Rectangle, this, false, zIndex);
        }

        public override void OnMouseLeftButtonDown(Point pt, MouseButtonEventArgs e)
        {
            if (BoardOperateTypes.Square == context.BoardOperate)
            {
                startPoint = pt;
                currentRectangle = new Rectangle();
                currentRectangle.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(context.CurrentShapeColor));
                currentRectangle.StrokeThickness = context.CurrentShapeSize;
                currentRectangle.Fill = new SolidColorBrush(Colors.Transparent);
                currentRectangle.Margin = new Thickness(startPoint.X, startPoint.Y, 0, 0);
                currentRectangle.Width = 1;
                currentRectangle.Height = 1;
                currentRectangle.Tag = new SquareHandler(this, currentRectangle);

                Children.Add(currentRectangle);
                Panel.SetZIndex(currentRectangle, Children.Count - 1);
                currentRectangle.CaptureMouse();
                e.Handled = true;
            }
        }

        public override void OnMouseMove(Point pt, MouseEventArgs e)
        {
            if (BoardOperateTypes.Square == context.BoardOperate && currentRectangle != null)
            {
                double side = Math.Max(Math.Abs(pt.X - startPoint.X), Math.Abs(pt.Y - startPoint.Y));
                double left = pt.X < startPoint.X ? startPoint.X - side : startPoint.X;
                double top = pt.Y < startPoint.Y ? startPoint.Y - side : startPoint.Y;
                currentRectangle.Margin = new Thickness(left, top, 0, 0);
                currentRectangle.Width = side;
                currentRectangle.Height = side;
                e.Handled = true;
            }
        }

        public override void OnMouseLeftButtonUp(Point pt, MouseButtonEventArgs e)
        {
            if (BoardOperateTypes.Square == context.BoardOperate)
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
