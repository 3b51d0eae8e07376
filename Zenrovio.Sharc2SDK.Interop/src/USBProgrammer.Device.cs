/*
 * Finds programmer devices through the Windows SetupDi device-interface API and moves data to and
 * from an open programmer through WinUSB proxy objects. Search passes a class GUID to
 * InternalSearch, and SearchForDevices walks the interfaces of a device information set, reads
 * each device path and adds a new USBProgrammer for it to the caller's list. SendData and GetData
 * go through the _winUSBProxy field and throw Win32APIException when it is null or a transfer
 * fails. GetDebugData reads through the separate _debugWinUSBProxy and reports any failure as 0
 * bytes.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Zenrovio.Sharc2SDK.Logging;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Sharc2SDK.Interop
{
    public partial class USBProgrammer
    {
        #region private methods

        private static unsafe void Search(List<USBProgrammer> DevicePath)
        {
            // The device interface class GUID of the programmer's driver: the empty GUID.
            _GUID classGuid = new _GUID();
            InternalSearch(DevicePath, &classGuid);
        }

        private static unsafe void SearchForDevices(_GUID* ClassGuid, void* hdevInfo, List<USBProgrammer> DevicePath)
        {
            _SP_DEVICE_INTERFACE_DATA interfaceData = new _SP_DEVICE_INTERFACE_DATA();
            // SetupDi rejects the call unless cbSize holds the struct size, so it is set before
            // enumeration starts.
            interfaceData.cbSize = (uint)sizeof(_SP_DEVICE_INTERFACE_DATA);

            // Interfaces are taken at index 0, 1, 2 and so on until the enumeration call returns
            // 0; any such failure ends the loop without an error.
            for (uint index = 0; wingdi.SetupDiEnumDeviceInterfaces(hdevInfo, null, ClassGuid, index, &interfaceData) != 0; index++)
            {
                uint requiredSize = 0;
                // Called with a null buffer of size 0 only to learn requiredSize; its return value
                // is ignored.
                wingdi.SetupDiGetDeviceInterfaceDetailA(hdevInfo, &interfaceData, null, 0, &requiredSize, null);
                IntPtr buffer = Marshal.AllocHGlobal((int)requiredSize);
                try
                {
                    _SP_DEVICE_INTERFACE_DETAIL_DATA_A* detail = (_SP_DEVICE_INTERFACE_DETAIL_DATA_A*)buffer;
                    // cbSize must hold the size of the fixed detail struct, not the larger
                    // requiredSize that was allocated.
                    detail->cbSize = (uint)sizeof(_SP_DEVICE_INTERFACE_DETAIL_DATA_A);
                    if (wingdi.SetupDiGetDeviceInterfaceDetailA(hdevInfo, &interfaceData, detail, requiredSize, null, null) == 0)
                    {
                        int error = Marshal.GetLastWin32Error();
                        string s = "SetupDiGetDeviceInterfaceDetail Error Code ->" + error.ToString(CultureInfo.InvariantCulture);
                        Logger.Instance.Log("USBProgrammer::SearchForDevices", "Error", s);
                        // Devices found before the failing one stay in the caller's list, and the
                        // finally block still frees this buffer.
                        throw new Win32APIException(s, error);
                    }

                    string path = new string(detail->DevicePath);
                    Logger.Instance.Log("USBProgrammer::SearchForDevices", "Debug", "Found device -> " + path);
                    DevicePath.Add(new USBProgrammer(path));
                }
                finally
                {
                    // Runs on every iteration, so each allocation is freed even when the detail
                    // query throws.
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }

        /// <summary>
        /// Asks a fresh proxy whether the device file opens through WinUSB; the proxy is released
        /// again before returning.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool IsWinUSBSupported(string FileName)
        {
            // The proxy assembly is loaded by name at run time; a type that CreateInstance cannot
            // find yields null, which counts as not supported.
            IWinUSBProxy winUSBWorker = (IWinUSBProxy)Assembly.Load("Sharc2WinUSBProxy").CreateInstance("Zenrovio.Sharc2SDK.Interop.WinUSBProxy");
            if (winUSBWorker == null)
            {
                return false;
            }

            try
            {
                return winUSBWorker.IsWinUSBSupported(FileName);
            }
            finally
            {
                // The proxy is finalized even when the check itself throws.
                winUSBWorker.DoFinalize();
            }
        }

        /// <summary>
        /// Reads from the debug interface for the debug thread; a read that fails or times out
        /// gives 0 bytes.
        /// </summary>
        private unsafe uint GetDebugData(byte[] buffer, uint numToRead)
        {
            uint bytesRead = 0;
            // Reading the field into a local means the null check and the read both use the same
            // proxy object.
            IWinUSBProxy debugInterface = this._debugWinUSBProxy;
            if (debugInterface == null)
            {
                return 0;
            }

            fixed (byte* ptrBuffer = buffer)
            {
                // A failed read returns 0, the same value as a read that got no bytes.
                if (debugInterface.SynchronousReadFile(ptrBuffer, numToRead, &bytesRead, true) == 0)
                {
                    return 0;
                }
            }

            return bytesRead;
        }

        #endregion // End of private methods

        #region Public methods

        public unsafe void SendData(byte[] buffer, uint numToWrite)
        {
            uint bytesWritten = 0;
            if (this._winUSBProxy == null)
            {
                throw new Win32APIException("USBProgrammer::SendData - the programmer is not open");
            }

            fixed (byte* ptrBuffer = buffer)
            {
                if (this._winUSBProxy.OverlappedWriteFile(ptrBuffer, numToWrite, &bytesWritten) == 0)
                {
                    // The Win32 error is read right after the failed call, before logging makes
                    // further calls, and is kept in m_LastWin32Error.
                    int error = Marshal.GetLastWin32Error();
                    m_LastWin32Error = error;
                    string s = "WinUSBProxy OverlappedWriteFile Error Code -> " + error.ToString(CultureInfo.InvariantCulture);
                    Logger.Instance.Log("USBProgrammer::SendData", "Error", s);
                    throw new Win32APIException(s, error);
                }
            }
        }

        /// <summary>
        /// Returns the number of bytes read, 0 when the programmer sent no reply.
        /// </summary>
        public unsafe uint GetData(byte[] buffer, uint numToRead)
        {
            uint bytesRead = 0;
            if (this._winUSBProxy == null)
            {
                throw new Win32APIException("USBProgrammer::GetData - the programmer is not open");
            }

            fixed (byte* ptrBuffer = buffer)
            {
                // A successful read can still report 0 bytes read; that value is returned to the
                // caller.
                if (this._winUSBProxy.OverlappedReadFile(ptrBuffer, numToRead, &bytesRead, false, false) == 0)
                {
                    int error = Marshal.GetLastWin32Error();
                    m_LastWin32Error = error;
                    string s = "WinUSBProxy OverlappedReadFile Error Code -> " + error.ToString(CultureInfo.InvariantCulture);
                    Logger.Instance.Log("USBProgrammer::GetData", "Error", s);
                    throw new Win32APIException(s, error);
                }
            }

            return bytesRead;
        }

        #endregion // End of Public Methods
    }
}
