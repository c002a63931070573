/*
 * Keeps a schedule as an explicit list of dates. FromXml replaces the list with the Date children
 * of the given XML, sorted ascending, and ToXml writes them back in the sortable "s" format.
 * NextOccurence returns the earliest date from the reference day's start, or DateTime.MaxValue
 * when none is left.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DevExpress.XtraScheduler;

namespace brimeLio.Utilities.Recurrence
{
    /// <summary>
    /// A schedule given as a list of dates, stored as &lt;RecurrenceInfo&gt;&lt;Date&gt;...&lt;/Date&gt;&lt;/RecurrenceInfo&gt;.
    /// </summary>
    public class DateListRecurrence : IRecurrence
    {
        private const string NODE_RECURENCEINFO = "RecurrenceInfo";
        private const string NODE_DATE = "Date";

        public DateListRecurrence()
        {
            RecurrenceInfo = new RecurrenceInfo();
            Dates = new List<DateTime>();
        }

        public RecurrenceInfo RecurrenceInfo { get; set; }

        public List<DateTime> Dates { get; private set; }

        public void FromXml(string xmlSchema)
        {
            // The root element's name is not checked; only its direct Date children are read,
            // parsed in the invariant culture.
            Dates = XElement.Parse(xmlSchema).Elements(NODE_DATE)
                .Select(P => DateTime.Parse(P.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind))
                .OrderBy(P => P).ToList();
        }

        public string ToXml()
        {
            return new XElement(NODE_RECURENCEINFO, Dates.Select(P => new XElement(NODE_DATE, P.ToString("s", CultureInfo.InvariantCulture)))).ToString();
        }

        public DateTime NextOccurence()
        {
            // Measured from now, with no start bound.
            return NextOccurence(DateTime.Now, null);
        }

        /// <summary>
        /// As BaseRecurrence: the first date from the start of dateReference's day, not before
        /// dateStart; DateTime.MaxValue when none is left.
        /// </summary>
        public DateTime NextOccurence(DateTime dateReference, DateTime? dateStart)
        {
            // One tick before midnight, so the strict comparison below still keeps a date at the
            // very start of the day: for 10 March 15:30, a date of 10 March 00:00 counts.
            var after = dateReference.Date.AddTicks(-1);
            return Dates.Where(P => P > after && (!dateStart.HasValue || P >= dateStart.Value))
                .DefaultIfEmpty(DateTime.MaxValue).Min();
        }
    }
}
