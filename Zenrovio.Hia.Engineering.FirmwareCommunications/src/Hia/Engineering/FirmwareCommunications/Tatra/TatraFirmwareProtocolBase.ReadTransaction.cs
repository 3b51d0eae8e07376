using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra
{
    public abstract partial class TatraFirmwareProtocolBase<TSSIControl, TREMOrchestrator, TToneGenCommandData>
    {
        /// <summary>
        /// Reads every block the transaction names into its copy of the memory blocks: by name for the
        /// legacy data model, else by id into the transaction's live memory blocks.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IMemoryReadTransaction readTransaction, bool withVerify)
        {
            if (readTransaction.MemoryBlocks != null)
            {
                foreach (string memType in readTransaction.BlocksRead)
                {
                    Read(instrumentHandle, readTransaction.MemoryBlocks, memType, withVerify);
                }
            }
            else
            {
                foreach (MemoryTypeID memType in readTransaction.BlocksReadByID)
                {
                    IMemoryBlockData memBlockData = readTransaction.MemoryBlockCollection.CreateOrFind(memType);
                    Read(instrumentHandle, memBlockData, ((MemoryDataReadTransaction)readTransaction).LiveMemoryBlocks, withVerify);
                }
            }
        }
    }
}
