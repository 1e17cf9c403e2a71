/*
 * Snapshot of one circle's state for undo and redo: margin offsets, diameter, stroke colour as
 * text, stroke thickness and Z-index. Each setter stores its value and raises PropertyChanged
 * through Prism's NotificationObject. CycleHandler fills one on each press and copies it on
 * release. CycleStateChangeCmd writes a snapshot back onto the ellipse.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Whiteboard.MyCycle
{
    public class CycleModel : NotificationObject
    {
        #region Properties

        /// <summary>
        /// 椭圆Z轴值
        /// </summary>
        private int zIndex;
        public int ZIndex
        {
            get { return zIndex; }
            set { zIndex = value; RaisePropertyChanged(()=>ZIndex); }
        }

        /// <summary>
        /// 辅助层距离图形区域最左侧的偏移量
        /// </summary>
        private double left;
        /// <summary>
        /// Holds the ellipse's Margin.Left, the left edge of its bounding square rather than its
        /// centre.
        /// </summary>
        public double Left
        {
            get
            {
                return left;
            }

            set
            {
                left = value;
                RaisePropertyChanged(() => Left);
            }
        }

        /// <summary>
        /// 辅助层距离图Top的偏移量
        /// </summary>
        private double top;
        /// <summary>
        /// Holds the ellipse's Margin.Top, the top edge of its bounding square.
        /// </summary>
        public double Top
        {
            get
            {
                return top;
            }

            set
            {
                top = value;
                RaisePropertyChanged(() => Top);
            }
        }

        /// <summary>
        /// 直径
        /// </summary>
        private double diameter;

        /// <summary>
        /// One value sets both Width and Height when applied, so the restored shape is always
        /// round.
        /// </summary>
        public double Diameter
        {
            get { return diameter; }
            set { diameter = value; RaisePropertyChanged(() => Diameter); }
        }

        /// <summary>
        /// 椭圆颜色
        /// </summary>
        private string strokeColor;
        /// <summary>
        /// Held as #AARRGGBB text, which ColorConverter parses back when a command restores the
        /// stroke.
        /// </summary>
        public string StrokeColor
        {
            get
            {
                return strokeColor;
            }
            set { strokeColor = value; RaisePropertyChanged(() => StrokeColor); }
        }

        /// <summary>
        /// 椭圆粗细
        /// </summary>
        private double strokeThickness;
        public double StrokeThickness
        {
            get { return strokeThickness; }
            set { strokeThickness = value; RaisePropertyChanged(() => StrokeThickness); }
        }

        #endregion
    }
}
