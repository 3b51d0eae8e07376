/*
 * Builds the byte image of the SSI control block used when programming Roxo 300/301 DSPs. The
 * constructor allocates a zeroed buffer of the requested length. InitBlockTransfer fills the ten
 * header bytes at offsets 0x00 to 0x09 from a memory block, a command and a byte range, and for
 * write commands copies the outgoing data in right after them. Each property reads or writes a
 * fixed offset in that one shared array, with 16-bit fields stored high byte first.
 */
using System;
using System.Globalization;

using log4net;

using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    /// <summary>
    /// Encapsulation of the SSI protocol control data structure for
    /// programming Roxo 300/301 DSPs
    /// </summary>
    public class Roxo300SSIControl
    {
        #region Private members

        /// <summary>
        /// Raw bytes representation of the Control DM buffer
        /// </summary>
        private byte[] SSIControlImage;

        /// <summary>
        /// Logging instance
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Roxo300SSIControl));

        #endregion



        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Roxo300SSIControl(int length)
        {
            this.SSIControlImage = new byte[length];
            Array.Clear(SSIControlImage, 0, SSIControlImage.Length);
        }

        #endregion



        #region Public Members

        public void InitBlockTransfer(IMemoryBlockData targetBlock,
            Roxo100SlaveCommands command, int byteOffset, int byteLength)
        {

            this.SlaveCommand     = (int)command;
            this.DSPVector        = 0;  //for now, always zero
            // GetMemorySpecCode can throw here, after SlaveCommand and DSPVector have already been
            // written into the image.
            this.TargetMemorySpec = GetMemorySpecCode(targetBlock.MemoryBlockSpecification.MemoryGroup);

            // Lengths and addresses are converted from bytes to the block's words. For a 16-bit
            // block with base 0x1000, byteOffset 6 and byteLength 20, TransferLength becomes 10
            // and TargetAddress becomes 0x1003. Integer division drops an odd trailing byte, so 21
            // bytes also gives 10.
            if (targetBlock.MemoryBlockSpecification.BitsPerWord == 8)
            {
                // An 8-bit block inside a parent block that is not 8-bit still has its length
                // halved, while its address offset stays in bytes.
                if (targetBlock.ParentBlockData.MemoryBlockSpecification.BitsPerWord == 8)
                {
                    this.TransferLength = byteLength;
                }
                else
                {
                    this.TransferLength = byteLength / 2;
                }
                this.TargetAddress = (int)targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + byteOffset;
            }
            else if (targetBlock.MemoryBlockSpecification.BitsPerWord == 16)
            {
                this.TransferLength = byteLength / 2;
                this.TargetAddress = (int)targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + (byteOffset / 2);
            }
            else
            {
                // Any word size other than 8 or 16 is logged and then rejected. Header fields
                // written before this point stay in the image.
                m_log.Debug(string.Format(CultureInfo.InvariantCulture, "Memory block Word size is not supported for {0}",
                     targetBlock.MemoryBlockSpecification.MemoryType.ToString()));
                throw new ProtocolException(string.Format(CultureInfo.InvariantCulture, "Memory block Word size is not supported for {0}",
                                            targetBlock.MemoryBlockSpecification.MemoryType.ToString()));
            }
            // Stored high byte first, so bytes 8 and 9 become 0x00 and 0x05.
            this.SSIBufferAddress = 0x05;

            // the outgoing data is copied into the control image right after the header
            if (command == Roxo100SlaveCommands.SSI_ExecWriteBufferToTarget)
            {
                // The data starts at offset 0x0a, immediately after the last header byte. For
                // other commands, the bytes from 0x0a onward are left as they were.
                targetBlock.GetDataRange(byteOffset, ref this.SSIControlImage, 0x0a, byteLength);
            }

            m_log.Debug(string.Format(CultureInfo.InvariantCulture, "Roxo300SSIControl.InitBlockTransfer for {0}", command.ToString()));
            m_log.Debug(string.Format(CultureInfo.InvariantCulture, "SSIBufferAddress = 0x{0:X2}", this.SSIBufferAddress));
            m_log.Debug(string.Format(CultureInfo.InvariantCulture, "MemoryTypeID     = {0}", targetBlock.MemoryBlockSpecification.MemoryType.ToString()));
            m_log.Debug(string.Format(CultureInfo.InvariantCulture, "TargetAddress    = 0x{0:X4}", this.TargetAddress));
            m_log.Debug(string.Format(CultureInfo.InvariantCulture, "TransferLength   = 0x{0:X2}", this.TransferLength));
        }

        #endregion



        #region Properties

        public int SlaveCommand
        {
            // Each one-byte setter keeps only the low 8 bits. For example, 0x105 is stored as
            // 0x05.
            get { return this.SSIControlImage[0x02]; }
            set { this.SSIControlImage[0x02] = (byte)(value & 0xff); }
        }

        //======================================
        public int DSPVector
        {
            get { return this.SSIControlImage[0x03]; }
            set { this.SSIControlImage[0x03] = (byte)(value & 0xff); }
        }

        //======================================
        public byte[] Image
        {
            // Returns the live array, not a copy. Writes made through it change what every
            // property reads.
            get { return this.SSIControlImage; }
        }

        //======================================
        public int TargetMemorySpec
        {
            get { return this.SSIControlImage[0x04]; }
            set { this.SSIControlImage[0x04] = (byte)(value & 0xff); }
        }

        //======================================
        public int TransferLength
        {
            // Only one byte wide. A transfer length of 300 is stored, and read back, as 44 (0x2C).
            get { return this.SSIControlImage[0x05]; }
            set { this.SSIControlImage[0x05] = (byte)(value & 0xff); }
        }

        //======================================
        public int TargetAddress
        {
            // Bytes 6 and 7 hold the address high byte first: 0x1234 is stored as 0x12 then 0x34.
            // Bits above 16 are dropped when setting.
            get { return (this.SSIControlImage[0x06] * 256) + this.SSIControlImage[0x07]; }
            set
            {
                this.SSIControlImage[0x06] = (byte)((value >> 8) & 0xff);
                this.SSIControlImage[0x07] = (byte)(value & 0xff);
            }
        }

        //======================================
        public int SSIBufferAddress
        {
            // Uses the same two-byte, high-byte-first layout as TargetAddress, at bytes 8 and 9.
            get { return (this.SSIControlImage[0x08] * 256) + this.SSIControlImage[0x09]; }
            set
            {
                this.SSIControlImage[0x08] = (byte)((value >> 8) & 0xff);
                this.SSIControlImage[0x09] = (byte)(value & 0xff);
            }
        }

        //======================================
        public int SSIStatus
        {
            // Read-only. Bytes 0 and 1 change only through writes to the array returned by Image.
            get { return (this.SSIControlImage[0x00] * 256) + this.SSIControlImage[0x01]; }
        }

        #endregion



        #region Protected Methods

        /// <summary>
        /// Fw-domain to IFW domain mapping
        /// </summary>
        protected int GetMemorySpecCode(MemoryGroupID memGroup)
        {
            int memCode = 0xffff;

            // Maps five memory groups to the codes 0 to 4, which end up in the single byte at
            // offset 4. Any other group throws MemoryGroupIDInvalidException.
            switch (memGroup)
            {
                case MemoryGroupID.IfwFlash:
                    memCode = 0x0000;
                    break;
                case MemoryGroupID.IfwEProm:
                    memCode = 0x0001;
                    break;
                case MemoryGroupID.IfwRam:
                    memCode = 0x0002;
                    break;
                case MemoryGroupID.FwFlash:
                    memCode = 0x0003;
                    break;
                case MemoryGroupID.FwKeys:
                    memCode = 0x0004;
                    break;

                default:
                    throw new MemoryGroupIDInvalidException("Roxo300SSIControl.GetMemorySpecCode() : Invalid Memory Group for Roxo.\n");
            }

            return memCode;
        }

        #endregion
    }
}
