/*
 * Saves and restores a catalog number and two strings holding the right and left side XML
 * serializations. WriteXml writes a version element, the catalog number as a Value attribute, then
 * each side string as element text. ReadXml needs the reader positioned on an element named after
 * the runtime type's full name. It walks nodes up to that element's end tag and passes each child
 * element to ReadXmlElement, which fills the matching field.
 */
using System.Runtime.Serialization;
using System.Xml;

using Zenrovio.Framework.Xml;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
 /// <summary>
    /// Contains the data that needs to be saved for product selection
    /// </summary>
    public class ProductSelectionManagerState : IXmlTextSerializable
    {
        #region Data members

        /// <summary>
        /// Tag names shared by WriteXml and ReadXmlElement; renaming one stops stored data from
        /// being read back.
        /// </summary>
        private const string TAG_CATALOG_ID = "CatalogID";
        private const string TAG_LEFT_SIDE = "LeftSide";
        private const string TAG_RIGHT_SIDE = "RightSide";
        private const string TAG_SERIALIZATIONVERSION = "SerializationVersion";

        private const string TAG_VALUE = "Value";

        /// <summary>
        /// Both sides start empty, so a new state still writes empty RightSide and LeftSide
        /// elements.
        /// </summary>
        private string m_leftSideXMLSerialization = "";
        private string m_rightSideXMLSerialization = "";
        private int m_catalogID;

        #endregion

        #region Properties

        public string RightSideXMLSerialization
        {
            get { return m_rightSideXMLSerialization; }
            set { m_rightSideXMLSerialization = value; }
        }

        public string LeftSideXMLSerialization
        {
            get { return m_leftSideXMLSerialization; }
            set { m_leftSideXMLSerialization = value; }
        }

        public int CatalogID
        {
            get { return m_catalogID; }
            set { m_catalogID = value; }
        }

        #endregion

        #region IXmlTextSerializable Members

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(TAG_SERIALIZATIONVERSION);
            // ReadXmlElement has no branch for this tag, so on reading it returns false and the
            // version is ignored.
            writer.WriteAttributeString(TAG_VALUE, "1");
            writer.WriteEndElement();

            writer.WriteStartElement(TAG_CATALOG_ID);
            // Invariant culture keeps the text in the same format that int.Parse in ReadXmlElement
            // expects, whatever the current culture.
            writer.WriteAttributeString(TAG_VALUE, m_catalogID.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement(TAG_RIGHT_SIDE);
            // WriteString escapes the nested XML, so it is stored as text content and not as child
            // elements.
            writer.WriteString(m_rightSideXMLSerialization);
            writer.WriteEndElement();
            
            writer.WriteStartElement(TAG_LEFT_SIDE);
            writer.WriteString(m_leftSideXMLSerialization);
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {
            // A subclass is looked for under its own full name.
            string typeFullName = this.GetType().FullName;

            // This object cannot be deserialized if we aren't at the start of it's element
            if (reader.Name != typeFullName)
            {
                throw new SerializationException("This object cannot be deserialized from the XML provided.");
            }

            // Iterate until we find the element end
            while (!reader.EOF)
            {
                // Reading first moves off the object's own start tag.
                reader.Read();
                if (reader.Name == typeFullName && reader.NodeType == XmlNodeType.EndElement)
                {
                    // Move the pointer past the end node
                    reader.Read();
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    // The return value is ignored, so unrecognised elements are skipped.
                    ReadXmlElement(reader);
                }
            }
        }

        public bool ReadXmlElement(XmlReader reader)
        {
            if (reader.Name == TAG_CATALOG_ID)
            {
                reader.MoveToAttribute(TAG_VALUE);
                // The attribute is parsed with the same invariant culture used when writing.
                m_catalogID = int.Parse(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            else if (reader.Name == TAG_RIGHT_SIDE)
            {
                // ReadString returns the element's unescaped text, which is the string written by
                // WriteXml.
                m_rightSideXMLSerialization = reader.ReadString();
                return true;
            }
            else if (reader.Name == TAG_LEFT_SIDE)
            {
                m_leftSideXMLSerialization = reader.ReadString();
                return true;
            }

            return false;
        }

        #endregion
    }
}
