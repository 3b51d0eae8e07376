using System;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
	/// <summary> 
    /// Data class representing a 32-bit unsigned integer large-endian
	/// </summary>
    /// <remarks>
	/// Self explanatory implementation
	/// </remarks>
	// Class UintBE32	
	public class UintBE32
	{
        private ulong data;

        /// <summary>
        /// Constructor.
        /// </summary>	
		public UintBE32()
		{
            this.data = 0;
		}

        /// <summary>
        /// Reverses the order of the low four bytes and drops any bits above bit 31, e.g.
        /// 0x11223344 becomes 0x44332211. Applying it twice gives back any 32-bit value, which the
        /// DataBig getter and setter rely on.
        /// </summary>
        public static UInt64 SwapBytes(UInt64 value)
        {
            return ((value & 0x000000FF) << 24 |
                    (value & 0x0000FF00) << 8 |
                    (value & 0x00FF0000) >> 8 |
                    (value & 0xFF000000) >> 24);
        }

        public ulong DataLittle
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Stores the value byte-swapped and swaps it back on read, so DataLittle shows the swapped
        /// form of whatever was written here.
        /// </summary>
        public ulong DataBig
        {
            get { return swap(data); }
            set { data = swap(value); }
        }

        private ulong swap(ulong input)
        {
            return SwapBytes(input);
        }
	}

}
