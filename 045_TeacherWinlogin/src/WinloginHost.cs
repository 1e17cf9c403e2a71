using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using ProcessService.Interfaces;
using TeacherWinlogin.Callback;

namespace TeacherWinlogin
{
    /// <summary>
    /// Opens the helper's services at net.pipe://localhost/{Contract}_{childID:N}, each reporting
    /// back through its callback client to the main program.
    /// </summary>
    public class WinloginHost
    {
        private readonly Guid childID;
        private readonly Guid mainID;
        private readonly List<ServiceHost> hosts = new List<ServiceHost>();

        public WinloginHost(Guid childID, Guid mainID)
        {
            this.childID = childID;
            this.mainID = mainID;
        }

        public IList<ServiceHost> Hosts { get { return hosts; } }

        public void Open()
        {
            Open(typeof(IWinloginService), new WinloginService(childID, mainID));
            Open(typeof(IPptConvertService), new PptConvertService(new PptConvertCallback(childID, mainID)));
            Open(typeof(IWpsPptConvertService), new WpsPptConvertService(new WpsPptConvertCallback(childID, mainID)));
            Open(typeof(IWpsWordConvertService), new WpsWordConvertService(new WpsWordConvertCallback(childID, mainID)));
            Open(typeof(IPptHandelService), new PptHandelService(childID, new PptHandelCallBack(childID, mainID)));
        }

        public void Close()
        {
            foreach (var host in hosts)
            {
                try
                {
                    host.Close();
                }
                catch
                {
                    host.Abort();
                }
            }
            hosts.Clear();
        }

        private void Open(Type contractType, object service)
        {
            var serviceHost = new ServiceHost(service);
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            string address = string.Format("net.pipe://localhost/{0}_{1}", contractType.Name, childID.ToString("N"));
            serviceHost.AddServiceEndpoint(new ServiceEndpoint(ContractDescription.GetContract(contractType), binding, new EndpointAddress(address)));
            serviceHost.Open();
            hosts.Add(serviceHost);
        }
    }
}
