namespace Zenrovio.Sharc2SDK
{
    using System;
    using System.Linq;

    /// <summary>
    /// Wraps the header info about a SURF device.
    /// </summary>
    public class HAConnectionStats
    {
        #region Properties

        private ushort m_Vertical_Antenna_Packet_Count;
        private ushort m_Horizontal_Antenna_Packet_Count;
        private ushort m_Antenna_Switch_Count;
        private ushort m_Active_Channel_Timeout;
        private ushort m_Alternate_Channel_Timeout;
        private ushort m_Discovery_Channel_Timeout;
        /// <summary>
        /// Set to local time when the object is constructed, not when the device sampled the
        /// counters.
        /// </summary>
        private DateTime m_SnapShotTime;
        #endregion

        #region Constructors

        /// <summary>
        /// Fields are kept exactly as passed in; any wraparound of the 16-bit counters comes from
        /// the source.
        /// </summary>
        internal HAConnectionStats(ushort Vertical_Antenna_Packet_Count
                                , ushort Horizontal_Antenna_Packet_Count
                                , ushort Antenna_Switch_Count
                                , ushort Active_Channel_Timeout
                                , ushort Alternate_Channel_Timeout
                                , ushort Discovery_Channel_Timeout)
        {
            this.m_Vertical_Antenna_Packet_Count = Vertical_Antenna_Packet_Count;
            this.m_Horizontal_Antenna_Packet_Count = Horizontal_Antenna_Packet_Count;
            this.m_Antenna_Switch_Count = Antenna_Switch_Count;
            this.m_Active_Channel_Timeout = Active_Channel_Timeout;
            this.m_Alternate_Channel_Timeout = Alternate_Channel_Timeout;
            this.m_Discovery_Channel_Timeout = Discovery_Channel_Timeout;
            // Uses local time, not UTC, so snapshots from different time zones or around clock
            // changes do not line up.
            this.m_SnapShotTime = System.DateTime.Now;
        }
        // this is a work around to make this Connection Stats field Nullable with the DAL SP
        internal HAConnectionStats()
        {
            // This constructor gives an all-zero snapshot, which cannot be told apart from a real
            // snapshot whose counters are all zero.
            this.m_Vertical_Antenna_Packet_Count = 0;
            this.m_Horizontal_Antenna_Packet_Count = 0;
            this.m_Antenna_Switch_Count = 0;
            this.m_Active_Channel_Timeout = 0;
            this.m_Alternate_Channel_Timeout = 0;
            this.m_Discovery_Channel_Timeout = 0;
            this.m_SnapShotTime = System.DateTime.Now;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// The Connection Status Snapshot Date and time information as a </see>System.DateTime</see> object 
        /// </summary>
        public DateTime ConnStatsSnapShotDateAndTime { get { return m_SnapShotTime; } }

        /// <summary>
        /// Number of packets received by the USB Wireless Programmer from SURF when using the vertical antenna.
        /// </summary>
        public ushort Vertical_Antenna_Packet_Count { get { return m_Vertical_Antenna_Packet_Count; } }

        /// <summary>
        /// Number of packets received by the USB Wireless Programmer from SURF when using the horizontal antenna.
        /// </summary>
        public ushort Horizontal_Antenna_Packet_Count { get { return m_Horizontal_Antenna_Packet_Count; } }

        /// <summary>
        /// The number of times SURF has switched antennas in current connection.
        /// </summary>
        public ushort Antenna_Switch_Count { get { return m_Antenna_Switch_Count; } }

        /// <summary>
        /// Number of times the USB Wireless Programmer has missed receiving a packet from the SURF.
        /// </summary>
        public ushort Active_Channel_Timeout { get { return m_Active_Channel_Timeout; } }

        /// <summary>
        /// Number of times SURF and the USB Wireless Programmer has traversed the backup channel list.
        /// </summary>
        public ushort Alternate_Channel_Timeout { get { return m_Alternate_Channel_Timeout; } }

        /// <summary>
        /// Number of times SURF and the USB Wireless Programmer has traversed the discovery channel list.2
        /// </summary>
        /// <remarks>The discovery channel list is invoked after three attempts to reconnect the alternate channel list.
        /// SURF will attempt the discovery channel list if all alternate channels are not available.</remarks>
        public ushort Discovery_Channel_Timeout { get { return m_Discovery_Channel_Timeout; } }

        #endregion
    }
}
