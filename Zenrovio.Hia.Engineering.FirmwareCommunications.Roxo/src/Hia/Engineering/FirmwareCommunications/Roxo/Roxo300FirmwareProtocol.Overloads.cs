using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    /// <summary>
    /// Overloads that FirmwareProtocolBase declares and this protocol's version lacked.
    /// </summary>
    public partial class Roxo300FirmwareProtocol
    {
        /// <summary>
        /// The protocol's constructor: it allocates the SSI control and verify
        /// images, which every command uses and which nothing else creates (a derived protocol
        /// sizes them through its AllocateSSIBuffers override).
        /// </summary>
        public Roxo300FirmwareProtocol()
        {
            AllocateSSIBuffers();
        }

        /// <summary>
        /// Reads every block the transaction names: by name into its MemoryBlocks (older data
        /// model), else by ID into its MemoryBlockCollection.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IMemoryReadTransaction readTransaction, bool WithVerify)
        {
            if (readTransaction.MemoryBlocks != null)
            {
                foreach (string memType in readTransaction.BlocksRead)
                {
                    Read(instrumentHandle, readTransaction.MemoryBlocks, memType, WithVerify);
                }
            }
            else
            {
                foreach (MemoryTypeID memType in readTransaction.BlocksReadByID)
                {
                    Read(instrumentHandle, readTransaction.MemoryBlockCollection, memType, WithVerify);
                }
            }
        }

        /// <summary>
        /// Puts data already fetched for a block into the live instrument image, from its first byte.
        /// </summary>
        public override void ApplyData(InstrumentHandle instrumentHandle, IMemoryBlockData memoryBlockData, PhysicalMemoryBlockCollectionNew liveMemoryBlocks, byte[] data)
        {
            liveMemoryBlocks.SetDataRange(memoryBlockData, 0, data, 0, data.Length);
        }

        public override void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, bool commit, bool verify)
        {
            Write(instrumentHandle, firmwareDef.MemoryBlocks, memtype, (Dictionary<string, string>)firmwareDef.RamEepromMap, commit, verify, false);
        }

        /// <summary>
        /// Reads one instrument-memory block (device 0x40) whole. The live banks are the handle's
        /// own, which ReadMemoryRange fills; no SSI control block is mirrored.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IMemoryBlockData memBlockData, IPhysicalMemoryBlockCollection liveInstrumentMemoryBanks, bool WithVerify)
        {
            m_instrumentHandle = instrumentHandle;
            int length = memBlockData.Length;
            if (memBlockData.MemoryBlockSpecification.BitsPerWord == 16)
            {
                length = memBlockData.Length / 2;
            }
            ReadMemoryRange(memBlockData, memBlockData.MemoryBlockSpecification.BaseInstrumentAddress, 0, length, null, WithVerify);
        }
    }
}
