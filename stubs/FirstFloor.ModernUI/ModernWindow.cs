// Stand-in for Modern UI for WPF's ModernWindow (not served): a plain Window, reachable from XAML
// through the library's namespace URI.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Windows.Controls")]

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class ModernWindow : Window
    {
    }
}
