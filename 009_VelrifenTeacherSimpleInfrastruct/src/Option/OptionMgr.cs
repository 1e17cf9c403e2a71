using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Utility.SettingsProvider;

namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// Keeps every option class in setting.ini beside the exe: section = class name, key =
    /// property, value = JSON literal, the file UrlProgram writes. Each GetSettings call returns a
    /// new object read from the file.
    /// </summary>
    public class OptionMgr
    {
        private static readonly OptionMgr instance = new OptionMgr();

        private readonly object locker = new object();
        private readonly SettingProvider provider;

        private OptionMgr()
        {
            provider = new SettingProvider(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setting.ini"), null, true, 0);
        }

        public static OptionMgr Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Raised after a save that changed something; the sender is the saved option object.
        /// </summary>
        public event EventHandler OptionChangedEvent;

        public T GetSettings<T>() where T : BasicOption, new()
        {
            return provider.GetSettings<T>();
        }

        /// <summary>
        /// Writes the option and returns one record per property whose value differs from the
        /// stored one (a missing key counts as the class default).
        /// </summary>
        public List<OptionChange> SaveSettings(BasicOption option)
        {
            Type type = option.GetType();
            List<OptionChange> changes = new List<OptionChange>();
            lock (locker)
            {
                object stored = provider.GetSettings(type);
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0 || property.IsDefined(typeof(SaveIgnoreAttribute), true))
                        continue;
                    if (!Equals(property.GetValue(stored, null), property.GetValue(option, null)))
                    {
                        changes.Add(new OptionChange(new OptionDescription(type, property, property.IsDefined(typeof(RestartAttribute), true))));
                    }
                }
                provider.SaveSettings(option);
            }
            if (changes.Count > 0)
            {
                var handler = OptionChangedEvent;
                if (handler != null)
                    handler(option, EventArgs.Empty);
            }
            return changes;
        }
    }
}
