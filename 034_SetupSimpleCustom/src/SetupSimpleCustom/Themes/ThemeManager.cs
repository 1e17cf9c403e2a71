/*
 * Switches a window's look by merging one theme ResourceDictionary at a time into its resources
 * and setting a matching window icon. ApplyTheme gets the dictionary from a per-name cache, swaps
 * out the last one it merged, then loads the icon.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace SetupSimpleCustom.Themes
{
    public class ThemeManager
    {
        public const string YellowTheme = "Yellow";
        public const string GreyblueTheme = "Greyblue";

        private ResourceDictionary currentResource = null;
        private Window window = null;

        public ThemeManager(Window mainWindow)
        {
            window = mainWindow;
        }

        private Dictionary<string, ResourceDictionary> resDic = new Dictionary<string, ResourceDictionary>();

        public void ApplyTheme(string name)
        {
            ResourceDictionary resDictionary = GetThemeResourceDictionary(name);
            // A null result, where the XAML did not yield a ResourceDictionary, leaves both theme
            // and icon unchanged.
            if (resDictionary == null)
            {
                return;
            }
            if (currentResource != null)
            {
                if (currentResource != resDictionary)
                {
                    window.Resources.MergedDictionaries.Remove(currentResource);
                    window.Resources.MergedDictionaries.Add(resDictionary);
                    currentResource = resDictionary;
                }
            }
            else
            {
                window.Resources.MergedDictionaries.Add(resDictionary);
                currentResource = resDictionary;
            }
            // The icon is reloaded on every call, even when the dictionary did not change; for
            // "Yellow" the pack URI ends in "Themes/appIcon_Yellow.png".
            window.Icon = new BitmapImage(new Uri(string.Format("pack://application:,,,/SetupSimpleCustom;component/Themes/appIcon_{0}.png", name), UriKind.RelativeOrAbsolute));
        }

        private ResourceDictionary GetThemeResourceDictionary(string theme)
        {
            ResourceDictionary ret = null;
            if (!resDic.ContainsKey(theme))
            {
                // A load failure is not caught here and propagates to the caller of ApplyTheme
                // before anything is cached, so a later call retries it; "Yellow" maps to
                // "Themes/YellowResource.xaml".
                ret = Application.LoadComponent(new Uri(string.Format("/SetupSimpleCustom;component/Themes/{0}Resource.xaml", theme), UriKind.Relative)) as ResourceDictionary;
                resDic.Add(theme, ret);
            }
            else
            {
                ret = resDic[theme];
            }
            return ret;
        }
    }
}
