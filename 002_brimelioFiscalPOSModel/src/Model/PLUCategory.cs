/*
 * A PLU category identified by a numeric ID and a name.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class PLUCategory {
        public UInt32 ID { get; set; }
        public string Name { get; set; }
    }
}
