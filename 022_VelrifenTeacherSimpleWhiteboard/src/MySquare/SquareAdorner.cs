using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MySquare
{
    /// <summary>
    /// The selection frame of a square (or rectangle); its action bar is the outside adorner.
    /// </summary>
    public class SquareAdorner : SelectionFrameAdorner
    {
        public SquareAdorner(SquareController squareController, Rectangle rectangle, SquareOutsideAdorner outsideAdorner)
            : base(rectangle)
        {
        }
    }
}
