/*
 * Holds one read-only snapshot of a link: connection state, signal and noise levels, battery level
 * and percent, three channel IDs, a last-heard value and an antenna, stamped with a time. One
 * internal constructor stamps the time from the local clock when it runs, and the other takes the
 * time from the caller. No field changes after construction. ToString writes the values as one
 * comma-separated line in invariant culture.
 */
using System;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    public class ConnectionData
    {
        #region Private Properties
        private const String m_myClassName = "ConnectionData";
        private CONNECTION_STATE m_ConnectionStatus;
        private Byte m_SignalLevel;
        private Byte m_NoiseLevel;
        private Double m_BatteryLevel;
        private Byte m_BatteryPercent;
        private ChannelID m_CurrentChannelID;
        private ChannelID m_AlternateChannelID;
        private ChannelID m_BestDiscoveryChannelID;
        private UInt16 m_LastTimeHeardFrom;
        private Byte m_Antenna;
        private DateTime m_SnapShotTime;
        private static String ClassName
        {
            get { return ConnectionData.m_myClassName; }
        }

        #endregion

        #region Constructors
        private ConnectionData() { }

        /// <summary>
        /// SnapShotTime comes from DateTime.Now, in local time, at the moment this constructor
        /// runs.
        /// </summary>
        internal ConnectionData(
			CONNECTION_STATE ConnectionStatus,
			Byte SignalLevel,
			Byte NoiseLevel,
            Double BatteryLevel,
            Byte BatteryPercent, 
            ChannelID CurrentChannelID,
            ChannelID AlternateChannel_ID, 
            ChannelID BestDiscoveryChannelID,
            UInt16 LastTimeHeardFrom, 
            Byte Antenna)
        {
            m_ConnectionStatus = ConnectionStatus;
            m_SignalLevel = SignalLevel;
            m_NoiseLevel = NoiseLevel;
            m_BatteryLevel = BatteryLevel;
            m_BatteryPercent = BatteryPercent;
            // The ChannelID references are kept as given; ChannelID offers only getters, so
            // callers cannot alter them through this object.
            m_CurrentChannelID = CurrentChannelID;
            m_AlternateChannelID = AlternateChannel_ID;
            m_BestDiscoveryChannelID = BestDiscoveryChannelID;
            m_LastTimeHeardFrom = LastTimeHeardFrom;
            m_Antenna = Antenna;
            m_SnapShotTime = DateTime.Now;
        }

        /// <summary>
        /// Same fields as the constructor above, but the caller supplies the snapshot time, so no
        /// clock is read.
        /// </summary>
        internal ConnectionData(
            CONNECTION_STATE ConnectionStatus,
            Byte SignalLevel,
            Byte NoiseLevel,
            Double BatteryLevel,
            Byte BatteryPercent, 
            ChannelID CurrentChannelID,
            ChannelID AlternateChannel_ID, 
            ChannelID BestDiscoveryChannelID,
            UInt16 LastTimeHeardFrom,
            Byte Antenna, 
            DateTime SnapShotTime)
        {
            m_ConnectionStatus = ConnectionStatus;
            m_SignalLevel = SignalLevel;
            m_NoiseLevel = NoiseLevel;
            m_BatteryLevel = BatteryLevel;
            m_BatteryPercent = BatteryPercent;
            m_CurrentChannelID = CurrentChannelID;
            m_AlternateChannelID = AlternateChannel_ID;
            m_BestDiscoveryChannelID = BestDiscoveryChannelID;
            m_LastTimeHeardFrom = LastTimeHeardFrom;
            m_Antenna = Antenna;
            m_SnapShotTime = SnapShotTime;
        }
        #endregion

        #region Public Properities

        public CONNECTION_STATE ConnectionStatus { get { return m_ConnectionStatus; } }
        public Byte SignalLevel { get { return m_SignalLevel; } }
        public Byte NoiseLevel { get { return m_NoiseLevel; } }
        public Double BatteryLevel { get { return m_BatteryLevel; } }
        public Byte BatteryPercent { get { return m_BatteryPercent; } }
        public ChannelID CurrentChannelID { get { return m_CurrentChannelID; } }
        public ChannelID AlternateChannelID { get { return m_AlternateChannelID; } }
        public ChannelID BestDiscoveryChannelID { get { return m_BestDiscoveryChannelID; } }
        public UInt16 LastTimeHeardFrom { get { return m_LastTimeHeardFrom; } }
        public Byte Antenna { get { return m_Antenna; } }
        public DateTime SnapShotTime { get { return m_SnapShotTime; } }
        #endregion

        #region Public Methods
        /// <summary>
        /// Field order is state, signal, noise, battery level, battery percent, then the current,
        /// alternate and best discovery channel numbers, last heard and antenna; SnapShotTime is
        /// not written. Each channel ID prints only its 11-bit ChannelNumber, so IDs that differ in
        /// side band or SAW ID print the same. A null channel ID throws a NullReferenceException
        /// here. Invariant culture keeps a battery level of 3.7 as "3.7" rather than "3,7", so the
        /// comma separators stay unambiguous.
        /// </summary>
        public override String ToString()
        {
            return String.Format(CultureInfo.InvariantCulture,
                "{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",
                m_ConnectionStatus.ToString(),
                this.m_SignalLevel.ToString(CultureInfo.InvariantCulture),
                this.m_NoiseLevel.ToString(CultureInfo.InvariantCulture),
                this.m_BatteryLevel.ToString(CultureInfo.InvariantCulture),
                this.m_BatteryPercent.ToString(CultureInfo.InvariantCulture),
                this.m_CurrentChannelID.ChannelNumber.ToString(CultureInfo.InvariantCulture),
                this.m_AlternateChannelID.ChannelNumber.ToString(CultureInfo.InvariantCulture),
                this.m_BestDiscoveryChannelID.ChannelNumber.ToString(CultureInfo.InvariantCulture),
                this.m_LastTimeHeardFrom.ToString(CultureInfo.InvariantCulture),
                this.m_Antenna.ToString(CultureInfo.InvariantCulture));
        }
        #endregion
    }
}
