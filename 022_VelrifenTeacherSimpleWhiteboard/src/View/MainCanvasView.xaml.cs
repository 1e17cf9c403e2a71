/*
 * Hosts an InkCanvas (mainCanvas) plus five shape controllers that draw on it, and turns every
 * stroke change, shape removal and clear into command items on the view model's command manager so
 * they can be undone and redone. Mouse input arrives through preview handlers on the control and
 * is handed to each controller in the order Init registered them. The DrawingboardContext sets the
 * canvas editing mode, cursor and pen or eraser size, and any later change to it is applied again
 * through its change event. Selection is held in two fields that are set by the controllers'
 * selection event, cleared by CancelSelect, and read by the Delete key handler. Init must run
 * after ViewModel has been imported, because it reads ViewModel.CommandMgr; a mouse move with the
 * left button held reads currentDrawingContext, which is also set there.
 */
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyCycle;
using Velrifen.TeacherSimple.Whiteboard.MyEllipse;
using Velrifen.TeacherSimple.Whiteboard.MyImage;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using Velrifen.TeacherSimple.Whiteboard.MyRectangle;
using Velrifen.TeacherSimple.Whiteboard.MySquare;
using Velrifen.TeacherSimple.Whiteboard.MyStroke;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;
using Velrifen.TeacherSimple.Whiteboard.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    [Export(typeof(MainCanvasView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MainCanvasView : UserControl, IDisposable
    {
        // 存储当前控制器
        List<BaseController> controllers = new List<BaseController>();
        // 绘制操作信息
        DrawingboardContext currentDrawingContext;
        // 选中的图形
        FrameworkElement currentSelectedFrameworkElement;
        // 选中的控制器
        BaseController currentSelectedBaseController;

        // 清空
        bool isClear = false;

        // 执行InkCanvas绘制的命令计数器，用于合并命令
        int editingOperationCount = 0;

        /// <summary>
        /// 图片控制器
        /// </summary>
        public ImageController ImageController { get; private set; }

        /// <summary>
        /// The view model is stored as the DataContext; the getter yields null when the DataContext
        /// holds any other type.
        /// </summary>
        [Import]
        public MainCanvasViewModel ViewModel {
            get { return DataContext as MainCanvasViewModel; }
            set { DataContext = value; }
        }

        public MainCanvasView()
        {
            InitializeComponent();

            this.PreviewMouseLeftButtonDown += MainCanvasView_PreviewMouseLeftButtonDown;
            this.PreviewMouseLeftButtonUp += MainCanvasView_PreviewMouseLeftButtonUp;
            this.PreviewMouseMove += MainCanvasView_PreviewMouseMove;
            // Ink input stays off until Init applies the drawing context through SettingInkCanvas.
            mainCanvas.EditingMode = InkCanvasEditingMode.None;
            mainCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
            mainCanvas.MouseUp += MainCanvas_MouseUp;
            mainCanvas.MouseLeftButtonDown += MainCanvas_MouseLeftButtonDown;
            this.PreviewKeyDown += MainCanvasView_PreviewKeyDown;
            this.Loaded += MainCanvasView_Loaded;
        }

        void MainCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            editingOperationCount++;
        }

        void MainCanvasView_Loaded(object sender, RoutedEventArgs e)
        {
            mainCanvas.Focus();
        }

        /// <summary>
        /// PreviewKeyDown tunnels, so Delete and Backspace reach this handler while focus sits on
        /// mainCanvas or any child of it.
        /// </summary>
        void MainCanvasView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                // The Contains check stops a second remove command for an element that is no
                // longer on the canvas.
                if (currentSelectedFrameworkElement != null && currentSelectedBaseController != null
                    && mainCanvas.Children.Contains(currentSelectedFrameworkElement))
                {
                    // The element's current z-index is handed to the controller's remove command
                    // together with the element.
                    int zIndex = Panel.GetZIndex(currentSelectedFrameworkElement);
                    CommandItem cmdItem = currentSelectedBaseController.GetRemoveCmd(currentSelectedFrameworkElement, zIndex);
                    if (cmdItem != null)
                    {
                        // The remove command is enqueued before OnRemoved is called.
                        ViewModel.CommandMgr.Enqueue(cmdItem);
                        currentSelectedBaseController.OnRemoved(currentSelectedFrameworkElement);
                    }
                }
                // The selection is dropped on every Delete or Backspace press, even when nothing
                // was removed.
                currentSelectedFrameworkElement = null;
                currentSelectedBaseController = null;
            }
        }

        /// <summary>
        /// 线条添加或删除时调用此方法
        /// </summary>
        void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            // Clear sets isClear so that emptying the strokes does not enqueue a separate command
            // here, because Clear has already recorded the removal inside its ClearCmd.
            if (isClear == false)
            {
                // The added and removed strokes are copied into new collections for the command.
                StrokeCollection added = new StrokeCollection(e.Added);
                StrokeCollection removed = new StrokeCollection(e.Removed);
                // The command is given the current editing mode and the gesture counter, so ink
                // and erase changes from one gesture share a count.
                CommandItem cmdItem = new StrokeAddedOrRemovedCmd(mainCanvas.Strokes, added, removed, mainCanvas.EditingMode, editingOperationCount);
                ViewModel.CommandMgr.Enqueue(cmdItem);
            }
        }

        void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click that reaches the canvas itself removes the selection adorners.
            CancelSelect();
        }
        public Bitmap GetBitmap()
        {
            Bitmap bitmap = null;
            using (MemoryStream memory = new MemoryStream())
            {
                double w = mainCanvas.ActualWidth;
                double h = mainCanvas.ActualHeight;
                // Pixel size is the canvas's actual size rounded. For example, 799.6 × 600.4 gives
                // 800 × 600 at 96 DPI, so one pixel equals one device-independent unit.
                RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)Math.Round(w), (int)Math.Round(h), 96d, 96d, PixelFormats.Default);
                // mainGrid holds the white ground and the background picture under the ink.
                renderBitmap.Render(mainGrid);
                var encoder = new JpegBitmapEncoder { Frames = { BitmapFrame.Create(renderBitmap) } };
                encoder.Save(memory);
                memory.Position = 0;
                // GDI+ needs the source stream for as long as an image built from it lives.
                // Copying into a new Bitmap gives a result that does not depend on the disposed
                // MemoryStream. The caller owns the returned Bitmap.
                using (System.Drawing.Image decoded = System.Drawing.Image.FromStream(memory))
                {
                    bitmap = new Bitmap(decoded);
                }
                memory.Close();
            }
            return bitmap;
        }

        public void Init(DrawingboardContext drawingContext)
        {
            currentDrawingContext = drawingContext;
            // Only this subscription is undone in Dispose.
            currentDrawingContext.OnChangedEvent += CurrentDrawingContext_OnChangedEvent;

            // All five controllers share the context, the canvas, its Children and the command
            // manager. Their registration order here is the order in which mouse events and Clear
            // reach them.
            SquareController squareController = new SquareController(drawingContext, this.mainCanvas, this.mainCanvas.Children, ViewModel.CommandMgr);
            squareController.OnShapeSelectedEvent += OnShapeSelectedEvent;
            controllers.Add(squareController);

            CycleController cycleController = new CycleController(drawingContext, this.mainCanvas, this.mainCanvas.Children, ViewModel.CommandMgr);
            cycleController.OnShapeSelectedEvent += OnShapeSelectedEvent;
            controllers.Add(cycleController);

            // The image controller is also exposed as a property, so other code can reach it
            // directly.
            ImageController = new ImageController(drawingContext, this.mainCanvas, this.mainCanvas.Children, ViewModel.CommandMgr);
            ImageController.OnShapeSelectedEvent += OnShapeSelectedEvent;
            controllers.Add(ImageController);

            EllipseController ellipseController = new EllipseController(drawingContext, this.mainCanvas, this.mainCanvas.Children, ViewModel.CommandMgr);
            ellipseController.OnShapeSelectedEvent += OnShapeSelectedEvent;
            controllers.Add(ellipseController);

            RectangleController rectangleController = new RectangleController(drawingContext, this.mainCanvas, this.mainCanvas.Children, ViewModel.CommandMgr);
            rectangleController.OnShapeSelectedEvent += OnShapeSelectedEvent;
            controllers.Add(rectangleController);

            // The current settings are applied at once, not only on the next change event.
            SettingInkCanvas(drawingContext);
        }

        public void Clear()
        {
            // An empty canvas with no temporary background leaves nothing to undo, so no ClearCmd
            // is queued.
            if (mainCanvas.Children.Count == 0 && string.IsNullOrEmpty(ViewModel.TempImageName) && mainCanvas.Strokes.Count == 0) return;
            isClear = true;

            List<CommandItem> cmdItems = new List<CommandItem>();
            // 清空之前临时背景图片
            if (string.IsNullOrEmpty(ViewModel.TempImageName) == false)
            {
                var oldBackgroundModel = new MyBackground.BackgroundModel();
                // Each of the three stretch modes maps to a picture mode. Any other Stretch value
                // leaves PicMode at its default.
                switch (ViewModel.BackgroudImage.Stretch)
                {
                    case Stretch.None: oldBackgroundModel.PicMode = PicModeTypes.Center; break;
                    case Stretch.Fill: oldBackgroundModel.PicMode = PicModeTypes.Stretched; break;
                    case Stretch.Uniform: oldBackgroundModel.PicMode = PicModeTypes.Filling; break;
                    default: break;
                }

                oldBackgroundModel.FileName = ViewModel.TempImageName;

                var newBackgroundModel = new MyBackground.BackgroundModel();
                // The new model has no file name and keeps the old picture mode, so undo restores
                // the old image with its old layout.
                newBackgroundModel.FileName = null;
                newBackgroundModel.PicMode = oldBackgroundModel.PicMode;

                var newBackgroundCmd = new MyBackground.BackgroundCmd(ViewModel,oldBackgroundModel,newBackgroundModel);
                cmdItems.Add(newBackgroundCmd);
            }

            if (mainCanvas.Strokes.Count > 0)
            {
                StrokeCollection added = new StrokeCollection();
                StrokeCollection removed = new StrokeCollection(mainCanvas.Strokes);
                // All current strokes are recorded as one removal made in EraseByPoint mode,
                // tagged with the current gesture count.
                CommandItem cmdItem = new StrokeAddedOrRemovedCmd(mainCanvas.Strokes, added, removed, InkCanvasEditingMode.EraseByPoint, editingOperationCount);
                cmdItems.Add(cmdItem);
            }

            // 查找控制器中需要删除图形的所有删除命令
            List<Tuple<int, CommandItem>> removeCmdList = new List<Tuple<int, CommandItem>>();
            foreach (var controller in controllers)
            {
                var dicRemoveCmd = controller.GetAllRemoveCmd();
                if (dicRemoveCmd != null && dicRemoveCmd.Count > 0)
                {
                    foreach (var item in dicRemoveCmd)
                    {
                        removeCmdList.Add(new Tuple<int, CommandItem>(item.Key, item.Value));
                    }
                }
            }
            // 把已经删除的图形，按zindex从小到大进行排序，保证撤销时后添加的图形后恢复
            if (removeCmdList.Count > 0)
            {
                // The remove commands are sorted by ascending z-index. For example, shapes at z 3,
                // 1, 2 are added as 1, 2, 3. OrderBy is stable, so shapes with equal z-index keep
                // the controller order.
                foreach (var item in removeCmdList.OrderBy(x => x.Item1))
                {
                    cmdItems.Add(item.Item2);
                }
            }

            // The background, stroke and shape commands go into one ClearCmd, so a single undo
            // reverses the whole clear.
            ClearCmd clearCmd = new ClearCmd(cmdItems.ToArray());
            ViewModel.CommandMgr.Enqueue(clearCmd);

            // The command is queued before the canvas is emptied, so the removes it lists were
            // built from the full canvas.
            mainCanvas.Children.Clear();
            mainCanvas.Strokes.Clear();
            ViewModel.BackgroudImage.Source = null;
            ViewModel.TempImageName = null;

            // Each controller resets its own state after the shared Children collection has been
            // cleared.
            foreach (var controller in controllers)
            {
                controller.Clear();
            }
            // isClear is reset only at the end; an exception partway through would leave stroke
            // recording switched off.
            isClear = false;
        }

        public void Redo()
        {
            ViewModel.CommandMgr.Redo();
        }

        public void Undo()
        {
            ViewModel.CommandMgr.Undo();
        }

        void OnShapeSelectedEvent(BaseController baseController, FrameworkElement fe)
        {
            // Selecting the element that is already selected keeps its adorners. Selecting a
            // different one first removes the adorners of the previous element.
            if (fe != currentSelectedFrameworkElement)
            {
                CancelSelect();
                currentSelectedFrameworkElement = fe;
                this.currentSelectedBaseController = baseController;
            }
            // Focus moves back to the canvas so that later Delete or Backspace presses reach the
            // preview key handler.
            mainCanvas.Focus();
        }

        /// <summary>
        /// Only the element field is reset here; the controller field keeps its value. The Delete
        /// handler requires both fields, so a null element is enough to block removal.
        /// </summary>
        void CancelSelect()
        {
            if (currentSelectedFrameworkElement != null)
            {
                // The adorner layer can be null when the element has no ancestor that supplies
                // one, and then only the field is reset.
                var adornerLayer = AdornerLayer.GetAdornerLayer(currentSelectedFrameworkElement);
                if (adornerLayer != null)
                {
                    var adorners = adornerLayer.GetAdorners(currentSelectedFrameworkElement);
                    if (adorners != null && adorners.Length > 0)
                    {
                        foreach (var item in adorners)
                        {
                            adornerLayer.Remove(item);
                        }
                    }
                }
                currentSelectedFrameworkElement = null;
            }
        }

        /// <summary>
        /// Scales the source image to a length × length square. For example, eraser size 10 gives a
        /// 20 × 20 cursor, the same size as the eraser shape. The source bitmap is not disposed
        /// here.
        /// </summary>
        private Cursor GetEraserCursor(Bitmap oldBm, int length)
        {
            System.Drawing.Size size = new System.Drawing.Size(length, length);
            Bitmap bm = new Bitmap(size.Width, size.Height);
            Graphics g = Graphics.FromImage(bm);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(oldBm, new System.Drawing.Rectangle(0, 0, size.Width, size.Height), 0, 0, oldBm.Width, oldBm.Height, GraphicsUnit.Pixel);
            g.Dispose();
            var cursor = BitmapCursor.CreateBmpCursor(bm);
            bm.Dispose();
            return cursor;
        }

        private Cursor GetPenCursor(System.Windows.Media.Color color, Bitmap oldBm, int radius)
        {
            int hDistance = 56;
            // For example, radius 4 gives a 64 × 64 canvas with middle 32.
            int length = hDistance + radius * 2;
            const int vDistance = 28;
            int middle = length / 2;
            Bitmap bm = new Bitmap(length, length);
            Graphics g = Graphics.FromImage(bm);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
            g.InterpolationMode = InterpolationMode.High;
            // The 28 × 28 pen image is drawn at x = 28 + radius and y = 0, so with radius 4 its
            // left edge lies on the centre column 32, above and to the right of the dot.
            g.DrawImage(oldBm, hDistance / 2 + radius, 0, vDistance, vDistance);
            using (var brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B)))
            {
                // A filled circle of diameter 2 × radius, centred on the middle point, previews
                // the stroke colour and size.
                g.FillEllipse(brush, middle - radius, middle - radius, radius * 2, radius * 2);
            }

            g.Flush();
            g.Dispose();

            var cursor = BitmapCursor.CreateBmpCursor(bm);
            bm.Dispose();
            // The source bitmap is disposed here, so the caller must not use it again.
            oldBm.Dispose();
            return cursor;
        }

        private void SettingInkCanvas(DrawingboardContext drawingboardContext)
        {
            if (drawingboardContext.BoardOperate == BoardOperateTypes.Pen)
            {
                mainCanvas.EditingMode = InkCanvasEditingMode.Ink;
                mainCanvas.UseCustomCursor = true;
                // The pen colour comes from a string parsed by the WPF ColorConverter, such as
                // "#FF0000" for red.
                var c = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(drawingboardContext.CurrentPenColor);
                mainCanvas.Cursor = GetPenCursor(c, Properties.Resources.pen_cursor, drawingboardContext.CurrentPenSize);
                mainCanvas.DefaultDrawingAttributes.Width = drawingboardContext.CurrentPenSize;
                mainCanvas.DefaultDrawingAttributes.Height = drawingboardContext.CurrentPenSize;
                mainCanvas.DefaultDrawingAttributes.Color = c;
                // Switching to pen or eraser mode removes the adorners from the selected shape.
                CancelSelect();
            }
            else if (drawingboardContext.BoardOperate == BoardOperateTypes.None)
            {
                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                mainCanvas.UseCustomCursor = true;
                // In None mode ink is off, the SizeAll cursor is shown and the current selection
                // is kept.
                mainCanvas.Cursor = Cursors.SizeAll;
            }
            else if (drawingboardContext.BoardOperate == BoardOperateTypes.Eraser)
            {
                mainCanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
                mainCanvas.UseCustomCursor = true;
                // The eraser square's side is twice the eraser size. For example, size 10 gives a
                // 20 × 20 erase area, which matches the cursor.
                mainCanvas.EraserShape = new RectangleStylusShape(drawingboardContext.CurrentEraserSize * 2, drawingboardContext.CurrentEraserSize * 2);
                mainCanvas.Cursor = GetEraserCursor(Properties.Resources.eraser_cursor, drawingboardContext.CurrentEraserSize * 2);
                mainCanvas.DefaultDrawingAttributes.Width = drawingboardContext.CurrentEraserSize;
                mainCanvas.DefaultDrawingAttributes.Height = drawingboardContext.CurrentEraserSize;
                CancelSelect();
            }
            else
            {
                // Any other operation turns ink input off and restores the default cursor, so the
                // controllers handle the drawing.
                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                mainCanvas.UseCustomCursor = false;
                CancelSelect();
            }
        }

        void CurrentDrawingContext_OnChangedEvent(object sender, EventArgs e)
        {
            // The sender is taken as the updated context and passed on as it is.
            var drawingContext = sender as DrawingboardContext;
            // 设置文档的配置样式
            SettingInkCanvas(drawingContext);
        }

        void MainCanvasView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point clickedPoint = e.GetPosition(mainCanvas);
            // Moves are forwarded only while the left button is held and an operation other than
            // None is active. Positions are relative to mainCanvas.
            if (e.LeftButton == MouseButtonState.Pressed && currentDrawingContext.BoardOperate != BoardOperateTypes.None)
            {
                foreach (var item in controllers)
                {
                    item.OnMouseMove(clickedPoint, e);
                }
            }
        }

        void MainCanvasView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point clickedPoint = e.GetPosition(mainCanvas);
            // Button release is forwarded to every controller with no check, so each one can
            // finish or cancel its own gesture.
            foreach (var item in controllers)
            {
                item.OnMouseLeftButtonUp(clickedPoint, e);
            }
        }

        void MainCanvasView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point clickedPoint = e.GetPosition(mainCanvas);
            // Presses are forwarded to every controller, in registration order, only while the
            // left button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                foreach (var item in controllers)
                {
                    item.OnMouseLeftButtonDown(clickedPoint, e);
                }
            }
        }

        public void Dispose()
        {
            // The check covers a view that is disposed without Init ever having run.
            if (currentDrawingContext != null)
            {
                currentDrawingContext.OnChangedEvent -= CurrentDrawingContext_OnChangedEvent;
            }
        }


    }
}
