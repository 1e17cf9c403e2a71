using System.Windows.Controls;

namespace WpfUtility.Controls
{
    /// <summary>
    /// Gives the display height of one item of an items control.
    /// </summary>
    public delegate double GetItemHeightEventHandler(ItemsControl itemsControl, object item);
}
