/*
 * Lists presentations open on the machine from two sources. GetOpenedPptFiles walks the COM
 * Running Object Table and collects display names ending in .ppt or .pptx. GetAll first asks the
 * NetOffice application, when a POWERPNT process is running, for its open presentations and
 * strikes each one from that set. Names left over are opened one at a time in the application
 * behind the Wpp or Kwpp ProgID to count slides, then closed. Failures are gathered in the errors
 * list instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using PowerPoint;
using System.Linq;
using System.Diagnostics;
using System.Linq.Expressions;

namespace PptAutomation
{
    public class PptQuery
    {
        /// <summary>
        /// Maps a window handle to the id of the process that owns the window.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowThreadProcessId(int hwnd, out int ID);

        /// <summary>
        /// The Running Object Table and a bind context let GetOpenedPptFiles list documents
        /// registered by running applications and read their display names.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern int GetRunningObjectTable(uint reserved, out IRunningObjectTable pprot);

        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(uint reserved, out IBindCtx pctx);

        /// <summary>
        /// 获取所有已经打开的Ppt
        /// </summary>
        /// <param name="errors">操作过程中异常列表</param>
        /// <returns></returns>
        public List<PptQueryDescription> GetAll(out List<PptErrorDescription> errors)
        {
            // Both lists are created before anything can fail, so callers always get non-null
            // lists back.
            List<PptQueryDescription> descriptions = new List<PptQueryDescription>();
            errors = new List<PptErrorDescription>();

            try
            {
                #region 检查是否有其他方式打开的文档

                // Paths of every .ppt or .pptx document registered in the Running Object Table,
                // whichever application holds it.
                var moniker = GetOpenedPptFiles();

                #endregion

                bool isPptPresent = false;

                // The NetOffice Application is created only while a process named POWERPNT is
                // running.
                Process[] processs = System.Diagnostics.Process.GetProcessesByName("POWERPNT");
                if (processs != null && processs.Length > 0)
                {
                    isPptPresent = true;
                }

                if (isPptPresent)
                {

                    try
                    {
                        NetOffice.PowerPointApi.Application pa = new NetOffice.PowerPointApi.Application();

                        // 如果程序已经打开文件，使用该方式获取打开的文件
                        if (pa.Presentations.Count > 0)
                        {
                            foreach (NetOffice.PowerPointApi.Presentation item in pa.Presentations)
                            {
                                try
                                {
                                    // Each presentation this application reports is removed from
                                    // the ROT set, so only the others go on to the second pass.
                                    // With ROT names {a.pptx, b.pptx} and a.pptx open here, only
                                    // b.pptx remains. HashSet matching is exact and
                                    // case-sensitive.
                                    moniker.Remove(item.FullName);

                                    PptQueryDescription pptQueryDescription = new PptQueryDescription();
                                    pptQueryDescription.IsWps = false;
                                    pptQueryDescription.FullName = item.FullName;
                                    pptQueryDescription.SlideCount = item.Slides.Count;
                                    descriptions.Add(pptQueryDescription);
                                }
                                catch (System.Exception ex)
                                {
                                    PptErrorDescription pptErrorDescription = new PptErrorDescription();
                                    pptErrorDescription.IsWps = false;
                                    pptErrorDescription.Msg = ex.Message;

                                    errors.Add(pptErrorDescription);
                                }
                            }
                        }

                        pa.Dispose();
                    }
                    catch (System.Exception ex)
                    {
                        PptErrorDescription pptErrorDescription = new PptErrorDescription();
                        pptErrorDescription.IsWps = false;
                        pptErrorDescription.Msg = ex.Message;

                        errors.Add(pptErrorDescription);
                    }

                }

                // 处理WPS
                try
                {
                    #region WPS

                    // The second pass runs only if names remain and a process named wpp is
                    // running.
                    if (moniker.Count > 0)
                    {
                        // 判断有无打开WPS
                        Process[] ps = System.Diagnostics.Process.GetProcessesByName("wpp");
                        if (ps != null && ps.Length > 0)
                        {
                            int processID = 0;

                            // The application is created from the Wpp ProgID, then from the Kwpp
                            // one, and finally from a fixed CLSID. An exception from that last
                            // attempt lands in the catch below as an IsWps error.
                            Type powerPointType = Type.GetTypeFromProgID("Wpp.Application");
                            if (powerPointType == null)
                                powerPointType = Type.GetTypeFromProgID("Kwpp.Application");

                            PowerPoint.Application TmpPowerPoint = null;

                            if (powerPointType != null)
                            {
                                try
                                {
                                    TmpPowerPoint = Activator.CreateInstance(powerPointType) as PowerPoint.Application;
                                }
                                catch
                                {
                                }
                            }
                            if (TmpPowerPoint == null)
                            {
                                TmpPowerPoint =
                                Activator.CreateInstance(
                                Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")))
                                as PowerPoint.Application;
                            }

                            if (TmpPowerPoint != null)
                            {
                                foreach (string item in moniker)
                                {
                                    // Each remaining name that is an existing file is opened
                                    // read-only and without a window to read its slide count, then
                                    // closed. A name that is not a file, or whose open fails, gets
                                    // a placeholder entry with IsWps null and SlideCount -1. A
                                    // failed open also adds an error, so one file can yield both
                                    // an error and a placeholder.
                                    if (File.Exists(item))
                                    {
                                        PowerPoint.Presentation presentation = null;
                                        try
                                        {
                                            presentation = TmpPowerPoint.Presentations.Open(item, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            PptErrorDescription pptErrorDescription = new PptErrorDescription();
                                            pptErrorDescription.IsWps = true;
                                            pptErrorDescription.Msg = ex.Message;

                                            errors.Add(pptErrorDescription);
                                        }
                                        if (presentation != null)
                                        {
                                            try
                                            {
                                                // The entry is added before Close, so a failing
                                                // Close keeps the entry and adds an error. A failing
                                                // slide count adds only the error.
                                                PptQueryDescription pptQueryDescription = new PptQueryDescription();
                                                pptQueryDescription.IsWps = true;
                                                pptQueryDescription.FullName = item;
                                                pptQueryDescription.SlideCount = presentation.Slides.Count;
                                                descriptions.Add(pptQueryDescription);
                                                presentation.Close();
                                            }
                                            catch (System.Exception ex)
                                            {
                                                PptErrorDescription pptErrorDescription = new PptErrorDescription();
                                                pptErrorDescription.IsWps = true;
                                                pptErrorDescription.Msg = ex.Message;

                                                errors.Add(pptErrorDescription);
                                            }                                            
                                        }
                                        else
                                        {
                                            PptQueryDescription pptQueryDescription = new PptQueryDescription();
                                            pptQueryDescription.IsWps = null;
                                            pptQueryDescription.FullName = item;
                                            pptQueryDescription.SlideCount = -1;
                                            descriptions.Add(pptQueryDescription);
                                        }
                                    }
                                    else
                                    {
                                        PptQueryDescription pptQueryDescription = new PptQueryDescription();
                                        pptQueryDescription.IsWps = null;
                                        pptQueryDescription.FullName = item;
                                        pptQueryDescription.SlideCount = -1;
                                        descriptions.Add(pptQueryDescription);
                                    }
                                }

                                try
                                {
                                    // Finds the process behind the created application's main
                                    // window. processID stays 0 if this fails.
                                    GetWindowThreadProcessId((int)TmpPowerPoint.HWND, out processID);
                                }
                                catch
                                {
                                }
                                if (processID > 0)
                                {
                                    try
                                    {
                                        // The process is quit and killed only when it was not
                                        // among the wpp processes listed before creation. With
                                        // earlier ids {100} and a window in process 200, process
                                        // 200 is ended; a window in process 100 is left running.
                                        // Failures here are ignored.
                                        if (ps == null || ps.FirstOrDefault(x =>
                                         {
                                             return x.Id == processID;
                                         })== null)
                                        {
                                            TmpPowerPoint.Quit();
                                            Process.GetProcessById(processID).Kill();
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        
                                    }
                                    
                                }
                                else
                                {
                                    // Without a process id, the application is only asked to quit.
                                    TmpPowerPoint.Quit();
                                }
                            }
                        }
                    }

                    #endregion
                }
                catch (System.Exception ex)
                {
                    // Failures anywhere in the second pass are recorded with IsWps true.
                    PptErrorDescription pptErrorDescription = new PptErrorDescription();
                    pptErrorDescription.IsWps = true;
                    pptErrorDescription.Msg = ex.Message;

                    errors.Add(pptErrorDescription);
                }
            }
            catch
            {
            }

            // Anything the inner handlers miss is swallowed by the outer catch, and what was
            // gathered so far is returned.
            return descriptions;
        }

        /// <summary>
        /// 获取当前打开的文档对应的路径
        /// </summary>
        public HashSet<string> GetOpenedPptFiles()
        {
            IEnumMoniker enumMoniker = null;
            IRunningObjectTable rot = null;
            HashSet<string> moniker = new HashSet<string>();
            try
            {
                // A failed or empty table lookup returns null, not an empty set.
                if (GetRunningObjectTable(0, out rot) != 0 || null == rot)
                {
                    return null;
                }

                rot.EnumRunning(out enumMoniker);
                enumMoniker.Reset();
                IMoniker[] currentMoniker = new IMoniker[1];
                IntPtr numberFetched = IntPtr.Zero;
                // Next returns 0 while it fetches a moniker. A null fetched-count pointer is
                // allowed because only one item is asked for at a time.
                while (enumMoniker.Next(1, currentMoniker, numberFetched) == 0)
                {
                    IBindCtx bindCtx;
                    // A fresh bind context is made for each moniker and released after the name is
                    // read, together with the moniker itself.
                    CreateBindCtx(0, out bindCtx);
                    string displayName;
                    try
                    {
                        currentMoniker[0].GetDisplayName(bindCtx, null, out displayName);
                    }
                    catch (System.Exception)
                    {
                        // Monikers whose display name can't be read are skipped.
                        displayName = null;
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(bindCtx);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(currentMoniker[0]);

                    if (!string.IsNullOrEmpty(displayName))
                    {
                        // The extension test ignores case but keeps the name as registered:
                        // "D:\Deck.PPTX" is added unchanged, while ".pptm" or ".pps" names are
                        // dropped.
                        string fileExt = System.IO.Path.GetExtension(displayName);
                        if (!string.IsNullOrEmpty(fileExt))
                        {
                            fileExt = fileExt.ToLower();
                            if (fileExt == ".pptx" || fileExt == ".ppt")
                            {
                                moniker.Add(displayName);
                            }
                        }
                    }
                }
                return moniker;
            }
            catch (System.Exception ex)
            {

            }
            finally
            {
                // The table and the enumerator are released on every exit, including the early
                // null return.
                if (rot != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(rot);
                if (enumMoniker != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(enumMoniker);
            }

            // After an exception, the names gathered before it are returned.
            return moniker;
        }
    }
}
