using System;
using System.Collections.Generic;
using System.Text;

namespace DorsaNia.Components
{
    /// <summary>
    /// List of weekday items that can be locked with RejectAllValues. The lock blocks Add and the
    /// indexer setter, but Clear and Remove still work.
    /// </summary>
    public class RecurrenceListWeekDay : IList<RecurrenceListWeekDayItem>
    {
        private List<RecurrenceListWeekDayItem> list;
        private bool rejectAllValues;

        public RecurrenceListWeekDay()
        {
            list = new List<RecurrenceListWeekDayItem>();
            rejectAllValues = false;
        }

        /// <summary>
        /// Matches an item that covers every occurrence of the weekday, or one whose occurrence
        /// number equals the one given.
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
        /// Only items covering every occurrence count. Items for a specific occurrence are ignored.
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
        /// Items joined with commas using each item's ToString. An empty list gives "".
        /// </summary>
        public string MultiValueList
        {
            get
            {
                string MultiValueList = "";

                if (list.Count > 0)
                {
                    StringBuilder text = new StringBuilder(list[0].ToString());
                    for (int j = 1; j < list.Count; j++)
                        text.Append("," + list[j].ToString());

                    MultiValueList = text.ToString();
                }

                return MultiValueList;
            }
        }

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
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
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
                list[index] = value;
            }
        }

        #endregion

        #region ICollection<RecurrenceListWeekDay> Members


        public void Add(RecurrenceListWeekDayItem item)
        {
            if(rejectAllValues == true)
                throw new ArgumentException("Values are not allowed");

            list.Add(item);
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Contains(RecurrenceListWeekDayItem item)
        {
            return list.Contains(item);
        }

        public void CopyTo(RecurrenceListWeekDayItem[] array, int arrayIndex)
        {
            throw new NotImplementedException();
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
