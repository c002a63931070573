/*
 * Serializes any object to JSON with Newtonsoft, leaving out members that equal their default
 * value; null gives an empty string.
 */
using Newtonsoft.Json;

namespace brimelio.FiscalPOS.Model {
    public class Routines {

        public static string JsonText(object value) {
            if (value != null) {
                // Because of Ignore, zeros, false values and nulls are dropped, so readers must
                // treat missing members as defaults.
                return JsonConvert.SerializeObject(value, new JsonSerializerSettings() { DefaultValueHandling = DefaultValueHandling.Ignore });
            } else {
                return "";
            }
        }
    }
}
