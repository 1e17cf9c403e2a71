using System;
using Microsoft.Win32;

namespace Utility.SystemSupport
{
    /// <summary>
    /// The operating system's product name.
    /// </summary>
    public class GetOSystem
    {
        public string OSystemName
        {
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    object name = key == null ? null : key.GetValue("ProductName");
                    return name == null ? Environment.OSVersion.VersionString : name.ToString();
                }
            }
        }
    }
}
