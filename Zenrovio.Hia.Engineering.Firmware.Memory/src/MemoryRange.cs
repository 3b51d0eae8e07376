using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary>
    /// A run of words inside one memory block: the first word, the number of words and the block,
    /// which can be given by its MemoryTypeID or by its name.
    /// </summary>
    public class MemoryRange
    {
        private MemoryTypeID m_MemoryTypeID;
        private string m_MemoryTypeName;

        public MemoryRange()
        {
            m_MemoryTypeID = MemoryTypeID.Undefined;
        }

        /// <summary>
        /// First word of the range, counted from the start of the block.
        /// </summary>
        public uint StartAddress { get; set; }

        /// <summary>
        /// Number of words in the range.
        /// </summary>
        public uint Length { get; set; }

        /// <summary>
        /// The block of the range. Setting it also sets MemoryTypeName to the block's name.
        /// </summary>
        public MemoryTypeID MemoryTypeID
        {
            get { return m_MemoryTypeID; }
            set
            {
                m_MemoryTypeID = value;
                m_MemoryTypeName = MemoryBlockDefinition.GetMemoryTypeName(value);
            }
        }

        /// <summary>
        /// The name of the block of the range. Setting a name that MemoryTypeIDStrings knows also
        /// sets MemoryTypeID; an unknown name is kept and the id becomes (MemoryTypeID)(-1).
        /// </summary>
        public string MemoryTypeName
        {
            get { return m_MemoryTypeName ?? MemoryBlockDefinition.GetMemoryTypeName(m_MemoryTypeID); }
            set
            {
                m_MemoryTypeName = value;
                m_MemoryTypeID = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(value);
            }
        }

        /// <summary>
        /// Block name, start and length, e.g. "XRAM:0010+0004".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1:X4}+{2:X4}", MemoryTypeName, StartAddress, Length);
        }
    }
}
