/*
 * Starts a Windows hosted wireless network and shares a physical wireless connection with it
 * through Internet Connection Sharing. Start resets the hosted-network mode with netsh and calls
 * WlanManager with hostID and pwd to start the network. It then has GetNetworkInterface find the
 * hosted adapter and a local wireless adapter and passes both names to Shared. HostName, Password,
 * IP and IsStarted are set only after a successful share, and Stop clears IsStarted.
 * GetRandomString stands apart and builds random strings from a fixed alphabet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VirtualRouter.Wlan;
using Utility.SystemSupport;
using System.ComponentModel.Composition;
using System.ComponentModel;
using Microsoft.Practices.Prism.ViewModel;
using NETCONLib;

namespace IPCommon
{
    [Export(typeof(WifiShareHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WifiShareHandler : NotificationObject
    {
        /// <summary>
        /// Created on the first Start and reused by later Start and Stop calls.
        /// </summary>
        WlanManager wlanManager;

        bool isStarted;

        public bool Start(string hostID, string pwd)
        {
            if (wlanManager == null)
            {
                wlanManager = new WlanManager();
            }

            // Each command runs in its own cmd.exe and blocks until that process exits. The output
            // is discarded, so a netsh failure does not stop Start.
            executeCmd("netsh wlan set hostednetwork mode=disallow");
            executeCmd("netsh wlan set hostednetwork mode=allow");

            wlanManager.SetConnectionSettings(hostID, 100);
            wlanManager.SetSecondaryKey(pwd);
            wlanManager.StartHostedNetwork();
            // Waits 3 seconds, then polls IsHostedNetworkStarted up to 10 times at 10 ms
            // intervals, about 3.1 s in all. Start carries on whether or not the network reports
            // started.
            System.Threading.Thread.Sleep(3000);

            for (int i = 10; !wlanManager.IsHostedNetworkStarted && i > 0; i--)
            {
                System.Threading.Thread.Sleep(10);
            }

            NetAdapterModel shared;
            NetAdapterModel local;
            GetNetworkInterface(out shared, out local);

            if (shared != null && local != null && !string.IsNullOrEmpty(shared.Name) && !string.IsNullOrEmpty(local.Name))
            {
                System.Threading.Thread.Sleep(500);

                // The local wireless adapter is passed as the public side and the hosted adapter
                // as the private side of the share.
                if (Shared(local.Name, shared.Name))
                {
                    HostName = hostID;
                    Password = pwd;
                    IsStarted = true;
                    IP = shared.IP;

                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// sharedWifi is the first card with an IP whose description names the hosted or virtual
        /// Wi-Fi adapter. That card is removed from the list so the search that follows cannot
        /// return it. localWifi is the first available, non-virtual wireless card with an IP, and
        /// non-USB cards are preferred. Either result keeps a null Name and IP when nothing
        /// matches.
        /// </summary>
        void GetNetworkInterface(out NetAdapterModel sharedWifi, out NetAdapterModel localWifi)
        {
            sharedWifi = new NetAdapterModel();
            localWifi = new NetAdapterModel();

            List<NetworkCardModel> models = new NetworkCardHelper().GetNetworkCards();

            for (int i = 0; i < models.Count; i++)
            {
                NetworkCardModel model = models[i];

                if (!string.IsNullOrEmpty(model.IP) && !string.IsNullOrEmpty(model.Description))
                {
                    if (model.Description.ToLower().Contains("microsoft virtual wifi miniport adapter")
                        || model.Description.ToLower().Contains("microsoft hosted network virtual adapter"))
                    {
                        sharedWifi.Name = model.Name;
                        sharedWifi.IP = model.IP;

                        models.RemoveAt(i);
                        break;
                    }
                }
            }

            NetworkCardModel wifi = models.FirstOrDefault(x => x.IsWireless && !string.IsNullOrEmpty(x.IP) && x.IsAvailable && !x.IsVirtual && !x.IsUsb);
            if (wifi == null)
            {
                wifi = models.FirstOrDefault(x => x.IsWireless && !string.IsNullOrEmpty(x.IP) && x.IsAvailable && !x.IsVirtual);
            }

            if (wifi != null)
            {
                localWifi.Name = wifi.Name;
                localWifi.IP = wifi.IP;
            }
        }

        /// <summary>
        /// IsStarted is cleared, and PropertyChanged raised, even when Start never ran.
        /// </summary>
        public void Stop()
        {
            if (wlanManager != null)
            {
                wlanManager.ForceStop();
            }

            IsStarted = false;
        }

        /// <summary>
        /// Draws 4 random bytes per character and takes their UInt32 value modulo the 29-character
        /// alphabet of 10 digits and 19 letters. For example, a value of 100 gives 100 % 29 = 13,
        /// which is D. A length of 0 or less returns null, not an empty string.
        /// </summary>
        public string GetRandomString(int length)
        {
            byte[] bytes = new byte[4];
            System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();

            string strRandom = null;
            string str = null;

            str += "0123456789";
            str += "ABCDEFGHKMNPRSTWXYZ";
            for (int i = 0; i < length; ++i)
            {
                rng.GetBytes(bytes);
                strRandom += str.Substring((int)(BitConverter.ToUInt32(bytes, 0) % (uint)str.Length), 1);
            }

            rng.Dispose();

            return strRandom;
        }

        public string IP { get; protected set; }
        public string HostName { get; protected set; }
        public string Password { get; protected set; }

        /// <summary>
        /// The setter raises PropertyChanged through NotificationObject so bound views update.
        /// HostName, Password and IP do not notify.
        /// </summary>
        public bool IsStarted
        {
            get
            {
                return isStarted;
            }
            protected set
            {
                isStarted = value;
                RaisePropertyChanged(() => this.IsStarted);
            }
        }

        /// <summary>
        /// Writes the command and then exit to a windowless cmd.exe over redirected standard input.
        /// It waits for the process to end and returns all the text written to standard output.
        /// </summary>
        string executeCmd(string Command)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = " cmd.exe ";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.Verb = "runas";
            p.Start();

            p.StandardInput.WriteLine(Command);
            p.StandardInput.WriteLine("exit");
            p.WaitForExit();

            string result = p.StandardOutput.ReadToEnd();

            p.Close();

            return result;
        }

        /// <summary>
        /// Enables Internet Connection Sharing from the publicStr connection to privateStr,
        /// matching connections by display name. It returns false when either connection is not
        /// found or an EnableSharing call throws.
        /// </summary>
        bool Shared(string publicStr, string privateStr)
        {
            // Stays true only if both connections are found and neither EnableSharing call throws.
            bool ret = true;

            Guid clsid_netsharingmanager = new Guid("5C63C1AD-3956-4FF8-8486-40034758315B");
            Type type_netsharingmanager = Type.GetTypeFromCLSID(clsid_netsharingmanager);
            NetSharingManager manager = (NetSharingManager)Activator.CreateInstance(type_netsharingmanager);
            INetSharingEveryConnectionCollection collection = manager.EnumEveryConnection;

            INetSharingConfiguration pubConn = null;
            INetSharingConfiguration priConn = null;

            foreach (INetConnection conn in collection)
            {
                INetConnectionProps props = manager.get_NetConnectionProps(conn);

                try
                {
                    // Looking up a connection's sharing configuration can throw for some
                    // connections, and the exception is swallowed so the scan continues. When
                    // publicStr equals privateStr, the else branch means only pubConn is set.
                    INetSharingConfiguration sharingConfiguration = manager[conn];

                    if (props.Name == publicStr)
                    {
                        pubConn = sharingConfiguration;
                    }
                    else if (props.Name == privateStr)
                    {
                        priConn = sharingConfiguration;
                    }
                }
                catch
                {

                }
            }

            if (pubConn != null)
            {
                try
                {
                    bool flag = pubConn.SharingEnabled;
                }
                catch
                {

                }
            }

            if (priConn != null)
            {
                try
                {
                    bool flag = priConn.SharingEnabled;
                }
                catch
                {

                }
            }

            // Public sharing is enabled before private, and a failure of the first does not skip
            // the second.
            if (pubConn != null)
            {
                try
                {
                    pubConn.EnableSharing(tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PUBLIC);
                }
                catch (Exception)
                {
                    ret = false;
                }
            }

            if (priConn != null)
            {
                try
                {
                    priConn.EnableSharing(tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PRIVATE);
                }
                catch (Exception)
                {
                    ret = false;
                }
            }

            if (pubConn == null || priConn == null)
            {
                ret = false;
            }

            return ret;
        }
    }

    class NetAdapterModel
    {
        public string Name { get; set; }
        public string IP { get; set; }
    }
}
