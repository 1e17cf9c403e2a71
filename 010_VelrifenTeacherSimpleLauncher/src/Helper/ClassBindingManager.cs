/*
 * Saves and loads the device's class binding in classbinding.ini under the application's base
 * directory, using the "classbinding" section.
 */
using System;
using System.IO;
using Utility.SettingsProvider;

namespace Velrifen.TeacherSimple.Launcher.Helper
{
    public class ClassBindingManager
    {
        SettingProvider settingProvider;
        public ClassBindingManager()
        {
            settingProvider = new SettingProvider(
                Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,"classbinding.ini"), "classbinding", false, 100);
        }
        /// <summary>
        /// A null model is ignored, so a binding already in the file is never cleared through this
        /// method.
        /// </summary>
        public void Binding(ClassBindingModel classBindingModel)
        {
            if (classBindingModel!=null)
            {
                settingProvider.SaveSettings(classBindingModel);
            }
        }

        /// <summary>
        /// Returns whatever the settings provider reads from the file. Members marked SaveIgnore
        /// are not among the saved values.
        /// </summary>
        public ClassBindingModel Get()
        {
           return settingProvider.GetSettings<ClassBindingModel>();
        }


    }
}
