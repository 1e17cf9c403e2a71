using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using Utility.Serialize;

namespace Utility.SettingsProvider
{
    /// <summary>
    /// Keeps the public read-write properties of a settings object in an INI file: one key per
    /// property, the value a JSON literal (as DataContractJsonSerializer writes it). The section is
    /// the one given, or the class name when sectionByType is set.
    /// </summary>
    public class SettingProvider
    {
        private readonly string iniFile;
        private readonly string section;
        private readonly bool sectionByType;
        private readonly int maxValueLength;

        public SettingProvider(string iniFile, string section, bool sectionByType, int maxValueLength)
        {
            this.iniFile = iniFile;
            this.section = section;
            this.sectionByType = sectionByType;
            this.maxValueLength = maxValueLength;
        }

        public void SaveSettings(object settings)
        {
            string sectionName = SectionOf(settings.GetType());
            foreach (var property in SavedProperties(settings.GetType()))
            {
                INIHelper.INIWriteValue(iniFile, sectionName, property.Name, ToJson(property.GetValue(settings, null), property.PropertyType));
            }
        }

        public T GetSettings<T>() where T : new()
        {
            return (T)GetSettings(typeof(T));
        }

        /// <summary>
        /// A new object of the type, with each property found in the file read back; a missing or
        /// unreadable value leaves the property's default.
        /// </summary>
        public object GetSettings(Type type)
        {
            object settings = Activator.CreateInstance(type);
            string sectionName = SectionOf(type);
            foreach (var property in SavedProperties(type))
            {
                string value = INIHelper.INIReadValue(iniFile, sectionName, property.Name);
                if (string.IsNullOrEmpty(value) || (maxValueLength > 0 && value.Length > maxValueLength))
                    continue;
                try
                {
                    property.SetValue(settings, FromJson(value, property.PropertyType), null);
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                }
            }
            return settings;
        }

        private string SectionOf(Type type)
        {
            return sectionByType ? type.Name : section;
        }

        private static PropertyInfo[] SavedProperties(Type type)
        {
            return Array.FindAll(type.GetProperties(BindingFlags.Instance | BindingFlags.Public),
                p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(SaveIgnoreAttribute), true));
        }

        private static string ToJson(object value, Type type)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(type).WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static object FromJson(string value, Type type)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(value)))
            {
                return new DataContractJsonSerializer(type).ReadObject(stream);
            }
        }
    }
}
