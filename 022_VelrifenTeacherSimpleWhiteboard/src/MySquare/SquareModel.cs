/*
 * Change-notifying snapshot of one square's placement and look, used as the before and after
 * states of SquareStateChangeCmd.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Whiteboard.MySquare
{
    public class SquareModel : NotificationObject
    {
        private int zIndex;
        /// <summary>
        /// Each setter stores the value and then raises PropertyChanged for its own property
        /// through Prism's NotificationObject.
        /// </summary>
        public int ZIndex
        {
            get { return zIndex; }
            set { zIndex = value; RaisePropertyChanged(() => ZIndex); }
        }

        private double left;
        public double Left
        {
            get { return left; }
            set { left = value; RaisePropertyChanged(() => Left); }
        }

        private double top;
        public double Top
        {
            get { return top; }
            set { top = value; RaisePropertyChanged(() => Top); }
        }

        /// <summary>
        /// One length serves as both width and height; restoring a state sets the rectangle's Width
        /// and Height to it.
        /// </summary>
        private double sideLength;
        public double SideLength
        {
            get { return sideLength; }
            set { sideLength = value; RaisePropertyChanged(() => SideLength); }
        }

        /// <summary>
        /// Color text in a form ColorConverter accepts, such as the #AARRGGBB string written by
        /// SquareHandler.
        /// </summary>
        private string strokeColor;
        public string StrokeColor
        {
            get { return strokeColor; }
            set { strokeColor = value; RaisePropertyChanged(() => StrokeColor); }
        }

        private double strokeThickness;
        public double StrokeThickness
        {
            get { return strokeThickness; }
            set { strokeThickness = value; RaisePropertyChanged(() => StrokeThickness); }
        }

        private double angle;
        /// <summary>
        /// Rotation in degrees, applied about the square's centre when a state is restored.
        /// </summary>
        public double Angle
        {
            get { return angle; }
            set { angle = value; RaisePropertyChanged(() => Angle); }
        }
    }
}
