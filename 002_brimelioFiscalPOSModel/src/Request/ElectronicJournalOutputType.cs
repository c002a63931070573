namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// File = 0 is the default output.
    /// </summary>
    public enum ElectronicJournalOutputType
    {
        File,           // Save EJ to file system
        Text,           // Save EJ in a text format 
        Paper           // Print EJ to fiscal printer
    }
}
