/*
 * Contract for objects with a settable active flag and a change event.
 */
using System;

namespace Microsoft.Practices.Prism
{
    public interface IActiveAware
    {
        event EventHandler IsActiveChanged;
        bool IsActive { get; set; }
    }
}
