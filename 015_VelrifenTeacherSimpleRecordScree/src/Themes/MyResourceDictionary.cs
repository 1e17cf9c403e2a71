/*
 * Resource dictionary that loads its content from a theme folder chosen when the application runs.
 * It asks the theme configuration for the current name, falls back to "Yellow" when that is empty,
 * and formats the name into a pack URI. Nothing is loaded in the designer.
 */
using System;
using System.Windows;
using UIUtility;
using System.ComponentModel;

namespace Velrifen.TeacherSimple.RecordScreen.Themes
{
    public class MyResourceDictionary : ResourceDictionary
    {
        public MyResourceDictionary()
        {
            const string path = @"pack://application:,,,/Velrifen.TeacherSimple.RecordScreen;component/Themes/{0}/Generic.xaml";
            // Reads the default of the design-mode property, which is true only inside a designer,
            // so no pack URI is resolved there.
            bool isInDesignMode = (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
            if (!isInDesignMode)
            {
                var theme_name = ThemeConfig.GetCurrentThemeName();
                if (string.IsNullOrEmpty(theme_name))
                {
                    theme_name = "Yellow";
                }
                base.Source = new Uri(string.Format(path, theme_name));
            }
        }

        /// <summary>
        /// A Source set in XAML runs after the constructor and replaces the theme-based source.
        /// </summary>
        public new Uri Source
        {
            get { return base.Source; }
            set { base.Source = value; }
        }
    }
}
