using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using Zenrovio.Hia.Fitting.Reports.Data;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.XmlStringBuilders
{
    /// <summary>
    /// Contains methods used to create the Fitting XML information.
    /// </summary>
    public sealed class FittingReportXmlStringBuilder
    {
        /// <summary>
        /// Creates Fitting Info for normal report using the FittingReportData class.
        /// </summary>
        /// <param name="data">FittingReportData object.</param>
        /// <returns>String containing Xml for the fitting information.</returns>
        public static String CreateFittingReportXmlString(FittingReportData data)
        {
            // Builds the element from the data first and then serializes it through the overload
            // below.
            return CreateFittingReportXmlString(data.CreateFittingInfoElement());
        }

        /// <summary>
        /// Creates Fitting Info Xml string using the FittingInfo element.
        /// </summary>
        /// <param name="fittingReport">Used to reference the FittingInfo XmlElement.</param>
        /// <returns>String containing the Xml.</returns>
        public static String CreateFittingReportXmlString(FittingInfoElement fittingReport)
        {
            MemoryStream memoryStream = null;
            XmlTextWriter xmlTextWriter = null;
            String retVal;

            try
            {
                // Set Namespace.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new XmlQualifiedName[] { new XmlQualifiedName(SerializationStrings.NS, SerializationStrings.NAMESPACE) });

                memoryStream = new MemoryStream();
                // The writer encodes UTF-8 without a byte order mark, so the bytes
                // must be decoded with UTF-8 below to get the same text back.
                xmlTextWriter = new XmlTextWriter(memoryStream, new UTF8Encoding(false));

                // The serializer is built from the runtime type, so a derived FittingInfoElement
                // is written with its own members.
                XmlSerializer serializer = new XmlSerializer(fittingReport.GetType());
                serializer.Serialize(xmlTextWriter, fittingReport, ns);

                // The stream is read while the writer is still open; the finally block closes the
                // writer before the stream.
                retVal = new UTF8Encoding(false).GetString(memoryStream.ToArray());
            }
            finally
            {
                if (xmlTextWriter != null)
                {
                    xmlTextWriter.Close();
                }
                if (memoryStream != null)
                {
                    memoryStream.Close();
                }
            }

            return retVal;
        }
    }
}
