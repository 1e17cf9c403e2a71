/*
 * Picks a preferred network card from a list of card models and packs a set of IP addresses into
 * one Base64 string. GetBestWifiIP wraps GetBestWifiIPModel and returns the loopback address when
 * no card qualifies. GetAllIps does not depend on the selection methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utility.SystemSupport;
using System.IO;
using System.Net;

namespace IPCommon
{
    public class IPHelper
    {
        /// <summary>
        /// Concatenates the raw address bytes of each ip except exceptIP and Base64-encodes them.
        /// IPv4 adds 4 bytes and IPv6 adds 16, so two IPv4 entries give 8 bytes and 12 characters.
        /// An empty set, or one holding only exceptIP, gives an empty string, and an unparsable
        /// entry throws.
        /// </summary>
        public string GetAllIps(HashSet<string> ips, string exceptIP)
        {
            string ipStr = null;

            using (MemoryStream ms = new MemoryStream())
            {
                foreach (string ip in ips)
                {
                    if (ip != exceptIP)
                    {
                        byte[] bt = IPAddress.Parse(ip).GetAddressBytes();
                        ms.Write(bt, 0, bt.Length);
                    }
                }
                ipStr = Convert.ToBase64String(ms.ToArray());
            }

            return ipStr;
        }

        public string GetBestWifiIP(List<NetworkCardModel> list)
        {
            NetworkCardModel best = GetBestWifiIPModel(list);

            if (best == null)
                return ("127.0.0.1");
            else
                return best.IP;
        }

        /// <summary>
        /// Applies looser filters one after another and returns the first card that passes the
        /// earliest one. The strictest filter wants IP, Mac, available, wireless, non-virtual and
        /// non-USB. Later filters drop the USB, wireless, virtual and finally Mac conditions, so
        /// the last one needs only an IP and availability. A null or empty list returns null.
        /// </summary>
        public NetworkCardModel GetBestWifiIPModel(List<NetworkCardModel> list)
        {
            NetworkCardModel best = null;

            if (list != null && list.Count > 0)
            {
                best = list.FirstOrDefault(x => !string.IsNullOrEmpty(x.IP) && !string.IsNullOrEmpty(x.Mac) && x.IsAvailable && x.IsWireless && !x.IsVirtual && !x.IsUsb);

                if (best == null)
                {
                    best = list.FirstOrDefault(x => !string.IsNullOrEmpty(x.IP) && !string.IsNullOrEmpty(x.Mac) && x.IsAvailable && x.IsWireless && !x.IsVirtual);
                }

                if (best == null)
                {
                    best = list.FirstOrDefault(x => !string.IsNullOrEmpty(x.IP) && !string.IsNullOrEmpty(x.Mac) && x.IsAvailable && x.IsWireless && !x.IsVirtual);
                }

                if (best == null)
                {
                    best = list.FirstOrDefault(x => !string.IsNullOrEmpty(x.IP) && !string.IsNullOrEmpty(x.Mac) && x.IsAvailable  && !x.IsVirtual);
                }

                if (best == null)
                {
                    best = list.FirstOrDefault(x => !string.IsNullOrEmpty(x.IP) && !string.IsNullOrEmpty(x.Mac) && x.IsAvailable );
                }

                if (best == null)
                {
                    best = list.FirstOrDefault(x => !string.IsNullOrEmpty(x.IP) && x.IsAvailable);
                }
            }

            return best;
        }
    }
}
