using System.ServiceProcess;

namespace brimelio.FiscalPOS.Driver
{
    /// <summary>
    /// The Windows service (mono-service here) that runs Core.
    /// </summary>
    public class FiscalPOSService : ServiceBase
    {
        public FiscalPOSService()
        {
            ServiceName = Core.ServiceName;
        }

        protected override void OnStart(string[] args)
        {
            Core.Instance.Start();
        }

        protected override void OnStop()
        {
            Core.Instance.Stop();
        }
    }
}
