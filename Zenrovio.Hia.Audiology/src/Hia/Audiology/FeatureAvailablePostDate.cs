using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// This FeatureAvailablePostDate has two date correlations. First is the date that the feature becomes available. 
    /// This date is pinned within the executable, and will appear with the executable release. Anything after this 
    /// date will be considered available. The second is a date when the feature was added to the SDK. 
    /// </summary>
    internal class FeatureAvailablePostDate : IFeatureAvailablePostRelease
    {
        private static readonly string DATE_DRIVEN_FEATURES_FILE_NAME = "DateDrivenFeatures.xml";
        private static readonly string DATE_DRIVEN_FEATURES_DATA_NAME = "DateDrivenFeatures";
        /// <summary>
        /// A public static field shared by every instance. Assigning it, for example a
        /// MockCurrentDateTimeProvider, changes the clock that all availability checks use.
        /// </summary>
        public static ICurrentDateTimeProvider Today = new CurrentDateTimeProvider();
        
        /// <summary>
        /// One lock per instance. Reads are serialized within an instance only, not across separate
        /// instances.
        /// </summary>
        private readonly object xmlLock = new object();

        /// <summary>
        /// This property pins down the main Program Executable's configuration path
        /// </summary>
        /// <remarks>This is a code quality build issue with a Generation 2 feature automatically decided by a date</remarks>
        /// <returns>Filepath location String of the date sensitive file</returns>
        internal static string FeatureAvailableDatePath()
        {
            string configPath = SDKAppSettings.ConfigPath;
            return configPath + Path.DirectorySeparatorChar + DATE_DRIVEN_FEATURES_FILE_NAME;
        }

        /// <summary>
        /// Determine if the feature is available based upon Date configuration set in Date Driven Date. 
        /// </summary>
        /// <param name="feature">Feature to use.</param>
        /// <returns>Boolean value as to whether the feature is available.</returns>
        public bool IsFeatureAvailable(PostReleaseFeature feature)
        {
            // The file is read again on every call, so changes to it take effect without a
            // restart.
            lock ( xmlLock )
            {
                string filepath = FeatureAvailableDatePath();

                // A missing file, root element or feature element all give false. Malformed date
                // parts throw AudiologyException instead.
                if ( File.Exists(filepath) )
                {
                    using ( Stream stream = File.OpenRead(filepath) )
                    {
                        XDocument doc = XDocument.Load(stream);
                        XElement datesFeatureAvailable = doc.Element(DATE_DRIVEN_FEATURES_DATA_NAME);
                        if ( datesFeatureAvailable != null )
                        {
                            XElement releasedFeature = datesFeatureAvailable.Element(feature.ToString());
                            if ( releasedFeature != null )
                            {
                                // The comparison is strictly later. At exactly midnight of the
                                // configured day the feature is not yet available, so availability
                                // starts from the next tick. The using block disposes the stream
                                // even if parsing throws.
                                return (Today.Now > ReadDateTimeFromElement(releasedFeature));
                            }
                        }
                    }
                }
            }

            return false;
        }

        #region Utilities

        /// <summary>
        /// Calls file methods to open the DataTimes file.
        /// </summary>
        /// <param name="element">this is the date element</param>
        /// <returns>Date</returns>
        private static DateTime ReadDateTimeFromElement(XElement element)
        {
            // Uses the same parsing rules as DateDrivenFeatures: invariant integers, and an
            // exception for missing or out-of-range parts.
            int intYear = DateTypeElementValue(element, "Year");
            int intMonth = DateTypeElementValue(element, "Month");
            int intDay = DateTypeElementValue(element, "Day");
            return new DateTime(intYear, intMonth, intDay);
        }

        /// <summary>
        /// Converts the read year/month/day XML strings into intergers to return the total Datetime
        /// of the application versioning to the close feature date availability 
        /// </summary>
        /// <param name="currentElement">this is the year/month/day element.</param>
        /// <param name="elementNameToConvert">this is the text XML wording representing Year/Month/Day</param>
        /// <returns>The corresponding date value</returns>
        private static int DateTypeElementValue(XElement currentElement, string elementNameToConvert)
        {
            XElement subElement = currentElement.Element(elementNameToConvert);
            if (subElement == null)
            {
                throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Missing <{0}> element", elementNameToConvert));
            }

            string strElementValue = subElement.Value.ToString();
            int intElementValue = -1;

            if (!int.TryParse(strElementValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out intElementValue))
            {
                throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Invalid <{2}> element '{0}'.{1} Could not successfully convert to integer value", strElementValue, System.Environment.NewLine, elementNameToConvert));
            }

            return intElementValue;
        }
        #endregion
    }
}
