/*
 * Adds a rule string, a start time and a data string to the base generator event; all three are
 * set once in the constructor and are read-only afterwards. ToString renders the id, time,
 * generator, service and these three values on one line for logging.
 */
using System;

namespace DorsaNia.Components
{
    public class RecurrenceEvent : DorsaNia.API.GeneratorEvent
    {
        string data;
        string rule;
        DateTime start;

        public RecurrenceEvent(string sn, string gn, DorsaNia.API.EventPriority dp, string rule, DateTime start, string data)
            : base(sn, gn, dp)
        {
            this.data = data;
            this.rule = rule;
            this.start = start;
        }

        public string Data
        {
            get { return this.data; }
        }

        public string Rule
        {
            get { return this.rule; }
        }

        public DateTime Start
        {
            get { return this.start; }
        }

        /// <summary>
        /// Start is formatted with the current culture's default DateTime format.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} : {2} [Service:{3}] [Rule:{4}] [Start:{5}] [Data:{6}]", this.Id, this.Generated.ToString(), this.GeneratorName, this.ServiceName, this.Rule, this.Start, this.Data);
        }
    }
}
