/*
 * Names the ECR operating mode with explicit values 0, 2 and 3, leaving 1 unused.
 */
namespace brimelio.FiscalPOS.Model.Request
{
    public enum ECRMode
    {
        Normal = 0,
        Service = 2,
        Training = 3
    }
}
