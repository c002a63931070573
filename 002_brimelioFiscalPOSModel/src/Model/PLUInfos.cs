/*
 * Counts of programmable and programmed PLU items, plus the item name length.
 */
namespace brimelio.FiscalPOS.Model.Model {
    public class PLUInfos {
        public uint ProgrammableItemsCount { get; set; }
        public uint ProgrammedItemsCount { get; set; }
        public uint ItemNameLen { get; set; }
    }
}
