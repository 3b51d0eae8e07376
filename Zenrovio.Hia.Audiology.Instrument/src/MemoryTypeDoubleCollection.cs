using System;
using System.Collections.Generic;
using System.Xml;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// collection of double values indexable by MemoryType.
    /// </summary>
    public class MemoryTypeDoubleCollection : Dictionary<MemoryType, double>
    {
        private const string memoryTypeDoubleCollectionTag = "MemoryTypeDoubleCollection";

        /// <summary>
        /// Every MemoryType key is seeded with 0.0, so the indexer never misses a defined enum
        /// value, and ReadFromXml can overwrite entries by key.
        /// </summary>
        public MemoryTypeDoubleCollection()
        {
            //init to 0 entries for all memory types
            foreach (MemoryType memType in Enum.GetValues(typeof(MemoryType)))
            {
                this.Add(memType, 0.0);
            }
        }

        #region Xml I/O
        /// <summary>
        /// write double collection information to xml
        /// </summary>
        /// <param name="w"> xml writer object to write to.</param>
        public void WriteToXml(XmlWriter w)
        {
            w.WriteStartElement(memoryTypeDoubleCollectionTag);
            foreach (MemoryType memType in this.Keys)
            {
                double mTypeIndex = this[memType];
                w.WriteStartElement("item");
                // The key is written as the enum's integer value, so renaming enum members keeps
                // saved files readable but renumbering them does not.
                w.WriteElementString("key", XmlConvert.ToString((int)memType));
                w.WriteElementString("value", XmlConvert.ToString(mTypeIndex));
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// read from xml data.
        /// </summary>
        /// <param name="reader"> xml reader object to read from.</param>
        /// <returns></returns>
        public static MemoryTypeDoubleCollection ReadFromXml(XmlReader reader)
        {
            MemoryTypeDoubleCollection result = new MemoryTypeDoubleCollection();

            //<MemoryTypeDoubleCollection>
            reader.ReadStartElement(memoryTypeDoubleCollectionTag);

            // Loops until the closing tag. Keys missing from the XML keep their 0.0 default, and
            // integers with no matching enum member are still stored as new keys.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                //<item>
                reader.ReadStartElement("item");
                // The key and value elements are read by position, not by name, so key must come
                // before value inside each item.
                MemoryType memType = (MemoryType)XmlConvert.ToInt32(reader.ReadElementString());
                double mValue = XmlConvert.ToDouble(reader.ReadElementString());

                //</item>
                reader.ReadEndElement();
                // Skips whitespace, so the NodeType test sees the next item or the closing
                // element.
                reader.MoveToContent();
                result[memType] = mValue;
            }
            //</MemoryTypeDoubleCollection>
            reader.ReadEndElement();

            return result;
        }
        #endregion
    }
}
