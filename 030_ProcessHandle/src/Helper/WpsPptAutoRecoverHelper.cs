/*
 * Asks a system service over a named pipe to grant a user write control on two directories: a
 * presentation auto-recover folder read from the current user's registry, and the application's
 * base directory. Init makes two independent requests. Each has its own channel, 3-second timeouts
 * and an address built from the ISystemService contract name and the given service ID, so a
 * failure in the first does not block the second. All exceptions are swallowed, so callers get no
 * sign of success or failure.
 */
using System;
using System.IO;
using System.ServiceModel;
using Microsoft.Win32;
using ProcessService.Interfaces;
using Utility;

namespace ProcessHandle.Helper
{
    public class WpsPptAutoRecoverHelper
    {
        public void Init(Guid serviceID, string userName)
        {
            try
            {
                // The path is resolved first, and the folder request is sent only if it names an
                // existing directory.
                string autoRecoverFilePath = this.GetPath();
                NetNamedPipeBinding binding = new NetNamedPipeBinding();
                binding.ReceiveTimeout = TimeSpan.FromSeconds(3);
                binding.SendTimeout = TimeSpan.FromSeconds(3);

                var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(ISystemService));
                string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(ISystemService).Name, serviceID.ToString("N"));

                var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));

                using (var factory = new ChannelFactory<ISystemService>(endpoint))
                {
                    var service = factory.CreateChannel();
                    if (string.IsNullOrEmpty(autoRecoverFilePath) == false && Directory.Exists(autoRecoverFilePath))
                    {
                        service.AddDirectoryWriteControll(autoRecoverFilePath, userName);
                    }
                }
            }
            catch
            {
            }

            // This sits in its own try so the base-directory request is still sent when the first
            // block throws.
            try
            {
                //exe所在目录添加指定权限
                NetNamedPipeBinding binding = new NetNamedPipeBinding();
                binding.ReceiveTimeout = TimeSpan.FromSeconds(3);
                binding.SendTimeout = TimeSpan.FromSeconds(3);

                var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(ISystemService));
                string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(ISystemService).Name, serviceID.ToString("N"));

                var endpoint = new System.ServiceModel.Description.ServiceEndpoint(contract, binding, new EndpointAddress(address));

                using (var factory = new ChannelFactory<ISystemService>(endpoint))
                {
                    var service = factory.CreateChannel();
                    service.AddDirectoryWriteControll(AppDomain.CurrentDomain.BaseDirectory, userName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns string.Empty when the key, a version-like subkey or the settings subkey is
        /// missing, and null when the value is absent or not a string; Init treats both as no path.
        /// </summary>
        private string GetPath()
        {
            string autoRecoverFilePath = string.Empty;
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Kingsoft\Office"))
                if (key != null)
                {
                    string compareKey = string.Empty;
                    double compareValue = 0;
                    foreach (string item in key.GetSubKeyNames())
                    {
                        // Takes the first subkey name that parses as a double, in whatever order
                        // GetSubKeyNames yields, not the highest; a name like "6.0" qualifies and
                        // non-numeric names are skipped.
                        if (double.TryParse(item, out compareValue))
                        {
                            compareKey = item;
                            break;
                        }
                    }

                    if (string.IsNullOrEmpty(compareKey) == false)
                    {
                        using (var subKey = key.OpenSubKey(string.Format(@"{0}\wpp\Application Settings", compareKey)))
                        {
                            // If the settings subkey is missing, subKey is null and this call
                            // throws, so the catch below leaves the result empty.
                            autoRecoverFilePath = subKey.GetValue("AutoRecoverFilePath") as string;
                        }
                    }
                }
            }
            catch
            {
            }

            return autoRecoverFilePath;
        }
    }
}
