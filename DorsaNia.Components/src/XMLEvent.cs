/*
 * Event carrying one XML node selected from a file, together with the file name and the configured
 * data string, all fixed at construction. XMLFileToEventSplitter's Current returns the data, file
 * name and node arguments in that same order.
 */
using System.Xml;

namespace DorsaNia.Components
{
    public class XMLEvent : DorsaNia.API.GeneratorEvent
    {

        string data;
        string filename;
        XmlNode node;

        public XMLEvent(string sn, string gn, DorsaNia.API.EventPriority dp, string data, string filename, XmlNode node)
            : base(sn, gn, dp)
        {
            this.data = data;
            this.filename = filename;
            this.node = node;
        }

        public string Data
        {
            get { return this.data; }
        }

        public XmlNode Node
        {
            get { return this.node; }
        }

        public string Filename
        {
            get { return this.filename; }
        }

        public override string ToString()
        {
            // Node.OuterXml puts the node's full markup, children included, into the log line, so
            // large nodes give long lines.
            return string.Format("{0} {1} : {2} [Service:{3}] [Filename:{4}] [Node:{5}] [Data:{6}]", this.Id, this.Generated.ToString(), this.GeneratorName, this.ServiceName, this.Filename, this.Node.OuterXml, this.Data);
        }
    }
}
