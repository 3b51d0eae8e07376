using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// What is known of an instrument's memory: for every byte of a physical (topmost) block, the
    /// value last read from or written to the instrument and whether that value is known. A block
    /// is dirty where its data differs from the instrument or the instrument value is unknown.
    /// Child blocks are mapped onto their physical block. The live image of an instrument keeps the
    /// state of a <see cref="MemoryBlockDefinition"/> in that block itself, so the older firmware
    /// definitions see the same state; transaction copies keep every state in their own tables.
    /// </summary>
    public class PhysicalMemoryBlockCollectionNew : IPhysicalMemoryBlockCollection
    {
        private sealed class BlockState
        {
            public byte[] Instrument = new byte[0];
            public BitArray Known = new BitArray(0);
        }

        private readonly bool m_UseBlockState;
        private readonly Dictionary<MemoryTypeID, BlockState> m_States = new Dictionary<MemoryTypeID, BlockState>();
        private readonly Dictionary<MemoryTypeID, IMemoryBlockData> m_Roots = new Dictionary<MemoryTypeID, IMemoryBlockData>();
        private readonly Dictionary<MemoryTypeID, MemoryTypeID> m_RootOfBlock = new Dictionary<MemoryTypeID, MemoryTypeID>();

        public PhysicalMemoryBlockCollectionNew() : this(true)
        {
        }

        private PhysicalMemoryBlockCollectionNew(bool useBlockState)
        {
            m_UseBlockState = useBlockState;
        }

        #region State access

        private static int BytesPerWord(IMemoryBlockData block)
        {
            return MemoryBlockBase.GetBytesPerWord(block.MemoryBlockSpecification);
        }

        /// <summary>
        /// The physical block that holds the bytes of the block, and the block's first byte in it.
        /// </summary>
        private IMemoryBlockData Locate(IMemoryBlockData block, int startByte, int length, out int rootOffset)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            if (startByte < 0 || length < 0 || startByte + length > block.Length)
            {
                throw new ArgumentOutOfRangeException("startByte", "The bytes lie outside memory block " + block.MemoryBlockSpecification.MemoryName + ".");
            }
            IMemoryBlockData root = block;
            long position = 0;
            IMemoryBlockData parent = root.ParentBlockData;
            while (parent != null && parent != block)
            {
                position += ((long)root.MemoryBlockSpecification.BaseInstrumentAddress - parent.MemoryBlockSpecification.BaseInstrumentAddress) * BytesPerWord(parent);
                root = parent;
                parent = root.ParentBlockData;
            }
            rootOffset = checked((int)position + startByte);
            MemoryTypeID rootType = root.MemoryBlockSpecification.MemoryType;
            m_Roots[rootType] = root;
            m_RootOfBlock[block.MemoryBlockSpecification.MemoryType] = rootType;
            return root;
        }

        private MemoryBlockDefinition Delegate(IMemoryBlockData root)
        {
            return m_UseBlockState ? root as MemoryBlockDefinition : null;
        }

        private BlockState State(MemoryTypeID rootType, int size)
        {
            BlockState state;
            if (!m_States.TryGetValue(rootType, out state))
            {
                state = new BlockState();
                m_States.Add(rootType, state);
            }
            if (state.Instrument.Length < size)
            {
                Array.Resize(ref state.Instrument, size);
                state.Known.Length = size;
            }
            return state;
        }

        private byte[] GetInstrument(IMemoryBlockData root, int offset, int length)
        {
            byte[] bytes = new byte[length];
            MemoryBlockDefinition definition = Delegate(root);
            if (definition != null)
            {
                definition.GetInstrumentDataRange(offset, ref bytes, 0, length);
            }
            else
            {
                Array.Copy(State(root.MemoryBlockSpecification.MemoryType, root.Length).Instrument, offset, bytes, 0, length);
            }
            return bytes;
        }

        private void SetInstrument(IMemoryBlockData root, int offset, byte[] source, int sourceOffset, int length)
        {
            MemoryBlockDefinition definition = Delegate(root);
            if (definition != null)
            {
                byte[] bytes = new byte[length];
                Array.Copy(source, sourceOffset, bytes, 0, length);
                definition.SetInstrumentDataRange(offset, bytes, 0, length);
            }
            else
            {
                Array.Copy(source, sourceOffset, State(root.MemoryBlockSpecification.MemoryType, root.Length).Instrument, offset, length);
            }
        }

        private BitArray GetKnown(IMemoryBlockData root, int offset, int length)
        {
            MemoryBlockDefinition definition = Delegate(root);
            if (definition != null)
            {
                return definition.GetInstrumentKnownRange(offset, length);
            }
            BitArray all = State(root.MemoryBlockSpecification.MemoryType, root.Length).Known;
            BitArray known = new BitArray(length);
            for (int i = 0; i < length; i++)
            {
                known[i] = all[offset + i];
            }
            return known;
        }

        private void SetKnown(IMemoryBlockData root, int offset, BitArray known)
        {
            MemoryBlockDefinition definition = Delegate(root);
            if (definition != null)
            {
                definition.SetInstrumentKnownRange(known, offset, known.Length);
                return;
            }
            BitArray all = State(root.MemoryBlockSpecification.MemoryType, root.Length).Known;
            for (int i = 0; i < known.Length; i++)
            {
                all[offset + i] = known[i];
            }
        }

        /// <summary>
        /// Per byte of the range: true where the data differs from the instrument or is unknown there.
        /// </summary>
        private bool[] DirtyBytes(IMemoryBlockData block, int startByte, int length)
        {
            int rootOffset;
            IMemoryBlockData root = Locate(block, startByte, length, out rootOffset);
            byte[] data = root.Read(rootOffset, length);
            byte[] instrument = GetInstrument(root, rootOffset, length);
            BitArray known = GetKnown(root, rootOffset, length);
            bool[] dirty = new bool[length];
            for (int i = 0; i < length; i++)
            {
                dirty[i] = !known[i] || data[i] != instrument[i];
            }
            return dirty;
        }

        /// <summary>
        /// Per word of the block: true where some byte of the word is dirty.
        /// </summary>
        private bool[] DirtyWords(IMemoryBlockData block)
        {
            int size = BytesPerWord(block);
            bool[] dirtyBytes = DirtyBytes(block, 0, block.Length);
            bool[] dirty = new bool[block.Length / size];
            for (int i = 0; i < dirtyBytes.Length && i / size < dirty.Length; i++)
            {
                dirty[i / size] |= dirtyBytes[i];
            }
            return dirty;
        }

        private static MemoryRange NewRange(IMemoryBlockData block)
        {
            MemoryRange range = new MemoryRange();
            range.MemoryTypeID = block.MemoryBlockSpecification.MemoryType;
            range.MemoryTypeName = block.MemoryBlockSpecification.MemoryName;
            return range;
        }

        #endregion

        #region IPhysicalMemoryBlockCollection

        /// <summary>
        /// Records bytes read from the instrument: they go into the block's data and become the known
        /// instrument state of those bytes.
        /// </summary>
        public void SetDataRange(IMemoryBlockData memBlock, int byteOffset, byte[] srcbuffer, int srcbyteOffset, int length)
        {
            int rootOffset;
            IMemoryBlockData root = Locate(memBlock, byteOffset, length, out rootOffset);
            memBlock.SetDataRange(byteOffset, srcbuffer, srcbyteOffset, length);
            SetInstrument(root, rootOffset, srcbuffer, srcbyteOffset, length);
            SetKnown(root, rootOffset, new BitArray(length, true));
        }

        /// <summary>
        /// The runs of dirty words, in the block's words.
        /// </summary>
        public List<MemoryRange> FindModifiedRanges(IMemoryBlockData memBlock)
        {
            List<MemoryRange> ranges = new List<MemoryRange>();
            bool[] dirty = DirtyWords(memBlock);
            int word = 0;
            while (word < dirty.Length)
            {
                if (!dirty[word])
                {
                    word++;
                    continue;
                }
                int first = word;
                while (word < dirty.Length && dirty[word])
                {
                    word++;
                }
                MemoryRange range = NewRange(memBlock);
                range.StartAddress = (uint)first;
                range.Length = (uint)(word - first);
                ranges.Add(range);
            }
            return ranges;
        }

        /// <summary>
        /// The words from the first to the last dirty word; Length 0 when no word is dirty.
        /// </summary>
        public MemoryRange FindSmallestModifiedRange(IMemoryBlockData memBlock)
        {
            MemoryRange range = NewRange(memBlock);
            bool[] dirty = DirtyWords(memBlock);
            int first = Array.IndexOf(dirty, true);
            if (first >= 0)
            {
                int last = Array.LastIndexOf(dirty, true);
                range.StartAddress = (uint)first;
                range.Length = (uint)(last - first + 1);
            }
            return range;
        }

        public bool IsLocationDirty(IMemoryBlockData memBlock, uint address)
        {
            int size = BytesPerWord(memBlock);
            return Array.IndexOf(DirtyBytes(memBlock, checked((int)address * size), size), true) >= 0;
        }

        public bool IsLocationStateKnown(IMemoryBlockData memBlock, uint address)
        {
            int size = BytesPerWord(memBlock);
            int rootOffset;
            IMemoryBlockData root = Locate(memBlock, checked((int)address * size), size, out rootOffset);
            BitArray known = GetKnown(root, rootOffset, size);
            for (int i = 0; i < size; i++)
            {
                if (!known[i])
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsBlockStateKnown(IMemoryBlockData memBlock)
        {
            int rootOffset;
            IMemoryBlockData root = Locate(memBlock, 0, memBlock.Length, out rootOffset);
            BitArray known = GetKnown(root, rootOffset, memBlock.Length);
            for (int i = 0; i < known.Length; i++)
            {
                if (!known[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Records that the block's bytes have been written to the instrument. Without forceWrite only
        /// bytes whose instrument state was known are updated (a write of the modified locations sends
        /// no byte of unknown state); with forceWrite every byte of the range was sent and becomes known.
        /// </summary>
        public void UpdateInstrumentState(IMemoryBlockData memBlock, int byteOffset, int length, bool forceWrite)
        {
            int rootOffset;
            IMemoryBlockData root = Locate(memBlock, byteOffset, length, out rootOffset);
            byte[] data = root.Read(rootOffset, length);
            byte[] instrument = GetInstrument(root, rootOffset, length);
            BitArray known = GetKnown(root, rootOffset, length);
            for (int i = 0; i < length; i++)
            {
                if (forceWrite || known[i])
                {
                    instrument[i] = data[i];
                    known[i] = true;
                }
            }
            SetInstrument(root, rootOffset, instrument, 0, length);
            SetKnown(root, rootOffset, known);
        }

        public void UpdateInstrumentState(IMemoryBlockData memBlock, MemoryRange range, bool forceWrite)
        {
            int size = BytesPerWord(memBlock);
            int start = checked((int)memBlock.GetRangeEffectiveStart(range) * size);
            int length = checked((int)memBlock.GetRangeLengthInWords(range) * size);
            UpdateInstrumentState(memBlock, start, Math.Min(length, memBlock.Length - start), forceWrite);
        }

        public bool IsDataModified(IMemoryBlockData memBlock)
        {
            return Array.IndexOf(DirtyBytes(memBlock, 0, memBlock.Length), true) >= 0;
        }

        /// <summary>
        /// The instrument values of lengthOfRange bytes from byte startAddress of the block.
        /// </summary>
        public byte[] GetInstrumentDataRange(IMemoryBlockData memDef, int startAddress, int lengthOfRange)
        {
            int rootOffset;
            IMemoryBlockData root = Locate(memDef, startAddress, lengthOfRange, out rootOffset);
            return GetInstrument(root, rootOffset, lengthOfRange);
        }

        /// <summary>
        /// Copies the data and the instrument state of the source block into the destination block
        /// (e.g. a RAM block just read into its EEPROM mirror). The blocks must have the same length,
        /// word size and byte order.
        /// </summary>
        public void Copy(IMemoryBlockDataCollection memBlocks, MemoryTypeID sourceType, MemoryTypeID destType)
        {
            IMemoryBlockData source = memBlocks.CreateOrFind(sourceType);
            IMemoryBlockData destination = memBlocks.CreateOrFind(destType);
            if (source == null || destination == null)
            {
                throw new EngineeringException("PhysicalMemoryBlockCollectionNew.Copy: Memory block id not found");
            }
            CopyBlock(source, this, destination);
        }

        private void CopyBlock(IMemoryBlockData source, PhysicalMemoryBlockCollectionNew sourceState, IMemoryBlockData destination)
        {
            IMemoryBlockSpecification from = source.MemoryBlockSpecification;
            IMemoryBlockSpecification to = destination.MemoryBlockSpecification;
            if (source.Length != destination.Length || from.BitsPerWord != to.BitsPerWord || from.IsBigEndian != to.IsBigEndian)
            {
                throw new EngineeringException("PhysicalMemoryBlockCollectionNew.Copy: Block Size mismatch.");
            }
            int length = source.Length;
            if (source != destination)
            {
                destination.SetDataRange(0, source.Read(0, length), 0, length);
            }
            int sourceOffset;
            IMemoryBlockData sourceRoot = sourceState.Locate(source, 0, length, out sourceOffset);
            byte[] instrument = sourceState.GetInstrument(sourceRoot, sourceOffset, length);
            BitArray known = sourceState.GetKnown(sourceRoot, sourceOffset, length);
            int destinationOffset;
            IMemoryBlockData destinationRoot = Locate(destination, 0, length, out destinationOffset);
            SetInstrument(destinationRoot, destinationOffset, instrument, 0, length);
            SetKnown(destinationRoot, destinationOffset, known);
        }

        /// <summary>
        /// A copy of the state of the physical blocks behind the given blocks, kept in its own tables.
        /// </summary>
        private PhysicalMemoryBlockCollectionNew CreateSnapshot(IEnumerable<IMemoryBlockData> blocks)
        {
            PhysicalMemoryBlockCollectionNew snapshot = new PhysicalMemoryBlockCollectionNew(false);
            foreach (IMemoryBlockData block in blocks)
            {
                int offset;
                IMemoryBlockData root = Locate(block, 0, block.Length, out offset);
                int rootOffset;
                snapshot.Locate(root, 0, root.Length, out rootOffset);
                snapshot.SetInstrument(root, 0, GetInstrument(root, 0, root.Length), 0, root.Length);
                snapshot.SetKnown(root, 0, GetKnown(root, 0, root.Length));
            }
            return snapshot;
        }

        /// <summary>
        /// Takes the state of the requested RAM blocks (and of their EEPROM blocks) into the
        /// transaction, then records the blocks of the target as written, as the write will make them.
        /// The protocol writes from the transaction's copy of the state; if the write fails,
        /// RestoreInstrumentStateGivenFailedTransaction puts that copy back.
        /// </summary>
        public IMemoryWriteTransaction CaptureWriteTransaction(IFirmwareData fwDef, MemoryTypeID[] ramBlocksToCapture, WriteTransactionTarget transactionTarget, bool forceWrite)
        {
            IMemoryBlockDataCollection blocks = fwDef.MemoryBlockCollection;
            IMemoryBlockMap ramEepromMap = fwDef.FirmwareSpecification.RamEepromSpecification;
            // The instrument-memory targets of the data model name the same three writes: the live
            // (RAM) blocks, their non-volatile (EEPROM) blocks, or the live blocks committed to them.
            bool nonVolatileOnly = transactionTarget == WriteTransactionTarget.NonVolatile || transactionTarget == WriteTransactionTarget.NonVolatileInstrumentMemory;
            bool commit = transactionTarget == WriteTransactionTarget.VolatileCopiedToNonVolatile || transactionTarget == WriteTransactionTarget.LiveAndNonVolatileInstrumentMemory;
            bool toVolatile = commit || transactionTarget == WriteTransactionTarget.Volatile || transactionTarget == WriteTransactionTarget.LiveInstrumentMemory;
            bool toNonVolatile = commit || nonVolatileOnly;

            List<IMemoryBlockData> involved = new List<IMemoryBlockData>();
            foreach (MemoryTypeID id in ramBlocksToCapture)
            {
                IMemoryBlockData block = blocks.CreateOrFind(id);
                if (block == null)
                {
                    throw new EngineeringException("PhysicalMemoryBlockCollectionNew.CaptureWriteTransaction: Memory block id not found");
                }
                involved.Add(block);
                IMemoryBlockData nonVolatile = NonVolatileBlock(blocks, ramEepromMap, id);
                if (nonVolatile != null)
                {
                    involved.Add(nonVolatile);
                }
            }
            PhysicalMemoryBlockCollectionNew snapshot = CreateSnapshot(involved);

            List<MemoryTypeID> nonVolatileBlocksToWrite = new List<MemoryTypeID>();
            foreach (MemoryTypeID id in ramBlocksToCapture)
            {
                IMemoryBlockData block = blocks.CreateOrFind(id);
                if (toVolatile)
                {
                    UpdateInstrumentState(block, 0, block.Length, forceWrite);
                }
                IMemoryBlockData nonVolatile = NonVolatileBlock(blocks, ramEepromMap, id);
                if (toNonVolatile && nonVolatile != null)
                {
                    nonVolatileBlocksToWrite.Add(ramEepromMap[id]);
                    UpdateInstrumentState(nonVolatile, 0, nonVolatile.Length, forceWrite);
                }
            }

            MemoryTypeID[] blocksToWrite = nonVolatileOnly ? nonVolatileBlocksToWrite.ToArray() : ramBlocksToCapture;
            return new MemoryDataWriteTransaction(blocksToWrite, blocks, snapshot, ramEepromMap, commit);
        }

        private static IMemoryBlockData NonVolatileBlock(IMemoryBlockDataCollection blocks, IMemoryBlockMap ramEepromMap, MemoryTypeID id)
        {
            return ramEepromMap != null && ramEepromMap.ContainsKey(id) ? blocks.CreateOrFind(ramEepromMap[id]) : null;
        }

        /// <summary>
        /// Puts back the instrument state that the failed transaction captured, so that its data is
        /// not taken as written.
        /// </summary>
        public void RestoreInstrumentStateGivenFailedTransaction(IFirmwareData fwDef, IMemoryWriteTransaction failedTransaction)
        {
            MemoryDataWriteTransaction dataTransaction = failedTransaction as MemoryDataWriteTransaction;
            if (dataTransaction == null)
            {
                MemoryBlockCollection definitions = fwDef.MemoryBlockCollection as MemoryBlockCollection;
                if (definitions == null)
                {
                    throw new ArgumentException("The transaction was not captured from firmware data.", "failedTransaction");
                }
                definitions.RestoreInstrumentStateGivenFailedTransaction(failedTransaction);
                return;
            }
            PhysicalMemoryBlockCollectionNew snapshot = dataTransaction.LiveMemoryBlocks;
            foreach (IMemoryBlockData root in snapshot.m_Roots.Values)
            {
                int rootOffset;
                Locate(root, 0, root.Length, out rootOffset);
                SetInstrument(root, 0, snapshot.GetInstrument(root, 0, root.Length), 0, root.Length);
                SetKnown(root, 0, snapshot.GetKnown(root, 0, root.Length));
            }
        }

        /// <summary>
        /// A transaction that reads the blocks into a copy (for firmware definitions a transaction
        /// clone of their blocks) with an instrument state of its own; ApplyReadTransaction takes
        /// the result over.
        /// </summary>
        public IMemoryReadTransaction CreateReadTransaction(IFirmwareData fwdef, MemoryTypeID[] blocksToRead, bool updateEEPROMState)
        {
            MemoryBlockCollection definitions = fwdef.MemoryBlockCollection as MemoryBlockCollection;
            IMemoryBlockDataCollection readInto = definitions != null ? definitions.CreateTransactionClone() : fwdef.MemoryBlockCollection;
            return new MemoryDataReadTransaction(blocksToRead, readInto, new PhysicalMemoryBlockCollectionNew(false),
                fwdef.FirmwareSpecification.RamEepromSpecification, updateEEPROMState);
        }

        /// <summary>
        /// Takes over the data and instrument state of every block the transaction read. A map sends
        /// the read of a memory type to the listed memory types instead; with UpdateEEPROMState the
        /// EEPROM block of a RAM block that was read is made a copy of it.
        /// </summary>
        public void ApplyReadTransaction(IFirmwareData fwdef, IMemoryReadTransaction memoryReadTransaction, IDictionary<MemoryTypeID, MemoryTypeID[]> blocksToApplyReadToMap = null)
        {
            MemoryDataReadTransaction dataTransaction = memoryReadTransaction as MemoryDataReadTransaction;
            if (dataTransaction == null)
            {
                MemoryBlockCollection definitions = fwdef.MemoryBlockCollection as MemoryBlockCollection;
                if (definitions == null)
                {
                    throw new ArgumentException("The transaction was not created for firmware data.", "memoryReadTransaction");
                }
                definitions.ApplyReadTransaction(memoryReadTransaction);
                return;
            }
            IMemoryBlockMap ramEepromMap = fwdef.FirmwareSpecification.RamEepromSpecification;
            foreach (MemoryTypeID id in dataTransaction.BlocksReadByID)
            {
                IMemoryBlockData readBlock = dataTransaction.MemoryBlockCollection.CreateOrFind(id);
                if (readBlock == null)
                {
                    continue;
                }
                MemoryTypeID[] targets;
                if (blocksToApplyReadToMap == null || !blocksToApplyReadToMap.TryGetValue(id, out targets))
                {
                    targets = new[] { id };
                }
                foreach (MemoryTypeID target in targets)
                {
                    IMemoryBlockData block = fwdef.MemoryBlockCollection.CreateOrFind(target);
                    if (block != null)
                    {
                        CopyBlock(readBlock, dataTransaction.LiveMemoryBlocks, block);
                    }
                }
                if (dataTransaction.UpdateEEPROMState && ramEepromMap != null && ramEepromMap.ContainsKey(id))
                {
                    Copy(fwdef.MemoryBlockCollection, id, ramEepromMap[id]);
                }
            }
        }

        #endregion

        #region Physical memory window

        /// <summary>
        /// The state of the physical block behind the memory type, for sending with a remote call:
        /// its memory type, byte count, the instrument bytes and one byte per known flag. Empty when
        /// nothing is known of the memory type yet.
        /// </summary>
        public byte[] SerializePhysicalMemoryWindow(MemoryTypeID memtype)
        {
            MemoryTypeID rootType;
            IMemoryBlockData root;
            if (!m_RootOfBlock.TryGetValue(memtype, out rootType) || !m_Roots.TryGetValue(rootType, out root))
            {
                return new byte[0];
            }
            byte[] instrument = GetInstrument(root, 0, root.Length);
            BitArray known = GetKnown(root, 0, root.Length);
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((int)rootType);
                writer.Write(instrument.Length);
                writer.Write(instrument);
                for (int i = 0; i < known.Length; i++)
                {
                    writer.Write((byte)(known[i] ? 1 : 0));
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Takes over a window made by SerializePhysicalMemoryWindow; an empty window changes nothing.
        /// </summary>
        public void DeserializePhysicalMemoryWindow(byte[] window)
        {
            if (window == null || window.Length == 0)
            {
                return;
            }
            using (BinaryReader reader = new BinaryReader(new MemoryStream(window)))
            {
                MemoryTypeID rootType = (MemoryTypeID)reader.ReadInt32();
                int length = reader.ReadInt32();
                byte[] instrument = reader.ReadBytes(length);
                byte[] knownBytes = reader.ReadBytes(length);
                if (instrument.Length != length || knownBytes.Length != length)
                {
                    throw new EngineeringException("PhysicalMemoryBlockCollectionNew: the memory window is incomplete.");
                }
                BitArray known = new BitArray(length);
                for (int i = 0; i < length; i++)
                {
                    known[i] = knownBytes[i] != 0;
                }
                IMemoryBlockData root;
                if (m_Roots.TryGetValue(rootType, out root))
                {
                    int count = Math.Min(length, root.Length);
                    SetInstrument(root, 0, instrument, 0, count);
                    BitArray part = new BitArray(count);
                    for (int i = 0; i < count; i++)
                    {
                        part[i] = known[i];
                    }
                    SetKnown(root, 0, part);
                }
                else
                {
                    BlockState state = State(rootType, length);
                    Array.Copy(instrument, state.Instrument, length);
                    for (int i = 0; i < length; i++)
                    {
                        state.Known[i] = known[i];
                    }
                    m_RootOfBlock[rootType] = rootType;
                }
            }
        }

        #endregion
    }
}
