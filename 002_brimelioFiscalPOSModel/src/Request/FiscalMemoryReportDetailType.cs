/*
 * Chooses between a short and a large level of detail for fiscal memory reports.
 */
namespace brimelio.FiscalPOS.Model.Request
{
    public enum FiscalMemoryReportDetailType
    {
        Short,
        Large
    }
}
