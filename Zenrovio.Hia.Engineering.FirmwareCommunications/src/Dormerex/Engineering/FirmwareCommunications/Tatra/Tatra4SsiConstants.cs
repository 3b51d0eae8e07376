/*
 * Provides the byte offsets of the fields in the SSI control area and the sizes of its buffers as
 * virtual read-only properties. SsiConstants holds the Tatra 1-3 layout. Tatra4SsiConstants
 * overrides the offsets that move when the mid transfer-length byte is added, and the real-time
 * buffer length. Callers hold a SsiConstants reference, so the instance they are given decides
 * which layout applies. Every value is a constant, and no state is shared.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra
{
    /// <summary>
    /// Byte offsets of the fields in the SSI control area for the Tatra 1-3 layout. A subclass
    /// overrides only the offsets that differ.
    /// </summary>
    public class SsiConstants
    {
        /// <summary>
        /// Multi-byte fields such as the status word place the High byte at the lower offset: here
        /// the high byte is at 0 and the low byte is at 1.
        /// </summary>
        public virtual int StatusWordHigh
        {
            get
            {
                return 0;
            }
        }

        public virtual int StatusWordLow
        {
            get
            {
                return 1;
            }
        }

        public virtual int SlaveCommand
        {
            get
            {
                return 2;
            }
        }

        public virtual int TargetMemorySpec
        {
            get
            {
                return 3;
            }
        }

        public virtual int TransferLengthHigh
        {
            get
            {
                return 4;
            }
        }

        public virtual int TransferLengthMid
        {
            get
            {
                // Tatra 1-3 has only a high and a low transfer-length byte, so reading this
                // property throws.
                throw new System.NotImplementedException("The transfer length is only 2 bytes for Tatra 1-3.");
            }
        }

        public virtual int TransferLengthLow
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// The target address takes three bytes, at offsets 6 to 8. No property in this layout uses
        /// offset 9, so the next field starts at 10.
        /// </summary>
        public virtual int TargetAddressHigh
        {
            get
            {
                return 6;
            }
        }

        public virtual int TargetAddressMid
        {
            get
            {
                return 7;
            }
        }

        public virtual int TargetAddressLow
        {
            get
            {
                return 8;
            }
        }

        /// <summary>
        /// The two SSI buffer address bytes, at 10 and 11, sit just after the control fields, which
        /// cover offsets 0 to 9.
        /// </summary>
        public virtual int SSIBufferAddressHigh
        {
            get
            {
                return 10;
            }
        }

        public virtual int SSIBufferAddressLow
        {
            get
            {
                return 11;
            }
        }

        public virtual int SSIGeneralPurposeBuffer
        {
            get
            {
                return 12;
            }
        }

        /// <summary>
        /// The real-time data buffer begins at 396, inside the general-purpose buffer that runs
        /// from 12 to 521. With a length of 60 it ends at byte 455.
        /// </summary>
        public virtual int SSIRealTimeDataBuffer
        {
            get
            {
                return 396;
            }
        }

        public virtual int SSIRealTimeDataBufferLength
        {
            get
            {
                return 60;
            }
        }

        /// <summary>
        /// A control length of 10 covers the status, command, memory, length and address fields at
        /// offsets 0 to 9.
        /// </summary>
        public virtual int SSIControlLength
        {
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// A capacity of 170 words gives MaxBufferLengthinBytes at 3 bytes per word.
        /// </summary>
        public virtual int MaxBufferLengthinWords
        {
            get
            {
                return 170;
            }
        }

        /// <summary>
        /// 510 bytes equals 170 words × 3 bytes.
        /// </summary>
        public virtual int MaxBufferLengthinBytes
        {
            get
            {
                return 510;
            }
        }

        /// <summary>
        /// 522 = 12 + 510: the general-purpose buffer starts at offset 12 and holds
        /// MaxBufferLengthinBytes.
        /// </summary>
        public virtual int SSIMemoryLength
        {
            get
            {
                return 522;
            }
        }
    }

    /// <summary>
    /// Tatra 4 adds a mid transfer-length byte at 5, which moves the low length byte and all three
    /// target-address bytes up by one.
    /// </summary>
    public class Tatra4SsiConstants : SsiConstants
    {
        /// <summary>
        /// Offset 5 held TransferLengthLow in the base layout. Here it becomes the mid length byte,
        /// so the length is three bytes, at 4 to 6.
        /// </summary>
        public override int TransferLengthMid
        {
            get
            {
                return 5;
            }
        }

        public override int TransferLengthLow
        {
            get
            {
                return 6;
            }
        }

        public override int TargetAddressHigh
        {
            get
            {
                return 7;
            }
        }

        public override int TargetAddressMid
        {
            get
            {
                return 8;
            }
        }

        /// <summary>
        /// Moving the target address up by one fills offset 9, which the base layout leaves unused.
        /// The control fields still end within the inherited SSIControlLength of 10.
        /// </summary>
        public override int TargetAddressLow
        {
            get
            {
                return 9;
            }
        }

        /// <summary>
        /// Only this length changes for real-time data; the buffer's start offset of 396 is
        /// inherited unchanged.
        /// </summary>
        public override int SSIRealTimeDataBufferLength
        {
            get
            {
                return 128;
            }
        }
    }
}
