using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Interop;
using System.Windows.Media;
using ScreenPostil.ViewModels;

namespace ScreenPostil.View
{
    /// <summary>
    /// Screen annotation: an ink layer over the primary screen in a transparent topmost window.
    /// Pen, eraser and cursor modes; every stroke change (drawn, erased, cleared) can be undone and
    /// redone. The overlay window never takes activation, so the toolbar stays above it.
    /// </summary>
    public class PostilView : UserControl
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_NOACTIVATE = 0x08000000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private readonly InkCanvas inkCanvas;
        private Window window;
        private readonly Stack<StrokeCollectionChangedEventArgs> undoStack = new Stack<StrokeCollectionChangedEventArgs>();
        private readonly Stack<StrokeCollectionChangedEventArgs> redoStack = new Stack<StrokeCollectionChangedEventArgs>();
        private bool replaying;

        public PostilView()
        {
            ViewModel = new PostilViewModel();
            inkCanvas = new InkCanvas();
            inkCanvas.Background = null;
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
            inkCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
            Content = inkCanvas;
        }

        public PostilViewModel ViewModel { get; private set; }

        /// <summary>
        /// Puts the overlay on screen; the owner (the toolbar) is brought back above it.
        /// </summary>
        public void Show(Window owner)
        {
            if (window == null)
            {
                window = new Window();
                window.WindowStyle = WindowStyle.None;
                window.AllowsTransparency = true;
                window.Background = Brushes.Transparent;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowInTaskbar = false;
                window.ShowActivated = false;
                window.Topmost = true;
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = 0;
                window.Top = 0;
                window.Width = SystemParameters.PrimaryScreenWidth;
                window.Height = SystemParameters.PrimaryScreenHeight;
                window.SourceInitialized += Window_SourceInitialized;
                window.Content = this;
                window.Closed += Window_Closed;
                window.Show();
                ViewModel.IsShowed = true;
            }

            if (owner != null)
            {
                owner.Activate();
            }
        }

        public void Close()
        {
            if (window != null)
            {
                window.Close();
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            SetWindowLong(handle, GWL_EXSTYLE, GetWindowLong(handle, GWL_EXSTYLE) | WS_EX_NOACTIVATE);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            window.Content = null;
            window = null;
            ViewModel.IsShowed = false;
        }

        public void ChangeToPen(double size, Color color)
        {
            ViewModel.CurrentPenSize = size;
            ViewModel.CurrentPenColor = color;
            DrawingAttributes attributes = new DrawingAttributes();
            attributes.Width = size;
            attributes.Height = size;
            attributes.Color = color;
            attributes.FitToCurve = true;
            inkCanvas.DefaultDrawingAttributes = attributes;
            SetInput(true);
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
        }

        public void ChangeToEraser(double size)
        {
            ViewModel.CurrentEraserSize = size;
            inkCanvas.EraserShape = new EllipseStylusShape(size, size);
            SetInput(true);
            // A new eraser shape takes effect only after the editing mode is set again.
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
            inkCanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
        }

        /// <summary>
        /// Cursor mode: the strokes stay on screen and the mouse reaches the windows below.
        /// </summary>
        public void ChangeToNone()
        {
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
            SetInput(false);
        }

        public void Clear()
        {
            inkCanvas.Strokes.Clear();
        }

        public void Undo()
        {
            if (undoStack.Count > 0)
            {
                var change = undoStack.Pop();
                Replay(change.Added, change.Removed);
                redoStack.Push(change);
            }
        }

        public void Redo()
        {
            if (redoStack.Count > 0)
            {
                var change = redoStack.Pop();
                Replay(change.Removed, change.Added);
                undoStack.Push(change);
            }
        }

        private void Replay(StrokeCollection toRemove, StrokeCollection toAdd)
        {
            replaying = true;
            try
            {
                inkCanvas.Strokes.Remove(toRemove);
                inkCanvas.Strokes.Add(toAdd);
            }
            finally
            {
                replaying = false;
            }
        }

        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            if (!replaying)
            {
                undoStack.Push(e);
                redoStack.Clear();
            }
        }

        /// <summary>
        /// A nearly transparent background catches the mouse over the whole screen; with none,
        /// clicks go through the transparent window.
        /// </summary>
        private void SetInput(bool catchMouse)
        {
            inkCanvas.Background = catchMouse ? new SolidColorBrush(Color.FromArgb(1, 255, 255, 255)) : null;
        }
    }
}
