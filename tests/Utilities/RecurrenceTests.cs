/*
 * Checks the next occurrence that BaseRecurrence computes, both directly and after the pattern is
 * written with ToXml and read back through BaseRecurrence.RecurenceInfo. RecurenceInfo picks the
 * recurrence class from the type attribute of the Recurrence element: 0 gives BaseRecurrence and 6
 * gives DateListRecurrence. Text that is not XML is expected to give a minutely recurrence. The
 * pattern itself is held in a DevExpress scheduler RecurrenceInfo.
 */
using System;
using brimeLio.Utilities.Recurrence;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Utilities
{
    public class RecurrenceTests
    {
        [Fact]
        public void NextOccurence_survives_the_xml_round_trip()
        {
            var daily = new BaseRecurrence();
            daily.RecurrenceInfo.Type = DevExpress.XtraScheduler.RecurrenceType.Daily;
            // The recurrence is daily, starting 1 May at 09:00.
            daily.RecurrenceInfo.Start = new DateTime(2024, 5, 1, 9, 0, 0);

            // The reference day's own occurrence still counts, even once its hour has passed.
            Assert.Equal(new DateTime(2024, 5, 10, 9, 0, 0), daily.NextOccurence(new DateTime(2024, 5, 10, 12, 0, 0), null));
            // A reference time before 09:00 on the same day also gives that day's 09:00.
            Assert.Equal(new DateTime(2024, 5, 10, 9, 0, 0), daily.NextOccurence(new DateTime(2024, 5, 10, 8, 0, 0), null));

            // The ToXml output is wrapped in a Recurrence element with type 0 before it is read
            // back.
            var read = BaseRecurrence.RecurenceInfo("<Recurrence type=\"0\">" + daily.ToXml() + "</Recurrence>");
            Assert.IsType<BaseRecurrence>(read);
            Assert.Equal(new DateTime(2024, 5, 10, 9, 0, 0), read.NextOccurence(new DateTime(2024, 5, 10, 12, 0, 0), null));
            // With 1 June 09:00 as the second argument, the expected answer is that date rather
            // than 1 May 09:00.
            Assert.Equal(new DateTime(2024, 6, 1, 9, 0, 0), read.NextOccurence(new DateTime(2024, 5, 1), new DateTime(2024, 6, 1, 9, 0, 0)));

            read.RecurrenceInfo.Type = DevExpress.XtraScheduler.RecurrenceType.Hourly;
            // Switching the read pattern to hourly, 12:30 leads to 13:00, the next whole hour.
            Assert.Equal(new DateTime(2024, 6, 2, 13, 0, 0), read.NextOccurence(new DateTime(2024, 6, 2, 12, 30, 0), null));
        }

        [Fact]
        public void RecurenceInfo_reads_a_date_list_and_falls_back_on_bad_text()
        {
            var read = BaseRecurrence.RecurenceInfo("<Recurrence type=\"6\"><RecurrenceInfo><Date>2024-05-03T08:00:00</Date><Date>2024-05-20T08:00:00</Date></RecurrenceInfo></Recurrence>");
            Assert.IsType<DateListRecurrence>(read);
            // 10 May falls between the two listed dates, so the later one, 20 May, is next.
            Assert.Equal(new DateTime(2024, 5, 20, 8, 0, 0), read.NextOccurence(new DateTime(2024, 5, 10), null));
            // 3 May has already passed at 4 May 07:00, so 20 May is next.
            Assert.Equal(new DateTime(2024, 5, 20, 8, 0, 0), read.NextOccurence(new DateTime(2024, 5, 4, 7, 0, 0), null));
            // After the last listed date there is no next occurrence, and DateTime.MaxValue is
            // returned.
            Assert.Equal(DateTime.MaxValue, read.NextOccurence(new DateTime(2024, 6, 1), null));

            var fallback = BaseRecurrence.RecurenceInfo("no xml");
            Assert.Equal(DevExpress.XtraScheduler.RecurrenceType.Minutely, fallback.RecurrenceInfo.Type);
        }
    }
}
