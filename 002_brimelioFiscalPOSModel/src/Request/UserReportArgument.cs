namespace brimelio.FiscalPOS.Model.Request {
    public class UserReportArgument {
        /// <summary>
        /// Plain ints with no ordering check between StartUser and EndUser.
        /// </summary>
        public int StartUser { get; set; }
        public int EndUser { get; set; }
        public bool WithClearRegisters { get; set; }
    }
}
