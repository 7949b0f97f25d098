/*
 * Turns an XML document into one event per node matched by the xpath setting. SetFile loads the
 * document from a path or from text and selects the matching nodes. The splitter is then its own
 * enumerator: MoveNext steps through the matches, and Current returns data, the file name and a
 * copy of the node as XMLEvent arguments. Close drops the node list so enumeration stops.
 */
using System;
using System.Collections.Generic;

using System.Xml;

using DorsaNia.API;

namespace DorsaNia.Components 
{
    internal class XMLFileToEventSplitter : IFileToEventSplitter
    {
        private string xpath;
        private string data;
        private string fileName;
        private GeneratorContext context;
        private XmlNodeList nodes;
        /// <summary>
        /// Position in nodes of the current match; -1 before the first MoveNext.
        /// </summary>
        private Int32 index;

        public void Initialize(GeneratorContext context)
        {
            this.context = context;
            this.xpath = this.context.Initialization.GetAttribute("xpath");
            if(string.IsNullOrEmpty(this.xpath))
                throw new ArgumentNullException("xpath", "setting 'xpath' is mandatory for XMLFileToEventSplitter");
            this.data = this.context.Initialization.GetAttribute("data");

            this.context.Logger.Write(LoggerLevel.Information, "XMLFileToEventSplitter : xpath=" + this.xpath);
        }

        public void SetFile(string fileName, string fileContent)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the document are not
            // fetched.
            doc.XmlResolver = null;
            this.fileName = fileName;
            // State is cleared before loading, so a parse failure leaves no nodes from the
            // previous file.
            this.index = -1;
            this.nodes = null;

            doc.LoadXml(fileContent);
            // An XPath that matches nothing gives an empty list and no events; an invalid
            // expression throws here rather than in Initialize.
            this.nodes = doc.SelectNodes(xpath);
        }
        
        public void SetFile(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            this.fileName = fileName;
            this.index = -1;
            this.nodes = null;

            doc.Load(fileName);
            this.nodes = doc.SelectNodes(xpath);
        }

        public void Close()
        {
            this.nodes = null;
        }

        public bool CanReadFile
        {
            get { return true; }
        }

        public Type EventType
        {
            get { return typeof(XMLEvent); }
        }

        private Boolean MoreEvent
        {
            get 
            {
                // More events remain while index is below Count - 1: with 2 nodes, index -1 and 0
                // allow another MoveNext.
                if ((this.nodes == null) || (this.index >= (this.nodes.Count)-1))
                    return false;
                else
                    return true;
            }
        }

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
 	        return this;
        }

        #endregion

        #region IEnumerator Members

        public object Current
        {
            get
            {
                // Clone gives a deep copy without a parent, so an event that changes its node
                // leaves the selected original untouched. Current does not move index, so reading
                // it twice returns two copies of the same node.
                return new object[] { this.data, this.fileName, this.nodes[this.index].Clone()};
            }
        }

        public bool MoveNext()
        {
            if (this.MoreEvent)
            {
                this.index++;
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Reset()
        {
            this.index = -1;
        }

        #endregion
    }
}
