/*
 * Looks up an already open presentation by walking the COM Running Object Table. It compares each
 * moniker's display name with the given name by exact, case-sensitive equality and returns the
 * registered object as an interop Presentation. The result is null when the table can't be read,
 * nothing matches, the object is not a Presentation, or any step throws. WpsPptAutomation.TryStart
 * calls it before creating an application.
 */
using System;
using System.Runtime.InteropServices;
using PowerPoint;
namespace PptAutomation
{
    public class WpsPreQuery
    {
        [DllImport("ole32.dll")]
        private static extern int GetRunningObjectTable(uint reserved, out System.Runtime.InteropServices.ComTypes.IRunningObjectTable pprot);

        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(uint reserved, out System.Runtime.InteropServices.ComTypes.IBindCtx pctx);

        public static Presentation GetOpenedWpsPpt(string fileName)
        {
            System.Runtime.InteropServices.ComTypes.IEnumMoniker enumMoniker = null;
            System.Runtime.InteropServices.ComTypes.IRunningObjectTable rot = null;
            try
            {
                if (GetRunningObjectTable(0, out rot) != 0 || null == rot)
                {
                    return null;
                }

                rot.EnumRunning(out enumMoniker);
                enumMoniker.Reset();
                System.Runtime.InteropServices.ComTypes.IMoniker[] currentMoniker = new System.Runtime.InteropServices.ComTypes.IMoniker[1];
                IntPtr numberFetched = IntPtr.Zero;
                // The bind context is released in the finally for each moniker. A moniker that
                // does not match is released right after the comparison.
                while (enumMoniker.Next(1, currentMoniker, numberFetched) == 0)
                {
                    System.Runtime.InteropServices.ComTypes.IBindCtx bindCtx;
                    CreateBindCtx(0, out bindCtx);
                    string displayName;
                    try
                    {
                        currentMoniker[0].GetDisplayName(bindCtx, null, out displayName);
                    }
                    catch (Exception)
                    {
                        displayName = null;
                    }
                    finally
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(bindCtx);
                    }

                    if (!string.IsNullOrEmpty(displayName) && displayName == fileName)
                    {
                        object getppTobj = null;
                        try
                        {
                            // The return code is ignored. If no object comes back, getppTobj stays
                            // null and so does the result, just as when the object is not a
                            // Presentation.
                            var retValue = rot.GetObject(currentMoniker[0], out getppTobj);
                        }
                        finally
                        {
                            // The matched moniker is released whether or not GetObject throws. If
                            // it throws, the exception reaches the outer catch and null is
                            // returned.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(currentMoniker[0]);
                        }
                        return getppTobj as Presentation;
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(currentMoniker[0]);
                }
                return null;
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // The table and the enumerator are released on every exit, including the early
                // return of a match.
                if (rot != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(rot);
                if (enumMoniker != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(enumMoniker);
            }
            return null;
        }
    }

}
