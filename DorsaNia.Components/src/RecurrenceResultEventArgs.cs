using System;

namespace DorsaNia.Components
{
    /// <summary>
    /// Carries one date found by a recurrence walk. A handler that sets Stop ends the walk, and
    /// that date is then not added to the results. Stop starts false.
    /// </summary>
    class RecurrenceResultEventArgs
    {
        private DateTime result;
        private bool stop;

        public RecurrenceResultEventArgs(DateTime result)
        {
            this.result = result;
            this.stop = false;
        }

        public DateTime Result
        {
            get { return result; }
        }

        public bool Stop
        {
            get { return stop; }
            set { stop = value; }
        }
    }
}
