using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// The data of one memory block of the firmware data model, laid out as its specification gives
    /// (words of BitsPerWord bits, big- or little-endian). A block with a parent holds no bytes of its
    /// own: it is a view of the parent's bytes from the word (BaseInstrumentAddress - parent's
    /// BaseInstrumentAddress) of the parent on.
    /// </summary>
    public partial class MemoryBlockBase : IMemoryBlockData, ISetTranslatedData
    {
        private readonly IMemoryBlockSpecification m_Specification;
        private readonly IMemoryBlockData m_Parent;
        private readonly byte[] m_Data;

        protected MemoryBlockBase(IMemoryBlockSpecification specification, IMemoryBlockData parent)
        {
            if (specification == null)
            {
                throw new ArgumentNullException("specification");
            }
            m_Specification = specification;
            m_Parent = parent;
            if (parent == null)
            {
                m_Data = new byte[StorageLength];
            }
        }

        /// <summary>
        /// A block for the given specification that is used for one operation only (e.g. to find a
        /// range in the parent's word size); with a parent it reads and writes the parent's bytes.
        /// </summary>
        public static IMemoryBlockData CreateTemporaryBlock(IMemoryBlockSpecification specification, IMemoryBlockData parent)
        {
            return new MemoryBlockBase(specification, parent);
        }

        public IMemoryBlockSpecification MemoryBlockSpecification
        {
            get { return m_Specification; }
        }

        public IMemoryBlockData ParentBlockData
        {
            get { return m_Parent; }
        }

        public int Size
        {
            get { return StorageLength; }
        }

        public int Length
        {
            get { return StorageLength; }
        }

        private int BytesPerWord
        {
            get { return GetBytesPerWord(m_Specification); }
        }

        private int StorageLength
        {
            get { return m_Specification.Length > 0 ? (int)m_Specification.Length : m_Specification.BufferLengthInWords * BytesPerWord; }
        }

        internal static int GetBytesPerWord(IMemoryBlockSpecification specification)
        {
            return specification.BitsPerWord > 0 ? (specification.BitsPerWord + 7) / 8 : 1;
        }

        /// <summary>
        /// The byte in the parent where this block starts.
        /// </summary>
        private int ParentByteOffset
        {
            get
            {
                IMemoryBlockSpecification parent = m_Parent.MemoryBlockSpecification;
                return checked((int)(((long)m_Specification.BaseInstrumentAddress - parent.BaseInstrumentAddress) * GetBytesPerWord(parent)));
            }
        }

        private void CheckRange(int startByte, int length)
        {
            if (startByte < 0 || length < 0 || startByte + length > StorageLength)
            {
                throw new ArgumentOutOfRangeException("startByte", string.Format(CultureInfo.InvariantCulture,
                    "Bytes {0} to {1} are outside memory block {2} of {3} bytes.", startByte, startByte + length - 1, m_Specification.MemoryName, StorageLength));
            }
        }

        public byte[] Read(int startByte, int length)
        {
            CheckRange(startByte, length);
            byte[] bytes = new byte[length];
            if (m_Parent == null)
            {
                Array.Copy(m_Data, startByte, bytes, 0, length);
            }
            else
            {
                m_Parent.GetDataRange(ParentByteOffset + startByte, ref bytes, 0, length);
            }
            return bytes;
        }

        public void Write(byte[] sourceData, int destinationStartByte)
        {
            SetDataRange(destinationStartByte, sourceData, 0, sourceData.Length);
        }

        /// <summary>
        /// Copies length bytes of the data, from byte startAddress on, into buffer at offset. Returns 0.
        /// </summary>
        public int GetDataRange(int startAddress, ref byte[] buffer, int offset, int length)
        {
            byte[] bytes = Read(startAddress, length);
            if (buffer == null || buffer.Length < offset + length)
            {
                Array.Resize(ref buffer, offset + length);
            }
            Array.Copy(bytes, 0, buffer, offset, length);
            return 0;
        }

        /// <summary>
        /// Copies sizeInWords bytes (a byte count, as for every block) of byteArray into the data at
        /// byte startAddress.
        /// </summary>
        public void SetDataRange(int startAddress, byte[] byteArray, int streamStartOffset, int sizeInWords)
        {
            CheckRange(startAddress, sizeInWords);
            if (m_Parent == null)
            {
                Array.Copy(byteArray, streamStartOffset, m_Data, startAddress, sizeInWords);
            }
            else
            {
                m_Parent.SetDataRange(ParentByteOffset + startAddress, byteArray, streamStartOffset, sizeInWords);
            }
        }

        public ulong Data(uint address)
        {
            int size = BytesPerWord;
            byte[] bytes = Read(checked((int)address * size), size);
            ulong value = 0;
            for (int i = 0; i < size; i++)
            {
                value = (value << 8) | bytes[m_Specification.IsBigEndian ? i : size - 1 - i];
            }
            return value;
        }

        /// <summary>
        /// Writes the word at the word address; bits above BitsPerWord are dropped.
        /// </summary>
        public void Data(uint address, ulong value)
        {
            int size = BytesPerWord;
            int bits = m_Specification.BitsPerWord;
            if (bits > 0 && bits < 64)
            {
                value &= (1UL << bits) - 1;
            }
            byte[] bytes = new byte[size];
            for (int i = 0; i < size; i++)
            {
                bytes[m_Specification.IsBigEndian ? size - 1 - i : i] = (byte)(value >> (8 * i));
            }
            SetDataRange(checked((int)address * size), bytes, 0, size);
        }

        // The specification's translators read and write parameter words through these; no settings
        // stand over the block, so there are none to update.
        public ulong GetDataWithoutParameterUpdate(uint dspAddress)
        {
            return Data(dspAddress);
        }

        public void SetDataWithoutParameterUpdate(uint dspAddress, ulong value)
        {
            Data(dspAddress, value);
        }

        public void CopyFrom(ushort[] data, int startAddress)
        {
            for (int i = 0; i < data.Length; i++)
            {
                Data((uint)(startAddress + i), data[i]);
            }
        }

        public IMemoryBlockSpecification GetParentBlockSpecification()
        {
            return m_Parent != null ? m_Parent.MemoryBlockSpecification : m_Specification;
        }

        /// <summary>
        /// The parent word address of a word address of this block; with other word sizes the address
        /// is first scaled to parent words (8-bit word 5 in a 16-bit parent is word 2).
        /// </summary>
        public uint CalcParentAddress(uint address)
        {
            if (m_Parent == null)
            {
                return address;
            }
            IMemoryBlockSpecification parent = m_Parent.MemoryBlockSpecification;
            uint mappedAddress = address;
            if (m_Specification.BitsPerWord != parent.BitsPerWord)
            {
                mappedAddress = (uint)((ulong)m_Specification.BitsPerWord * address / (uint)parent.BitsPerWord);
            }
            return mappedAddress + m_Specification.BaseInstrumentAddress - parent.BaseInstrumentAddress;
        }

        /// <summary>
        /// The number of parent words that the words startAddress to startAddress + length - 1 touch.
        /// </summary>
        public uint CalcParentRangeLength(uint startAddress, uint length)
        {
            if (m_Parent == null || m_Specification.BitsPerWord == m_Parent.MemoryBlockSpecification.BitsPerWord)
            {
                return length;
            }
            ulong parentBits = (uint)m_Parent.MemoryBlockSpecification.BitsPerWord;
            ulong firstBit = (ulong)startAddress * (uint)m_Specification.BitsPerWord;
            ulong endBit = ((ulong)startAddress + length) * (uint)m_Specification.BitsPerWord;
            return (uint)((endBit + parentBits - 1) / parentBits - firstBit / parentBits);
        }

        /// <summary>
        /// The range's start in this block's words; a range given in the parent's words is converted.
        /// </summary>
        public uint GetRangeEffectiveStart(MemoryRange range)
        {
            if (m_Parent != null && range.MemoryTypeID == m_Parent.MemoryBlockSpecification.MemoryType)
            {
                IMemoryBlockSpecification parent = m_Parent.MemoryBlockSpecification;
                ulong parentWord = range.StartAddress - (m_Specification.BaseInstrumentAddress - parent.BaseInstrumentAddress);
                return (uint)(parentWord * (uint)parent.BitsPerWord / (uint)m_Specification.BitsPerWord);
            }
            return range.StartAddress;
        }

        public uint GetRangeLengthInWords(MemoryRange range)
        {
            if (m_Parent != null && range.MemoryTypeID == m_Parent.MemoryBlockSpecification.MemoryType)
            {
                ulong bits = (ulong)range.Length * (uint)m_Parent.MemoryBlockSpecification.BitsPerWord;
                return (uint)((bits + (uint)m_Specification.BitsPerWord - 1) / (uint)m_Specification.BitsPerWord);
            }
            return range.Length;
        }
    }
}
