/*
 * Two bitness-specific classes that load a Ghostscript DLL from a given folder and declare its
 * gsapi entry points. Loading the DLL by full path first lets the DllImport calls, which name only
 * the file, bind to that copy, because Windows reuses a module already loaded under the same name.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace OfficeUtility.PdfSupport
{
    public class GhostScript32 : IDisposable
    {
        private const string GSDLL = "gsdll32.dll";
        private int handle;

        [DllImport("kernel32")]
        private static extern int LoadLibrary(string filename);

        [DllImport("kernel32")]
        private static extern bool FreeLibrary(int handle);

        /// <summary>
        /// gsapi_new_instance creates an interpreter and gsapi_init_with_args runs it with
        /// argv-style arguments. gsapi_exit and then gsapi_delete_instance end and free it, in that
        /// order.
        /// </summary>
        [DllImport(GSDLL)]
        internal static extern int gsapi_new_instance(out IntPtr pinstance, out IntPtr caller_handle);
        [DllImport(GSDLL)]
        internal static extern int gsapi_init_with_args(IntPtr instance, int argc, IntPtr argv);
        [DllImport(GSDLL)]
        internal static extern int gsapi_exit(IntPtr instance);
        [DllImport(GSDLL)]
        internal static extern void gsapi_delete_instance(IntPtr instance);

        public GhostScript32(string catalog)
        {
            // This must be constructed before any gsapi call so that the DLL from catalog is the
            // one bound.
            handle = LoadLibrary(Path.Combine(catalog, GSDLL));
        }

        public void Dispose()
        {
            if (handle != -1)
            {
                FreeLibrary(handle);
            }
        }

    }

    /// <summary>
    /// Same as GhostScript32, but for gsdll64.dll in 64-bit processes.
    /// </summary>
    public class GhostScript64 : IDisposable
    {
        private const string GSDLL = "gsdll64.dll";
        private IntPtr handle;

        [DllImport("kernel32")]
        private static extern IntPtr LoadLibrary(string filename);

        [DllImport("kernel32")]
        private static extern bool FreeLibrary(IntPtr handle);

        [DllImport(GSDLL)]
        internal static extern int gsapi_new_instance(out IntPtr pinstance, out IntPtr caller_handle);
        [DllImport(GSDLL)]
        internal static extern int gsapi_init_with_args(IntPtr instance, int argc, IntPtr argv);
        [DllImport(GSDLL)]
        internal static extern int gsapi_exit(IntPtr instance);
        [DllImport(GSDLL)]
        internal static extern void gsapi_delete_instance(IntPtr instance);

        public GhostScript64(string catalog)
        {
            handle = LoadLibrary(Path.Combine(catalog, GSDLL));
        }

        public void Dispose()
        {
            if (handle != new IntPtr(-1))
            {
                FreeLibrary(handle);
            }
        }
    }
}
