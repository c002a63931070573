/*
 * A numbered header or footer text line.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class HeaderFooterText {
        public UInt32 ID { get; set; }
        public string Text { get; set; }
    }
}
