using System;
using System.Globalization;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents a response of the USB wireless programmer.
    /// Response layout, multi-byte fields most significant byte first:
    ///   bytes 0-1 command ID, bytes 2-3 payload size, byte 4 result code (0 is success), then the payload.
    /// </summary>
    internal class StarcomCommandResponseInfo
    {
        internal const byte Success = 0;

        private const int HeaderSize = 5;

        private UInt16 m_CommandID;
        private byte m_Result;
        private Int32 m_PayloadSize;
        private byte[] m_Payload;

        /// <summary>
        /// Parses the first numberOfBytes bytes of responseData. A response shorter than its header or
        /// than the payload size it declares is rejected.
        /// </summary>
        internal StarcomCommandResponseInfo(byte[] responseData, UInt32 numberOfBytes)
        {
            if (numberOfBytes < HeaderSize)
            {
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response size -> " + numberOfBytes.ToString(CultureInfo.InvariantCulture));
            }

            m_CommandID = HelperMethods.GetUInt16FromByteBuffer(responseData, 0);
            m_PayloadSize = HelperMethods.GetUInt16FromByteBuffer(responseData, 2);
            m_Result = responseData[4];

            if (numberOfBytes - HeaderSize < m_PayloadSize)
            {
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + m_PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            m_Payload = new byte[m_PayloadSize];
            Array.Copy(responseData, HeaderSize, m_Payload, 0, m_PayloadSize);
        }

        public UInt16 CommandID
        {
            get { return m_CommandID; }
        }

        public byte Result
        {
            get { return m_Result; }
        }

        public Int32 PayloadSize
        {
            get { return m_PayloadSize; }
        }

        public byte[] Payload
        {
            get { return m_Payload; }
        }
    }
}
