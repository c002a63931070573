/*
 * A request carrying the two customer display lines inherited from CustomerDisplay.
 */
using brimelio.FiscalPOS.Model.Model;

namespace brimelio.FiscalPOS.Model.Request {
    public class CustomerDisplayArgument: CustomerDisplay {

    }
}
