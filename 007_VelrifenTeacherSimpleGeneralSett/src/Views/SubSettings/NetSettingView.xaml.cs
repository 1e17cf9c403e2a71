/*
 * Backs the network page. The view model loads NetOption and builds the list of addresses offered
 * for selection. The list holds each available network card whose IP is also among the machine's
 * local IPs. It also keeps the saved IP listed even when no such card has it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using Velrifen.TeacherSimple.GeneralSetting.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Microsoft.Practices.Prism.Commands;
using Utility.SystemSupport;
using Utility.Transfer;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.GeneralSetting.Views.SubSettings
{
    [Export(typeof(NetSettingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NetSettingViewModel : BaseSubViewModel
    {
        NetOption netOption;
        ObservableCollection<NetworkCardModel> ipCollection;

        public NetSettingViewModel()
        {
            Header = "网络设置";
            this.netOption = OptionMgr.Instance.GetSettings<NetOption>();
            ipCollection = new ObservableCollection<NetworkCardModel>();

            var localIps = SocketHelper.GetLocalIps();

            var cards = new NetworkCardHelper().GetNetworkCards();
            HashSet<string> cardIps = new HashSet<string>();
            foreach (var card in cards)
            {
                // A card is listed only if it has an IP, is available, and its IP is in
                // SocketHelper's local list. cardIps records the listed addresses for the saved-IP
                // check below.
                if (!string.IsNullOrEmpty(card.IP) && card.IsAvailable && localIps.Contains(card.IP))
                {
                    ipCollection.Add(card);
                    cardIps.Add(card.IP);
                }
            }

            if (!string.IsNullOrEmpty(this.netOption.IP) && !cardIps.Contains(this.netOption.IP))
            {
                var model = new NetworkCardModel();
                model.IP = this.netOption.IP;
                model.IsWireless = false;
                ipCollection.Add(model);
            }
        }

        public NetOption NetOption
        {
            get => netOption; set
            {
                netOption = value;
                this.RaisePropertyChanged(() => this.NetOption);
            }
        }

        public ObservableCollection<NetworkCardModel> IPCollection
        {
            get => ipCollection;
        }
    }
}
