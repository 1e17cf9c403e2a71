// Plain stand-in for NetOffice's core (not served): the wrapper base class. No Office program is
// driven here; creating an application wrapper fails as on a machine without Office.
using System;
using System.Runtime.InteropServices;

namespace NetOffice
{
    public abstract class COMObject : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }

        internal static COMException NotInstalled(string progId)
        {
            return new COMException("Stand-in: " + progId + " cannot be created here.");
        }
    }
}
