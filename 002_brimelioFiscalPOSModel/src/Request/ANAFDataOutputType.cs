/*
 * Chooses whether ANAF data output goes to a file or to Base64 text.
 */
namespace brimelio.FiscalPOS.Model.Request
{
    public enum ANAFDataOutputType
    {
        File,
        Base64Text
    }
}
