/*
 * Sets this dictionary's source to the current theme's Generic.xaml in the StudentFile assembly.
 * It uses the Yellow theme folder when the theme config returns no name, and loads nothing in
 * design mode.
 */
namespace Velrifen.TeacherSimple.StudentFile.Themes
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    public class MyResourceDictionary : ResourceDictionary
    {
        public MyResourceDictionary()
        {
            const string CONST_RES_URL = "pack://application:,,,/Velrifen.TeacherSimple.StudentFile;component/Themes/{0}/Generic.xaml";
            if (!(bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
            {
                string themeName = UIUtility.ThemeConfig.GetCurrentThemeName();
                if (string.IsNullOrEmpty(themeName))
                {
                    themeName = "Yellow";
                }
                this.Source = new Uri(string.Format(CONST_RES_URL, themeName));
            }
        }

        /// <summary>
        /// Re-declares Source only to forward both accessors to the base property unchanged.
        /// </summary>
        public new Uri Source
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
