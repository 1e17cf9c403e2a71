using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Utility.SystemSupport
{
    /// <summary>
    /// Lists the machine's network cards through System.Net.NetworkInformation.
    /// </summary>
    public class NetworkCardHelper
    {
        private static readonly string[] virtualWords = { "virtual", "vmware", "virtualbox", "hyper-v", "vethernet", "loopback", "tap", "tunnel", "pseudo", "docker", "veth", "wi-fi direct", "hosted network" };

        public List<NetworkCardModel> GetNetworkCards()
        {
            var list = new List<NetworkCardModel>();
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                string description = nic.Description ?? string.Empty;
                string text = (nic.Name + " " + description).ToLowerInvariant();
                var ip = nic.GetIPProperties().UnicastAddresses.FirstOrDefault(x => x.Address.AddressFamily == AddressFamily.InterNetwork);
                bool isWireless = nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211;
                list.Add(new NetworkCardModel
                {
                    IP = ip == null ? null : ip.Address.ToString(),
                    Mac = string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))),
                    Name = nic.Name,
                    Description = description,
                    WirelessName = isWireless ? nic.Name : null,
                    IsAvailable = nic.OperationalStatus == OperationalStatus.Up,
                    IsWireless = isWireless,
                    IsVirtual = virtualWords.Any(w => text.Contains(w)),
                    IsUsb = text.Contains("usb"),
                });
            }
            return list;
        }
    }
}
