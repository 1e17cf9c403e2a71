/*
 * Shows text in a TextBlock that can be panned by mouse or touch and zoomed by pinch or wheel, all
 * through matrixTransform. After every pan step, pinch frame and wheel zoom, CanTranslate checks
 * where the transformed block sits inside the scroll viewer. A change that fails is skipped or
 * rolled back. A horizontal swipe or drag pages through the view model, but CanPageTurn also
 * requires the edge on the side being paged to lie inside the viewer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfUtility.Controls;
using WpfUtility.PictureProcess;

namespace ResourceBrowser.Views
{
    /// <summary>
    /// TextView.xaml 的交互逻辑
    /// </summary>
    public partial class TextView : UserControl, IBaseView
    {
        public TextView(IBrowseHandler iBrowseHandler)
        {
            InitializeComponent();
            // The view model gets this view; wheel zooming is delegated to it.
            ViewModel = new TextViewModel(this,iBrowseHandler);
            ViewModel.CanMagnify = true;
            ViewModel.CanShrink = true;
            textBlock.IsManipulationEnabled = true;
            contentGrid.IsManipulationEnabled = true;
            textBlock.ManipulationStarting += textBlock_ManipulationStarting;
            textBlock.ManipulationDelta += textBlock_ManipulationDelta;
            textBlock.ManipulationCompleted += textBlock_ManipulationCompleted;
            Loaded += (s, e) => { Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged; Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged; };
            Unloaded += (s, e) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Resets the text transform to identity, dropping any zoom and pan.
            matrixTransform.Matrix = new Matrix();
        }

        private void textBlock_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // The same direction rule applies as for mouse release: positive goes to the previous
            // item and negative to the next.
            var x = e.TotalManipulation.Translation.X;
            if (x > 0)
            {
                if (CanPageTurn(x))
                {
                    if (ViewModel.CanPrevious)
                    {
                        ViewModel.Previous();
                    }
                }
            }
            else if (x < 0)
            {
                if (CanPageTurn(x))
                {
                    if (ViewModel.CanNext)
                    {
                        ViewModel.Next();
                    }
                }
            }
        }

        private void textBlock_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            var matrix = matrixTransform.Matrix;
            // Matrix is a value type, so this is an independent copy kept to roll back to.
            var sourceMatrix = matrixTransform.Matrix;

            var delta = e.DeltaManipulation;

            // Scaling pivots on the block's center as currently transformed, so a pinch zooms
            // about its visible middle.
            var matrixPoint = new Point(textBlock.ActualWidth / 2, textBlock.ActualHeight / 2);

            matrixPoint = matrix.Transform(matrixPoint);

            // The translation is applied only if the moved block would still pass CanTranslate.
            // Scale is applied regardless and checked afterwards.
            if (CanTranslate(matrix, e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y))
            {
                matrix.Translate(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
            }

            matrix.ScaleAt(delta.Scale.X, delta.Scale.Y, matrixPoint.X, matrixPoint.Y);

            // CanTranslate reads the block's position through TranslatePoint, so the new matrix is
            // set first and reverted to sourceMatrix if the block would leave the allowed area.
            matrixTransform.Matrix = matrix;

            if (!CanTranslate(matrix, 0, 0))
            {
                matrixTransform.Matrix = sourceMatrix;
            }
        }

        private void textBlock_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Deltas are reported in contentGrid coordinates, which the text's own transform does
            // not affect.
            e.ManipulationContainer = contentGrid;
            e.Mode = ManipulationModes.All;
        }

        #region IBaseView 接口

        public TextViewModel ViewModel
        {
            get { return this.DataContext as TextViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        /// <summary>
        /// mouseXY advances after each applied pan step, while startPoint stays at the press point
        /// to measure the paging distance.
        /// </summary>
        Point mouseXY;
        Point startPoint;
        bool mouseDown;
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            textBlock.CaptureMouse();
            mouseDown = true;
            mouseXY = e.GetPosition(contentGrid);
            startPoint = mouseXY;
            e.Handled = true;
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            textBlock.ReleaseMouseCapture();
            var clickPoint = e.GetPosition(contentGrid);
            // A release without a press on the text (mouseDown false) turns no page.
            var x = mouseDown ? clickPoint.X - startPoint.X : 0;

            if (x > 0)
            {
                if (CanPageTurn(x))
                {
                    if (ViewModel.CanPrevious)
                    {
                        ViewModel.Previous();
                    }
                }
            }
            else if (x < 0)
            {
                if (CanPageTurn(x))
                {
                    if (ViewModel.CanNext)
                    {
                        ViewModel.Next();
                    }
                }
            }

            mouseDown = false;
            e.Handled = true;
        }

        private void TextBlock_MouseMove(object sender, MouseEventArgs e)
        {
            var p = e.GetPosition(contentGrid);
            var x = p.X - mouseXY.X;
            var y = p.Y - mouseXY.Y;

            // Either axis must exceed the system minimum drag distance. mouseXY only advances when a
            // step is applied, so a small or rejected move carries over and is retried with the
            // larger offset on the next event.
            if ((Math.Abs(x) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(y) > SystemParameters.MinimumVerticalDragDistance) && mouseDown)
            {
                var currentMatrix = matrixTransform.Matrix;
                if (CanTranslate(currentMatrix, x, y))
                {
                    currentMatrix.Translate(x, y);
                    matrixTransform.Matrix = currentMatrix;
                    mouseXY = p;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// 是否翻页
        /// </summary>
        /// <param name="x">偏移值</param>
        /// <returns>true:翻页  false:不翻页</returns>
        private bool CanPageTurn(double x)
        {
            // Paging needs either a move over a third of the viewer width or a block that already
            // fails the horizontal pageTurn check. Then the left edge (going back) or the point at
            // ActualWidth (going forward) must map strictly inside the viewer
            // horizontally. Example: in a 900-wide viewer, a 301 move passes the distance test.
            var flag = false;

            if (x > 0)
            {
                if (x > scrollViewer.ActualWidth / 3 || !CanTranslate(matrixTransform.Matrix, 0, 0, true))
                {
                    var point = textBlock.TranslatePoint(new Point(0, 0), scrollViewer);
                    if (point.X > 0 && point.X < scrollViewer.ActualWidth)
                    {
                        flag = true;
                    }
                }
            }
            else if (x < 0)
            {
                if (-x > scrollViewer.ActualWidth / 3 || !CanTranslate(matrixTransform.Matrix, 0, 0, true))
                {
                    var point = textBlock.TranslatePoint(new Point(textBlock.ActualWidth, 0), scrollViewer);                    
                    if (point.X > 0 && point.X < scrollViewer.ActualWidth)
                    {
                        flag = true;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 是否可以移动
        /// </summary>
        private bool CanTranslate(Matrix matrix, double currentOffsetX, double currentOffsetY, bool pageTurn = false)
        {
            var textBlockOffset = textBlock.TranslatePoint(new Point(), scrollViewer);
            var scale = UIDpi.Instance.Scale;
            var b = false;

            #region 计算偏移值
            // Half the horizontal free space between the viewer and the scaled block, divided by
            // the DPI scale; it is negative when the zoomed block is wider than the viewer.
            // Example: viewer 1000, block 400 at M11 1, scale 1 gives 300.
            var gap_width = (scrollViewer.ActualWidth - textBlock.ActualWidth * matrix.M11) / scale / 2;

            // Distance of the block from the centered position plus the proposed offset; zero
            // means centered. Continuing the example, a block at x 300 with no offset gives 0.
            var currentCenterX = textBlockOffset.X / scale - gap_width + currentOffsetX;
            var gap_height = (scrollViewer.ActualHeight - textBlock.ActualHeight * matrix.M22) / scale / 2;
            var currentCenterY = textBlockOffset.Y / scale - gap_height + currentOffsetY;
            #endregion

            #region 平移、翻页处理
            if (!pageTurn)
            {
                // For panning, with X as the example, a block moved left must keep its right edge
                // more than 50 inside the viewer's left side. A block moved right must keep its
                // left edge more than 50 left of the viewer's right side; a similar 50 margin is
                // tested on Y. Example: with the numbers above, a block moved right passes while
                // its left edge stays below 950.
                if (((currentCenterX <= 0 && ((-currentCenterX + 50) < (gap_width + textBlock.ActualWidth * matrix.M11 / scale))) ||
                        (currentCenterX > 0 && (gap_width + currentCenterX + 50 < (scrollViewer.ActualWidth / scale)))) &&
                        ((currentCenterY <= 0 && ((-currentCenterY + 50 < (gap_height + textBlock.ActualHeight * matrix.M11 / scale)))) ||
                        (currentCenterY > 0 && (gap_height + currentCenterY + 50 < (scrollViewer.ActualHeight / scale)))))
                {
                    b = true;
                }
            }
            else
            {
                // The paging check tests only X, with a 55 margin. CanPageTurn calls it with zero
                // offset, so false means the block already sits near or past a side.
                if (((currentCenterX <= 0 && ((-currentCenterX + 55) < (gap_width + textBlock.ActualWidth * matrix.M11 / scale))) ||
                    (currentCenterX > 0 && (gap_width + currentCenterX + 55 < (scrollViewer.ActualWidth / scale)))))
                {
                    b = true;
                }
            }
            #endregion

            return b;
        }

        /// <summary>
        /// 放大缩小
        /// </summary>
        private void TextBlock_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel position relative to the text is passed as the zoom point.
            var p = e.GetPosition(textBlock);

            var delta = e.Delta * 0.001;

            var sourceMatrix = matrixTransform.Matrix;

            ViewModel.DowheelZoom(p, delta, false);

            // matrixTransform.Matrix is read again after the view model call and restored to
            // sourceMatrix if the result fails CanTranslate.
            if (!CanTranslate(matrixTransform.Matrix, 0, 0))
            {
                matrixTransform.Matrix = sourceMatrix;
            }
        }

        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }
    }
}
