using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Link.Infrastructure.LinkModels;
using Link.PhotoShare.Models;
using WpfUtility.PictureProcess;

namespace Link.PhotoShare.View
{
    /// <summary>
    /// 全屏图片视图:显示当前图片(PictureProcessing负责缩放、旋转、平移),其上是当前图片的笔迹层。
    /// 手机发来的笔迹坐标是图片宽高的比例(0..1)。
    /// </summary>
    [Export(typeof(PictureView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PictureView : UserControl
    {
        /// <summary>
        /// 当前笔颜色
        /// </summary>
        public string currentHtmlColor = InkDrawColors.InkDrawColors.ColorRed;

        private RotateTypes rotation = RotateTypes.Rotate0;

        [ImportingConstructor]
        public PictureView(PictureViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            PictureProcess = new PictureProcessing(img, scrollViewer, content);
            SizeChanged += PictureView_SizeChanged;
        }

        public PictureProcessing PictureProcess { get; private set; }

        public PictureViewModel ViewModel
        {
            get { return this.DataContext as PictureViewModel; }
            set { this.DataContext = value; }
        }

        private void PictureView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            scrollViewer.Width = ActualWidth;
            scrollViewer.Height = ActualHeight;
            if (img.Source != null)
            {
                PictureProcess.SizeChanged();
            }
        }

        /// <summary>
        /// 加载图片列表并显示第number张(从1开始)
        /// </summary>
        public void InitData(List<PhotoModel> images, int number)
        {
            ViewModel.InitData(images);
            ViewModel.Number = number;
            if (double.IsNaN(scrollViewer.Width))
            {
                // 窗口最大化且无边框,首次布局前按屏幕大小
                scrollViewer.Width = SystemParameters.PrimaryScreenWidth;
                scrollViewer.Height = SystemParameters.PrimaryScreenHeight;
            }
            PictureProcess.ShowImage(ViewModel.Current.Name);
            rotation = RotateTypes.Rotate0;
        }

        /// <summary>
        /// 旋转到指定角度(0/90/180/270)
        /// </summary>
        public void PhotoRotate(int rotationAngle)
        {
            int target = ((rotationAngle / 90) % 4 + 4) % 4;
            while ((int)rotation != target)
            {
                PictureProcess.Rotate();
                rotation = (RotateTypes)(((int)rotation + 1) % 4);
            }
        }

        /// <summary>
        /// 缩放(DeltaX)和平移(TranslateX/TranslateY)
        /// </summary>
        public void DowheelZoom(PictureManipulationModel model)
        {
            if (model == null || img.Source == null)
            {
                return;
            }
            var pm = new PictureModel { CenterX = model.CenterX, CenterY = model.CenterY, DeltaX = model.DeltaX, DeltaY = model.DeltaY, TranslateX = model.TranslateX, TranslateY = model.TranslateY };
            PictureProcess.DowheelZoom(pm);
            if (model.TranslateX != 0 || model.TranslateY != 0)
            {
                var matrix = img.RenderTransform.Value;
                PictureProcess.DoMouseDown(matrix);
                PictureProcess.DoMouseMove(pm, matrix);
            }
        }

        public void InkDrawStart(InkDrawingStartModel model)
        {
            var ink = model == null ? null : ViewModel.Get(model.Number);
            if (ink != null)
            {
                ink.DrawBegin(model.ID, model.TranslateX * img.Width, model.TranslateY * img.Height, currentHtmlColor);
            }
        }

        public void InkDrawMouseMove(InkDrawingModel model)
        {
            var ink = model == null ? null : ViewModel.Get(model.Number);
            if (ink != null)
            {
                ink.Draw(model.ID, model.TranslateX * img.Width, model.TranslateY * img.Height);
            }
        }

        public void InkDrawEnd(Guid id)
        {
            if (ViewModel.PhotoCurrentInk != null)
            {
                ViewModel.PhotoCurrentInk.DrawEnd(id);
            }
        }

        /// <summary>
        /// 笔颜色"#AARRGGBB"
        /// </summary>
        public void PenColor(string color)
        {
            currentHtmlColor = color;
            ViewModel.IsBlack = string.Equals(color, InkDrawColors.InkDrawColors.ColorBlack, StringComparison.OrdinalIgnoreCase);
            ViewModel.IsYellow = string.Equals(color, InkDrawColors.InkDrawColors.ColorYellow, StringComparison.OrdinalIgnoreCase);
            ViewModel.IsBlue = string.Equals(color, InkDrawColors.InkDrawColors.ColorBlue, StringComparison.OrdinalIgnoreCase);
            ViewModel.IsGreen = string.Equals(color, InkDrawColors.InkDrawColors.ColorGreen, StringComparison.OrdinalIgnoreCase);
            ViewModel.IsRed = string.Equals(color, InkDrawColors.InkDrawColors.ColorRed, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 模式:PictureModeTypes的名称(None/InkDraw/Photo)
        /// </summary>
        public void ModeSwitch(string mode)
        {
            PictureModeTypes type;
            if (Enum.TryParse(mode, true, out type))
            {
                ViewModel.IsPenModeChecked = type == PictureModeTypes.InkDraw;
                ViewModel.IsPicModeChecked = type == PictureModeTypes.Photo;
            }
        }
    }
}
