/*
 * Outcomes of executing a low-level command; Default is first, so it equals zero.
 */
namespace brimelio.FiscalPOS.Driver.CR.Datecs.Drivers.LowLevel
{
    public enum CommandExecStatusType
    {
        Default,
        Ok,
        TimeOut,
        Nak,
        Syn
    }
}
