/*
 * Reports the name of the theme currently in use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace UIUtility
{
    public interface IThemeConfig
    {
        string GetCurrentThemeName();
    }
}
