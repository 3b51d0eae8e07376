using System;
using System.Linq;
using System.Text;
using System.Xml;
using Zenrovio.Framework.Xml;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// This is the incorrect build of the NexusSerializer to be used only by the datalogger.
    /// 
    /// The incorrect style itself is a critical element since the DataLogger loads instrument states
    /// from the old style of archives.  The instrument needs to remain in a serilaized state and then
    /// be moved to the right protocol afterwards
    /// </summary>
    internal class NexusSerializer : IXmlTextSerializable
    {
        #region constants

        // Members
        private const string TAGNAME_INSTRUMENT = "Instrument";
        private const string TAGNAME_dataLog = "DataLog";
        private const string XML_ERROR = "The object cannot be deserialized from the XML provided.";
        private const string ASSEMBLY = "Assembly";

        #endregion constants

        #region data members

        private IDataLogV1 _dataLog;
        private IAudiologyInstrument _instrument;

        public IDataLogV1 DataLogV1
        {
            get { return _dataLog; }
            set { _dataLog = value; }
        }
        public IAudiologyInstrument Instrument
        {
            get { return _instrument; }
            set { _instrument = value; }
        }

        #endregion data members

        #region IXmlTextSerializable Members

        /// <summary>
        /// XMLReader implementation.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void ReadXml(XmlReader reader)
        {
            string nodeName = reader.Name;

            // The element must carry an Assembly attribute naming the assembly that, together with
            // the element name, resolves to this type.
            if (!reader.MoveToAttribute(ASSEMBLY))
                throw new System.Runtime.Serialization.SerializationException(XML_ERROR);

            string assemblyName = reader.Value;

            // Resolving through the registered type mappings lets old archive names map to this
            // class; any other resolved type is rejected.
            if (GetType() != XmlTextSerializer.ResolveType(assemblyName, nodeName))
                throw new System.Runtime.Serialization.SerializationException(XML_ERROR);

            while (!reader.EOF)
            {
                reader.Read();

                // Stops at this element's own end tag and reads past it, so the caller resumes at
                // the next node.
                if (reader.Name == nodeName && reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.Read();
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                    ReadXmlElement(reader);
            }
        }

        /// <summary>
        /// Implementation of sub-values to be read into the XML archive.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>true if the logger read the Element; false if not</returns>
        public bool ReadXmlElement(XmlReader reader)
        {
            if (reader.Name == TAGNAME_INSTRUMENT)
            {
                // Steps from the start tag to the content, which is read as a single string and
                // deserialized as an instrument.
                reader.Read();
                string cData = reader.ReadString();
                Instrument = AudiologyInstrumentBuilder.Deserialize(cData, true);
            }

            // Not an else branch: after the instrument is read, the reader may already sit on the
            // DataLog element, so both can be read in one call.
            if (reader.Name == TAGNAME_dataLog)
            {
                reader.Read();
                XmlDocument doc = new XmlDocument();
                // The data log is stored as an XML document in text form, so it is parsed into a
                // second document before deserializing.
                doc.LoadXml(reader.Value);
                this.DataLogV1 = (IDataLogV1)XmlTextSerializer.Deserialize(doc);
                // Returns true only for the data log; reading only the instrument returns false.
                return true;
            }
            // didn't read the Element -- ignore it, move along
            return false;
        }

        /// <summary>
        /// XmlWriter implementation, used to write an xml archive.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteXml(XmlWriter writer)
        {
            // Both parts are required, because a reader expects the instrument and the data log
            // elements together.
            if (Instrument == null || DataLogV1 == null)
            {
                throw new Exception("DataLoggingSerializer has nothing to write -- Fringe Case?");
            }
            string instrumentString = Instrument.Serialize();
            // The data log goes into its own UTF-8 document and is embedded as CDATA text, which
            // ReadXmlElement parses back.
            XmlDocument dl = XmlTextSerializer.Serialize((IXmlTextSerializable)DataLogV1, Encoding.UTF8);

            writer.WriteStartElement(TAGNAME_INSTRUMENT);
            writer.WriteCData(instrumentString);
            writer.WriteEndElement();

            writer.WriteStartElement(TAGNAME_dataLog);
            writer.WriteCData(dl.OuterXml);
            writer.WriteEndElement();
        }

        #endregion
    }
}
