using System.Windows;
using System.Windows.Media;

namespace WpfUtility.Controls
{
    /// <summary>
    /// Finds the nearest ancestor of a type through the visual or the logical tree; null when
    /// there is none.
    /// </summary>
    public static class TreeHelperExtensions
    {
        public static T FindParentByVisual<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return parent as T;
        }

        public static T FindParentByLogical<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = LogicalTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
                parent = LogicalTreeHelper.GetParent(parent);
            return parent as T;
        }
    }
}
