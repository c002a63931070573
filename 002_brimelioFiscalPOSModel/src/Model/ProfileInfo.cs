/*
 * A profile type number with optional start and end dates.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class ProfileInfo {
        public int ProfileType { get; set; }
        public Nullable<DateTime> StartDate { get; set; }
        public Nullable<DateTime> EndDate { get; set; }
    }
}
