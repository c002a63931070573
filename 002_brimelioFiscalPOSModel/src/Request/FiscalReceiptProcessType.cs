namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Bulk = 0 sends the whole receipt in one call. The other steps are meant to go in order:
    /// Open, then Item, then PayAndClose.
    /// </summary>
    public enum FiscalReceiptProcessType
    {                Bulk,                                // Process full request
        Open,                                // Open receipt
        Item,                                // Item
        PayAndClose,                         // Pay partial or full and optional close receipt
    }
}
