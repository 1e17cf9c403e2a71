/*
 * Builds a resource dictionary whose Source is the Generic.xaml of the current theme, so merging
 * it brings in that theme's resources; the Source property only forwards to the base.
 */
using System.ComponentModel;
using System.Windows;
using UIUtility;

namespace Velrifen.TeacherSimple.GeneralSetting.Themes
{
    public class MyResourceDictionary : ResourceDictionary
    {
        public MyResourceDictionary()
        {
            var resourceUri = "pack://application:,,,/Velrifen.TeacherSimple.GeneralSetting;component/Themes/{0}/Generic.xaml";
            // The metadata default of IsInDesignModeProperty is true only inside a designer, so no
            // theme is loaded there. At run time an empty theme name falls back to Yellow, and a
            // theme named Blue gives a URI ending in Themes/Blue/Generic.xaml.
            if (!(System.Boolean)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
            {
                var themeName = ThemeConfig.GetCurrentThemeName();
                if (string.IsNullOrEmpty(themeName))
                {
                    themeName = "Yellow";
                }

                this.Source = new System.Uri(string.Format(resourceUri, themeName));
            }
        }

        public new System.Uri Source
        {
            get
            {
                return base.Source;
            }
            set
            {
                base.Source = value;
            }
        }
    }
}
