/*
 * Holds an RFC 2445 recurrence rule as a frequency, an optional interval, an UNTIL or COUNT end
 * condition, a week start and a set of BY lists, and converts it to and from the rule text. Decode
 * splits the text into key/value lists with GetCollectionPartValue, then fills the fields while
 * checking ranges and combinations. Encode writes the fields back in a fixed key order and stores
 * the result as Rule. GetAllDates and GetNextDate hand the object to a RecurrenceCalculator and
 * steer it through its result and stop events, using the limit fields as state shared between the
 * call and its handlers. The constructor runs Reset, so every list exists before any property is
 * read.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DorsaNia.Components

{
    /// <summary>
    /// Represent the recurrence system with RFC 2445
    /// All is defined by 
    /// - FREQUENCY & INTERVAL
    /// - the END CONDITION (when you want/wish the recurrence end) === UNTIL | COUNT
    /// - OTHER MEMBERS 
    /// to free the recurrence is in the from date !!! SO
    /// Date = FROM
    /// weekStart is not in rfc 2445 but is required
    /// 
    /// VARIABLE ONLY FOR Recurrence class
    /// 
    /// BYMINUTE
    /// BYHOUR
    /// BYSECOND
    /// 
    /// USELESS IN RECURRENCE =
    /// BYSETPOS // because if exist BYDAY, ByWEEKNO, ByMONTH, BYYEARDAY -> BYSETPOS MUST have an destructive effect.... So it's sh't 
    /// BYMINUTE
    /// BYHOUR
    /// BYSECOND
    /// DURATION
    /// 
    /// </summary>
    public class Recurrence
    {
        #region Attributes

        /// <summary>
        /// Text of the last Encode. Reset empties it and Decode never writes it, so Rule and
        /// ToString keep giving the previous text after Decode until Encode runs.
        /// </summary>
        private string rule;
        private RecurrenceFrequence frequence;
        /// <summary>
        /// Null means the part is absent and Encode leaves it out; until and count must not both be
        /// set, or Encode throws.
        /// </summary>
        private DateTime? until;
        private int? interval;
        private int? count;

        /// <summary>
        /// Date lists. The bounds given to them in Reset match the ranges Decode checks: 1..12 for
        /// months, -53..53 for weeks, -366..366 for year days and set positions, -31..31 for month
        /// days.
        /// </summary>
        private RecurrenceList byMonth;
        private RecurrenceList byWeekNo;
        private RecurrenceList byYearDay;
        private RecurrenceList byMonthDay;
        private RecurrenceList bySetPos;

        /// <summary>
        /// Time-of-day lists, built in Reset with bounds 0..23 and 0..59 and a third argument of
        /// true, unlike the date lists.
        /// </summary>
        private RecurrenceList byHour;
        private RecurrenceList byMinute;
        private RecurrenceList bySecond;

        /// <summary>
        /// Weekday entries, each a weekday with an occurrence; Decode treats two entries as
        /// duplicates only when both parts match.
        /// </summary>
        private RecurrenceListWeekDay byDay;

        /// <summary>
        /// Null means no WKST part is written.
        /// </summary>
        private DayOfWeek? weekStart;

        /// <summary>
        /// Per-call state. GetAllDates sets toLimit; GetNextDate sets afterLimit and clears
        /// afterResult before Calculate runs; the event handlers read or fill these fields during
        /// the calculation, and each call overwrites them.
        /// </summary>
        private DateTime toLimit;
        private DateTime afterLimit;
        private DateTime? afterResult;

        #endregion

        #region Properties

        /// <summary>
        /// Runs Reset so that the lists exist and the frequency is YEARLY before anything else
        /// touches the object.
        /// </summary>
        public Recurrence()
        {
            Reset();
        }


        /// <summary>
        /// Return the rule of the current recurrence.
        /// </summary>
        public string Rule
        {
            get { return rule; }
        }


        /// <summary>
        /// Gets 0r sets the frequency of the recurrence
        /// </summary>
        public RecurrenceFrequence Frequence
        {
            get { return frequence; }
            set
            {
                // Only YEARLY allows BYWEEKNO. Any other frequency empties the week-number list
                // and makes it reject values, while switching back to YEARLY allows values again
                // but does not restore the cleared entries. Decode sets Frequence before it reads
                // BYWEEKNO, so this state is already in place when week numbers are checked.
                this.frequence = value;
                if (this.frequence == RecurrenceFrequence.YEARLY)
                {
                    // Autorize
                    byWeekNo.RejectAllValues = false;
                }
                else
                {
                    byWeekNo.Clear();
                    byWeekNo.RejectAllValues = true;                    

                }
                
            }
        }

        /// <summary>
        /// Who set the frequency/ 'Repeat every'
        /// </summary>
        public int? Interval
        {
            get { return interval; }
            // No range check is made here, and Decode stores whatever integer it parses.
            set { interval = value; }
        }


        /// <summary>
        /// Gets or set the count for the recurrence.
        /// </summary>
        public int? Count
        {
            get { return count; }
            set { count = value; }
        }


        /// <summary>
        /// Gets or sets the until date for a recurrence
        /// </summary>
        public DateTime? Until
        {
            get { return until; }
            set { until = value; }
        }

        /// <summary>
        /// Gets the ByMonth recurrence list. (Object doesn't exchange)
        /// </summary>
        public RecurrenceList ByMonth
        {
            // Returns the list object itself, so callers add or remove values on it directly.
            // Reset replaces it with a new list, so a reference held across Reset no longer
            // affects this rule.
            get { return byMonth; }
        }
        
        /// <summary>
        /// Gets the ByWeekNo recurrence list. (Object doesn't exchange)
        /// </summary>        
        public RecurrenceList ByWeekNo
        {
            get { return byWeekNo; }
        }

        /// <summary>
        /// Gets or sets the week begin for the recurrence.
        /// </summary>
        public DayOfWeek? WeekStart
        {
            get { return weekStart; }
            set { weekStart = value; }
        }


        /// <summary>
        /// Gets the ByYearDay recurrence list. (Object doesn't exchange)
        /// </summary>
        public RecurrenceList ByYearDay
        {
            get { return byYearDay; }
        }

        /// <summary>
        /// Gets the ByMonthDay recurrence list. (Object doesn't exchange)
        /// </summary>        
        public RecurrenceList ByMonthDay
        {
            get { return byMonthDay; }
        }

        /// <summary>
        /// Gets the ByDay recurrence list.Object doesn't exchange)
        /// </summary>
        public RecurrenceListWeekDay ByDay
        {
            get { return byDay; }
        }

        /// <summary>
        /// Gets or sets BySetPos recurrence list. (Object doesn't exchange).
        /// </summary>
        public RecurrenceList BySetPos
        {
            get { return bySetPos; }
            // Replaces the list that Reset built with the caller's instance, including that
            // instance's bounds.
            set { bySetPos = value; }
        }

        /// <summary>
        /// Gets or sets BySecond recurrence list. (Object doesn't exchange).
        /// </summary>
        public RecurrenceList BySecond
        {
            get { return bySecond; }
            set { bySecond = value; }
        }
            
        /// <summary>
        /// Gets or sets ByMinute recurrence list. (Object doesn't exchange).
        /// </summary>
        public RecurrenceList ByMinute
        {
            get { return byMinute; }
            set { byMinute = value; }
        }

        /// <summary>
        /// Gets or sets ByHour recurrence list. (Object doesn't exchange).
        /// </summary>
        public RecurrenceList ByHour
        {
            get { return byHour; }
            set { byHour = value; }
        }

        #endregion
            
        #region Public method

        /// <summary>
        /// Returns every field to its initial state: YEARLY frequency, no interval, end condition
        /// or week start, an empty rule text, and new empty lists.
        /// </summary>
        public void Reset()
        {
            rule = string.Empty;

            frequence = RecurrenceFrequence.YEARLY;
            until = null;
            count = null;
            interval = null;
            weekStart = null;

            byMonth = new RecurrenceList(1, 12, false);
            byWeekNo = new RecurrenceList(-53, 53, false);
            // frequence is written to the field above without the Frequence setter, so week
            // numbers are allowed again here by hand.
            byWeekNo.RejectAllValues = false;
            byYearDay = new RecurrenceList(-366, 366, false);
            byMonthDay = new RecurrenceList(-31, 31, false);
            byDay = new RecurrenceListWeekDay();

            byHour = new RecurrenceList(0, 23, true);
            byMinute = new RecurrenceList(0, 59, true);
            bySecond = new RecurrenceList(0, 59, true);

            bySetPos = new RecurrenceList(-366, 366, false);

        }
        /// <summary>
        /// The rule is the string that describe each component of the recurrence
        /// </summary>
        /// <param name="rule"></param>
        public void Decode(string rule)
        {
            // RFC rule is RFC 2445 !!!    
            
            DecodeRfcRule(rule);

        }

        /// <summary>
        /// Encode current component in string
        /// </summary>
        /// <returns></returns>
        public string Encode()
        {
            return EncodeRfcRule();
        }


        /// <summary>
        ///  This method return all dates for the recurrence but limited with the 'From' & the 'To'
        /// </summary>
        /// <param name="from">For well use this recurrence exchange </param>
        /// <param name="to"></param>
        /// <returns></returns>
        public List<DateTime> GetAllDates(DateTime from, DateTime to)
        {
            // to must be strictly later than from; equal dates throw as well.
            if ((to <= from))
            {
                throw new ArgumentOutOfRangeException("The 'to' date be must after the 'from' date");
                
            }

            // Set before the calculator starts, because both handlers compare against it.
            this.toLimit = to;

            RecurrenceCalculator rCal = new RecurrenceCalculator(this, from);
            // A new calculator is built on each call, so the attached handlers do not carry over
            // between calls.
            rCal.OnResult += new RecurrenceCalculator.OnResultEvent(calculator_OnResultToLimit);
            rCal.OnCheckStop += new RecurrenceCalculator.OnCheckStopEvent(calculator_OnCheckStopToLimit);
           
            // The result handler stops at the first date past to, and the check-stop handler ends
            // the walk at the first period that starts past to.
            return rCal.Calculate();
        }

        /// <summary>
        /// Using to get the next date, based on the 'afterDate'
        /// </summary>
        /// <param name="from">The from dates is the same date that the recurrence begin with</param>
        /// <param name="after"></param>
        /// <returns></returns>        
        public DateTime? GetNextDate(DateTime from, DateTime after)
        {
            // after may equal from, but only a date strictly greater than after is returned, so an
            // occurrence equal to after is never the answer.
            if (after < from)
            {
               throw new ArgumentOutOfRangeException("The 'after' date be must equal or after the 'from' date");
            }

            
            this.afterLimit = after;
            // Cleared so that a rule that yields nothing returns null and not the result of an
            // earlier call.
            this.afterResult = null;
            
            RecurrenceCalculator rCal = new RecurrenceCalculator(this, from);
            rCal.OnResult += new RecurrenceCalculator.OnResultEvent(calculator_OnResultAfterLimit);
            rCal.OnCheckStop += new RecurrenceCalculator.OnCheckStopEvent(calculator_OnCheckStopAfterLimit);

            // The returned list is ignored; the answer arrives through
            // calculator_OnResultAfterLimit.
            rCal.Calculate();

            // Null when the walk gave up after 400 years without finding a date past after.
            return afterResult;
        }
        
     
        public override string ToString()
        {
            // Gives the last encoded text, not a fresh encoding of the current fields.
            return rule;
        }

        #endregion

        #region Event Handler

        void calculator_OnCheckStopAfterLimit(object sender, RecurrenceCheckStopEventArgs e)
        {
            // A period is announced before it is expanded, so the next date usually lies in a
            // period that starts after 'after': the walk goes on until the result handler finds
            // it. Only a rule that gives nothing in 400 years (one Gregorian cycle) is given up.
            if (e.StartInterval.Year - this.afterLimit.Year > 400)
            {
                // For example, with after in year Y, periods starting in year Y+400 still run, and
                // the first period starting in year Y+401 stops the walk.
                e.Stop = true;
            }
        }

        /// <summary>
        /// Return first date greater than 'afterDate'
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void calculator_OnResultAfterLimit(object sender, RecurrenceResultEventArgs e)
        {
            // The first result larger than after is kept, and Stop ends the walk so later results
            // are never seen.
            if (e.Result > afterLimit)
            {
                this.afterResult = e.Result;
                e.Stop = true;
            }
        }



        void calculator_OnCheckStopToLimit(object sender, RecurrenceCheckStopEventArgs e)
        {
            // The period is announced before it is expanded: the walk ends at the first period
            // that starts after the limit. Later dates inside earlier periods are stopped by
            // calculator_OnResultToLimit.
            if (e.StartInterval > toLimit)
            {
                e.Stop = true;
                return;
            }
        }


        void calculator_OnResultToLimit(object sender, RecurrenceResultEventArgs e)
        {
            // The comparison is strict, so a result exactly at to is still kept in the list.
            if (e.Result > toLimit)
            {
                e.Stop = true;
            }
        }

        #endregion

        #region Rule method

        /// <summary>
        /// Encode EncodeRfcRule rule
        /// </summary>
        /// <returns></returns>
        private string EncodeRfcRule()
        {
            // Writes FREQ first, then INTERVAL, UNTIL, COUNT, BYMONTH, BYWEEKNO, WKST, BYYEARDAY,
            // BYMONTHDAY, BYDAY, BYHOUR, BYMINUTE, BYSECOND and BYSETPOS, each only when set or
            // non-empty, joined by ';'. For example, YEARLY with Interval 2 and Count 5 gives
            // FREQ=YEARLY;INTERVAL=2;COUNT=5.
            StringBuilder ret = new StringBuilder();

            ret.Append(RecurrenceGrammarKey.FREQ.ToString() + "=" + frequence.ToString());

            // Checked before rule is assigned, so a failing encode leaves the stored text
            // unchanged.
            if (this.until != null && this.count != null)
            {
                throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.UNTIL.ToString() + " and " + RecurrenceGrammarKey.COUNT.ToString() + " MUST NOT occur in the same rule");
            }

            if (this.interval != null)
            {
                ret.Append(";" + RecurrenceGrammarKey.INTERVAL.ToString() + "=" + interval.ToString());
            }

            if (this.until != null)
            {
                // Until is written through RecurrenceDateTime.ToUTCTime, and Decode reads it back
                // with RecurrenceDateTime.ToDateTime.
                ret.Append(";" + RecurrenceGrammarKey.UNTIL.ToString() + "="  + RecurrenceDateTime.ToUTCTime(until.Value));
            }

            if (this.count != null)
            {
                ret.Append(";" + RecurrenceGrammarKey.COUNT.ToString() + "=" + count.ToString());
            }

            // BYMONTH
            if (byMonth.Count > 0)
            {
                ret.Append(";" + RecurrenceGrammarKey.BYMONTH.ToString() + "=" + byMonth.MultiValueList);
            }

            // BYWEEKNO
            if (byWeekNo.Count > 0)
            {
                ret.Append(";" + RecurrenceGrammarKey.BYWEEKNO.ToString() + "=" + byWeekNo.MultiValueList);
            }

            // WKST
            if (weekStart != null)
            {
                // WeekStart holds a DayOfWeek, which is converted to RecurrenceWeekDay for the
                // text; Decode does the reverse.
                ret.Append(";" + RecurrenceGrammarKey.WKST.ToString() + "=" + RecurrenceDateTime.ConvertToRecurrenceWeekDay(weekStart.Value).ToString());
            }

            // BYYEARDAY
            if (byYearDay.Count > 0)
            {
                ret.Append(";" + RecurrenceGrammarKey.BYYEARDAY.ToString() + "=" + byYearDay.MultiValueList);
            }

            // byMonthDay
            if (byMonthDay.Count > 0)
            {
                ret.Append(";" + RecurrenceGrammarKey.BYMONTHDAY.ToString() + "=" + byMonthDay.MultiValueList);
            }

            // byDay
            if (byDay.Count > 0)
            {
                ret.Append(";" + RecurrenceGrammarKey.BYDAY.ToString() + "=" + byDay.MultiValueList);
            }

            // BYHOUR
            if (byHour.Count > 0)
            {
                ret.Append(";" + RecurrenceGrammarKey.BYHOUR.ToString() + "=" + this.byHour.MultiValueList);
            }

            // BYMINUTE
            if (this.byMinute.Count > 0)
            {
                ret.Append(";" + RecurrenceGrammarKey.BYMINUTE.ToString() + "=" + this.byMinute.MultiValueList);
            }

            // BYSECOND
            if (this.bySecond.Count > 0)
            {
                ret.Append(";" + RecurrenceGrammarKey.BYSECOND.ToString() + "=" + this.bySecond.MultiValueList);
            }

            // BYSETPOS
            if (bySetPos.Count > 0)
            {
                ret.Append(";" + RecurrenceGrammarKey.BYSETPOS.ToString() + "=" + bySetPos.MultiValueList);
            }

            // Stored so that Rule and ToString return this text until the next Encode or Reset.
            rule = ret.ToString();

            return rule; 
        }
       


        /// <summary>
        /// Decode rule into:
        /// frequency
        /// count OR/AND until 
        /// BY * list
        /// 
        /// </summary>
        /// <param name="rule"></param>
        private void DecodeRfcRule(string rule)
        {
            // Fills fields on top of the current state and does not call Reset. BY values from an
            // earlier rule stay in the lists (repeats are skipped), and parts missing from the
            // text keep their old values. Parts are handled in a fixed order, FREQ first, whatever
            // their order in the text.
            Dictionary<RecurrenceGrammarKey, List<string>> dico = GetCollectionPartValue(rule);

            // FREQ is mandatory
            if (!dico.ContainsKey(RecurrenceGrammarKey.FREQ))
            {
                // A missing FREQ throws ArgumentNullException, while bad values below throw
                // ArgumentOutOfRangeException.
                throw new ArgumentNullException(RecurrenceGrammarKey.FREQ.ToString() + " is mandatory in rule");
            }

            // Both zero values (a bare FREQ part) and several values (FREQ=YEARLY,MONTHLY) fail
            // here.
            if (dico[RecurrenceGrammarKey.FREQ].Count != 1)
            {
                throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.FREQ.ToString() + " permit only one value");
            }
            else
            {
                try
                {
                    // Parsed ignoring case, so yearly and YEARLY give the same frequency. Going
                    // through the Frequence setter also updates the week-number list.
                    this.Frequence = (RecurrenceFrequence)Enum.Parse(typeof(RecurrenceFrequence), dico[RecurrenceGrammarKey.FREQ][0], true);
                }
                catch
                {
                    throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.FREQ.ToString() + " does not contain valid value");
                }
            }

            // Until & Count must not be both in the rule
            if (dico.ContainsKey(RecurrenceGrammarKey.UNTIL) && dico.ContainsKey(RecurrenceGrammarKey.COUNT))
            {
                // Checked on the keys alone, before either value is parsed.
                throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.UNTIL.ToString() + " and " + RecurrenceGrammarKey.COUNT.ToString() + " MUST NOT occur in the same rule");
            }

            // Interval
            if (dico.ContainsKey(RecurrenceGrammarKey.INTERVAL))
            {
                if (dico[RecurrenceGrammarKey.INTERVAL].Count != 1)
                {
                    throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.INTERVAL.ToString() + " permit only one value");
                }
                int tmpInterval;
                // A value that is not an integer leaves Interval as it was, and no exception is
                // thrown.
                if (Int32.TryParse(dico[RecurrenceGrammarKey.INTERVAL][0], out tmpInterval))
                {
                    this.Interval = tmpInterval;
                }
            }

            // UNTIL
            if (dico.ContainsKey(RecurrenceGrammarKey.UNTIL))
            {
                if (dico[RecurrenceGrammarKey.UNTIL].Count != 1)
                {
                    throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.UNTIL.ToString() + " permit only one value");
                }
                // Written to the field directly; apart from the key check above, nothing compares
                // it with COUNT or any date.
                this.until = RecurrenceDateTime.ToDateTime(dico[RecurrenceGrammarKey.UNTIL][0]);
            }

            //COUNT
            if (dico.ContainsKey(RecurrenceGrammarKey.COUNT))
            {
                if (dico[RecurrenceGrammarKey.COUNT].Count != 1)
                {
                    throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.COUNT.ToString() + " permit only one value");
                }
                int tmpCount;
                // As with INTERVAL, an unparsable value is ignored and count keeps its previous
                // value.
                if (Int32.TryParse(dico[RecurrenceGrammarKey.COUNT][0], out tmpCount))
                {
                    this.count = tmpCount;
                }
            }



            // One out variable is shared by all the numeric BY parts below.
            int tmpInt;

            // BYMONTH - always return a number !
            if (dico.ContainsKey(RecurrenceGrammarKey.BYMONTH))
            {
                foreach (string entry in dico[RecurrenceGrammarKey.BYMONTH])
                {
                    // Entries that are not integers, including the empty piece from BYMONTH= or a
                    // trailing comma, are skipped. Integers outside 1..12 throw, and repeated
                    // values are added once.
                    if (int.TryParse(entry, out tmpInt))
                    {
                        if (tmpInt < 1 || tmpInt > 12)
                        {
                            throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.BYMONTH.ToString() + " does not contain valid value");
                        }

                        if (!this.ByMonth.Contains(tmpInt))
                        {
                            this.ByMonth.Add(tmpInt);
                        }
                    }
                }
            }

            // BYWEEKNO
            if (dico.ContainsKey(RecurrenceGrammarKey.BYWEEKNO))
            {
                // Frequence was set above, so only YEARLY reaches the loop with values. A bare
                // BYWEEKNO part has no values and passes under any frequency.
                if (dico[RecurrenceGrammarKey.BYWEEKNO].Count > 0 && this.Frequence != RecurrenceFrequence.YEARLY)
                {
                    throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.BYWEEKNO.ToString() + " permit only on " + RecurrenceGrammarKey.FREQ.ToString() + "=" + RecurrenceFrequence.YEARLY);
                }

                foreach (string entry in dico[RecurrenceGrammarKey.BYWEEKNO])
                {
                    if (int.TryParse(entry, out tmpInt))
                    {
                        // Zero is excluded from -53..53 because negative week numbers count back
                        // from the end of the year.
                        if (tmpInt < -53 || tmpInt > 53 || tmpInt == 0)
                        {
                            throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.BYWEEKNO.ToString() + " does not contain valid value");
                        }

                        if (!this.ByWeekNo.Contains(tmpInt))
                        {
                            this.ByWeekNo.Add(tmpInt);
                        }
                    }
                }
            }

            // BYYEARDAY
            if (dico.ContainsKey(RecurrenceGrammarKey.BYYEARDAY))
            {
                foreach (string entry in dico[RecurrenceGrammarKey.BYYEARDAY])
                {
                    if (int.TryParse(entry, out tmpInt))
                    {
                        // The range is -366..366 without 0; for example, -1 is accepted and 367
                        // throws.
                        if (tmpInt < -366 || tmpInt > 366 || tmpInt == 0)
                        {
                            throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.BYYEARDAY.ToString() + " does not contain valid value");
                        }

                        if (!this.ByYearDay.Contains(tmpInt))
                        {
                            this.ByYearDay.Add(tmpInt);
                        }
                    }
                }
            }

            // WKST
            if (dico.ContainsKey(RecurrenceGrammarKey.WKST))
            {
                // Exactly one value is required. It is parsed as a RecurrenceWeekDay name,
                // ignoring case, and converted to DayOfWeek.
                if (dico[RecurrenceGrammarKey.WKST].Count != 1)
                {
                    throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.WKST.ToString() + " permit only one value");
                }

                RecurrenceWeekDay tmpWeekDay;
                try
                {
                    tmpWeekDay = (RecurrenceWeekDay)Enum.Parse(typeof(RecurrenceWeekDay), dico[RecurrenceGrammarKey.WKST][0], true);
                }
                catch
                {
                    throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.WKST.ToString() + " does not contain valid value");
                }

                this.WeekStart = RecurrenceDateTime.ConvertToDayOfWeek(tmpWeekDay);
            }

            // BYMONTHDAY
            if (dico.ContainsKey(RecurrenceGrammarKey.BYMONTHDAY))
            {
                foreach (string entry in dico[RecurrenceGrammarKey.BYMONTHDAY])
                {
                    if (int.TryParse(entry, out tmpInt))
                    {
                        // The range -31..31 without 0 is checked here regardless of how long any
                        // month is.
                        if (tmpInt  < -31 || tmpInt > 31 || tmpInt == 0) 
                        {
                            throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.BYMONTHDAY.ToString() + " does not contain valid value");
                        }

                        if (!this.ByMonthDay.Contains(tmpInt))
                        {
                            this.ByMonthDay.Add(tmpInt);
                        }
                    }
                }
            }

            // BYDAY
            if (dico.ContainsKey(RecurrenceGrammarKey.BYDAY))
            {
                foreach (string entry in dico[RecurrenceGrammarKey.BYDAY])
                {
                    RecurrenceListWeekDayItem byDayValue;
                    try
                    {
                        // RecurrenceListWeekDayItem parses the entry itself, and any exception it
                        // raises goes on to the caller.
                        byDayValue = new RecurrenceListWeekDayItem(entry);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    // The duplicate test uses weekday and occurrence together, so the same weekday
                    // with different occurrences gives separate entries.
                    if (!this.ByDay.Contains(byDayValue.Weekday, byDayValue.Occurence))
                    {
                        this.ByDay.Add(byDayValue);
                    }
                }
            }

            // BYHOUR
            if (dico.ContainsKey(RecurrenceGrammarKey.BYHOUR))
            {
                foreach (string entry in dico[RecurrenceGrammarKey.BYHOUR])
                {
                    if (int.TryParse(entry, out tmpInt))
                    {
                        // Hours run 0..23; unlike the date parts, 0 is valid here and for minutes
                        // and seconds.
                        if (tmpInt < 0 || tmpInt > 23)
                        {
                            throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.BYHOUR.ToString() + " does not contain valid value");
                        }

                        if (!this.ByHour.Contains(tmpInt))
                        {
                            this.ByHour.Add(tmpInt);
                        }
                    }
                }                   
            }
            
            // BYMINUTE
            if (dico.ContainsKey(RecurrenceGrammarKey.BYMINUTE))
            {
                foreach (string entry in dico[RecurrenceGrammarKey.BYMINUTE])
                {
                    if (int.TryParse(entry, out tmpInt))
                    {
                        if (tmpInt < 0 || tmpInt > 59) 
                        {
                            throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.BYMINUTE.ToString() + " does not contain valid value");
                        }

                        if (!this.ByMinute.Contains(tmpInt))
                        {
                            this.ByMinute.Add(tmpInt);
                        }
                    }
                }
            }

            // BYSECOND
            if (dico.ContainsKey(RecurrenceGrammarKey.BYSECOND))
            {
                foreach (string entry in dico[RecurrenceGrammarKey.BYSECOND])
                {
                    if (int.TryParse(entry, out tmpInt))
                    {
                        if (tmpInt < 0 || tmpInt > 59)
                        {
                            throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.BYSECOND.ToString() + " does not contain valid value");
                        }

                        if (!this.BySecond.Contains(tmpInt))
                        {
                            this.BySecond.Add(tmpInt);
                        }
                    }
                }
            }

            // BYSETPOS
            if (dico.ContainsKey(RecurrenceGrammarKey.BYSETPOS))
            {
                foreach (string entry in dico[RecurrenceGrammarKey.BYSETPOS])
                {
                    if (int.TryParse(entry, out tmpInt))
                    {
                        // Uses the same bounds as BYYEARDAY.
                        if (tmpInt < -366 || tmpInt > 366 || tmpInt == 0)
                        {
                            throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.BYSETPOS.ToString() + " does not contain valid value");
                        }

                        if (!this.BySetPos.Contains(tmpInt))
                        {
                            this.BySetPos.Add(tmpInt);
                        }
                    }
                }
            }


            // Runs after all lists are filled, so any non-empty BY list, including one left from
            // an earlier Decode, satisfies it. On a fresh object, FREQ=YEARLY;BYSETPOS=1 throws
            // here.
            if (this.BySetPos.Count > 0 &&
                this.ByDay.Count <= 0 &&
                this.ByMonth.Count <= 0 &&
                this.ByMonthDay.Count <= 0 &&
                this.ByWeekNo.Count <= 0 &&
                this.ByYearDay.Count <= 0 &&
                this.ByHour.Count <= 0 &&
                this.ByMinute.Count <= 0 &&
                this.BySecond.Count <= 0)
            {
                throw new ArgumentOutOfRangeException(RecurrenceGrammarKey.BYSETPOS.ToString() + " MUST only be used in conjunction with another BYxxx rule part");
            }

        }


        /// <summary>
        /// Splits the rule on ';' into parts, each part on its first '=' into key and value, and
        /// the value on ',' with each piece trimmed. For example, FREQ=YEARLY;BYMONTH=1, 6 gives
        /// FREQ -&gt; [YEARLY] and BYMONTH -&gt; [1, 6]. A part without '=' becomes a key with an
        /// empty list.
        /// </summary>
        private Dictionary<RecurrenceGrammarKey, List<string>> GetCollectionPartValue(string rule)
        {
            Dictionary<RecurrenceGrammarKey, List<string>> dico = new Dictionary<RecurrenceGrammarKey, List<string>>();


            foreach (string param in rule.Split(';'))
            {
                string key;
                string value;
                RecurrenceGrammarKey keyName;
                List<string> values = new List<string>();

                // Only the first '=' splits the part, so any later '=' stays inside the value.
                if (param.IndexOf('=') != -1)
                {
                    // PARAM is KEY
                    key = param.Substring(0, param.IndexOf('='));
                    // Calcul Value
                    value = param.Substring(param.IndexOf('=') + 1);
                    // Or more VALUE (with ,)
                    foreach (string subValue in value.Split(','))
                    {
                        values.Add(subValue.Trim());
                    }

                }
                else
                {
                    // Param is only value
                    key = param;
                }

                try
                {
                    // The key is trimmed and matched ignoring case. An empty part, as from a
                    // trailing ';', has an empty key and ends in the exception below.
                    keyName = (RecurrenceGrammarKey)Enum.Parse(typeof(RecurrenceGrammarKey), key.Trim(), true);
                }
                catch
                {
                    throw new ArgumentOutOfRangeException(key + " is an unknwon key for Rule");
                }

                // Add throws ArgumentException when a key repeats, so a rule cannot give the same
                // part twice.
                dico.Add(keyName, values);
            }

            return dico;

        }

       
        #endregion

    }
}
