/*
 * Shows a picture file in an Image and implements fit-to-viewer layout, zooming, quarter-turn
 * rotation, panning and page-turn checks by rewriting the Image's RenderTransform matrix. Loading
 * a file resets the rotation and lays the Image out either fitted to the viewer or at the bitmap's
 * own size. AdjustImageMatrix then rebuilds the matrix from scratch and records originScale. Zoom
 * methods prepend scale steps to the current matrix and stop at multiples of originScale. Pan and
 * touch methods clamp moves with a PictureCalculateBoundary whose edge offsets are refreshed only
 * by DoMouseDown and ManipulationDelta, so one of those must run before DoMouseMove or TurnPage.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfUtility.PictureProcess
{
    /// <summary>
    /// 图片查看器axis x图片宽度 axis y图片像素高度
    /// 用Transform的方式也就是给Image设置RenderTransform的Matrix属性 修改矩阵的方式实现缩放
    /// </summary>
    public class PictureProcessing
    {
        /// <summary>
        /// Holds the result of the horizontal pan check in the last ManipulationDelta.
        /// </summary>
        bool canTurnPage;

        /// <summary>
        /// Last loaded bitmap; AdjustImageSize does nothing while it is null.
        /// </summary>
        BitmapImage bmp;

        /// <summary>
        /// 经过几次旋转
        /// </summary>
        int angle;

        /// <summary>
        /// 图片展示控件
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// iamge的承载控件
        /// </summary>
        public FrameworkElement ScrollViewer { get; set; }

        /// <summary>
        /// 图片显示框框架内容
        /// </summary>
        public FrameworkElement Content { get; set; }

        /// <summary>
        /// 图片是否适应占满页面
        /// true 默认;根据图片大小动态改变;与缩放比例无关
        /// false 需满足图片的宽和高 小于窗口的宽和高(点击窗口最大化按钮 宽和高的矩形占满全屏时)
        /// 指向原图  与缩放比例没有关系
        /// </summary>
        public bool IsAdaptiveWindow { get; set; }

        /// <summary>
        /// 计算图片上下左右边界
        /// </summary>
        PictureCalculateBoundary calculateBoundary;

        /// <summary>
        /// 图片一开始经过自适应后的比例
        /// </summary>
        private double originScale = 1;

        /// <summary>
        /// Manipulation is enabled on both the Image and its content so that they raise WPF touch
        /// manipulation events.
        /// </summary>
        public PictureProcessing(Image image, ScrollViewer scrollViewer, FrameworkElement content)
        {
            this.Image = image;
            this.ScrollViewer = scrollViewer;
            this.Content = content;
            Image.IsManipulationEnabled = true;
            Content.IsManipulationEnabled = true;
            calculateBoundary = new PictureCalculateBoundary(Image, ScrollViewer);
            IsAdaptiveWindow = true;
        }

        /// <summary>
        /// 显示图片
        /// </summary>
        private void PictureShowImage(byte[] buffer)
        {
            bmp = new System.Windows.Media.Imaging.BitmapImage();
            bmp.BeginInit();
            // OnLoad caching decodes the whole buffer at EndInit, so the MemoryStream is not
            // needed afterwards.
            bmp.CacheOption = BitmapCacheOption.OnLoad;
            bmp.StreamSource = new System.IO.MemoryStream(buffer);
            bmp.Rotation = Rotation.Rotate0;
            bmp.EndInit();
            Image.Source = bmp;
            angle = 0;
            // Each new picture starts unrotated and in fit mode; AdjustImageSize may still switch
            // it to actual size.
            IsAdaptiveWindow = true;
            AdjustImageSize();
            AdjustImageMatrix();
        }

        /// <summary>
        /// 自适应窗口模式
        /// </summary>
        private void PictureAdaptionWindowMode(double width, double height)
        {
            // Example: a 1600x900 bitmap (ratio 1.78) in an 800x600 viewer (ratio 1.33) is the
            // wider of the two, so the Image becomes 800 wide and 900 * 800 / 1600 = 450 high.
            double imageWidthHeightScale = width / height;
            double scrollViewerWidthHeightScale = ScrollViewer.Width / ScrollViewer.Height;
            if (imageWidthHeightScale > scrollViewerWidthHeightScale)
            {
                Image.Width = ScrollViewer.Width;
                Image.Height = (height * ScrollViewer.Width) / width;
            }
            else if (imageWidthHeightScale < scrollViewerWidthHeightScale)
            {
                Image.Width = (width * ScrollViewer.Height) / height;
                Image.Height = ScrollViewer.Height;
            }
            else
            {
                Image.Width = ScrollViewer.Width;
                Image.Height = ScrollViewer.Height;
            }
            //https://stackoverflow.com/questions/1223511/wpf-correctly-filling-viewbox
            //防止图片自适应后 Image宽度<Viewbox宽度

            //https://stackoverflow.com/questions/1223511/wpf-correctly-filling-viewbox

            Content.Width = ScrollViewer.Width;
            Content.Height = ScrollViewer.Height;
        }

        /// <summary>
        /// 最大最小化模式
        /// </summary>
        private void PictureActualSizeMode(double width, double height)
        {
            // Sizes the Image to the bitmap's own Width and Height, which BitmapSource gives in
            // device-independent units.
            Image.Width = width;
            Image.Height = height;
            if (Image == null)
            {
                return;
            }

            // Content matches the viewer when the image is smaller in both directions. Otherwise
            // it becomes a square of the longer side, for example 1200x700 gives 1200x1200, which
            // leaves room for either orientation.
            if (Image.Width < ScrollViewer.Width && Image.Height < ScrollViewer.Height)
            {
                Content.Width = ScrollViewer.Width;
                Content.Height = ScrollViewer.Height;
            }
            else
            {
                double max = 0;
                if (Image.Width > Image.Height)
                {
                    max = Image.Width;
                }
                else
                {
                    max = Image.Height;
                }
                Content.Width = max;
                Content.Height = max;
            }
        }

        /// <summary>
        /// 调整大小
        /// </summary>
        private void AdjustImageSize()
        {
            if (bmp == null)
            {
                return;
            }
            double imageWidth = bmp.Width;
            double imageHeight = bmp.Height;
            // A bitmap smaller than the viewer in both directions always gets actual size. A
            // larger one keeps the current mode, so it stays at actual size after a zoom has
            // cleared IsAdaptiveWindow.
            if (imageWidth < ScrollViewer.Width && imageHeight < ScrollViewer.Height)
            {
                IsAdaptiveWindow = false;
            }

            if (!IsAdaptiveWindow)
            {
                PictureActualSizeMode(imageWidth, imageHeight);
            }
            else
            {
                PictureAdaptionWindowMode(imageWidth, imageHeight);
            }
        }

        /// <summary>
        /// 根据此时矩阵的比例尺调整偏移量
        /// </summary>
        private System.Windows.Media.Matrix AdjustImageMatrixOffSet(System.Windows.Media.Matrix m)
        {
            // Overwrites the offsets so the scaled image is centred on the Image's layout box,
            // which also cancels any pan. Even angles use M11, whose sign covers 180 degrees: a
            // width of 800 at scale 1.5 gives OffsetX -(1200 - 800) / 2 = -200.
            if (angle % 2 == 0)
            {
                m.OffsetX = -(Image.Width * m.M11 - Image.Width) / 2;
                m.OffsetY = -(Image.Height * m.M22 - Image.Height) / 2;
            }
            else if (angle % 4 == 1)
            {
                // Angle 1 uses the magnitude of M21 as the scale: an 800x450 Image at scale 1
                // gives OffsetX (450 - 800) / 2 + 800 = 625 and OffsetY -175, which is where a 90
                // degree turn about the centre puts the origin.
                m.OffsetX = ((Image.Height * Math.Abs(m.M21)) - Image.Width) / 2 + Image.Width;
                m.OffsetY = -(Image.Width * Math.Abs(m.M21) - Image.Height) / 2;
            }
            else if (angle % 4 == 3)
            {
                m.OffsetX = -(Image.Height * Math.Abs(m.M21) - Image.Width) / 2;
                m.OffsetY = (Image.Width * Math.Abs(m.M21) - Image.Height) / 2 + Image.Height;
            }
            return m;
        }

        /// <summary>
        /// 调整图片大小让图片适应大小
        /// </summary>
        private void AdjustImageFitScreen()
        {
            AdjustImageSize();
            AdjustImageMatrix();
        }

        /// <summary>
        /// 调整矩阵方式兼容旋转角度和最大最小化两种模式
        /// </summary>
        /// <param name="isRotate"></param>
        private void AdjustImageMatrix(bool isRotate = false)
        {
            // Starts from an identity matrix, so any earlier zoom and pan are discarded; both the
            // rotation and the scale are about the Image's centre.
            System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix();
            matrix.RotateAtPrepend(90 * angle, Image.Width / 2, Image.Height / 2);
            if (angle % 2 == 0)
            {
                originScale = 1;
            }
            else if (angle % 2 != 0)
            {
                // For odd angles the displayed height is Image.Width, so the fit scale is the
                // smaller of the two ratios: an 800x450 Image in an 800x600 viewer gives 600 / 800
                // = 0.75 against 800 / 450 = 1.78, so 0.75.
                double imageHeightScale = ScrollViewer.ActualHeight / Image.Width;
                double imageWidthScale = ScrollViewer.ActualWidth / Image.Height;
                if (imageHeightScale > imageWidthScale)
                {
                    imageHeightScale = imageWidthScale;
                }
                if (isRotate)
                {
                    // On rotation, actual size is chosen only if the image fits the viewer in both
                    // directions and its width also fits the viewer's height; the scale then stays
                    // 1.
                    if (Image.Height < ScrollViewer.Height && Image.Width < ScrollViewer.Width && Image.Width <= ScrollViewer.Height)
                    {
                        IsAdaptiveWindow = false;
                    }
                    else
                    {
                        IsAdaptiveWindow = true;
                    }
                }

                if (!IsAdaptiveWindow)
                {
                    imageHeightScale = 1;
                }
                matrix.ScaleAtPrepend(imageHeightScale, imageHeightScale, Image.Width / 2, Image.Height / 2);
                originScale = imageHeightScale;
            }
            Image.RenderTransform = new System.Windows.Media.MatrixTransform(matrix);
        }

        /// <summary>
        /// 图片鼠标缩放
        /// </summary>
        private void PictureAmplification(double percent = 1.1)
        {
            // Matrix is a struct, so edits to this copy take effect only when a new
            // MatrixTransform is assigned.
            System.Windows.Media.Matrix matrix = Image.RenderTransform.Value;
            //原始图的4倍
            if (calculateBoundary.GetCurrentScale(matrix, angle) > 3 * originScale)
            {
                return;
            }
            // This step is reached only while the scale is at most 3 times originScale, so one 1.1
            // step can reach 3.3 times.
            matrix.ScaleAtPrepend(percent, percent, Image.ActualWidth / 2, Image.ActualHeight / 2);
            Image.RenderTransform = new System.Windows.Media.MatrixTransform(matrix);
            // Zooming past originScale switches to actual-size mode, which AdjustImageSize then
            // uses on a later SizeChanged.
            if (calculateBoundary.GetCurrentScale(matrix, angle) > 1 * originScale)
            {
                IsAdaptiveWindow = false;
            }
        }

        /// <summary>
        /// 图片缩小 收缩 原始图像大小
        /// </summary>
        private void PictureShrink()
        {
            // At or below originScale no step is taken and only the mode is re-decided. From 1.08
            // times, a 0.9 step still gives 0.972, so the floor can be passed once.
            System.Windows.Media.Matrix matrix = Image.RenderTransform.Value;
            //缩小极限值
            if (calculateBoundary.GetCurrentScale(matrix, angle) <= 1 * originScale)
            {
                if (Image.Width < ScrollViewer.Width && Image.Height < ScrollViewer.Height)
                {
                    IsAdaptiveWindow = false;
                }
                else
                {
                    IsAdaptiveWindow = true;
                }
                return;
            }
            matrix.ScaleAtPrepend(0.9, 0.9, Image.ActualWidth / 2, Image.ActualHeight / 2);
            // Recentring after the step removes any pan.
            matrix = AdjustImageMatrixOffSet(matrix);
            Image.RenderTransform = new System.Windows.Media.MatrixTransform(matrix);
        }

        /// <summary>
        /// 图片旋转 有缩放比例返回
        /// </summary>
        private void PictureRotate()
        {
            // Wraps 3 back to 0; AdjustImageMatrix(true) then rebuilds the matrix, so each
            // rotation resets zoom and pan.
            angle++;
            if (angle > 3)
            {
                angle -= 4;
            }
            AdjustImageMatrix(true);
        }

        /// <summary>
        /// 对外接口
        /// </summary>
        public void Amplification()
        {
            this.PictureAmplification();
        }

        /// <summary>
        /// 对外接口
        /// </summary>
        public void Shrink()
        {
            this.PictureShrink();
        }

        /// <summary>
        /// 对外接口
        /// </summary>
        public void Rotate()
        {
            this.PictureRotate();
        }

        /// <summary>
        /// 显示图片 对外接口
        /// </summary>
        public void ShowImage(string fileName)
        {
            // A null or empty name is ignored; read errors from File.ReadAllBytes propagate to the
            // caller.
            if (!string.IsNullOrEmpty(fileName))
            {
                PictureShowImage(System.IO.File.ReadAllBytes(fileName));
            }
        }

        /// <summary>
        /// 是否要翻页
        /// </summary>
        public bool TurnPage(double offsetX)
        {
            bool result = false;
            System.Windows.Media.Matrix matrix = Image.RenderTransform.Value;
            // Returns true when the image is no wider than the viewer, or when moving by offsetX
            // would bring its left or right edge inside the viewer. The check uses the offsets
            // from the last CalculateImageOffset.
            if (calculateBoundary.GetCurrentStateImageWidth(matrix, angle) > ScrollViewer.Width)
            {
                if (calculateBoundary.LeftLineOffset + offsetX > 0 || calculateBoundary.RightLineOffset + offsetX < 0)
                {
                    result = true;
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 全屏情况下 转化为小窗口 调整图片大小适应比例
        /// </summary>
        public void SizeChanged()
        {
            AdjustImageFitScreen();
        }

        /// <summary>
        /// 上一页
        /// </summary>
        public void Previous(string fileName)
        {
            // Loads the given file the same way as ShowImage; which file counts as previous is up
            // to the caller.
            if (!string.IsNullOrEmpty(fileName))
            {
                PictureShowImage(System.IO.File.ReadAllBytes(fileName));
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public void Next(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                PictureShowImage(System.IO.File.ReadAllBytes(fileName));
            }
        }

        /// <summary>
        /// 鼠标滚轮前推动显示大图
        /// </summary>
        /// <param name="pictureModel">中心点数据模型</param>
        public void DowheelZoom(PictureModel pictureModel)
        {
            // The sign of DeltaX picks the direction, and 0 does nothing. Zooming in scales by 1 +
            // DeltaX and 1 + DeltaY, so 0.1 and 0.1 give 1.1; zooming out uses a fixed 0.9 step
            // and recentres.
            if (pictureModel.DeltaX > 0)
            {
                System.Windows.Media.Matrix matrix = Image.RenderTransform.Value;
                //无限缩小无明显反应  极限   试验边界值
                if (calculateBoundary.GetCurrentScale(matrix, angle) > 3 * originScale)
                {
                    return;
                }
                matrix.ScaleAtPrepend(1 + pictureModel.DeltaX, 1 + pictureModel.DeltaY, Image.ActualWidth / 2, Image.ActualHeight / 2);
                Image.RenderTransform = new System.Windows.Media.MatrixTransform(matrix);
            }
            else if (pictureModel.DeltaX < 0)
            {
                System.Windows.Media.Matrix matrix = Image.RenderTransform.Value;
                if (calculateBoundary.GetCurrentScale(matrix, angle) <= 1 * originScale)
                {
                    return;
                }
                matrix.ScaleAtPrepend(0.9, 0.9, Image.ActualWidth / 2, Image.ActualHeight / 2);
                matrix = AdjustImageMatrixOffSet(matrix);
                Image.RenderTransform = new System.Windows.Media.MatrixTransform(matrix);
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        public void DoMouseMove(PictureModel pm, System.Windows.Media.Matrix matrix)
        {
            // Each axis moves only when the displayed image is larger than the viewer along it. A
            // move that would pull an edge inside is replaced by one that puts the edge exactly on
            // the viewer's edge, for example Left -30 with TranslateX 50 shifts by 30.
            if (calculateBoundary.GetCurrentStateImageWidth(matrix, angle) > ScrollViewer.Width)
            {
                if (calculateBoundary.LeftLineOffset + pm.TranslateX > 0)
                {
                    matrix.OffsetX += -calculateBoundary.LeftLineOffset;
                }
                else if (calculateBoundary.RightLineOffset + pm.TranslateX < 0)
                {
                    matrix.OffsetX += -calculateBoundary.RightLineOffset;
                }
                else
                {
                    matrix.OffsetX += pm.TranslateX;
                }
            }
            if (calculateBoundary.GetCurrentStateImageHeight(matrix, angle) > ScrollViewer.Height)
            {
                if (calculateBoundary.TopLineOffset + pm.TranslateY > 0)
                {
                    matrix.OffsetY += -calculateBoundary.TopLineOffset;
                }
                else if (calculateBoundary.BottomLineOffset + pm.TranslateY < 0)
                {
                    matrix.OffsetY += -calculateBoundary.BottomLineOffset;
                }
                else
                {
                    matrix.OffsetY += pm.TranslateY;
                }
            }
            Image.RenderTransform = new System.Windows.Media.MatrixTransform(matrix);
            //https://wpf.2000things.com/2012/10/11/1062-setting-a-rendertransform-using-a-base-matrix/
        }

        public void DoMouseDown(System.Windows.Media.Matrix matrix)
        {
            // Stores the edge offsets for the current matrix; DoMouseMove and TurnPage read them
            // but never refresh them.
            calculateBoundary.CalculateImageOffset(matrix, angle);
        }

        /// <summary>
        /// 双指滑动
        /// </summary>
        public void ManipulationDelta(PictureModel pm, System.Windows.Media.Matrix matrix)
        {
            calculateBoundary.CalculateImageOffset(matrix, angle);
            // The Image's centre in transformed coordinates is the pivot for the pinch scale.
            Point p = new Point(Image.ActualWidth / 2, Image.ActualHeight / 2);
            p = matrix.Transform(p);
            // DeltaX is passed to ValidateScale as the scale factor, so a pinch of 1.05 is refused
            // once it would take the scale past 4 times originScale.
            if (calculateBoundary.ValidateScale(matrix, pm.DeltaX, originScale, angle))
            {
                matrix.ScaleAt(pm.DeltaX, pm.DeltaY, p.X, p.Y);
            }

            //变换后倍数 应该让图片移动的量 根据angle情况 还原 显示的方位
            double translateX = 0;
            double translateY = 0;
            // Remaps the pan by the rotation: at angle 1 a move of (10, 0) becomes (0, 10).
            if (angle == 0)
            {
                translateX = pm.TranslateX;
                translateY = pm.TranslateY;
            }
            else if (angle == 1)
            {
                translateX = -pm.TranslateY;
                translateY = pm.TranslateX;
            }
            else if (angle == 2)
            {
                translateX = -pm.TranslateX;
                translateY = -pm.TranslateY;
            }
            else if (angle == 3)
            {
                translateX = pm.TranslateY;
                translateY = -pm.TranslateX;
            }
            // Each axis is checked against the edge offsets stored at the start of this call,
            // before the scale step was applied.
            canTurnPage = calculateBoundary.ValidateOffsetX(matrix, translateX, angle);
            if (canTurnPage)
            {
                matrix.Translate(translateX, 0);
            }
            if (calculateBoundary.ValidateOffsetY(matrix, translateY, angle))
            {
                matrix.Translate(0, translateY);
            }
            matrix.RotateAt(0, p.X, p.Y);
            Image.RenderTransform = new System.Windows.Media.MatrixTransform(matrix);
        }
    }
}
