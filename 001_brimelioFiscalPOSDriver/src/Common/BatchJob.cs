/*
 * Plain data holder pairing a key with a file name.
 */
namespace brimelio.FiscalPOS.Driver.Common
{
    public class BatchJob
    {
        public string Key { get; set; }
        public string FileName { get; set; }
    }
}
