using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Utility.SystemSupport
{
    public class CpuInfo
    {
        public string Name { get; set; }
        public string Speed { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Hardware facts sent when a device is bound to a class.
    /// </summary>
    public class MachineHelper
    {
        private const string CpuKey = @"HARDWARE\DESCRIPTION\System\CentralProcessor\0";

        public CpuInfo GetCpuInfo()
        {
            var cpu = new CpuInfo { Count = Environment.ProcessorCount };
            using (var key = Registry.LocalMachine.OpenSubKey(CpuKey))
            {
                if (key != null)
                {
                    cpu.Name = Convert.ToString(key.GetValue("ProcessorNameString"));
                    cpu.Speed = Convert.ToString(key.GetValue("~MHz"));
                }
            }
            return cpu;
        }

        /// <summary>
        /// Total size in bytes of the fixed drives.
        /// </summary>
        public long GetDiskSize()
        {
            return DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady).Sum(d => d.TotalSize);
        }

        /// <summary>
        /// Physical memory in bytes.
        /// </summary>
        public long GetPhisicalMemory()
        {
            return (long)new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory;
        }
    }
}
