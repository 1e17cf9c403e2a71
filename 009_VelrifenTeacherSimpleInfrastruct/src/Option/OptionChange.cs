using System;
using System.Reflection;

namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// One option property whose saved value differs from the one stored before.
    /// </summary>
    public class OptionChange
    {
        public OptionChange(OptionDescription description)
        {
            Description = description;
        }

        public OptionDescription Description { get; private set; }
    }

    /// <summary>
    /// Which option class and property changed, and whether the change needs a restart.
    /// </summary>
    public class OptionDescription
    {
        public OptionDescription(Type t, PropertyInfo property, bool restart)
        {
            T = t;
            Property = property;
            Restart = restart;
        }

        public Type T { get; private set; }

        public PropertyInfo Property { get; private set; }

        public bool Restart { get; private set; }
    }
}
