/*
 * Connects a picture panel's zoom and rotate commands to the PictureView it was built with. The
 * overrides of Shrink, Magnify and Clockwise call PictureProcess on that view, while navigation
 * and close stay with the base class. It also exposes IsAdaptiveWindow, which starts true.
 */
using Microsoft.Practices.Prism.Commands;
using System.Windows.Media.Imaging;

namespace ResourceBrowser.Views
{
    /// <summary>
    /// 属性 PictureViewModel 与 PictureView 数据绑定容器
    /// </summary>
    public class PictureViewModel : BasicViewModel
    {
        /// <summary>
        /// 属性 pictureView 表示关联的 PictureView 类型
        /// </summary>
        private PictureView pictureView;
        /// <summary>
        /// bmp，BitmapImage,图片的来源
        /// </summary>
        private BitmapImage bmp;

        /// <summary>
        /// isAdaptiveWindow 表示 自适应窗体 对象
        /// </summary>
        bool isAdaptiveWindow;
        /// <summary>
        /// 构造方法 PictureViewModel，传递参数 to 基类构造器
        /// </summary>
        /// <param name="view">关联的图片视图</param>
        /// <param name="iBrowseHandler">浏览操作的执行者</param>
        public PictureViewModel(PictureView view, IBrowseHandler iBrowseHandler)
            : base(iBrowseHandler)
        {
            // The view is held for the model's lifetime and dereferenced on every zoom or rotate,
            // so a null view fails only when a command runs.
            pictureView = view;
            // Set through the property rather than the field so PropertyChanged is raised even
            // during construction.
            IsAdaptiveWindow = true;
        }
        /// <summary>
        /// 缩小方法的实现,重写基类方法
        /// </summary>
        public override void Shrink()
        {
            //pictureView 对 视图对象的引用
            pictureView.PictureProcess.Shrink();
        }
        /// <summary>
        /// 放大方法：重写基类的方法
        /// </summary>
        public override void Magnify()
        {
            pictureView.PictureProcess.Amplification();
        }

        /// <summary>
        /// 方法  Clockwise ，重写基类方法
        /// </summary>
        public override void Clockwise()
        {
            // Each rotate command goes straight to the view; this model tracks no angle or zoom
            // level itself.
            pictureView.PictureProcess.Rotate();
        }

        /// <summary>
        /// 属性 IsAdaptiveWindow 与 图片的自适应窗体操作有关
        /// </summary>
        public bool IsAdaptiveWindow
        {
            get { return isAdaptiveWindow; }
            set
            {
                isAdaptiveWindow = value;
                RaisePropertyChanged(() => IsAdaptiveWindow);
            }
        }
    }//PictureViewModel 类型声明结束
}//命名空间声明结束
