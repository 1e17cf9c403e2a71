/*
 * Supplies a busy indicator either as an element to lay over content or as a window.
 */
using System.Windows;

namespace UIUtility
{
    public interface IBusyIndicator
    {   
        FrameworkElement GetContentIndicator();
        Window GetWindowIndicator();
    }
}
