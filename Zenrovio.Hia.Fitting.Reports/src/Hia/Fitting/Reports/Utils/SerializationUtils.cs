using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using Zenrovio.Hia.Fitting.Reports.Schemas;

namespace Zenrovio.Hia.Fitting.Reports.Utils
{
    /// <summary>
    /// Xml serialization helpers for the report documents.
    /// </summary>
    public sealed class SerializationUtils
    {
        public static string SerializeReportHeader(FittingHeaderDataElement headerDataElement)
        {
            MemoryStream memoryStream = null;
            XmlTextWriter xmlTextWriter = null;
            string retVal = string.Empty;

            try
            {
                // Set Namespace.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new XmlQualifiedName[] { new XmlQualifiedName(SerializationStrings.NS, SerializationStrings.NAMESPACE) });

                // Set Namespace for class.
                XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("headerData");
                // The root element is forced to "headerData" in the report namespace, whatever
                // name the type itself declares.
                xmlRootAttribute.DataType = typeof(FittingHeaderDataElement).ToString();
                xmlRootAttribute.Namespace = SerializationStrings.NAMESPACE;

                XmlSerializer Serializer = new XmlSerializer(headerDataElement.GetType(), xmlRootAttribute);

                memoryStream = new MemoryStream();
                // The same UTF-8 writer and decoding pairing as the fitting report is used, so
                // both outputs share one encoding.
                xmlTextWriter = new XmlTextWriter(memoryStream, new UTF8Encoding(false));

                Serializer.Serialize(xmlTextWriter, headerDataElement, ns);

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

        /// <summary>
        /// Only builds the object; the strings are stored as given, without checks or formatting.
        /// </summary>
        public static FittingHeaderDataElement CreateHeaderDataElement(string inspireOSversion, string patientName, string patientBirthDate, string printDate)
        {
            FittingHeaderDataElement dataElement = new FittingHeaderDataElement();

            // Create FittingPatientDataElement.
            FittingPatientDataElement patientDataElement = new FittingPatientDataElement();
            patientDataElement.patientName = patientName;
            patientDataElement.patientBirthDate = patientBirthDate;
            dataElement.patientData = patientDataElement;

            // Put the Inspire OS version and print date fields in the Fitting Header Data Set.
            dataElement.InspireOSversion = inspireOSversion;
            dataElement.printDate = printDate;

            return dataElement;
        }

        public static String SerializeDataLogReport(DataLogReportElement dataLogReport)
        {
            MemoryStream memoryStream = null;
            XmlTextWriter xmlTextWriter = null;
            string retVal = string.Empty;
            try
            {
                // Set Namespace.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new XmlQualifiedName[] { new XmlQualifiedName(SerializationStrings.NS, SerializationStrings.NAMESPACE) });

                // Unlike the header, no root attribute is given, so the root name and namespace
                // come from the type's own attributes.
                XmlSerializer Serializer = new XmlSerializer(dataLogReport.GetType());

                memoryStream = new MemoryStream();
                xmlTextWriter = new XmlTextWriter(memoryStream, new UTF8Encoding(false));

                Serializer.Serialize(xmlTextWriter, dataLogReport, ns);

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


        /// <summary>
        /// Each reader below sets a null resolver so external entities and DTD references in the
        /// input are not fetched.
        /// </summary>
        public static AdaptiveFeatureMemoryElement GetAdaptiveFeatureMemoryData(string xmlString)
        {
            StringReader strReader = new StringReader(xmlString);
            XmlTextReader xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;

            // The input must have this root name in the report namespace or deserialization throws
            // InvalidOperationException.
            XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("adaptiveFeatureMemoryData");
            xmlRootAttribute.DataType = typeof(AdaptiveFeatureMemoryElement).ToString();
            xmlRootAttribute.Namespace = SerializationStrings.NAMESPACE;

            XmlSerializer serializer = new XmlSerializer(typeof(AdaptiveFeatureMemoryElement), xmlRootAttribute);
            return (AdaptiveFeatureMemoryElement)serializer.Deserialize(xmlReader);
        }

        public static VolumeControlSettingsSet GetVolumeControlSettingsData(string xmlString)
        {
            StringReader strReader = new StringReader(xmlString);
            XmlTextReader xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;

            XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("volumeControlSettingsData");
            xmlRootAttribute.DataType = typeof(VolumeControlSettingsSet).ToString();
            xmlRootAttribute.Namespace = SerializationStrings.NAMESPACE;

            XmlSerializer serializer = new XmlSerializer(typeof(VolumeControlSettingsSet), xmlRootAttribute);
            return (VolumeControlSettingsSet)serializer.Deserialize(xmlReader);
        }

        public static InactiveFeatureElement GetInactiveFeatureElement(String xmlString)
        {
            StringReader strReader = new StringReader(xmlString);
            XmlTextReader xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;

            // The root DataType names InactiveFeatureMemoryElement while the serializer and result
            // use InactiveFeatureElement.
            XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("inactiveFeatureData");
            xmlRootAttribute.DataType = typeof(InactiveFeatureMemoryElement).ToString();
            xmlRootAttribute.Namespace = SerializationStrings.NAMESPACE;

            XmlSerializer serializer = new XmlSerializer(typeof(InactiveFeatureElement), xmlRootAttribute);
            return (InactiveFeatureElement)serializer.Deserialize(xmlReader);
        }

        /// <summary>
        /// This method is used to get a structured class with the XML containing commom data
        /// (feature state / status and options like volume control settings and directional state) from the systems on a specific
        /// Feature environment.
        /// </summary>
        /// <param name="xmlString">XML containing common data from the system.</param>
        /// <returns><see cref="FeaturesCommonDataSet"/> with the common info.</returns>
        public static FeaturesCommonDataSet GetFeaturesCommonDataSet(string xmlString)
        {
            StringReader strReader = new StringReader(xmlString);
            XmlTextReader xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;

            XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("featuresCommonData");
            xmlRootAttribute.DataType = typeof(FeaturesCommonDataSet).ToString();
            xmlRootAttribute.Namespace = SerializationStrings.NAMESPACE;

            XmlSerializer serializer = new XmlSerializer(typeof(FeaturesCommonDataSet), xmlRootAttribute);
            return (FeaturesCommonDataSet)serializer.Deserialize(xmlReader);
        }

        /// <summary>
        /// This method is used to get a structured class with the XML containing the directional usage data from the system.
        /// </summary>
        /// <param name="xmlString">XML containing directional usage data from the system.</param>
        /// <returns><see cref="DirectionalUsageSet"/> with the directional usage info.</returns>
        public static DirectionalUsageSet GetDirectionalUsageSet(string xmlString)
        {
            StringReader strReader = new StringReader(xmlString);
            XmlTextReader xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;

            XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("directionalUsageData");
            xmlRootAttribute.DataType = typeof(DirectionalUsageSet).ToString();
            xmlRootAttribute.Namespace = SerializationStrings.NAMESPACE;

            XmlSerializer serializer = new XmlSerializer(typeof(DirectionalUsageSet), xmlRootAttribute);
            return (DirectionalUsageSet)serializer.Deserialize(xmlReader);
        }

        /// <summary>
        /// This method is used to get a structured class with the XML containing the time in memory data from the system.
        /// </summary>
        /// <param name="xmlString">XML containing time in memory data from the system.</param>
        /// <returns><see cref="TimeInMemorySet"/> with the time in memory info.</returns>
        public static TimeInMemorySet GetTimeInMemorySet(string xmlString)
        {
            StringReader strReader = new StringReader(xmlString);
            XmlTextReader xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;

            XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("timeInMemoriesData");
            xmlRootAttribute.DataType = typeof(TimeInMemorySet).ToString();
            xmlRootAttribute.Namespace = SerializationStrings.NAMESPACE;

            XmlSerializer serializer = new XmlSerializer(typeof(TimeInMemorySet), xmlRootAttribute);
            return (TimeInMemorySet)serializer.Deserialize(xmlReader);
        }

        /// <summary>
        /// Gets an object of type SelfDiagSet given the xmlString parameter.
        /// </summary>
        /// <param name="xmlString">XML used to serialize the object.</param>
        /// <returns>XML serialized object of type SelfDiagSet.</returns>
        public static SelfDiagSet GetSelfDiagSet(string xmlString)
        {
            StringReader strReader = new StringReader(xmlString);
            XmlTextReader xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;

            XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("selfDiagData");
            xmlRootAttribute.DataType = typeof(SelfDiagSet).ToString();
            xmlRootAttribute.Namespace = SerializationStrings.NAMESPACE;

            XmlSerializer serializer = new XmlSerializer(typeof(SelfDiagSet), xmlRootAttribute);
            return (SelfDiagSet)serializer.Deserialize(xmlReader);
        }

        /// <summary>
        /// Gets an object of type ChannelsAdjustmentElement given the xmlString parameter.
        /// </summary>
        /// <param name="xmlString">XML used to serialize the object.</param>
        /// <returns>XML serialized object of type ChannelsAdjustmentElement.</returns>
        public static ChannelsAdjustmentElement GetChannelsSpecificInfo(string xmlString)
        {
            StringReader strReader = new StringReader(xmlString);
            XmlTextReader xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;

            XmlRootAttribute xmlRootAttribute = new XmlRootAttribute("channelsSpecificInfo");
            xmlRootAttribute.DataType = typeof(ChannelsAdjustmentElement).ToString();
            xmlRootAttribute.Namespace = SerializationStrings.NAMESPACE;

            XmlSerializer serializer = new XmlSerializer(typeof(ChannelsAdjustmentElement), xmlRootAttribute);
            return (ChannelsAdjustmentElement)serializer.Deserialize(xmlReader);
        }

        /// <summary>
        /// Generic form of the readers above; elementName must match the input root element in the
        /// report namespace.
        /// </summary>
        public static T GetClassFromXML<T>(string xmlString, string elementName)
        {
            StringReader strReader = new StringReader(xmlString);
            XmlTextReader xmlReader = new XmlTextReader(strReader);
            xmlReader.XmlResolver = null;

            XmlRootAttribute xmlRootAttribute = new XmlRootAttribute(elementName);
            xmlRootAttribute.DataType = typeof(T).ToString();
            xmlRootAttribute.Namespace = SerializationStrings.NAMESPACE;

            XmlSerializer serializer = new XmlSerializer(typeof(T), xmlRootAttribute);
            return (T)serializer.Deserialize(xmlReader);
        }
    }
}
