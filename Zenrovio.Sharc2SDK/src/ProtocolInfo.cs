using System.IO;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Represents Protocol Information
    /// </summary>
    public class ProtocolInfo
    {
        /// <summary>
        /// Name of this class, used when logging 
        /// </summary>
        private const string m_myClassName = "ProtocolInfo";

        /// <summary>
        /// ACK flag setting
        /// </summary>
        private bool m_ACKFlag;

        /// <summary>
        /// FEC flag setting
        /// </summary>
        private bool m_FECFlag;

        /// <summary>
        /// CRC setting
        /// </summary>
        private STARCOM_PAYLOAD_CRCs m_CRC;

        /// <summary>
        /// Protocol ID
        /// </summary>
        private STARCOM_PROTOCOL_IDS m_ProtocolID;

        /// <summary>
        /// Extended protocol specifier
        /// </summary>
        private byte m_ExtProtocolID;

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
        public ProtocolInfo()
        {
            // Default settings: ACK and FEC set, 32-bit CRC, hearing aid control protocol. These
            // build the field 0x80|0x40|(2<<3)|2 = 0xD2.
            m_ACKFlag = true;
            m_FECFlag = true;
            m_CRC = STARCOM_PAYLOAD_CRCs.Size_32_bit;
            m_ProtocolID = STARCOM_PROTOCOL_IDS.HEARING_AID_CONTROL;
            m_ExtProtocolID = 0;
        } // Default constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ACKFlag">ACK flag setting</param>
        /// <param name="FECFlag">FEC flag setting</param>
        /// <param name="CRC">CRC setting</param>
        /// <param name="ProtocolID">Protocol ID setting</param>
        public ProtocolInfo(bool ACKFlag, bool FECFlag, STARCOM_PAYLOAD_CRCs CRC, STARCOM_PROTOCOL_IDS ProtocolID)
        {
            m_ACKFlag = ACKFlag;
            m_FECFlag = FECFlag;
            m_CRC = CRC;
            m_ProtocolID = ProtocolID;
            // This overload leaves the extended protocol byte at zero.
            m_ExtProtocolID = 0;
        } // Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ACKFlag">ACK flag setting</param>
        /// <param name="FECFlag">FEC flag setting</param>
        /// <param name="CRC">CRC setting</param>
        /// <param name="ProtocolID">Protocol ID setting</param>
        /// <param name="ExtProtocolID">Extended Protocol ID setting</param>
        public ProtocolInfo(bool ACKFlag, bool FECFlag, STARCOM_PAYLOAD_CRCs CRC, STARCOM_PROTOCOL_IDS ProtocolID, byte ExtProtocolID)
        {
            m_ACKFlag = ACKFlag;
            m_FECFlag = FECFlag;
            m_CRC = CRC;
            m_ProtocolID = ProtocolID;
            m_ExtProtocolID = ExtProtocolID;
        } // Constructor

        /// <summary>
        /// Takes all the input bits from ACK flag, FEC flag, CRC and Protocol ID
        /// and assembles them into a single byte value that the SHARC Programmer
        /// will accept as input.
        /// </summary>
        /// <returns>A single byte that represents the set of Protocol Information</returns>
        public byte BuildProtocolInformationField()
        {
            // The packing steps only OR bits in, starting from zero; a CRC or protocol ID with
            // stray high bits would spill into neighbouring fields. Layout: bit 7 ACK, bit 6 FEC,
            // bits 4-3 CRC code, bits 2-0 protocol ID code.
            byte protID = 0; // Initialize

            // ACK assignment
            protID = PackAckFlag(protID);
            // FEC assignment
            protID = PackFECFlag(protID);
            // CRC assignment
            protID = PackCRC(protID);

            // Protocol ID assignment
            protID = PackProtocolID(protID);

            // The extended protocol ID is never packed into this byte, even when the protocol ID
            // is EXTENDED.
            return protID;
        } // BuildProtocolInformationField

        #region Public Properties

        /// <summary>
        /// Gets and sets ACKFlag property
        /// </summary>
        public bool ACKFlag
        {
            get
            {
                return m_ACKFlag;
            }
            set
            {
                m_ACKFlag = value;
            }
        } // ACKFlag

        /// <summary>
        /// Gets and Sets FECFlag property
        /// </summary>
        public bool FECFlag
        {
            get
            {
                return m_FECFlag;
            }
            set
            {
                m_FECFlag = value;
            }
        } // FECFlag

        /// <summary>
        /// Gets and Sets CRC property
        /// </summary>
        public STARCOM_PAYLOAD_CRCs CRC
        {
            get
            {
                return m_CRC;
            }
            set
            {
                m_CRC = value;
            }
        } // CRC

        /// <summary>
        /// Gets and sets the ProtocolID property
        /// </summary>
        public STARCOM_PROTOCOL_IDS ProtocolID
        {
            get
            {
                return m_ProtocolID;
            }
            set
            {
                m_ProtocolID = value;
            }
        } // ProtocolID

        /// <summary>
        /// Gets and sets the ExtProtocolID property
        /// </summary>
        public byte ExtProtocolID
        {
            get
            {
                return m_ExtProtocolID;
            }
            set
            {
                m_ExtProtocolID = value;
            }
        } // ExtProtocolID

        #endregion // Public Properties

        /// <summary>
        /// Sets the appropriate ACK flag value to the protocol information field, protID,
        /// and returns the updated field.
        /// </summary>
        /// <param name="protID">Protocol Information field</param>
        private byte PackAckFlag(byte protID)
        {
            if (ACKFlag)
            {
                // Sets bit 7 (0x80), the most significant bit.
                protID |= 0x80; // Pack a 1 into the 7th bit
            }
            else
            {
                // Clears bit 7. Since the field starts at zero, this keeps it unset.
                protID &= 0x7F; // Don't set the 7th bit
            }

            return protID;
        } // PackAckFlag

        /// <summary>
        /// Sets the appropriate FEC flag value to the protocol information field, protID,
        /// and returns the updated field.
        /// </summary>
        /// <param name="protID">Protocol Information field</param>
        private byte PackFECFlag(byte protID)
        {
            if (FECFlag)
            {
                // Sets bit 6 (0x40).
                protID |= 0x40; // Pack a 1 into the 6th bit
            }
            else
            {
                // Clears bit 6 and leaves every other bit unchanged.
                protID &= 0xBF; // Don't set the 6th bit
            }

            return protID;
        } // PackFECFlag

        /// <summary>
        /// Sets the appropriate CRC value to the protocol information field, protID,
        /// and returns the updated field.
        /// </summary>
        /// <param name="protID">Protocol Information field</param>
        private byte PackCRC(byte protID)
        {
            byte convertedCRC = ConvertCRC(CRC); // Assumes the proper data type
            // The two-bit CRC code shifts into bits 4-3; a 16-bit CRC gives 1<<3 = 0x08.
            protID = (byte)(protID | (convertedCRC << 3));
            return protID;
        } // PackCRC

        /// <summary>
        /// Sets the appropriate Protocol ID value to the protocol information field, protID,
        /// and returns the updated field.
        /// </summary>
        /// <param name="protID">Protocol Information field</param>
        private byte PackProtocolID(byte protID)
        {
            byte convProtID = CovnertProtocolID(ProtocolID);
            // The protocol code uses the low three bits, so at most 7, and never overlaps the CRC
            // bits.
            protID |= convProtID;

            return protID;
        } // PackProtocolID

        /// <summary>
        /// Converts the CRC enumeration to a byte value that SHARC Programmer will understand
        /// </summary>
        /// <param name="CRC">CRC enumberated value</param>
        /// <returns>byte that SHARC Programmer understands</returns>
        private byte ConvertCRC(STARCOM_PAYLOAD_CRCs CRC)
        {
            // The initial 3 is never returned: every unmatched value throws in the default case.
            byte retVal = 3; // 11 is an invalid value
            switch (CRC)
            {
                case STARCOM_PAYLOAD_CRCs.None:
                    retVal = 0;
                    break;
                case STARCOM_PAYLOAD_CRCs.Size_16_bit:
                    retVal = 1;
                    break;
                case STARCOM_PAYLOAD_CRCs.Size_32_bit:
                    retVal = 2;
                    break;
                default:
                    // An enum value outside the three handled cases throws InvalidDataException
                    // instead of packing an undefined code.
                    throw new InvalidDataException("Invalid CRC value -> " + CRC.ToString());
            } // switch

            return retVal;
        } // ConvertCRC

        /// <summary>
        /// Converts the Protocol ID enumeration to a byte value that SHARC Programmer will understand
        /// </summary>
        /// <param name="ProtocolID">Protocol ID enumerated value</param>
        /// <returns>byte that SHARC Programmer understands</returns>
        private byte CovnertProtocolID(STARCOM_PROTOCOL_IDS ProtocolID)
        {
            // The numeric codes do not follow the case order (two-way is 3, one-way is 4); they
            // are the values the programmer expects, not enum ordinals.
            byte retVal = 0;
            switch (ProtocolID)
            {
                case STARCOM_PROTOCOL_IDS.MAC_MANAGEMENT_PROTOCOL:
                    retVal = 1;
                    break;
                case STARCOM_PROTOCOL_IDS.HEARING_AID_CONTROL:
                    retVal = 2;
                    break;
                case STARCOM_PROTOCOL_IDS.ONE_WAY_STREAMING_AUDIO:
                    retVal = 4;
                    break;
                case STARCOM_PROTOCOL_IDS.TWO_WAY_STREAMING_AUDIO:
                    retVal = 3;
                    break;
                case STARCOM_PROTOCOL_IDS.EXTENDED:
                    retVal = 7;
                    break;
                default:
                    // Any unhandled protocol ID throws, so no unknown value ever reaches the
                    // packed byte.
                    throw new InvalidDataException("Invalid Protocol ID value -> " + ProtocolID.ToString());
            } // switch

            return retVal;
        } // CovnertProtocolID

    } // Class ProtocolInfo
} // Namespace
