// Stand-in for DevExpress.XtraScheduler (DevExpress WinForms, not served by any package registry
// here): a recurrence rule, its XML form, and the calculator that finds its next occurrence.
using System;
using System.Globalization;
using System.Xml.Linq;

namespace DevExpress.XtraScheduler
{
    public enum RecurrenceType { Daily, Weekly, Monthly, Yearly, Minutely, Hourly }

    public enum RecurrenceRange { NoEndDate, OccurrenceCount, EndByDate }

    public enum AppointmentType { Occurrence }

    /// <summary>
    /// A rule: from Start, one occurrence per minute, hour, day, week (7 days), month or year,
    /// with no end, a number of occurrences, or up to End. AllDay occurrences fall at midnight.
    /// </summary>
    public class RecurrenceInfo
    {
        public RecurrenceInfo()
        {
            Start = DateTime.Today;
            End = Start;
            Type = RecurrenceType.Daily;
            Range = RecurrenceRange.NoEndDate;
            OccurrenceCount = 1;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDay { get; set; }
        public RecurrenceType Type { get; set; }
        public RecurrenceRange Range { get; set; }
        public int OccurrenceCount { get; set; }

        public string ToXml()
        {
            return new XElement("RecurrenceInfo",
                new XAttribute("Start", Start.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("End", End.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("AllDay", AllDay),
                new XAttribute("Type", Type),
                new XAttribute("Range", Range),
                new XAttribute("OccurrenceCount", OccurrenceCount)).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Reads what ToXml wrote; an attribute left out keeps its current value.
        /// </summary>
        public void FromXml(string xml)
        {
            var element = XElement.Parse(xml);
            Func<string, string> read = name => element.Attribute(name) == null ? null : element.Attribute(name).Value;
            if (read("Start") != null) Start = DateTime.Parse(read("Start"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (read("End") != null) End = DateTime.Parse(read("End"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (read("AllDay") != null) AllDay = bool.Parse(read("AllDay"));
            if (read("Type") != null) Type = (RecurrenceType)Enum.Parse(typeof(RecurrenceType), read("Type"));
            if (read("Range") != null) Range = (RecurrenceRange)Enum.Parse(typeof(RecurrenceRange), read("Range"));
            if (read("OccurrenceCount") != null) OccurrenceCount = int.Parse(read("OccurrenceCount"), CultureInfo.InvariantCulture);
        }
    }

    public class Appointment : IDisposable
    {
        public Appointment(AppointmentType type)
        {
        }

        public void Dispose()
        {
        }
    }

    public class OccurrenceCalculator
    {
        private readonly RecurrenceInfo info;

        private OccurrenceCalculator(RecurrenceInfo info)
        {
            this.info = info;
        }

        public static OccurrenceCalculator CreateInstance(RecurrenceInfo info)
        {
            return new OccurrenceCalculator(info);
        }

        /// <summary>
        /// The first occurrence later than after, or DateTime.MaxValue when the range has ended.
        /// </summary>
        public DateTime FindNextOccurrenceTimeAfter(DateTime after, Appointment pattern)
        {
            var start = info.AllDay ? info.Start.Date : info.Start;
            long index = 0;
            if (after >= start)
            {
                switch (info.Type)
                {
                    case RecurrenceType.Monthly:
                        index = Math.Max(0, (after.Year - start.Year) * 12 + after.Month - start.Month - 1);
                        break;
                    case RecurrenceType.Yearly:
                        index = Math.Max(0, after.Year - start.Year - 1);
                        break;
                    default:
                        index = (after - start).Ticks / Step(info.Type).Ticks;
                        break;
                }
            }
            var occurrence = Occurrence(start, index);
            while (occurrence <= after)
                occurrence = Occurrence(start, ++index);

            if ((info.Range == RecurrenceRange.OccurrenceCount && index >= info.OccurrenceCount)
                || (info.Range == RecurrenceRange.EndByDate && occurrence > info.End))
                return DateTime.MaxValue;
            return occurrence;
        }

        private DateTime Occurrence(DateTime start, long index)
        {
            switch (info.Type)
            {
                case RecurrenceType.Monthly:
                    return start.AddMonths((int)index);
                case RecurrenceType.Yearly:
                    return start.AddYears((int)index);
                default:
                    return start.AddTicks(Step(info.Type).Ticks * index);
            }
        }

        private static TimeSpan Step(RecurrenceType type)
        {
            switch (type)
            {
                case RecurrenceType.Minutely: return TimeSpan.FromMinutes(1);
                case RecurrenceType.Hourly: return TimeSpan.FromHours(1);
                case RecurrenceType.Weekly: return TimeSpan.FromDays(7);
                default: return TimeSpan.FromDays(1);
            }
        }
    }
}
