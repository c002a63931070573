/*
 * Generic holder that exposes one settable value of any type T.
 */
using brimelio.FiscalPOS.Driver;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Request;

namespace brimelio.FiscalPOS.Driver.CR.Datecs
{
    public class OneValue<T>
    {
        public T Value { get; set; }
    }

}
