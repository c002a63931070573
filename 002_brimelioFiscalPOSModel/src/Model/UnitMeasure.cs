/*
 * A unit of measure: its numeric ID and its name.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class UnitMeasure {
        public UInt32 ID { get; set; }
        public string Name { get; set; }
    }
}
