/*
 * Runs a presentation conversion in the helper process through the Wps-specific contracts and
 * waits for the matching progress reports. Init hosts this instance as the IWpsPptConvertCallback
 * endpoint on a pipe keyed by the main process ID, the ID the helper receives at launch. Start
 * restarts an unresponsive helper, creates a fresh conversion ID and sends the request to the
 * IWpsPptConvertService pipe keyed by the child process ID. OnConverting pushes each report into
 * the shared AsyncManager, where RegisterEqual picks out the end report of the current conversion.
 * Release closes the host and disposes the manager.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.ServiceModel;
using ProcessService.Interfaces;
using ProcessService.Models;
using Utility;
using Utility.ThreadSupport;

namespace ProcessHandle
{
    /// <summary>
    /// One shared MEF part that is also the single WCF service instance, so callbacks reach the
    /// same convertID and asyncManager that Start uses; Multiple concurrency lets reports arrive
    /// while Start waits.
    /// </summary>
    [Export(typeof(WpsPptConvert))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WpsPptConvert : IWpsPptConvertCallback
    {
        private ServiceHost serviceHost;
        /// <summary>
        /// Replaced on each Start, so reports from an earlier conversion no longer match.
        /// </summary>
        private Guid convertID;
        private WinloginHandle winloginHandle;
        private AsyncManager<ConvertProgressModel> asyncManager = new AsyncManager<ConvertProgressModel>();

        [ImportingConstructor]
        public WpsPptConvert(WinloginHandle handle)
        {
            this.winloginHandle = handle;
        }

        /// <summary>
        /// The lock and null check keep a second call from opening another host.
        /// </summary>
        public void Init()
        {
            lock (this)
            {
                if (this.serviceHost == null)
                {
                    this.serviceHost = new ServiceHost(this);

                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    binding.ReceiveTimeout = TimeSpan.FromSeconds(3);
                    binding.SendTimeout = TimeSpan.FromSeconds(3);

                    var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IWpsPptConvertCallback));
                    string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IWpsPptConvertCallback).Name,this.winloginHandle.MainProcessID.ToString("N"));

                    var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));
                    this.serviceHost.AddServiceEndpoint(endpoint);
                    this.serviceHost.Open();
                }
            }
        }

        public void Release()
        {
            lock (this)
            {
                if (this.serviceHost != null)
                {
                    this.serviceHost.Close();
                    this.serviceHost = null;
                }

                this.asyncManager.Dispose();
            }
        }

        /// <summary>
        /// Succeeds only if the command returns a report with Success set; no report gives a null
        /// ReturnValue and false.
        /// </summary>
        public bool Start(string srcFileName, string dstDirectory, string nameFormat, bool padLeft = false)
        {
            // If the heartbeat fails, the helper is killed and started again before the request
            // goes out.
            if (this.winloginHandle.HeartBeat() == false)
            {
                this.winloginHandle.StopProcess();
                this.winloginHandle.StartProcess();
            }

            // Assigned before the command runs so RegisterEqual compares reports against this
            // conversion.
            this.convertID = Guid.NewGuid();
            var cmd = new AsyncCmd<ConvertProgressModel>(() => this.Convert(this.convertID, srcFileName, dstDirectory, nameFormat, padLeft), asyncManager, this.RegisterEqual, 5 * 1000);
            cmd.Start();
            return cmd.ReturnValue != null && cmd.ReturnValue.Success;
        }

        /// <summary>
        /// Errors are swallowed and the timeouts are 1 second, so Stop returns quickly even when no
        /// helper is listening.
        /// </summary>
        public void Stop()
        {
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(1);
            binding.SendTimeout = TimeSpan.FromSeconds(1);

            var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IWpsPptConvertService));
            // Stop goes to the helper's pipe, named with ChildProcessID like Convert.
            string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IWpsPptConvertService).Name, this.winloginHandle.ChildProcessID.ToString("N"));

            var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));

            try
            {
                using (var factory = new ChannelFactory<IWpsPptConvertService>(endpoint))
                {
                    factory.CreateChannel().Stop();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Every report is queued whatever its ID; RegisterEqual decides which one matters.
        /// </summary>
        public void OnConverting(ConvertProgressModel pptConvertProgressModel)
        {
            this.asyncManager.Receive(pptConvertProgressModel);
        }

        /// <summary>
        /// Only sends the start request; the conversion result arrives as a progress report, and
        /// this return value stays false.
        /// </summary>
        private bool Convert(Guid id, string srcFileName, string dstDirectory, string nameFormat, bool padLeft)
        {
            bool connected = false;
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(1);
            binding.SendTimeout = TimeSpan.FromSeconds(1);

            var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IWpsPptConvertService));
            string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IWpsPptConvertService).Name, this.winloginHandle.ChildProcessID.ToString("N"));

            var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));

            try
            {
                using (var factory = new ChannelFactory<IWpsPptConvertService>(endpoint))
                {
                    factory.CreateChannel().Start(id, srcFileName, dstDirectory, nameFormat, padLeft);
                }
            }
            catch
            {
            }

            return connected;
        }

        /// <summary>
        /// Returns true for the current conversion's end report, null for its reports before the
        /// end, and false for any other ID, such as one left over from a previous Start.
        /// </summary>
        private bool? RegisterEqual(ConvertProgressModel pptConvertProgressModel)
        {
            if (this.convertID == pptConvertProgressModel.ID)
            {
                if (pptConvertProgressModel.IsEnd == true)
                {
                    return true;
                }
                else
                {
                    return null;
                }
            }
            return false;
        }

    }
}
