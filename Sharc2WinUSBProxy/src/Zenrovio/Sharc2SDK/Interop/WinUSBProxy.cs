/*
 * Wraps a WinUSB device reached through a file path. OpenFile opens the path with CreateFileW and
 * passes the handle to DoWinUSBInit. Reads and writes then call WinUsb_ReadPipe and
 * WinUsb_WritePipe with usbHandle and the stored pipe IDs. InternalClear is the shared teardown:
 * it frees the name string, closes the file handle and frees the WinUSB handle. It runs at the
 * start of every InitializeUSBProxy call and from CloseProgrammer and DoFinalize. CheckResult
 * turns a zero native result into Win32APIException, while a failed read that still returned bytes
 * is only logged. Timeouts come from virtual getters that subclasses override.
 */
namespace Zenrovio.Sharc2SDK.Interop
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using Zenrovio.Sharc2SDK.Logging;

    internal partial class WinUSBProxy : IWinUSBProxy
    {
        #region Private Members

        /// <summary>
        /// Win32 access, share, creation and attribute values passed to CreateFileW in OpenFile;
        /// the overlapped flag lets the handle be used with the _OVERLAPPED calls below.
        /// </summary>
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_READ = 0x01;
        private const uint FILE_SHARE_WRITE = 0x02;
        private const uint OPEN_EXISTING = 0x03;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;
        private const int FILE_FLAG_OVERLAPPED = 0x40000000;

        /// <summary>
        /// Pipe IDs passed to every read and write call; they are zero after construction and after
        /// InternalClear.
        /// </summary>
        private byte bulkInPipe;
        private byte bulkOutPipe;
        /// <summary>
        /// Points at a BSTR allocated by Marshal.StringToBSTR; this object owns it and
        /// InternalClear releases it with SysFreeString.
        /// </summary>
        private unsafe char* _fileName;
        private unsafe void* usbHandle;
        private unsafe void* FileHandle;
        private bool initialized;
        private bool isWinUSBSupported;
        private uint _writeTimeout;
        private uint _readTimeout;
        public string SerialNumber;
        private int m_LastWin32Error;

        private unsafe void* IntPtr_Invalid
        {
            // This is -1 cast to a pointer, the INVALID_HANDLE_VALUE that CreateFileW returns on
            // failure. FileHandle holds it whenever no file is open.
            get { return (void*)(-1); }
        }
        #endregion Private Members

        #region methods

        /// <summary>
        /// Clears state first, so calling this on an open proxy closes the old handles before
        /// storing the new name and timeouts.
        /// </summary>
        private void InitializeUSBProxy(string FileName, uint writeTimeout, uint readTimeout)
        {
            this.InternalClear();
            // The BSTR buffer is a null-terminated UTF-16 string, which is the form CreateFileW
            // reads through _fileName.
            IntPtr hWnd = Marshal.StringToBSTR(FileName);
            unsafe
            {
                this._fileName = (char*)hWnd.ToPointer();
            }

            this._writeTimeout = writeTimeout;
            this._readTimeout = readTimeout;
        }

        private unsafe void InternalClear()
        {
            this.initialized = false;
            this.bulkInPipe = 0;
            this.bulkOutPipe = 0;

            // Resetting the pointer after freeing means a second InternalClear skips it instead of
            // freeing the same BSTR twice.
            if (this._fileName != null)
            {
                NativeMethods.SysFreeString(this._fileName);
                this._fileName = null;
            }

            void* ptr = this.FileHandle;
            // Putting the sentinel back into FileHandle makes repeated clears skip CloseHandle.
            if (ptr != this.IntPtr_Invalid)
            {
                NativeMethods.CloseHandle(ptr);
                ptr = this.IntPtr_Invalid;
                this.FileHandle = ptr;
            }

            // Skipped when usbHandle is null; a zero return from WinUsb_Free makes CheckResult
            // throw after the file handle has been closed.
            if (this.usbHandle != null)
            {
                CheckResult("WinUsb_Free ->", NativeMethods.WinUsb_Free(this.usbHandle));
                this.usbHandle = null;
            }
        }
        #endregion methods

        #region Abstract Methods

        /// <summary>
        /// Starts with no name string, no pipe IDs and not initialized; GetSerialNumber returns an
        /// empty string until SerialNumber is assigned.
        /// </summary>
        public unsafe WinUSBProxy()
        {
            this.m_LastWin32Error = 0;
            this.SerialNumber = string.Empty;
            this.bulkInPipe = 0;
            this.bulkOutPipe = 0;
            this._fileName = null;
            this.initialized = false;
            this.isWinUSBSupported = false;
        }

        public virtual string GetSerialNumber()
        {
            return SerialNumber;
        }

        /// <summary>
        /// Logs the current write timeout, then does a blocking write on the bulk-out pipe and
        /// returns the native result, which is nonzero on success.
        /// </summary>
        public virtual unsafe int SynchronousWriteFile(void* ptrBuffer, uint numToWrite, uint* bytesWritten)
        {
            Logger.Instance.Log(string.Format(CultureInfo.InvariantCulture, "SynchronousWriteFile - Write Timeout: {0}", this.GetWriteTimeout()), "Debug", "ENTER");
            int result = this.SynchronousSendData((byte*)ptrBuffer, numToWrite, bytesWritten);
            Logger.Instance.Log("SynchronousWriteFile", "Debug", "EXIT");
            return result;
        }

        /// <summary>
        /// The debug flag changes only the logged text; the read itself always goes through
        /// SynchronousGetData on the bulk-in pipe.
        /// </summary>
        public virtual unsafe int SynchronousReadFile(void* ptrBuffer, uint numToRead, uint* bytesRead, [MarshalAs(UnmanagedType.U1)] bool debug)
        {
            string DebugString;
            if (debug)
            {
                DebugString = "*DEBUG PIPE*";
            }
            else
            {
                DebugString = string.Empty;
            }

            // The same message is logged on entry and exit. For example, on the base class with
            // debug false it reads "Wireless - WinUSBProxy::SynchronousReadFile: - Read Timeout:
            // 15000 --- ".
            object[] args = new object[] { DebugString, this.GetReadTimeout() };
            string message = string.Format(CultureInfo.InvariantCulture, "Wireless - WinUSBProxy::SynchronousReadFile:{0} - Read Timeout: {1} --- ", args);

            Logger.Instance.Log(message, "Debug", "ENTER");
            int result = this.SynchronousGetData((byte*)ptrBuffer, numToRead, bytesRead);
            Logger.Instance.Log(message, "Debug", "EXIT");
            return result;
        }

        public virtual unsafe int SynchronousGetData(byte* ptrReadBuffer, uint numToRead, uint* winUSBNumRead)
        {
            // A null overlapped pointer makes the call block until the read completes, and
            // winUSBNumRead receives the byte count.
            return NativeMethods.WinUsb_ReadPipe(this.usbHandle, this.bulkInPipe, ptrReadBuffer, numToRead, winUSBNumRead, null);
        }

        /// <summary>
        /// Asynchronous form: with an overlapped structure the call may return before the transfer
        /// finishes, and the count is then collected through GetOverlappedResult.
        /// </summary>
        public virtual unsafe int OverlappedGetData(byte* ptrReadBuffer, uint numToRead, _OVERLAPPED* overlapped, uint* winUSBNumRead)
        {
            return NativeMethods.WinUsb_ReadPipe(this.usbHandle, this.bulkInPipe, ptrReadBuffer, numToRead, winUSBNumRead, overlapped);
        }

        public virtual unsafe int OverlappedSendData(byte* ptrWriteBuffer, uint numWrite, _OVERLAPPED* overlapped, uint* numWritten)
        {
            return NativeMethods.WinUsb_WritePipe(this.usbHandle, this.bulkOutPipe, ptrWriteBuffer, numWrite, numWritten, overlapped);
        }

        public virtual unsafe int SynchronousSendData(byte* ptrWriteBuffer, uint numWrite, uint* numWritten)
        {
            return NativeMethods.WinUsb_WritePipe(this.usbHandle, this.bulkOutPipe, ptrWriteBuffer, numWrite, numWritten, null);
        }

        /// <summary>
        /// A failed read that still delivered bytes is treated as a warning: the error is logged
        /// and the method returns. Only a failure with zero bytes throws Win32APIException. A
        /// successful result does nothing, whatever numRead is.
        /// </summary>
        public void CheckReadResult(string prefix, [MarshalAs(UnmanagedType.U1)] bool bResult, uint numRead)
        {
            if (numRead > 0u)
            {
                if (!bResult)
                {
                    // Fetched before logging, so the Logger calls cannot replace the error code
                    // being reported.
                    int iLastError = Marshal.GetLastWin32Error();
                    string Win32ErrorString = prefix + iLastError.ToString(CultureInfo.InvariantCulture);
                    Logger.Instance.Log("CheckReadResult -- WinUSBProxy::GetMoreInformation -- With some bytes that got read", "Error", Win32ErrorString.ToString());
                    Logger.Instance.Log("-- WinUSB_ReadPipe got bytes, but failed for some other reason -- Continuing", "Error", Win32ErrorString.ToString());
                }
            }
            else
            {
                if (!bResult)
                {
                    int iLastError = Marshal.GetLastWin32Error();
                    string Win32ErrorString = prefix + iLastError.ToString(CultureInfo.InvariantCulture);
                    Logger.Instance.Log("WinUSBProxy::GetMoreInformation", "Error", Win32ErrorString.ToString());
                    throw new Win32APIException(Win32ErrorString, iLastError);
                }
            }
        }

        /// <summary>
        /// Zero is the Win32 false value. The message is the prefix followed by the error code, so
        /// prefix "WinUsb_Free -&gt;" with error 6 gives "WinUsb_Free -&gt;6".
        /// </summary>
        public void CheckResult(string prefix, int bResult)
        {
            if (bResult == 0)
            {
                int iLastError = Marshal.GetLastWin32Error();
                string Win32ErrorString = prefix + iLastError.ToString(CultureInfo.InvariantCulture);
                Logger.Instance.Log("WinUSBProxy::GetMoreInformation", "Error", Win32ErrorString.ToString());
                throw new Win32APIException(Win32ErrorString, iLastError);
            }
        }

        /// <summary>
        /// Base timeouts are 15000 in both directions. InitializeUSBProxy copies the values
        /// returned here into _writeTimeout and _readTimeout, so an override takes effect on the
        /// next open.
        /// </summary>
        public virtual int GetWriteTimeout()
        {
            return 15000;
        }

        public virtual int GetReadTimeout()
        {
            return 15000;
        }

        /// <summary>
        /// Releases all native resources through InternalClear; DoFinalize goes through this method
        /// as well.
        /// </summary>
        public virtual void CloseProgrammer()
        {
            this.InternalClear();
        }

        /// <summary>
        /// Runs InitializeUSBProxy first, which closes any open handles, then returns the result of
        /// the parameterless IsWinUSBSupported overload.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsWinUSBSupported(string FileName)
        {
            this.InitializeUSBProxy(FileName, (uint)this.GetWriteTimeout(), (uint)this.GetReadTimeout());
            return this.IsWinUSBSupported();
        }

        public virtual void DoFinalize()
        {
            this.CloseProgrammer();
        }

        /// <summary>
        /// If CreateFileW fails, the error code is logged and false is returned. On success the
        /// handle is kept in FileHandle and passed to DoWinUSBInit before true is returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool OpenFile(string FileName)
        {
            this.InitializeUSBProxy(FileName, (uint)this.GetWriteTimeout(), (uint)this.GetReadTimeout());
            // Marks no file as open until CreateFileW returns, so a clear in between closes
            // nothing.
            this.FileHandle = IntPtr_Invalid;
            Logger.Instance.Log("WinUSBProxy::OpenFile", "Debug", "ENTER");
            Logger.Instance.Log("WinUSBProxy::OpenFile", "Debug", "Input Filename -> " + FileName.ToString());

            void* intPtr = NativeMethods.CreateFileW(this._fileName,
                                                   (uint)(GENERIC_WRITE | GENERIC_READ),
                                                   FILE_SHARE_READ | FILE_SHARE_WRITE,
                                                   null,
                                                   OPEN_EXISTING,
                                                   (uint)(FILE_FLAG_OVERLAPPED | FILE_ATTRIBUTE_NORMAL),
                                                   null);
            // Stored before the check, so on failure FileHandle holds the invalid sentinel and
            // later clears skip CloseHandle.
            this.FileHandle = intPtr;

            if (intPtr != IntPtr_Invalid)
            {
                this.DoWinUSBInit(intPtr);
                Logger.Instance.Log("WinUSBProxy::OpenFile", "Debug", "CreateFile success");
                return true;
            }
            else
            {
                string sErrorCode;
                //get last error
                int iLastError = Marshal.GetLastWin32Error();
                sErrorCode = "CreateFile Error Code -> " + iLastError.ToString(CultureInfo.InvariantCulture);
                Logger.Instance.Log("WinUSBProxy::OpenFile", "Error", sErrorCode.ToString());
                return false;
            }
        }

        private void SetLastWin32Error(int LastError)
        {
            this.m_LastWin32Error = LastError;
        }
        #region methods

        /// <summary>
        /// Cancel a pipe i/o operation
        /// </summary>
        private unsafe int CancelIo()
        {
            // Aborts only the bulk-in pipe; pending transfers on the bulk-out pipe are not
            // cancelled here.
            return NativeMethods.WinUsb_AbortPipe(this.usbHandle, this.bulkInPipe);
        }

        private unsafe int GetOverlappedResult(_OVERLAPPED* overlapped, uint* bytesRead, [MarshalAs(UnmanagedType.U1)] bool wait)
        {
            // The bool becomes 1 or 0 for the native flag; with 1 the call waits for the
            // overlapped operation to finish before returning the byte count.
            return NativeMethods.WinUsb_GetOverlappedResult(this.usbHandle, overlapped, bytesRead, wait ? 1 : 0);
        }
        #endregion methods
        #endregion Abstract Methods
    }
}
