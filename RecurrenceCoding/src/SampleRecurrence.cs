using System;
using System.Collections.Generic;

namespace RecurrenceCoding
{
    /// <summary>
    /// One rule of the samples file with the dates it must give. The samples combo box shows
    /// the title.
    /// </summary>
    public class SampleRecurrence
    {
        public string Title;
        public string RRULE;
        public DateTime DTSTART;
        /// <summary>
        /// Null when the file gives none: the rule's COUNT or UNTIL then bounds the dates.
        /// </summary>
        public DateTime? DTEND;
        public List<DateTime> Dates = new List<DateTime>();

        public override string ToString()
        {
            return Title;
        }
    }
}
