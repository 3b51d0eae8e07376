// Stand-in for the SpeedPort programmer's interop layer to its native USB device driver, which no registry serves: it finds no programmer attached, so opening one fails.
using System;
using System.Collections.Generic;
using System.IO;

namespace Zenrovio.SpeedPortProgrammerSDK.Interop
{
    /// <summary>
    /// One SpeedPort programmer on the USB bus, named by its device path.
    /// </summary>
    public class USBProgrammer : IDisposable
    {
        private string m_DevicePath;
        private bool m_Open;
        private uint m_LoginHandle;
        private uint m_MaxRespMsgSize = 64;
        private string m_SerialNumber = string.Empty;

        public USBProgrammer(string DevicePath)
        {
            m_DevicePath = DevicePath;
        }

        /// <summary>
        /// The programmers attached to this machine. No driver is present here, so none is found.
        /// </summary>
        public static List<USBProgrammer> GetDeviceList()
        {
            return new List<USBProgrammer>();
        }

        public string GetDevicePath()
        {
            return m_DevicePath;
        }

        /// <summary>
        /// Opens the programmer at this device path; throws when no attached programmer has it.
        /// </summary>
        public void OpenProgrammer()
        {
            if (!m_Open)
            {
                if (!GetDeviceList().Exists(p => string.Equals(p.GetDevicePath(), m_DevicePath, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new IOException("No SpeedPort programmer is attached at device path '" + m_DevicePath + "'.");
                }
                m_Open = true;
            }
        }

        public void CloseProgrammer()
        {
            m_Open = false;
        }

        public void SendData(byte[] data, uint length)
        {
            EnsureOpen();
        }

        public uint GetData(byte[] buffer, uint length)
        {
            EnsureOpen();
            return 0;
        }

        public bool Flush()
        {
            EnsureOpen();
            return true;
        }

        public uint GetLoginHandle()
        {
            return m_LoginHandle;
        }

        public void SetLoginHandle(uint loginHandle)
        {
            m_LoginHandle = loginHandle;
        }

        public uint GetMaxRespMsgSize()
        {
            return m_MaxRespMsgSize;
        }

        public void SetMaxRespMsgSize(uint maxRespMsgSize)
        {
            m_MaxRespMsgSize = maxRespMsgSize;
        }

        public void SetSerialNumber(string serialNumber)
        {
            m_SerialNumber = serialNumber;
        }

        public void Dispose()
        {
            CloseProgrammer();
        }

        private void EnsureOpen()
        {
            if (!m_Open)
            {
                throw new IOException("The SpeedPort programmer at device path '" + m_DevicePath + "' is not open.");
            }
        }
    }
}
