// Plain stand-in for the Windows system service that starts the helper program in the user's
// session (ISystemService). It runs as an ordinary program of the logged-on user: it starts the
// helper as itself and grants write access with the directory's ACL.
using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.ServiceModel;
using System.ServiceModel.Description;
using ProcessService.Interfaces;
using ProcessService.Models;

namespace SystemService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SystemService : ISystemService
    {
        public void StartWinloginProcess(string exePath, string arguments)
        {
            Process.Start(exePath, arguments);
        }

        public void AddDirectoryWriteControll(string directory, string userName)
        {
            var directoryInfo = new DirectoryInfo(directory);
            DirectorySecurity security = directoryInfo.GetAccessControl();
            security.AddAccessRule(new FileSystemAccessRule(userName, FileSystemRights.Write | FileSystemRights.Modify,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            directoryInfo.SetAccessControl(security);
        }

        public static void Main(string[] args)
        {
            using (var host = new ServiceHost(new SystemService()))
            {
                string address = string.Format("net.pipe://localhost/{0}_{1}", typeof(ISystemService).Name, ProcessServiceConstants.ServiceID.ToString("N"));
                host.AddServiceEndpoint(new ServiceEndpoint(ContractDescription.GetContract(typeof(ISystemService)), new NetNamedPipeBinding(), new EndpointAddress(address)));
                host.Open();
                Console.WriteLine("ISystemService at " + address + "; Enter ends.");
                Console.ReadLine();
            }
        }
    }
}
