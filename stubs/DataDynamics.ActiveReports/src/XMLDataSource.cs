// Stand-in for the commercial ActiveReports reporting library, which no registry serves: an XML data source whose
// records are the nodes that RecordsetPattern (an XPath; prefix "ns" is the document's own namespace) selects.
using System;
using System.Xml;

namespace DataDynamics.ActiveReports.DataSources
{
    public class XMLDataSource
    {
        private string recordsetPattern;
        private XmlNodeList nodeList;

        public XmlDocument Document { get; private set; }
        public int CurrentPosition { get; internal set; }

        public string RecordsetPattern
        {
            get { return recordsetPattern; }
            set { recordsetPattern = value; nodeList = null; }
        }

        public XmlNodeList NodeList
        {
            get
            {
                if (nodeList == null)
                {
                    nodeList = Document == null || string.IsNullOrEmpty(recordsetPattern)
                        ? Document?.SelectNodes("/*")
                        : Document.SelectNodes(recordsetPattern, CreateNamespaceManager(Document));
                }
                return nodeList;
            }
        }

        public void LoadXML(string xml)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.LoadXml(xml);
            Document = document;
            nodeList = null;
            CurrentPosition = 0;
        }

        /// <summary>Value of a field (an XPath relative to the current record) of the current record, or null.</summary>
        public object Field(string dataField)
        {
            if (string.IsNullOrEmpty(dataField) || NodeList == null || CurrentPosition >= NodeList.Count)
            {
                return null;
            }
            XmlNode node = NodeList[CurrentPosition].SelectSingleNode(dataField, CreateNamespaceManager(Document));
            return node == null ? null : (node.NodeType == XmlNodeType.Element ? node.InnerText : node.Value);
        }

        internal bool MoveTo(int position)
        {
            CurrentPosition = position;
            return NodeList != null && position < NodeList.Count;
        }

        private static XmlNamespaceManager CreateNamespaceManager(XmlDocument document)
        {
            var manager = new XmlNamespaceManager(document.NameTable);
            XmlElement root = document.DocumentElement;
            if (root != null)
            {
                foreach (XmlAttribute attribute in root.Attributes)
                {
                    if (attribute.Prefix == "xmlns")
                    {
                        manager.AddNamespace(attribute.LocalName, attribute.Value);
                    }
                }
                if (!manager.HasNamespace("ns"))
                {
                    manager.AddNamespace("ns", root.NamespaceURI);
                }
            }
            return manager;
        }
    }
}
