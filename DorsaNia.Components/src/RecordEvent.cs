/*
 * Event for a list of parsed records from one file, with the file name and a data setting. The
 * constructor's last three parameters match, in order, the array the delimited splitter returns
 * for each line, which puts one Record in the list.
 */
using System.Collections.Generic;

using DorsaNia.API;

namespace DorsaNia.Components {
    public class RecordEvent : GeneratorEvent {

        private string data;
        private string filename;
        private List<Record> records;

        public RecordEvent(string sn, string gn, EventPriority dp, string data, string filename, List<Record> records)
            : base(sn, gn, dp) {
            this.data = data;
            this.filename = filename;
            this.records = records;
        }

        public string Data {
            get {
                return this.data;
            }
        }

        public string Filename {
            get {
                return this.filename;
            }
        }

        public List<Record> Records {
            get {
                return this.records;
            }
        }

        /// <summary>
        /// Prints the number of records, not their contents.
        /// </summary>
        public override string ToString() {
            return string.Format("{0} {1} : {2} [Service:{3}] [Record number:{4}] [Filename:{5}] [Data:{6}]",
                this.Id, this.Generated.ToString(), this.GeneratorName, this.ServiceName, this.Records.Count.ToString(), this.Filename, this.Data);
        }

    }
}
