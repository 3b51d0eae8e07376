/*
 * Maps each DisplayInputLevel value to a double and round-trips that map through XML. The
 * constructor seeds every enum value with 0. ReadFromXml starts from that seeded map and
 * overwrites only the levels found in the XML, so any level missing from the XML stays 0.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Provides storing representation of data indexed by DisplayInputLevel
    /// </summary>
    public class DisplayInputLevelDoubleCollection : Dictionary<DisplayInputLevel, double>
    {
        private const string displayInputLevelDoubleCollectionTag = "DisplayInputLevelDoubleCollection";

        public DisplayInputLevelDoubleCollection()
        {
            foreach (DisplayInputLevel item in Enum.GetValues(typeof(DisplayInputLevel)))
            {
                this.Add(item, 0);
            }
        }

        public void WriteToXml(XmlWriter w)
        {
            w.WriteStartElement(displayInputLevelDoubleCollectionTag);

            foreach (DisplayInputLevel item in this.Keys)
            {
                double entry = this[item];
                w.WriteStartElement("item");
                // Each key is written as the enum's integer value, and XmlConvert keeps the
                // numbers culture-invariant.
                w.WriteElementString("key", XmlConvert.ToString((int)item));
                w.WriteElementString("value", XmlConvert.ToString(entry));
                w.WriteEndElement();
            }

            w.WriteEndElement(); //DisplayInputLevelDoubleCollection
        }

        public static DisplayInputLevelDoubleCollection ReadFromXml(XmlReader reader)
        {
            DisplayInputLevelDoubleCollection newDisplayInputLevelFloatCollection = new DisplayInputLevelDoubleCollection();
            reader.ReadStartElement(displayInputLevelDoubleCollectionTag);
            // Every child must be an item with its key element before its value element.
            // MoveToContent skips whitespace, so this check sees the closing tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                DisplayInputLevel dil = (DisplayInputLevel)(XmlConvert.ToInt32(reader.ReadElementString()));
                double entry = XmlConvert.ToDouble(reader.ReadElementString());
                reader.ReadEndElement();
                reader.MoveToContent();
                // Uses the indexer rather than Add because every defined level is already seeded,
                // and Add would throw on an existing key.
                newDisplayInputLevelFloatCollection[dil] = entry;
            }
            reader.ReadEndElement();

            return newDisplayInputLevelFloatCollection;
        }
    }
}
