/*
 * The text panel's model. Wheel, magnify and shrink zoom the text through the view's
 * matrixTransform: the wheel about the pointer, the buttons about the text's middle.
 */
using System.Windows;

namespace ResourceBrowser.Views
{
    /// <summary>
    /// 文本视图中的各种命令容器
    /// </summary>
    public class TextViewModel : BasicViewModel
    {
        private TextView textView;

        public TextViewModel(TextView view, IBrowseHandler iBrowseHandler)
            : base(iBrowseHandler)
        {
            textView = view;
        }

        public override void Magnify()
        {
            DowheelZoom(new Point(), 0.1, true);
        }

        public override void Shrink()
        {
            DowheelZoom(new Point(), -0.1, true);
        }

        /// <summary>
        /// 缩放文本
        /// </summary>
        /// <param name="point">缩放中心（文本坐标）</param>
        /// <param name="delta">缩放增量，0.1 为放大 1.1 倍</param>
        /// <param name="isCenter">true:以文本中心缩放</param>
        public void DowheelZoom(Point point, double delta, bool isCenter)
        {
            if (isCenter)
            {
                point = new Point(textView.textBlock.ActualWidth / 2, textView.textBlock.ActualHeight / 2);
            }
            var matrix = textView.matrixTransform.Matrix;
            matrix.ScaleAtPrepend(1 + delta, 1 + delta, point.X, point.Y);
            textView.matrixTransform.Matrix = matrix;
        }
    }
}
