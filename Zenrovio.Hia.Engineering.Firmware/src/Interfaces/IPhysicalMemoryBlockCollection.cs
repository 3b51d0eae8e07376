/*
 * Declares the store of physical memory state behind each memory block. Byte ranges are written
 * into a block, then queried for modified or dirty locations and for whether their instrument
 * state is known, and can be marked as updated to the instrument state. Write transactions are
 * captured from firmware data for chosen RAM blocks and a target. Read transactions are created
 * and later applied back, and a failed write transaction is passed in to restore instrument state.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Manages the physical memory state behind memory blocks and the transactions that read and write it.
    /// </summary>
    public interface IPhysicalMemoryBlockCollection
    {
        void SetDataRange(IMemoryBlockData memBlock, int byteOffset, byte[] srcbuffer, int srcbyteOffset, int length);

        List<MemoryRange> FindModifiedRanges(IMemoryBlockData memBlock);

        MemoryRange FindSmallestModifiedRange(IMemoryBlockData memBlock);

        bool IsLocationDirty(IMemoryBlockData memBlock, uint address);

        bool IsLocationStateKnown(IMemoryBlockData memBlock, uint address);

        bool IsBlockStateKnown(IMemoryBlockData memBlock);

        void UpdateInstrumentState(IMemoryBlockData memBlock, int byteOffset, int length, bool forceWrite);

        /// <summary>
        /// This overload takes a MemoryRange, such as one returned by FindModifiedRanges or
        /// FindSmallestModifiedRange, instead of a byte offset and length.
        /// </summary>
        void UpdateInstrumentState(IMemoryBlockData memBlock, MemoryRange range, bool forceWrite);

        bool IsDataModified(IMemoryBlockData memBlock);

        void RestoreInstrumentStateGivenFailedTransaction(IFirmwareData fwDef, IMemoryWriteTransaction failedTransaction);

        IMemoryWriteTransaction CaptureWriteTransaction(IFirmwareData fwDef, MemoryTypeID[] ramBlocksToCapture, WriteTransactionTarget transactionTarget, bool forceWrite);

        IMemoryReadTransaction CreateReadTransaction(IFirmwareData fwdef, MemoryTypeID[] blocksToRead, bool updateEEPROMState);

        /// <summary>
        /// The optional map defaults to null; its type maps each memory type to an array of memory
        /// types.
        /// </summary>
        void ApplyReadTransaction(IFirmwareData fwdef, IMemoryReadTransaction memoryReadTransaction, IDictionary<MemoryTypeID, MemoryTypeID[]> blocksToApplyReadToMap = null);

        void Copy(IMemoryBlockDataCollection memBlocks, MemoryTypeID sourceType, MemoryTypeID destType);

        byte[] GetInstrumentDataRange(IMemoryBlockData memDef, int startAddress, int lengthOfRange);
    }
}
