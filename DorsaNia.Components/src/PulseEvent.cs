/*
 * Event carrying the type name of a pulse calculator and a data string; ToString prints the data
 * but not the calculator type.
 */
using DorsaNia.API;

namespace DorsaNia.Components {
    public class PulseEvent : GeneratorEvent {

        private string calculatorType;
        private string data;

        public PulseEvent(string sn, string gn, EventPriority dp, string calculatorType, string data)
            : base(sn, gn, dp) {
            this.calculatorType = calculatorType;
            this.data = data;
        }

        public string CalculatorType {
            get {
                return this.calculatorType;
            }
        }

        public string Data {
            get {
                return this.data;
            }
        }

        public override string ToString() {
            return string.Format("{0} {1} : {2} [Service:{3}] [Data:{4}]",
                this.Id, this.Generated.ToString(), this.GeneratorName, this.ServiceName, this.data);
        }

    }
}
