/*
 * Collects, as strings in a set, the IPv4 addresses that a DNS lookup of this machine's host name
 * returns. TcpServer checks its listen address against this set.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Utility.Transfer
{
    public static class SocketHelper
    {
        public static HashSet<string> GetLocalIps()
        {
            HashSet<string> hashSet = new HashSet<string>();
            IPAddress[] localIPs;
            // Exceptions from the lookup are not caught here and reach the caller.
            localIPs = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            if (localIPs != null && localIPs.Length > 0)
            {
                foreach (IPAddress ip in localIPs)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)//IPV4 
                    {
                        string straddress = ip.ToString();
                        if (!string.IsNullOrEmpty(straddress))
                        {
                            hashSet.Add(straddress);
                        }
                    }
                }
            }
            return hashSet;
        }
    }

}
