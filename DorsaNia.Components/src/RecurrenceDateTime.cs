/*
 * Date helpers for recurrence handling. They convert between DateTime and compact
 * "yyyyMMddTHHmmss" strings, local or UTC with a trailing Z. They truncate dates to the start of a
 * year, month, week, day, hour or minute, and map between DayOfWeek and RecurrenceWeekDay. Weekly
 * truncation needs a first day of week, so it has its own RoundDate overload and the plain
 * overload rejects WEEKLY. A small argument class carrying an interval and a settable stop flag is
 * defined alongside.
 */
using System;
using System.Globalization;

namespace DorsaNia.Components
{
    static class RecurrenceDateTime
    {
        /// <summary>
        /// Formats without a zone suffix, for example 2024-03-05 14:07:09 becomes
        /// "20240305T140709", in the Gregorian calendar whatever the culture. Any DateTimeKind is
        /// ignored.
        /// </summary>
        public static string ToLocaltime(DateTime date)
        {
            return date.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture);
        }

        /// <param name="date">The date to convert</param>
        public static string ToUTCTime(DateTime date)
        {
            // Converts to UTC first, so a local 14:07:09 at UTC+1 is written as 130709 followed by
            // Z. An Unspecified kind is treated as local by ToUniversalTime.
            return date.ToUniversalTime().ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
        }

        public static DateTime ToDateTime(string date)
        {
            int year, month, day, hour, minute, second;

            // Accepts exactly two shapes: 15 characters for local time, or 16 characters ending in
            // Z for UTC. Anything else, including a missing T at position 8, falls through to the
            // ArgumentException at the end.
            if (date.Length == 15)
            {
                if (date[8] == 'T')
                {
                    // Non-numeric parts throw ArgumentOutOfRangeException; numeric but impossible
                    // values such as month 13 are rejected by the DateTime constructor.
                    if (Int32.TryParse(date.Substring(0, 4), out year) == false)
                        throw new ArgumentOutOfRangeException();
                    if (Int32.TryParse(date.Substring(4, 2), out month) == false)
                        throw new ArgumentOutOfRangeException();
                    if (Int32.TryParse(date.Substring(6, 2), out day) == false)
                        throw new ArgumentOutOfRangeException();
                    if (Int32.TryParse(date.Substring(9, 2), out hour) == false)
                        throw new ArgumentOutOfRangeException();
                    if (Int32.TryParse(date.Substring(11, 2), out minute) == false)
                        throw new ArgumentOutOfRangeException();
                    if (Int32.TryParse(date.Substring(13, 2), out second) == false)
                        throw new ArgumentOutOfRangeException();

                    return new DateTime(year, month, day, hour, minute, second);
                }
            }
            else if (date.Length == 16)
            {
                if (date[8] == 'T')
                {
                    if (date[15] == 'Z')
                    {
                        if (Int32.TryParse(date.Substring(0, 4), out year) == false)
                            throw new ArgumentOutOfRangeException();
                        if (Int32.TryParse(date.Substring(4, 2), out month) == false)
                            throw new ArgumentOutOfRangeException();
                        if (Int32.TryParse(date.Substring(6, 2), out day) == false)
                            throw new ArgumentOutOfRangeException();
                        if (Int32.TryParse(date.Substring(9, 2), out hour) == false)
                            throw new ArgumentOutOfRangeException();
                        if (Int32.TryParse(date.Substring(11, 2), out minute) == false)
                            throw new ArgumentOutOfRangeException();
                        if (Int32.TryParse(date.Substring(13, 2), out second) == false)
                            throw new ArgumentOutOfRangeException();

                        // The new value has Unspecified kind, which ToLocalTime treats as UTC, so
                        // a time of 130709 with Z reads back as 14:07:09 on a UTC+1 machine.
                        DateTime tmp = new DateTime(year, month, day, hour, minute, second);
                        return tmp.ToLocalTime();
                    }
                }
            }

            throw new ArgumentException();
        }

        public static DateTime GetStartOfWeek(DateTime start, DayOfWeek weekday)
        {
            DateTime newDate = start;
            // Steps back at most six days and keeps the time of day; for example, Wednesday 10:00
            // with Monday gives Monday 10:00.
            while (newDate.DayOfWeek != weekday)
                newDate = newDate.AddDays(-1);

            return newDate;
        }

        /// <summary>
        /// Truncates to the start of the period containing date, and the result is built with
        /// Unspecified kind. SECONDLY returns the input unchanged, milliseconds included.
        /// </summary>
        public static DateTime RoundDate(DateTime date, RecurrenceFrequence frequence)
        {
            switch (frequence)
            {
                case RecurrenceFrequence.YEARLY:
                    return new DateTime(date.Year, 1, 1, 0, 0, 0);
                case RecurrenceFrequence.MONTHLY:
                    return new DateTime(date.Year, date.Month, 1, 0, 0, 0);
                case RecurrenceFrequence.WEEKLY:
                    throw new InvalidOperationException("Use method RoundDate(DateTime date, RecurrenceFrequence frequence, DayOfWeek firstDayOfWeek) for WEEKLY frequence");
                case RecurrenceFrequence.DAILY:
                    return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
                case RecurrenceFrequence.HOURLY:
                    return new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0);
                case RecurrenceFrequence.MINUTELY:
                    return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
                case RecurrenceFrequence.SECONDLY:
                    return date;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// WEEKLY truncates to midnight of the most recent firstDayOfWeek, which is the date itself
        /// if it already falls on that day. Any other frequency goes to the two-argument overload.
        /// </summary>
        public static DateTime RoundDate(DateTime date, RecurrenceFrequence frequence, DayOfWeek firstDayOfWeek)
        {
            if (frequence == RecurrenceFrequence.WEEKLY)
            {
                DateTime newDate;
                if (date.DayOfWeek == firstDayOfWeek)
                    newDate = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
                else
                {
                    newDate = GetStartOfWeek(date, firstDayOfWeek); ;
                    newDate = new DateTime(newDate.Year, newDate.Month, newDate.Day, 0, 0, 0);
                }

                return newDate;
            }

            return RoundDate(date, frequence);
        }

        /// <summary>
        /// In both directions, values outside the seven defined members end in ArgumentException.
        /// </summary>
        internal static DayOfWeek ConvertToDayOfWeek(RecurrenceWeekDay weekday)
        {
            switch (weekday)
            {
                case RecurrenceWeekDay.FR:
                    return DayOfWeek.Friday;
                case RecurrenceWeekDay.MO:
                    return DayOfWeek.Monday;
                case RecurrenceWeekDay.SA:
                    return DayOfWeek.Saturday;
                case RecurrenceWeekDay.SU:
                    return DayOfWeek.Sunday;
                case RecurrenceWeekDay.TH:
                    return DayOfWeek.Thursday;
                case RecurrenceWeekDay.TU:
                    return DayOfWeek.Tuesday;
                case RecurrenceWeekDay.WE:
                    return DayOfWeek.Wednesday;
                default:
                    throw new ArgumentException("weekday value unknown : " + weekday.ToString());
            }
        }


        internal static RecurrenceWeekDay ConvertToRecurrenceWeekDay(DayOfWeek weekday)
        {
            switch (weekday)
            {
                case DayOfWeek.Friday:
                    return RecurrenceWeekDay.FR;
                case DayOfWeek.Monday:
                    return RecurrenceWeekDay.MO;
                case DayOfWeek.Saturday:
                    return RecurrenceWeekDay.SA;
                case DayOfWeek.Sunday:
                    return RecurrenceWeekDay.SU;
                case DayOfWeek.Thursday:
                    return RecurrenceWeekDay.TH;
                case DayOfWeek.Tuesday:
                    return RecurrenceWeekDay.TU;
                case DayOfWeek.Wednesday:
                    return RecurrenceWeekDay.WE;
                default:
                    throw new ArgumentException("weekday value unknown : " + weekday.ToString());
            }
        }
    }


    /// <summary>
    /// Carries a fixed start and end of an interval plus a Stop flag that starts false and can be
    /// set by whoever receives the object.
    /// </summary>
    class RecurrenceCheckStopEventArgs
    {
        private DateTime startInterval;
        private DateTime endInterval;
        private bool stop;

        public RecurrenceCheckStopEventArgs(DateTime startInterval, DateTime endInterval)
        {
            this.startInterval = startInterval;
            this.endInterval = endInterval;
            this.stop = false;
        }


        public DateTime EndInterval
        {
            get { return endInterval; }
        }

        public DateTime StartInterval
        {
            get { return startInterval; }
        }

        public bool Stop
        {
            get { return stop; }
            set { stop = value; }
        }
    }
}
