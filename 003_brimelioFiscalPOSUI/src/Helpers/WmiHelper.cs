/*
 * Checks a Windows service by querying Win32_Service through WMI, and starts it through
 * ServiceController. Both methods catch and log every exception, so callers never get a failure
 * thrown at them.
 */
using System;
using System.Linq;
using System.Management;
using System.ServiceProcess;

namespace brimelio.FiscalPOS.UI.Helpers
{
    /// <summary>
    /// The state of a Windows service, read through WMI, and its start through the service manager.
    /// </summary>
    public static class WmiHelper
    {
        public enum ServiceStateResult
        {
            Running,
            NotRunning,
            NotInstalled,
            /// <summary>
            /// WMI could not be asked (as under Mono, which has no WMI).
            /// </summary>
            WmiNotAvailable
        }

        public static ServiceStateResult GetServiceState(string serviceName)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(string.Format("SELECT State FROM Win32_Service WHERE Name = '{0}'", serviceName)))
                {
                    var service = searcher.Get().Cast<ManagementObject>().FirstOrDefault();
                    // No matching row means no service by that name is installed.
                    if (service == null)
                        return ServiceStateResult.NotInstalled;
                    // Any state other than Running, such as Stopped or a pending state, is
                    // reported as NotRunning.
                    return string.Equals((string)service["State"], "Running", StringComparison.OrdinalIgnoreCase)
                        ? ServiceStateResult.Running
                        : ServiceStateResult.NotRunning;
                }
            }
            catch (Exception ex)
            {
                Static.Audit.ToLog(ex);
                // Any WMI failure lands here, not only a missing WMI.
                return ServiceStateResult.WmiNotAvailable;
            }
        }

        public static void StartService(string serviceName)
        {
            try
            {
                using (var controller = new ServiceController(serviceName))
                {
                    // Only a stopped service is started; a running or pending one is left alone,
                    // and Start does not wait for it to come up.
                    if (controller.Status == ServiceControllerStatus.Stopped)
                        controller.Start();
                }
            }
            catch (Exception ex)
            {
                Static.Audit.ToLog(ex);
            }
        }
    }
}
