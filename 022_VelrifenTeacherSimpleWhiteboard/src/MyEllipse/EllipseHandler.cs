/*
 * Gives a drawn ellipse selection, mouse dragging, wheel resizing and touch dragging. A left press
 * snapshots rotation angle, stroke, margin, size and Z-index into oldEllipseModel. It then
 * replaces the ellipse's adorners with a fresh outside adorner and EllipseAdorner, reports the
 * selection, captures the mouse and hides the action bar. Mouse moves while pressed, and touch
 * deltas while not pressed, set the margin to the snapshot position plus the total travel since
 * the gesture began. Release enqueues a state-change command if the pointer moved, then releases
 * capture and shows the bar. The wheel scales the ellipse about the snapshot's centre and does
 * nothing until a press has taken a snapshot.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Nelibur.ObjectMapper;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;
using System.Windows.Ink;

namespace Velrifen.TeacherSimple.Whiteboard.MyEllipse
{

    public class EllipseHandler
    {
        #region 成员

        private System.Windows.Shapes.Ellipse currentEllipse;
        private EllipseController controller;
        /// <summary>
        /// True between mouse press and release; it gates mouse moves and stops touch deltas from
        /// also moving the shape during a mouse drag.
        /// </summary>
        private bool isMouseLeftDown;
        private Point startPoint;
        /// <summary>
        /// Snapshot from the last press; null until the first press, which is why the wheel, touch
        /// and move handlers check it.
        /// </summary>
        private EllipseModel oldEllipseModel;//椭圆状态
        private EllipseOutsideAdorner outsideAdorner;//辅助层依附层

        #endregion

        #region 构造函数
        public EllipseHandler(
          EllipseController ellipseController,
          Ellipse ellipse)
        {
            controller = ellipseController;
            currentEllipse = ellipse;
            ellipse.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Ellipse_PreviewMouseLeftButtonDown);
            ellipse.PreviewMouseMove += new MouseEventHandler(Ellipse_PreviewMouseMove);
            ellipse.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Ellipse_PreviewMouseLeftButtonUp);
            ellipse.PreviewMouseWheel += new MouseWheelEventHandler(Ellipse_PreviewMouseWheel);
            ellipse.ManipulationStarting += new EventHandler<ManipulationStartingEventArgs>(Ellipse_ManipulationStarting);
            ellipse.ManipulationDelta += new EventHandler<ManipulationDeltaEventArgs>(Ellipse_ManipulationDelta);
            ellipse.ManipulationCompleted += new EventHandler<ManipulationCompletedEventArgs>(Ellipse_ManipulationCompleted);
        }
        #endregion

        //鼠标滚轮事件，用来实现放大和缩小
        private void Ellipse_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Standard wheels report Delta 120 per notch, so one notch up gives scale 0.12 and one
            // notch down gives -0.12.
            double scale = e.Delta * 0.001;
            Ellipse ellipses = sender as System.Windows.Shapes.Ellipse;

            var angle = MatrixHelper.GetAngle(ellipses);
            if (scale != 0 && oldEllipseModel != null)
            {

                // Growth is a fraction of the snapshot size, not the current size, so each notch
                // adds the same amount: with a snapshot width of 200, each notch up adds 24.
                var width = ellipses.Width + oldEllipseModel.Width * scale;
                var height = ellipses.Height + oldEllipseModel.Height * scale;

                // Sizes below zero end the step; the width test comes first, so a shrink that
                // makes only the height negative still applies the new width.
                if (width < 0) return;
                ellipses.Width = width;

                if (height < 0) return;
                ellipses.Height = height;

                // Example: snapshot Left 100 and Width 200 with a new width of 224 give Left 88,
                // keeping the centre at x 200; Top is treated the same way.
                ellipses.Margin = new Thickness(oldEllipseModel.Left - (ellipses.Width - oldEllipseModel.Width) / 2,
                oldEllipseModel.Top - (ellipses.Height - oldEllipseModel.Height) / 2, 0, 0);
            }
        }

        //手势结束事件
        private void Ellipse_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {

        }

        //手势移动事件，实现拖动功能
        private void Ellipse_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            Ellipse item = sender as System.Windows.Shapes.Ellipse;

            // The cumulative value is the total travel since the manipulation began, so it is
            // added to the snapshot position rather than to the current margin.
            ManipulationDelta manipulationDelta = e.CumulativeManipulation;

            double moveX = manipulationDelta.Translation.X;
            double moveY = manipulationDelta.Translation.Y;

            // Skipped during a mouse drag, so only one of the two paths sets the margin.
            if (!isMouseLeftDown)
            {
                if (oldEllipseModel != null)
                    item.Margin = new Thickness(oldEllipseModel.Left + moveX, oldEllipseModel.Top + moveY, 0, 0);
            }
        }

        private void Ellipse_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {

        }

        private void Ellipse_PreviewMouseLeftButtonUp(object sender,
          MouseButtonEventArgs e)
        {
            if (isMouseLeftDown)
            {
                Ellipse ell = sender as System.Windows.Shapes.Ellipse;
                //先进行状态变更判断，然后再进行命令添加。用来实现撤销功能 
                if (e.GetPosition(controller.Parent as IInputElement) != startPoint)
                {
                    EllipseModel newEllipseModel = new EllipseModel();
                    // The copy keeps width, height, angle, stroke and Z-index from the snapshot;
                    // only the position is replaced by the current margin.
                    TinyMapper.Map(oldEllipseModel, newEllipseModel);
                    newEllipseModel.Left = ell.Margin.Left;
                    newEllipseModel.Top = ell.Margin.Top;
                    EllipseStateChangeCmd cmd =
                        new EllipseStateChangeCmd(ell, oldEllipseModel, newEllipseModel);
                    controller.CommandMgr.Enqueue(cmd);

                }
                ell.ReleaseMouseCapture();
                isMouseLeftDown = false;

                // The action bar reappears after every press and release, whether or not a move
                // was recorded.
                outsideAdorner.ShowBar();

                e.Handled = true;
            }
        }

        private void Ellipse_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseLeftDown && e.LeftButton == MouseButtonState.Pressed)
            {
                Ellipse element = sender as System.Windows.Shapes.Ellipse;

                Point movePoint = e.GetPosition(controller.Parent as IInputElement);

                //变更椭圆位置信息
                double left = movePoint.X - startPoint.X;
                double top = movePoint.Y - startPoint.Y;

                // Example: snapshot Left 40 and pointer travel of 25 to the right give Left 65.
                if (oldEllipseModel != null)
                    element.Margin = new Thickness(oldEllipseModel.Left + left, oldEllipseModel.Top + top, 0, 0);
            }
        }

        private void Ellipse_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMouseLeftDown = true;
            //处理辅助点，用来显示图形周围的辅助点
            Ellipse ell = sender as System.Windows.Shapes.Ellipse;

            // Taken in the controller's Parent coordinates, the same coordinates the move and
            // release handlers use.
            startPoint = e.GetPosition(controller.Parent as IInputElement);

            oldEllipseModel = new EllipseModel();

            // The angle is read from the ellipse's current transform so the state-change command
            // can rebuild the rotation.
            var angle = MatrixHelper.GetAngle(ell);
            oldEllipseModel.Angle = angle;
            var oldEllipseStrokeColor = (Color)ColorConverter.ConvertFromString(ell.Stroke.ToString());
            // The colour is re-formatted as #AARRGGBB text; for example, opaque blue gives
            // "#FF0000FF".
            oldEllipseModel.StrokeColor = String.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", oldEllipseStrokeColor.A, oldEllipseStrokeColor.R, oldEllipseStrokeColor.G, oldEllipseStrokeColor.B);
            oldEllipseModel.StrokeThickness = ell.StrokeThickness;
            oldEllipseModel.Left = ell.Margin.Left;
            oldEllipseModel.Top = ell.Margin.Top;
            oldEllipseModel.Width = ell.Width;
            oldEllipseModel.Height = ell.Height;
            // Canvas.GetZIndex reads the same attached property Panel.SetZIndex writes.
            oldEllipseModel.ZIndex = Canvas.GetZIndex(ell);

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(ell);

            //若已经有辅助层，移除该辅助层在创建新的辅助层
            Adorner[] adors = layer.GetAdorners(ell);
            // Existing adorners are removed first, so repeated presses leave exactly one outside
            // adorner and one EllipseAdorner.
            if (adors != null && adors.Length != 0)
            {
                foreach (var el in adors)
                {
                    layer.Remove(el);
                }
            }

            outsideAdorner = new EllipseOutsideAdorner(ell, controller);
            layer.Add(outsideAdorner);

            EllipseAdorner adorner = new EllipseAdorner(controller, ell, outsideAdorner);
            layer.Add(adorner);
            controller.OnShapeSelected(ell);

            // Capture keeps move and release events on this ellipse while the pointer is dragged
            // away.
            ell.CaptureMouse();
            e.Handled = true;

            // The bar is hidden for the duration of the drag and reopened on release.
            outsideAdorner.HideBar();
        }

        
    }
}
