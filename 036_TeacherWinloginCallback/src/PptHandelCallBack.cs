/*
 * Forwards each slide-show event and PPT result it receives to a named-pipe WCF endpoint whose
 * address is fixed at construction from the contract name and the main GUID. Every operation
 * builds its own binding, channel factory and proxy, then calls the same operation with the same
 * arguments. The factory goes to the inherited CloseChannel before the using block disposes it.
 * Any exception while sending is caught and dropped, so callers get no sign of success or failure,
 * and a missing listener turns the call into a no-op once the timeout runs out.
 */
using ProcessService.Interfaces;
using ProcessService.Models;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace TeacherWinlogin.Callback
{
    public class PptHandelCallBack : BaseCallback, IPptHandelCallBack
    {
        /// <summary>
        /// Read only in the constructor, where it makes the pipe address unique for each main GUID.
        /// </summary>
        private Guid mainProcessID;
        private Guid childProcessID;
        private string url;


        public PptHandelCallBack(Guid childID, Guid mainID)
        {
            mainProcessID = mainID;
            childProcessID = childID;
            url = string.Format("net.pipe://localhost/{0}_{1}", typeof(IPptHandelCallBack).Name, mainProcessID.ToString("N"));
        }

        public void OnSlideSelectionChanged(Guid childID, int id, int number)
        {
            var binding = new NetNamedPipeBinding();
            // Two-second send and receive limits cap how long a slide event can block when the
            // pipe is slow or has no listener.
            binding.ReceiveTimeout = TimeSpan.FromSeconds(2);
            binding.SendTimeout = TimeSpan.FromSeconds(2);
            // A fresh factory for each call means no channel state carries over between events, at
            // the cost of rebuilding the endpoint every time.
            using (ChannelFactory<IPptHandelCallBack> factory =
             new ChannelFactory<IPptHandelCallBack>(
               new ServiceEndpoint(
                 ContractDescription.GetContract(typeof(IPptHandelCallBack)),
                 binding,
                 new EndpointAddress(url))))
            {
                try
                {
                    IPptHandelCallBack proxy = factory.CreateChannel();
                    // Forwards the childID argument as given, not the stored field.
                    proxy.OnSlideSelectionChanged(childID, id, number);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs whether or not the send threw, and before the using block disposes the
                    // factory.
                    CloseChannel(factory);
                }
            }
        }

        public void OnSlideShowEnd(Guid childID, int id)
        {
            var binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(2);
            binding.SendTimeout = TimeSpan.FromSeconds(2);
            using (ChannelFactory<IPptHandelCallBack> factory =
           new ChannelFactory<IPptHandelCallBack>(
             new ServiceEndpoint(
               ContractDescription.GetContract(typeof(IPptHandelCallBack)),
               binding,
               new EndpointAddress(url))))
            {
                try
                {
                    IPptHandelCallBack proxy = factory.CreateChannel();
                    // Works the same way as slide selection; a lost end notice is not retried.
                    proxy.OnSlideShowEnd(childID, id);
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

        public void StartResult(Guid id, PptReturnModel pptReturn)
        {
            var binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(2);
            binding.SendTimeout = TimeSpan.FromSeconds(2);
            using (ChannelFactory<IPptHandelCallBack> factory =
           new ChannelFactory<IPptHandelCallBack>(
             new ServiceEndpoint(
               ContractDescription.GetContract(typeof(IPptHandelCallBack)),
               binding,
               new EndpointAddress(url))))
            {
                try
                {
                    IPptHandelCallBack proxy = factory.CreateChannel();
                    // pptReturn is passed through unchanged; if it cannot be serialized, that
                    // failure ends in the empty catch like any other.
                    proxy.StartResult(id, pptReturn);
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

        public void QueryResult(Guid id, List<PptQueryModel> pptReturn)
        {
            var binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(2);
            binding.SendTimeout = TimeSpan.FromSeconds(2);
            using (ChannelFactory<IPptHandelCallBack> factory =
           new ChannelFactory<IPptHandelCallBack>(
             new ServiceEndpoint(
               ContractDescription.GetContract(typeof(IPptHandelCallBack)),
               binding,
               new EndpointAddress(url))))
            {
                try
                {
                    IPptHandelCallBack proxy = factory.CreateChannel();
                    // A null or empty list is forwarded as it is, with no check here.
                    proxy.QueryResult(id, pptReturn);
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

        public void OnPptError(bool isWps,string msg)
        {
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            // Errors use a one-second limit, half that of the other operations in this class, so
            // reporting a failure blocks for less time.
            binding.ReceiveTimeout = TimeSpan.FromSeconds(1);
            binding.SendTimeout = TimeSpan.FromSeconds(1);
            using (ChannelFactory<IPptHandelCallBack> factory =
                  new ChannelFactory<IPptHandelCallBack>(
                    new ServiceEndpoint(
                      ContractDescription.GetContract(typeof(IPptHandelCallBack)),
                      binding,
                      new EndpointAddress(url))))
            {
                try
                {
                    IPptHandelCallBack proxy = factory.CreateChannel();
                    proxy.OnPptError(isWps,msg);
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
