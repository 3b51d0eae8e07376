using System;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Remote control info collected from a SHARC Programmer.
    /// </summary>
    public class RemoteControlData
    {
        /// <summary>
        /// Whether any received remote control packets have contained a well known address
        /// </summary>
        private bool m_IsWellKnownAddress;

        /// <summary>
        /// Number of unique remote control destination addresses received
        /// </summary>
        private byte m_UniqueDestAddressCount;

        /// <summary>
        /// First destination address
        /// </summary>
        private UInt32 m_FirstAddressReceived;

        /// <summary>
        /// Constructor - creates an instance of this class containing the specified remote control data
        /// </summary>
        /// <param name="IsWellKnownAddress">Whether any received remote control packets have contained a well known address</param>
        /// <param name="UniqueDestAddressCount">Number of unique remote control destination addresses received</param>
        /// <param name="FirstAddressReceived">First destination address</param>
        internal RemoteControlData(bool IsWellKnownAddress, byte UniqueDestAddressCount, UInt32 FirstAddressReceived)
        {
            // The values are stored as given. The class has no setters, so an instance cannot
            // change after construction.
            m_IsWellKnownAddress = IsWellKnownAddress;
            m_UniqueDestAddressCount = UniqueDestAddressCount;
            // Only the first destination address is kept; any others counted in
            // UniqueDestAddressCount are not stored.
            m_FirstAddressReceived = FirstAddressReceived;
        } // Constructor

        #region Public Properties

        /// <summary>
        /// Whether any received remote control packets have contained a well known address
        /// </summary>
        public bool IsWellKnownAddress
        {
            get
            {
                return m_IsWellKnownAddress;
            }
        }

        /// <summary>
        /// Number of unique remote control destination addresses received
        /// </summary>
        public byte UniqueDestAddressCount
        {
            get
            {
                return m_UniqueDestAddressCount;
            }
        }

        /// <summary>
        /// First destination address
        /// </summary>
        public UInt32 FirstAddressReceived
        {
            get
            {
                return m_FirstAddressReceived;
            }
        }

        #endregion // Public Properties
    } // RemoteControlData
} // Namespace
