/*
 * Serves the IDriver WCF contract by forwarding each call to Core.Instance.FiscalModule. While no
 * module is set, the calls return null, a completed null task or an empty version string.
 */
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Request;
using System.ServiceModel;
using System.Threading.Tasks;

namespace brimelio.FiscalPOS.Driver.Common
{
    /// <summary>
    /// With the host's synchronization context turned off, WCF runs the calls on its own threads
    /// instead of the host's context thread.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false)]
    public class WCFGateway : IDriver
    {
        public ResponseBase CommandExec(DriverCommandType commandType, string arg)
        {
            if (Core.Instance.FiscalModule == null)
            {
                return null;
            }
            return Core.Instance.FiscalModule.CommandExec(commandType, arg);
        }
        public Task<ResponseBase> CommandExecAsync(DriverCommandType commandType, string arg)
        {
            if (Core.Instance.FiscalModule == null)
            {
                return Task.FromResult<ResponseBase>(null);
            }
            return Core.Instance.FiscalModule.CommandExecAsync(commandType, arg);
        }
        public string DriverVersion()
        {
            if (Core.Instance.FiscalModule == null)
            {
                return "";
            }
            return Core.Instance.FiscalModule.DriverVersion();
        }
    }
}
