using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyEllipse
{
    /// <summary>
    /// Draws ellipses by dragging from one corner of their bounding box to the other.
    /// </summary>
    public class EllipseController : BaseController
    {
        private Ellipse currentEllipse;
        private Point startPoint;

        public EllipseController(DrawingboardContext drawingContext, FrameworkElement frameworkElement,
            UIElementCollection uiElementCollection, CommandStack commandManager)
            : base(drawingContext, frameworkElement, uiElementCollection, commandManager)
        {
        }

        public override CommandItem GetRemoveCmd(FrameworkElement fe, int zIndex)
        {
            return new EllipseAddOrRemoveCmd(fe as Ellipse, this, false, zIndex);
        }

        public override void OnMouseLeftButtonDown(Point pt, MouseButtonEventArgs e)
        {
            if (BoardOperateTypes.Ellipse == context.BoardOperate)
            {
                startPoint = pt;
                currentEllipse = new Ellipse();
                currentEllipse.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(context.CurrentShapeColor));
                currentEllipse.StrokeThickness = context.CurrentShapeSize;
                currentEllipse.Fill = new SolidColorBrush(Colors.Transparent);
                currentEllipse.Margin = new Thickness(startPoint.X, startPoint.Y, 0, 0);
                currentEllipse.Width = 1;
                currentEllipse.Height = 1;
                currentEllipse.Tag = new EllipseHandler(this, currentEllipse);

                Children.Add(currentEllipse);
                Panel.SetZIndex(currentEllipse, Children.Count - 1);
                currentEllipse.CaptureMouse();
                e.Handled = true;
            }
        }

        public override void OnMouseMove(Point pt, MouseEventArgs e)
        {
            if (BoardOperateTypes.Ellipse == context.BoardOperate && currentEllipse != null)
            {
                currentEllipse.Margin = new Thickness(Math.Min(pt.X, startPoint.X), Math.Min(pt.Y, startPoint.Y), 0, 0);
                currentEllipse.Width = Math.Abs(pt.X - startPoint.X);
                currentEllipse.Height = Math.Abs(pt.Y - startPoint.Y);
                e.Handled = true;
            }
        }

        public override void OnMouseLeftButtonUp(Point pt, MouseButtonEventArgs e)
        {
            if (BoardOperateTypes.Ellipse == context.BoardOperate)
            {
                if (currentEllipse != null)
                {
                    int zIndex = Children.Count - 1;
                    CommandMgr.Enqueue(new EllipseAddOrRemoveCmd(currentEllipse, this, true, zIndex));
                    this.OnAdded(currentEllipse, zIndex);
                    currentEllipse.ReleaseMouseCapture();
                    currentEllipse = null;
                }
                e.Handled = true;
            }
        }
    }
}
