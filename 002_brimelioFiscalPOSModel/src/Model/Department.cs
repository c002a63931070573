/*
 * A department identified by a numeric ID and a name.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class Department {
        public UInt32 ID { get; set; }
        public string Name { get; set; }
    }
}
