/*
 * Undoable command that sets a rectangle to one of two SquareModel snapshots: Undo applies the old
 * state and Redo the new one. Each direction rewrites stroke, thickness, fill, size, margin,
 * rotation and z-index from the snapshot, so the result does not depend on what the rectangle held
 * before.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MySquare
{
    public class SquareStateChangeCmd : CommandItem
    {
        Rectangle currentRectangle;
        SquareModel oldSquareModel;
        SquareModel newSquareModel;
        public SquareStateChangeCmd(Rectangle rectangle, SquareModel oldState, SquareModel newState)
        {
            currentRectangle = rectangle;
            oldSquareModel = oldState;
            newSquareModel = newState;
        }
        public override void Undo()
        {
            // ConvertFromString throws if StrokeColor is not parseable color text, and then
            // nothing is applied.
            currentRectangle.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(oldSquareModel.StrokeColor));
            currentRectangle.StrokeThickness = oldSquareModel.StrokeThickness;
            // Fill is not part of the snapshot; both directions always set it to transparent.
            currentRectangle.Fill = new SolidColorBrush(Colors.Transparent);
            currentRectangle.Width = oldSquareModel.SideLength;
            currentRectangle.Height = oldSquareModel.SideLength;
            currentRectangle.Margin = new Thickness(oldSquareModel.Left, oldSquareModel.Top, 0, 0);
            Matrix matrix = new Matrix();
            // The rotation is rebuilt about the square's centre and replaces any existing render
            // transform; e.g. SideLength 100 and Angle 30 rotate 30 degrees around (50,50).
            matrix.RotateAt(oldSquareModel.Angle, oldSquareModel.SideLength / 2, oldSquareModel.SideLength / 2);
            currentRectangle.RenderTransform = new MatrixTransform(matrix);
            Panel.SetZIndex(currentRectangle, oldSquareModel.ZIndex);
        }

        public override void Redo()
        {
            currentRectangle.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString(newSquareModel.StrokeColor));
            currentRectangle.StrokeThickness = newSquareModel.StrokeThickness;
            currentRectangle.Fill = new SolidColorBrush(Colors.Transparent);
            currentRectangle.Width = newSquareModel.SideLength;
            currentRectangle.Height = newSquareModel.SideLength;
            Matrix matrix = new Matrix();
            matrix.RotateAt(newSquareModel.Angle, newSquareModel.SideLength / 2, newSquareModel.SideLength / 2);
            currentRectangle.RenderTransform = new MatrixTransform(matrix);
            currentRectangle.Margin = new Thickness(newSquareModel.Left, newSquareModel.Top, 0, 0);
            Panel.SetZIndex(currentRectangle, newSquareModel.ZIndex);
        }
    }
}
