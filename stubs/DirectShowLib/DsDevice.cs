// Plain stand-in for DirectShowLib.DsDevice (a DirectShow device found through its moniker):
// only the friendly name its callers read.
namespace DirectShowLib
{
    public class DsDevice
    {
        public DsDevice(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
