using System;

namespace Utility.SettingsProvider
{
    /// <summary>
    /// Marks a property that SettingProvider neither saves nor loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SaveIgnoreAttribute : Attribute
    {
    }
}
