namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Paper = 0 is the default, so an unset request prints on the device rather than returning
    /// data.
    /// </summary>
    public enum FiscalMemoryReportOutputType
    {
        Paper,          // Fiscal memory data is printed on paper (physical output)
        File,           // Fiscal memory data is saved as file on file system (data output)
        Text            // Fiscal memory data is written in text format (data output)
    }
}
