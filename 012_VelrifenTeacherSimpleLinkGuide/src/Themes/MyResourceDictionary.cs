/*
 * A resource dictionary that, at run time, loads the current theme's Generic.xaml from this
 * assembly and falls back to Yellow when no theme name is set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using UIUtility;
namespace Velrifen.TeacherSimple.LinkGuide.Themes
{
    public class MyResourceDictionary : ResourceDictionary
    {
        public MyResourceDictionary()
        {
            string _pathPattern = "pack://application:,,,/Velrifen.TeacherSimple.LinkGuide;component/Themes/{0}/Generic.xaml";

           
            // The metadata default of IsInDesignMode is true only inside the designer, so Source
            // is set only at run time.
            bool dd = (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
            if (!dd)
            {
                string themeName = ThemeConfig.GetCurrentThemeName();
                if (string.IsNullOrEmpty(themeName))
                    themeName = "Yellow";
                base.Source = new Uri(string.Format(_pathPattern, themeName));
            }
        }

        public new Uri Source
        {
            get { return base.Source; }
            set { base.Source = value; }
        }
    }
}
