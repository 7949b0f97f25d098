/*
 * List of integers that accepts only values within a fixed inclusive range. Adding or setting a
 * value first checks the reject-all flag, then the range, where zero passes only when zeroInclude
 * is set. Reading, removing and clearing are not checked. MultiValueList prints the contents
 * separated by commas.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;


using DorsaNia.API;

namespace DorsaNia.Components {
   
    public class RecurrenceList : IList<int> {

        #region Variables privées
        private int min;
        private int max;
        private bool zeroInclude;

        private List<int> list;

        private bool rejectAllValues;
        #endregion

        /// <summary>
        /// Duplicates are allowed, and values keep the order they were added in. Example: with min
        /// -31, max 31 and zeroInclude false, -1 and 31 are accepted, while 0 and 32 throw.
        /// </summary>
        public RecurrenceList(int min, int max, bool zeroInclude) {
            this.min = min;
            this.max = max;
            this.zeroInclude = zeroInclude;
            rejectAllValues = false;

            this.list = new List<int>();
        }
        
        /// <summary>
        /// Returns an empty string for an empty list; otherwise the values in list order, such as
        /// 1,15,-1, with no spaces.
        /// </summary>
        public string MultiValueList {
            get {
                string ret = "";
                if(list.Count > 0) {
                    StringBuilder builder = new StringBuilder(list[0].ToString());
                    for(int i = 1; i < list.Count; i++) builder.Append("," + list[i].ToString());
                    ret = builder.ToString();
                }
                return ret;
            }
        }

        /// <summary>
        /// When set, every Add or indexed set throws ArgumentException, even for values in range.
        /// Values already held stay, and Remove and Clear still work.
        /// </summary>
        public bool RejectAllValues {
            get {
                return rejectAllValues;
            }
            set {
                rejectAllValues = value;
            }
        }

        #region Méthode d'interface IList<int>
        public int IndexOf(int item) {
            return list.IndexOf(item);
        }

        /// <summary>
        /// Insert and RemoveAt throw NotSupportedException, so values enter only through Add and
        /// the indexer, where the checks apply.
        /// </summary>
        public void Insert(int index, int item) {
            throw new NotSupportedException("Insert is not supported");
        }

        public void RemoveAt(int index) {
            throw new NotSupportedException("RemoveAt is not supported");
        }

        public int this[int index] {
            get {
                return list[index];
            }
            set {
                if (rejectAllValues) throw new ArgumentException("Values are not allowed");
                if (value < min || value > max || (!zeroInclude && value == 0)) throw new ArgumentOutOfRangeException("Must be between " + min.ToString() + " and " + max.ToString());
                list[index] = value;
            }
        }
        #endregion


        #region Méthode d'interface ICollection<int>
        public void Add(int item) {
            if (rejectAllValues) throw new ArgumentException("Values are not allowed");
            if (item < min || item > max || (!zeroInclude && item == 0)) throw new ArgumentOutOfRangeException("Must be between " + min.ToString() + " and " + max.ToString());
            list.Add(item);
        }

        public void Clear() {
            list.Clear();
        }

        public bool Contains(int item) {
            return list.Contains(item);
        }

        public void CopyTo(int[] array, int arrayIndex) {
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

        public bool Remove(int item) {
            return list.Remove(item);
        }
        #endregion

        #region Méthode d'interface IEnumerable<int>
        /// <summary>
        /// Enumerators come from the inner List&lt;int&gt;, so changing the list during a foreach
        /// makes the enumeration throw, as List&lt;T&gt; does.
        /// </summary>
        public IEnumerator<int> GetEnumerator() {
            return list.GetEnumerator();
        }
        #endregion

        #region Méthode d'interface IEnumerable
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return list.GetEnumerator();
        }
        #endregion
    }
}
