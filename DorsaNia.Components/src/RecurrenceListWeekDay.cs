/*
 * A list of RecurrenceListWeekDayItem entries, each a weekday with an optional occurrence number,
 * plus queries over it. Add and the indexer setter check occurrences against min, max and
 * zeroInclude, and refuse any value while RejectAllValues is set. Contains answers whether a
 * weekday, or a weekday at a given occurrence, is covered. MultiValueList renders the entries as a
 * comma-separated string. Positional insert and removal are refused, so entries only enter at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DorsaNia.Components
{
    /// <summary>
    /// List of weekday items limited by their occurrence number, that can be locked with
    /// RejectAllValues. Values are checked only by Add and the indexer setter; the lock blocks
    /// them, but Clear and Remove still work.
    /// </summary>
    public class RecurrenceListWeekDay : IList<RecurrenceListWeekDayItem>
    {
        private List<RecurrenceListWeekDayItem> list;
        private bool rejectAllValues;
        /// <summary>
        /// Inclusive occurrence bounds applied by CheckOccurence.
        /// </summary>
        private int min;
        private int max;
        private bool zeroInclude;

        /// <summary>
        /// Occurrences -53..53, 0 meaning every occurrence of the weekday.
        /// </summary>
        public RecurrenceListWeekDay() : this(-53, 53, true)
        {
        }

        /// <summary>
        /// With min greater than max, every Add and indexer assignment fails the range check.
        /// </summary>
        public RecurrenceListWeekDay(int min, int max, bool zeroInclude)
        {
            this.min = min;
            this.max = max;
            this.zeroInclude = zeroInclude;
            list = new List<RecurrenceListWeekDayItem>();
            rejectAllValues = false;
        }

        /// <summary>
        /// An "all occurrences" item for the weekday matches any occurrence; otherwise the
        /// occurrence must be equal. A list holding only Monday at occurrence 1 answers true for
        /// (Monday, 1) and false for (Monday, 2).
        /// </summary>
        public bool Contains(DayOfWeek weekday, int occurence)
        {
            foreach (RecurrenceListWeekDayItem item in list)
            {
                if (item.AllOccurence == true && item.Weekday == weekday)
                    return true;

                if (item.AllOccurence == false && item.Weekday == weekday && item.Occurence == occurence)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only "all occurrences" items count here, so a list holding just Monday at occurrence 1
        /// answers false for Monday.
        /// </summary>
        public bool Contains(DayOfWeek weekday)
        {
            foreach (RecurrenceListWeekDayItem item in list)
            {
                if (item.AllOccurence == true && item.Weekday == weekday)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Joins each item's ToString with commas, in list order and with no spaces; an empty list
        /// gives an empty string.
        /// </summary>
        public string MultiValueList
        {
            get
            {
                string ret = "";

                if (list.Count > 0)
                {
                    StringBuilder text = new StringBuilder(list[0].ToString());
                    for (int j = 1; j < list.Count; j++)
                        text.Append("," + list[j].ToString());

                    ret = text.ToString();
                }

                return ret;
            }
        }

        /// <summary>
        /// While true, Add and the indexer setter throw ArgumentException; entries already present
        /// stay.
        /// </summary>
        public bool RejectAllValues
        {
            get { return rejectAllValues; }
            set { rejectAllValues = value; }
        }

        #region IList<RecurrenceListWeekDay> Members

        public int IndexOf(RecurrenceListWeekDayItem item)
        {
            return list.IndexOf(item);
        }

        public void Insert(int index, RecurrenceListWeekDayItem item)
        {
            throw new NotSupportedException("Insert is not supported");
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException("RemoveAt is not supported");
        }

        public RecurrenceListWeekDayItem this[int index]
        {
            get
            {
                return list[index];
            }
            set
            {
                if (rejectAllValues == true)
                    throw new ArgumentException("Values are not allowed");
                // The lock is checked before the occurrence, so a locked list reports "Values are
                // not allowed" even for a valid item.
                CheckOccurence(value);
                list[index] = value;
            }
        }

        #endregion

        #region ICollection<RecurrenceListWeekDay> Members


        public void Add(RecurrenceListWeekDayItem item)
        {
            if(rejectAllValues == true)
                throw new ArgumentException("Values are not allowed");
            CheckOccurence(item);

            list.Add(item);
        }

        /// <summary>
        /// Plain weekday items have occurrence 0, so excluding zero rejects every "all
        /// occurrences" item. The zero check comes first and gives its own message; the range
        /// check also applies to occurrence 0.
        /// </summary>
        private void CheckOccurence(RecurrenceListWeekDayItem item)
        {
            if (!zeroInclude && item.Occurence == 0) throw new ArgumentOutOfRangeException("Zero is not allowed");
            if (item.Occurence < min || item.Occurence > max) throw new ArgumentOutOfRangeException("Must be between " + min.ToString() + " and " + max.ToString());
        }

        public void Clear()
        {
            list.Clear();
        }

        /// <summary>
        /// Matches by item equality, not by weekday; the weekday overloads above test coverage
        /// instead.
        /// </summary>
        public bool Contains(RecurrenceListWeekDayItem item)
        {
            return list.Contains(item);
        }

        public void CopyTo(RecurrenceListWeekDayItem[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(RecurrenceListWeekDayItem item)
        {
            return list.Remove(item);
        }

        #endregion

        #region IEnumerable<RecurrenceListWeekDay> Members

        public IEnumerator<RecurrenceListWeekDayItem> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion
    }
}
