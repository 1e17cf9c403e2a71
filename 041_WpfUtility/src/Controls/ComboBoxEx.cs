using System.Windows.Controls;

namespace WpfUtility.Controls
{
    /// <summary>
    /// The combo box the views place in XAML; it adds nothing to ComboBox.
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
    }
}
