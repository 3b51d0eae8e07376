/*
 * Keeps a fixed-length byte image of an SSI control block and exposes its fields as integer
 * properties. Each property reads or writes bytes at the positions given by SSIControlIndex.
 * Multi-byte values are split into separate high, middle and low bytes. InitBlockTransfer fills
 * every transfer field in one call, stages the payload for block writes, and Image hands the
 * filled array on.
 */
using System;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra3
{
    public class Tatra3SSIControl : ITatraSSIControl
    {
        /// <summary>
        /// Backing store for every property. Its length, fixed at construction, must reach the
        /// highest SSIControlIndex and, for writes, SSIBank.BufferStart plus the transfer length.
        /// </summary>
        private byte[] SSIControlImage;

        public Tatra3SSIControl(int length)
        {
            SSIControlImage = new byte[length];
            // The image starts with every byte zero, so fields not yet set, such as status, read
            // as 0.
            Array.Clear(SSIControlImage, 0, SSIControlImage.Length);
        }

        public void InitBlockTransfer(IMemoryBlockData targetBlock, SlaveCommands command, int byteOffset, int byteLength)
        {
            // SlaveCommand is written before GetMemorySpecCode runs, so an unsupported group
            // throws with the command byte already changed and the other fields still holding
            // earlier values.
            SlaveCommand = (int) command;
            TargetMemorySpec = GetMemorySpecCode(targetBlock.MemoryBlockSpecification.MemoryGroup);

            int myBytesPerWord = targetBlock.MemoryBlockSpecification.BitsPerWord / 8;

            TransferLength = byteLength;
            // The offset is counted in words from the block's base address and truncated: with
            // 16-bit words, byteOffset 10 adds 5 and byteOffset 3 adds 1, while TransferLength
            // stays in bytes.
            TargetAddress = ((int) targetBlock.MemoryBlockSpecification.BaseInstrumentAddress) + (byteOffset / myBytesPerWord);
            SSIBufferAddress = 0;
            // Only block writes stage a payload; other commands leave whatever bytes already sit
            // in the buffer region.
            if (command == SlaveCommands.BlockWriteSpec)
            {
                targetBlock.GetDataRange(byteOffset, ref SSIControlImage, SSIBank.BufferStart, byteLength);
            }
        }

        public int SlaveCommand
        {
            get
            {
                return SSIControlImage[(int) SSIControlIndex.SSI_SLVCMD];
            }
            set
            {
                // Only the low byte is kept, so the command code must fit in 0 to 255.
                SSIControlImage[(int)SSIControlIndex.SSI_SLVCMD] = (byte) (value & 0xff);
            }
        }

        public byte[] Image
        {
            get
            {
                // Returns the live array, so property changes show up in it and writes to it
                // change what the properties read.
                return SSIControlImage;
            }
        }

        public int TargetMemorySpec
        {
            get
            {
                return SSIControlImage[(int) SSIControlIndex.SSI_TARGMSPEC];
            }
            set
            {
                SSIControlImage[(int)SSIControlIndex.SSI_TARGMSPEC] = (byte) (value & 0xff);
            }
        }

        public int TransferLength
        {
            get
            {
                return SSIControlImage[(int) SSIControlIndex.SSI_TLENH]*0x100 + SSIControlImage[(int) SSIControlIndex.SSI_TLENL];
            }
            set
            {
                // 0x1234 stores 0x34 in TLENL and 0x12 in TLENH; bits above 16 are dropped, so
                // 0x10000 reads back as 0.
                SSIControlImage[(int) SSIControlIndex.SSI_TLENL] = (byte) (value & 0xff);
                SSIControlImage[(int)SSIControlIndex.SSI_TLENH] = (byte) ((value >> 8) & 0xff);
            }
        }

        public int TargetAddress
        {
            get
            {
                return SSIControlImage[(int) SSIControlIndex.SSI_TARGADDRH] * 0x10000 +
                       SSIControlImage[(int) SSIControlIndex.SSI_TARGADDRM]*0x100 +
                       SSIControlImage[(int) SSIControlIndex.SSI_TARGADDRL];
            }
            set
            {
                // 24-bit address: 0x012345 becomes ADDRL 0x45, ADDRM 0x23, ADDRH 0x01, and higher
                // bits are discarded.
                SSIControlImage[(int) SSIControlIndex.SSI_TARGADDRL] = (byte) (value & 0xff);
                SSIControlImage[(int) SSIControlIndex.SSI_TARGADDRM] = (byte) ((value >> 8) & 0xff);
                SSIControlImage[(int) SSIControlIndex.SSI_TARGADDRH] = (byte) ((value >> 16) & 0xff);
            }
        }

        public int SSIBufferAddress
        {
            get
            {
                return SSIControlImage[(int) SSIControlIndex.SSI_BUFFADDRH] * 0x100 +
                       SSIControlImage[(int) SSIControlIndex.SSI_BUFFADDRL];
            }
            set
            {
                SSIControlImage[(int) SSIControlIndex.SSI_BUFFADDRH] = (byte) ((value >> 8) & 0xff);
                SSIControlImage[(int) SSIControlIndex.SSI_BUFFADDRL] = (byte) (value & 0xff);
            }
        }

        public int SSIStatus
        {
            // Read-only; combines two status bytes as high*256 + low.
            get { return SSIControlImage[(int) SSIControlIndex.SSI_STAT_H]*0x100 + SSIControlImage[(int) SSIControlIndex.SSI_STAT_L]; }
        }

        protected int GetMemorySpecCode(MemoryGroupID memGroup)
        {
            // The 0xFFFF start value is never returned, because each case overwrites it and the
            // default throws.
            int myCode = 0xFFFF;
            switch (memGroup)
            {
                case MemoryGroupID.Eep:
                    {
                        myCode = (int) TatraMemoryClass.Eep;
                        break;
                    }
                case MemoryGroupID.Ram:
                    {
                        myCode = (int) TatraMemoryClass.Ram;
                        break;
                    }
                case MemoryGroupID.Flash:
                    {
                        myCode = (int) TatraMemoryClass.Flash;
                        break;
                    }
                case MemoryGroupID.Rom:
                    {
                        myCode = (int) TatraMemoryClass.Rom;
                        break;
                    }
                case MemoryGroupID.Io:
                    {
                        myCode = (int) TatraMemoryClass.Io;
                        break;
                    }
                case MemoryGroupID.Pk32:
                    {
                        myCode = (int) TatraMemoryClass.Pk32;
                        break;
                    }
                case MemoryGroupID.Trim3Reg:
                    {
                        myCode = (int) TatraMemoryClass.ReTrimmableIO;
                        break;
                    }
                case MemoryGroupID.Trim3TrimEmul:
                    {
                        myCode = (int) TatraMemoryClass.ReTrimmableIOTe;
                        break;
                    }
                default:
                    {
                        throw new MemoryGroupIDInvalidException("Tatra3SSIControl.GetMemorySpecCode() : Invalid Memory Group for Tatra.\n");
                    }
            }

            return myCode;
        }
    }
}
