/*
 * Supplies the default busy indicators. DefaultBusyIndicator hands out a LoadingWait element for
 * in-place use or a LoadingWaitWindow for modal use. The window attaches itself to an owner while
 * it is being constructed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Microsoft.Practices.ServiceLocation;
using Utility;
using System.Timers;
namespace UIUtility.DefaultIndicatorImpl
{
    internal class DefaultBusyIndicator : IBusyIndicator
    {
        public DefaultBusyIndicator()
        {
        }
        public FrameworkElement GetContentIndicator()
        {
            // A new instance on each call, so every run gets its own indicator to add or close.
            return new LoadingWait();
        }
        public Window GetWindowIndicator()
        {
            return new LoadingWaitWindow();
        }
    }
    /// <summary>
    /// LoadingWaitWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    internal partial class LoadingWaitWindow : Window
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern IntPtr GetActiveWindow();
        internal LoadingWaitWindow()
        {
            this.InitializeComponent();

            // A freshly constructed window has no owner, so this branch always runs here.
            if (this.Owner == null)
            {
                // The thread's active window, which need not be a WPF window, becomes the native
                // owner. Otherwise the main window is used, skipped when it is this window because
                // a window cannot own itself.
                IntPtr topHwnd = LoadingWaitWindow.GetActiveWindow();
                if (topHwnd != IntPtr.Zero)
                {
                    System.Windows.Interop.WindowInteropHelper interop = new System.Windows.Interop.WindowInteropHelper(this);
                    interop.Owner = topHwnd;
                }
                else
                {
                    if (System.Windows.Application.Current.MainWindow != this)
                    {
                        this.Owner = System.Windows.Application.Current.MainWindow;
                    }
                }
            }
           
        }
    }
}
