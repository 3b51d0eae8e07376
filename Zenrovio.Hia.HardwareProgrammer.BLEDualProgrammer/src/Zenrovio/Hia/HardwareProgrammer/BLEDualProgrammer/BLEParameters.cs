namespace Zenrovio.Hia.HardwareProgrammer.BLEDualProgrammer
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using Zenrovio.Hia.Engineering;

    /// <summary>
    /// Parameters for the BLE connection
    /// </summary>
    public class BLEParameters
    {
        /// <summary>
        /// Default name of the file for BLE settings
        /// </summary>
        public static readonly string DefaultConfigFileName = "BLEProgrammer.config";

        /// <summary>
        /// Default XPath to BLE connection settings
        /// </summary>
        public static readonly string DefaultXPathToParameters = "//BLEParameters/Programmer/*";

        /// <summary>
        /// Default XPath to known BLE addresses prefixes
        /// </summary>
        public static readonly string DefaultXPathToKnownPrefixes = "//BLEParameters/Programmer/KnownZenrovioPrefixes/*";

        /// <summary>
        /// Defaults apply when the config file is empty or omits an element; they bypass the
        /// property setters' range checks.
        /// </summary>
        private ushort minConnectionInterval = 10;
        
        private ushort maxConnectionInterval = 50;

        private ushort slaveLatency = 100;

        private ushort supervisionTimeout = 100;

        private int timeToWaitForConnection = 3000;

        ////////////////////////
        //// Public Functions
        ////////////////////////

        /// <summary>
        /// Loads BLE parameters from a config file
        /// </summary>
        /// <param name="xmlConfig">String with the contents of the config file</param>
        /// <param name="xPathToParameters">XPath to BLE settings inside the config file </param>
        public BLEParameters(string xmlConfig = null, string xPathToParameters = null)
        {
            // Any failure, including a missing file, bad XML or an out-of-range value, is rethrown
            // as one Exception that wraps the original.
            try
            {
                xPathToParameters = xPathToParameters ?? DefaultXPathToParameters;
                // The file is read only when no XML string is passed in, so tests can supply the
                // contents directly.
                xmlConfig = xmlConfig ?? File.ReadAllText(Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(),DefaultConfigFileName));

                // An empty file keeps every default instead of failing in LoadXml.
                if (xmlConfig == string.Empty)
                {
                    return;
                }

                var xmlDocument = new XmlDocument();

                xmlDocument.LoadXml(xmlConfig);

                XmlNodeList programmerNodeList = xmlDocument.SelectNodes(xPathToParameters);

                foreach (XmlNode node in programmerNodeList)
                {
                    // The prefix list sits under the same parent element, so it is skipped here
                    // rather than matched to a property.
                    if (node.Name == "KnownZenrovioPrefixes")
                    {
                        continue;
                    }

                    // Element names must match public property names exactly; unknown elements are
                    // ignored without error.
                    var propertyInfo = this.GetType().GetProperty(node.Name);

                    if (propertyInfo != null)
                    {
                        // The invariant culture is used so that parsing does not depend on the
                        // machine locale. Assignment goes through the setter, so an out-of-range
                        // value throws.
                        propertyInfo.SetValue(this, Convert.ChangeType(node.InnerText, propertyInfo.PropertyType, CultureInfo.InvariantCulture),null);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error reading config file: " + ex.Message + ", " + ex.InnerException?.Message, ex);
            }
        }

        /// <summary>
        /// Gets/Sets the the minimum BLE connection interval (8 ms to 4000 ms)
        /// </summary>
        public ushort MinConnectionInterval
        {
            get
            {
                return this.minConnectionInterval;
            }

            set
            {
                // The accepted lower bound is 3, although the message says 8 ms.
                if (value < 3 || value > 4000)
                {
                    throw new ArgumentException("MinConnectionInterval ranges between 8 ms and 4000 ms, and input is: " + value.ToString(CultureInfo.InvariantCulture));
                }

                this.minConnectionInterval = value;
            }
        }

        /// <summary>
        /// Gets/Sets the maximum BLE connection interval (8 ms to 4000 ms)
        /// </summary>
        public ushort MaxConnectionInterval
        {
            get
            {
                return this.maxConnectionInterval;
            }

            set
            {
                // The accepted lower bound is 3, although the message says 8 ms.
                if (value < 3 || value > 4000)
                {
                    throw new ArgumentException("MaxConnectionInterval ranges between 8 ms and 4000 ms, and input is: " + value.ToString(CultureInfo.InvariantCulture));
                }

                this.maxConnectionInterval = value;
            }
        }

        /// <summary>
        /// Gets/Sets the BLE connection slave latency (0 to 500)
        /// </summary>
        public ushort SlaveLatency
        {
            get
            {
                return this.slaveLatency;
            }

            set
            {
                if (value > 500)
                {
                    throw new ArgumentException("Slavelatency ranges between 0 and 500, and input is: " + value.ToString(CultureInfo.InvariantCulture));
                }

                this.slaveLatency = value;
            }
        }

        /// <summary>
        /// Gets/Sets the BLE connection supervision timeout (100 ms to 32000 ms)
        /// </summary>
        public ushort SupervisionTimeout
        {
            get
            {
                return this.supervisionTimeout;
            }

            set
            {
                if (value < 100 || value > 32000)
                {
                    throw new ArgumentException("SupervisionTimeout ranges between 100 ms and 32000 ms, and input is: " + value.ToString(CultureInfo.InvariantCulture));
                }

                this.supervisionTimeout = value;
            }
        }

        /// <summary>
        /// Gets/Sets the maximum amount of time to wait for a BLE connection (0 ms to 10000 ms)
        /// </summary>
        public int TimeToWaitForConnection
        {
            get
            {
                return this.timeToWaitForConnection;
            }

            set
            {
                // Zero is rejected, so the valid range is 1 to 10000 although the message says 0.
                if (value <= 0 || value > 10000)
                {
                    throw new ArgumentException("Time to wait for connection ranges between 0 ms and 10000 ms, and input is: " + value.ToString(CultureInfo.InvariantCulture));
                }

                this.timeToWaitForConnection = value;
            }
        }

        /// <summary>
        /// Extracts a BLEConnectionSettings objectfrom the current BLEParameters object
        /// </summary>
        /// <returns>BLEConnectionSettings object</returns>
        public BLEInterfaces.BLEConnectionSettings ToBLEConnectionSettings()
        {
            // Slave latency is not passed on: the fourth argument is always 0, whatever
            // SlaveLatency holds.
            return new BLEInterfaces.BLEConnectionSettings(
                this.minConnectionInterval,
                this.maxConnectionInterval,
                this.supervisionTimeout,
                0,
                this.timeToWaitForConnection);
        }
    }
}
