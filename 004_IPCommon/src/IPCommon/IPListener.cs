/*
 * Keeps a process-wide list of available network cards and a chosen current card, and raises
 * IPChangedEvent after a rebuild or a manual choice. InitCards rebuilds the state under locker,
 * filtering the cards and reselecting current through IPHelper.GetBestWifiIPModel. It runs at
 * construction and again whenever the system reports an address change. ApplyCurrent, GetCurrent
 * and GetIps switch or read the same state under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Utility.SystemSupport;
using System.ComponentModel.Composition;

namespace IPCommon
{
    [Export(typeof(IPListener))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class IPListener
    {
        bool inited;
        NetworkCardModel current;

        List<NetworkCardModel> cards;
        object locker = new object();

        public IPListener()
        {
            Init();
        }

        /// <summary>
        /// Guarded by inited, so only the first call builds the cards and subscribes. A failed
        /// subscription is swallowed, and the list then stays as first built.
        /// </summary>
        public void Init()
        {
            if (!inited)
            {
                inited = true;

                InitCards();

                try
                {
                    NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets current to the card whose IP equals ip and raises IPChangedEvent while still
        /// holding locker. An ip not in the list changes nothing and raises nothing.
        /// </summary>
        public void ApplyCurrent(string ip)
        {
            lock(locker)
            {
                if(cards != null)
                {
                    NetworkCardModel card = cards.FirstOrDefault(x => x.IP == ip);
                    if(card != null)
                    {
                        current = card;
                        if (IPChangedEvent != null)
                        {
                            IPChangedEvent(this, new EventArgs());
                        }
                    }
                }
            }
        }

        public NetworkCardModel GetCurrent()
        {
            lock(locker)
            {
                return current ?? new NetworkCardModel() { IP = "127.0.0.1", IsAvailable = true };
            }
        }

        /// <summary>
        /// Returns a new list that callers can change without touching cards, but it holds the same
        /// model objects.
        /// </summary>
        public List<NetworkCardModel> GetIps()
        {
            lock (locker)
            {
                List<NetworkCardModel> ips = new List<NetworkCardModel>();

                if (cards != null)
                {
                    foreach (NetworkCardModel model in cards)
                    {
                        ips.Add(model);
                    }
                }

                return ips;
            }
        }

        public event EventHandler IPChangedEvent;

        void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            InitCards();
            if (IPChangedEvent != null)
            {
                IPChangedEvent(this, new EventArgs());
            }
        }

        void InitCards()
        {
            lock (locker)
            {
                IPHelper ipHelper = new IPHelper();

                List<NetworkCardModel> models = new NetworkCardHelper().GetNetworkCards();
                models.RemoveAll(x => x.IsAvailable == false || string.IsNullOrEmpty(x.IP));

                NetworkCardModel loopbackCard = models.FirstOrDefault(x => x.IP == "127.0.0.1");
                if (loopbackCard != null && models.Count > 1)
                {
                    models.Remove(loopbackCard);
                }

                // A current card whose IP is gone is cleared. One still present stays the earlier
                // object rather than the freshly read model, and is reselected if it is virtual or
                // loopback.
                if (current != null && models.FirstOrDefault(x => x.IP == current.IP) == null)
                {
                    current = null;
                }

                if (current == null)
                {
                    current = ipHelper.GetBestWifiIPModel(models);
                }
                else
                {
                    if (current.IsVirtual || current.IP == "127.0.0.1")
                    {
                        current = ipHelper.GetBestWifiIPModel(models);
                    }
                }

                // With nothing selectable, a synthetic loopback card becomes current and is added
                // to the list, so cards is never empty after a rebuild.
                if (current == null)
                {
                    current = new NetworkCardModel() { IP = "127.0.0.1", IsAvailable = true };
                    models.Add(current);
                }

                cards = models;
            }

        }
    }
}
