// Stand-in for WindowGlows.GlowManager (a window-glow library no registry serves): it keeps the
// glow settings on the window as attached properties and draws no glow.
using System.Windows;
using System.Windows.Media;

namespace WindowGlows
{
    public static class GlowManager
    {
        public static readonly DependencyProperty EnableGlowProperty =
            DependencyProperty.RegisterAttached("EnableGlow", typeof(bool), typeof(GlowManager), new PropertyMetadata(false));

        public static readonly DependencyProperty ActiveGlowBrushProperty =
            DependencyProperty.RegisterAttached("ActiveGlowBrush", typeof(Brush), typeof(GlowManager), new PropertyMetadata(null));

        public static readonly DependencyProperty InactiveGlowBrushProperty =
            DependencyProperty.RegisterAttached("InactiveGlowBrush", typeof(Brush), typeof(GlowManager), new PropertyMetadata(null));

        public static void SetEnableGlow(Window window, bool value)
        {
            window.SetValue(EnableGlowProperty, value);
        }

        public static void SetActiveGlowBrush(Window window, Brush value)
        {
            window.SetValue(ActiveGlowBrushProperty, value);
        }

        public static void SetInactiveGlowBrush(Window window, Brush value)
        {
            window.SetValue(InactiveGlowBrushProperty, value);
        }
    }
}
