/*
 * One weekday entry of a recurrence rule: a day, optionally preceded by a signed occurrence
 * number. It is built from text such as MO, 2MO or -1FR, or directly from a DayOfWeek. ToString
 * writes it back in the same text form.
 */
using System;

using DorsaNia.API;

namespace DorsaNia.Components {
    public class RecurrenceListWeekDayItem {
        
        private int occurence;
        private bool allOccurence;
        private DayOfWeek weekday;

        /// <summary>
        /// Looks for the first RecurrenceWeekDay name, in enum order, that the value contains. It
        /// parses from that name to the end, ignoring case, and reads the text before the name as
        /// the occurrence. Example: -1FR gives occurence -1 and allOccurence false, while SU gives
        /// occurence 0 and allOccurence true. A number outside [-53,-1] and [1,53], a non-numeric
        /// prefix, or no name at all throws ArgumentException.
        /// </summary>
        public RecurrenceListWeekDayItem(string value) {
            string[] weekdayNames = Enum.GetNames(typeof(RecurrenceWeekDay));
            RecurrenceWeekDay r;
            string v;
            int i;
            foreach(string s in weekdayNames) {
                // The name is searched in the untrimmed value, but its position is taken again in
                // the trimmed one, so leading spaces never count as a prefix.
                if(value.IndexOf(s) != -1) {
                    v = value.Trim();
                    i = v.IndexOf(s);
                    try {
                        r = (RecurrenceWeekDay)Enum.Parse(typeof(RecurrenceWeekDay), v.Substring(i), true);
                    }
                    catch {
                        throw new ArgumentException("Argument must be a weekday value SU / MO / TU / WE / TH / FR / SA");
                    }
                    if(i > 0) {
                        if(Int32.TryParse(v.Substring(0, i), out this.occurence)) {
                            if(this.occurence < -53 || this.occurence > 53 || this.occurence == 0) throw new ArgumentException("Argument may have a number between [-53,-1] and [1,53] before weekday value");
                        }
                        else throw new ArgumentException("Argument may have a number between [-53,-1] and [1,53] before weekday value");
                        this.allOccurence = false;
                    } else {
                        this.occurence = 0;
                        this.allOccurence = true;
                    }
                    this.weekday = RecurrenceDateTime.ConvertToDayOfWeek(r);
                    return;
                }
            }
            throw new ArgumentException("Argument must be a weekday value SU / MO / TU / WE / TH / FR / SA");
        }

        /// <summary>
        /// Stands for every occurrence of the given day.
        /// </summary>
        public RecurrenceListWeekDayItem(DayOfWeek weekday) {
            this.weekday = weekday;
            this.occurence = 0;
            this.allOccurence = true;
        }

        /// <summary>
        /// No range check here, unlike the string form. An occurrence of 0 still prints as the bare
        /// day.
        /// </summary>
        public RecurrenceListWeekDayItem(DayOfWeek weekday, int occurence) {
            this.weekday = weekday;
            this.occurence = occurence;
            this.allOccurence = false;
        }

        public DayOfWeek Weekday {
            get {
                return this.weekday;
            }
        }

        public int Occurence {
            get {
                return this.occurence;
            }
        }

        public bool AllOccurence {
            get {
                return this.allOccurence;
            }
        }

        /// <summary>
        /// Writes the form the string constructor reads: 2MO for occurence 2, and MO alone when all
        /// occurrences are meant.
        /// </summary>
        public override string ToString() {
            if (this.allOccurence || this.occurence == 0) return RecurrenceDateTime.ConvertToRecurrenceWeekDay(this.weekday).ToString();
            return this.occurence.ToString() + RecurrenceDateTime.ConvertToRecurrenceWeekDay(this.weekday).ToString();
        }

    }
}
