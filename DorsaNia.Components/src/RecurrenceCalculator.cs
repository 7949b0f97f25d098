using System;
using System.Collections.Generic;

namespace DorsaNia.Components
{
    /// <summary>
    /// Walks a recurrence rule (RFC 2445, 4.3.10) period after period from its start date and
    /// lists the dates it gives, in time order. Each period is announced through OnCheckStop
    /// before it is expanded, and each date through OnResult; either handler may end the walk.
    /// Without COUNT or UNTIL only an OnCheckStop handler ends it.
    /// </summary>
    class RecurrenceCalculator
    {
        public delegate void OnCheckStopEvent(object sender, RecurrenceCheckStopEventArgs e);

        public delegate void OnResultEvent(object sender, RecurrenceResultEventArgs e);

        public event OnCheckStopEvent OnCheckStop;

        public event OnResultEvent OnResult;

        private Recurrence recurrence;
        private DateTime from;
        private RecurrenceFrequence frequence;
        private int interval;
        private DayOfWeek weekStart;

        /// <summary>
        /// Day parts in force: the rule's own lists, or the start date's month, day of month or
        /// weekday when the rule names no day at all.
        /// </summary>
        private IList<int> months;
        private IList<int> monthDays;
        private RecurrenceListWeekDay weekDays;

        /// <param name="recurrence">The rule to walk</param>
        /// <param name="from">The rule's DTSTART: no date before it is given</param>
        public RecurrenceCalculator(Recurrence recurrence, DateTime from)
        {
            this.recurrence = recurrence;
            this.from = from;
            this.frequence = recurrence.Frequence;
            this.interval = Math.Max(1, recurrence.Interval ?? 1);
            this.weekStart = recurrence.WeekStart ?? DayOfWeek.Monday;

            this.months = recurrence.ByMonth;
            this.monthDays = recurrence.ByMonthDay;
            this.weekDays = recurrence.ByDay;

            // What the rule does not say comes from DTSTART: FREQ=MONTHLY alone repeats its day
            // of month, FREQ=WEEKLY alone its weekday.
            if (recurrence.ByWeekNo.Count == 0 && recurrence.ByYearDay.Count == 0 && recurrence.ByMonthDay.Count == 0 && recurrence.ByDay.Count == 0)
            {
                if (frequence == RecurrenceFrequence.YEARLY || frequence == RecurrenceFrequence.MONTHLY)
                {
                    this.monthDays = new List<int>(new int[] { from.Day });
                }

                if (frequence == RecurrenceFrequence.YEARLY && months.Count == 0)
                {
                    this.months = new List<int>(new int[] { from.Month });
                }

                if (frequence == RecurrenceFrequence.WEEKLY)
                {
                    this.weekDays = new RecurrenceListWeekDay();
                    this.weekDays.Add(new RecurrenceListWeekDayItem(from.DayOfWeek));
                }
            }
        }

        /// <summary>
        /// Runs the walk and returns the dates found: none before DTSTART, none after UNTIL and at
        /// most COUNT of them. A date whose OnResult handler stops the walk is not added.
        /// </summary>
        public List<DateTime> Calculate()
        {
            List<DateTime> results = new List<DateTime>();
            DateTime periodStart = RecurrenceDateTime.RoundDate(from, frequence, weekStart);
            DateTime periodEnd;

            while (!CountReached(results))
            {
                if (recurrence.Until.HasValue && periodStart > recurrence.Until.Value)
                {
                    break;
                }

                try
                {
                    periodEnd = Step(periodStart, 1);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // The calendar ends before this period does.
                    break;
                }

                RecurrenceCheckStopEventArgs check = new RecurrenceCheckStopEventArgs(periodStart, periodEnd);
                if (OnCheckStop != null)
                {
                    OnCheckStop(this, check);
                }
                if (check.Stop)
                {
                    break;
                }

                foreach (DateTime date in Expand(periodStart))
                {
                    if (date < from)
                    {
                        continue;
                    }
                    if ((recurrence.Until.HasValue && date > recurrence.Until.Value) || CountReached(results))
                    {
                        return results;
                    }

                    RecurrenceResultEventArgs found = new RecurrenceResultEventArgs(date);
                    if (OnResult != null)
                    {
                        OnResult(this, found);
                    }
                    if (found.Stop)
                    {
                        return results;
                    }
                    results.Add(date);
                }

                try
                {
                    periodStart = Step(periodStart, interval);
                }
                catch (ArgumentOutOfRangeException)
                {
                    break;
                }
            }

            return results;
        }

        private bool CountReached(List<DateTime> results)
        {
            return recurrence.Count.HasValue && results.Count >= recurrence.Count.Value;
        }

        /// <summary>
        /// Moves a period start by a number of FREQ units. Throws ArgumentOutOfRangeException past
        /// the calendar's end.
        /// </summary>
        private DateTime Step(DateTime date, int units)
        {
            switch (frequence)
            {
                case RecurrenceFrequence.YEARLY:
                    return date.AddYears(units);
                case RecurrenceFrequence.MONTHLY:
                    return date.AddMonths(units);
                case RecurrenceFrequence.WEEKLY:
                    return date.AddDays(7.0 * units);
                case RecurrenceFrequence.DAILY:
                    return date.AddDays(units);
                case RecurrenceFrequence.HOURLY:
                    return date.AddHours(units);
                case RecurrenceFrequence.MINUTELY:
                    return date.AddMinutes(units);
                default:
                    return date.AddSeconds(units);
            }
        }

        /// <summary>
        /// The sorted dates of one period, BYSETPOS applied. The days are those of the period that
        /// pass every day part (a part of a smaller unit than FREQ picks days inside the period, one
        /// of a larger or equal unit limits them); the times come from BYHOUR, BYMINUTE and
        /// BYSECOND the same way, or from DTSTART, whose fraction of a second is kept.
        /// </summary>
        private List<DateTime> Expand(DateTime periodStart)
        {
            DateTime firstDay;
            int dayCount;

            switch (frequence)
            {
                case RecurrenceFrequence.YEARLY:
                    firstDay = new DateTime(periodStart.Year, 1, 1);
                    dayCount = DateTime.IsLeapYear(periodStart.Year) ? 366 : 365;
                    break;
                case RecurrenceFrequence.MONTHLY:
                    firstDay = new DateTime(periodStart.Year, periodStart.Month, 1);
                    dayCount = DateTime.DaysInMonth(periodStart.Year, periodStart.Month);
                    break;
                case RecurrenceFrequence.WEEKLY:
                    firstDay = periodStart;
                    dayCount = 7;
                    break;
                default:
                    firstDay = periodStart.Date;
                    dayCount = 1;
                    break;
            }

            List<int> hours = TimeValues(recurrence.ByHour, RecurrenceFrequence.HOURLY, from.Hour, periodStart.Hour);
            List<int> minutes = TimeValues(recurrence.ByMinute, RecurrenceFrequence.MINUTELY, from.Minute, periodStart.Minute);
            List<int> seconds = TimeValues(recurrence.BySecond, RecurrenceFrequence.SECONDLY, from.Second, periodStart.Second);
            long fraction = from.Ticks % TimeSpan.TicksPerSecond;

            List<DateTime> dates = new List<DateTime>();
            for (int i = 0; i < dayCount; i++)
            {
                DateTime day = firstDay.AddDays(i);
                if (!MatchDay(day))
                {
                    continue;
                }

                foreach (int hour in hours)
                {
                    foreach (int minute in minutes)
                    {
                        foreach (int second in seconds)
                        {
                            dates.Add(day.AddHours(hour).AddMinutes(minute).AddSeconds(second).AddTicks(fraction));
                        }
                    }
                }
            }
            dates.Sort();

            if (recurrence.BySetPos.Count == 0)
            {
                return dates;
            }

            // BYSETPOS picks from the period's whole set, 1 the first and -1 the last.
            List<DateTime> chosen = new List<DateTime>();
            foreach (int position in recurrence.BySetPos)
            {
                int index = position > 0 ? position - 1 : dates.Count + position;
                if (index >= 0 && index < dates.Count && !chosen.Contains(dates[index]))
                {
                    chosen.Add(dates[index]);
                }
            }
            chosen.Sort();

            return chosen;
        }

        /// <summary>
        /// Values of one time unit: for a coarser FREQ, the BY list or DTSTART's value; for FREQ of
        /// this unit or finer, the period's own value if the BY list is empty or holds it.
        /// </summary>
        private List<int> TimeValues(RecurrenceList byList, RecurrenceFrequence unit, int startValue, int periodValue)
        {
            List<int> values = new List<int>();

            if (frequence > unit)
            {
                if (byList.Count > 0)
                {
                    values.AddRange(byList);
                }
                else
                {
                    values.Add(startValue);
                }
            }
            else if (byList.Count == 0 || byList.Contains(periodValue))
            {
                values.Add(periodValue);
            }

            return values;
        }

        private bool MatchDay(DateTime day)
        {
            int daysInYear = DateTime.IsLeapYear(day.Year) ? 366 : 365;
            int daysInMonth = DateTime.DaysInMonth(day.Year, day.Month);

            if (months.Count > 0 && !months.Contains(day.Month))
            {
                return false;
            }
            if (recurrence.ByWeekNo.Count > 0 && !MatchWeekNo(day))
            {
                return false;
            }
            if (recurrence.ByYearDay.Count > 0 && !MatchNumber(recurrence.ByYearDay, day.DayOfYear, daysInYear))
            {
                return false;
            }
            if (monthDays.Count > 0 && !MatchNumber(monthDays, day.Day, daysInMonth))
            {
                return false;
            }
            if (weekDays.Count > 0)
            {
                // An ordinal counts within the year for YEARLY without BYMONTH, else within the
                // month.
                bool inYear = frequence == RecurrenceFrequence.YEARLY && recurrence.ByMonth.Count == 0;
                int position = inYear ? day.DayOfYear : day.Day;
                int size = inYear ? daysInYear : daysInMonth;
                int nth = (position - 1) / 7 + 1;
                int nthFromEnd = -((size - position) / 7 + 1);

                foreach (RecurrenceListWeekDayItem item in weekDays)
                {
                    if (item.Weekday == day.DayOfWeek && (item.Occurence == 0 || item.Occurence == nth || item.Occurence == nthFromEnd))
                    {
                        return true;
                    }
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when the list holds the value counted from the start (1 = first) or from the end
        /// (-1 = last) of a range of the given size.
        /// </summary>
        private static bool MatchNumber(IList<int> list, int value, int size)
        {
            return list.Contains(value) || list.Contains(value - size - 1);
        }

        /// <summary>
        /// Week numbers as RFC 2445 defines them: weeks start on WKST and week 1 is the first with
        /// at least four days in the year. Days before it belong to the previous year's last week,
        /// late December days may belong to week 1 of the next year.
        /// </summary>
        private bool MatchWeekNo(DateTime day)
        {
            int year = day.Year;
            if (day < FirstWeek(year))
            {
                year--;
            }
            else if (day >= FirstWeek(year + 1))
            {
                year++;
            }

            DateTime week1 = FirstWeek(year);
            int weekNo = (day - week1).Days / 7 + 1;
            int weekCount = (FirstWeek(year + 1) - week1).Days / 7;

            return MatchNumber(recurrence.ByWeekNo, weekNo, weekCount);
        }

        private DateTime FirstWeek(int year)
        {
            DateTime january1 = new DateTime(year, 1, 1);
            DateTime start = RecurrenceDateTime.GetStartOfWeek(january1, weekStart);

            return (january1 - start).Days <= 3 ? start : start.AddDays(7);
        }
    }
}
