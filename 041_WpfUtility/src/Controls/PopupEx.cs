using System.Windows.Controls.Primitives;

namespace WpfUtility.Controls
{
    /// <summary>
    /// The popup the views place in XAML; it adds nothing to Popup.
    /// </summary>
    public class PopupEx : Popup
    {
    }
}
