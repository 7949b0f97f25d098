/*
 * Tests the Recurrence rule decoder and date walker, and the RecurrenceGenerator built on it.
 * Rules are decoded from RRULE text, then checked with GetAllDates against the example dates of
 * RFC 2445 and with GetNextDate stepped one date at a time. The helpers At, Days and Span build
 * the expected DateTime lists at 09:00. Further tests cover the COUNT and UNTIL ends, skipped
 * invalid dates, week start, time parts, Gregorian encoding under a Thai culture, and a generator
 * run timed with a stopwatch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using DorsaNia.API;
using DorsaNia.Components;
using Xunit;

namespace DorsaNia.Tests
{
    public class RecurrenceTests
    {
        static DateTime At(string day, int hour = 9, int minute = 0)
        {
            // For example, At("19970903", 9, 30) is 3 September 1997 at 09:30.
            return DateTime.ParseExact(day, "yyyyMMdd", null).AddHours(hour).AddMinutes(minute);
        }

        static List<DateTime> Days(params string[] days)
        {
            return new List<DateTime>(Array.ConvertAll(days, d => At(d)));
        }

        /// <summary>Every day from first to last at 09:00, only the given weekdays if any.</summary>
        static List<DateTime> Span(string first, string last, params DayOfWeek[] weekdays)
        {
            List<DateTime> list = new List<DateTime>();
            // Both ends are at 09:00, so the last day is included.
            for (DateTime d = At(first); d <= At(last); d = d.AddDays(1))
            {
                if (weekdays.Length == 0 || Array.IndexOf(weekdays, d.DayOfWeek) >= 0) list.Add(d);
            }
            return list;
        }

        static Recurrence Rule(string rule)
        {
            Recurrence r = new Recurrence();
            r.Decode(rule);
            return r;
        }

        public static IEnumerable<object[]> RfcExamples()
        {
            // DTSTART, rule, 'to' for GetAllDates, the dates RFC 2445 4.8.5.4 lists.
            yield return new object[] { "19970902", "FREQ=DAILY;COUNT=10", "19981231", Span("19970902", "19970911") };
            // Tuesdays and Thursdays up to 23 December, since UNTIL is the start of 24 December.
            yield return new object[] { "19970902", "FREQ=WEEKLY;UNTIL=19971224T000000Z;WKST=SU;BYDAY=TU,TH", "19981231",
                Span("19970902", "19971223", DayOfWeek.Tuesday, DayOfWeek.Thursday) };
            yield return new object[] { "19970905", "FREQ=MONTHLY;COUNT=10;BYDAY=1FR", "19991231",
                Days("19970905", "19971003", "19971107", "19971205", "19980102", "19980206", "19980306", "19980403", "19980501", "19980605") };
            // BYSETPOS=-1 keeps the last weekday of each month, for example Friday 28 November
            // 1997.
            yield return new object[] { "19970930", "FREQ=MONTHLY;BYDAY=MO,TU,WE,TH,FR;BYSETPOS=-1", "19980331",
                Days("19970930", "19971031", "19971128", "19971231", "19980130", "19980227", "19980331") };
            List<DateTime> january = Span("19980101", "19980131");
            january.AddRange(Span("19990101", "19990131"));
            january.AddRange(Span("20000101", "20000131"));
            yield return new object[] { "19980101", "FREQ=YEARLY;BYMONTH=1;BYDAY=SU,MO,TU,WE,TH,FR,SA", "20000131", january };
            // BYMONTHDAY=-3 is the third-to-last day of the month: the 28th of 30-day September
            // and the 26th of 28-day February 1998.
            yield return new object[] { "19970928", "FREQ=MONTHLY;BYMONTHDAY=-3", "19980226",
                Days("19970928", "19971029", "19971128", "19971229", "19980129", "19980226") };
            yield return new object[] { "19970904", "FREQ=MONTHLY;COUNT=3;BYDAY=TU,WE,TH;BYSETPOS=3", "19991231",
                Days("19970904", "19971007", "19971106") };
            // The Monday of ISO week 20 in each year.
            yield return new object[] { "19970512", "FREQ=YEARLY;BYWEEKNO=20;BYDAY=MO", "19990517",
                Days("19970512", "19980511", "19990517") };
        }

        [Theory]
        [MemberData(nameof(RfcExamples))]
        public void RfcExamplesThroughAllDatesAndNextDate(string start, string rule, string to, List<DateTime> expected)
        {
            Recurrence r = Rule(rule);
            DateTime from = At(start);

            Assert.Equal(expected, r.GetAllDates(from, At(to)));

            // Each date asked for after the one before, as RecurrenceGenerator does.
            for (int i = 1; i < expected.Count; i++)
            {
                // GetNextDate takes the rule's start and the previous occurrence, and must give
                // the next listed date.
                Assert.Equal(expected[i], r.GetNextDate(from, expected[i - 1]));
            }
            // Only a bounded rule has a last date; for an open rule the list just stops where 'to'
            // cut it.
            if (r.Count.HasValue || r.Until.HasValue)
            {
                Assert.Null(r.GetNextDate(from, expected[expected.Count - 1]));
            }
        }

        [Fact]
        public void CountCountsDtstartOnlyWhenItMatches()
        {
            // 2 September 1997 is a Tuesday.
            Assert.Equal(Days("19970902", "19970904", "19970909"), Rule("FREQ=WEEKLY;COUNT=3;BYDAY=TU,TH").GetAllDates(At("19970902"), At("19991231")));
            // With BYDAY=TH only, the Tuesday start does not match, so it is not counted and the
            // three dates are all Thursdays.
            Assert.Equal(Days("19970904", "19970911", "19970918"), Rule("FREQ=WEEKLY;COUNT=3;BYDAY=TH").GetAllDates(At("19970902"), At("19991231")));
        }

        [Fact]
        public void UntilIsInclusiveAndEndsTheRule()
        {
            // UNTIL is 09:00 on 5 September, the same time as the occurrences, so 5 September is
            // included.
            Recurrence r = Rule("FREQ=DAILY;UNTIL=19970905T090000");

            Assert.Equal(Span("19970902", "19970905"), r.GetAllDates(At("19970902"), At("19991231")));
            Assert.Null(r.GetNextDate(At("19970902"), At("19970905")));

            // Encoded in the Gregorian calendar whatever the culture's calendar
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // th-TH uses the Thai Buddhist calendar, whose year numbers are 543 above the
            // Gregorian ones.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                Assert.Equal(r.Until, Rule(r.Encode()).Until);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void InvalidDatesAreSkippedNotMoved()
        {
            // Starting on 31 January, months without a 31st (February, April, June) are skipped
            // rather than moved, giving January, March, May and July; a 29 February start yearly
            // goes on to 2004, the next leap year.
            Assert.Equal(Days("19970131", "19970331", "19970531", "19970731"), Rule("FREQ=MONTHLY;COUNT=4").GetAllDates(At("19970131"), At("19991231")));
            Assert.Equal(Days("20000229", "20040229"), Rule("FREQ=YEARLY;COUNT=2").GetAllDates(At("20000229"), At("20991231")));
            // The next date lies beyond a period that gives none.
            Assert.Equal(At("19970331"), Rule("FREQ=MONTHLY;BYMONTHDAY=31").GetNextDate(At("19970131"), At("19970131")));
        }

        [Fact]
        public void WeekStartMovesTheWeeksOfAnIntervalRule()
        {
            // 5 August 1997 is a Tuesday. With WKST=MO its week runs from Monday 4 to Sunday 10,
            // giving 5 and 10, then 19 and 24 two weeks later. With WKST=SU the Sunday of that
            // week is 3 August, before the start, so the next counted week gives 17 and 19, then
            // 31.
            Assert.Equal(Days("19970805", "19970810", "19970819", "19970824"),
                Rule("FREQ=WEEKLY;INTERVAL=2;COUNT=4;BYDAY=TU,SU;WKST=MO").GetAllDates(At("19970805"), At("19991231")));
            Assert.Equal(Days("19970805", "19970817", "19970819", "19970831"),
                Rule("FREQ=WEEKLY;INTERVAL=2;COUNT=4;BYDAY=TU,SU;WKST=SU").GetAllDates(At("19970805"), At("19991231")));
        }

        [Fact]
        public void TimePartsExpandOrLimitAndDatesPastToAreNotAdded()
        {
            // RFC 2445: both rules give every 20 minutes from 9:00 to 16:40 each day.
            List<DateTime> expected = new List<DateTime>();
            // 8 hours times 3 minutes gives 24 times on 2 September, and 3 September adds 09:00
            // and 09:20, which fall before 'to' at 09:30.
            for (int hour = 9; hour <= 16; hour++)
            {
                for (int minute = 0; minute < 60; minute += 20) expected.Add(At("19970902", hour, minute));
            }
            expected.Add(At("19970903", 9, 0));
            expected.Add(At("19970903", 9, 20));

            // 'to' falls inside a DAILY period: its later dates reach the result handler, which
            // stops the walk without adding them.
            DateTime to = At("19970903", 9, 30);
            Assert.Equal(expected, Rule("FREQ=DAILY;BYHOUR=9,10,11,12,13,14,15,16;BYMINUTE=0,20,40").GetAllDates(At("19970902"), to));
            Assert.Equal(expected, Rule("FREQ=MINUTELY;INTERVAL=20;BYHOUR=9,10,11,12,13,14,15,16").GetAllDates(At("19970902"), to));
        }

        /// <summary>
        /// Supplies only the rule, every 2 seconds with a count of 4; every other attribute is
        /// null.
        /// </summary>
        class Settings : IInitialization
        {
            public string GetAttribute(string name)
            {
                return name == "rule" ? "FREQ=SECONDLY;INTERVAL=2;COUNT=4" : null;
            }
        }

        class ListLogger : BaseLogger
        {
            public List<string> Lines = new List<string>();

            public ListLogger()
            {
                filterLevel = LoggerLevel.All;
            }

            protected override void WriteInternal(LoggerLevel level, string message, int messageId, int category, byte[] data, Exception ex)
            {
                // Additions are locked on the list itself.
                lock (Lines) Lines.Add(message);
            }
        }

        [Fact]
        public void GeneratorRaisesEventsAtTwoFourAndSixSecondsThenEnds()
        {
            ListLogger logger = new ListLogger();
            RecurrenceGenerator generator = new RecurrenceGenerator();
            List<double> seconds = new List<double>();
            Stopwatch clock = Stopwatch.StartNew();
            generator.Initialize(new GeneratorContext("service", "recurrence", new Settings(), logger, EventPriority.Normal));
            generator.NewEvent += (sender, e) => seconds.Add(clock.Elapsed.TotalSeconds);

            Thread thread = new Thread(generator.Run);
            thread.Start();
            // Run must return by itself within 15 seconds after its last occurrence; Stop
            // afterwards only covers a run that did not end.
            bool ended = thread.Join(TimeSpan.FromSeconds(15));
            generator.Stop();

            Assert.True(ended);
            // Three events even though COUNT is 4.
            Assert.Equal(3, seconds.Count);
            for (int i = 0; i < 3; i++)
            {
                // Each event must fall between 0.1 before and 0.5 after 2, 4 and 6 seconds; the
                // first, for example, between 1.9 and 2.5.
                Assert.InRange(seconds[i], 2 * (i + 1) - 0.1, 2 * (i + 1) + 0.5);
            }
            Assert.Contains("RecurrenceGenerator recurrence no more occurence", logger.Lines);
        }
    }
}
