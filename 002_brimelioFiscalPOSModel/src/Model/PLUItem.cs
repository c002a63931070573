/*
 * A programmed PLU item: its ID, VAT category, department, category and unit measure IDs, price,
 * turnover, sold and stock quantities, name, and up to four barcodes.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class PLUItem {
        public Int32 ID { get; set; }
        public UInt16 VATCategoryID { get; set; }
        public UInt32 DepartmentID { get; set; }
        public UInt32 PLUCategoryID { get; set; }
        public Decimal Price { get; set; }
        public Decimal Turnover { get; set; }
        public Decimal SoldQuantity { get; set; }
        public Decimal StockQuantity { get; set; }
        public String Name { get; set; }
        public UInt32 UnitMeasureID { get; set; }
        public String BarCode1 { get; set; }
        public String BarCode2 { get; set; }
        public String BarCode3 { get; set; }
        public String BarCode4 { get; set; }
    }
}
