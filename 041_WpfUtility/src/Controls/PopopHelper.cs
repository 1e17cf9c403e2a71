using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace WpfUtility.Controls
{
    /// <summary>
    /// Places a popup at a target element and keeps it there: a popup does not follow its target
    /// when the window moves, so each move of the target's window nudges the popup to re-place it.
    /// </summary>
    public static class PopopHelper
    {
        public static void SetPopupPlacementTarget(Popup popup, FrameworkElement target)
        {
            popup.PlacementTarget = target;
            Window window = Window.GetWindow(target);
            if (window == null)
                return;
            EventHandler replace = (s, e) =>
            {
                if (popup.IsOpen)
                {
                    double offset = popup.HorizontalOffset;
                    popup.HorizontalOffset = offset + 1;
                    popup.HorizontalOffset = offset;
                }
            };
            window.LocationChanged += replace;
            window.SizeChanged += (s, e) => replace(s, e);
        }
    }
}
