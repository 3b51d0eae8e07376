using System.Xml;

namespace Zenrovio.Hia.Engineering.Common.Interfaces
{
    /// <summary>
    /// Turns the XML text that a programming host sends for a wireless report back into a document.
    /// </summary>
    internal static class Utilities
    {
        public static XmlDocument Deserialize(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }
    }
}
