/*
 * Shows one image at a time from a list, paging by buttons or by dragging farther than half the
 * viewer's width, and hands zoom, pan and rotate input to a PictureProcessing instance built over
 * the image, scroll viewer and content elements. PictureViewModel holds the list, the 1-based
 * position, and the Current, CanPrevious and CanNext values derived from it. The view moves the
 * position through the model and then gives Current.Name to PictureProcessing to display. Touch
 * and mouse drags end the same way: the total horizontal movement goes to TurnPage and, if that
 * allows it, to Turn.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;
using Velrifen.TeacherSimple.UICommon.Models;
using Microsoft.Practices.ServiceLocation;
using System.Linq.Expressions;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Microsoft.Practices.Prism.Modularity;
using System.Windows.Media;
using WpfUtility.PictureProcess;
namespace Velrifen.TeacherSimple.UICommon.Controls
{
    /// <summary>
    /// PictureView.xaml 的交互逻辑
    /// </summary>
    public partial class PictureView : UserControl
    {
        
        /// <summary>
        /// Image translation at the moment the left button went down. Each mouse move rebuilds the
        /// transform from this point, so movement is measured from the press rather than summed per
        /// event.
        /// </summary>
        Point startOffset;
        PictureProcessing pictureProcess;

        public PictureView()
        {
            InitializeComponent();
            // The model is stored as the DataContext, so bindings in the view and the ViewModel
            // property read the same object.
            ViewModel = new PictureViewModel();
            
            // Touch manipulation events are only raised for elements with IsManipulationEnabled
            // set.
            img.IsManipulationEnabled = true;
            content.IsManipulationEnabled = true;

            img.ManipulationStarting += new EventHandler<ManipulationStartingEventArgs>(img_ManipulationStarting);
            img.ManipulationDelta += new EventHandler<ManipulationDeltaEventArgs>(img_ManipulationDelta);
            img.ManipulationCompleted += new EventHandler<ManipulationCompletedEventArgs>(img_ManipulationCompleted);

            // Built after InitializeComponent because it needs the named elements that call
            // creates.
            pictureProcess = new PictureProcessing(img, scrollViewer, content);

        }

        public PictureViewModel ViewModel
        {
            get
            {
                return this.DataContext as PictureViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Loads the list into the model and shows the image at the 1-based position number. With
        /// an out-of-range number Current ends up null and the image is cleared. For example, with
        /// 3 images, number 2 gives Current = datas[1], while number 5 leaves Current null.
        /// </summary>
        public void InitData(List<ImageDescription> datas, int number = 1)
        {
            ViewModel.InitData(datas, number);
            // The model's InitData has already set Number. This repeat only runs for a valid
            // position and recomputes the same flags and Current.
            if (ViewModel.Count >= number && number > 0)
            {
                ViewModel.Number = number;
            }
            if (ViewModel.Current != null)
            {
                pictureProcess.ShowImage(ViewModel.Current.Name);
            }
            else
            {
                img.Source = null;
            }
        }

        /// <summary>
        /// 是否能翻页
        /// </summary>
        /// <param name="offsetX"></param>
        /// <returns></returns>
        public bool CanPageTurn(double offsetX)
        {
            // True when the drag covers more than half the viewer's width in either direction.
            // With Width 800, an offset of 450 or -450 turns and 300 does not; zero never turns.
            bool canPage = false;
            if (offsetX > 0)//可以翻页了
            {
                if (offsetX > scrollViewer.Width / 2)
                {
                    canPage = true;
                }
            }
            else if (offsetX < 0)
            {
                if (-offsetX > scrollViewer.Width / 2)
                {
                    canPage = true;
                }
            }
            return canPage;
        }

        /// <summary>
        /// 移动鼠标或手指超过 宽度/2
        /// 在此处进行页面切换
        /// </summary>
        /// <param name="offsetX"></param>
        private void Turn(double offsetX)
        {
            // A drag to the right (positive offset) goes back a page and a drag to the left goes
            // forward. The model's CanPrevious and CanNext stop paging at either end of the list.
            if (offsetX > 0)//可以翻页了
            {
                if (CanPageTurn(offsetX) && ViewModel.CanPrevious)
                {
                    ViewModel.Previous();
                    pictureProcess.ShowImage(ViewModel.Current.Name);
                }
            }
            else if (offsetX < 0)
            {
                if (CanPageTurn(offsetX) && ViewModel.CanNext)
                {
                    ViewModel.Next();
                    pictureProcess.ShowImage(ViewModel.Current.Name);
                }
            }
        }

        //触摸屏完成信号
        void img_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            //用于翻页
            double offsetX = e.TotalManipulation.Translation.X;
            Matrix read_matrix = img.RenderTransform.Value;
            // PictureProcessing first decides whether the drag counts as a page turn; Turn then
            // applies the half-width rule and the list bounds.
            bool canTurn = pictureProcess.TurnPage(offsetX);
            if (canTurn)
            {
                Turn(offsetX);
            }
        }

        //触摸屏改变信号  比鼠标的改变信号 多出不少信息 比如压力 和转角
        void img_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            Matrix read_matrix = img.RenderTransform.Value;
            ManipulationDelta manDelta = e.DeltaManipulation;
            PictureModel picDelta = new PictureModel();
            // DeltaX and DeltaY carry this step's scale factors, not distances. TranslateX and
            // TranslateY carry the movement since the previous delta event.
            picDelta.DeltaX = manDelta.Scale.X;
            picDelta.DeltaY = manDelta.Scale.Y;
            picDelta.TranslateX = manDelta.Translation.X;
            picDelta.TranslateY = manDelta.Translation.Y;
            pictureProcess.ManipulationDelta(picDelta, read_matrix);
        }

        //触摸屏开始信号
        void img_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Positions are reported relative to the scroll viewer, a frame that does not move
            // with the image's own transform.
            e.ManipulationContainer = scrollViewer;
            // All enables translation, scaling and rotation together.
            e.Mode = ManipulationModes.All;
        }

        /// <summary>
        /// 鼠标滚动事件 放大缩小界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            PictureModel delta = new PictureModel();
            // A standard wheel notch reports Delta 120, so one notch up gives 0.12 and one notch
            // down gives -0.12.
            delta.DeltaX = e.Delta * 0.001;
            delta.DeltaY = e.Delta * 0.001;
            pictureProcess.DowheelZoom(delta);
        }

        //鼠标左键按下
        private void content_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            // The pressed flag ignores a second press until the button is released.
            if (!pressed)
            {
                pressed = true;
                Matrix matrix = img.RenderTransform.Value;
                startPoint = Mouse.GetPosition(scrollViewer);
                startOffset = new Point(matrix.OffsetX, matrix.OffsetY);
                pictureProcess.DoMouseDown(matrix);
                // Capturing the mouse keeps move and up events coming to the image even when the
                // pointer leaves it. MouseMove only acts while this capture holds.
                img.CaptureMouse();
            }
            e.Handled = true;
        }
        //鼠标左键提起
        private void content_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            if (pressed)
            {
                pressed = false;
                Point curContentMousePoint = Mouse.GetPosition(scrollViewer);
                // Only the horizontal distance since the press decides a page turn.
                double deltaX = curContentMousePoint.X - startPoint.X;
                if (img.IsMouseCaptured)
                {
                    img.ReleaseMouseCapture();
                }
                bool canTurn = pictureProcess.TurnPage(deltaX);
                if (canTurn)
                {
                    Turn(deltaX);
                }
            }
            e.Handled = true;
        }
        //鼠标左键移动开始
        Point startPoint;
        bool pressed = false;

        //鼠标左键移动过程
        private void content_MouseMove(object sender, MouseEventArgs e)
        {
            if (!img.IsMouseCaptured)
                return;
            Point curContentMousePoint = Mouse.GetPosition(scrollViewer);
            double deltaX = curContentMousePoint.X - startPoint.X;
            double deltaY = curContentMousePoint.Y - startPoint.Y;
            Matrix currentMatrix = img.RenderTransform.Value;
            // Restoring the offsets saved at press time means the translation below is applied
            // once from the start position. With a press at x=100 and the pointer now at x=160,
            // the image sits 60 to the right of where it began.
            currentMatrix.OffsetX = startOffset.X;
            currentMatrix.OffsetY = startOffset.Y;
            PictureModel delta = new PictureModel();
            // Scale deltas are zero, so this is a pure pan. The centre is half of the image's
            // Width and Height properties.
            delta.CenterX = img.Width / 2;
            delta.CenterY = img.Height / 2;
            delta.DeltaX = 0;
            delta.DeltaY = 0;
            delta.TranslateX = deltaX;
            delta.TranslateY = deltaY;

            pictureProcess.DoMouseMove(delta, currentMatrix);
            e.Handled = true;
        }


        /// <summary>
        /// 窗口大小改变的时候让图片自适应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainWidow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            pictureProcess.SizeChanged();
        }

        /// <summary>
        /// 上一页点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void previous_Click(object sender, RoutedEventArgs e)
        {
            // Button paging does nothing while no named image is current. It passes the new name
            // to pictureProcess.Previous or Next rather than ShowImage.
            if (ViewModel.Current != null && ViewModel.Current.Name != null)
            {
                if (ViewModel.CanPrevious)
                {
                    ViewModel.Previous();
                    pictureProcess.Previous(ViewModel.Current.Name);
                }
            }

        }

        /// <summary> 
        ///  下一页点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void next_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.Current != null && ViewModel.Current.Name != null)
            {
                if (ViewModel.CanNext)
                {
                    ViewModel.Next();
                    pictureProcess.Next(ViewModel.Current.Name);
                }
            }
        }

        /// <summary>
        ///  退出点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void close_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }


        /// <summary>
        /// 顺时针旋转90度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clockwisetransform_Click(object sender, RoutedEventArgs e)
        {
            pictureProcess.Rotate();
        }

        /// <summary>
        /// 图片缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void shrink_Click(object sender, RoutedEventArgs e)
        {
            pictureProcess.Shrink();
        }

        /// <summary>
        /// 放大图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void magnify_Click(object sender, RoutedEventArgs e)
        {
            pictureProcess.Amplification();
        }

        private void headerGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is down, hence the check. It lets
                // the borderless window be moved by its header.
                Window.GetWindow(this).DragMove();
            }
        }



        private void ToBoardButton_Click(object sender, RoutedEventArgs e)
        {
            // There is nothing to hand to the drawing board without a current image.
            if (ViewModel.Current == null)
            {
                return;
            }
            Window.GetWindow(this).Close();
            // The drawing board module is loaded through Prism's module manager by the full type
            // name of its interface. Its service is then resolved and shown with the current
            // image's name.
            ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(IDrawingboardModule).FullName);

            ServiceLocator.Current.GetInstance<IDrawingboardModule>().Show(ViewModel.Current.Name, true);
        }


    }

    /// <summary>
    /// Keeps the image list and a 1-based position. Setting Number recomputes CanPrevious, CanNext
    /// and Current, so those values follow from Number and Count.
    /// </summary>
    public class PictureViewModel : NotificationObject
    {

        public PictureViewModel()
        {
        }

        /// <summary>
        /// Count is set before Number because the Number setter reads Count to set the flags and
        /// pick Current. A null list gives Count 0.
        /// </summary>
        public void InitData(List<ImageDescription> datas, int num)
        {
            Images = datas;
            Count = Images == null ? 0 : Images.Count;
            Number = num;
        }


        private List<ImageDescription> images;
        public List<ImageDescription> Images
        {
            get
            {
                return images;
            }
            protected set
            {
                images = value;
                RaisePropertyChanged(() => this.Images);
            }
        }
        private ImageDescription current;
        public ImageDescription Current
        {
            get
            {
                return current;
            }
            set
            {
                // Change notification only fires when a different object is assigned.
                if (current != value)
                {
                    current = value;
                    RaisePropertyChanged(() => this.Current);
                }
            }
        }

        private int number;
        public int Number
        {
            get
            {
                return number;
            }
            set
            {

                // Number itself is not clamped. Out-of-range values are stored as given and only
                // make Current null.
                number = value;
                RaisePropertyChanged(() => this.Number);
                if (value <= 1)
                {
                    CanPrevious = false;
                }
                else
                {
                    CanPrevious = true;
                }
                // Example: with Count 3, Number 3 gives CanPrevious true, CanNext false and
                // Current = Images[2]; Number 1 gives CanPrevious false.
                if (value >= Count)
                {
                    CanNext = false;
                }
                else
                {
                    CanNext = true;
                }
                // The range check also covers a null list, where Count is 0 and no index is read.
                Current = (value >= 1 && value <= Count) ? Images[value - 1] : null;
            }
        }

        private int count;
        public int Count
        {
            get
            {
                return count;
            }
            protected set
            {
                count = value;
                RaisePropertyChanged(() => this.Count);
            }
        }

        private bool canPrevious;
        public bool CanPrevious
        {
            get
            {
                return canPrevious;
            }
            protected set
            {
                if (canPrevious != value)
                {
                    canPrevious = value;
                    RaisePropertyChanged(() => this.CanPrevious);
                }
            }
        }

        private bool canNext;
        public bool CanNext
        {
            get
            {
                return canNext;
            }
            protected set
            {
                if (canNext != value)
                {
                    canNext = value;
                    RaisePropertyChanged(() => this.CanNext);
                }
            }
        }

        /// <summary>
        /// Returns false at the first position without changing anything. The view checks
        /// CanPrevious first and ignores the result; Next mirrors this at the last position.
        /// </summary>
        public bool Previous()
        {
            if (Number > 1)
            {
                this.Number--;
                return true;
            }
            else
                return false;
        }
        public bool Next()
        {
            if (Number < Count)
            {
                this.Number++;
                return true;
            }
            else
                return false;
        }
    }
}
