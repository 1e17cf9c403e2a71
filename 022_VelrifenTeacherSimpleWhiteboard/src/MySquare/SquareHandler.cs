/*
 * Lets the user drag a square with the left mouse button and records each completed move as an
 * undoable state change. Pressing selects the rectangle: it replaces any adorners with a frame
 * holding the action bar plus a SquareAdorner, notifies the controller, snapshots the current
 * state and captures the mouse. Moving offsets the margin from that snapshot. Releasing enqueues a
 * SquareStateChangeCmd if the pointer moved, then shows the bar again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;
using Nelibur.ObjectMapper;
using WpfUtility;
namespace Velrifen.TeacherSimple.Whiteboard.MySquare
{
    public class SquareHandler
    {
        Rectangle currentRectangle;
        SquareController controller;
        bool isMouseLeftDown;
        Point startPoint;

        /// <summary>
        /// State at the moment of pressing; it is both the undo target and the fixed origin for
        /// every move offset.
        /// </summary>
        SquareModel oldSquareModel;

        SquareOutsideAdorner outsideAdorner;
        public SquareHandler(SquareController squareController, Rectangle square)
        {
            this.controller = squareController;
            currentRectangle = square;
            square.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Square_PreviewMouseLeftButtonDown);
            square.PreviewMouseMove += new MouseEventHandler(Square_PreviewMouseMove);
            square.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Square_PreviewMouseLeftButtonUp);
        }

        void Square_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseLeftDown = true;
            Rectangle rectangle = sender as Rectangle;
            //先去掉此类选中操作点
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(rectangle);
            // Existing adorners are cleared first, so repeated clicks do not stack several frames
            // on the same rectangle.
            Adorner[] adorners = layer.GetAdorners(rectangle);
            if (adorners != null && adorners.Length > 0)
            {
                foreach (Adorner ado in adorners)
                {
                    layer.Remove(ado);
                }
            }
            //画个框，放置圆点和功能按钮
            outsideAdorner = new SquareOutsideAdorner(rectangle, controller);
            layer.Add(outsideAdorner);

            SquareAdorner squareAdorner = new SquareAdorner(controller, rectangle, outsideAdorner);
            layer.Add(squareAdorner);

            controller.OnShapeSelected(rectangle);
            startPoint = e.GetPosition(controller.Parent);

            oldSquareModel = new SquareModel();
            oldSquareModel.Angle = MyUtility.MatrixHelper.GetAngle(rectangle);
            oldSquareModel.Left = rectangle.Margin.Left;
            oldSquareModel.Top = rectangle.Margin.Top;
            oldSquareModel.SideLength = rectangle.Width;
            Color selectedStrokeColor = (Color)ColorConverter.ConvertFromString(rectangle.Stroke.ToString());
            // Stored as an #AARRGGBB string, which SquareStateChangeCmd parses back into a brush
            // when restoring.
            oldSquareModel.StrokeColor = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", selectedStrokeColor.A, selectedStrokeColor.R, selectedStrokeColor.G, selectedStrokeColor.B);
            oldSquareModel.StrokeThickness = rectangle.StrokeThickness;
            oldSquareModel.ZIndex = Panel.GetZIndex(rectangle);

            // Capture keeps move and up events coming to this rectangle even if the pointer leaves
            // it during a fast drag; Handled stops the press from routing on to elements
            // underneath.
            rectangle.CaptureMouse();
            e.Handled = true;
            outsideAdorner.HideBar();
        }

        void Square_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isMouseLeftDown)
            {
                Rectangle rectangle = sender as Rectangle;
                // This is an exact point comparison: a click with no movement enqueues nothing,
                // while a one-unit move does.
                if (e.GetPosition(controller.Parent) != startPoint)
                {
                    SquareModel newSquareModel = new SquareModel();
                    //深拷贝
                    TinyMapper.Map(oldSquareModel, newSquareModel);
                    newSquareModel.Left = rectangle.Margin.Left;
                    newSquareModel.Top = rectangle.Margin.Top;
                    SquareStateChangeCmd freLineStateChangeCmd = new SquareStateChangeCmd(rectangle, oldSquareModel, newSquareModel);
                    controller.CommandMgr.Enqueue(freLineStateChangeCmd);
                }

                rectangle.ReleaseMouseCapture();
                isMouseLeftDown = false;
                outsideAdorner.ShowBar();
                e.Handled = true;
            }
        }

        void Square_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseLeftDown && e.LeftButton == MouseButtonState.Pressed)
            {
                Rectangle rectangle = sender as Rectangle;
                Point point = e.GetPosition(controller.Parent);
                double moveX = point.X - startPoint.X;
                double moveY = point.Y - startPoint.Y;
                // The offset is taken from the press snapshot rather than added per event, so
                // errors do not build up; e.g. start (10,10), pointer at (25,40) and old margin
                // (100,50) give margin (115,80).
                rectangle.Margin = new Thickness(oldSquareModel.Left + moveX, oldSquareModel.Top + moveY, 0, 0);

            }
        }
    }
}
