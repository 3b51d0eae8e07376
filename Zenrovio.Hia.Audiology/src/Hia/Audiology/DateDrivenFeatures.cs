using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Provides access to the date driven features xml file and it's contents.
    /// </summary>
    public class DateDrivenFeatures
    {
        private static readonly string DATE_DRIVEN_FEATURES_FILE_NAME = "DateDrivenFeatures.xml";
        private static readonly string DATE_DRIVEN_FEATURES_DATA_NAME = "DateDrivenFeatures";

        private static readonly string YEAR = "Year";
        private static readonly string MONTH = "Month";
        private static readonly string DAY = "Day";


        /// <summary>
        /// List of available features that are Date Driven.
        /// </summary>
        public enum Feature
        {
            CPEDAvailable,
        }

        /// <summary>
        /// Retreives a <see cref="DateTime" /> for the passed Feature.
        /// </summary>
        /// <param name="feature">The requested feature.</param>
        /// <returns>The populated <see cref="DateTime" />.</returns>
        public DateTime DateTimeOfFeature(Feature feature)
        {
            // DateTime.MaxValue stands for "no date configured": a check like "now is later than
            // this" can never pass for a feature whose element is absent. The file and its root
            // element must still exist, or the property below fails first.
            DateTime rtn = DateTime.MaxValue;
            var featureElement = this.DateDrivenFeaturesElement.Element(feature.ToString());
            if (featureElement != null)
            {
                rtn = ReadDateTimeFromElement(featureElement);
            }
            return rtn;
        }

        private XElement m_DateDrivenFeaturesElement;

        #region Utilities

        private XElement DateDrivenFeaturesElement
        {
            get
            {
                // Loaded on first use and then kept for the life of this instance, so edits to the
                // file after the first read are not seen here.
                if (m_DateDrivenFeaturesElement == null)
                {
                    m_DateDrivenFeaturesElement = OpenDataElement(DATE_DRIVEN_FEATURES_FILE_NAME, DATE_DRIVEN_FEATURES_DATA_NAME);
                }
                return m_DateDrivenFeaturesElement;
            }
        }

        /// <summary>
        /// Opens the specified xml file return the data element specified.
        /// </summary>
        /// <param name="xmlFileName">name of the xml file</param>
        /// <param name="dataElementName">the token element to retrive (and return it's root element).</param>
        /// <returns>root XML element of the dataElementName element.</returns>
        private XElement OpenDataElement(string xmlFileName, string dataElementName)
        {
            string configPath = SDKAppSettings.ConfigPath;
            // XDocument.Load throws if the file is missing or is not well-formed XML. There is no
            // fallback.
            XDocument doc = XDocument.Load(configPath + Path.DirectorySeparatorChar + xmlFileName);
            return doc.Element(dataElementName);
        }

        private static DateTime ReadDateTimeFromElement(XElement element)
        {
            int intYear = DateTypeElementValue(element, YEAR);
            int intMonth = DateTypeElementValue(element, MONTH);
            int intDay = DateTypeElementValue(element, DAY);
            // The DateTime constructor throws ArgumentOutOfRangeException for parts outside the
            // calendar, e.g. Month 13 or Day 0.
            return new DateTime(intYear, intMonth, intDay);
        }

        private static int DateTypeElementValue(XElement currentElement, string elementNameToConvert)
        {
            XElement subElement = currentElement.Element(elementNameToConvert);
            if (subElement == null)
            {
                throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Missing <{0}> element", elementNameToConvert));
            }

            // XElement.Value joins the text of all descendant nodes, so the element should hold
            // only the number.
            string strElementValue = subElement.Value.ToString();
            int intElementValue = -1;

            // NumberStyles.Integer allows surrounding whitespace and a leading sign: " 7 " parses
            // as 7. "7.0" or "1,000" fail and throw below.
            if (!int.TryParse(strElementValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out intElementValue))
            {
                throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Invalid <{2}> element '{0}'.{1} Could not successfully convert to integer value", strElementValue, System.Environment.NewLine, elementNameToConvert));
            }

            return intElementValue;
        }

        #endregion
    }
}
