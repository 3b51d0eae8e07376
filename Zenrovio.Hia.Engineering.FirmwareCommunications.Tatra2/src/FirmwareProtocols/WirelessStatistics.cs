/*
 * Holds a fixed-size array of counter values that a derived class fills in Refresh through SetData
 * and that callers read back by index or by enumeration. The array size, version and PECS protocol
 * are all fixed at construction.
 */
using System.Collections;
using Zenrovio.Hia.Engineering.FirmwareCommunications;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.FirmwareProtocols
{
    /// <summary>
    /// Wireless statistical counters of an instrument: one value per counter index, filled by
    /// the derived layout's Refresh through the protocol's PECS commands.
    /// </summary>
    public abstract class WirelessStatistics : IMeasurementData
    {
        protected IPecsFirmwareProtocol m_PECSFirmwareProtocol;
        private readonly int m_version;
        private readonly double[] m_data;

        protected WirelessStatistics(IFirmwareProtocol firmwareProtocol, int version, int numStatsCounter)
        {
            // The cast throws InvalidCastException when the protocol does not also implement
            // IPecsFirmwareProtocol.
            m_PECSFirmwareProtocol = (IPecsFirmwareProtocol)firmwareProtocol;
            m_version = version;
            // Every counter reads 0 until Refresh sets it.
            m_data = new double[numStatsCounter];
        }

        public FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.WirelessStatistics; } }

        public int Version { get { return m_version; } }

        public int ChannelCount { get { return m_data.Length; } }

        public double GetData(int key)
        {
            // key must run from 0 to ChannelCount - 1; any other key throws
            // IndexOutOfRangeException.
            return m_data[key];
        }

        protected void SetData(int key, double value)
        {
            m_data[key] = value;
        }

        public abstract void Refresh();

        public IEnumerator GetEnumerator()
        {
            // Yields the values boxed, in key order.
            return m_data.GetEnumerator();
        }
    }
}
