using System;
using DatecsPrinter;

namespace brimelio.FiscalPOS.Tests.Common
{
    /// <summary>
    /// The service started as OnStart starts it, with the Datecs printer stand-in listening in-process
    /// at its RJ45 port (started first, as README starts them).
    /// </summary>
    public class ServiceWithPrinter : RunningService, IDisposable
    {
        public Printer Printer { get; private set; }

        public ServiceWithPrinter() : this(StartPrinter())
        {
        }

        private ServiceWithPrinter(Printer printer) : base(printer.Port)
        {
            Printer = printer;
        }

        private static Printer StartPrinter()
        {
            var printer = new Printer();
            printer.Start(0);
            return printer;
        }

        public new void Dispose()
        {
            base.Dispose();
            Printer.Stop();
        }
    }
}
