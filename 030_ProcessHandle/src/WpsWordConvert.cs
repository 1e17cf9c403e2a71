/*
 * Runs a document conversion in the helper process through the Wps word contracts and waits for
 * its progress reports. Init hosts this instance as the IWpsWordConvertCallback endpoint on a pipe
 * keyed by the main process ID. Start restarts an unresponsive helper and creates a new conversion
 * ID. It then sends the source and destination file names to the IWpsWordConvertService pipe keyed
 * by the child process ID. OnConverting queues each report in the shared AsyncManager, and
 * RegisterEqual picks the end report of the current conversion. Release closes the host and
 * disposes the manager.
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
    /// A single shared MEF part that also serves as the only WCF instance, so callbacks see the
    /// convertID and asyncManager used by Start; Multiple concurrency lets them run while Start is
    /// waiting.
    /// </summary>
    [Export(typeof(WpsWordConvert))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WpsWordConvert : IWpsWordConvertCallback
    {
        private ServiceHost serviceHost;
        /// <summary>
        /// Reset on each Start, so only the newest conversion's reports match.
        /// </summary>
        private Guid convertID;
        private WinloginHandle winloginHandle;
        private AsyncManager<ConvertProgressModel> asyncManager = new AsyncManager<ConvertProgressModel>();

        [ImportingConstructor]
        public WpsWordConvert(WinloginHandle handle)
        {
            this.winloginHandle = handle;
        }

        /// <summary>
        /// The lock and null check mean the host is opened at most once however often Init runs.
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

                    var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IWpsWordConvertCallback));
                    // Keyed by MainProcessID, the same ID the other callback endpoints use, each
                    // under its own contract name.
                    string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IWpsWordConvertCallback).Name,this.winloginHandle.MainProcessID.ToString("N"));

                    var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));
                    this.serviceHost.AddServiceEndpoint(endpoint);
                    this.serviceHost.Open();
                }
            }
        }

        /// <summary>
        /// Closes the host if open and disposes the manager; unlike Init, it takes no lock.
        /// </summary>
        public void Release()
        {
            if (this.serviceHost != null)
            {
                this.serviceHost.Close();
                this.serviceHost = null;
            }

            this.asyncManager.Dispose();
        }

        /// <summary>
        /// Takes a destination file name rather than a directory and name format; returns true only
        /// when a report with Success set comes back.
        /// </summary>
        public bool Start(string srcFileName, string dstFileName)
        {
            // An unanswered heartbeat leads to killing and relaunching the helper before the
            // request is sent.
            if (this.winloginHandle.HeartBeat() == false)
            {
                this.winloginHandle.StopProcess();
                this.winloginHandle.StartProcess();
            }

            // Set before the command starts so RegisterEqual checks reports against this
            // conversion.
            this.convertID = Guid.NewGuid();
            var cmd = new AsyncCmd<ConvertProgressModel>(() => this.Convert(this.convertID, srcFileName, dstFileName), asyncManager, this.RegisterEqual, 5 * 1000);
            cmd.Start();
            return cmd.ReturnValue != null && cmd.ReturnValue.Success;
        }

        /// <summary>
        /// Best effort: with 1-second timeouts and swallowed errors, Stop returns quietly if the
        /// helper is not listening.
        /// </summary>
        public void Stop()
        {
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(1);
            binding.SendTimeout = TimeSpan.FromSeconds(1);

            var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IWpsWordConvertService));
            // Stop goes to the helper's pipe, named with ChildProcessID like Convert.
            string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IWpsWordConvertService).Name, this.winloginHandle.ChildProcessID.ToString("N"));

            var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));

            try
            {
                using (var factory = new ChannelFactory<IWpsWordConvertService>(endpoint))
                {
                    factory.CreateChannel().Stop();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Queues every report; matching against convertID happens in RegisterEqual.
        /// </summary>
        public void OnConverting(ConvertProgressModel pptConvertProgressModel)
        {
            this.asyncManager.Receive(pptConvertProgressModel);
        }

        /// <summary>
        /// Only delivers the start request; the result comes back as a progress report, so this
        /// return value stays false.
        /// </summary>
        private bool Convert(Guid id, string srcFileName, string dstFileName)
        {
            bool connected = false;
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(1);
            binding.SendTimeout = TimeSpan.FromSeconds(1);

            var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IWpsWordConvertService));
            string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IWpsWordConvertService).Name, this.winloginHandle.ChildProcessID.ToString("N"));

            var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));

            try
            {
                using (var factory = new ChannelFactory<IWpsWordConvertService>(endpoint))
                {
                    factory.CreateChannel().Start(id, srcFileName, dstFileName);
                }
            }
            catch
            {
            }

            return connected;
        }

        /// <summary>
        /// true marks the end report of the current conversion and null its earlier reports; any
        /// other ID, such as a report from a previous Start, gives false.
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
