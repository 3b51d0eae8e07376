/*
 * Builds and reads the byte image of a wired Tatra 5 SSI control block, placing each field at the
 * offset given by Tatra5WiredSsiConstants. InitBlockTransfer fills the command, memory spec code,
 * transfer length and target address from a memory block. For the write-to-target command it also
 * copies the data into the general purpose buffer area of the same image. Multi-byte fields are
 * split across separate High, Mid and Low byte positions. The image must be allocated by the
 * length constructor before any property or InitBlockTransfer is used, because the parameterless
 * constructor creates no array.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5
{
    public class Tatra5WiredSsiControl : ITatraSSIControl
    {
        /// <summary>
        /// Image returns this array itself, so callers read and change the same bytes that the
        /// properties use.
        /// </summary>
        private byte[] SSIControlImage;
        private SsiConstants _ssiConstants = new Tatra5WiredSsiConstants();

        public Tatra5WiredSsiControl()
        {
        }

        public Tatra5WiredSsiControl(int length)
        {
            this.SSIControlImage = new byte[length];
            Array.Clear(this.SSIControlImage, 0, this.SSIControlImage.Length);
        }

        public void InitBlockTransfer(IMemoryBlockData targetBlock, SlaveCommands command, int byteOffset, int byteLength)
        {
            SlaveCommand = (int)command;
            TargetMemorySpec = GetMemorySpecCode(targetBlock.MemoryBlockSpecification.MemoryGroup);
            // For example, a 16-bit word gives 2 bytes per word.
            int bytesPerWord = targetBlock.MemoryBlockSpecification.BitsPerWord / 8;
            // The length is stored in bytes, not words.
            TransferLength = byteLength;
            // The target address counts words. With base 0x1000, byteOffset 10 and 16-bit words,
            // the address is 0x1000 + 5 = 0x1005. Integer division drops any odd byte offset
            // within a word.
            TargetAddress = (int)targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + byteOffset / bytesPerWord;

            if (command == SlaveCommands.SSI_ExecWriteBufferToTarget)  // write command uses the SSI Buffer
            {
                // Copies byteLength bytes starting at byteOffset in the block into the image,
                // beginning at the general purpose buffer offset. Other commands leave that area
                // untouched.
                targetBlock.GetDataRange(byteOffset, ref SSIControlImage, _ssiConstants.SSIGeneralPurposeBuffer, byteLength);
            }
        }

        public int SlaveCommand
        {
            get { return SSIControlImage[_ssiConstants.SlaveCommand]; }
            // Only the low 8 bits are stored, so 0x1FF is read back as 0xFF.
            set { SSIControlImage[_ssiConstants.SlaveCommand] = (byte)(0xFF & value); }
        }

        public byte[] Image
        {
            get { return SSIControlImage; }
        }

        public int TargetMemorySpec
        {
            get { return SSIControlImage[_ssiConstants.TargetMemorySpec]; }
            set { SSIControlImage[_ssiConstants.TargetMemorySpec] = (byte)(0xFF & value); }
        }

        public int TransferLength
        {
            // A 24-bit value built from three bytes. Setting 70000 (0x011170) stores High 0x01,
            // Mid 0x11 and Low 0x70. Bits above 24 are lost.
            get { return SSIControlImage[_ssiConstants.TransferLengthLow] + SSIControlImage[_ssiConstants.TransferLengthMid] * 256 + SSIControlImage[_ssiConstants.TransferLengthHigh] * 65536; }
            set
            {
                SSIControlImage[_ssiConstants.TransferLengthLow] = (byte)(0xFF & value);
                SSIControlImage[_ssiConstants.TransferLengthMid] = (byte)(0xFF & value >> 8);
                SSIControlImage[_ssiConstants.TransferLengthHigh] = (byte)(0xFF & value >> 16);
            }
        }

        public int TargetAddress
        {
            // Uses the same 24-bit byte split as TransferLength, so addresses above 0xFFFFFF wrap.
            get { return SSIControlImage[_ssiConstants.TargetAddressHigh] * 65536 + SSIControlImage[_ssiConstants.TargetAddressMid] * 256 + SSIControlImage[_ssiConstants.TargetAddressLow]; }
            set
            {
                SSIControlImage[_ssiConstants.TargetAddressHigh] = (byte)(0xFF & value >> 16);
                SSIControlImage[_ssiConstants.TargetAddressMid] = (byte)(0xFF & value >> 8);
                SSIControlImage[_ssiConstants.TargetAddressLow] = (byte)(0xFF & value);
            }
        }

        public int SSIBufferAddress
        {
            // A 16-bit value built from two bytes, so only the low 16 bits of a set value are
            // kept.
            get { return SSIControlImage[_ssiConstants.SSIBufferAddressHigh] * 256 + SSIControlImage[_ssiConstants.SSIBufferAddressLow]; }
            set
            {
                SSIControlImage[_ssiConstants.SSIBufferAddressHigh] = (byte)(0xFF & value >> 8);
                SSIControlImage[_ssiConstants.SSIBufferAddressLow] = (byte)(0xFF & value);
            }
        }

        public int SSIStatus
        {
            // Read-only. It is combined from the status word bytes that are written into the image
            // from outside this class.
            get { return SSIControlImage[_ssiConstants.StatusWordHigh] * 256 + SSIControlImage[_ssiConstants.StatusWordLow]; }
        }

        /// <summary>
        /// Maps a memory group to its spec code. Code 4 is not assigned. Any other group throws
        /// MemoryGroupIDInvalidException, and by then InitBlockTransfer has already written
        /// SlaveCommand.
        /// </summary>
        protected int GetMemorySpecCode(MemoryGroupID memGroup)
        {
            int specCode = 0xffff;
            switch (memGroup)
            {
                case MemoryGroupID.rkyOTAMemory: specCode = 0; break;
                case MemoryGroupID.rkyHAWMemory: specCode = 1; break;
                case MemoryGroupID.rkyFAWMemory: specCode = 2; break;
                case MemoryGroupID.rkyDnGMemory: specCode = 3; break;
                case MemoryGroupID.rkyDSP_DMemory: specCode = 5; break;
                case MemoryGroupID.rkyDSP_IOClear: specCode = 6; break;
                case MemoryGroupID.rkyDSP_PMemory: specCode = 7; break;
                default:
                    throw new MemoryGroupIDInvalidException("Tatra5SSIControl.GetMemorySpecCode() : Invalid Memory Group for Tatra.\n");
            }

            return specCode;
        }
    }
}
