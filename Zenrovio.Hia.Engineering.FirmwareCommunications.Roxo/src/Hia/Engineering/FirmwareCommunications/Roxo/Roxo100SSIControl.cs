using System;

using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    /// <summary>
    /// This Class defines the Roxo100 SSI Control Block.
    /// </summary>
    public class Roxo100SSIControl
    {
        /// <summary>
        /// Byte layout of the image: 0-1 status, 2 slave command, 3 DSP vector, 4 memory spec, 5
        /// transfer length, 6-7 target address, 8-9 buffer address, and write data from byte 10 on.
        /// </summary>
        private Byte[] SSIControlImage;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Roxo100SSIControl(int length)
        {
            this.SSIControlImage = new Byte[length];
            // A new array is already all zeros, so this clear leaves the image unchanged.
            Array.Clear(this.SSIControlImage, 0, this.SSIControlImage.Length);
        }

        /// <summary>
        /// This method initilaizes the SSI Control GPIO Block.
        /// </summary>
        public void InitBlockTransfer(IMemoryBlockSpecification targetBlockSpec,
                                      IMemoryBlockData targetBlockDataToWrite,
                                      Roxo100SlaveCommands command,
                                      int byteOffset,
                                      int byteLength)
        {
            this.SlaveCommand = (int)command;
            this.DSPVector = 0;
            this.TargetMemorySpec = this.GetMemorySpecCode(targetBlockSpec.MemoryGroup);
            // Lengths and addresses on the chip are in 16-bit words, so bytes are halved; 20 bytes
            // gives a length of 10 words. An odd byte count drops its last byte from the count.
            this.TransferLength = (byteLength / 2);
            // A byte offset of 6 from a base of 0x100 gives target address 0x103.
            this.TargetAddress = ((int)targetBlockSpec.BaseInstrumentAddress + (byteOffset / 2));
            this.SSIBufferAddress = 5;
            if (command == Roxo100SlaveCommands.SSI_ExecWriteBufferToTarget)
            {
                // The payload is copied in after the ten header bytes, so the image must be at
                // least 10 + byteLength long or the copy has no room.
                targetBlockDataToWrite.GetDataRange(byteOffset, ref this.SSIControlImage, 10, byteLength);
            }
        }
        
        /// <summary>
        /// This property return the SSI Slave Command.
        /// </summary>
        public int SlaveCommand
        {
            // Only the low byte is kept; higher bits of the value are dropped.
            set { this.SSIControlImage[2] = (Byte)(value & 0xFF); }
            get { return this.SSIControlImage[2]; }
        }

        /// <summary>
        /// This property sets the SSI DSP Vector.
        /// </summary>
        public int DSPVector
        {
            set { this.SSIControlImage[3] = (Byte)(value & 0xFF); }
            get { return this.SSIControlImage[3]; }
        }

        /// <summary>
        /// This property returns the SSI Control Image.
        /// </summary>
        public byte[] Image
        {
            get { return this.SSIControlImage; }
        }

        /// <summary>
        /// This property sets the SSI Control Target Mem Spec.
        /// </summary>
        public int TargetMemorySpec
        {
            set
            {
                this.SSIControlImage[4] = (Byte)(value & 0xFF);
            }
            get 
            { 
                return this.SSIControlImage[4];
            }
        }

        /// <summary>
        /// This property sets the SSI Control Transfer Length.
        /// </summary>
        public int TransferLength
        {
            // One byte holds the word count, so a transfer above 255 words wraps when masked.
            set { this.SSIControlImage[5] = (Byte)(value & 0xFF); }
            get { return (int)this.SSIControlImage[5]; }
        }

        /// <summary>
        /// This property sets the SSI Target Address
        /// </summary>
        public int TargetAddress
        {
            set
            {
                // Two-byte fields are stored high byte first.
                this.SSIControlImage[6] = (Byte)((value >> 8) & 0xFF);
                this.SSIControlImage[7] = (Byte)(value & 0xFF);
            }
            get { return (int)(this.SSIControlImage[6] * 256) + this.SSIControlImage[7]; }
        }

        /// <summary>
        /// This property sets the SSI Data Buffer Address
        /// </summary>
        public int SSIBufferAddress
        {
            set
            {
                this.SSIControlImage[8] = (Byte)((value >> 8) & 0xFF);
                this.SSIControlImage[9] = (Byte)(value & 0xFF);
            }
            get { return (int)(this.SSIControlImage[8] * 256) + this.SSIControlImage[9]; }
        }

        /// <summary>
        /// This property retrieves the SSI Status.
        /// </summary>
        public int SSIStatus
        {
            // Status is read only; this class never writes bytes 0 and 1, so it shows whatever was
            // put into the image from outside.
            get { return (int)(this.SSIControlImage[0] * 256 + this.SSIControlImage[1]); }
        }

        /// <summary>
        /// This method converts a memory group to the corresponding Roxo memory spec code.
        /// </summary>
        /// <param name="memGroup">[IN] - MemoryGroupID enum [ES_HDT, ES_I2S, FLASH, HDT]</param>
        /// <returns>The Roxo specific Memory Spec code that corresponds to the one provided.</returns>
        protected int GetMemorySpecCode(MemoryGroupID memGroup)
        {
            int memSpec = UInt16.MaxValue;

            switch (memGroup)
            {
                case MemoryGroupID.ES_HDT:
                    memSpec = 0; break;
                case MemoryGroupID.ES_I2S:
                    memSpec = 1; break;
                case MemoryGroupID.FLASH:
                    memSpec = 2; break;
                case MemoryGroupID.HDT:
                    memSpec = 3; break;
                default:
                    // Any group other than the four listed has no code on this chip and is refused
                    // rather than sent.
                    throw new MemoryGroupIDInvalidException("Roxo100FirmwareProtocol.GetMemorySpecCode() : Invalid Memory Group for Roxo.\n");
            }

            return memSpec;
        }

    }
}
