/*
 * Builds and reads the fixed-layout byte image of one SSI control block. InitBlockTransfer fills
 * the command, memory specifier, length, word address and buffer address through the field
 * properties, and each property reads or writes its own bytes of the shared SSIControlImage. For a
 * write command it also copies the payload in from index 12. Image hands out that same array, so
 * bytes written into it, such as the status, show through the getters.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra1
{
    /// <summary>
    /// Tatra1 SSI control image in the Tatra family's fixed layout: status at 0-1, command at 2,
    /// memory specifier at 3, length at 4-5, address at 6-8, buffer address at 10-11, payload from
    /// 12; multi-byte fields are big-endian.
    /// </summary>
    public class Tatra1SSIControl : ITatraSSIControl
    {
        /// <summary>
        /// No member here writes index 9, so that byte stays 0 unless it is written through Image.
        /// </summary>
        private byte[] SSIControlImage;

        public Tatra1SSIControl(int length)
        {
            SSIControlImage = new byte[length];
            // Every field reads 0 until it is set, so a fresh image reports status 0 and command
            // 0.
            System.Array.Clear(SSIControlImage, 0, SSIControlImage.Length);
        }

        public void InitBlockTransfer(IMemoryBlockData targetBlock, SlaveCommands command, int byteOffset, int byteLength)
        {
            SlaveCommand = (int)command;
            TargetMemorySpec = GetMemorySpecCode(targetBlock.MemoryBlockSpecification.MemoryGroup);
            // BitsPerWord must be at least 8; below that this is 0 and the division below throws.
            var bytesPerWord = targetBlock.MemoryBlockSpecification.BitsPerWord / 8;
            TransferLength = byteLength;
            // The address counts words while the length counts bytes. For a 16-bit block at base
            // 0x100, byteOffset 10 gives 0x100 + 10/2 = 0x105, and an odd offset rounds down.
            TargetAddress = System.Convert.ToInt32(targetBlock.MemoryBlockSpecification.BaseInstrumentAddress) + (byteOffset / bytesPerWord);
            SSIBufferAddress = 0;
            if (command == SlaveCommands.SSI_ExecWriteBufferToTarget)
            {
                // Only the write command carries a payload. The block's bytes go in from index 12,
                // so the image must hold at least 12 + byteLength bytes, and other commands leave
                // any earlier payload bytes in place.
                targetBlock.GetDataRange(byteOffset, ref SSIControlImage, 12, byteLength);
            }
        }

        /* Slave Command - Index 2 */
        public int SlaveCommand
        {
            get { return SSIControlImage[2]; }
            set { SSIControlImage[2] = (byte)(value & 0xFF); }
        }

        public byte[] Image
        {
            get { return SSIControlImage; }
        }

        /* Memory Specifier - Index 3 */

        public int TargetMemorySpec
        {
            get { return SSIControlImage[3]; }
            set { SSIControlImage[3] = (byte)(value & 0xFF); }
        }

        /* Length - Indexes 4 and 5 */

        public int TransferLength
        {
            get
            {
                // Big-endian 16 bits: 300 stores 0x01 at index 4 and 0x2C at index 5, and bits
                // above 16 are dropped on set.
                return SSIControlImage[5] + (SSIControlImage[4] * 0x100);
            }
            set
            {
                SSIControlImage[5] = (byte)(value & 0xFF);
                SSIControlImage[4] = (byte)((value >> 8) & 0xFF);
            }
        }

        /* Address - Index 6, 7 and 8 */

        public int TargetAddress
        {
            get
            {
                // Big-endian 24 bits: 0x012345 stores 0x01, 0x23 and 0x45 in indexes 6 to 8, and
                // higher bits are lost on set.
                return (SSIControlImage[6] * 0x10000) + (SSIControlImage[7] * 0x100) + SSIControlImage[8];
            }
            set
            {
                SSIControlImage[6] = (byte)((value >> 0x10) & 0xFF);
                SSIControlImage[7] = (byte)((value >> 8) & 0xFF);
                SSIControlImage[8] = (byte)(value & 0xFF);
            }
        }

        /* SSI Buffer Address - Index 10 and 11 */

        public int SSIBufferAddress
        {
            get
            {
                // Big-endian 16 bits; InitBlockTransfer always sets this to 0.
                return SSIControlImage[10] * 0x100 + SSIControlImage[11];
            }
            set
            {
                SSIControlImage[10] = (byte)((value >> 8) & 0xFF);
                SSIControlImage[11] = (byte)(value & 0xFF);
            }
        }

        /* SSI Status - Index 0 and 1 */

        public int SSIStatus
        {
            // Nothing here writes indexes 0 and 1; they change only through whatever writes into
            // the array returned by Image.
            get { return SSIControlImage[0] * 0x100 + SSIControlImage[1]; }
        }

        /// <summary>
        /// Converts a MemoryGroupID into a DSP SSI specifier
        /// </summary>
        /// <param name="memGroup">Memory Group being targetted</param>
        /// <returns>DSP SSI memory Specifier</returns>

        protected int GetMemorySpecCode(MemoryGroupID memGroup)
        {
            // This value is never returned, because every group outside the six cases throws in
            // default.
            int memoryGroupID = 0xFFFF;

            // Six groups map to specifier codes 0 to 5 in this order. Any other group throws
            // MemoryGroupIDInvalidException, which InitBlockTransfer passes on after setting only
            // the command byte.
            switch (memGroup)
            {
                case MemoryGroupID.EEPROMMemoryGroup:
                    memoryGroupID = 0x00;
                    break;
                case MemoryGroupID.IMemoryGroup:
                    memoryGroupID = 0x01;
                    break;
                case MemoryGroupID.LIMMemoryGroup:
                    memoryGroupID = 0x02;
                    break;
                case MemoryGroupID.XMemoryGroup:
                    memoryGroupID = 0x03;
                    break;
                case MemoryGroupID.ReceivedDataImage:
                    memoryGroupID = 0x04;
                    break;
                case MemoryGroupID.TransmitDataImage:
                    memoryGroupID = 0x05;
                    break;
                default:
                    throw new MemoryGroupIDInvalidException("Tatra1SSIControl.GetMemorySpecCode() : Invalid Memory Group for Tatra.\n");
            }
            return memoryGroupID;
        }
    }
}
