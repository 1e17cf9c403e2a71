/*
 * Holds a service's logon account name, executable path and numeric start type.
 */
namespace Utility.SystemSupport
{
    public class ServiceConfig
    {
        public string ServiceStartName { get; set; }
        public string BinaryPathName { get; set; }
        public int StartType { get; set; }
    }
}
