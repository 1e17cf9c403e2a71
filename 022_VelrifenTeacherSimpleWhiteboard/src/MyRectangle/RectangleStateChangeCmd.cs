using System.Windows;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyRectangle
{
    /// <summary>
    /// A rectangle moved: Undo puts it back at the old position, Redo at the new.
    /// </summary>
    public class RectangleStateChangeCmd : CommandItem
    {
        Rectangle currentRectangle;
        Thickness oldMargin;
        Thickness newMargin;

        public RectangleStateChangeCmd(Rectangle rectangle, Thickness oldState, Thickness newState)
        {
            currentRectangle = rectangle;
            oldMargin = oldState;
            newMargin = newState;
        }

        public override void Undo()
        {
            currentRectangle.Margin = oldMargin;
        }

        public override void Redo()
        {
            currentRectangle.Margin = newMargin;
        }
    }
}
