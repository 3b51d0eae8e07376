/*
 * Keeps one ulong and exposes it unchanged through DataLittle and byte-swapped through DataBig,
 * using the same swap both ways; a value set through one reads back converted through the other.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
	// Class UintBE24
	public class UintBE24
	{
        private ulong data;

		public UintBE24()
		{
            this.data = 0;
		}

        /// <summary>
        /// Exchanges the low and third bytes and keeps the middle one, dropping bits above 24; for
        /// example, 0x123456 becomes 0x563412.
        /// </summary>
        public static UInt64 SwapBytes(UInt64 value)
        {
            return ((value & 0x000000FF) << 16 |
                    (value & 0x0000FF00) |
                    (value & 0x00FF0000) >> 16);
        }

        public ulong DataLittle
        {
            get { return data; }
            set { data = value; }
        }

        public ulong DataBig
        {
            get { return swap(data); }
            set { data = swap(value); }
        }

        private ulong swap(ulong input)
        {
            return (SwapBytes(input));
        }
    }
}
