/*
 * Relays presentation conversion progress to a named pipe addressed by the contract name and the
 * main GUID in "N" form. Each progress update opens its own channel factory and proxy, so frequent
 * updates each pay the setup cost. A failed send is caught silently, and the factory goes to the
 * inherited CloseChannel before disposal.
 */
using ProcessService.Interfaces;
using ProcessService.Models;
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace TeacherWinlogin.Callback
{
    public class WpsPptConvertCallback : BaseCallback, IWpsPptConvertCallback
    {
        private Guid mainProcessID;
        private Guid childProcessID;
        private string url;


        public WpsPptConvertCallback(Guid childID, Guid mainID)
        {
            mainProcessID = mainID;
            childProcessID = childID;
            url = string.Format("net.pipe://localhost/{0}_{1}", typeof(IWpsPptConvertCallback).Name, mainProcessID.ToString("N"));
        }

        public void OnConverting(ConvertProgressModel convertProgressModel)
        {
            var binding = new NetNamedPipeBinding();
            // Each update may wait up to three seconds to send before failing silently.
            binding.ReceiveTimeout = TimeSpan.FromSeconds(3);
            binding.SendTimeout = TimeSpan.FromSeconds(3);
            using (ChannelFactory<IWpsPptConvertCallback> factory =
             new ChannelFactory<IWpsPptConvertCallback>(
               new ServiceEndpoint(
                 ContractDescription.GetContract(typeof(IWpsPptConvertCallback)),
                 binding,
                 new EndpointAddress(url))))
            {
                try
                {
                    IWpsPptConvertCallback proxy = factory.CreateChannel();
                    // The progress model is forwarded unchanged; a dropped update is not resent,
                    // so the receiver can see gaps.
                    proxy.OnConverting(convertProgressModel);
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
