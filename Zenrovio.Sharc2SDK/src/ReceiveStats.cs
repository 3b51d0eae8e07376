using System;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Receive stats (or a slice of receive stats) collected from a SHARC Programmer.
    /// </summary>
    public class ReceiveStats
    {
        #region Private fields

        /// <summary>
        /// Name of this class, used when logging 
        /// </summary>
        private const string m_myClassName = "ReceiveStats";

        /// <summary>
        /// Number of packets received with no error
        /// </summary>
        private UInt32 m_Received;

        /// <summary>
        /// Number of packets received with error
        /// </summary>
        private UInt32 m_ReceiveErrors;

        /// <summary>
        /// Number of valid packets received that are not sent to the correct target device address
        /// </summary>
        private UInt32 m_IncorrectAddress;

        /// <summary>
        /// Number of valid packets received, with the correct target device address with
        /// an invalid sequence number (denotes missed packet)
        /// </summary>
        private UInt32 m_IncorrectSeqNum;

        /// <summary>
        /// Number of FEC 8 bit data blocks that required error correction
        /// </summary>
        private UInt32 m_FECBlocksAttempted;

        /// <summary>
        /// Number of FEC 8 bit data blocks corrected by FEC
        /// </summary>
        private UInt32 m_FECBlocksCorrected;

        /// <summary>
        /// Number of FEC 8 bit data blocks that were uncorrectable
        /// </summary>
        private UInt32 m_FECBlocksUncorrectable;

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
        private ReceiveStats()
        {
            // Do nothing - never used
        } // Default constructor

        /// <summary>
        /// Constructor - creates an instance of this class containing the specified receive stat values
        /// </summary>
        /// <param name="received">Number of packets received with no error</param>
        /// <param name="receiveErrors">Number of packets received with error</param>
        /// <param name="incorrectAddress">Number of valid packets received that are not sent to the correct target device address</param>
        /// <param name="incorrectSeqNum">Number of valid packets received, with the correct target device address with
        /// an invalid sequence number (denotes missed packet)</param>
        /// <param name="fECBlocksAttempted">Number of FEC 8 bit data blocks that required error correction</param>
        /// <param name="fECBlocksCorrected">Number of FEC 8 bit data blocks corrected by FEC</param>
        /// <param name="fECBlocksUncorrectable">Number of FEC 8 bit data blocks that were uncorrectable</param>
        internal ReceiveStats(UInt32 received, UInt32 receiveErrors,
            UInt32 incorrectAddress, UInt32 incorrectSeqNum, UInt32 fECBlocksAttempted,
            UInt32 fECBlocksCorrected, UInt32 fECBlocksUncorrectable)
        {
            // The counters are stored as given, with no check that they agree with one another
            // (for example, corrected plus uncorrectable against attempted).
            m_Received = received;
            m_ReceiveErrors = receiveErrors;
            m_IncorrectAddress = incorrectAddress;
            m_IncorrectSeqNum = incorrectSeqNum;
            m_FECBlocksAttempted = fECBlocksAttempted;
            m_FECBlocksCorrected = fECBlocksCorrected;
            m_FECBlocksUncorrectable = fECBlocksUncorrectable;
            // Stamped with the host's local time when the object is built, not the device's
            // snapshot time.
            m_SnapShotTime = System.DateTime.Now;
        } // Constructor

        /// <summary>
        /// Constructor - creates an instance of this class containing the specified receive stat values
        /// </summary>
        /// <param name="received">Number of packets received with no error</param>
        /// <param name="receiveErrors">Number of packets received with error</param>
        /// <param name="incorrectAddress">Number of valid packets received that are not sent to the correct target device address</param>
        /// <param name="incorrectSeqNum">Number of valid packets received, with the correct target device address with
        /// an invalid sequence number (denotes missed packet)</param>
        /// <param name="fECBlocksAttempted">Number of FEC 8 bit data blocks that required error correction</param>
        /// <param name="fECBlocksCorrected">Number of FEC 8 bit data blocks corrected by FEC</param>
        /// <param name="fECBlocksUncorrectable">Number of FEC 8 bit data blocks that were uncorrectable</param>
        /// <param name="dateTime">Date and time the device took the snapshot</param>
        internal ReceiveStats(UInt32 received, UInt32 receiveErrors,
            UInt32 incorrectAddress, UInt32 incorrectSeqNum, UInt32 fECBlocksAttempted,
            UInt32 fECBlocksCorrected, UInt32 fECBlocksUncorrectable,
            DateTime dateTime)
        {
            m_Received = received;
            m_ReceiveErrors = receiveErrors;
            m_IncorrectAddress = incorrectAddress;
            m_IncorrectSeqNum = incorrectSeqNum;
            m_FECBlocksAttempted = fECBlocksAttempted;
            m_FECBlocksCorrected = fECBlocksCorrected;
            m_FECBlocksUncorrectable = fECBlocksUncorrectable;
            // Uses the device-supplied time exactly as passed.
            m_SnapShotTime = dateTime;
        } // Constructor

        #region Public Properties

        /// <summary>
        /// Number of packets received with no error
        /// </summary>
        public UInt32 Received
        {
            get
            {
                return m_Received;
            }
        }

        /// <summary>
        /// Number of packets received with error
        /// </summary>
        public UInt32 ReceiveErrors
        {
            get
            {
                return m_ReceiveErrors;
            }
        }

        /// <summary>
        /// Number of valid packets received that are not sent to the correct target device address
        /// </summary>
        public UInt32 IncorrectAddress
        {
            get
            {
                return m_IncorrectAddress;
            }
        }

        /// <summary>
        /// Number of valid packets received, with the correct target device address with
        /// an invalid sequence number (denotes missed packet)
        /// </summary>
        public UInt32 IncorrectSeqNum
        {
            get
            {
                return m_IncorrectSeqNum;
            }
        }

        /// <summary>
        /// Number of FEC 8 bit data blocks that required error correction
        /// </summary>
        public UInt32 FECBlocksAttempted
        {
            get
            {
                return m_FECBlocksAttempted;
            }
        }

        /// <summary>
        /// Number of FEC 8 bit data blocks corrected by FEC
        /// </summary>
        public UInt32 FECBlocksCorrected
        {
            get
            {
                return m_FECBlocksCorrected;
            }
        }

        /// <summary>
        /// Number of FEC 8 bit data blocks that were uncorrectable
        /// </summary>
        public UInt32 FECBlocksUncorrectable
        {
            get
            {
                return m_FECBlocksUncorrectable;
            }
        }

        /// <summary>
        /// Date and time the device took the snapshot
        /// </summary>
        public DateTime SnapShotTime
        {
            get
            {
                return m_SnapShotTime;
            }
        }

        #endregion // Public Properties

    } // Class ReceiveStats
} // Namespace
