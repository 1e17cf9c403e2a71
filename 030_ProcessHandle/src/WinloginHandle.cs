/*
 * Manages the helper process TeacherWinlogin.exe in the application's directory: it launches the
 * helper through a system service over a pipe, checks it with heartbeats and kills it by name.
 * Init hosts this instance as the IWinloginCallback endpoint on a pipe keyed by MainProcessID. The
 * helper gets ChildProcessID and MainProcessID on its command line, and IDs reaching OnStarted
 * feed AsyncManager, where RegisterEqual accepts only ChildProcessID. HeartBeat calls the helper's
 * IWinloginService pipe, keyed by ChildProcessID. The converter classes call HeartBeat and then
 * StopProcess and StartProcess when it fails.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using ProcessService.Interfaces;
using ProcessService.Models;
using Utility.ThreadSupport;

namespace ProcessHandle
{
    [Export(typeof(WinloginHandle))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WinloginHandle : IWinloginCallback
    {
        /// <summary>
        /// The full path of the helper executable in the application's base directory; it is sent
        /// to the system service to launch.
        /// </summary>
        private string childProcessFileName;
        private ServiceHost serviceHost;
        /// <summary>
        /// Carries the child IDs reported through OnStarted to the command waiting in StartProcess.
        /// </summary>
        private AsyncManager<Guid> asyncManager = new AsyncManager<Guid>();

        /// <summary>
        /// The main and child IDs are generated once per instance and name every pipe, so all parties
        /// must share this single exported instance; the system service ID is the fixed one it hosts.
        /// </summary>
        public WinloginHandle()
        {
            this.childProcessFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeacherWinlogin.exe");
            this.MainProcessID=Guid.NewGuid();
            this.ChildProcessID=Guid.NewGuid();
            this.ServiceProcessID = ProcessServiceConstants.ServiceID;
        }

        public Guid MainProcessID { get; private set; }
        public Guid ChildProcessID { get; private set; }
        public Guid ServiceProcessID { get; private set; }

        /// <summary>
        /// Opens the callback host only once; it needs to be open before StartProcess so the
        /// helper's start report has an endpoint to reach.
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

                    var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IWinloginCallback));
                    string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IWinloginCallback).Name,this.MainProcessID.ToString("N"));

                    var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));
                    this.serviceHost.AddServiceEndpoint(endpoint);
                    this.serviceHost.Open();
                }
            }
        }

        /// <summary>
        /// Launches through the system service and leaves the wait to AsyncCmd with RegisterEqual.
        /// Any exception is swallowed and nothing is returned, so callers learn of success only
        /// from a later HeartBeat.
        /// </summary>
        public void StartProcess()
        {
            try
            {
                new AsyncCmd<Guid>(() => this.StartProcessBySystem(), this.asyncManager, this.RegisterEqual, 5 * 1000).Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses 1-second timeouts so the probe is short. The call sends MainProcessID and counts as
        /// alive only if the reply equals ChildProcessID; a different GUID or any exception, such
        /// as no listener on the pipe, yields false.
        /// </summary>
        public bool HeartBeat()
        {
            bool connected = false;
            NetNamedPipeBinding binding = new NetNamedPipeBinding();
            binding.ReceiveTimeout = TimeSpan.FromSeconds(1);
            binding.SendTimeout = TimeSpan.FromSeconds(1);

            var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(IWinloginService));
            string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(IWinloginService).Name, this.ChildProcessID.ToString("N"));

            var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));

            try
            {
                using (var factory = new ChannelFactory<IWinloginService>(endpoint))
                {
                    if (factory.CreateChannel().HeartBeat(this.MainProcessID) == this.ChildProcessID)
                    {
                        connected = true;
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return connected;
        }

        /// <summary>
        /// Kills each running TeacherWinlogin process whose executable is in this application's
        /// base directory; copies run from other folders are left alone.
        /// </summary>
        public void StopProcess()
        {
            var childProcessName="TeacherWinlogin";
            var processes = Process.GetProcessesByName(childProcessName);
            if (processes != null && processes.Length > 0)
            {
                try
                {
                    foreach (var process in processes)
                    {
                        try
                        {
                            // Trailing slashes are trimmed on both sides so C:\App\ and C:\App
                            // compare equal; == is ordinal and case-sensitive. Reading MainModule
                            // can throw for a process that cannot be inspected, and the inner
                            // catch then skips only that process.
                            if (Path.GetDirectoryName(process.MainModule.FileName).TrimEnd('/').TrimEnd('\\') == AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/').TrimEnd('\\'))
                            {
                                process.Kill();
                                // Waiting means the old helper has exited before a caller, such as
                                // a converter's Start, launches a new one.
                                process.WaitForExit();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // Each Process object is disposed whether or not it was killed.
                            process.Dispose();
                        }
                    }
                }
                catch
                {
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
        /// Asks the system service, on the pipe keyed by the fixed ServiceProcessID, to start the
        /// helper. The arguments are the child ID and then the main ID, each quoted: "&lt;32
        /// hex&gt;" "&lt;32 hex&gt;".
        /// </summary>
        private void StartProcessBySystem()
        {
            try
            {
                NetNamedPipeBinding binding = new NetNamedPipeBinding();
                binding.ReceiveTimeout = TimeSpan.FromSeconds(3);
                binding.SendTimeout = TimeSpan.FromSeconds(3);

                var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(ISystemService));
                string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(ISystemService).Name, this.ServiceProcessID.ToString("N"));

                var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));

                using (var factory = new ChannelFactory<ISystemService>(endpoint))
                {
                    var service = factory.CreateChannel();
                    service.StartWinloginProcess(this.childProcessFileName, "\"" + this.ChildProcessID.ToString("N") + "\" \"" + this.MainProcessID.ToString("N") + "\"");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Never returns null: true only for a report carrying this instance's ChildProcessID,
        /// false for any other.
        /// </summary>
        private bool? RegisterEqual(Guid id)
        {
            return id == this.ChildProcessID;
        }

        /// <summary>
        /// The callback entry point; it passes the reported ID to asyncManager for the command
        /// waiting in StartProcess.
        /// </summary>
        public void OnStarted(Guid childID)
        {
            this.asyncManager.Receive(childID);
        }
    }
}
