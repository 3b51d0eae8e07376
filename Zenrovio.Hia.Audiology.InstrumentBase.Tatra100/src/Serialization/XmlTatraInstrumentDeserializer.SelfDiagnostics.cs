using System.Xml;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    public partial class XmlTatraInstrumentDeserializer
    {
        /// <summary>
        /// Reads the SectionSelfDiagnostics element the XML serializer writes; a missing or empty
        /// section leaves the instrument's self diagnostics as they are.
        /// </summary>
        public void DeserializeSelfDiagnostics()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionSelfDiagnostics");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                if (!string.IsNullOrEmpty(data) && m_tatraInstrument.SelfDiagnostics != null)
                {
                    m_tatraInstrument.SelfDiagnostics.DeserializeInto(data);
                }
            }
        }
    }
}
