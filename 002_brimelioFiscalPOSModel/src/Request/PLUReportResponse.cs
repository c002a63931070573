/*
 * An empty response for a PLU report; it has no members.
 */
namespace brimelio.FiscalPOS.Model.Request {
    public class PLUReportResponse {
    }
}
