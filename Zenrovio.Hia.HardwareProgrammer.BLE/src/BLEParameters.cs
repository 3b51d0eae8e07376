using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Reflection;
using Zenrovio.Hia.Engineering;
using System.Globalization;

namespace Zenrovio.Hia.HardwareProgrammer.BLEProgrammer
{
    using BLEInterfaces;

    /// <summary>
    /// These are used to set how fast/agressive we set up the BLE connection
    /// </summary>
    public class BLEParameters
    {
        public static readonly string DefaultConfigFileName = "BLEProgrammer.config";
        public static readonly string DefaultXPathToParameters = "//BLEParameters/Programmer/*";
        public static readonly string DefaultXPathToKnownPrefixes = "//BLEParameters/Programmer/KnownZenrovioPrefixes/*";

        private ushort minConnectionInterval;
        public ushort MinConnectionInterval
        {
            get => minConnectionInterval;

            set
            {
                // Only an upper bound is checked, and zero is accepted. Nothing checks that the
                // minimum stays at or below MaxConnectionInterval.
                if (value > 4000)
                {
                    throw new ArgumentException("MinConnectionInterval is up to 4000 ms, and input is: " + value.ToString(CultureInfo.InvariantCulture));
                }

                minConnectionInterval = value;
            }
        }

        private ushort maxConnectionInterval = 50;
        public ushort MaxConnectionInterval
        {
            get => maxConnectionInterval;

            set
            {
                if (value > 4000)
                {
                    throw new ArgumentException("MaxConnectionInterval is up to 4000 ms, and input is: " + value.ToString(CultureInfo.InvariantCulture));
                }

                maxConnectionInterval = value;
            }
        }

        private ushort slaveLatency = 100;
        public ushort SlaveLatency
        {
            get => slaveLatency;

            set
            {
                // SlaveLatency is range-checked but never passed on by ToBLEConnectionSettings,
                // which always sends 0 in its place.
                if (value > 500)
                {
                    throw new ArgumentException("Slavelatency ranges between 0 and 500, and input is: " + value.ToString(CultureInfo.InvariantCulture));
                }

                slaveLatency = value;
            }
        }

        private ushort supervisionTimeout = 100;
        public ushort SupervisionTimeout
        {
            get => supervisionTimeout;

            set
            {
                ///< Per BLE specification
                if (value < 100 || value > 32000)
                {
                    throw new ArgumentException("SupervisionTimeout ranges between 100 ms and 32000 ms, and input is: " + value.ToString(CultureInfo.InvariantCulture));
                }

                supervisionTimeout = value;
            }
        }

        private int timeToWaitForConnection = 1500;
        public int TimeToWaitForConnection
        {
            get => timeToWaitForConnection;

            set
            {
                // Zero is rejected even though the message text says the range starts at 0 ms.
                if (value <= 0 || value > 10000)
                {
                    throw new ArgumentException("Time to wait for connection ranges between 0 ms and 10000 ms, and input is: " + value.ToString(CultureInfo.InvariantCulture));
                }

                timeToWaitForConnection = value;
            }
        }

        /// <summary>
        /// Takes in a file content, or attempts to read a file for BLE parameters.
        /// Reflection is used to dynamically find and apply properties to set on this object
        /// </summary>
        /// <param name="xmlConfig">The xml file as a string.</param>
        /// <param name="xPathToParameters">The xml node to set variables of a BLEParameters object</param>
        public BLEParameters(string xmlConfig = null, string xPathToParameters = null)
        {
            try
            {
                xPathToParameters = xPathToParameters ?? DefaultXPathToParameters;

                ///< If we weren't paseed a string, read it from the default file name
                xmlConfig = xmlConfig ?? File.ReadAllText(Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), DefaultConfigFileName));

                ///< Check to make sure the file has content
                if (xmlConfig == string.Empty)
                {
                    // With empty content all properties keep their field defaults, and
                    // MinConnectionInterval stays 0.
                    return;
                }

                var doc = new XmlDocument();
                doc.LoadXml(xmlConfig);

                // Nodes are applied in document order through the setters, so a later duplicate
                // element overwrites an earlier one.
                foreach (XmlNode node in doc.SelectNodes(xPathToParameters))
                {
                    ///< KnownZenrovioPrefixes are there, but not stored in BLEParameters, KnownZenrovioPrefixesFilter manages that
                    if (node.Name != "KnownZenrovioPrefixes")
                    {
                        ///< Find this propertyinfo for this instance
                        var propInfo = this.GetType().GetProperty(node.Name);

                        ///< If we found one, set it
                        if (propInfo != null)
                        {
                            // Parsing is culture-invariant, so "50" becomes ushort 50 on any
                            // locale. Text that is out of range or not numeric throws and is
                            // wrapped below.
                            propInfo.SetValue(this, Convert.ChangeType(node.InnerText, propInfo.PropertyType, CultureInfo.InvariantCulture), null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A setter exception raised through SetValue arrives as a
                // TargetInvocationException, so the inner message is appended to show the real
                // range error.
                throw new Exception("Error reading config file: " + e.Message + ", " + e.InnerException?.Message, e);
            }
        }

        /// <summary>
        /// Converts from BLEParameters into a BLEConnectionSettings object
        /// </summary>
        /// <returns>BLEConnectionSettings with values from this object</returns>
        public BLEConnectionSettings ToBLEConnectionSettings()
        {
            return new BLEConnectionSettings(minConnectionInterval, maxConnectionInterval, supervisionTimeout, 0, timeToWaitForConnection);
        }

        /// <summary>
        /// Converts from BLEParameters into a BLEConnectionSettings object with a custom connection timeout
        /// </summary>
        /// <param name="connectionTimeout">The BLE connection timeout in ms</param>
        /// <returns>BLEConnectionSettings with values from this object</returns>
        public BLEConnectionSettings ToBLEConnectionSettings(int connectionTimeout)
        {
            // Unlike the overload above, this one skips the 1 to 10000 check that
            // TimeToWaitForConnection applies.
            return new BLEConnectionSettings(minConnectionInterval, maxConnectionInterval, supervisionTimeout, 0, connectionTimeout);
        }
    }

}
