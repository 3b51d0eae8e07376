/*
 * Holds three 81-entry limit arrays (low, marginal and high) and an 81-entry frequency array,
 * filled from XML Item elements that carry Index, Frequency and Value attributes. One Load
 * overload takes the three limit nodes directly. The other parses a whole document and finds each
 * node with XPath by Name, Version and LimitType Low, Medium or High. Only the high-limit fill
 * records frequencies. Slots with no matching Item keep their current value, starting at zero, so
 * repeated loads overwrite only the indexes they contain. The log helpers prefix messages with the
 * current thread name.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;
using log4net;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// This class is act as a store of value until we can convert the REM class from managed code.
    /// </summary>
    public class REMTolerance
    {

        /// <summary>
        /// One logger shared by all instances; the load messages are built and written only when
        /// debug logging is enabled.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(REMTolerance));

        /// <summary>
        /// Timer for performance.
        /// </summary>

        private HiPerfTimer m_Timer = new HiPerfTimer();

        /// <summary>
        /// LowLimit response array.
        /// </summary>
        private double[] m_LowLimit = new double[81];

        /// <summary>
        /// Marginal LowLimit response array.
        /// </summary>
        private double[] m_MarginalLimit = new double[81];

        /// <summary>
        /// High LowLimit response array.
        /// </summary>
        private double[] m_HighLimit = new double[81];

        /// <summary>
        /// Frequency array
        /// </summary>
        private int[] m_Frequencies = new int[81];


        /// <summary>
        /// Gets the REM Low Limit data.
        /// </summary>
        public double[] LowLimitInvalidResponse
        {
            get
            {
                return m_LowLimit;
            }
            // The setter keeps the caller's array as given. Its length limits the indexes a later
            // Load can write, because the fill skips any index at or past that length.
            set
            {
                m_LowLimit = value;
            }
        }

        /// <summary>
        /// Gets the REM Marginal Limit data.
        /// </summary>
        public double[] MarginalLimitInvalidResponse
        {
            get
            {
                return m_MarginalLimit;
            }
            set
            {
                m_MarginalLimit = value;
            }
        }

        /// <summary>
        /// Gets the REM High Limit data.
        /// </summary>
        public double[] HighLimitInvalidResponse
        {
            get
            {
                return m_HighLimit;
            }
            set
            {
                m_HighLimit = value;
            }
        }

        /// <summary>
        /// Gets Frequencies
        /// </summary>
        public int[] Frequencies
        {
            get
            {
                return m_Frequencies;
            }
            // Must be at least as long as HighLimitInvalidResponse, because the high-limit fill
            // checks each index only against the limit array before writing here.
            set
            {
                m_Frequencies = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="REMTolerance"/> class.
        /// </summary>
        public REMTolerance()
        {
        }


        #region LogRelatedFunctions
        /// <summary>
        /// Thread.Name is null for an unnamed thread, and concatenation treats null as empty,
        /// giving a preamble of just " - ".
        /// </summary>
        private string getThreadName()
        {
            Thread thread = Thread.CurrentThread;
            return thread.Name;
        }

        private string getPreamble()
        {
            string sPreamble = getThreadName() + " - ";
            return sPreamble;
        }

        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Formats the first dataLength bytes as comma-separated two-digit uppercase hex after a
        /// single 0x. For example, bytes 10 and 255 with length 2 give "0x0A,FF". A dataLength
        /// larger than the array throws IndexOutOfRangeException.
        /// </summary>
        private void LogInfoArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsInfoEnabled)
            {
                string sTemp = "";

                for (int idx = 0; idx < dataLength; idx++)
                {
                    sTemp += theArray[idx].ToString("X2", CultureInfo.InvariantCulture);

                    if (idx != (dataLength - 1))
                    {
                        sTemp += ",";
                    }
                }

                m_log.Info(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + "\n\tData -> 0x" + sTemp);
            }
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Same formatting as LogInfoArray, but the string is built and logged only when debug
        /// logging is on.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string sTemp = "";

                for (int idx = 0; idx < dataLength; idx++)
                {
                    sTemp += theArray[idx].ToString("X2", CultureInfo.InvariantCulture);

                    if (idx != (dataLength - 1))
                    {
                        sTemp += ",";
                    }
                }

                m_log.Debug(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + "\n\tData -> 0x" + sTemp);
            }
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }
        #endregion

        /// <summary>
        /// Loads the data
        /// </summary>
        /// <param name="lowToleranceNode">The node that has the low tolerance data.</param>
        /// <param name="mediumToleranceNode">The node that has the medium tolerance data.</param>
        /// <param name="highToleranceNode">The node that has the high tolerance data.</param>
        public void Load(XmlNode lowToleranceNode,
            XmlNode mediumToleranceNode,
            XmlNode highToleranceNode)
        {
            // A null node skips its array and leaves the earlier values in place.
            if (lowToleranceNode != null)
            {
                LogDebugEntry("***** REM Low Limit Tolerance Data *****");
                FillVector(lowToleranceNode, m_LowLimit);
                LogDebugEntry("End of the data");
            }

            if (mediumToleranceNode != null)
            {
                LogDebugEntry("***** REM Marginal Limit Tolerance Data *****");
                FillVector(mediumToleranceNode, m_MarginalLimit);
                LogDebugEntry("End of the data");
            }

            if (highToleranceNode != null)
            {
                LogDebugEntry("***** REM High Limit Tolerance Data *****");
                // Only the high node goes through the three-argument overload, so m_Frequencies
                // holds frequencies from high-limit items alone.
                FillVector(highToleranceNode, m_HighLimit, m_Frequencies);
                LogDebugEntry("End of the data");
            }
        }

        /// <summary>
        /// Loads the data
        /// </summary>
        /// <param name="reader">The reader that has the file.</param>
        /// <param name="name">The name of the tolerance chart to use.</param>
        /// <param name="version">The version of the tolerance chart to use.</param>
        public void Load(XmlReader reader,string name, string version)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);

            StringBuilder xPath = new StringBuilder();

            // Name and version pass through ToXPathLiteral so quotes in them cannot break the
            // expression; Name A and Version 2 give [@Name='A'][@Version='2']. The leading //.
            // searches the whole document, and SelectSingleNode takes the first match in document
            // order.
            xPath.AppendFormat(CultureInfo.InvariantCulture, "//./REMTolerances/Tolerance[@Name={0}][@Version={1}][@LimitType='Low']", ToXPathLiteral(name), ToXPathLiteral(version));

            XmlNode node = doc.SelectSingleNode(xPath.ToString());

            if(node != null)
            {
                LogDebugEntry("***** REM Low Limit Tolerance Data *****");
                FillVector(node, m_LowLimit);
                LogDebugEntry("End of the data");
            }

            // Setting Length to zero empties the builder so it can be reused for the next query.
            xPath.Length = 0;
            xPath.AppendFormat(CultureInfo.InvariantCulture, "//./REMTolerances/Tolerance[@Name={0}][@Version={1}][@LimitType='Medium']", ToXPathLiteral(name), ToXPathLiteral(version));

            node = doc.SelectSingleNode(xPath.ToString());

            if (node != null)
            {
                LogDebugEntry("***** REM Marginal Limit Tolerance Data *****");
                FillVector(node, m_MarginalLimit);
                LogDebugEntry("End of the data");
            }


            xPath.Length = 0;
            xPath.AppendFormat(CultureInfo.InvariantCulture, "//./REMTolerances/Tolerance[@Name={0}][@Version={1}][@LimitType='High']", ToXPathLiteral(name), ToXPathLiteral(version));

            node = doc.SelectSingleNode(xPath.ToString());

            if (node != null)
            {
                LogDebugEntry("***** REM High Limit Tolerance Data *****");
                FillVector(node, m_HighLimit, m_Frequencies);
                LogDebugEntry("End of the data");
            }



        }

        /// <summary>
        /// Makes an XPath 1.0 string literal, which has no escape syntax. A value without
        /// apostrophes goes in single quotes. One that has apostrophes but no double quotes goes in
        /// double quotes. Otherwise it becomes a concat of single-quoted pieces, with each
        /// apostrophe given as "'". For example, He said "it's" becomes concat('He said
        /// "it',"'",'s"'). A null value becomes ''.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }

            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }

            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }

            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Fills only vector. The Frequency attribute is parsed and logged but not stored, yet it
        /// must exist and be an integer, or the parse throws. Every child must be an element,
        /// because the foreach casts each child to XmlElement.
        /// </summary>
        private void FillVector(XmlNode node, double[] vector)
        {
            foreach (XmlElement child in node.ChildNodes)
            {
                if (child.Name == "Item")
                {
                    int index = XmlConvert.ToInt32(child.Attributes["Index"].Value);
                    int frequency = XmlConvert.ToInt32(child.Attributes["Frequency"].Value);
                    double value = XmlConvert.ToDouble(child.Attributes["Value"].Value);

                    // Indexes at or beyond the vector's length are skipped without notice. A
                    // negative index passes this test and throws IndexOutOfRangeException on the
                    // write.
                    if (index < vector.Length)
                    {
                        vector[index] = value;
                        LogDebugEntry("Index: " + index.ToString(CultureInfo.InvariantCulture) + " Frequency: " + frequency.ToString(CultureInfo.InvariantCulture) + " Value: " + value.ToString(CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        /// <summary>
        /// Parses items the same way as the two-argument overload and also stores each item's
        /// frequency at the same index in frequencies.
        /// </summary>
        private void FillVector(XmlNode node, double[] vector, int[] frequencies)
        {
            foreach (XmlElement child in node.ChildNodes)
            {
                if (child.Name == "Item")
                {
                    int index = XmlConvert.ToInt32(child.Attributes["Index"].Value);
                    int frequency = XmlConvert.ToInt32(child.Attributes["Frequency"].Value);
                    double value = XmlConvert.ToDouble(child.Attributes["Value"].Value);

                    if (index < vector.Length)
                    {
                        vector[index] = value;
                        LogDebugEntry("Index: " + index.ToString(CultureInfo.InvariantCulture) + " Frequency: " + frequency.ToString(CultureInfo.InvariantCulture) + " Value: " + value.ToString(CultureInfo.InvariantCulture));
                        frequencies[index] = frequency;
                    }
                }
            }
        }
    }
}
