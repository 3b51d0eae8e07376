// Stand-in for the wireless programmer's USB driver interop layer (native device driver), which no registry serves: there is no driver behind it, so no programmer is ever attached.
using System;
using System.Collections.Generic;
using System.IO;

namespace Zenrovio.WirelessProgrammerSDK.Interop
{
    /// <summary>
    /// One USB wireless programmer, named by its device path. Without the driver no device is
    /// enumerated, and sending to or reading from a programmer fails with an IOException.
    /// </summary>
    public class USBProgrammer
    {
        private readonly string m_DevicePath;
        private uint m_LoginHandle = uint.MaxValue;     // no login yet
        private uint m_MaxRespMsgSize = 64;

        public USBProgrammer(string DevicePath)
        {
            m_DevicePath = DevicePath;
        }

        /// <summary>
        /// Lists the attached programmers: none, as there is no driver to find them.
        /// </summary>
        public static List<USBProgrammer> GetDeviceList()
        {
            return new List<USBProgrammer>();
        }

        public string GetDevicePath()
        {
            return m_DevicePath;
        }

        public UInt32 GetLoginHandle()
        {
            return m_LoginHandle;
        }

        public UInt32 GetMaxRespMsgSize()
        {
            return m_MaxRespMsgSize;
        }

        public void SendData(byte[] data, uint length)
        {
            throw NoProgrammer();
        }

        public UInt32 GetData(byte[] buffer, uint length)
        {
            throw NoProgrammer();
        }

        private IOException NoProgrammer()
        {
            return new IOException("No USB wireless programmer is attached at " + m_DevicePath);
        }
    }
}
