/*
 * An empty response for a customer display request; it has no members.
 */
namespace brimelio.FiscalPOS.Model.Request {
    public class CustomerDisplayResponse {
    }
}
