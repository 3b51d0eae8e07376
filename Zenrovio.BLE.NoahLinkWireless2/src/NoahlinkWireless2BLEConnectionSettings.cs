/*
 * Holds BLE connection parameters, passing them to the BLEConnectionSettings base while also
 * keeping the connection intervals as doubles.
 */
using BLEInterfaces;

namespace BLE.NoahLinkWireless2 {
    class NoahlinkWireless2BLEConnectionSettings : BLEConnectionSettings {
        /// <summary>
        /// Unrounded minimum interval; the base receives a ushort cast that drops the fraction, so
        /// 7.5 becomes 7 there.
        /// </summary>
        public readonly double MinConnectionInterval;
        public readonly double MaxConnectionInterval;

        /// <summary>
        /// Storage for NoahLinkConnection Settings
        /// </summary>
        /// <param name="minConnectionInterval"></param>
        /// <param name="maxConnectionInterval"></param>
        /// <param name="supervisionTimeout"></param>
        /// <param name="slaveLatency"></param>
        /// <param name="timeToWaitForConnection"></param>
        public NoahlinkWireless2BLEConnectionSettings(double minConnectionInterval, double maxConnectionInterval,
                                                ushort supervisionTimeout, ushort slaveLatency, int timeToWaitForConnection) :
                                  base((ushort)minConnectionInterval, (ushort)maxConnectionInterval,
                                       supervisionTimeout, slaveLatency, timeToWaitForConnection)
        {
            // Both intervals are kept exactly as given, so callers can read fractional values that
            // the base's ushort arguments cannot carry.
            MinConnectionInterval = minConnectionInterval;
            MaxConnectionInterval = maxConnectionInterval;
        }
    }    
}
