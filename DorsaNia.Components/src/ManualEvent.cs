/*
 * Event carrying an identifier and a data string on top of the service, generator and priority
 * passed to the base event. Both values are stored as given and printed by ToString.
 */
using DorsaNia.API;

namespace DorsaNia.Components {
    public class ManualEvent : GeneratorEvent {
        
        private string identifier;
        private string data;

        public ManualEvent(string sn, string gn, EventPriority dp, string identifier, string data)
            : base(sn, gn, dp) {
            this.identifier = identifier;
            this.data = data;
        }

        public string Identifier {
            get {
                return this.identifier;
            }
        }

        public string Data {
            get {
                return this.data;
            }
        }

        public override string ToString() {
            return string.Format("{0} {1} : {2} [Service:{3}] [Identifier:{4}] [Data:{5}]",
                this.Id, this.Generated.ToString(), this.GeneratorName, this.ServiceName, this.identifier, this.data);
        }

    }
}
