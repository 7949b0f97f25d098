using System;
using System.Collections.Generic;
using System.Collections;

using DorsaNia.API;

namespace DorsaNia.Components {
    /// <summary>
    /// List of weekday items limited by their occurrence number. Values are checked only by Add and
    /// the indexer setter, and Insert and RemoveAt throw.
    /// </summary>
    public class RecurrenceListWeekDay : IList<RecurrenceListWeekDayItem> {

        #region Variables privées
        private int min;
        private int max;
        private bool zeroInclude;

        private List<RecurrenceListWeekDayItem> list;

        private bool rejectAllValues;
        #endregion

        public RecurrenceListWeekDay(int min, int max, bool zeroInclude) {
            this.min = min;
            this.max = max;
            this.zeroInclude = zeroInclude;
            rejectAllValues = false;

            this.list = new List<RecurrenceListWeekDayItem>();
        }

        public bool RejectAllValues {
            get {
                return rejectAllValues;
            }
            set {
                rejectAllValues = value;
            }
        }

        #region Méthode d'interface IList<RecurrenceListWeekDayItem>
        /// <summary>
        /// Items do not override Equals, so IndexOf, Contains and Remove match the same instance,
        /// not an equal weekday.
        /// </summary>
        public int IndexOf(RecurrenceListWeekDayItem item) {
            return list.IndexOf(item);
        }

        public void Insert(int index, RecurrenceListWeekDayItem item) {
            throw new NotSupportedException("Insert is not supported");
        }

        public void RemoveAt(int index) {
            throw new NotSupportedException("RemoveAt is not supported");
        }

        public RecurrenceListWeekDayItem this[int index] {
            get {
                return list[index];
            }
            set {
                if (rejectAllValues) throw new ArgumentException("Values are not allowed");
                // Plain weekday items have occurrence 0, so excluding zero rejects every "all
                // occurrences" item. The zero check comes first and gives its own message.
                if (!zeroInclude && value.Occurence == 0) throw new ArgumentOutOfRangeException("Zero is not allowed");
                // The range check also applies to occurrence 0, so plain weekdays need min <= 0 <=
                // max even when zero is allowed.
                if (value.Occurence < min || value.Occurence > max) throw new ArgumentOutOfRangeException("Must be between " + min.ToString() + " and " + max.ToString());
                list[index] = value;
            }
        }
        #endregion


        #region Méthode d'interface ICollection<RecurrenceListWeekDayItem>
        public void Add(RecurrenceListWeekDayItem item) {
            if (rejectAllValues) throw new ArgumentException("Values are not allowed");
            if (!zeroInclude && item.Occurence == 0) throw new ArgumentOutOfRangeException("Zero is not allowed");
            if (item.Occurence < min || item.Occurence > max) throw new ArgumentOutOfRangeException("Must be between " + min.ToString() + " and " + max.ToString());
            list.Add(item);
        }

        public void Clear() {
            list.Clear();
        }

        public bool Contains(RecurrenceListWeekDayItem item) {
            return list.Contains(item);
        }

        public void CopyTo(RecurrenceListWeekDayItem[] array, int arrayIndex) {
            list.CopyTo(array, arrayIndex);
        }

        public int Count {
            get {
                return list.Count;
            }
        }

        public bool IsReadOnly {
            get {
                return false;
            }
        }

        public bool Remove(RecurrenceListWeekDayItem item) {
            return list.Remove(item);
        }
        #endregion

        #region Méthode d'interface IEnumerable<RecurrenceListWeekDayItem>
        IEnumerator<RecurrenceListWeekDayItem> IEnumerable<RecurrenceListWeekDayItem>.GetEnumerator() {
            return (IEnumerator<RecurrenceListWeekDayItem>)list.GetEnumerator();
        }
        #endregion

        #region Méthode d'interface IEnumerable
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return (System.Collections.IEnumerator)list.GetEnumerator();
        }
        #endregion
    }
}
