namespace Utility.SystemSupport
{
    /// <summary>
    /// One network card with its first IPv4 address.
    /// </summary>
    public class NetworkCardModel
    {
        public string IP { get; set; }
        public string Mac { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string WirelessName { get; set; }
        public bool IsAvailable { get; set; }
        public bool IsWireless { get; set; }
        public bool IsVirtual { get; set; }
        public bool IsUsb { get; set; }
    }
}
