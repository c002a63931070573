/*
 * Pairs a delimiter type with a count of lines.
 */
using System;


namespace brimelio.FiscalPOS.Model.Model {
    public class Delimitator {
        public DelimitatorType DelimitatorType { get; set; }
        public UInt16 Lines { get; set; }
    }
}
