/*
 * Chooses whether an electronic journal period is bounded by document numbers or by dates.
 */
namespace brimelio.FiscalPOS.Model.Request
{
    public enum ElectronicJournalPeriodType
    {
        DocumentNo, 
        Date
    }
}
