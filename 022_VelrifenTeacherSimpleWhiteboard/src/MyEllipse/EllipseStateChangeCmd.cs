/*
 * Undoable step between two EllipseModel snapshots of one ellipse. Undo applies the old snapshot
 * and Redo the new one. Each writes stroke colour and thickness, a transparent fill, width,
 * height, margin, a rotation and the Z-index. The rotation is rebuilt from scratch as a turn about
 * the snapshot's centre, replacing the ellipse's whole RenderTransform. The snapshots are held by
 * reference, so later changes to them change what is applied.
 */
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyEllipse
{
    /// <summary>
    /// 椭圆属性改变波动
    /// </summary>
    public class EllipseStateChangeCmd : CommandItem
    {
        Ellipse currentEllipse;
        EllipseModel oldEllipseModel;
        EllipseModel newEllipseModel;

        public EllipseStateChangeCmd(Ellipse ellipse, EllipseModel oldState, EllipseModel newState)
        {
            currentEllipse = ellipse;
            oldEllipseModel = oldState;
            newEllipseModel = newState;
        }
        /// <summary>
        /// 撤销椭圆改变
        /// </summary>
        public override void Undo()
        {
            // StrokeColor must be text ColorConverter can parse, such as the #AARRGGBB form
            // EllipseHandler writes; other text makes the conversion throw.
            currentEllipse.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(oldEllipseModel.StrokeColor));
            currentEllipse.StrokeThickness = oldEllipseModel.StrokeThickness;
            // The fill is reset to transparent on every apply, so the ellipse stays an outline
            // only.
            currentEllipse.Fill = new SolidColorBrush(Colors.Transparent);
            currentEllipse.Width = oldEllipseModel.Width;
            currentEllipse.Height = oldEllipseModel.Height;
            currentEllipse.Margin = new Thickness(oldEllipseModel.Left, oldEllipseModel.Top, 0, 0);

            // A new Matrix starts as identity, so the result holds only the stored rotation.
            Matrix matrix = new Matrix();
            // Example: Angle 30, Width 200 and Height 100 rotate 30 degrees about (100, 50), the
            // centre of the box in the ellipse's own coordinates.
            matrix.RotateAt(oldEllipseModel.Angle, oldEllipseModel.Width / 2, oldEllipseModel.Height / 2);

            // Assigning a new transform replaces any earlier one rather than adding to it.
            currentEllipse.RenderTransform = new MatrixTransform(matrix);

            Panel.SetZIndex(currentEllipse, oldEllipseModel.ZIndex);
        }
        /// <summary>
        /// 重做椭圆改变
        /// </summary>
        public override void Redo()
        {
            currentEllipse.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(newEllipseModel.StrokeColor));
            currentEllipse.StrokeThickness = newEllipseModel.StrokeThickness;
            currentEllipse.Fill = new SolidColorBrush(Colors.Transparent);
            currentEllipse.Width = newEllipseModel.Width;
            currentEllipse.Height = newEllipseModel.Height;

            Matrix matrix = new Matrix();
            // The centre comes from the new snapshot's size, matching the width and height just
            // applied.
            matrix.RotateAt(newEllipseModel.Angle, newEllipseModel.Width / 2, newEllipseModel.Height / 2);

            currentEllipse.RenderTransform = new MatrixTransform(matrix);
            currentEllipse.Margin = new Thickness(newEllipseModel.Left, newEllipseModel.Top, 0, 0);
            // The stacking position is restored last, as in Undo.
            Panel.SetZIndex(currentEllipse, newEllipseModel.ZIndex);
        }
    }
}
