// Stand-in for the CompactFlash II programmer's interop layer to its vendor serial-port DLL (CFII), which no registry serves: no programmer answers on any COM port, so detection finds none and every call that needs an open box fails.
using System;
using System.Globalization;

namespace Zenrovio.Hia.HardwareProgrammer.HardwareProgrammerCompactFlash2Interop
{
    /// <summary>
    /// The CFII calls. Failures throw ProgrammerCommunicationException carrying one of the CFII_ERR codes (numbered
    /// by this stand-in).
    /// </summary>
    public static class CFII_Interop
    {
        public const int CFII_ERR_NO_ERROR = 0;
        public const int CFII_ERR_DS_COMM_TIMEOUT = 1;
        public const int CFII_ERR_DS_COMM = 2;
        public const int CFII_ERR_DS_BAD_DATA = 3;
        public const int CFII_ERR_DS_OPEN = 4;
        public const int CFII_ERR_DS_RELOAD = 5;
        public const int CFII_ERR_DS_OUT_OF_MEMORY = 6;
        public const int CFII_ERR_DS_TASK_FAILURE = 7;
        public const int CFII_ERR_DS_PARAM = 8;

        /// <summary>
        /// The COM port number the box answers on, 0 when none answers: without the vendor DLL none does.
        /// </summary>
        public static int CFII_Detect()
        {
            return 0;
        }

        public static void CFII_Open()
        {
            if (CFII_Detect() == 0)
            {
                throw new ProgrammerCommunicationException("No CompactFlash II programmer answers on any COM port.", CFII_ERR_DS_OPEN);
            }
        }

        /// <summary>
        /// Nothing can have been opened, so there is nothing to close.
        /// </summary>
        public static void CFII_Close()
        {
        }

        public static void CFII_Ping()
        {
            throw NotOpen("CFII_Ping");
        }

        public static uint CFIIHardwareRev { get { throw NotOpen("CFIIHardwareRev"); } }
        public static uint CFIISerialNumber { get { throw NotOpen("CFIISerialNumber"); } }
        public static uint CFIIAppVersion { get { throw NotOpen("CFIIAppVersion"); } }
        public static uint CFIIBootVersion { get { throw NotOpen("CFIIBootVersion"); } }

        /// <summary>
        /// The ear the box talks to: 0 left, 1 right.
        /// </summary>
        public static ushort CFIISide
        {
            set
            {
                if (value > 1)
                {
                    throw new ProgrammerCommunicationException("Invalid side " + value.ToString(CultureInfo.InvariantCulture) + ".", CFII_ERR_DS_PARAM);
                }
                throw NotOpen("CFIISide");
            }
        }

        public static void CFII_ReadData(byte address, ushort offset, byte[] data, ushort length)
        {
            CheckBuffer(data, length);
            throw NotOpen("CFII_ReadData");
        }

        public static void CFII_WriteData(byte address, ushort offset, byte[] data, ushort length)
        {
            CheckBuffer(data, length);
            throw NotOpen("CFII_WriteData");
        }

        private static void CheckBuffer(byte[] data, ushort length)
        {
            if (data == null || data.Length < length)
            {
                throw new ProgrammerCommunicationException("The buffer is shorter than " + length.ToString(CultureInfo.InvariantCulture) + " bytes.", CFII_ERR_DS_PARAM);
            }
        }

        private static ProgrammerCommunicationException NotOpen(string call)
        {
            return new ProgrammerCommunicationException(call + ": no CompactFlash II programmer is open.", CFII_ERR_DS_OPEN);
        }
    }
}
