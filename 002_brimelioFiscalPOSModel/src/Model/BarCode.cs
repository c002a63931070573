/*
 * Holds one barcode to print: its type, data text and QR size.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class BarCode {
        public BarCodeType BarCodeType { get; set; }
        public string Data { get; set; }
        public UInt16 QRSize { get; set; }
    }
}
