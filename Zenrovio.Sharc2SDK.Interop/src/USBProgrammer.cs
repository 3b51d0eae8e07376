/*
 * Represents one USB programmer reached through a Windows device path, and drives it through
 * IWinUSBProxy workers that are created by reflection from the Sharc2WinUSBProxy assembly. The
 * constructor turns the given path into a path without the serial, then derives the output, input
 * and debug-interface paths from it. OpenProgrammer creates and opens the main proxy on the output
 * path, and CloseProgrammer finalizes it and stops the debug thread. StartDebugThread runs a
 * background loop on a second proxy that logs device text until StopDebugThread sets an
 * AutoResetEvent and joins. Dispose and the finalizer release both proxies, and Win32APIException
 * carries the Win32 error code from failed calls.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Zenrovio.Sharc2SDK.Logging;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Text;

namespace Zenrovio.Sharc2SDK.Interop
{
    /// <summary>
    /// Contract that both the main and the debug worker types loaded in this class must satisfy;
    /// every bool crossing it is marshaled as a single byte (U1).
    /// </summary>
    public interface IWinUSBProxy
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsWinUSBSupported();

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsWinUSBSupported(string FileName);

        void CloseProgrammer();

        /// <summary>
        /// Pointer-based read; the caller owns the buffer, which must hold at least numToRead
        /// bytes, and the count actually read comes back through bytesRead.
        /// </summary>
        unsafe int OverlappedReadFile(void* ptrBuffer, uint numToRead, uint* bytesRead, [MarshalAs(UnmanagedType.U1)] bool errorIfNoData, [MarshalAs(UnmanagedType.U1)] bool debug);

        unsafe int OverlappedWriteFile(void* ptrBuffer, uint numToWrite, uint* bytesWritten);

        unsafe int SynchronousReadFile(void* ptrBuffer, uint numToRead, uint* bytesRead, [MarshalAs(UnmanagedType.U1)] bool debug);

        unsafe int SynchronousWriteFile(void* ptrBuffer, uint numToWrite, uint* bytesWritten);

        [return: MarshalAs(UnmanagedType.U1)]
        bool Flush();

        void DoFinalize();

        [return: MarshalAs(UnmanagedType.U1)]
        bool OpenFile(string OutputFile);

        string GetSerialNumber();
    }

    /// <summary>
    /// Only the invalid value is named; cast unchecked to uint it becomes 0xFFFFFFFF (4294967295),
    /// the "not logged in" sentinel used by m_LoginHandle.
    /// </summary>
    public enum LOGIN_HANDLE
    {
        INVALID = -1
    }

    /// <summary>
    /// Exception that keeps the Win32 error code next to the message; each constructor also writes
    /// a Debug log entry, so creating one has a logging side effect even if it is never thrown.
    /// </summary>
    public class Win32APIException : Exception
    {
        private int m_Win32APIError;

        public Win32APIException(string message, int error, Exception inner)
            : base(message, inner)
        {
            this.m_Win32APIError = error;
            Logger.Instance.Log(string.Format(CultureInfo.InvariantCulture, "Win32APIException -- Constructor 4 -- {0} - {1}", message, error), "Debug", "ENTER");
        }

        public Win32APIException(string message, int error) : base(message)
        {
            this.m_Win32APIError = error;
            Logger.Instance.Log(string.Format(CultureInfo.InvariantCulture, "Win32APIException -- Constructor 3 -- {0} - {1}", message, error), "Debug", "ENTER");
        }

        public Win32APIException(string message, Exception inner) : base(message, inner)
        {
            // Constructors without an error argument store 0, so a code of 0 means "no Win32 code
            // supplied".
            this.m_Win32APIError = 0;
            Logger.Instance.Log(string.Format(CultureInfo.InvariantCulture, "Win32APIException -- Constructor 2 -- {0} - {1}", message, 0), "Debug", "ENTER");
        }

        public Win32APIException(string message) : base(message)
        {
            this.m_Win32APIError = 0;
            Logger.Instance.Log(string.Format(CultureInfo.InvariantCulture, "Win32APIException -- Constructor -- {0} - {1}", message, 0), "Debug", "ENTER");
        }

        public int GetWin32APIError()
        {
            return this.m_Win32APIError;
        }

        public void SetWin32APIError(int lastError)
        {
            this.m_Win32APIError = lastError;
        }
    }

    public partial class USBProgrammer : IDisposable
    {
        /// <summary>
        /// Last Win32 error recorded by this object, currently set only when the main proxy fails
        /// to open.
        /// </summary>
        private int m_LastWin32Error = 0;
        private string m_SafeDevicePath = string.Empty;
        private string m_OutputFile = string.Empty;
        private string m_InputFile = string.Empty;
        private string m_DebugInputFile = string.Empty;
        private string m_SerialNumberRetrievedViaConnect = string.Empty;
        /// <summary>
        /// Starts as the INVALID sentinel, so LoggedIn reports false until SetLoginHandle stores a
        /// real handle.
        /// </summary>
        private uint m_LoginHandle = unchecked((uint)LOGIN_HANDLE.INVALID);
        /// <summary>
        /// Byte size used both to allocate the debug buffer when the debug thread starts and as the
        /// read length on each poll.
        /// </summary>
        private uint m_MaxRespMsgSize = 64;
        private Thread m_DebugThreadHandle = null;
        /// <summary>
        /// Created by StartDebugThread and disposed by StopDebugThread; setting it is the only way
        /// the debug loop is told to exit.
        /// </summary>
        private AutoResetEvent m_DebugThreadComplete = null;

        private IWinUSBProxy _winUSBProxy = null;
        private IWinUSBProxy _debugWinUSBProxy = null;
        //
        //  _winUSBProxy is the worker object that handles the winUSB interface directly
        //  _debugWinUSBProxy is the worker object that handles the debug interface to a winUSB device directly
        //

        #region private methods

        private string GetInternalSafeDevicePath(string possiblyUnsafeDevicePath)
        {
            // Paths without "#SN:" pass through unchanged. Example: "X#Y#SN:123" splits into
            // "X","Y","SN:123", the serial token is dropped, and "X#Y#" is trimmed to "X#Y".
            if (possiblyUnsafeDevicePath.Contains("#SN:"))
            {
                //
                // In this case we need to remove the "#SN:" component of the device path
                // and anything that follows it.  Then return the remaining string.
                //
                string s = string.Empty;

                string[] tokens = possiblyUnsafeDevicePath.Split(new char[] { '#' });
                for (int i = 0; i < tokens.Length; i++)
                {
                    if (!tokens[i].StartsWith("SN:"))
                    {
                        s += tokens[i];
                        s += "#";                            
                    }
                }

                // Trim removes '#' from both ends, which takes off the trailing separator added by
                // the loop as well as any leading '#'.
                return s.Trim(new char[] { '#' });
            }

            return possiblyUnsafeDevicePath;
        }

        /// <summary>
        /// Enumerates present devices exposing the given interface class and appends a
        /// USBProgrammer for each match to DevicePath.
        /// </summary>
        private static unsafe void InternalSearch(List<USBProgrammer> DevicePath, _GUID* ClassGuid)
        {
            void* hdevInfo = wingdi.SetupDiGetClassDevsA((_GUID*)ClassGuid, 0, 0, wingdi.DIGCF.DIGCF_DEVICEINTERFACE | wingdi.DIGCF.DIGCF_PRESENT);
            if (hdevInfo != wingdi.INVALID_HANDLE_VALUE)
            {
                // The device information set stays valid only until SetupDiDestroyDeviceInfoList,
                // so all searching has to finish inside this call.
                SearchForDevices(ClassGuid, hdevInfo, DevicePath);

                //
                // Done with the device information set...get rid of it.
                //
                wingdi.SetupDiDestroyDeviceInfoList(hdevInfo);
            }
            else
            {
                string s;
                // Read straight after the failing call so no other API call can overwrite the
                // error before it is logged and thrown.
                int error = Marshal.GetLastWin32Error();
                s = "SetupDiGetClassDevs Error Code ->" + error.ToString(CultureInfo.InvariantCulture);
                Logger.Instance.Log("USBProgrammer::Search", "Error", s.ToString());
                throw new Win32APIException(s, error);
            }
        }

        private void SetLastWin32Error(int LastError)
        {
            m_LastWin32Error = LastError;
        }

        private Thread GetDebugThreadHandle()
        {
            return this.m_DebugThreadHandle;
        }

        private void SetDebugThreadHandle(Thread threadHandle)
        {
            this.m_DebugThreadHandle = threadHandle;
        }

        /// <summary>
        /// Body of the debug thread. It opens its own proxy on m_DebugInputFile, then keeps polling
        /// for data and logging it until the shutdown event is seen, and finally closes and
        /// finalizes that proxy.
        /// </summary>
        private void DebugThreadEntryPoint()
        {
            const bool true1 = true;

            bool bDone = false;
            IWinUSBProxy debugInterface = null;
            uint BytesOut = 0;

            //
            //  byte array to store the debug information
            //
            byte[] debugBuffer = new byte[m_MaxRespMsgSize];
            try
            {
                // A separate worker instance is used so debug reads never share a handle with the
                // main proxy on the output path.
                debugInterface = (IWinUSBProxy)Assembly.Load("Sharc2WinUSBProxy").CreateInstance("Zenrovio.Sharc2SDK.Interop.DebugWinUSBProxy");
                this._debugWinUSBProxy = debugInterface;
                if ((debugInterface != null))
                {
                    //
                    // Open the input file
                    //
                    bool bSuccess = debugInterface.OpenFile(m_DebugInputFile);
                    // A failed open is only logged; the loop below still runs.
                    if (!bSuccess)
                    {
                        Logger.Instance.Log("USBProgrammer::DebugThreadEntryPoint", "Debug", "File handle open failed.");
                    }
                }

                while (!bDone)
                {
                    //
                    // Make a copy of the maximum response message size
                    //
                    uint s = this.m_MaxRespMsgSize;

                    // read data from the sharc
                    
                    BytesOut = GetDebugData(debugBuffer, s);
                    if ((BytesOut > 0))
                    {
                        // Only the first BytesOut bytes are decoded as ASCII, so stale bytes from
                        // earlier, longer reads are not logged.
                        Logger.Instance.Log("***** USBProgrammer::DebugThread", "Sharc Data", System.Text.Encoding.ASCII.GetString(debugBuffer, 0, ((int)BytesOut)));
                    }

                    //
                    // Poll for a signal from main thread that it is time to shutdown
                    //
                    bool s1 = m_DebugThreadComplete.WaitOne(0, false);
                    if ((s1 == true1))
                    {
                        //
                        // Shutdown Debug Thread
                        //
                        _debugWinUSBProxy.CloseProgrammer();
                        _debugWinUSBProxy.DoFinalize();
                        _debugWinUSBProxy = null;

                        bDone = true;
                        Logger.Instance.Log("USBProgrammer::DebugThreadEntryPoint", "Debug", "Debug thread signalled to shutdown");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log("USBProgrammer::DebugThreadEntryPoint", "Debug", "Abnormal exit due to exception...");
                Logger.Instance.Log("USBProgrammer::DebugThreadEntryPoint", "Exception", e);
            }
        }

        #endregion // End of private methods

        #region Public methods

        /// <summary>
        /// Rebuilds the external form of the path. Example: stored "X#Y" with serial "123" gives
        /// "X#Y#SN:123", which the constructor maps back to "X#Y".
        /// </summary>
        public string GetDevicePath()
        {
            return m_SafeDevicePath + "#SN:" + GetSerialNumber();
        }

        /// <summary>
        /// Returns a new list on every call; it is empty when no device is found, and a setup API
        /// failure surfaces as Win32APIException from the search.
        /// </summary>
        public static List<USBProgrammer> GetDeviceList()
        {
            Logger.Instance.Log("USBProgrammer::GetDeviceList", "Debug", "ENTER");
            List<USBProgrammer> DevicePath = new List<USBProgrammer>();

            Logger.Instance.Log("USBProgrammer::GetDeviceList", "Debug", "Searching for USB Wireless Programmers...");
            Search(DevicePath);
            
            Logger.Instance.Log("USBProgrammer::GetDeviceList", "Debug", "EXIT");
            return DevicePath;
        }

        public USBProgrammer(string DevicePath)
        {
            m_SerialNumberRetrievedViaConnect = string.Empty;

            Logger.Instance.Log("USBProgrammer::USBProgrammer", "Debug", "ENTER");
            // The serial part is removed first so that every derived path below is built from the
            // same base.
            this.m_SafeDevicePath = GetInternalSafeDevicePath(DevicePath);

            // Verbatim strings, so each path gets a literal backslash and the character 0 or 1
            // appended, not a control character.
            this.m_OutputFile = m_SafeDevicePath + @"\0";
            this.m_InputFile = m_SafeDevicePath + @"\1";

            // Points the debug path at the second USB interface by swapping the interface number
            // MI_00 for MI_01, plus the matching "&0000" to "&0001" segment; a path without these
            // segments is left as it is.
            this.m_DebugInputFile = m_SafeDevicePath.Replace("&MI_00", "&MI_01").Replace("&0000", "&0001");
            
            m_LastWin32Error = 0;
            m_LoginHandle = unchecked((uint)LOGIN_HANDLE.INVALID);
            m_MaxRespMsgSize = 64;
            m_DebugThreadHandle = null;
            m_DebugThreadComplete = null;
            Logger.Instance.Log("USBProgrammer::USBProgrammer", "Debug", "EXIT");
        }

        /// <summary>
        /// Runs from Dispose(true). The debug thread is stopped first because it still uses
        /// _debugWinUSBProxy, and ReleaseNative then finalizes whatever proxies remain.
        /// </summary>
        void ReleaseManaged()
        {
            m_SafeDevicePath = string.Empty;
            m_OutputFile = string.Empty;
            m_InputFile = string.Empty;
            m_DebugInputFile = string.Empty;

            // The debug thread is signalled and joined here before the proxies are released.
            StopDebugThread();
            ReleaseNative();
        }

        /// <summary>
        /// Also runs from the finalizer, so every exception is swallowed; a throw escaping a
        /// finalizer would end the process.
        /// </summary>
        void ReleaseNative()
        {
            try
            {
                if (_winUSBProxy != null)
                {
                    _winUSBProxy.DoFinalize();
                    _winUSBProxy = null;
                }

                if (_debugWinUSBProxy != null)
                {
                    _debugWinUSBProxy.DoFinalize();
                    _debugWinUSBProxy = null;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the device just long enough to read its serial, then closes it; the cached value
        /// keeps GetSerialNumber and GetDevicePath working after the proxy is gone.
        /// </summary>
        public void CanConnect()
        {
            OpenProgrammer();

            m_SerialNumberRetrievedViaConnect = this._winUSBProxy.GetSerialNumber();

            CloseProgrammer();
            // Cleared again here because CloseProgrammer only releases the proxy when it reports
            // WinUSB support.
            this._winUSBProxy = null;
        }

        public UInt32 GetLoginHandle()
        {
            return m_LoginHandle;
        }

        public void SetLoginHandle(UInt32 loginHandle)
        {
            m_LoginHandle = loginHandle;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool LoggedIn()
        {
            bool bReturnValue = false;

            bReturnValue = true;
            // Handles are compared against 0xFFFFFFFF; any other value, including 0, counts as
            // logged in.
            if ((m_LoginHandle != unchecked((uint)LOGIN_HANDLE.INVALID)))
            {
                bReturnValue = bReturnValue;
            }
            else
            {
                bReturnValue = false;
            }

            return bReturnValue;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetLoggingEnabled()
        {
            bool bReturnValue = false;

            bReturnValue = true;
            // Logging counts as enabled whenever a debug thread handle exists; StopDebugThread
            // clears it even when the join times out.
            if ((m_DebugThreadHandle != null))
            {
                bReturnValue = bReturnValue;
            }
            else
            {
                bReturnValue = false;
            }

            return bReturnValue;
        }

        public int GetLastWin32Error()
        {
            return m_LastWin32Error;
        }

        public string GetSerialNumber()
        {
            // A live proxy is asked directly; otherwise the serial cached by CanConnect is
            // returned, which is empty before CanConnect has run.
            if (this._winUSBProxy != null)
            {
                return this._winUSBProxy.GetSerialNumber();
            }

            return this.m_SerialNumberRetrievedViaConnect;
        }

        /// <summary>
        /// Does nothing when the output path is not reported as WinUSB-capable, and reuses an
        /// existing proxy instead of opening a second one.
        /// </summary>
        public void OpenProgrammer()
        {
            int error;

            Logger.Instance.Log("USBProgrammer::OpenProgrammer", "Debug", "ENTER");
            
            if (IsWinUSBSupported(m_OutputFile))
            {
                if (_winUSBProxy == null)
                {
                    IWinUSBProxy winUSBWorker = (IWinUSBProxy)Assembly.Load("Sharc2WinUSBProxy").CreateInstance("Zenrovio.Sharc2SDK.Interop.WinUSBProxy");
                    // The proxy is stored before OpenFile is called, so it is already assigned
                    // when an open failure throws.
                    this._winUSBProxy = winUSBWorker;

                    if ((winUSBWorker != null))
                    {
                        bool bSuccess = winUSBWorker.OpenFile(m_OutputFile);
                        if (!bSuccess)
                        {
                            // The error is saved in m_LastWin32Error before throwing, so callers
                            // can still read it through GetLastWin32Error after catching.
                            error = Marshal.GetLastWin32Error();
                            m_LastWin32Error = error;

                            string s;
                            s = "WinUSBProxy OpenFile Error Code -> " + error.ToString(CultureInfo.InvariantCulture);
                            Logger.Instance.Log("USBProgrammer::OpenFile", "Error", s.ToString());
                            throw new Win32APIException(s, error);
                        }
                    }
                }

                Logger.Instance.Log("USBProgrammer::OpenProgrammer - WinUSB", "Debug", "EXIT");
            }
        }

        /// <summary>
        /// Safe to call repeatedly: both paths check for null, and StopDebugThread does nothing
        /// once the thread handle is cleared.
        /// </summary>
        public void CloseProgrammer()
        {
            Logger.Instance.Log("USBProgrammer::CloseProgrammer", "Debug", "ENTER");
            if ((_winUSBProxy != null))
            {
                if ((_winUSBProxy.IsWinUSBSupported()))
                {
                    Logger.Instance.Log("USBProgrammer::CloseProgrammer - WinUSB", "Debug", "EXIT");
                    _winUSBProxy.CloseProgrammer();
                    _winUSBProxy.DoFinalize();
                    _winUSBProxy = null;

                    //
                    // Make sure the debug thread is stopped before closing the input debug file...
                    //
                    StopDebugThread();
                }
            }

            // Covers the case where there is no usable main proxy but a debug thread is still
            // running.
            if ((m_DebugThreadHandle != null))
            {
                //
                // Make sure the debug thread is stopped before closing the input debug file...
                //
                StopDebugThread();
                Logger.Instance.Log("USBProgrammer::CloseProgrammer", "Debug", "Closed debug input IO file");
            }

            Logger.Instance.Log("USBProgrammer::CloseProgrammer", "Debug", "EXIT");
        }

        public UInt32 GetMaxRespMsgSize()
        {
            return m_MaxRespMsgSize;
        }

        /// <summary>
        /// Changes affect the per-poll read length; a running debug thread keeps the buffer it
        /// allocated at start.
        /// </summary>
        public void SetMaxRespMsgSize(uint maxRespMsgSize)
        {
            this.m_MaxRespMsgSize = maxRespMsgSize;
        }

        public void StartDebugThread()
        {
            try
            {
                // A second call while a thread exists is ignored, so only one debug thread runs
                // per object.
                if ((m_DebugThreadHandle == null))
                {
                    //
                    // Create event object to signal the Debug Thread to shutdown
                    //
                    m_DebugThreadComplete = new AutoResetEvent(false);

                    //
                    // Start the debug thread...
                    //
                    Thread thread = new Thread(new ThreadStart(DebugThreadEntryPoint));
                    SetDebugThreadHandle(thread);

                    // Background, so a debug thread that never exits does not keep the process
                    // alive.
                    m_DebugThreadHandle.IsBackground = true;
                    m_DebugThreadHandle.Priority = ThreadPriority.Normal;
                    m_DebugThreadHandle.Name = "USBProgrammer::DebugThread";
                    m_DebugThreadHandle.Start();
                    Logger.Instance.Log("USBProgrammer::StartDebugThread", "Debug", "Debug thread started...");
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log("USBProgrammer::StartDebugThread", "Debug", "Exception starting debug thread...");
                Logger.Instance.Log("USBProgrammer::StartDebugThread", "Exception", e);

                // On failure both fields are cleared so that GetLoggingEnabled reports false and a
                // later StartDebugThread call can try again.
                if (this.m_DebugThreadComplete != null)
                {
                    this.m_DebugThreadComplete.Dispose();
                    this.m_DebugThreadComplete = null;
                }

                if (this.m_DebugThreadHandle != null)
                {
                    this.m_DebugThreadHandle = null;
                }
            }
        }

        public void StopDebugThread()
        {
            const bool true1 = true;
            try
            {
                if ((m_DebugThreadHandle != null))
                {
                    // Set returns false only when signalling fails; in that case the thread is not
                    // waited for.
                    bool s = this.m_DebugThreadComplete.Set();
                    if ((s == true1))
                    {
                        // Waits at most 20000 ms (20 s); a timeout is logged with the thread state
                        // but does not stop the cleanup below.
                        s = m_DebugThreadHandle.Join(20000);
                        if ((s == true1))
                        {
                            Logger.Instance.Log("USBProgrammer::StopDebugThread", "Debug", "Debug thread stopped...");
                        }
                        else
                        {
                            Logger.Instance.Log("USBProgrammer::StopDebugThread", "Error", "Debug thread did not join within the time allocated.");
                            Logger.Instance.Log("USBProgrammer::StopDebugThread", "Error", "Debug thread state is -> " + this.m_DebugThreadHandle.ThreadState.ToString());
                            bool isAlive = m_DebugThreadHandle.IsAlive;
                            Logger.Instance.Log("USBProgrammer::StopDebugThread", "Error", "Debug thread IsAlive state -> " + isAlive.ToString());
                            Logger.Instance.Log("USBProgrammer::StopDebugThread", "Error", "Debug thread -> " + this.m_DebugThreadHandle.ToString());
                        }
                    }
                    else
                    {
                        Logger.Instance.Log("USBProgrammer::StopDebugThread", "Error", "Failed to signal the debug thread to shutdown.");
                        Logger.Instance.Log("USBProgrammer::StopDebugThread", "Error", "Debug thread shutdown failed.");
                    }

                    //
                    // Done with the event object...close it down
                    //
                    if (m_DebugThreadComplete != null)
                    {
                        m_DebugThreadComplete.Dispose();
                    }
                    // Both fields are cleared whatever the join result, which marks logging as
                    // disabled and allows a fresh StartDebugThread.
                    m_DebugThreadHandle = null;
                    m_DebugThreadComplete = null; //free the event object
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log("USBProgrammer::StartDebugThread", "Debug", "Exception stopping debug thread...");
                Logger.Instance.Log("USBProgrammer::StartDebugThread", "Exception", e);

                if (this.m_DebugThreadComplete != null)
                {
                    this.m_DebugThreadComplete.Dispose();
                    this.m_DebugThreadComplete = null;
                }

                if (m_DebugThreadHandle != null)
                {
                    this.m_DebugThreadHandle = null;
                }
            }
        }

        #endregion // End of Public Methods

        #region dispose

        /// <summary>
        /// disposing is true from Dispose(), where managed state may be touched and the debug
        /// thread stopped; from the finalizer only the proxies are released.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged();
            }
            else
            {
                ReleaseNative();
            }
        }

        /// <summary>
        /// Dispose all resources associated with this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // ReleaseManaged has already released the proxies, so the finalizer does not need to
            // run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        /// <remarks>
        /// Note that this method is implicitly overriden from Object.Finalize().
        /// </remarks>
        ~USBProgrammer()
        {
            // Only ReleaseNative runs here; the debug thread is not joined from the finalizer
            // thread.
            Dispose(false);
        }

        #endregion //end of Dispose methods
    }
}
