namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Z selects a range of Z report numbers. Date selects a range of calendar dates.
    /// </summary>
    public enum ANAFDataPeriodType
    {
        /// <summary>
        ///  Interval pe rapoarte Z
        /// </summary>
        Z,

        /// <summary>
        ///  Interval pe date calendaristice
        /// </summary>
        Date
    }
}
