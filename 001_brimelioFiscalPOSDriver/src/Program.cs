/*
 * Entry point of the driver service: hands FiscalPOSService to the service controller.
 */
using System.ServiceProcess;

namespace brimelio.FiscalPOS.Driver
{
    public static class Program
    {
        public static void Main()
        {
            ServiceBase.Run(new FiscalPOSService());
        }
    }
}
