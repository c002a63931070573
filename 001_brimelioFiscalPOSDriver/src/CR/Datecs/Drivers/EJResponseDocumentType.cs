/*
 * Numeric codes naming which EJ document kinds a response covers; zero selects all of them.
 */
namespace brimelio.FiscalPOS.Driver.CR.Datecs.Drivers
{
    public enum EJResponseDocumentType
    {
        AllDocuments = 0,

        FiscalReceipt = 1,
        DailyZReports = 2,
        InvoiceReceipts = 3,        
        NonFiscalReceipts = 4,
        PaidoutReceipts = 5        
    }
}
