/*
 * Snapshot of one ellipse for undo and redo: margin offsets, width, height, rotation angle, stroke
 * colour as text, stroke thickness and Z-index. Every setter stores its value and raises
 * PropertyChanged through Prism's NotificationObject. EllipseHandler fills one on each press and
 * copies it with TinyMapper on release. EllipseStateChangeCmd writes either snapshot back onto the
 * ellipse.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Whiteboard.MyEllipse
{
    public class EllipseModel : NotificationObject
    {
        #region 属性

        /// <summary>
        /// 辅助层距离图形区域最左侧的偏移量
        /// </summary>
        private double left;
        /// <summary>
        /// Holds Margin.Left, the left edge of the ellipse's layout box before any rotation.
        /// </summary>
        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                RaisePropertyChanged(() => Left);
            }
        }

        /// <summary>
        /// 辅助层距离图形区域最上侧的偏移量
        /// </summary>
        private double top;
        /// <summary>
        /// Holds Margin.Top, the top edge of the ellipse's layout box before any rotation.
        /// </summary>
        public double Top
        {
            get { return top; }
            set
            {
                top = value;
                RaisePropertyChanged(() => Top);
            }
        }

        /// <summary>
        /// 节点宽度
        /// </summary>
        private double width;

        /// <summary>
        /// Also the base for wheel scaling, whose step is a fraction of this stored width.
        /// </summary>
        public double Width
        {
            get { return width; }
            set { width = value; RaisePropertyChanged(() => Width); }
        }

        /// <summary>
        /// 节点高度
        /// </summary>
        private double height;
        public double Height
        {
            get { return height; }
            set { height = value; RaisePropertyChanged(() => Height); }
        }
        /// <summary>
        /// 旋转角度
        /// </summary>
        private double angle;
        /// <summary>
        /// In degrees, as Matrix.RotateAt reads it when the state-change command rebuilds the
        /// rotation.
        /// </summary>
        public double Angle
        {
            get { return angle; }
            set { angle = value; RaisePropertyChanged(() => Angle); }
        }
        private string strokeColor;
        /// <summary>
        /// 图形颜色
        /// </summary>
        public string StrokeColor
        {
            // Held as #AARRGGBB text, which ColorConverter parses when a command restores the
            // stroke.
            get { return strokeColor; }
            set { strokeColor = value; RaisePropertyChanged(() => StrokeColor); }
        }
        /// <summary>
        /// 图形粗细
        /// </summary>
        private double strokeThickness;
        public double StrokeThickness
        {
            get { return strokeThickness; }
            set { strokeThickness = value; RaisePropertyChanged(() => StrokeThickness); }
        }
        /// <summary>
        /// 图形z轴值
        /// </summary>
        private int zIndex;
        /// <summary>
        /// Stacking position read on press and restored by Undo and Redo.
        /// </summary>
        public int ZIndex
        {
            get { return zIndex; }
            set { zIndex = value; RaisePropertyChanged(() => ZIndex); }
        }

        #endregion 属性

        /// <summary>
        /// Starts with every value at its default: zero for the numbers and null for the colour.
        /// </summary>
        public EllipseModel() { }
    }
}
