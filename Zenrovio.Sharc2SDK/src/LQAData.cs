using System;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Class to hold the Link Quality Assessment test results made using the Link Quality Assessment Test class
    /// </summary>
    public class LQAData
    {
        #region Private fields

        /// <summary>
        /// Name of this class, used when logging 
        /// </summary>
        private const string m_myClassName = "LQAData";

        /// <summary>
        /// Index of the Trim and Tune results set
        /// </summary>
        private UInt16 m_DataSetIndex = 0;

        /// <summary>
        /// Result code for the Trim and Tune procedure
        /// </summary>
        private byte m_TrimTuneResultCode = 0;

        /// <summary>
        /// Channel score from the Trim and Tune procedure
        /// </summary>
        private byte m_ChannelScore = 0;

        /// <summary>
        /// Channel rank from the Trim and Tune procedure
        /// </summary>
        private byte m_ChannelRank = 0;

        /// <summary>
        /// Minimamum RSSI Average
        /// </summary>
        private byte m_Minimum_RSSI_Average = 0;

        /// <summary>
        /// Average RSSI Average
        /// </summary>
        private byte m_Average_RSSI_Average = 0;

        /// <summary>
        /// Maximum RSSI Average
        /// </summary>
        private byte m_Maximum_RSSI_Average = 0;

        /// <summary>
        /// Minimum RSSI Peak
        /// </summary>
        private byte m_Minimum_RSSI_Peak = 0;

        /// <summary>
        /// Average RSSI Peak
        /// </summary>
        private byte m_Average_RSSI_Peak = 0;

        /// <summary>
        /// Maximum RSSI Peak
        /// </summary>
        private byte m_Maximum_RSSI_Peak = 0;

        /// <summary>
        /// Events save time
        /// </summary>
        private DateTime m_SnapShotTime;

        #endregion // Private Fields

        #region private Properties

        /// <summary>
        /// Name of this class
        /// </summary>
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        #endregion // Private Properties

        /// <summary>
        /// Default constructor
        /// </summary>
        private LQAData()
        {
            // Do nothing - never used
        } // Default constructor

        /// <summary>
        /// Constructor - creates an instance of this class containing the specified Link Quality Assessment results
        /// </summary>
        /// <param name="DataSetIndex">Index of the Trim and Tune results set</param>
        /// <param name="TrimTuneResultCode">Result code for the Trim and Tune procedure</param>
        /// <param name="ChannelScore">Channel score from the Trim and Tune procedure</param>
        /// <param name="ChannelRank">Channel rank from the Trim and Tune procedure</param>
        /// <param name="Minimum_RSSI_Average">Minimamum RSSI Average</param>
        /// <param name="Average_RSSI_Average">Average RSSI Average</param>
        /// <param name="Maximum_RSSI_Average">Maximum RSSI Average</param>
        /// <param name="Minimum_RSSI_Peak">Minimum RSSI Peak</param>
        /// <param name="Average_RSSI_Peak">Average RSSI Peak</param>
        /// <param name="Maximum_RSSI_Peak">Maximum RSSI Peak</param>
        internal LQAData(UInt16 DataSetIndex,
            byte TrimTuneResultCode,
            byte ChannelScore, byte ChannelRank,
            byte Minimum_RSSI_Average, byte Average_RSSI_Average, byte Maximum_RSSI_Average,
            byte Minimum_RSSI_Peak, byte Average_RSSI_Peak, byte Maximum_RSSI_Peak)
        {
            // Every field is copied as given, with no range checks; the set index and all six RSSI
            // bytes keep whatever the caller passed, including zero.
            m_DataSetIndex = DataSetIndex;
            m_TrimTuneResultCode = TrimTuneResultCode;
            m_ChannelScore = ChannelScore;
            m_ChannelRank = ChannelRank;
            m_Minimum_RSSI_Average = Minimum_RSSI_Average;
            m_Average_RSSI_Average = Average_RSSI_Average;
            m_Maximum_RSSI_Average = Maximum_RSSI_Average;
            m_Minimum_RSSI_Peak = Minimum_RSSI_Peak;
            m_Average_RSSI_Peak = Average_RSSI_Peak;
            m_Maximum_RSSI_Peak = Maximum_RSSI_Peak;
            // This overload stamps the host's local clock at construction, so the snapshot time
            // marks when the object was built, not when the device took the measurement.
            m_SnapShotTime = System.DateTime.Now;
        } // Constructor

        /// <summary>
        /// Constructor - creates an instance of this class containing the specified Link Quality Assessment results
        /// </summary>
        /// <param name="DataSetIndex">Index of the Trim and Tune results set</param>
        /// <param name="TrimTuneResultCode">Result code for the Trim and Tune procedure</param>
        /// <param name="ChannelScore">Channel score from the Trim and Tune procedure</param>
        /// <param name="ChannelRank">Channel rank from the Trim and Tune procedure</param>
        /// <param name="Minimum_RSSI_Average">Minimamum RSSI Average</param>
        /// <param name="Average_RSSI_Average">Average RSSI Average</param>
        /// <param name="Maximum_RSSI_Average">Maximum RSSI Average</param>
        /// <param name="Minimum_RSSI_Peak">Minimum RSSI Peak</param>
        /// <param name="Average_RSSI_Peak">Average RSSI Peak</param>
        /// <param name="Maximum_RSSI_Peak">Maximum RSSI Peak</param>
        /// <param name="dateTime">the snapshot's date and time from the Sharc2</param>
        internal LQAData(UInt16 DataSetIndex,
            byte TrimTuneResultCode,
            byte ChannelScore, byte ChannelRank,
            byte Minimum_RSSI_Average, byte Average_RSSI_Average, byte Maximum_RSSI_Average,
            byte Minimum_RSSI_Peak, byte Average_RSSI_Peak, byte Maximum_RSSI_Peak,
            DateTime dateTime)
        {
            // The field assignments match the other constructor; only the snapshot time differs,
            // so any field added here must also be added there.
            m_DataSetIndex = DataSetIndex;
            m_TrimTuneResultCode = TrimTuneResultCode;
            m_ChannelScore = ChannelScore;
            m_ChannelRank = ChannelRank;
            m_Minimum_RSSI_Average = Minimum_RSSI_Average;
            m_Average_RSSI_Average = Average_RSSI_Average;
            m_Maximum_RSSI_Average = Maximum_RSSI_Average;
            m_Minimum_RSSI_Peak = Minimum_RSSI_Peak;
            m_Average_RSSI_Peak = Average_RSSI_Peak;
            m_Maximum_RSSI_Peak = Maximum_RSSI_Peak;
            // The caller supplies the time, so it reflects the device's clock and is kept exactly
            // as passed, with no conversion to local time.
            m_SnapShotTime = dateTime;
        } // Constructor

        #region Public Properties

        /// <summary>
        /// Index of the Trim and Tune results set
        /// </summary>
        public UInt16 DataSetIndex
        {
            get
            {
                return m_DataSetIndex;
            }
        }

        /// <summary>
        /// Result code for the Trim and Tune procedure
        /// </summary>
        public byte TrimTuneResultCode
        {
            get
            {
                return m_TrimTuneResultCode;
            }
        }

        /// <summary>
        /// Channel score from the Trim and Tune procedure
        /// </summary>
        public byte ChannelScore
        {
            get
            {
                return m_ChannelScore;
            }
        }

        /// <summary>
        /// Channel rank from the Trim and Tune procedure
        /// </summary>
        public byte ChannelRank
        {
            get
            {
                return m_ChannelRank;
            }
        }

        /// <summary>
        /// Minimamum RSSI Average
        /// </summary>
        public byte Minimum_RSSI_Average
        {
            get
            {
                return m_Minimum_RSSI_Average;
            }
        }

        /// <summary>
        /// Average RSSI Average
        /// </summary>
        public byte Average_RSSI_Average
        {
            get
            {
                return m_Average_RSSI_Average;
            }
        }

        /// <summary>
        /// Maximum RSSI Average
        /// </summary>
        public byte Maximum_RSSI_Average
        {
            get
            {
                return m_Maximum_RSSI_Average;
            }
        }

        /// <summary>
        /// Minimum RSSI Peak
        /// </summary>
        public byte Minimum_RSSI_Peak
        {
            get
            {
                return m_Minimum_RSSI_Peak;
            }
        }

        /// <summary>
        /// Average RSSI Peak
        /// </summary>
        public byte Average_RSSI_Peak
        {
            get
            {
                return m_Average_RSSI_Peak;
            }
        }

        /// <summary>
        /// Maximum RSSI Peak
        /// </summary>
        public byte Maximum_RSSI_Peak
        {
            get
            {
                return m_Maximum_RSSI_Peak;
            }
        }

        /// <summary>
        /// Events save time
        /// </summary>
        public DateTime SnapShotTime
        {
            get
            {
                return m_SnapShotTime;
            }
        }

        #endregion // Public Properties

    } // Class LQAData
} // namespace
