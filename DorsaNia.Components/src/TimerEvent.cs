/*
 * Event carrying a data string and an integer delay, both stored as given.
 */
using DorsaNia.API;


namespace DorsaNia.Components {
    public class TimerEvent : GeneratorEvent {

        private string data;
        private int delay;

        public TimerEvent(string sn, string gn, EventPriority dp, string data, int delay)
            : base(sn, gn, dp) {
            this.data = data;
            this.delay = delay;
        }

        public string Data {
            get {
                return this.data;
            }
        }

        public int Delay {
            get {
                return delay;
            }
        }

        /// <summary>
        /// Format d prints the integer delay as a plain decimal number.
        /// </summary>
        public override string ToString() {
            return string.Format("{0} {1} : {2} [Service:{3}] [Delay:{4:d}] [Data:{5}]",
                this.Id, this.Generated.ToString(), this.GeneratorName, this.ServiceName, this.Delay, this.Data);
        }

    }
}
