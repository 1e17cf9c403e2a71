using System;
using System.Collections.Generic;
using System.Linq;
using IPCommon;
using Utility.SystemSupport;
using Xunit;

namespace IPCommon.Tests
{
    public class IPTests
    {
        static NetworkCardModel Card(string ip, bool wireless, bool isVirtual = false, bool usb = false, string mac = "00-11-22-33-44-55")
        {
            return new NetworkCardModel { IP = ip, Mac = mac, IsAvailable = true, IsWireless = wireless, IsVirtual = isVirtual, IsUsb = usb };
        }

        [Fact]
        public void BestWifiPrefersRealWirelessThenFallsBackToLoopback()
        {
            var helper = new IPHelper();
            var list = new List<NetworkCardModel>
            {
                Card("10.0.0.1", false),
                Card("10.0.0.2", true, usb: true),
                Card("10.0.0.3", true, isVirtual: true),
                Card("10.0.0.4", true),
            };
            Assert.Equal("10.0.0.4", helper.GetBestWifiIP(list));
            list.RemoveAt(3);
            Assert.Equal("10.0.0.2", helper.GetBestWifiIP(list));
            Assert.Equal("10.0.0.1", helper.GetBestWifiIP(new List<NetworkCardModel> { Card("10.0.0.3", true, isVirtual: true), Card("10.0.0.1", false) }));
            Assert.Equal("10.0.0.5", helper.GetBestWifiIP(new List<NetworkCardModel> { Card("10.0.0.5", false, mac: "") }));
            Assert.Equal("127.0.0.1", helper.GetBestWifiIP(new List<NetworkCardModel>()));
        }

        [Fact]
        public void GetAllIpsPacksRawAddressBytesLeavingOutTheExcepted()
        {
            string packed = new IPHelper().GetAllIps(new HashSet<string> { "192.0.2.1", "192.0.2.7", "198.51.100.9" }, "192.0.2.7");
            Assert.Equal(new byte[] { 192, 0, 2, 1, 198, 51, 100, 9 }, Convert.FromBase64String(packed));
            Assert.Equal("", new IPHelper().GetAllIps(new HashSet<string>(), null));
        }

        [Fact]
        public void ListenerSwitchesOnlyToAKnownCardAndTellsOfIt()
        {
            var listener = new IPListener();
            NetworkCardModel current = listener.GetCurrent();
            Assert.Contains(listener.GetIps(), x => x.IP == current.IP);

            int raised = 0;
            listener.IPChangedEvent += (s, e) => raised++;
            listener.ApplyCurrent("not an address");
            Assert.Equal(0, raised);
            NetworkCardModel other = listener.GetIps().Last();
            listener.ApplyCurrent(other.IP);
            Assert.Equal(1, raised);
            Assert.Equal(other.IP, listener.GetCurrent().IP);
        }

        [Fact]
        public void RandomHotspotKeyUsesTheUnambiguousCharacters()
        {
            var handler = new WifiShareHandler();
            string key = handler.GetRandomString(64);
            Assert.Equal(64, key.Length);
            Assert.All(key, c => Assert.Contains(c, "0123456789ABCDEFGHKMNPRSTWXYZ"));
            Assert.Null(handler.GetRandomString(0));
        }
    }
}
