/*
 * Chooses whether a fiscal memory report period is given by Z reports or by dates.
 */
namespace brimelio.FiscalPOS.Model.Request
{
    public enum FiscalMemoryReportPeriodType
    {
        Z,
        Date
    }
}
