using System;
using System.IO;
using System.Xml;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.HardwareProgrammer.SpeedPortProgrammer
{
    // ************************************************************************
    /// <summary>
    /// Retrieve SpeedPort programmer default parameter value from SDK
    /// custom config file.
    /// </summary>
    // *************************************************************************
    internal class SpeedPortParameters
    {
        // ********************************************************************
        /// <summary>
        /// Speed Port SDK configuration file name
        /// </summary>
        // Class and file name must be the same or will not be able to find
        // custom config file and will get an exception.
        // Single quotes are not allowed since it will fail
        // to find the file or value within file.
        // This is a private constant and must be changed internally
        // in order to ever be a different name.
        // *********************************************************************
        private const string ProgrammerConfigFileName = 
            "SpeedPortProgrammer.config";

        // ********************************************************************
        // Speed Port SDK parameters. Must match value in config file
        // Must use strings for xml reader to find element in xml file.
        // If you use an enum a string for the value IS required
        // to match the config file.
        // ********************************************************************
        internal const string SpeedPortSDKDebug =
            "SpeedPortParameters/Programmer/SDKDebug";
        /// <summary>
        /// Each constant is an XPath from the document root; the config file's element nesting must
        /// match it exactly, including case.
        /// </summary>
        internal const string ProgrammerPingAttempts =
            "SpeedPortParameters/Programmer/PingAttempts";
        internal const string ProgrammerPingRespWaitTime =
            "SpeedPortParameters/Programmer/PingRespWaitTime";
        internal const string ProgrammerHARespWaitTime =
            "SpeedPortParameters/Programmer/HARespWaitTime";
        internal const string ProgrammerDeviceHealth = 
            "SpeedPortParameters/Programmer/DeviceHealth";
        internal const string ProgrammerResetTime = 
            "SpeedPortParameters/Programmer/ResetTime";
        internal const string ResetExtraPaddingTimeIteratedTenTimes =
            "SpeedPortParameters/Programmer/ResetExtraPaddingTimeIteratedTenTimes";
        internal const string I2CVoltageParameter =
            "SpeedPortParameters/I2C/Voltage";
        internal const string I2CCurrentParameter = 
            "SpeedPortParameters/I2C/Current";
        internal const string I2CPullupsParameter =
            "SpeedPortParameters/I2C/Pullups";
        internal const string I2CMaxMessageSizeParameter =
            "SpeedPortParameters/I2C/MaxMessageSize";
        internal const string I2CBitRate = 
            "SpeedPortParameters/I2C/BitRate";
        internal const string I2CWriteTimeout =
            "SpeedPortParameters/I2C/WriteTimeout";
        internal const string I2CReadTimeout =
            "SpeedPortParameters/I2C/ReadTimeout";

        // ********************************************************************
        /// <summary>
        /// Programmer Parameter Defaults -  MUST match SDK default values for 
        /// configuration file reference.
        /// </summary>
        private enum ProgrammerParameterDefault : int
        {
            /// <summary>
            /// Every default also appears in a switch case below; adding a member here without a
            /// matching case leaves the getter returning 0.
            /// </summary>
            HARespWaitTime = 250,
            PingAttempts = 1,
            PingRespWaitTime = 250,
            DeviceHealth = 1,
            ResetTime = 3000,

            ResetExtraPaddingTimeIteratedTenTimes = 200,
        }

        // ********************************************************************
        /// <summary>
        /// I2C Parameter Defaults - MUST match SDK default values for 
        /// configuration file reference.
        /// </summary>
        private enum I2CParameterDefault : int
        {
            /// <summary>
            /// These values are returned as-is; no unit conversion is applied here, so the config
            /// file must use the same units.
            /// </summary>
            Voltage = 11781,
            Current = 0,
            Pullups = 1285,
            MaxMessageSize = 492,
            BitRate = 1,
            WriteTimeout = 100,
            ReadTimeout = 100,
        }

        // ********************************************************************
        /// <summary>
        /// Get programmer UInt32 parameter from custom config file,
        /// if doesn't exist, returns default value.
        /// </summary>
        /// <returns>parameter from class as UInt32</returns>
        /// // *****************************************************************
        internal static UInt32 GetUInt32ParameterValue(string Parameter)
        {
            bool ValueFound = false;
            UInt32 ValueFoundUInt32 = 0;

            // The config value wins when present; the default is only consulted when the file or
            // element is absent, so a present-but-zero setting stays zero.
            ValueFound = GetUInt32ParameterValueFromConfig(Parameter, ref ValueFoundUInt32);

            // SpeedPortProgrammer.config file not found (or empty)
            // Retrieve default value from SDK
            // Overwrite anything found in config, config was not found
            if (false == ValueFound)
            {
                // Parameters with no case in the default switch come back as 0, so an unknown path
                // yields 0 rather than an error.
                ValueFoundUInt32 = GetUInt32ParameterDefaultValue(Parameter);
            }

            return ValueFoundUInt32;
        }

        // ********************************************************************
        /// <summary>
        /// Get programmer byte parameter from custom config file,
        /// if doesn't exist, returns default value.
        /// </summary>
        /// <returns>parameter from class as byte</returns>
        /// // *****************************************************************
        internal static byte GetByteParameterValue(string Parameter)
        {
            bool ValueFound = false;
            byte ValueFoundByte = 0;

            ValueFound = GetByteParameterValueFromConfig(Parameter, ref ValueFoundByte);

            // SpeedPortProgrammer.config file not found (or empty)
            // Retrieve default value from SDK
            // Overwrite anything found in config, config was not found
            if (false == ValueFound)
            {
                // Parameters with no case in the byte default switch come back as 0.
                ValueFoundByte = GetByteParameterDefaultValue(Parameter);
            }

            return ValueFoundByte;
        }

        // ********************************************************************
        /// <summary>
        /// Get programmer string parameter from custom config file,
        /// if doesn't exist, return null.
        /// Default string values are not supported in the SDK.
        /// </summary>
        /// <returns>parameter from class as string</returns>
        /// // *****************************************************************
        internal static string GetStringParameterValue(string Parameter)
        {
            bool ValueFound = false;
            string ValueFoundString = null;

            ValueFound = GetStringParameterValueFromConfig(Parameter, ref ValueFoundString);

            // SpeedPortProgrammer.config file not found (or empty)
            // Retrieve default value from SDK
            // Overwrite anything found in config, config was not found
            if (false == ValueFound)
            {
                // The string default is always null, so callers must handle null when the setting
                // is missing.
                ValueFoundString = GetStringParameterDefaultValue(Parameter);
            }

            return ValueFoundString;
        }

        // ********************************************************************
        /// <summary>
        /// Get programmer double parameter from custom config file,
        /// if doesn't exist, returns default value.
        /// </summary>
        /// <returns>parameter from class as double</returns>
        /// // *****************************************************************
        internal static double GetDoubleParameterValue(string Parameter)
        {
            bool ValueFound = false;
            double ValueFoundDouble = 0;

            ValueFound = GetDoubleParameterValueFromConfig(Parameter, ref ValueFoundDouble);

            // SpeedPortProgrammer.config file not found (or empty)
            // Retrieve default value from SDK
            // Overwrite anything found in config, config was not found
            if (false == ValueFound)
            {
                // Parameters with no case in the double default switch come back as 0.
                ValueFoundDouble = GetDoubleParameterDefaultValue(Parameter);
            }

            return ValueFoundDouble;
        }

        // ********************************************************************
        /// <summary>
        /// Get programmer UInt32 parameter from custom config file and
        /// return if found in XML config file.
        /// </summary>
        /// <returns>parameter from customer config file</returns>
        /// // *****************************************************************
        internal static bool GetUInt32ParameterValueFromConfig(
            string Parameter, ref UInt32 Value)
        {
            bool result = false;

            // Find custom config located in user documents path.
            // This is the customer correct path per all customers
            // and FSE for customer specific testing.
            string ConfigFileWithPath =
                SDKAppSettings.EngineeringSDKConfigPath() +
                @"\" + ProgrammerConfigFileName;

            // The file is located and parsed again on every call, so edits to the file take effect
            // on the next read without a restart.
            bool Exists = File.Exists(ConfigFileWithPath);

            // Overwrite parameters with values from custom config file
            // using config file built into SDK
            if (true == Exists)
            {
                XmlDocument d = new XmlDocument();
                // Load runs outside the try, so a malformed file or an I/O failure propagates to
                // the caller instead of falling back to the default.
                d.Load(ConfigFileWithPath);

                // Only XPathException is caught, which covers a Parameter that is not a valid
                // XPath expression; a malformed path reads as "not found" and the caller uses the
                // default.
                try
                {
                    // Select element by path
                    XmlNode node = d.SelectSingleNode(Parameter);

                    if (node != null)
                    {
                        // Overwrite with value from config
                        Value = XmlConvert.ToUInt32(node.InnerXml);
                        result = true;
                    }
                }
                catch (System.Xml.XPath.XPathException)
                {
                }
            }

            return result;
        }

        // ********************************************************************
        /// <summary>
        /// Get programmer byte parameter from custom config file and
        /// return result if parameter was found in the XML config file.
        /// </summary>
        /// <returns>parameter from customer config file</returns>
        /// // *****************************************************************
        internal static bool GetByteParameterValueFromConfig(
            string Parameter, ref byte Value)
        {
            bool result = false;

            // Find custom config located in user documents path.
            // This is the customer correct path per all customers
            // and FSE for customer specific testing.
            string ConfigFileWithPath =
                SDKAppSettings.EngineeringSDKConfigPath() +
                @"\" + ProgrammerConfigFileName;

            bool Exists = File.Exists(ConfigFileWithPath);

            // Overwrite parameters with values from custom config file
            // using config file built into SDK
            if (true == Exists)
            {
                XmlDocument d = new XmlDocument();
                d.Load(ConfigFileWithPath);

                try
                {
                    // Select element by path
                    XmlNode node = d.SelectSingleNode(Parameter);

                    if (node != null)
                    {
                        // Overwrite with value from config
                        Value = XmlConvert.ToByte(node.InnerXml);
                        result = true;
                    }
                }
                catch (System.Xml.XPath.XPathException)
                {
                }
            }

            return result;
        }

        // ********************************************************************
        /// <summary>
        /// Get programmer String parameter from custom config file and
        /// return result if parameter was found in the XML config file.
        /// </summary>
        /// <returns>parameter from customer config file</returns>
        /// // *****************************************************************
        internal static bool GetStringParameterValueFromConfig(
            string Parameter, ref string Value)
        {
            bool result = false;

            // Find custom config located in user documents path.
            // This is the customer correct path per all customers
            // and FSE for customer specific testing.
            string ConfigFileWithPath =
                SDKAppSettings.EngineeringSDKConfigPath() +
                @"\" + ProgrammerConfigFileName;

            bool Exists = File.Exists(ConfigFileWithPath);

            // Overwrite parameters with values from custom config file
            // using config file built into SDK
            if (true == Exists)
            {
                XmlDocument d = new XmlDocument();
                d.Load(ConfigFileWithPath);

                try
                {
                    // Select element by path
                    XmlNode node = d.SelectSingleNode(Parameter);

                    if (node != null)
                    {
                        // Overwrite with value from config
                        Value = node.InnerXml;
                        result = true;
                    }
                }
                catch (System.Xml.XPath.XPathException)
                {
                }
            }

            return result;
        }

        // ********************************************************************
        /// <summary>
        /// Get programmer double parameter from custom config file and
        /// return result if parameter was found in the XML config file.
        /// </summary>
        /// <returns>parameter from customer config file</returns>
        /// // *****************************************************************
        internal static bool GetDoubleParameterValueFromConfig(
            string Parameter, ref double Value)
        {
            bool result = false;

            // Find custom config located in user documents path.
            // This is the customer correct path per all customers
            // and FSE for customer specific testing.
            string ConfigFileWithPath =
                SDKAppSettings.EngineeringSDKConfigPath() +
                @"\" + ProgrammerConfigFileName;

            bool Exists = File.Exists(ConfigFileWithPath);

            // Overwrite parameters with values from custom config file
            // using config file built into SDK
            if (true == Exists)
            {
                XmlDocument d = new XmlDocument();
                d.Load(ConfigFileWithPath);

                try
                {
                    // Select element by path
                    XmlNode node = d.SelectSingleNode(Parameter);

                    if (node != null)
                    {
                        // Overwrite with value from config
                        Value = XmlConvert.ToDouble(node.InnerXml);
                        result = true;
                    }
                }
                catch (System.Xml.XPath.XPathException)
                {
                }
            }

            return result;
        }

        // ********************************************************************
        /// <summary>
        /// Source for Programmer Parameters if not found in config file.
        /// </summary>
        /// // *****************************************************************
        internal static UInt32 GetUInt32ParameterDefaultValue(
            string Parameter)
        {
            UInt32 ReturnVal = 0;

            // Each path must be read through the getter whose type matches its case here; reading
            // a byte setting through the UInt32 getter falls through to default and returns 0.
            switch (Parameter)
            {
                case (ProgrammerHARespWaitTime):
                {
                    ReturnVal =
                        (UInt32)ProgrammerParameterDefault.HARespWaitTime;
                    break;
                }
                case (ProgrammerPingAttempts):
                {
                    ReturnVal =
                        (UInt32)ProgrammerParameterDefault.PingAttempts;
                    break;
                }
                case (ProgrammerPingRespWaitTime):
                {
                    ReturnVal = 
                        (UInt32)ProgrammerParameterDefault.PingRespWaitTime;
                    break;
                }
                case (ProgrammerDeviceHealth):
                {
                    ReturnVal =
                        (UInt32)ProgrammerParameterDefault.DeviceHealth;
                    break;
                }
                // MaxMessageSize is an I2C setting but is served as UInt32, so it must be read
                // with GetUInt32ParameterValue.
                case (I2CMaxMessageSizeParameter):
                {
                    ReturnVal = (UInt32)I2CParameterDefault.MaxMessageSize;
                    break;
                }
                case (ProgrammerResetTime):
                {
                    ReturnVal = (UInt32)ProgrammerParameterDefault.ResetTime;
                    break;
                }
                case (ResetExtraPaddingTimeIteratedTenTimes):
                {
                    ReturnVal =
                        (UInt32)ProgrammerParameterDefault.
                        ResetExtraPaddingTimeIteratedTenTimes;
                    break;
                }
                default:
                {
                    break;
                }
            }

            return ReturnVal;
        }

        // ********************************************************************
        /// <summary>
        /// Source for I2C or other portion of Programmer Parameters
        /// if not found in config file.
        /// </summary>
        ///**********************************************************************
        internal static byte GetByteParameterDefaultValue(
            string  Parameter)
        {
            byte ReturnVal = 0;

            switch (Parameter)
            {
                case (I2CBitRate):
                {
                    // The cast to byte keeps these defaults in 0..255; a default above 255 in
                    // I2CParameterDefault would be silently truncated.
                    ReturnVal = (byte)I2CParameterDefault.BitRate;
                    break;
                }
                case (I2CWriteTimeout):
                {
                    ReturnVal = (byte)I2CParameterDefault.WriteTimeout;
                    break;
                }
                case (I2CReadTimeout):
                {
                    ReturnVal = (byte)I2CParameterDefault.ReadTimeout;
                    break;
                }
                default:
                {
                    break;
                }
            }

            return ReturnVal;
        }

        // ********************************************************************
        /// <summary>
        /// Source for I2C or Programmer Parameters if not found in config file.
        /// </summary>
        /// // *****************************************************************
        internal static string GetStringParameterDefaultValue(string Parameter)
        {
            string ReturnVal = null;

            return ReturnVal;
        }

        // ********************************************************************
        /// <summary>
        /// Source for I2C or Programmer Parameters if not found in config file.
        /// </summary>
        /// // *****************************************************************
        internal static double GetDoubleParameterDefaultValue(string Parameter)
        {
            double ReturnVal = 0;

            switch (Parameter)
            {
                // Voltage, Current and Pullups are read as doubles even though their defaults are
                // whole numbers, so the config file may give them fractional values.
                case (I2CVoltageParameter):
                {
                    ReturnVal = (double)I2CParameterDefault.Voltage;
                    break;
                }
                case (I2CCurrentParameter):
                {
                    ReturnVal = (double)I2CParameterDefault.Current;
                    break;
                }
                case (I2CPullupsParameter):
                {
                    ReturnVal = (double)I2CParameterDefault.Pullups;
                    break;
                }
                default:
                {
                    break;
                }
            }

            return ReturnVal;
        }

    }
}
