using System;
using System.Windows;

namespace Velrifen.TeacherSimple.Whiteboard.MyUtility
{
    public class MatrixHelper
    {
        /// <summary>
        /// The rotation of the element's RenderTransform in degrees, in (-180, 180]; 0 when it has
        /// none.
        /// </summary>
        public static double GetAngle(FrameworkElement fe)
        {
            var matrix = fe.RenderTransform.Value;
            return Math.Atan2(matrix.M12, matrix.M11) * 180 / Math.PI;
        }
    }
}
