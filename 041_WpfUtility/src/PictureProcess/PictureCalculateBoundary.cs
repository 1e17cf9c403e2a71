/*
 * Works out where the edges of a scaled and rotated Image lie relative to its viewer, and decides
 * whether a zoom or pan step is allowed. The angle argument counts quarter turns from 0 to 3, and
 * the scale is read back from the render matrix. CalculateImageOffset stores four edge offsets in
 * properties that ValidateOffsetX and ValidateOffsetY read, so it has to run with the current
 * matrix before those checks. Positions and sizes are divided by dpiScale.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfUtility.PictureProcess
{
    /// <summary>
    /// 图片边界计算
    /// </summary>
    public class PictureCalculateBoundary
    {
        /// <summary>
        /// Left and Top are the gaps from the viewer's left and top edges to the image's; at or
        /// below 0, the image edge is at or beyond the viewer edge. Right and Bottom are positive
        /// while the image extends past the viewer's right or bottom edge.
        /// </summary>
        public double TopLineOffset { get; set; }

        public double BottomLineOffset { get; set; }

        public double LeftLineOffset { get; set; }

        public double RightLineOffset { get; set; }

        Image Image { get; set; }

        FrameworkElement ScrollViewer { get; set; }

        /// <summary>
        /// 解决显示器缩放比率大于100%时计算查看器宽度会小于实际宽度
        /// </summary>
        public double dpiScale = 1;

        public PictureCalculateBoundary(Image image, FrameworkElement scrollViewer)
        {
            this.Image = image;
            this.ScrollViewer = scrollViewer;
        }

        /// <summary>
        /// 根据目前矩阵计算图片边界
        /// </summary>
        public void CalculateImageOffset(System.Windows.Media.Matrix matrix, int angle)
        {
            Point imageLeftTopPoint = GetImageLeftTopPoint(matrix, ScrollViewer, angle);
            // The corner and viewer terms are divided by dpiScale; the image size term is already
            // divided inside GetCurrentStateImage*.
            TopLineOffset = imageLeftTopPoint.Y / dpiScale;
            BottomLineOffset = imageLeftTopPoint.Y / dpiScale + GetCurrentStateImageHeight(matrix, angle) - ScrollViewer.ActualHeight / dpiScale;
            LeftLineOffset = imageLeftTopPoint.X / dpiScale;
            // Example with dpiScale 1: a left corner at -50, a displayed width of 900 and a viewer
            // of 800 give Left -50 and Right -50 + 900 - 800 = 50.
            RightLineOffset = imageLeftTopPoint.X / dpiScale + GetCurrentStateImageWidth(matrix, angle) - ScrollViewer.ActualWidth / dpiScale;
        }

        /// <summary>
        /// 验证图片是否超出边界
        /// </summary>
        public bool ValidateScale(System.Windows.Media.Matrix matrix, double scale, double originScale, int angle)
        {
            // Example: current scale 3.8, originScale 1 and a step of 1.1 give 4.18, which is over
            // the 4x limit, so the step is refused; a step of exactly 1 goes to the lower-limit
            // branch.
            if (scale > 1)
            {
                double currentScale = GetCurrentScale(matrix, angle);
                if (currentScale * scale > 4 * originScale)
                {
                    return false;
                }
            }
            else
            {
                double currentScale = GetCurrentScale(matrix, angle);
                if (currentScale * scale < 1 * originScale)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 验证图片是否超出边界
        /// </summary>
        public bool ValidateOffsetX(System.Windows.Media.Matrix matrix, double currentOffsetX, int angle)
        {
            double offsetX = currentOffsetX;
            // An image no wider than the viewer is refused any horizontal move. Otherwise, with
            // the offsets from the example above, a move of +60 gives -50 + 60 > 0 and is refused,
            // and a move of -60 gives 50 - 60 < 0 and is also refused.
            if (GetCurrentStateImageWidth(matrix, angle) > ScrollViewer.Width / dpiScale)
            {
                //向右移超出边界
                if (LeftLineOffset + offsetX > 0)
                {
                    return false;
                }
                //向左移超出边界
                if (RightLineOffset + offsetX < 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 验证图片是否超出边界
        /// </summary>
        public bool ValidateOffsetY(System.Windows.Media.Matrix matrix, double currentOffsetY, int angle)
        {
            double offsetY = currentOffsetY;
            if (GetCurrentStateImageHeight(matrix, angle) > ScrollViewer.Height / dpiScale)
            {
                //向下移超出边界
                if (TopLineOffset + offsetY > 0)
                {
                    return false;
                }
                //向上移超出边界
                if (BottomLineOffset + offsetY < 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据目前矩阵的角度为偏移点定位
        /// </summary>
        Point GetImageLeftTopPoint(System.Windows.Media.Matrix matrix, FrameworkElement scrollViewer, int angle)
        {
            // TranslatePoint maps the image's local origin through its render transform; after a
            // quarter turn that origin is no longer the displayed top-left, so the branches below
            // shift it back by the scaled size. At angle 1 it lands at the displayed top-right, so
            // the displayed width, Height times scale, is subtracted from X.
            Point p = Image.TranslatePoint(new Point(), scrollViewer);
            //在max状态下  角度会导致图片与区域边界出现空行  角度导致出现负数   然而偏移量没办法为负数   所以要修正
            if (angle == 1)//axis for angle:90
            {
                p.X -= Image.Height * GetCurrentScale(matrix, angle);
            }
            else if (angle == 2)//axis for angle:180
            {
                p.X -= Image.Width * GetCurrentScale(matrix, angle);
                p.Y -= Image.Height * GetCurrentScale(matrix, angle);
            }
            else if (angle == 3)//axis for angle:270
            {
                p.Y -= Image.Width * GetCurrentScale(matrix, angle);
            }
            return p;
        }

        /// <summary>
        /// 获取旋转角度后图片的实际宽度
        /// </summary>
        public double GetCurrentStateImageWidth(System.Windows.Media.Matrix matrix, int angle)
        {
            // Odd angles swap the sides: a 400x300 image at scale 2 and angle 1 is 600 wide.
            if (angle % 2 != 0)
            {
                return Image.Height * GetCurrentScale(matrix, angle) / dpiScale;
            }
            return Image.Width * GetCurrentScale(matrix, angle) / dpiScale;
        }

        /// <summary>
        /// 获取旋转角度后图片的实际高度
        /// </summary>
        public double GetCurrentStateImageHeight(System.Windows.Media.Matrix matrix, int angle)
        {
            if (angle % 2 != 0)
            {
                return Image.Width * GetCurrentScale(matrix, angle) / dpiScale;
            }
            return Image.Height * GetCurrentScale(matrix, angle) / dpiScale;
        }

        /// <summary>
        /// 根据矩阵的角度，获得当前的比例
        /// </summary>
        public double GetCurrentScale(System.Windows.Media.Matrix matrix, int angle)
        {
            // A quarter-turn rotation with uniform scale s puts 0 in M11 and plus or minus s in
            // M12, while 0 and 180 degrees put plus or minus s in M11, so the magnitude of that
            // entry is the scale.
            if (angle % 2 != 0)
            {
                return Math.Abs(matrix.M12);
            }
            return Math.Abs(matrix.M11);
        }
    }
}
