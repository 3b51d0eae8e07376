using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Translator properties (name to value) that read and write themselves as XML. Each entry is
    /// an element <c>&lt;Property Name="..." Type="System.Double"&gt;value&lt;/Property&gt;</c>
    /// holding the value in invariant culture, so it reads back as the same type.
    /// </summary>
    public class SerializableDictionary : Dictionary<string, object>, IXmlSerializable
    {
        private const string PropertyElement = "Property";
        private const string NameAttribute = "Name";
        private const string TypeAttribute = "Type";

        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IDictionary<string, object> dictionary) : base(dictionary)
        {
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the entries of the element the reader is on, and leaves the reader after that
        /// element.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
                return;

            reader.MoveToContent();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == PropertyElement)
                {
                    string name = reader.GetAttribute(NameAttribute);
                    Type type = Type.GetType(reader.GetAttribute(TypeAttribute), true);
                    string valueText = reader.ReadElementContentAsString();
                    this[name] = Convert.ChangeType(valueText, type, CultureInfo.InvariantCulture);
                }
                else
                {
                    reader.Skip();
                }
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes one element per entry (the caller writes the enclosing element).
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (KeyValuePair<string, object> entry in this)
            {
                writer.WriteStartElement(PropertyElement);
                writer.WriteAttributeString(NameAttribute, entry.Key);
                writer.WriteAttributeString(TypeAttribute, entry.Value.GetType().FullName);
                writer.WriteString(Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
        }
    }
}
