/*
 * Describes one block of object-file words: a MemoryRange carries the start address, the length in
 * words and the memory type name, and Data holds the words. DownloadModule in
 * RealEarMeasurementImpl reads these values to place each block in instrument memory.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using System;

    public class ObjectFileRange
    {
        private ulong[] m_Data;
        private MemoryRange m_Range = new MemoryRange();

        public MemoryRange Range
        {
            get
            {
                return this.m_Range;
            }
        }

        public ulong[] Data
        {
            get
            {
                return this.m_Data;
            }
            set
            {
                this.m_Data = value;
            }
        }

        public uint StartAddress
        {
            get
            {
                return this.m_Range.StartAddress;
            }
            set
            {
                this.m_Range.StartAddress = value;
            }
        }

        public uint LengthInWords
        {
            get
            {
                return this.m_Range.Length;
            }
            set
            {
                this.m_Range.Length = value;
            }
        }

        /// <summary>
        /// Goes through the stored memory type name: the getter looks that name up in the
        /// string-to-enum map of MemoryTypeIDStrings, and the setter stores the name mapped from
        /// the enum. This property and MemoryName therefore read and write the same value.
        /// </summary>
        public MemoryTypeID MemoryTypeID
        {
            get
            {
                return (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[this.m_Range.MemoryTypeName];
            }
            set
            {
                string memoryTypeName = (string)MemoryTypeIDStrings.Instance.EnumToStringMap[value];
                this.m_Range.MemoryTypeName = memoryTypeName;
            }
        }

        public string MemoryName
        {
            get
            {
                return this.m_Range.MemoryTypeName;
            }
            set
            {
                this.m_Range.MemoryTypeName = value;
            }
        }
    }
}
