using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyEllipse
{
    /// <summary>
    /// The selection frame of an ellipse; its action bar is the outside adorner.
    /// </summary>
    public class EllipseAdorner : SelectionFrameAdorner
    {
        public EllipseAdorner(EllipseController ellipseController, Ellipse ellipse, EllipseOutsideAdorner outsideAdorner)
            : base(ellipse)
        {
        }
    }
}
