using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary>
    /// One memory block of the firmware: its layout (IMemoryBlockSpecification), its data, and the
    /// state last known to be in the instrument, byte by byte.
    /// </summary>
    /// <remarks>
    /// A block with a parent block overlays the parent's memory: its data and instrument state are
    /// the parent's bytes from (BaseInstrumentAddress - parent.BaseInstrumentAddress) parent words on.
    /// The parent is the block given to AssignBlock, else the block of ParentMemoryType in
    /// ParentCollection. A block without a parent keeps its own bytes, Length of them (or
    /// BufferLengthInWords words when Length is 0).
    /// A byte is dirty when its instrument state is unknown or differs from the data.
    /// Word addresses count words of this block from its start; byte offsets count bytes from its
    /// start.
    /// </remarks>
    public partial class MemoryBlockDefinition : IMemoryBlockSpecification, IMemoryBlockData
    {
        #region Data Members

        private bool m_Allocated;
        private uint m_BaseInstrumentAddress;
        private int m_BitsPerWord;
        private int m_BufferLengthInWords;
        private string m_Description = string.Empty;
        private uint m_DeviceAddress;
        private bool m_IsBigEndian;
        private uint m_Length;
        private MemoryGroupID m_MemoryGroup;
        private MemoryTypeID m_MemoryType;
        private string m_MemoryName;
        private MemoryTypeID m_ParentMemoryType;
        private string m_ParentMemoryName;
        private uint m_VirtualAddress;
        private bool m_DefinitionModified;
        private string m_SourceFile;
        private MemoryBlockCollection m_ParentCollection;
        private MemoryBlockDefinition m_ParentBlock;

        private byte[] m_Data;
        private byte[] m_InstrumentData;
        private BitArray m_InstrumentKnown;

        private bool m_DataChangedEventEnable = true;
        private readonly ChildDataChangedHandlers m_ChildMemoryBlockDataChanged = new ChildDataChangedHandlers();
        private readonly Dictionary<uint, List<IMemoryBlockUpdater>> m_Updaters = new Dictionary<uint, List<IMemoryBlockUpdater>>();

        #endregion

        #region Constructors

        public MemoryBlockDefinition()
        {
        }

        public MemoryBlockDefinition(uint length, int bitsPerWord, bool isBigEndian)
        {
            m_Length = length;
            m_BitsPerWord = bitsPerWord;
            m_IsBigEndian = isBigEndian;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when MemoryType or MemoryName changes.
        /// </summary>
        public event MemoryBlockIdChangedEventHandler MemoryBlockIdChanged;

        /// <summary>
        /// Raised when words of the data are written, unless the event is suspended.
        /// </summary>
        public event MemoryBlockDataChangedEventHandler MemoryBlockDataChanged;

        /// <summary>
        /// Handlers by word address, raised with MemoryBlockDataChanged when that word is written.
        /// Use as ChildMemoryBlockDataChanged[address] += handler.
        /// </summary>
        public ChildDataChangedHandlers ChildMemoryBlockDataChanged
        {
            get { return m_ChildMemoryBlockDataChanged; }
        }

        /// <summary>
        /// False while the data-changed events are suspended.
        /// </summary>
        public bool DataChangedEventEnable
        {
            get { return m_DataChangedEventEnable; }
        }

        public void SuspendMemoryBlockDataChangedEvent()
        {
            m_DataChangedEventEnable = false;
        }

        public void ResumeMemoryBlockDataChangedEvent()
        {
            m_DataChangedEventEnable = true;
        }

        #endregion

        #region Static name lookups

        /// <summary>
        /// The name of a memory type, from the enum or from names the definition files added to
        /// MemoryTypeIDStrings; null when there is none.
        /// </summary>
        public static string GetMemoryTypeName(MemoryTypeID memType)
        {
            IDictionary map = MemoryTypeIDStrings.Instance.EnumToStringMap;
            string name = (string)map[memType];
            if (name == null)
            {
                name = (string)map[(int)memType];
            }
            return name;
        }

        /// <summary>
        /// The memory type number of a block name, or -1 when MemoryTypeIDStrings does not know the
        /// name.
        /// </summary>
        public static int GetIdOfMemoryString(string memoryName)
        {
            IDictionary map = MemoryTypeIDStrings.Instance.StringToEnumMap;
            if (memoryName == null || !map.Contains(memoryName))
            {
                return -1;
            }
            return Convert.ToInt32(map[memoryName]);
        }

        #endregion

        #region Definition properties

        public bool Allocated
        {
            get { return m_Allocated; }
            set
            {
                if (m_Allocated != value)
                {
                    DefinitionModified = true;
                    m_Allocated = value;
                }
            }
        }

        public uint BaseInstrumentAddress
        {
            get { return m_BaseInstrumentAddress; }
            set
            {
                if (m_BaseInstrumentAddress != value)
                {
                    DefinitionModified = true;
                    m_BaseInstrumentAddress = value;
                }
            }
        }

        public int BitsPerWord
        {
            get { return m_BitsPerWord; }
            set
            {
                if (m_BitsPerWord != value)
                {
                    DefinitionModified = true;
                    m_BitsPerWord = value;
                }
            }
        }

        /// <summary>
        /// When no word count is set, a block that has a byte length holds Length / bytes-per-word words.
        /// </summary>
        public int BufferLengthInWords
        {
            get { return m_BufferLengthInWords == 0 && m_Length > 0 ? (int)m_Length / BytesPerWord : m_BufferLengthInWords; }
            set
            {
                if (m_BufferLengthInWords != value)
                {
                    DefinitionModified = true;
                    m_BufferLengthInWords = value;
                }
            }
        }

        public string Description
        {
            get { return m_Description; }
            set
            {
                if (m_Description != value)
                {
                    DefinitionModified = true;
                    m_Description = value ?? string.Empty;
                }
            }
        }

        public uint DeviceAddress
        {
            get { return m_DeviceAddress; }
            set
            {
                if (m_DeviceAddress != value)
                {
                    DefinitionModified = true;
                    m_DeviceAddress = value;
                }
            }
        }

        public bool IsBigEndian
        {
            get { return m_IsBigEndian; }
            set
            {
                if (m_IsBigEndian != value)
                {
                    DefinitionModified = true;
                    m_IsBigEndian = value;
                }
            }
        }

        /// <summary>
        /// Size of the block in bytes.
        /// </summary>
        public uint Length
        {
            get { return m_Length; }
            set
            {
                if (m_Length != value)
                {
                    DefinitionModified = true;
                    m_Length = value;
                }
            }
        }

        public uint VirtualAddress
        {
            get { return m_VirtualAddress; }
            set
            {
                if (m_VirtualAddress != value)
                {
                    DefinitionModified = true;
                    m_VirtualAddress = value;
                }
            }
        }

        public MemoryGroupID MemoryGroup
        {
            get { return m_MemoryGroup; }
            set
            {
                if (m_MemoryGroup != value)
                {
                    DefinitionModified = true;
                    m_MemoryGroup = value;
                }
            }
        }

        public int MemoryGroupID
        {
            get { return (int)m_MemoryGroup; }
        }

        /// <summary>
        /// The name of MemoryGroup. Setting a name the MemoryGroupID enum lacks adds it to
        /// MemoryGroupIDStrings with a new number.
        /// </summary>
        public string MemoryGroupName
        {
            get
            {
                IDictionary map = MemoryGroupIDStrings.Instance.EnumToStringMap;
                return (string)(map[m_MemoryGroup] ?? map[(int)m_MemoryGroup]);
            }
            set
            {
                MemoryGroup = (MemoryGroupID)MemoryGroupIDStrings.Instance.AddStringIfNeeded(value);
            }
        }

        /// <summary>
        /// The memory type of the block. Its name follows when MemoryTypeIDStrings knows one.
        /// </summary>
        public MemoryTypeID MemoryType
        {
            get { return m_MemoryType; }
            set
            {
                if (m_MemoryType != value)
                {
                    string newName = GetMemoryTypeName(value);
                    SetIdentity(value, newName ?? m_MemoryName);
                }
            }
        }

        /// <summary>
        /// The name of the block. A name MemoryTypeIDStrings knows also sets MemoryType; any other
        /// name is kept beside the current MemoryType.
        /// </summary>
        public string MemoryName
        {
            get { return m_MemoryName ?? GetMemoryTypeName(m_MemoryType); }
            set
            {
                if (MemoryName != value)
                {
                    int id = GetIdOfMemoryString(value);
                    SetIdentity(id != -1 ? (MemoryTypeID)id : m_MemoryType, value);
                }
            }
        }

        public int MemoryID
        {
            get { return (int)m_MemoryType; }
        }

        /// <summary>
        /// The block this one overlays. A parent given by a known name wins over the number.
        /// </summary>
        public MemoryTypeID ParentMemoryType
        {
            get
            {
                int id = GetIdOfMemoryString(m_ParentMemoryName);
                return id != -1 ? (MemoryTypeID)id : m_ParentMemoryType;
            }
            set
            {
                if (ParentMemoryType != value)
                {
                    DefinitionModified = true;
                    m_ParentMemoryType = value;
                    m_ParentMemoryName = GetMemoryTypeName(value);
                }
            }
        }

        public string ParentMemoryName
        {
            get { return m_ParentMemoryName ?? GetMemoryTypeName(m_ParentMemoryType); }
            set
            {
                if (m_ParentMemoryName != value)
                {
                    DefinitionModified = true;
                    m_ParentMemoryName = value;
                }
            }
        }

        public int ParentMemoryId
        {
            get { return (int)ParentMemoryType; }
        }

        public bool DefinitionModified
        {
            get { return m_DefinitionModified; }
            set { m_DefinitionModified = value; }
        }

        public MemoryBlockCollection ParentCollection
        {
            get { return m_ParentCollection; }
            set { m_ParentCollection = value; }
        }

        public string SourceFile
        {
            get { return m_SourceFile; }
        }

        public void SetSourcefile(string sourceFile)
        {
            m_SourceFile = sourceFile;
        }

        public IMemoryBlockSpecification MemoryBlockSpecification
        {
            get { return this; }
        }

        public IMemoryBlockData ParentBlockData
        {
            get { return ParentBlock; }
        }

        public int Size
        {
            get { return StorageLength; }
        }

        int Zenrovio.Framework.IO.IByteBuffer.Length
        {
            get { return StorageLength; }
        }

        public override string ToString()
        {
            return MemoryName;
        }

        private void SetIdentity(MemoryTypeID newType, string newName)
        {
            int oldId = (int)m_MemoryType;
            string oldName = MemoryName;
            m_MemoryType = newType;
            m_MemoryName = newName;
            DefinitionModified = true;
            MemoryBlockIdChangedEventHandler handler = MemoryBlockIdChanged;
            if (handler != null)
            {
                handler(this, new MemoryBlockIdChangedEventArgs(oldId, oldName, (int)newType, MemoryName));
            }
        }

        #endregion

        #region Parent block

        /// <summary>
        /// Makes the block overlay the given parent block; null leaves it to ParentMemoryType.
        /// </summary>
        public void AssignBlock(MemoryBlockDefinition parent)
        {
            m_ParentBlock = parent;
        }

        private MemoryBlockDefinition ParentBlock
        {
            get
            {
                if (m_ParentBlock != null)
                {
                    return m_ParentBlock;
                }
                MemoryTypeID parentType = ParentMemoryType;
                if (parentType != MemoryTypeID.Undefined && m_ParentCollection != null)
                {
                    MemoryBlockDefinition parent = m_ParentCollection.Find(parentType);
                    if (parent != this)
                    {
                        return parent;
                    }
                }
                return null;
            }
        }

        public IMemoryBlockSpecification GetParentBlockSpecification()
        {
            return (IMemoryBlockSpecification)ParentBlock ?? this;
        }

        /// <summary>
        /// The parent word address of a word address of this block, relative to the parent's start.
        /// With the same word size it is the address plus the distance of the bases; otherwise the
        /// address is first scaled to parent words, e.g. 8-bit word 5 in a 16-bit parent is word 2.
        /// </summary>
        public uint CalcParentAddress(uint address)
        {
            MemoryBlockDefinition parent = ParentBlock;
            if (parent == null)
            {
                return address;
            }
            uint mappedAddress = address;
            if (BitsPerWord != parent.BitsPerWord)
            {
                mappedAddress = (uint)((ulong)BitsPerWord * address / (uint)parent.BitsPerWord);
            }
            return mappedAddress + BaseInstrumentAddress - parent.BaseInstrumentAddress;
        }

        /// <summary>
        /// The number of parent words that the words startAddress to startAddress + length - 1 of
        /// this block touch.
        /// </summary>
        public uint CalcParentRangeLength(uint startAddress, uint length)
        {
            MemoryBlockDefinition parent = ParentBlock;
            if (parent == null || BitsPerWord == parent.BitsPerWord)
            {
                return length;
            }
            ulong firstBit = (ulong)startAddress * (uint)BitsPerWord;
            ulong endBit = ((ulong)startAddress + length) * (uint)BitsPerWord;
            ulong parentBits = (uint)parent.BitsPerWord;
            return (uint)((endBit + parentBits - 1) / parentBits - firstBit / parentBits);
        }

        /// <summary>
        /// The range's start in this block's words. A range given in words of this block's parent,
        /// or of a child of this block, is converted.
        /// </summary>
        public uint GetRangeEffectiveStart(MemoryRange range)
        {
            MemoryBlockDefinition rangeBlock = RangeBlock(range);
            if (rangeBlock != null && rangeBlock.ParentBlock == this)
            {
                return rangeBlock.CalcParentAddress(range.StartAddress);
            }
            if (rangeBlock != null && rangeBlock == ParentBlock)
            {
                ulong parentWord = range.StartAddress - (BaseInstrumentAddress - rangeBlock.BaseInstrumentAddress);
                return (uint)(parentWord * (uint)rangeBlock.BitsPerWord / (uint)BitsPerWord);
            }
            return range.StartAddress;
        }

        /// <summary>
        /// The range's length in this block's words, converted as GetRangeEffectiveStart does.
        /// </summary>
        public uint GetRangeLengthInWords(MemoryRange range)
        {
            MemoryBlockDefinition rangeBlock = RangeBlock(range);
            if (rangeBlock != null && rangeBlock.ParentBlock == this)
            {
                return rangeBlock.CalcParentRangeLength(range.StartAddress, range.Length);
            }
            if (rangeBlock != null && rangeBlock == ParentBlock)
            {
                ulong bits = (ulong)range.Length * (uint)rangeBlock.BitsPerWord;
                return (uint)((bits + (uint)BitsPerWord - 1) / (uint)BitsPerWord);
            }
            return range.Length;
        }

        private MemoryBlockDefinition RangeBlock(MemoryRange range)
        {
            if (range.MemoryTypeID == m_MemoryType || m_ParentCollection == null)
            {
                return null;
            }
            return m_ParentCollection.Find(range.MemoryTypeID);
        }

        public uint CalcByteAddress(uint dspAddress)
        {
            return (uint)(((dspAddress - BaseInstrumentAddress) * BitsPerWord) / 8);
        }

        #endregion

        #region Storage

        private int BytesPerWord
        {
            get { return BitsPerWord > 0 ? (BitsPerWord + 7) / 8 : 1; }
        }

        private int StorageLength
        {
            get { return m_Length > 0 ? (int)m_Length : BufferLengthInWords * BytesPerWord; }
        }

        /// <summary>
        /// The block that holds the bytes (the topmost parent) and this block's offset in it.
        /// </summary>
        private MemoryBlockDefinition Root(out int offset)
        {
            MemoryBlockDefinition block = this;
            long position = 0;
            MemoryBlockDefinition parent = block.ParentBlock;
            while (parent != null && parent != this)
            {
                position += ((long)block.BaseInstrumentAddress - parent.BaseInstrumentAddress) * parent.BytesPerWord;
                block = parent;
                parent = block.ParentBlock;
            }
            block.EnsureStorage();
            offset = checked((int)position);
            return block;
        }

        private void EnsureStorage()
        {
            int size = StorageLength;
            if (m_Data == null)
            {
                m_Data = new byte[size];
                m_InstrumentData = new byte[size];
                m_InstrumentKnown = new BitArray(size);
            }
            else if (m_Data.Length != size)
            {
                Array.Resize(ref m_Data, size);
                Array.Resize(ref m_InstrumentData, size);
                m_InstrumentKnown.Length = size;
            }
        }

        /// <summary>
        /// Checks that the bytes lie inside this block and inside the memory that holds them, and
        /// returns the holder with the offset of the first byte in it.
        /// </summary>
        private MemoryBlockDefinition Locate(int startByte, int length, out int rootOffset)
        {
            if (startByte < 0 || length < 0 || startByte + length > StorageLength)
            {
                throw new ArgumentOutOfRangeException("startByte", string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Bytes {0} to {1} are outside memory block {2} of {3} bytes.", startByte, startByte + length - 1, MemoryName, StorageLength));
            }
            int offset;
            MemoryBlockDefinition root = Root(out offset);
            rootOffset = offset + startByte;
            if (rootOffset < 0 || rootOffset + length > root.m_Data.Length)
            {
                throw new ArgumentOutOfRangeException("startByte", string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Memory block {0} lies outside its parent block {1}.", MemoryName, root.MemoryName));
            }
            return root;
        }

        private bool IsDirty(MemoryBlockDefinition root, int index)
        {
            return !root.m_InstrumentKnown[index] || root.m_Data[index] != root.m_InstrumentData[index];
        }

        private bool IsRangeDirty(int startByte, int length)
        {
            int offset;
            MemoryBlockDefinition root = Locate(startByte, length, out offset);
            for (int i = 0; i < length; i++)
            {
                if (IsDirty(root, offset + i))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Word access

        /// <summary>
        /// Reads the word at the word address. A setting that caches a newer value for that address
        /// first writes it into the block.
        /// </summary>
        public ulong Data(uint address)
        {
            return Data(address, true);
        }

        /// <summary>
        /// Reads the word at the word address; updateFromUpdaters false reads the block as it is,
        /// without asking the setting registered there to write its cached value first.
        /// </summary>
        public ulong Data(uint address, bool updateFromUpdaters)
        {
            if (updateFromUpdaters)
            {
                UpdateFromUpdaters(address, 1);
            }
            int size = BytesPerWord;
            int offset;
            MemoryBlockDefinition root = Locate(checked((int)address * size), size, out offset);
            ulong value = 0;
            for (int i = 0; i < size; i++)
            {
                byte b = root.m_Data[offset + (IsBigEndian ? i : size - 1 - i)];
                value = (value << 8) | b;
            }
            return value;
        }

        /// <summary>
        /// Writes the word at the word address; bits above BitsPerWord are dropped.
        /// </summary>
        public void Data(uint address, ulong value)
        {
            WriteWord(address, value);
            OnMemoryBlockDataChanged((int)address, 1);
        }

        private void WriteWord(uint address, ulong value)
        {
            int size = BytesPerWord;
            if (BitsPerWord > 0 && BitsPerWord < 64)
            {
                value &= (1UL << BitsPerWord) - 1;
            }
            int offset;
            MemoryBlockDefinition root = Locate(checked((int)address * size), size, out offset);
            for (int i = 0; i < size; i++)
            {
                root.m_Data[offset + (IsBigEndian ? size - 1 - i : i)] = (byte)(value >> (8 * i));
            }
        }

        public void CopyFrom(ushort[] data, int startAddress)
        {
            for (int i = 0; i < data.Length; i++)
            {
                WriteWord((uint)(startAddress + i), data[i]);
            }
            if (data.Length > 0)
            {
                OnMemoryBlockDataChanged(startAddress, data.Length);
            }
        }

        /// <summary>
        /// Registers the object that caches the value at the word address.
        /// </summary>
        public void SetMemoryBlockUpdater(uint address, IMemoryBlockUpdater updater)
        {
            List<IMemoryBlockUpdater> updaters;
            if (!m_Updaters.TryGetValue(address, out updaters))
            {
                updaters = new List<IMemoryBlockUpdater>();
                m_Updaters.Add(address, updaters);
            }
            if (!updaters.Contains(updater))
            {
                updaters.Add(updater);
            }
        }

        private void UpdateFromUpdaters(uint startAddress, uint count)
        {
            if (m_Updaters.Count == 0)
            {
                return;
            }
            foreach (KeyValuePair<uint, List<IMemoryBlockUpdater>> entry in m_Updaters.ToList())
            {
                if (entry.Key >= startAddress && entry.Key - startAddress < count)
                {
                    foreach (IMemoryBlockUpdater updater in entry.Value.ToList())
                    {
                        updater.UpdateMyMemory();
                    }
                }
            }
        }

        private void UpdateFromAllUpdaters()
        {
            UpdateFromUpdaters(0, uint.MaxValue);
        }

        private void OnMemoryBlockDataChanged(int startAddress, int length)
        {
            if (!m_DataChangedEventEnable)
            {
                return;
            }
            MemoryBlockDataChangedEventArgs e = new MemoryBlockDataChangedEventArgs(startAddress, length);
            MemoryBlockDataChangedEventHandler handler = MemoryBlockDataChanged;
            if (handler != null)
            {
                handler(this, e);
            }
            foreach (KeyValuePair<int, MemoryBlockDataChangedEventHandler> entry in m_ChildMemoryBlockDataChanged.Entries)
            {
                if (entry.Value != null && e.IsInRange(entry.Key))
                {
                    entry.Value(this, e);
                }
            }
        }

        private void OnBytesChanged(int startByte, int length)
        {
            if (length > 0)
            {
                int size = BytesPerWord;
                int firstWord = startByte / size;
                int endWord = (startByte + length + size - 1) / size;
                OnMemoryBlockDataChanged(firstWord, endWord - firstWord);
            }
        }

        #endregion

        #region Byte access

        /// <summary>
        /// Copies length bytes of the data, from byte startAddress on, into buffer at offset; a
        /// buffer that is missing or too short is replaced by a long enough one. Returns 0.
        /// </summary>
        public int GetDataRange(int startAddress, ref byte[] buffer, int offset, int length)
        {
            UpdateFromAllUpdaters();
            int rootOffset;
            MemoryBlockDefinition root = Locate(startAddress, length, out rootOffset);
            EnsureBuffer(ref buffer, offset + length);
            Array.Copy(root.m_Data, rootOffset, buffer, offset, length);
            return 0;
        }

        /// <summary>
        /// Copies sizeInWords bytes (a byte count, despite the name) of byteArray, from
        /// streamStartOffset on, into the data at byte startAddress.
        /// </summary>
        public void SetDataRange(int startAddress, byte[] byteArray, int streamStartOffset, int sizeInWords)
        {
            int rootOffset;
            MemoryBlockDefinition root = Locate(startAddress, sizeInWords, out rootOffset);
            Array.Copy(byteArray, streamStartOffset, root.m_Data, rootOffset, sizeInWords);
            OnBytesChanged(startAddress, sizeInWords);
        }

        public byte[] Read(int startByte, int length)
        {
            byte[] bytes = new byte[length];
            GetDataRange(startByte, ref bytes, 0, length);
            return bytes;
        }

        public void Write(byte[] sourceData, int destinationStartByte)
        {
            SetDataRange(destinationStartByte, sourceData, 0, sourceData.Length);
        }

        /// <summary>
        /// Copies the data of the source block into this block, at the source's place: its first byte
        /// goes to the word (source.BaseInstrumentAddress - BaseInstrumentAddress). Instrument state is
        /// not copied.
        /// </summary>
        public void CopyFrom(MemoryBlockDefinition source)
        {
            int start = checked((int)(((long)source.BaseInstrumentAddress - BaseInstrumentAddress) * BytesPerWord));
            int length = Math.Min(source.StorageLength, StorageLength - start);
            byte[] bytes = source.Read(0, Math.Max(length, 0));
            SetDataRange(start, bytes, 0, bytes.Length);
        }

        private static void EnsureBuffer(ref byte[] buffer, int size)
        {
            if (buffer == null)
            {
                buffer = new byte[size];
            }
            else if (buffer.Length < size)
            {
                Array.Resize(ref buffer, size);
            }
        }

        #endregion

        #region Instrument state

        /// <summary>
        /// Copies length bytes of the instrument state, from byte startAddress on, into buffer.
        /// </summary>
        public void GetInstrumentDataRange(int startAddress, ref byte[] buffer, int offset, int length)
        {
            int rootOffset;
            MemoryBlockDefinition root = Locate(startAddress, length, out rootOffset);
            EnsureBuffer(ref buffer, offset + length);
            Array.Copy(root.m_InstrumentData, rootOffset, buffer, offset, length);
        }

        /// <summary>
        /// Sets the instrument state of length bytes from buffer; whether those bytes are known is
        /// left as it is.
        /// </summary>
        public void SetInstrumentDataRange(int startAddress, byte[] buffer, int offset, int length)
        {
            int rootOffset;
            MemoryBlockDefinition root = Locate(startAddress, length, out rootOffset);
            Array.Copy(buffer, offset, root.m_InstrumentData, rootOffset, length);
        }

        /// <summary>
        /// Which of length bytes from byte startAddress have a known instrument state.
        /// </summary>
        public BitArray GetInstrumentKnownRange(int startAddress, int length)
        {
            int rootOffset;
            MemoryBlockDefinition root = Locate(startAddress, length, out rootOffset);
            BitArray known = new BitArray(length);
            for (int i = 0; i < length; i++)
            {
                known[i] = root.m_InstrumentKnown[rootOffset + i];
            }
            return known;
        }

        public void SetInstrumentKnownRange(BitArray knownState, int startAddress, int length)
        {
            int rootOffset;
            MemoryBlockDefinition root = Locate(startAddress, length, out rootOffset);
            for (int i = 0; i < length; i++)
            {
                root.m_InstrumentKnown[rootOffset + i] = knownState[i];
            }
        }

        /// <summary>
        /// Records that the data of the bytes has been written to the instrument. Without forceWrite
        /// only bytes whose instrument state was known are updated, as a write of the modified
        /// locations sends no byte of unknown state; with forceWrite every byte of the range was sent
        /// and becomes known.
        /// </summary>
        public void UpdateInstrumentState(int startAddress, int length, bool forceWrite)
        {
            UpdateFromAllUpdaters();
            int rootOffset;
            MemoryBlockDefinition root = Locate(startAddress, length, out rootOffset);
            for (int i = rootOffset; i < rootOffset + length; i++)
            {
                if (forceWrite || root.m_InstrumentKnown[i])
                {
                    root.m_InstrumentData[i] = root.m_Data[i];
                    root.m_InstrumentKnown[i] = true;
                }
            }
        }

        /// <summary>
        /// True when some byte differs from the instrument or has an unknown instrument state.
        /// </summary>
        public bool IsDataModified
        {
            get
            {
                UpdateFromAllUpdaters();
                return IsRangeDirty(0, StorageLength);
            }
        }

        /// <summary>
        /// True when the word at the word address differs from the instrument or is unknown there.
        /// </summary>
        public bool IsLocationDirty(uint address)
        {
            UpdateFromUpdaters(address, 1);
            return IsRangeDirty(checked((int)address * BytesPerWord), BytesPerWord);
        }

        /// <summary>
        /// Records that the word at the word address has been written to the instrument.
        /// </summary>
        public void MarkLocationClean(uint address)
        {
            int size = BytesPerWord;
            int rootOffset;
            MemoryBlockDefinition root = Locate(checked((int)address * size), size, out rootOffset);
            for (int i = rootOffset; i < rootOffset + size; i++)
            {
                root.m_InstrumentData[i] = root.m_Data[i];
                root.m_InstrumentKnown[i] = true;
            }
        }

        /// <summary>
        /// The words from the first to the last dirty word; Length 0 when none is dirty.
        /// </summary>
        public MemoryRange FindSmallestModifiedRange()
        {
            UpdateFromAllUpdaters();
            MemoryRange range = new MemoryRange();
            range.MemoryTypeID = m_MemoryType;
            int size = BytesPerWord;
            int words = StorageLength / size;
            int first = -1;
            int last = -1;
            for (int word = 0; word < words; word++)
            {
                if (IsRangeDirty(word * size, size))
                {
                    if (first < 0)
                    {
                        first = word;
                    }
                    last = word;
                }
            }
            if (first >= 0)
            {
                range.StartAddress = (uint)first;
                range.Length = (uint)(last - first + 1);
            }
            return range;
        }

        #endregion

        #region Transactions

        /// <summary>
        /// Adds a copy of this block to the transaction collection. A block whose parent is already
        /// in the collection overlays that copy; any other block gets its own copy of its data and
        /// instrument state. Event handlers and updaters are not copied.
        /// </summary>
        public void AddTransactionCloneToCollection(MemoryBlockCollection cloneCollection)
        {
            UpdateFromAllUpdaters();
            MemoryBlockDefinition clone = new MemoryBlockDefinition(m_Length, m_BitsPerWord, m_IsBigEndian);
            clone.m_Allocated = m_Allocated;
            clone.m_BaseInstrumentAddress = m_BaseInstrumentAddress;
            clone.m_BufferLengthInWords = m_BufferLengthInWords;
            clone.m_Description = m_Description;
            clone.m_DeviceAddress = m_DeviceAddress;
            clone.m_VirtualAddress = m_VirtualAddress;
            clone.m_MemoryGroup = m_MemoryGroup;
            clone.m_MemoryType = m_MemoryType;
            clone.m_MemoryName = m_MemoryName;
            clone.m_ParentMemoryType = m_ParentMemoryType;
            clone.m_ParentMemoryName = m_ParentMemoryName;
            clone.m_SourceFile = m_SourceFile;
            clone.m_DefinitionModified = m_DefinitionModified;

            MemoryBlockDefinition parent = ParentBlock;
            MemoryBlockDefinition parentClone = parent != null ? cloneCollection.Find(parent.MemoryID) : null;
            if (parentClone != null)
            {
                clone.m_ParentBlock = parentClone;
            }
            else
            {
                int size = StorageLength;
                int rootOffset;
                MemoryBlockDefinition root = Locate(0, size, out rootOffset);
                clone.m_Data = new byte[size];
                clone.m_InstrumentData = new byte[size];
                clone.m_InstrumentKnown = new BitArray(size);
                Array.Copy(root.m_Data, rootOffset, clone.m_Data, 0, size);
                Array.Copy(root.m_InstrumentData, rootOffset, clone.m_InstrumentData, 0, size);
                for (int i = 0; i < size; i++)
                {
                    clone.m_InstrumentKnown[i] = root.m_InstrumentKnown[rootOffset + i];
                }
                // A clone that holds its own bytes must not look its parent up in the collection.
                clone.m_ParentBlock = null;
                clone.m_ParentMemoryType = MemoryTypeID.Undefined;
                clone.m_ParentMemoryName = null;
            }
            cloneCollection.Add(clone);
        }

        #endregion

        /// <summary>
        /// Data-changed handlers by word address; a missing address reads as null, so that
        /// handlers[address] += handler works for a new address.
        /// </summary>
        public class ChildDataChangedHandlers
        {
            private readonly Dictionary<int, MemoryBlockDataChangedEventHandler> m_Handlers = new Dictionary<int, MemoryBlockDataChangedEventHandler>();

            public MemoryBlockDataChangedEventHandler this[int address]
            {
                get
                {
                    MemoryBlockDataChangedEventHandler handler;
                    m_Handlers.TryGetValue(address, out handler);
                    return handler;
                }
                set
                {
                    if (value == null)
                    {
                        m_Handlers.Remove(address);
                    }
                    else
                    {
                        m_Handlers[address] = value;
                    }
                }
            }

            internal List<KeyValuePair<int, MemoryBlockDataChangedEventHandler>> Entries
            {
                get { return m_Handlers.ToList(); }
            }
        }
    }
}
