/*
 * Swaps a window's language strings by loading a per-language ResourceDictionary from the assembly
 * and keeping the one it last applied merged into the window's resources. ApplyLanguage gets the
 * dictionary from a loader that caches each result by language key, then replaces the previously
 * merged one.
 */
using SetupSimpleCustom;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SetupSimpleCustom.Localization
{
    public class LangManager
    {
        private ResourceDictionary currentResource = null;
        private Window window = null;
        private Dictionary<string, ResourceDictionary> resDic = new Dictionary<string, ResourceDictionary>();

        public LangManager(Window mainWindow)
        {
            window = mainWindow;
        }

        public void ApplyLanguage(string lang)
        {
            ResourceDictionary resDictionary = GetLanguageResourceDictionary(lang);

            // A missing or failed dictionary leaves the current language in place.
            if (resDictionary == null) return;

            if (currentResource != null)
            {
                // Reapplying a language is a no-op, because the cache returns the same dictionary
                // instance.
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
        }

        private ResourceDictionary GetLanguageResourceDictionary(string lang)
        {
            ResourceDictionary ret = null;
            // A null from a failed load is cached too, so that language is not retried and its
            // error is shown only once.
            if (!resDic.ContainsKey(lang))
            {
                string path = "/SetupSimpleCustom;component/Localization/{0}/Generic.xaml";
                // For lang "en-US" this yields
                // "/SetupSimpleCustom;component/Localization/en-US/Generic.xaml".
                string file = string.Format(path, lang);

                try
                {
                    ret = Application.LoadComponent(new Uri(file, UriKind.RelativeOrAbsolute)) as ResourceDictionary;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }

                resDic.Add(lang, ret);
            }
            else
            {
                ret = resDic[lang];
            }
            return ret;
        }
    }
}
