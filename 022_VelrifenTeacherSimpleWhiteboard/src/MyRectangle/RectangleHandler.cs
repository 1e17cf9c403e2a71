using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MySquare;

namespace Velrifen.TeacherSimple.Whiteboard.MyRectangle
{
    /// <summary>
    /// Selects a rectangle on press (frame and action bar) and turns a drag into one undoable move.
    /// </summary>
    public class RectangleHandler
    {
        RectangleController controller;
        bool isMouseLeftDown;
        Point startPoint;
        Thickness oldMargin;
        SquareOutsideAdorner outsideAdorner;

        public RectangleHandler(RectangleController rectangleController, Rectangle rectangle)
        {
            controller = rectangleController;
            rectangle.PreviewMouseLeftButtonDown += Rectangle_PreviewMouseLeftButtonDown;
            rectangle.PreviewMouseMove += Rectangle_PreviewMouseMove;
            rectangle.PreviewMouseLeftButtonUp += Rectangle_PreviewMouseLeftButtonUp;
        }

        void Rectangle_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseLeftDown = true;
            Rectangle rectangle = sender as Rectangle;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(rectangle);
            Adorner[] adorners = layer.GetAdorners(rectangle);
            if (adorners != null)
            {
                foreach (Adorner adorner in adorners)
                    layer.Remove(adorner);
            }
            outsideAdorner = new SquareOutsideAdorner(rectangle, controller);
            layer.Add(outsideAdorner);
            layer.Add(new SquareAdorner(controller, rectangle, outsideAdorner));
            controller.OnShapeSelected(rectangle);

            startPoint = e.GetPosition(controller.Parent);
            oldMargin = rectangle.Margin;
            rectangle.CaptureMouse();
            e.Handled = true;
            outsideAdorner.HideBar();
        }

        void Rectangle_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseLeftDown && e.LeftButton == MouseButtonState.Pressed)
            {
                Point point = e.GetPosition(controller.Parent);
                (sender as Rectangle).Margin = new Thickness(oldMargin.Left + point.X - startPoint.X, oldMargin.Top + point.Y - startPoint.Y, 0, 0);
            }
        }

        void Rectangle_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isMouseLeftDown)
            {
                Rectangle rectangle = sender as Rectangle;
                if (e.GetPosition(controller.Parent) != startPoint)
                {
                    controller.CommandMgr.Enqueue(new RectangleStateChangeCmd(rectangle, oldMargin, rectangle.Margin));
                }
                rectangle.ReleaseMouseCapture();
                isMouseLeftDown = false;
                outsideAdorner.ShowBar();
                e.Handled = true;
            }
        }
    }
}
