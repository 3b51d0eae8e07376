// The Sharc2 programmer driver's wireless parameters, the same class as Zenrovio.Hia.HardwareProgrammer.USBWirelessProgrammer's WirelessParameters.cs of the USB wireless programmer driver.
using System;
using System.Xml;
using System.IO;
using System.Globalization;
using Zenrovio.Hia.Engineering;
using log4net;

namespace Zenrovio.Hia.HardwareProgrammer.Sharc2Programmer
{
    /// <summary>
    /// This is the WirelessParameters class that provides support for the
    /// USB Class Compliant Progammer class.  The methods of this class
    /// provide the programmer specific parameters for the programmer
    /// and wireless protocol.
    /// </summary>
    internal class WirelessParameters
    {
        #region Member Variables

        /// <summary>
        /// This log object is used to log USB wireless programmer parameter retrieval. 
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Sharc2Programmer));

        /// <summary>
        /// High performance timer instance.
        /// </summary>
        private static HiPerfTimer m_Timer = new HiPerfTimer();

        #region Fixed Config Filename for Class Compliant USB Wireless Programmers
        //-------------------------------------------------
        // File settings
        //-------------------------------------------------
        private const string USBPROGRAMMERCONFIG_XML_FILENAME = "Sharc2Programmer.config";
        #endregion Fixed Config Filename for Class Compliant USB Wireless Programmers
        #region Class Compliant USB Wireless Programmer Parameters
        /// <summary>
        /// This XML tag is used to identify a parameter used for Zenrovio USB class
        /// complient HiSelect USB Wireless Programmer.
        /// </summary>
        internal const string USBWirelessSDKDebug                       = "WirelessParameters/Programmer/SDKDebug";
        /// <summary>
        /// Each of these constants is an XPath expression evaluated against the document root, so
        /// its first step must match the config file's root element name or SelectSingleNode finds
        /// nothing.
        /// </summary>
        internal const string USBWirelessSHARCDebug                     = "WirelessParameters/Programmer/SHARCDebug";
        internal const string EvaluationBoardConnectedToSharcWithCable  = "WirelessParameters/Programmer/EvaluationBoardConnectedToSharcWithCable";
        
        /// <summary>
        /// The millisecond unit is not checked here; the getters return the raw number from the
        /// file, and a missing entry comes back as 0.
        /// </summary>
        internal const string ProgrammerHARespWaitTime              = "WirelessParameters/Programmer/HARespWaitTime";  // in milliseconds
        internal const string ProgrammerResetTime                   = "WirelessParameters/Programmer/ResetTime";  // in milliseconds
        internal const string LastTimeHeardFromThreshold            = "WirelessParameters/Programmer/LastTimeHeardFromThreshold"; // in milliseconds
        /// <summary>
        /// This XML tag is used to identify a parameter used for StarCom object.
        /// </summary>
        internal const string StarcomAddressParameter              = "WirelessParameters/Starcom/Address";
        /// <summary>
        /// These paths end in a repeated element and are meant for GetXmlNodes, which returns every
        /// match rather than only the first.
        /// </summary>
        internal const string StarcomNodeDiscoveryParameters        = "WirelessParameters/Starcom/NodeDiscoveryParameters/Parameter";
        internal const string StarcomSessionParameters              = "WirelessParameters/Starcom/SessionParameters/Parameter";
        internal const string StarcomAlgorithms                     = "WirelessParameters/Starcom/Algorithms/Algorithm";
        #endregion Class Compliant USB Wireless Programmer Parameters
        #endregion

        #region Logging
        /// <summary>
        /// Thread.Name is null unless the thread was given a name, so the log preamble is then just
        /// " - ".
        /// </summary>
        private static string getThreadName()
        {
            System.Threading.Thread t = System.Threading.Thread.CurrentThread;
            return t.Name;
        }

        private static string getPreamble()
        {
            string preamble = getThreadName() + " - ";
            return preamble;
        }

        private static void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled) m_log.Info(getPreamble() + message);
        }

        private static void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled) m_log.Info(getPreamble() + message, e);
        }

        /// <summary>
        /// Only the first dataLength bytes are written, so dataLength must not exceed
        /// theArray.Length. With bytes 0x01 and 0xAB and length 2 the text is "Data -&gt; 0x01,AB";
        /// the 0x prefix appears only once.
        /// </summary>
        private static void LogInfoArray(string sText, int dataLength, byte[] theArray)
        {
            if ( m_log.IsInfoEnabled )
            {
                string sData = "";
                for ( int i = 0; i < dataLength; i++ )
                {
                    sData += theArray[i].ToString("X2", CultureInfo.InvariantCulture);

                    if ( i != dataLength - 1 )
                    {
                        sData += ",";
                    }
                }

                m_log.Info(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sData);
            }
        }

        // Debug support.
        private static void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled) m_log.Debug(getPreamble() + message);
        }

        private static void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled) m_log.Debug(getPreamble() + message, e);
        }

        /// <summary>
        /// The string is built only when debug logging is on, so callers pay nothing for a large
        /// array otherwise.
        /// </summary>
        private static void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string sData = "";
                for (int i = 0; i < dataLength; i++)
                {
                    sData += theArray[i].ToString("X2", CultureInfo.InvariantCulture);

                    if (i != dataLength - 1)
                    {
                        sData += ",";
                    }
                }

                m_log.Debug(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sData);
            }
        }

        // Error support.
        private static void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled) m_log.Error(getPreamble() + message);
        }
        private static void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled) m_log.Error(getPreamble() + message, e);
        }

        #endregion Logging

        #region uint Parameter Methods
        /// <summary>
        /// Returns an unsigned 32 bit programmer parameter. 
        /// The parameter is retrieved from the USB wireless programmer 
        /// XML configuration file.
        /// </summary>
        /// <param name="Parameter">Specifies the ID or tag of the value desired in the
        /// configuration file.</param>
        /// <returns>The value if retrieved, 0 otherwise.</returns>
        internal static uint GetUInt32ParameterValue(string Parameter)
        {
            // A zero result cannot be told apart from a missing file, a missing node or an
            // unparsable value. Callers that must know the difference should call
            // GetUInt32ParameterValueFromConfig instead.
            bool bRetrieved = false;
            uint Value = 0;

            LogDebugEntry("WirelessParameters::GetUInt32ParameterValue - ENTER");

            // Parameter must not be null: ToString on it throws before any lookup is tried.
            LogDebugEntry("WirelessParameters::GetUInt32ParameterValue - Getting parameter -> " + Parameter.ToString(CultureInfo.InvariantCulture));

            bRetrieved = GetUInt32ParameterValueFromConfig(Parameter, ref Value);
            // The EXIT line is logged only on success, so a debug log that shows ENTER with no
            // EXIT means the value fell back to 0.
            if (bRetrieved)
            {
                LogDebugEntry("WirelessParameters::GetUInt32ParameterValue - Parameter value -> " + Value.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("WirelessParameters::GetUInt32ParameterValue - EXIT");
            }

            return Value;
        }

        /// <summary>
        /// Returns an unsigned 16 bit programmer parameter. 
        /// The parameter is retrieved from the USB wireless programmer 
        /// XML configuration file.
        /// </summary>
        /// <param name="Parameter">Specifies the ID or tag of the value desired in the
        /// configuration file.</param>
        /// <returns>The value if retrieved, 0 otherwise.</returns>
        internal static ushort GetUInt16ParameterValue(string Parameter)
        {
            bool bRetrieved = false;
            ushort Value = 0;

            LogDebugEntry("WirelessParameters::GetUInt16ParameterValue - ENTER");

            LogDebugEntry("WirelessParameters::GetUInt16ParameterValue - Getting parameter -> " + Parameter.ToString(CultureInfo.InvariantCulture));

            // The value stays at 0 on every failure path, because the FromConfig method writes
            // Value only after a conversion succeeds.
            bRetrieved = GetUInt16ParameterValueFromConfig(Parameter, ref Value);
            if (bRetrieved)
            {
                LogDebugEntry("WirelessParameters::GetUInt16ParameterValue - Parameter value -> " + Value.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("WirelessParameters::GetUInt16ParameterValue - EXIT");
            }

            return Value;
        }

        /// <summary>
        /// Returns a byte programmer parameter. 
        /// The parameter is retrieved from the USB wireless programmer 
        /// XML configuration file.
        /// </summary>
        /// <param name="Parameter">Specifies the ID or tag of the value desired in the
        /// configuration file.</param>
        /// <returns>The value if retrieved, 0 otherwise.</returns>
        internal static byte GetByteParameterValue(string Parameter)
        {
            bool bRetrieved = false;
            byte Value = 0x00;

            LogDebugEntry("WirelessParameters::GetByteParameterValue - ENTER");

            LogDebugEntry("WirelessParameters::GetByteParameterValue - Getting parameter -> " + Parameter.ToString(CultureInfo.InvariantCulture));

            // The same zero default applies here as in the wider getters, so 0 must not be a
            // meaningful setting for a byte parameter.
            bRetrieved = GetByteParameterValueFromConfig(Parameter, ref Value);
            if (bRetrieved)
            {
                LogDebugEntry("WirelessParameters::GetByteParameterValue - Parameter value -> " + Value.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("WirelessParameters::GetByteParameterValue - EXIT");
            }

            return Value;
        }

        /// <summary>
        /// Returns a string programmer parameter. 
        /// The parameter is retrieved from the USB wireless programmer 
        /// XML configuration file.
        /// </summary>
        /// <param name="Parameter">Specifies the ID or tag of the value desired in the
        /// configuration file.</param>
        /// <returns>The value if retrieved, null otherwise.</returns>
        internal static string GetStringParameterValue(string Parameter)
        {
            bool bRetrieved = false;
            string Value = null;

            LogDebugEntry("WirelessParameters::GetStringParameterValue - ENTER");

            LogDebugEntry("WirelessParameters::GetStringParameterValue - Getting parameter -> " + Parameter.ToString());

            bRetrieved = GetStringParameterValueFromConfig(Parameter, ref Value);
            if (bRetrieved)
            {
                // Value is non-null whenever bRetrieved is true, because InnerXml never returns
                // null for a found node.
                LogDebugEntry("WirelessParameters::GetStringParameterValue - Parameter value -> " + Value.ToString());
                LogDebugEntry("WirelessParameters::GetStringParameterValue - EXIT");
            }

            return Value;
        }

        /// <summary>
        /// Retrieves a parameter value as a 32 bit unsigned integer, 
        /// from the USB wireless programmer configuration file. 
        /// </summary>
        /// <param name="Parameter">Specifies the ID or tag of the value desired 
        /// in the configuration file.</param>
        /// <param name="Value">Returns the value of the requested Parameter.</param>
        /// <returns>True if the parameter could be retrieved, False otherwise.</returns>
        internal static bool GetUInt32ParameterValueFromConfig(string Parameter, ref uint Value)
        {
            bool bRetrieved             = false;
            // The path is rebuilt on every call and the file is reloaded each time, so an edit to
            // the file takes effect on the next read with no caching.
            string correlationFilePath  = Engineering.SDKAppSettings.EngineeringSDKConfigPath() + "\\" + USBPROGRAMMERCONFIG_XML_FILENAME;
            
            // Ensure the config file we need to get parameter values from is available.
            bool doesConfigFileExist = File.Exists(correlationFilePath);

            // File.Exists returns false both for a missing file and for one that cannot be
            // accessed; both cases give the same not-retrieved result.
            if (doesConfigFileExist)
            {
                // Create an XmlDocument object
                XmlDocument xmldoc = new XmlDocument();

                // Load the XML document(from specified file)
                xmldoc.Load(correlationFilePath);

                // Now extract the node specified by the caller.
                try
                {
                    // An XmlException from Load, for example on malformed XML, is thrown before
                    // this try block and reaches the caller. Only XPath syntax errors are caught
                    // here.
                    XmlNode node = xmldoc.SelectSingleNode(Parameter);

                    if (node != null)
                    {
                        try
                        {
                            // XmlConvert uses the XML Schema lexical form, so "  42 " parses to
                            // 42, while hex such as "0x2A", a sign with a fraction, or an
                            // out-of-range value like "4294967296" throws and is logged. InnerXml
                            // keeps any child markup or entity text, so an element holding a
                            // comment will not parse.
                            Value = XmlConvert.ToUInt32(node.InnerXml); // 32 bits
                            bRetrieved = true;
                        }
                        catch (Exception /* eSwallow */)
                        {
                            LogDebugEntry("WirelessParameters::GetUInt32ParameterValueFromConfig - Entry: " + Parameter.ToString() + " Invalid value -> " + node.InnerXml.ToString());
                        }
                    }
                }
                catch (System.Xml.XPath.XPathException /* eSwallow*/)
                {
                    LogDebugEntry("WirelessParameters::GetUInt32ParameterValueFromConfig - Unable to locate the entry -> " + Parameter.ToString());
                }
            }
            else
            {
                LogDebugEntry("WirelessParameters::GetUInt32ParameterValueFromConfig - Missing configuration file -> " + correlationFilePath.ToString());
            }

            return bRetrieved;
        }

        /// <summary>
        /// Retrieves a parameter value as a 16 bit unsigned integer, 
        /// from the USB wireless programmer configuration file. 
        /// </summary>
        /// <param name="Parameter">Specifies the ID or tag of the value desired 
        /// in the configuration file.</param>
        /// <param name="Value">Returns the value of the requested Parameter.</param>
        /// <returns>True if the parameter could be retrieved, False otherwise.</returns>
        internal static bool GetUInt16ParameterValueFromConfig(string Parameter, ref ushort Value)
        {
            bool bRetrieved             = false;
            string correlationFilePath  = Engineering.SDKAppSettings.EngineeringSDKConfigPath() + "\\" + USBPROGRAMMERCONFIG_XML_FILENAME;

            // Ensure the config file we need to get parameter values from is available.
            bool doesConfigFileExist = File.Exists(correlationFilePath);

            if (doesConfigFileExist)
            {
                // Create an XmlDocument object
                XmlDocument xmldoc = new XmlDocument();

                // Load the XML document(from specified file)
                xmldoc.Load(correlationFilePath);

                // Now extract the node specified by the caller.
                try
                {
                    XmlNode node = xmldoc.SelectSingleNode(Parameter);

                    if (node != null)
                    {
                        try
                        {
                            // A value above 65535, such as "70000", fails here instead of being
                            // truncated, so the caller gets 0.
                            Value = XmlConvert.ToUInt16(node.InnerXml); // 16 bits
                            bRetrieved = true;
                        }
                        catch (Exception /* eSwallow */)
                        {
                            LogDebugEntry("WirelessParameters::GetUInt16ParameterValueFromConfig - Entry: " + Parameter.ToString() + " Invalid value -> " + node.InnerXml.ToString());
                        }
                    }
                }
                catch (System.Xml.XPath.XPathException /* eSwallow */)
                {
                    LogDebugEntry("WirelessParameters::GetUInt16ParameterValueFromConfig - Unable to locate the entry -> " + Parameter.ToString());
                }
            }
            else
            {
                LogDebugEntry("WirelessParameters::GetUInt16ParameterValueFromConfig - Missing configuration file -> " + correlationFilePath.ToString());
            }

            return bRetrieved;
        }

        /// <summary>
        /// Retrieves a parameter value as a byte, 
        /// from the USB wireless programmer configuration file. 
        /// </summary>
        /// <param name="Parameter">Specifies the ID or tag of the value desired 
        /// in the configuration file.</param>
        /// <param name="Value">Returns the value of the requested Parameter.</param>
        /// <returns>True if the parameter could be retrieved, False otherwise.</returns>
        internal static bool GetByteParameterValueFromConfig(string Parameter, ref byte Value)
        {
            bool bRetrieved             = false;
            string correlationFilePath  = Engineering.SDKAppSettings.EngineeringSDKConfigPath() + "\\" + USBPROGRAMMERCONFIG_XML_FILENAME;

            // Ensure the config file we need to get parameter values from is available.
            bool doesConfigFileExist = File.Exists(correlationFilePath);

            if (doesConfigFileExist)
            {
                // Create an XmlDocument object
                XmlDocument xmldoc = new XmlDocument();

                // Load the XML document(from specified file)
                xmldoc.Load(correlationFilePath);

                // Now extract the node specified by the caller.
                try
                {
                    XmlNode node = xmldoc.SelectSingleNode(Parameter);

                    if (node != null)
                    {
                        try
                        {
                            // Only 0 to 255 is accepted; "256" or "-1" throws, and the caller
                            // receives 0.
                            Value = XmlConvert.ToByte(node.InnerXml); 
                            bRetrieved = true;
                        }
                        catch (Exception /* eSwallow */)
                        {
                            LogDebugEntry("WirelessParameters::GetByteParameterValueFromConfig - Entry: " + Parameter.ToString() + " Invalid value -> " + node.InnerXml.ToString());
                        }
                    }
                }
                catch (System.Xml.XPath.XPathException /* eSwallow */)
                {
                    LogDebugEntry("WirelessParameters::GetByteParameterValueFromConfig - Unable to locate the entry -> " + Parameter.ToString());
                }
            }
            else
            {
                LogDebugEntry("WirelessParameters::GetByteParameterValueFromConfig - Missing configuration file -> " + correlationFilePath.ToString());
            }

            return bRetrieved;
        }
        #endregion uint Parameter Methods

        #region string Parameter Methods
        /// <summary>
        /// Retrieves a parameter value as a string from the USB wireless programmer configuration file. 
        /// </summary>
        /// <param name="Parameter">Specifies the ID or tag of the value desired 
        /// in the configuration file.</param>
        /// <param name="Value">Returns the value of the requested Parameter.</param>
        /// <returns>True if the parameter could be retrieved, False otherwise.</returns>
        internal static bool GetStringParameterValueFromConfig(string Parameter, ref string Value)
        {
            bool bRetrieved             = false;
            string correlationFilePath  = Engineering.SDKAppSettings.EngineeringSDKConfigPath() + "\\" + USBPROGRAMMERCONFIG_XML_FILENAME;

            // Ensure the config file we need to get parameter values from is available.
            bool doesConfigFileExist = File.Exists(correlationFilePath);

            if (doesConfigFileExist)
            {
                // Create an XmlDocument object
                XmlDocument xmldoc = new XmlDocument();

                // Load the XML document(from specified file)
                xmldoc.Load(correlationFilePath);

                // Now extract the node specified by the caller.
                try
                {
                    XmlNode node = xmldoc.SelectSingleNode(Parameter);

                    if (node != null)
                    {
                        // InnerXml returns the raw markup, so escaped characters stay escaped (for
                        // example "&amp;" rather than "&"), and an empty element gives an empty
                        // string with bRetrieved true.
                        Value = node.InnerXml;
                        bRetrieved = true;
                    }
                }
                catch (System.Xml.XPath.XPathException /* eSwallow */)
                {
                    LogDebugEntry("WirelessParameters::GetStringParameterValueFromConfig - Unable to locate the entry -> " + Parameter.ToString());
                }
            }
            else
            {
                LogDebugEntry("WirelessParameters::GetStringParameterValueFromConfig - Missing configuration file -> " + correlationFilePath.ToString());
            }

            return bRetrieved;
        }
        #endregion string Parameter Methods

        /// <summary>
        /// Retrieves all the XML nodes found for a given parameter from the 
        /// USB wireless programmer configuration file. 
        /// </summary>
        /// <param name="Parameter">Specifies the ID or tag of the value desired 
        /// in the configuration file.</param>
        /// <returns>An XmlNodeList of found tags. Null if nothing found.</returns>
        internal static XmlNodeList GetXmlNodes(string Parameter)
        {
            XmlNodeList nodes           = null;
            // Unlike the other readers this one uses Path.Combine, but it resolves to the same
            // file.
            string correlationFilePath  = Path.Combine(Engineering.SDKAppSettings.EngineeringSDKConfigPath(), USBPROGRAMMERCONFIG_XML_FILENAME);

            // Ensure the config file we need to get parameter values from is available.
            bool doesConfigFileExist    = File.Exists(correlationFilePath);

            if (doesConfigFileExist)
            {
                // Create an XmlDocument object
                XmlDocument xmldoc = new XmlDocument();

                // Load the XML document(from specified file)
                xmldoc.Load(correlationFilePath);

                // Now extract the node specified by the caller.
                try
                {
                            // SelectNodes returns an empty list, not null, when the path matches
                            // nothing. Null is returned only when the file is missing or the XPath
                            // is invalid, so callers must check for both.
                            nodes = xmldoc.SelectNodes(Parameter);

                }
                catch (System.Xml.XPath.XPathException /* eSwallow */)
                {
                    LogDebugEntry("WirelessParameters::GetXmlNodes - Unable to locate the entry -> " + Parameter.ToString());
                }
            }
            else
            {
                LogDebugEntry("WirelessParameters::GetXmlNodes - Missing configuration file -> " + correlationFilePath.ToString());
            }

            return nodes;
        }
    } // WirelessParameters
} // Zenrovio.Hia.HardwareProgrammer.USBWirelessProgrammer
