/*
 * Carries four packet and error counters as a read-only result; the internal constructor sets them
 * once and the properties only return them, so fresh counts need a new instance.
 */
namespace Zenrovio.Sharc2SDK
{
    public class BERStats
    {
        private uint m_TotalPackets;
        private uint m_TotalBitErrors;
        private uint m_TotalPakcetErrors;
        private uint m_TotalPakcetsLost;

        public uint TotalPackets { get { return m_TotalPackets; } }
        public uint TotalBitErrors { get { return m_TotalBitErrors; } }
        public uint TotalPacketErrors { get { return m_TotalPakcetErrors; } }
        public uint TotalPacketsLost { get { return m_TotalPakcetsLost; } }

        /// <summary>
        /// Argument order is packets, bit errors, packet errors, packets lost; all four are uint,
        /// so swapped arguments still compile.
        /// </summary>
        internal BERStats(uint TotalPackets, uint TotalBitErrors, uint TotalPacketErrors, uint TotalPacketsLost)
        {
            m_TotalPackets = TotalPackets;
            m_TotalBitErrors = TotalBitErrors;
            m_TotalPakcetErrors = TotalPacketErrors;
            m_TotalPakcetsLost = TotalPacketsLost;
        }
    }
}
