/*
 * Holds one reading of three 32-bit transmit counters together with the moment it was taken, as a
 * read-only object built by SDK code such as the transmit-stats command.
 */
using Zenrovio.Sharc2SDK.Interop;
using System;

namespace Zenrovio.Sharc2SDK
{
    public class TransmitStats
    {
        private const string m_myClassName = "TransmitStats";
        private static String ClassName { get { return m_myClassName; } }

        private uint m_Actual;
        private uint m_PacketsRetried;
        private uint m_Failed;
        private DateTime m_SnapShotTime;

        private TransmitStats()
        {
        }

        internal TransmitStats(uint actual, uint packetsRetried, uint failed)
        {
            m_Actual = actual;
            m_PacketsRetried = packetsRetried;
            m_Failed = failed;
            // The snapshot is stamped with DateTime.Now in local time, so it marks when this
            // object was built, after the counters were parsed.
            m_SnapShotTime = DateTime.Now;
        }

        internal TransmitStats(uint actual, uint packetsRetried, uint failed, DateTime dateTime)
        {
            m_Actual = actual;
            m_PacketsRetried = packetsRetried;
            m_Failed = failed;
            // Takes the snapshot time from the caller instead of the clock and stores it as given.
            m_SnapShotTime = dateTime;
        }

        /// <summary>
        /// Gets the actual counter value of TransmitStats.
        /// </summary>
        public uint Actual
        {
            get { return m_Actual; }
        }

        /// <summary>
        /// Gets the packetsRetried counter value of TransmitStats.
        /// </summary>
        public uint PacketsRetried
        {
            get { return m_PacketsRetried; }
        }
        
        /// <summary>
        /// Gets the failed counter value of TransmitStats.
        /// </summary>
        public uint Failed
        {
            get { return m_Failed; }
        }

        /// <summary>
        /// Local time from the three-argument constructor, or whatever value the caller supplied to
        /// the four-argument one.
        /// </summary>
        public DateTime SnapShotTime
        {
            get { return m_SnapShotTime; }
        }
    }
}
