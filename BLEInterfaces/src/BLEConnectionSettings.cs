using System.Globalization;

namespace BLEInterfaces
{
    /// <summary>
    /// The link parameters asked for when connecting to an aid, as the caller passed them.
    /// </summary>
    public class BLEConnectionSettings
    {
        public BLEConnectionSettings(ushort minConnectionInterval, ushort maxConnectionInterval, ushort supervisionTimeout, ushort slaveLatency, int timeToWaitForConnection)
        {
            MinConnectionInterval = minConnectionInterval;
            MaxConnectionInterval = maxConnectionInterval;
            SupervisionTimeout = supervisionTimeout;
            SlaveLatency = slaveLatency;
            TimeToWaitForConnection = timeToWaitForConnection;
        }

        public ushort MinConnectionInterval { get; private set; }
        public ushort MaxConnectionInterval { get; private set; }
        public ushort SupervisionTimeout { get; private set; }
        public ushort SlaveLatency { get; private set; }

        /// <summary>
        /// Milliseconds to wait for the link to come up.
        /// </summary>
        public int TimeToWaitForConnection { get; private set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "MinConnectionInterval={0}, MaxConnectionInterval={1}, SupervisionTimeout={2}, SlaveLatency={3}, TimeToWaitForConnection={4}",
                MinConnectionInterval, MaxConnectionInterval, SupervisionTimeout, SlaveLatency, TimeToWaitForConnection);
        }
    }
}
