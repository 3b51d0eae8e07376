/*
 * Packs and unpacks a 16-bit channel ID: bit 15 is the side band (set for Lower, clear for Upper),
 * bits 14-11 the SAW ID and bits 10-0 the channel number. Each constructor fills both the separate
 * parts and the packed value, starting from either the packed value or from the parts. Equality
 * and hashing use only the packed value, so instances with the same bits act as one dictionary
 * key, as NoiseLevelResults relies on.
 */
using System;

namespace Zenrovio.Sharc2SDK
{
    public class ChannelID
    {
        #region Constants
        private static ushort SIDEBANDBITMASK = 0x8000;
        private static ushort SAW_ID_BITMASK = 0x7800;
        private static ushort CHANNEL_NUMBER_BIT_MASK = 0x07FF;
        #endregion

        #region Private Properties
        private SIDE_BAND m_SideBand;
        private byte m_SAW_ID;
        private ushort m_ChannelNumber;
        private ushort m_ChannelID;
        #endregion

        #region Constructors
        /// <summary>
        /// ChannelNumber is read as if it were already packed: its SAW ID and number come from its
        /// bits, and the packed value keeps bits 14-0 and only forces bit 15. For example, 0x0805
        /// with Lower gives SAW ID 1, number 5 and packed value 0x8805.
        /// </summary>
        public ChannelID(SIDE_BAND SideBand, ushort ChannelNumber)
        {
            m_SideBand = SideBand;
            m_SAW_ID = GetSAW_ID(ChannelNumber);
            m_ChannelNumber = GetChannelNumberFromChannelID(ChannelNumber);
            m_ChannelID = GetChannelIDFromChannelNumberAndSideBAnd(ChannelNumber, SideBand);
        }

        public ChannelID(ushort ChannelID)
        {
            m_ChannelID = ChannelID;
            m_ChannelNumber = GetChannelNumberFromChannelID(ChannelID);
            m_SAW_ID = GetSAW_ID(ChannelID);
            m_SideBand = GetSideBAndFromChannelID(ChannelID);
        }

        /// <summary>
        /// The stored SAW ID and channel number are cut to 4 and 11 bits. For example, Upper, SAW
        /// ID 3 and number 0x10 give packed value 0x1810.
        /// </summary>
        public ChannelID(SIDE_BAND SideBand, byte SAW_ID, ushort ChannelNumber)
        {
            m_SideBand = SideBand;
            m_SAW_ID = (byte)(SAW_ID & 0x0F);
            m_ChannelNumber = (ushort)(ChannelNumber & CHANNEL_NUMBER_BIT_MASK);
            m_ChannelID = GetChannelIDFromChannelNumberAndSAWIdAndSideBand(ChannelNumber, SAW_ID, SideBand);
        }
        #endregion

        #region Public Properties
        public SIDE_BAND SideBand { get { return m_SideBand; } }
        public byte SAW_ID { get { return m_SAW_ID; } }
        public ushort ChannelNumber { get { return m_ChannelNumber; } }
        public ushort ChannelIDValue { get { return m_ChannelID; } }

        /// <summary>
        /// Size in bytes of a channel ID in a message: the packed 16-bit value.
        /// </summary>
        public static int GetSizeOf { get { return sizeof(ushort); } }
        #endregion

        #region Public Methods
        /// <summary>
        /// The ushort widens to an int from 0 to 65535, so IDs that are equal under Equals always
        /// hash the same.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return ChannelIDValue;
        }

        /// <summary>
        /// Null or any object that is not a ChannelID gives false; side band and SAW ID are
        /// compared through the packed bits.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            Boolean retVal = false;
            ChannelID other = obj as ChannelID;
            if (other != null && ChannelIDValue == other.ChannelIDValue)
            {
                retVal = true;
            }
            return retVal;
        }
        #endregion

        #region Private Methods
        private ushort GetChannelIDFromChannelNumberAndSideBAnd(ushort ChannelNumber, SIDE_BAND SideBand)
        {
            ushort ChannelID;
            if (SideBand == SIDE_BAND.Lower)
            {
                ChannelID = (ushort)(ChannelNumber | SIDEBANDBITMASK);
            }
            else
            {
                ChannelID = (ushort)(ChannelNumber & ~SIDEBANDBITMASK);
            }
            return ChannelID;
        }

        private ushort GetChannelIDFromChannelNumberAndSAWIdAndSideBand(ushort ChannelNumber, byte SAW_Id, SIDE_BAND SideBand)
        {
            ushort ChannelID = 0;

            // The SAW ID moves to bits 14-11, so 3 becomes 0x1800 before the side band bit is set
            // or cleared.
            ChannelID = (ushort)(ChannelNumber | (SAW_Id << 11));
            if (SideBand == SIDE_BAND.Lower)
            {
                ChannelID |= SIDEBANDBITMASK;
            }
            else
            {
                ChannelID &= (ushort)~SIDEBANDBITMASK;
            }
            return ChannelID;
        }

        private ushort GetChannelNumberFromChannelID(ushort ChannelID)
        {
            return (ushort)(ChannelID & CHANNEL_NUMBER_BIT_MASK);
        }

        private byte GetSAW_ID(ushort ChannelID)
        {
            // For example, 0x8805 masked with 0x7800 gives 0x0800, and shifting right by 11 gives
            // 1.
            return (byte)((ChannelID & SAW_ID_BITMASK) >> 11);
        }

        private SIDE_BAND GetSideBAndFromChannelID(ushort ChannelID)
        {
            SIDE_BAND SideBand;
            if (((ChannelID & SIDEBANDBITMASK) >> 15) == 0)
            {
                SideBand = SIDE_BAND.Upper;
            }
            else
            {
                SideBand = SIDE_BAND.Lower;
            }
            return SideBand;
        }
        #endregion
    }
}
