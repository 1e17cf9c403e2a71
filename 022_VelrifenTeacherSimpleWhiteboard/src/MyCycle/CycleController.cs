/*
 * Draws circles on the board while the circle tool is selected. A left press creates a 1x1 ellipse
 * at the pointer and captures the mouse. Each move resizes it so the press point stays at the
 * centre and the pointer lies on the edge. Release records an undoable add command and ends the
 * drawing. Each new ellipse gets a CycleHandler in its Tag, which handles later selection and
 * dragging. currentEllipse is the state the three mouse handlers share; it is non-null only
 * between press and release.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyCycle
{
    public class CycleController : BaseController
    {
        #region 成员

        /// <summary>
        /// The circle being drawn; set on press and cleared on release, so moves with no drawing in
        /// progress change nothing.
        /// </summary>
        private Ellipse currentEllipse;
        /// <summary>
        /// Press position, kept as the circle's centre for every resize during the drag.
        /// </summary>
        private Point startPoint;

        #endregion
        public CycleController(DrawingboardContext drawingContext, FrameworkElement frameworkElement,
            UIElementCollection uiElementCollection, CommandStack commandManager)
            : base(drawingContext, frameworkElement, uiElementCollection, commandManager)
        {

        }

        /// <summary>
        /// Builds the undoable remove command for a circle; fe is expected to be an Ellipse, as the
        /// cast uses as.
        /// </summary>
        public override CommandItem GetRemoveCmd(FrameworkElement fe, int zIndex)
        {
            return new CycleAddOrRemoveCmd(fe as Ellipse, this, false, zIndex);
        }

        #region 事件处理
        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        public override void OnMouseLeftButtonDown(Point pt, MouseButtonEventArgs e)
        {
            //选中椭圆工具栏按钮后，点击按钮
            if (BoardOperateTypes.Circle == context.BoardOperate)
            {
                startPoint = pt;
                currentEllipse = new Ellipse();
                currentEllipse.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(context.CurrentShapeColor));
                currentEllipse.StrokeThickness = context.CurrentShapeSize;
                currentEllipse.Fill = new SolidColorBrush(Colors.Transparent);
                // Position is held in the margin's left and top offsets, the top-left of the
                // bounding square.
                currentEllipse.Margin = new Thickness(startPoint.X, startPoint.Y, 0, 0);
                // The circle starts at 1x1 so it is visible from the press until the first move
                // sizes it.
                currentEllipse.Width = 1;
                currentEllipse.Height = 1;

                CycleHandler handle = new CycleHandler(this, currentEllipse);
                // Storing the handler in Tag keeps a reference to it from the ellipse it serves.
                currentEllipse.Tag = handle;

                Children.Add(currentEllipse);
                // The new circle is placed on top: its Z-index equals its index as the last child.
                Panel.SetZIndex(currentEllipse, Children.Count - 1);
                // Capture keeps mouse input on the ellipse while the pointer is dragged outside
                // it.
                currentEllipse.CaptureMouse();

                e.Handled = true;
            }

        }

        public override void OnMouseMove(Point pt, MouseEventArgs e)
        {
            if (BoardOperateTypes.Circle == context.BoardOperate)
            {
                if (currentEllipse != null)
                {

                    //当前坐标和鼠标按下的坐标相减  开方  
                    double r = Math.Sqrt((pt.X - startPoint.X) * (pt.X - startPoint.X) + (pt.Y - startPoint.Y) * (pt.Y - startPoint.Y));
                    // Example: press at (100,100) and pointer at (130,140) give r = 50, so left
                    // 50, top 50 and a 100 by 100 square centred on the press point.
                    double left = startPoint.X - r;
                    double top = startPoint.Y - r;
                    currentEllipse.Margin = new Thickness(left, top, 0, 0);
                    currentEllipse.Width = r * 2;
                    currentEllipse.Height = r * 2;
                    e.Handled = true;
                }
            }
        }

        public override void OnMouseLeftButtonUp(Point pt, MouseButtonEventArgs e)
        {
            if (BoardOperateTypes.Circle == context.BoardOperate)
            {
                if (currentEllipse != null)
                {
                    // Recomputed as the last child index; this matches the value set on press as
                    // long as the child count has not changed since.
                    int zIndex = Children.Count - 1;
                    CycleAddOrRemoveCmd cmd = new CycleAddOrRemoveCmd(currentEllipse, this, true, zIndex);
                    CommandMgr.Enqueue(cmd);

                    // The add is recorded on the command stack, then applied here through OnAdded.
                    this.OnAdded(currentEllipse, zIndex);

                    currentEllipse.ReleaseMouseCapture();
                    // Clearing ends the drawing, so later moves no longer resize this ellipse.
                    currentEllipse = null;
                }
                // Marked handled even when no circle is in progress, so a release under the circle
                // tool goes no further.
                e.Handled = true;
            }
        }

        #endregion
    }
}
