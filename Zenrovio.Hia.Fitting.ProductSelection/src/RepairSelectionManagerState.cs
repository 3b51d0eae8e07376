using System.Runtime.Serialization;
using System.Xml;

using Zenrovio.Framework.Xml;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    /// <summary>
    /// The saved repair selection of both sides, written as one element per side holding that
    /// side's own XML as text.
    /// </summary>
    public partial class RepairSelectionManagerState
    {
        private const string TAG_LEFT_SIDE = "LeftSide";
        private const string TAG_RIGHT_SIDE = "RightSide";
        private const string TAG_SERIALIZATIONVERSION = "SerializationVersion";
        private const string TAG_VALUE = "Value";

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(TAG_SERIALIZATIONVERSION);
            writer.WriteAttributeString(TAG_VALUE, "1");
            writer.WriteEndElement();

            writer.WriteStartElement(TAG_RIGHT_SIDE);
            writer.WriteString(_rightSideXMLSerialization);
            writer.WriteEndElement();

            writer.WriteStartElement(TAG_LEFT_SIDE);
            writer.WriteString(_leftSideXMLSerialization);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The reader must be on an element named with this type's full name; it reads up to the
        /// matching end element and steps past it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            string typeFullName = this.GetType().FullName;
            if (reader.Name != typeFullName)
            {
                throw new SerializationException("This object cannot be deserialized from the XML provided.");
            }
            while (!reader.EOF)
            {
                reader.Read();
                if (reader.Name == typeFullName && reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.Read();
                    break;
                }
                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                if (reader.Name == TAG_RIGHT_SIDE)
                {
                    _rightSideXMLSerialization = reader.ReadString();
                }
                else if (reader.Name == TAG_LEFT_SIDE)
                {
                    _leftSideXMLSerialization = reader.ReadString();
                }
            }
        }
    }
}
