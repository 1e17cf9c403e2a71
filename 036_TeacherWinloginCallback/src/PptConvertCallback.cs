using ProcessService.Interfaces;
using ProcessService.Models;
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace TeacherWinlogin.Callback
{
    /// <summary>
    /// Forwards PowerPoint slide conversion progress to the main process; each update opens and closes
    /// its own channel.
    /// </summary>
    public class PptConvertCallback : BaseCallback, IPptConvertCallback
    {
        private Guid mainProcessID;
        private Guid childProcessID;
        private string url;


        public PptConvertCallback(Guid childID, Guid mainID)
        {
            mainProcessID = mainID;
            childProcessID = childID;
            // The pipe name carries the IPptConvertCallback name, so it stays apart from the WPS
            // conversion pipes of the same main process.
            url = string.Format("net.pipe://localhost/{0}_{1}", typeof(IPptConvertCallback).Name, mainProcessID.ToString("N"));
        }

        public void OnConverting(ConvertProgressModel convertProgressModel)
        {
            var binding = new NetNamedPipeBinding();
            // Each progress update may block for up to three seconds before it is given up.
            binding.ReceiveTimeout = TimeSpan.FromSeconds(3);
            binding.SendTimeout = TimeSpan.FromSeconds(3);
            using (ChannelFactory<IPptConvertCallback> factory =
             new ChannelFactory<IPptConvertCallback>(
               new ServiceEndpoint(
                 ContractDescription.GetContract(typeof(IPptConvertCallback)),
                 binding,
                 new EndpointAddress(url))))
            {
                // A failed update is dropped without retry, so the receiver may see gaps in the
                // progress.
                try
                {
                    IPptConvertCallback proxy = factory.CreateChannel();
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
