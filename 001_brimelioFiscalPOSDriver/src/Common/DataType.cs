/*
 * Cash register types; Datecs, stored as 0 in the config file, is the only one.
 */
namespace brimelio.FiscalPOS.Driver.Common
{
    public class DataType
    {
        public enum CRType
        {
            Datecs = 0
        }
    }
}
