using System;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    public delegate void MemoryBlockDataChangedEventHandler(object sender, MemoryBlockDataChangedEventArgs e);

    /// <summary>
    /// Raised by a MemoryBlockDefinition when words of its data are written. The range is in words
    /// of the block, from StartAddress up to but not including StartAddress + Length.
    /// </summary>
    public class MemoryBlockDataChangedEventArgs : EventArgs
    {
        private readonly int m_StartAddress;
        private readonly int m_Length;

        public MemoryBlockDataChangedEventArgs(int startAddress, int length)
        {
            m_StartAddress = startAddress;
            m_Length = length;
        }

        public int StartAddress
        {
            get { return m_StartAddress; }
        }

        public int Length
        {
            get { return m_Length; }
        }

        /// <summary>
        /// True when the word address lies inside the changed range.
        /// </summary>
        public bool IsInRange(int address)
        {
            return address >= m_StartAddress && address < m_StartAddress + m_Length;
        }
    }
}
