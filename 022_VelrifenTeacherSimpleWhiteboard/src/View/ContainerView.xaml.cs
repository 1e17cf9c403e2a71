/*
 * Builds the whiteboard shell: a list of canvases, a toolbar and popups for the pen, eraser, shape
 * and picture pickers. All four pickers get the view model's single DrawingContext, so a tool
 * change made in any of them applies to every canvas. Imported pictures and backgrounds are
 * converted to PNG files in DrawingboardModule.ImageCatalog under a generated key. Each change is
 * queued on the selected canvas's own CommandStack so it can be undone. Most toolbar actions go to
 * whichever CanvasModel is selected in canvasListBox. MEF composition creates the first canvas
 * before the control is loaded.
 */
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyImage;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using UIUtility;
using WpfUtility;
using System.Drawing.Imaging;
using Utility.EncryptSupport;
using Velrifen.TeacherSimple.Whiteboard.MyBackground;
namespace Velrifen.TeacherSimple.Whiteboard.View
{
    /// <summary>
    /// Interaction logic for ContainerView.xaml
    /// </summary>
    [Export(typeof(ContainerView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ContainerView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Set once the popups are built, because Loaded can fire again when the control re-enters
        /// the visual tree and the handler must not build or subscribe twice.
        /// </summary>
        bool inited = false;
        public ContainerView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ContainerView_Loaded);
            // Positions PromptPopup through placePopup, which centers the prompt inside mainGrid.
            this.PromptPopup.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(placePopup);
        }

        /// <summary>
        /// Runs after OnImportsSatisfied, so the canvas collection already holds the first canvas
        /// when this selects it.
        /// </summary>
        void ContainerView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!inited)
            {
                // The picker views come from the service locator, then get the shared
                // DrawingContext before they are placed into their popups.
                var p = ServiceLocator.Current.GetInstance<PenSelectView>();
                p.ViewModel.DrawingContext = this.ViewModel.DrawingContext;
                penPopup.Child = p;

                var w = ServiceLocator.Current.GetInstance<EraserSelectView>();
                w.ViewModel.DrawingContext = this.ViewModel.DrawingContext;
                eraserPopup.Child = w;

                var s = ServiceLocator.Current.GetInstance<ShapeSelectView>();
                s.ViewModel.DrawingContext = this.ViewModel.DrawingContext;
                this.shapePopup.Child = s;

                var img = ServiceLocator.Current.GetInstance<ImageSelectView>();
                img.ViewModel.DrawingContext = this.ViewModel.DrawingContext;
                // Background changes and image picks are handled here rather than in the picker,
                // because both need the canvas that is currently selected.
                img.OnBackgroudChangedEvent += new OnBackgroudChangedEventHandler(ImageSelectView_OnBackgroudChangedEvent);
                img.OnImageSelectedEvent += new OnImageSelectedEventHandler(ImageSelectView_OnImageSelectedEvent);
                this.picPopup.Child = img;
                // Opening the picture popup records the current background first, as the baseline
                // for the undo entry built in ImageSelectView_OnBackgroudChangedEvent.
                this.picPopup.Opened += new EventHandler(PicPopup_Opened);

                inited = true;
                // Falls back to the first canvas only when nothing is selected, so an existing
                // selection is kept.
                if (this.canvasListBox.SelectedItem == null && ViewModel.Canvas.Count>0)
                {
                    this.canvasListBox.SelectedItem = ViewModel.Canvas[0];
                }
            }
        }

        void ImageSelectView_OnImageSelectedEvent(string fileName)
        {
            CreateImage(fileName);
        }


        /// <summary>
        /// 添加图片
        /// </summary>
        /// <param name="fileName"></param>
        public void ImportImage(string fileName)
        {
            // When the canvas already holds images, the clear-images prompt is shown. The popup is
            // not awaited, so CreateImage below runs immediately in either case.
            CanvasModel model = this.canvasListBox.SelectedItem as CanvasModel;
            if (model.MyCanvas.ImageController.Children.OfType<Image>().Any())
            {
                var promptViewer = ServiceLocator.Current.GetInstance<ClearImagePromptView>();
                promptViewer.Init(model.MyCanvas.ImageController);

                PromptPopup.Child = promptViewer;
                PromptPopup.IsOpen = true;
                this.PromptPopup.UpdateLayout();
            }
            CreateImage(fileName);
        }

        /// <summary>
        /// 添加新图片
        /// </summary>
        /// <param name="fileName"></param>
        private void CreateImage(string fileName)
        {
            // Files that are empty or that System.Drawing cannot open are ignored silently.
            if (!string.IsNullOrEmpty(fileName) && IsImage(fileName))
            {
                // The cache name is the result of MD5Encrypt.EncryptFile plus ".png". When a file
                // with that name already exists, the conversion is skipped and the existing PNG is
                // reused.
                string imageKey = MD5Encrypt.EncryptFile(fileName, 16384) + ".png";
                string filePath = System.IO.Path.Combine(DrawingboardModule.ImageCatalog, imageKey);
                if (!System.IO.File.Exists(filePath))
                {
                    // Creates the cache directory on first use, because Image.Save fails when the
                    // target folder is missing.
                    DirectoryInfo info = new DirectoryInfo(System.IO.Path.GetDirectoryName(filePath));
                    if (!info.Exists)
                    {
                        info.Create();
                    }
                    using (System.Drawing.Image image = System.Drawing.Image.FromFile(fileName))
                    {
                        image.Save(filePath, ImageFormat.Png);
                    }
                }

                BitmapImage bitmap = new BitmapImage(new Uri(filePath, UriKind.Absolute));
                CanvasModel model = canvasListBox.SelectedItem as CanvasModel;
                ImageModel imageModel = new ImageModel();
                imageModel.KeyName = imageKey;
                // The new image's ZIndex is the child count before it is added, which places it
                // above the existing elements.
                imageModel.ZIndex = model.MyCanvas.mainCanvas.Children.Count;

                // An image that fits the canvas keeps its pixel size. Otherwise it is scaled down
                // uniformly to fit a box 100 units smaller than the canvas in each direction.
                if (bitmap.PixelWidth <= model.MyCanvas.ActualWidth
                    && bitmap.PixelHeight <= model.MyCanvas.ActualHeight)
                {
                    imageModel.Width = bitmap.PixelWidth;
                    imageModel.Height = bitmap.PixelHeight;
                }
                else
                {
                    var maxHeight = model.MyCanvas.ActualHeight - 100;
                    var maxWidth = model.MyCanvas.ActualWidth - 100;

                    var widthScale = bitmap.PixelWidth / maxWidth;
                    var heightScale = bitmap.PixelHeight / maxHeight;
                    // The larger ratio wins so both sides fit. For example, on a 1000x800 canvas a
                    // 2000x900 image gives ratios 2000/900≈2.22 and 900/700≈1.29. The scale is
                    // 2.22, so the image becomes 900x405.
                    var scale = Math.Max(widthScale, heightScale);
                    imageModel.Width = bitmap.PixelWidth / scale;
                    imageModel.Height = bitmap.PixelHeight / scale;
                }
                // Centers the image. In the example above, Left=(1000-900)/2=50 and
                // Top=(800-405)/2=197.5.
                imageModel.Left = (model.MyCanvas.ActualWidth - imageModel.Width) / 2;
                imageModel.Top = (model.MyCanvas.ActualHeight - imageModel.Height) / 2;
                model.MyCanvas.ImageController.Add(imageModel);
                // The index is read after ImageController.Add, so Children.Count - 1 is the last
                // slot of mainCanvas at that moment.
                ImageAddOrRemoveCmd cmd = new ImageAddOrRemoveCmd(imageModel, model.MyCanvas.ImageController, true, model.MyCanvas.mainCanvas.Children.Count - 1);
                model.MyCanvas.ViewModel.CommandMgr.Enqueue(cmd);
            }
        }

        /// <summary>
        /// Background state captured when the picture popup opens. It stays null until the popup
        /// has been opened once.
        /// </summary>
        private BackgroundModel oldBackgroundModel;
        /// <summary>
        /// 保存背景的原先设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PicPopup_Opened(object sender, EventArgs e)
        {
            oldBackgroundModel = new BackgroundModel();
            CanvasModel model = this.canvasListBox.SelectedItem as CanvasModel;
            // Maps the WPF stretch back to a picture mode: None is Center, Fill is Stretched and
            // Uniform is Filling. Any other Stretch value leaves PicMode at its default.
            switch(model.MyCanvas.ViewModel.BackgroudImage.Stretch)
            {
                case Stretch.None:
                    oldBackgroundModel.PicMode = PicModeTypes.Center;
                    break;
                case Stretch.Fill:
                    oldBackgroundModel.PicMode = PicModeTypes.Stretched;
                    break;
                case Stretch.Uniform:
                    oldBackgroundModel.PicMode = PicModeTypes.Filling;
                    break;
            }
            // TempImageName holds only the cache key, so it is joined with ImageCatalog to give
            // the picker a full path. An empty key is passed as null.
            oldBackgroundModel.FileName = model.MyCanvas.ViewModel.TempImageName;
            (((Popup)sender).Child as ImageSelectView).ViewModel.BackgroudFileName = String.IsNullOrEmpty(model.MyCanvas.ViewModel.TempImageName) ? null : System.IO.Path.Combine(DrawingboardModule.ImageCatalog, model.MyCanvas.ViewModel.TempImageName);
        }

        /// <summary>
        /// 更改背景
        /// </summary>
        /// <param name="fileName"></param>
        void ImageSelectView_OnBackgroudChangedEvent( string fileName, PicModeTypes mode, bool isEnd)
        {
            // Each call applies the background to the selected canvas right away. The isEnd flag
            // only decides whether an undo entry is recorded.
            CanvasModel model = this.canvasListBox.SelectedItem as CanvasModel;
            BitmapImage bitmap = null;
            string imageKey = null;
            // An empty fileName clears the background, because bitmap is still null there. A
            // non-empty name that is not an image leaves the Source unchanged and imageKey null.
            if (!String.IsNullOrEmpty(fileName))
            {
                if (IsImage(fileName))
                {
                    // Uses the same cache naming and conversion as CreateImage, so a file used as
                    // both image and background shares one PNG.
                    imageKey = MD5Encrypt.EncryptFile(fileName, 16384) + ".png";
                    string filePath = System.IO.Path.Combine(DrawingboardModule.ImageCatalog, imageKey);
                    if (!System.IO.File.Exists(filePath))
                    {
                        DirectoryInfo info = new DirectoryInfo(System.IO.Path.GetDirectoryName(filePath));
                        if (!info.Exists)
                        {
                            info.Create();
                        }
                        using (System.Drawing.Image image = System.Drawing.Image.FromFile(fileName))
                        {
                            image.Save(filePath, ImageFormat.Png);
                        }
                    }

                    bitmap = new BitmapImage(new Uri(filePath, UriKind.Absolute));
                    model.MyCanvas.ViewModel.BackgroudImage.Source = bitmap;
                }
            }
            else
            {
                model.MyCanvas.ViewModel.BackgroudImage.Source = bitmap;
            }
            switch (mode)
            {
                case PicModeTypes.Center:
                    // Center mode sizes the element to the bitmap's pixels and does not stretch
                    // it. Without a new bitmap the previous size is kept.
                    if (bitmap != null)
                    {
                        model.MyCanvas.ViewModel.BackgroudImage.Width = bitmap.PixelWidth;
                        model.MyCanvas.ViewModel.BackgroudImage.Height = bitmap.PixelHeight;
                    }
                    model.MyCanvas.ViewModel.BackgroudImage.Stretch = Stretch.None;
                    break;
                case PicModeTypes.Filling:
                    // NaN restores automatic sizing, so the Image takes the layout size and
                    // Stretch decides how the picture fills it.
                    model.MyCanvas.ViewModel.BackgroudImage.Width = double.NaN;
                    model.MyCanvas.ViewModel.BackgroudImage.Height = double.NaN;
                    model.MyCanvas.ViewModel.BackgroudImage.Stretch = Stretch.Uniform;
                    break;
                case PicModeTypes.Stretched:
                    model.MyCanvas.ViewModel.BackgroudImage.Width = double.NaN;
                    model.MyCanvas.ViewModel.BackgroudImage.Height = double.NaN;
                    model.MyCanvas.ViewModel.BackgroudImage.Stretch = Stretch.Fill;
                    break;
            }

            //如果背景改变，则添加一个撤销队列
            if (isEnd)
            {
                // Skips recording when both the old and new file names are empty, that is, when no
                // background existed before or after.
                if (!(String.IsNullOrEmpty(oldBackgroundModel.FileName) && String.IsNullOrEmpty(imageKey)))
                {
                    // Records only a real change. For example, the same key changing from Center
                    // to Stretched still differs by mode, so one BackgroundCmd is queued.
                    if (oldBackgroundModel.FileName != imageKey || mode != oldBackgroundModel.PicMode)
                    {
                        BackgroundModel newBackgroundModel = new BackgroundModel();
                        newBackgroundModel.FileName = imageKey;
                        newBackgroundModel.PicMode = mode;
                        BackgroundCmd cmd = new BackgroundCmd(model.MyCanvas.ViewModel, oldBackgroundModel, newBackgroundModel);
                        model.MyCanvas.ViewModel.CommandMgr.Enqueue(cmd);
                        // TempImageName is updated only when an undo entry is queued. It then
                        // becomes the baseline the next time the popup opens.
                        model.MyCanvas.ViewModel.TempImageName = imageKey;
                    }
                }
            }
        }

        /// <summary>
        /// 验证文件路径是否为图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool IsImage(string fileName)
        {
            try
            {
                // Any exception while loading, such as a missing file or an unsupported format,
                // counts as not an image. The loaded image is disposed at once, so the file is
                // decoded again by the caller.
                System.Drawing.Image.FromFile(fileName).Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// 视图模型
        /// </summary>
        [Import]
        public ContainerViewModel ViewModel
        {
            // Returns null when DataContext holds something other than a ContainerViewModel.
            get
            {
                return this.DataContext as ContainerViewModel;
            }
            set {
                // The view model is stored as DataContext, so the MEF import also sets the XAML
                // bindings.
                this.DataContext = value;
            }
        }

        /// <summary>
        /// 切换左右手
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void switchButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.IsLeft = !ViewModel.IsLeft;
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exitButton_Click(object sender, RoutedEventArgs e)
        {
            Window w = Window.GetWindow(this);
            w.Close();
        }

        /// <summary>
        /// 添加白板按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addButton_Click(object sender, RoutedEventArgs e)
        {
            // The limit of 10 canvases is enforced here. When the limit is reached, only a
            // notification is shown.
            if (ViewModel.Canvas.Count < 10)
            {
                AddCanvas();
            }
            else
            {
                UIUtility.Notification.Notify(string.Format("最多只能添加{0}张白板！", 10));
            }
        }

        /// <summary>
        /// 添加白板
        /// </summary>
        private void AddCanvas()
        {
            // Order is 1-based and equals the new count. Init hands the canvas the shared
            // DrawingContext before the canvas enters the collection.
            CanvasModel model = new CanvasModel();
            model.MyCanvas = ServiceLocator.Current.GetInstance<MainCanvasView>();
            model.Order = ViewModel.Canvas.Count + 1;
            model.MyCanvas.Init(ViewModel.DrawingContext);
            ViewModel.Canvas.Add(model);
            // Selects and scrolls to the new canvas, so adding one also switches to it.
            this.canvasListBox.SelectedItem = model;
            this.canvasListBox.ScrollIntoView(model);
        }

        /// <summary>
        /// 钢笔按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void penButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DrawingContext.OnOperationChanged(BoardOperateTypes.Pen);
            this.penPopup.IsOpen = true;
        }

        /// <summary>
        /// 删除白板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxWrap.Show("您确定删除该张白板吗?", "删除白板") == true)
            {
                // The clicked button's DataContext is the list item, so the deleted canvas is the
                // one whose button was pressed, not necessarily the selected one.
                CanvasModel model = (sender as FrameworkElement).DataContext as CanvasModel;
                model.MyCanvas.Dispose();
                ViewModel.Canvas.Remove(model);
                if (ViewModel.Canvas.Count > 0)
                {
                    // Renumbers the remaining canvases 1..n. Deleting the second of three leaves
                    // orders 1 and 2.
                    for (int i = 0; i < ViewModel.Canvas.Count; i++)
                    {
                        ViewModel.Canvas[i].Order = i + 1;
                    }
                    if (this.canvasListBox.SelectedItem == null)
                    {
                        this.canvasListBox.SelectedItem = ViewModel.Canvas[0];
                    }
                }
                else
                {
                    // Deleting the last canvas adds a fresh one right away, so the list is never
                    // left empty.
                    this.AddCanvas();
                }
            }
        }

        /// <summary>
        /// 上一张白板
        /// </summary>
        private void turnLeftButton_Click(object sender, RoutedEventArgs e)
        {
            SelectCanvas(canvasListBox.SelectedIndex - 1);
        }

        /// <summary>
        /// 下一张白板
        /// </summary>
        private void turnRightButton_Click(object sender, RoutedEventArgs e)
        {
            SelectCanvas(canvasListBox.SelectedIndex + 1);
        }

        private void SelectCanvas(int index)
        {
            // Indexes outside the collection are ignored, so paging past the first or last canvas
            // does nothing.
            if (index >= 0 && index < ViewModel.Canvas.Count)
            {
                this.canvasListBox.SelectedIndex = index;
                this.canvasListBox.ScrollIntoView(ViewModel.Canvas[index]);
            }
        }

        private void shapeButton_Click(object sender, RoutedEventArgs e)
        {
            this.shapePopup.IsOpen = true;
        }

        private void picButton_Click(object sender, RoutedEventArgs e)
        {
            this.picPopup.IsOpen = true;
        }

        private void mouseButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DrawingContext.OnOperationChanged(BoardOperateTypes.None);
        }

        private void eraserButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DrawingContext.OnOperationChanged(BoardOperateTypes.Eraser);
            this.eraserPopup.IsOpen = true;
        }

        private void redoButton_Click(object sender, RoutedEventArgs e)
        {
            CanvasModel model = canvasListBox.SelectedItem as CanvasModel;
            if (model != null)
            {
                model.MyCanvas.Redo();
            }
        }

        private void undoButton_Click(object sender, RoutedEventArgs e)
        {
            CanvasModel model = canvasListBox.SelectedItem as CanvasModel;
            if (model != null)
            {
                model.MyCanvas.Undo();
            }
        }

        private void clearButton_Click(object sender, RoutedEventArgs e)
        {
            CanvasModel model = canvasListBox.SelectedItem as CanvasModel;
            if (model != null)
            {
                model.MyCanvas.Clear();
            }
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            // The default file name is "Whiteboard" plus a yyyyMMddHHmmss timestamp in the desktop
            // folder. Only the selected canvas is exported, as JPEG.
            using (System.Windows.Forms.SaveFileDialog d = new System.Windows.Forms.SaveFileDialog())
            {
                d.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                d.Filter = "jpg(*.jpg;)|*.jpg;";
                string date = DateTime.Now.ToString("yyyyMMddHHmmss");
                d.FileName = "Whiteboard" + date;
                if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string fileName = d.FileName;
                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((canvasListBox.SelectedItem as CanvasModel).MyCanvas.GetBitmap());
                    bitmap.Save(fileName, ImageFormat.Jpeg);
                    bitmap.Dispose();
                }
            }
        }

        /// <summary>
        /// MEF calls this once the ViewModel import is set, so the first canvas is created before
        /// the control is loaded.
        /// </summary>
        public void OnImportsSatisfied()
        {
            this.AddCanvas();
        }

        public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
        {
            // Centers the prompt inside mainGrid using both actual sizes. If the child is not a
            // FrameworkElement, the offset stays at (0,0).
            FrameworkElement element = this.PromptPopup.Child as FrameworkElement;
            Point screenPoint = new Point();
            if (element != null)
            {
                screenPoint = new Point();
                screenPoint.X = (this.mainGrid.ActualWidth - element.ActualWidth) / 2;
                screenPoint.Y = (this.mainGrid.ActualHeight - element.ActualHeight) / 2;
            }

            return new CustomPopupPlacement[] { 
                        new CustomPopupPlacement(screenPoint, PopupPrimaryAxis.Horizontal)
                    };

        }



    }
}
