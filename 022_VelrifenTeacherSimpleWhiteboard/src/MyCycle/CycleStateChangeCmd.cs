/*
 * Undoable step between two CycleModel snapshots of one circle. Undo applies the old snapshot and
 * Redo the new one. Each rewrites stroke colour and thickness, a transparent fill, the margin,
 * equal width and height from the diameter, and the Z-index. Because every stored property is
 * written, the same command undoes moves and style changes alike. The snapshots are held by
 * reference, so changes to them after construction change what is applied.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;
using System.Windows;

namespace Velrifen.TeacherSimple.Whiteboard.MyCycle
{
    /// <summary>
    /// 椭圆属性改变波动
    /// </summary>
    public class CycleStateChangeCmd : CommandItem
    {
        Ellipse currentEllipse;
        CycleModel oldCycleModel;
        CycleModel newCycleModel;

        public CycleStateChangeCmd(Ellipse ellipse, CycleModel oldState, CycleModel newState)
        {
            currentEllipse = ellipse;
            oldCycleModel = oldState;
            newCycleModel = newState;
        }
        /// <summary>
        /// 撤销椭圆改变
        /// </summary>
        public override void Undo()
        {
            // StrokeColor must be text ColorConverter can parse, such as the #AARRGGBB string
            // CycleHandler produces; other text makes the conversion throw.
            currentEllipse.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(oldCycleModel.StrokeColor));
            currentEllipse.StrokeThickness = oldCycleModel.StrokeThickness;
            // The fill is reset to transparent on every apply, so circles stay outlines only.
            currentEllipse.Fill = new SolidColorBrush(Colors.Transparent);
            currentEllipse.Margin = new Thickness(oldCycleModel.Left, oldCycleModel.Top, 0, 0);
            currentEllipse.Width = oldCycleModel.Diameter;
            currentEllipse.Height = oldCycleModel.Diameter;
            // The stored stacking position is restored last, after the geometry.
            Panel.SetZIndex(currentEllipse, oldCycleModel.ZIndex);
        }
        /// <summary>
        /// 重做椭圆改变
        /// </summary>
        public override void Redo()
        {
            currentEllipse.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(newCycleModel.StrokeColor));
            currentEllipse.StrokeThickness = newCycleModel.StrokeThickness;
            currentEllipse.Fill = new SolidColorBrush(Colors.Transparent);
            currentEllipse.Margin = new Thickness(newCycleModel.Left, newCycleModel.Top, 0, 0);
            currentEllipse.Width = newCycleModel.Diameter;
            currentEllipse.Height = newCycleModel.Diameter;
            Panel.SetZIndex(currentEllipse, newCycleModel.ZIndex);
        }


    }
}
