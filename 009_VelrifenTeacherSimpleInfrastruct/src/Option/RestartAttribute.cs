using System;

namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// Marks an option property whose new value only takes effect after the program restarts;
    /// OptionMgr.SaveSettings reports it as Description.Restart.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RestartAttribute : Attribute
    {
    }
}
