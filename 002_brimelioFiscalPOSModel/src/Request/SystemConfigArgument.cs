/*
 * The configuration data of SystemConfigResponse plus an argument type.
 */
using brimelio.FiscalPOS.Model.Model;

namespace brimelio.FiscalPOS.Model.Request {
    public class SystemConfigArgument: SystemConfigResponse {
        public SystemConfigArgumentType ArgumentType { get; set; }
    }
}
