/*
 * Keeps one double per EnvironmentType value, all starting at zero, and saves or loads that map as
 * XML. WriteToXml emits a wrapper element with one item per key, each holding the enum's integer
 * value and then the double. ReadFromXml expects exactly that layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class EnvironmentTypeDoubleCollection : Dictionary<EnvironmentType, double>
    {
        private const string environmentTypeDoubleCollectionTag = "EnvironmentTypeDoubleCollection";

        public EnvironmentTypeDoubleCollection()
        {
            // Seeding every enum value means a lookup by any defined key succeeds, and keys
            // missing from the XML stay at 0.
            foreach (EnvironmentType key in Enum.GetValues(typeof(EnvironmentType)))
            {
                this.Add(key, 0);
            }
        }

        public void WriteToXml(XmlWriter w)
        {
            w.WriteStartElement(environmentTypeDoubleCollectionTag);
            foreach (EnvironmentType key in this.Keys )
            {
                double value = this[key];
                w.WriteStartElement("item");
                // The key is written as its integer, so renumbering an enum member changes the
                // meaning of saved XML, but renaming it does not.
                w.WriteElementString("key",   XmlConvert.ToString((int)key));
                w.WriteElementString("value", XmlConvert.ToString(value));
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        public static EnvironmentTypeDoubleCollection ReadFromXml (XmlReader r)
        {
            EnvironmentTypeDoubleCollection newInstance = new EnvironmentTypeDoubleCollection();

            r.ReadStartElement(environmentTypeDoubleCollectionTag);
            // Items are read until the wrapper's end tag. ReadElementString does not check element
            // names here, so each item must hold key before value.
            while (r.NodeType != XmlNodeType.EndElement)
            {
                r.ReadStartElement("item");
                EnvironmentType key = (EnvironmentType)XmlConvert.ToInt32(r.ReadElementString());
                double value = XmlConvert.ToDouble(r.ReadElementString());
                r.ReadEndElement();
                // Skipping whitespace lets the loop test see the next item or the closing tag.
                r.MoveToContent();
                // This overwrites the seeded zero. A repeated key keeps its last value, and an
                // integer outside the enum is added as a new entry.
                newInstance[key] = value;
            }
            r.ReadEndElement();

            return newInstance;
        }
    }
}
