using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyCycle
{
    /// <summary>
    /// The selection frame of a circle; its action bar is the outside adorner.
    /// </summary>
    public class CycleAdorner : SelectionFrameAdorner
    {
        public CycleAdorner(CycleController cycleController, Ellipse ellipse, CycleOutsideAdorner outsideAdorner)
            : base(ellipse)
        {
        }
    }
}
