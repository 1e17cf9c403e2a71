/*
 * Static entry to the theme in use. With no IThemeConfig set at start-up no theme is chosen, and
 * the name is null, so the views fall back to their default theme.
 */
namespace UIUtility
{
    public static class ThemeConfig
    {
        public static IThemeConfig Instance { get; set; }

        public static string GetCurrentThemeName()
        {
            return Instance == null ? null : Instance.GetCurrentThemeName();
        }
    }
}
