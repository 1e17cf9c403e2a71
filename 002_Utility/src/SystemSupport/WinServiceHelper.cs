/*
 * Installs, uninstalls, queries, starts and stops Windows services with the System.ServiceProcess
 * and System.Configuration.Install classes. The name-based install overload turns a nullable flag
 * into a start mode, then passes a configured ServiceInstaller to the second overload. That
 * overload runs it under the LocalSystem account through an AssemblyInstaller pointed at the
 * executable. Start and stop first confirm that the service exists by scanning the installed
 * services, then skip states that already match. They wait up to a timeout and throw if the target
 * state is not reached.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Utility.SystemSupport
{
    public class WinServiceHelper
    {
        public static void InstallService(string serviceName, string filepath, bool? isManual = false, string displayName = "", string description = "", bool delayedAutoStart = false)
        {
            var service = new ServiceInstaller();
            service.ServiceName = serviceName;
            service.DisplayName = displayName;
            service.Description = description;
            service.DelayedAutoStart = delayedAutoStart;
            // A null isManual disables the service, true selects Manual and false selects
            // Automatic, so the default false gives an auto-starting service.
            if (!isManual.HasValue)
            {
                service.StartType = ServiceStartMode.Disabled;
            }
            else
            {
                if (isManual == true)
                {
                    service.StartType = ServiceStartMode.Manual;
                }
                else if (isManual == false)
                {
                    service.StartType = ServiceStartMode.Automatic;
                }
            }

            InstallService(service, filepath);
        }

        public static void InstallService(ServiceInstaller serviceInstaller, string filepath)
        {
            // Install records its state in this table, and Commit reads it back, so both calls
            // must share the same instance.
            var stateSaver = new Hashtable();
            using (var installer = new AssemblyInstaller())
            {
                installer.Installers.Add(serviceInstaller);
                installer.Installers.Add(new ServiceProcessInstaller
                {
                    Account = ServiceAccount.LocalSystem
                });
                installer.UseNewContext = true;
                installer.Path = filepath;
                // Commit runs only if Install returns normally, and any exception from Install
                // propagates to the caller.
                installer.Install(stateSaver);
                installer.Commit(stateSaver);
            }
        }

        public static void UninstallService(string serviceName)
        {
            var stateSaver = new Hashtable();
            // Uninstalling needs only the service name, and the path to the executable is not
            // required. There is no existence check, so an unknown name surfaces as an exception
            // from Uninstall.
            var installer = new TransactedInstaller
            {
                Installers =
                {
                    new ServiceProcessInstaller
                    {
                        Account = ServiceAccount.LocalSystem
                    },
                    new ServiceInstaller
                    {
                        ServiceName = serviceName
                    }
                },
                Context = new InstallContext()
            };
            // The finally block disposes the installer even when Uninstall throws.
            try
            {
                installer.Uninstall(null);
            }
            finally
            {
                installer.Dispose();
            }
        }

        public static bool IsServiceExisted(string serviceName)
        {
            // Names are compared with ==, which is case-sensitive, so asking for "spooler" when
            // the service is registered as "Spooler" returns false.
            ServiceController[] services = ServiceController.GetServices();
            if (services != null && services.Length > 0)
            {
                foreach (var one in services)
                {
                    if (one.ServiceName == serviceName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first match, or null when no installed service has exactly this name, so
        /// callers must check for null.
        /// </summary>
        public static ServiceController GetService(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();
            if (services != null && services.Length > 0)
            {
                foreach (var one in services)
                {
                    if (one.ServiceName == serviceName)
                    {
                        return one;
                    }
                }
            }
            return null;
        }

        public static void StartService(string serviceName, int timeoutMilliseconds = 10000, params string[] args)
        {
            // An unknown name, including a case mismatch, makes this method do nothing and raise
            // no error.
            if (IsServiceExisted(serviceName))
            {
                ServiceController service = new ServiceController(serviceName);
                // A service that is already running or starting is left alone and not waited for.
                if (service.Status != ServiceControllerStatus.Running && service.Status != ServiceControllerStatus.StartPending)
                {
                    service.Start(args);
                    // WaitForStatus throws if the timeout elapses first. With the 10000 ms
                    // default, a service needing 12 seconds to start ends in a timeout exception
                    // rather than the message below.
                    service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(timeoutMilliseconds));
                    if (service.Status != ServiceControllerStatus.Running)
                    {
                        throw new Exception($"Start Service Error：{serviceName}");
                    }
                }
            }
        }
        public static void StopService(string serviceName, int timeoutMilliseconds = 10000)
        {
            if (IsServiceExisted(serviceName))
            {
                ServiceController service = new ServiceController(serviceName);
                // A stop already in progress returns at once, without waiting for the service to
                // reach Stopped.
                if (service.Status != ServiceControllerStatus.Stopped && service.Status != ServiceControllerStatus.StopPending)
                {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(timeoutMilliseconds));
                    if (service.Status != ServiceControllerStatus.Stopped)
                    {
                        throw new Exception($"Stop Service Error：{serviceName}");
                    }
                }
            }
        }

        public static ServiceControllerStatus GetServiceStatus(string serviceName)
        {
            // There is no existence check here. Reading Status for a name that is not installed
            // throws InvalidOperationException.
            ServiceController service = new ServiceController(serviceName);
            return service.Status;
        }
    }
}
