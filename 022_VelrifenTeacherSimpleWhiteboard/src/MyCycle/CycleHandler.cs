/*
 * Gives a drawn circle selection and dragging through its preview mouse events. A left press
 * replaces any adorners on the circle with a fresh outside adorner and CycleAdorner, reports the
 * selection to the controller, snapshots geometry, stroke and Z-index into oldCycleModel, captures
 * the mouse and hides the action bar. While the button is held, moves set the margin to the
 * snapshot position plus the pointer's travel in parent coordinates. On release, if the pointer
 * ended away from where it started, a state-change command is enqueued from the snapshot to a copy
 * with the new position. Capture is then released and the bar shown again. isMouseLeftDown ties
 * the three handlers together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyCycle;
using Nelibur.ObjectMapper;

namespace Velrifen.TeacherSimple.Whiteboard.MyCycle
{
    public class CycleHandler
    {
        private Ellipse currentEllipse;
        private CycleController controller;
        /// <summary>
        /// True only between this handler's press and release; move and release ignore events when
        /// it is false.
        /// </summary>
        private bool isMouseLeftDown;
        /// <summary>
        /// Press position in the controller's Parent coordinates; moves and the release test
        /// measure in the same coordinates.
        /// </summary>
        private Point startPoint;
        /// <summary>
        /// Retaken on every press; it is both the undo state and the origin that drag offsets are
        /// added to.
        /// </summary>
        private CycleModel oldCycleModel;//椭圆状态
        private CycleOutsideAdorner outsideAdorner;//辅助层依附层

        public CycleHandler(CycleController cycleController, Ellipse cycle)
        {
            controller = cycleController;
            currentEllipse = cycle;

            cycle.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Cycle_PreviewMouseLeftButtonDown);
            cycle.PreviewMouseMove += new MouseEventHandler(Cycle_PreviewMouseMove);
            cycle.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Cycle_PreviewMouseLeftButtonUp);
        }

        private void Cycle_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseLeftDown = true;

            //处理辅助点，用来显示图形周围的辅助点
            var ell = sender as Ellipse;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(ell);
            //若已经有辅助层，移除该辅助层在创建新的辅助层
            var adors = layer.GetAdorners(ell);
            // Existing adorners are removed first, so repeated presses do not stack a second set.
            if (adors != null && adors.Length != 0)
            {
                foreach (var el in adors)
                {
                    layer.Remove(el);
                }
            }
            outsideAdorner = new CycleOutsideAdorner(ell, controller);
            layer.Add(outsideAdorner);
            CycleAdorner adorner = new CycleAdorner(controller, ell, outsideAdorner);
            layer.Add(adorner);
            controller.OnShapeSelected(ell);

            startPoint = e.GetPosition(controller.Parent as IInputElement);
            oldCycleModel = new CycleModel();
            oldCycleModel.Left = ell.Margin.Left;
            oldCycleModel.Top = ell.Margin.Top;
            oldCycleModel.Diameter = ell.Width;
            // The stroke's string form is parsed back to a Color and re-formatted as #AARRGGBB;
            // for example, opaque red gives "#FFFF0000".
            var color = (Color)ColorConverter.ConvertFromString(ell.Stroke.ToString());
            oldCycleModel.StrokeColor = String.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
            oldCycleModel.StrokeThickness = ell.StrokeThickness;
            // Canvas.GetZIndex reads the same attached property that Panel.SetZIndex writes, since
            // Canvas inherits it from Panel.
            oldCycleModel.ZIndex = Canvas.GetZIndex(ell);

            // Capture keeps move and release events on this ellipse during the drag.
            ell.CaptureMouse();
            e.Handled = true;

            // The bar stays hidden for the drag and is shown again on release.
            outsideAdorner.HideBar();
        }


        private void Cycle_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isMouseLeftDown)
            {
                // The points are compared exactly, so any movement records a command and a press
                // and release at the same spot records none.
                if (e.GetPosition(controller.Parent as IInputElement) != startPoint)
                {
                    CycleModel newCycleModel = new CycleModel();
                    // Copying the snapshot carries diameter, stroke and Z-index over unchanged;
                    // only Left and Top are then replaced.
                    TinyMapper.Map(oldCycleModel, newCycleModel);
                    newCycleModel.Left = currentEllipse.Margin.Left;
                    newCycleModel.Top = currentEllipse.Margin.Top;
                    CycleStateChangeCmd cmd =
                        new CycleStateChangeCmd(currentEllipse, oldCycleModel, newCycleModel);
                    controller.CommandMgr.Enqueue(cmd);
                }
                var ell = sender as Ellipse;
                ell.ReleaseMouseCapture();
                isMouseLeftDown = false;

                // The bar is shown again whether or not a move was recorded.
                outsideAdorner.ShowBar();

                e.Handled = true;
            }
        }

        private void Cycle_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseLeftDown && e.LeftButton == MouseButtonState.Pressed)
            {
                Ellipse element = sender as Ellipse;

                Point movePoint = e.GetPosition(controller.Parent as IInputElement);

                //变更椭圆位置信息
                double left = movePoint.X - startPoint.X;
                double top = movePoint.Y - startPoint.Y;
                // Example: snapshot Left 50, press at x 200 and pointer at x 230 give Left 80;
                // offsets are taken from the press, not the previous move, so no error builds up.
                element.Margin = new Thickness(oldCycleModel.Left + left, oldCycleModel.Top + top, 0, 0);
            }
        }

    }
}
