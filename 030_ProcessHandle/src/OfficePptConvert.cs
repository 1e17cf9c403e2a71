/*
 * Runs a presentation conversion in the helper process managed by WinloginHandle and waits for the
 * helper's progress reports. Init hosts this instance as the IPptConvertCallback endpoint on a
 * pipe keyed by the main process ID. Start probes the helper with a heartbeat and restarts it if
 * there is no answer. It then creates a new conversion ID and sends the request to the helper's
 * IPptConvertService pipe, which is keyed by the child process ID. Reports arriving at
 * OnConverting go into the shared AsyncManager, and RegisterEqual tells the waiting command which
 * report ends the current conversion. Release closes the host and disposes the manager.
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
    /// Shared MEF creation and a single WCF instance make the imported object the same one that
    /// receives callbacks, so convertID and asyncManager are seen by both. Multiple concurrency
    /// lets callbacks arrive while Start is waiting.
    /// </summary>
    [Export(typeof(OfficePptConvert))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class OfficePptConvert : IPptConvertCallback
    {
        private ServiceHost serviceHost;
        /// <summary>
        /// Overwritten by every Start, so only reports for the most recent conversion are matched.
        /// </summary>
        private Guid convertID;
        private WinloginHandle winloginHandle;
        private AsyncManager<ConvertProgressModel> asyncManager = new AsyncManager<ConvertProgressModel>();

        [ImportingConstructor]
        public OfficePptConvert(WinloginHandle handle)
        {
            this.winloginHandle = handle;
        }

        /// <summary>
        /// The null check under the lock means repeated calls open the host only once.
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

                    var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IPptConvertCallback));
                    // The callback pipe is keyed by MainProcessID, which WinloginHandle passes to
                    // the helper on its command line.
                    string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IPptConvertCallback).Name, this.winloginHandle.MainProcessID.ToString("N"));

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
        /// Returns true only when the command yields a report whose Success is set; a null
        /// ReturnValue counts as failure.
        /// </summary>
        public bool Start(string srcFileName, string dstDirectory, string nameFormat, bool padLeft = false)
        {
            // A helper that does not answer the heartbeat is killed and relaunched before the
            // request is sent.
            if (this.winloginHandle.HeartBeat() == false)
            {
                this.winloginHandle.StopProcess();
                this.winloginHandle.StartProcess();
            }

            // Set before the command starts so RegisterEqual compares incoming reports against
            // this ID.
            this.convertID = Guid.NewGuid();
            var cmd = new AsyncCmd<ConvertProgressModel>(() => this.Convert(this.convertID, srcFileName, dstDirectory, nameFormat, padLeft), asyncManager, this.RegisterEqual, 5 * 1000);
            cmd.Start();
            return cmd.ReturnValue != null && cmd.ReturnValue.Success;
        }

        /// <summary>
        /// Best effort: with 1-second timeouts and swallowed errors, Stop returns quietly when the
        /// helper is unreachable.
        /// </summary>
        public void Stop()
        {
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(1);
            binding.SendTimeout = TimeSpan.FromSeconds(1);

            var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IPptConvertService));
            // Stop goes to the helper's pipe, named with ChildProcessID like Convert.
            string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IPptConvertService).Name, this.winloginHandle.ChildProcessID.ToString("N"));

            var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));

            try
            {
                using (var factory = new ChannelFactory<IPptConvertService>(endpoint))
                {
                    factory.CreateChannel().Stop();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Forwards every report whatever its ID; the filtering is done by RegisterEqual.
        /// </summary>
        public void OnConverting(ConvertProgressModel pptConvertProgressModel)
        {
            this.asyncManager.Receive(pptConvertProgressModel);
        }

        /// <summary>
        /// Only sends the start request, using the same child-keyed pipe as Stop; the outcome
        /// reaches Start as a progress report, not through this return value, which stays false.
        /// </summary>
        private bool Convert(Guid id, string srcFileName, string dstDirectory, string nameFormat, bool padLeft)
        {
            bool connected = false;
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(1);
            binding.SendTimeout = TimeSpan.FromSeconds(1);

            var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IPptConvertService));
            string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IPptConvertService).Name, this.winloginHandle.ChildProcessID.ToString("N"));

            var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));

            try
            {
                using (var factory = new ChannelFactory<IPptConvertService>(endpoint))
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
        /// Gives a three-way answer: true for the end report of the current conversion, null for
        /// its intermediate reports, and false for reports with another ID, such as a late report
        /// from an earlier Start.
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
