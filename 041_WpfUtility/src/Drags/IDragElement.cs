using System.Windows;

namespace WpfUtility.Drags
{
    /// <summary>
    /// An object carried in a drag's data that handles the drag passing over and being dropped on
    /// the element named by sender.
    /// </summary>
    public interface IDragElement
    {
        void OnDragOver(object sender, DragEventArgs e);

        void OnDrop(object sender, DragEventArgs e);
    }
}
