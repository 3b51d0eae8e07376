using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra
{
    /// <summary>
    /// One word to write at an instrument address, as an entry of the set-parameters (sparse write)
    /// buffer: the memory type code, the 24-bit address high byte first, then the value high byte
    /// first in the word width of that memory type (3 bytes for codes 0 and 1, 4 bytes for 2 and 8,
    /// 1 byte for the byte memories 3 to 7 and 9).
    /// </summary>
    public class AddressValuePair
    {
        private readonly ulong m_TypeCode;
        private readonly uint m_Address;
        private readonly ulong m_Data;

        public AddressValuePair(ulong typeCode, uint address, ulong data)
        {
            m_TypeCode = typeCode;
            m_Address = address;
            m_Data = data;
        }

        public uint Address
        {
            get { return m_Address; }
        }

        public ulong Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// The entry as sent. A memory type code without a known word width throws
        /// MemoryGroupIDInvalidException. Example: code 0, address 0x012345, value 0xABCDEF gives
        /// 00 01 23 45 AB CD EF.
        /// </summary>
        public byte[] DataStream
        {
            get
            {
                int width = BytesPerWord(m_TypeCode);
                byte[] dataStream = new byte[4 + width];
                dataStream[0] = (byte)m_TypeCode;
                dataStream[1] = (byte)((m_Address >> 16) & 0xFF);
                dataStream[2] = (byte)((m_Address >> 8) & 0xFF);
                dataStream[3] = (byte)(m_Address & 0xFF);
                for (int i = 0; i < width; i++)
                {
                    dataStream[4 + i] = (byte)((m_Data >> (8 * (width - 1 - i))) & 0xFF);
                }
                return dataStream;
            }
        }

        private static int BytesPerWord(ulong typeCode)
        {
            switch (typeCode)
            {
                case 0:
                case 1:
                    return 3;
                case 2:
                case 8:
                    return 4;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 9:
                    return 1;
                default:
                    throw new MemoryGroupIDInvalidException("AddressValuePair: no word width for memory type code " + typeCode.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
