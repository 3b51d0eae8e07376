using System;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Represents a received packet
    /// </summary>
    public class ReceivedPacket
    {
        /// <summary>
        /// Sequence number included with the received Starcom packet
        /// </summary>
        private UInt32 m_SequenceNumber;

        /// <summary>
        /// Received RSSI measurement included with the received Starcom packet
        /// </summary>
        private byte m_ReceivedRSSIMeasurement;

        /// <summary>
        /// Packet Data included with the received Starcom packet
        /// </summary>
        private byte[] m_PacketData;

        /// <summary>
        /// Constructor - creates an instance of this class containing the specified sequence number, received RSSI measurement, and packet data 
        /// </summary>
        /// <param name="SequenceNumber">Sequence number included with the received Starcom packet</param>
        /// <param name="ReceivedRSSIMeasurement">Received RSSI measurement included with the received Starcom packet</param>
        /// <param name="PacketData">Packet Data included with the received Starcom packet</param>
        internal ReceivedPacket(UInt32 SequenceNumber, byte ReceivedRSSIMeasurement, byte[] PacketData)
        {
            m_SequenceNumber = SequenceNumber;
            m_ReceivedRSSIMeasurement = ReceivedRSSIMeasurement;
            // The array reference is stored as given, without a copy, and may be null.
            m_PacketData = PacketData;
        } // Constructor

        /// <summary>
        /// Constructor - creates an instance of this class with default values
        /// </summary>
        internal ReceivedPacket()
        {
            m_SequenceNumber = 0;
            m_ReceivedRSSIMeasurement = 0;
            // The default packet has no data, so PacketData returns null, not an empty array.
            m_PacketData = null;
        } // Default Constructor

        #region Public Properties

        /// <summary>
        /// Sequence number included with the received Starcom packet
        /// </summary>
        public UInt32 SequenceNumber
        {
            get
            {
                return m_SequenceNumber;
            }
        }

        /// <summary>
        /// Received RSSI measurement included with the received Starcom packet
        /// </summary>
        public byte ReceivedRSSIMeasurement
        {
            get
            {
                return m_ReceivedRSSIMeasurement;
            }
        }

        /// <summary>
        /// Packet Data included with the received Starcom packet
        /// </summary>
        public byte[] PacketData
        {
            get
            {
                // Returns the stored array itself; changes made through it affect this packet.
                return m_PacketData;
            }
        }

        #endregion // Public Properties
    } // ReceivedPacket
} // Namespace
