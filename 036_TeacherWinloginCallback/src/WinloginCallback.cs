/*
 * Sends a single started notice over a named pipe whose address combines the contract name with
 * the main GUID in "N" form. OnStarted builds a new binding and channel factory for that one call
 * and ignores any exception from the send. It then passes the factory to the inherited
 * CloseChannel before the factory is disposed.
 */
using ProcessService.Interfaces;
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace TeacherWinlogin.Callback
{
    public class WinloginCallback : BaseCallback, IWinloginCallback
    {
        private Guid mainProcessID;
        private Guid childProcessID;
        private string url;


        public WinloginCallback(Guid childID, Guid mainID)
        {
            mainProcessID = mainID;
            childProcessID = childID;
            url = string.Format("net.pipe://localhost/{0}_{1}", typeof(IWinloginCallback).Name, mainProcessID.ToString("N"));
        }

        public void OnStarted(Guid childID)
        {
            var binding = new NetNamedPipeBinding();
            // Three-second limits, longer than the slide-event callbacks use, cap how long startup
            // reporting can wait.
            binding.ReceiveTimeout = TimeSpan.FromSeconds(3);
            binding.SendTimeout = TimeSpan.FromSeconds(3);
            using (ChannelFactory<IWinloginCallback> factory =
             new ChannelFactory<IWinloginCallback>(
               new ServiceEndpoint(
                 ContractDescription.GetContract(typeof(IWinloginCallback)),
                 binding,
                 new EndpointAddress(url))))
            {
                try
                {
                    IWinloginCallback proxy = factory.CreateChannel();
                    // The childID argument is sent, not the stored field.
                    proxy.OnStarted(childID);
                }
                catch (Exception)
                {
                }
                finally
                {
                    CloseChannel(factory);
                }
            }
        }
    }
}
