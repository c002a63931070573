/*
 * Turns DateTime, DateTimeOffset and TimeSpan values into text with fixed custom patterns, for
 * display and for SQL literals. Most methods are a single ToString call. FormatHHMM with a today
 * check chooses between the time-only form and the day-month form. The TimeSpan formatters build
 * text from the absolute duration and put the sign back in front. Patterns are applied with the
 * current culture, so MMM and ddd give that culture's month and weekday names.
 */
using System;

namespace brimeLio.Utilities.Formaters
{
    public class DateTimeToText
    {
        public static string FormatHHMMSS(DateTime dateTime)
        {
            return dateTime.ToString("HH:mm:ss");
        }

        public static string FormatHHMMSS(DateTimeOffset dateTime)
        {
            // Uses the clock time stored in the offset value as it is, without converting it to
            // local time.
            return dateTime.DateTime.ToString("HH:mm:ss");
        }

        public static string FormatHHMM(DateTime dateTime, bool validateToday = false, DateTime? today = null)
        {
            if (today == null)
                today = DateTime.Today;

            // When today is omitted, the machine's current date is used. With validateToday, a
            // value on another day (for example yesterday at 18:30) gives "dd-MMM HH:mm" instead
            // of "18:30"; a value on the same day gives "18:30".
            if (validateToday && dateTime.Date != today.Value.Date)
                return FormatDDMMMHHMM(dateTime);

            return FormatHHMM(dateTime);
        }

        public static string FormatHHMM(DateTime dateTime)
        {
            return dateTime.ToString("HH:mm");
        }

        public static string FormatHHMMSS(TimeSpan time)
        {
            // Duration drops the sign, and the ticks become a time on the first day of year 1, so
            // -1:02:03 gives "01:02:03". Whole days are lost: 25 hours gives "01:00:00".
            return new DateTime(time.Duration().Ticks).ToString("HH:mm:ss");
        }

        public static string FormatDDMMM(DateTime dateTime)
        {
            return dateTime.ToString("dd-MMM");
        }

        public static string FormatDDMMMYYYY(DateTime dateTime)
        {
            return dateTime.ToString("dd-MMM-yyyy");
        }

        public static string FormatDDMMMYYYYHHMM(DateTime dateTime)
        {
            return dateTime.ToString("dd-MMM-yyyy HH:mm");
        }

        public static string FormatDDMMMYYYYHHMMSS(DateTime dateTime)
        {
            return dateTime.ToString("dd-MMM-yyyy HH:mm:ss");
        }

        public static string FormatYYYYMMMDD(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MMM-dd");
        }

        public static string FormatYYYYMMMDDHHMM(DateTime dateTime)
        {
            // T is not a format specifier, so it is copied as a literal between the date and the
            // time.
            return dateTime.ToString("yyyy-MMM-ddTHH:mm");
        }

        public static string FormatYYYYMMMDDHHMMSS(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MMM-ddTHH:mm:ss");
        }

        public static string FormatDDMMMHHMM(DateTime dateTime)
        {
            return dateTime.ToString("dd-MMM HH:mm");
        }

        public static string FormatDDMMMHHMMSS(DateTime dateTime)
        {
            return dateTime.ToString("dd-MMM HH:mm:ss");
        }

        public static string FormatShortWeekDayName(DateTime dateTime)
        {
            return dateTime.ToString("ddd");
        }

        public static string FormatTSDHHMM(TimeSpan time)
        {
            string retorno = "";

            // Works on the absolute value and adds "-" afterwards, so -(1 day 2 h 5 min) gives
            // "-1.02:05" and 90 minutes gives "01:30". Seconds are dropped, not rounded.
            TimeSpan timeSpan = time.Duration();

            if (timeSpan.Days > 0)
                retorno = string.Format("{0}.{1}:{2}", timeSpan.Days, timeSpan.Hours.ToString("00"), timeSpan.Minutes.ToString("00"));
            else
                retorno = string.Format("{0}:{1}", timeSpan.Hours.ToString("00"), timeSpan.Minutes.ToString("00"));

            if (time.Ticks < 0)
                retorno = "-" + retorno;

            return retorno;
        }

        public static string FormatTSMMSS(TimeSpan time)
        {
            // The sign is read before Duration overwrites time with its absolute value.
            int sign = Math.Sign(time.Ticks);
            string retorno = "";

            time = time.Duration();

            // Hours appear only when they are nonzero: 3 min 7 s gives "03:07", 1 h gives
            // "01:00:00", and 1 day 1 s gives "1.00:00:01".
            if (time.Days > 0)
                retorno = string.Format("{0}.{1}:{2}:{3}", time.Days, time.Hours.ToString("00"), time.Minutes.ToString("00"), time.Seconds.ToString("00"));
            else if (time.Hours > 0)
                retorno = string.Format("{0}:{1}:{2}", time.Hours.ToString("00"), time.Minutes.ToString("00"), time.Seconds.ToString("00"));
            else
                retorno = string.Format("{0}:{1}", time.Minutes.ToString("00"), time.Seconds.ToString("00"));

            if (sign < 0)
                retorno = "-" + retorno;

            return retorno;
        }

        public static string FormatSqlQuery(DateTime date, bool allDay = false)
        {
            // With allDay, the time part of date is ignored and 23:59:59 is written as a literal.
            // Unlike the display formats, the month is numeric (MM).
            if (allDay)
                return date.ToString("yyyy-MM-dd 23:59:59");

            return date.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
