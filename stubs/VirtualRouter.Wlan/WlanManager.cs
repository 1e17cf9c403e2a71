// Plain stand-in for Virtual Router's WlanManager (the hosted Wi-Fi network through wlanapi.dll; not served):
// it takes the calls 004's WifiShareHandler makes and starts no network, so IsHostedNetworkStarted stays false.
namespace VirtualRouter.Wlan
{
    public class WlanManager
    {
        public void SetConnectionSettings(string hostedNetworkSSID, int maxNumberOfPeers)
        {
        }

        public void SetSecondaryKey(string passKey)
        {
        }

        public void StartHostedNetwork()
        {
        }

        public void ForceStop()
        {
        }

        public bool IsHostedNetworkStarted
        {
            get { return false; }
        }
    }
}
