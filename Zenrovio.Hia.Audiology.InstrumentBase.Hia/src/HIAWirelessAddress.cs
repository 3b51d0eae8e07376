/*
 * Packs three byte values into one int and splits them back out. Low, Mid and High mask bits 0–7,
 * 8–15 and 16–23 of the stored value, shift them down and return them as double.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Definition;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    // provides a 24-bit wireless address stored in 32 bits
    public class HIAWirelessAddress
    {
        public int Value => address;
        public double Low => Convert.ToUInt32(address) & 0xff;
        public double Mid => (Convert.ToUInt32(address) & 0xff00) >> 8;
        public double High => (Convert.ToUInt32(address) & 0xff0000) >> 16;

        public HIAWirelessAddress(int value)
        {
            address = value;
        }

        /// <summary>
        /// Example: high 1, mid 2, low 3 gives (1 &lt;&lt; 16) | (2 &lt;&lt; 8) | 3 = 66051.
        /// </summary>
        public HIAWirelessAddress(uint high, uint mid, uint low)
            : this(Convert.ToInt32((high << 16) | (mid << 8) | low))
        { }

        int address;
    }
}
