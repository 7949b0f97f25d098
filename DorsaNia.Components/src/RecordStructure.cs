using System;
using System.Collections.Generic;

namespace DorsaNia.Components
{
    /// <summary>
    /// RecordStructure is a class define in charging component
    /// </summary>
    class RecordStructure
    {
        /// <summary>
        /// The name of structure
        /// </summary>
        private String name;

        /// <summary>
        /// True if the record is a maser record, false if it's a detail record
        /// </summary>
        private bool masterRecord;

        /// <summary>
        /// True if it's a prefixed record, false if it's a discriminate on length
        /// </summary>
        private bool prefixed;

        /// <summary>
        /// The prefix string for this record
        /// </summary>
        private String prefixIdentification;

        /// <summary>
        /// record structure constructor
        /// </summary>
        public RecordStructure()
        {
            // Starts with an empty list, so RecordLength is 0 until field lengths are added.
            fieldsLength = new List<int>();
        }

        /// <summary>
        /// The structure name
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        /// <summary>
        /// if it's a master record or detail record
        /// </summary>
        public bool MasterRecord
        {
            get { return masterRecord; }
            set { masterRecord = value; }
        }

        /// <summary>
        /// True if it's a prefixed record, false if it's a discriminate on length
        /// </summary>
        public bool Prefixed
        {
            get { return prefixed; }
            set { prefixed = value; }
        }

        /// <summary>
        /// The prefix identification for this record
        /// </summary>
        public string PrefixIdentification
        {
            get { return prefixIdentification; }
            set { prefixIdentification = value; }
        }

        /// <summary>
        /// sum of all fields length
        /// </summary>
        public int RecordLength
        {
            get
            {
                int total = 0;
                // The total is recomputed on every read, so it follows changes made through
                // FieldsLength; an empty list gives 0, for example fields of 3, 5 and 2 give 10.
                foreach (int fieldLength in fieldsLength)
                {
                    total += fieldLength;
                }
                return total;
            }
        }

        /// <summary>
        /// list of fields on this record type      
        /// </summary>
        private List<int> fieldsLength;

        /// <summary>
        /// The fields length of record structure 
        /// </summary>
        public List<int> FieldsLength
        {
            get { return fieldsLength; }
            set { fieldsLength = value; }
        }

        /// <summary>
        /// Static method used to compare 2 RecordStructure from a Sort method call of a List&lt;RecordStructure&gt;
        /// </summary>
        /// <param name="x">left object RecordStructure, can be null</param>
        /// <param name="y">right object RecordStructure, can be null</param>
        /// <returns>return -1 if x is greater than y, 0 if equal else 1</returns>
        public static int RecordStructureComparison(RecordStructure x, RecordStructure y)
        {
            // A null structure sorts before any non-null one and two nulls compare equal, so a
            // list holding nulls can still be sorted.
            if (x == null && y == null)
                return 0;

            if (x == null && y != null)
                return -1;

            if (y == null && x != null)
                return 1;

            // Prefixed structures sort before length-based ones, so matching tries every prefix
            // first.
            if ((x.Prefixed == true && y.Prefixed == false))
                return -1;

            else if ((x.Prefixed == false && y.Prefixed == true))
                return 1;

            else if (x.Prefixed == true && y.Prefixed == true)
                return y.PrefixIdentification.Length - x.PrefixIdentification.Length;


            // Two length-based structures sort by descending length, so the longest record is
            // tried first, for example 40 before 25.
            return y.RecordLength - x.RecordLength;
        }

    }
}
