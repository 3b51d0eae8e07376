/*
 * Drives a BLE adapter attached to a serial COM port, using Win32 overlapped I/O on one dedicated
 * background thread. Callers build command objects and call Execute, which queues a CommandData
 * and blocks on its event. When the start-transmit event fires, the I/O thread takes one command
 * at a time, writes it, and parses incoming bytes as a 4-byte header plus a body. It matches each
 * response to the command in flight and hands each event message to the registered wait items. The
 * command queue, _ioThreadActive, _ioThreadException and the quit and start events are shared
 * under _IOThreadLock; wait items are shared under _lockEventList, and connections under
 * _connectionMgmtLock. Open must run before any command, and Close or Reset ends the thread;
 * scanning, bonding, connection cleanup and reset are sequences of Execute calls plus wait items
 * that gather event results.
 */
namespace BLEInterfaces
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// Only one command is ever on the wire at a time: a new command is written only after the
    /// previous one got its response, failed a check, timed out or, for a reset, finished writing.
    /// </summary>
    public class BluegigaBLETransceiver : BLETransceiver
    {
        #region Types [Public, Internal, Private]

        /// <summary>
        /// Per-call record shared by the thread that calls Execute and the I/O thread. The I/O
        /// thread fills in Exception and the command's Result before it sets CommandCompleteEvent,
        /// and the caller reads them only after the wait returns.
        /// </summary>
        private class CommandData
        {
            /// <summary>
            /// The completion event starts unsignaled, so Execute blocks until the I/O thread,
            /// QueueCommandData on an inactive thread, or thread cleanup sets it.
            /// </summary>
            public CommandData(BluegigaCommandBase command, BluegigaBLEAidConnection connection, DateTime timeoutTime, bool isReset)
            {
                this.Command = command;
                this.Connection = connection;
                this.TimeoutTime = timeoutTime;
                this.Tries = 0;
                this.CommandCompleteEvent = new ManualResetEvent(false);
                this.Exception = null;
                this.IsReset = isReset;
            }

            public BluegigaCommandBase Command { get; private set; }

            public BluegigaBLEAidConnection Connection { get; private set; }

            /// <summary>
            /// Deadline for re-sending after ControllerBusy or OutOfMemory responses in
            /// ReadComplete. It does not bound the response wait, which is
            /// TIME_TO_WAIT_FOR_RESPONSE counted from CommandIssuedTime.
            /// </summary>
            public DateTime TimeoutTime { get; private set; }

            public int Tries { get; set; }

            /// <summary>
            /// Stamped just before the write in commandQueueProccessing; the I/O loop derives its
            /// WaitForMultipleObjects timeout from this value.
            /// </summary>
            public DateTime CommandIssuedTime { get; set; }

            public ManualResetEvent CommandCompleteEvent { get; private set; }

            public Exception Exception { get; set; }

            /// <summary>
            /// For a reset command the I/O thread closes the port once the write succeeds and
            /// completes the command without waiting for any response.
            /// </summary>
            public bool IsReset { get; set; }
        }

        /// <summary>
        /// Receive parser states: first the fixed 4-byte header, then a body whose length comes
        /// from that header.
        /// </summary>
        private enum RxStateEnum
        {
            WaitHeader,
            WaitMessageBody
        }

        /// <summary>
        /// Owns every unmanaged resource used by the I/O thread: the port handle, two manual-reset
        /// Win32 events, the native OVERLAPPED blocks, the receive buffer and the transmit buffer.
        /// It also keeps the parser state and the command in flight, and ioThreadProc both creates
        /// and disposes it on the I/O thread.
        /// </summary>
        private class IOThreadData : IDisposable
        {
            #region Fields

            /// <summary>
            /// Managed templates that are copied into the unmanaged OverlappedRead and
            /// OverlappedWrite blocks before each ReadFile or WriteFile. The kernel keeps writing
            /// into the block while an operation is pending, so the block must stay at a fixed
            /// address, which HGLOBAL memory gives.
            /// </summary>
            private NativeOverlapped _nativeOverlappedRead;
            private NativeOverlapped _nativeOverlappedWrite;

            private bool disposed = false;

            #endregion Fields

            #region Constructors [Public, Protected, Private]

            /// <summary>
            /// Both events are manual-reset and start unsignaled (CreateEvent with true, false), so
            /// the I/O loop resets them itself after handling each completion.
            /// </summary>
            public IOThreadData()
            {
                CommHandle = INVALID_HANDLE_VALUE;
                TxEvent = CreateEvent(IntPtr.Zero, true, false, IntPtr.Zero);
                RxEvent = CreateEvent(IntPtr.Zero, true, false, IntPtr.Zero);
                _nativeOverlappedRead = new NativeOverlapped();

                _nativeOverlappedRead.InternalHigh = IntPtr.Zero;
                _nativeOverlappedRead.InternalLow = IntPtr.Zero;
                _nativeOverlappedRead.OffsetLow = 0;
                _nativeOverlappedRead.OffsetHigh = 0;
                // Binding RxEvent into the read OVERLAPPED makes Windows signal it when the read
                // finishes; that is how WaitForMultipleObjects in ioThreadProc learns that data
                // arrived.
                _nativeOverlappedRead.EventHandle = RxEvent;

                // Only room of the right size is reserved here; InitializeOverlappedReadStructure
                // writes the actual contents before each read.
                OverlappedRead = Marshal.AllocHGlobal(Marshal.SizeOf(_nativeOverlappedRead));
                
                _nativeOverlappedWrite = new NativeOverlapped();
                _nativeOverlappedWrite.InternalHigh = IntPtr.Zero;
                _nativeOverlappedWrite.InternalLow = IntPtr.Zero;
                _nativeOverlappedWrite.OffsetLow = 0;
                _nativeOverlappedWrite.OffsetHigh = 0;
                _nativeOverlappedWrite.EventHandle = TxEvent;
                OverlappedWrite = Marshal.AllocHGlobal(Marshal.SizeOf(_nativeOverlappedWrite));

                ReadPending = false;
                WritePending = false;

                RxState = RxStateEnum.WaitHeader;

                // The RxBuffer and the TxBuffer can have controlled sizes, as they do not come from hardware.
                RxBuffer = Marshal.AllocHGlobal(RX_BUFFER_SIZE); // max header size + max payload + max encode overhead
                TxBuffer = new TransferBuffer();

                RxOffset = 0;
                // The parser always starts by asking for the 4-byte header at offset 0.
                RxBytesRequested = 4; // size of fixed header
            }

            /// <summary>
            /// The finalizer passes false so it does not touch TxBuffer, which may already be
            /// finalized, but still closes the native handles and frees the HGLOBAL blocks.
            /// </summary>
            ~IOThreadData()
            {
                Dispose(false);
            }

            #region IDisposable Implementation
            /// <summary>
            /// Dispses the object.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Disposes the object's resources.
            /// </summary>
            /// <param name="disposing">
            /// true if the managed objects should be disposed, otherwise false .
            /// </param>
            protected virtual void Dispose(bool disposing)
            {
                // The disposed flag makes a second Dispose a no-op, so each handle and block is
                // released only once.
                if (!this.disposed)
                {
                    this.disposed = true;

                    if (disposing)
                    {
                        TxBuffer.Dispose();
                    }

                    // INVALID_HANDLE_VALUE serves as the released marker for both handles and
                    // memory pointers, and each field is set to it once released.
                    if (TxEvent != INVALID_HANDLE_VALUE)
                    {
                        CloseHandle(TxEvent);
                    }
                    TxEvent = INVALID_HANDLE_VALUE;

                    if (RxEvent != INVALID_HANDLE_VALUE)
                    {
                        CloseHandle(RxEvent);
                    }
                    RxEvent = INVALID_HANDLE_VALUE;
                    
                    if (OverlappedWrite != INVALID_HANDLE_VALUE)
                    {
                        Marshal.FreeHGlobal(OverlappedWrite);
                    }
                    
                    OverlappedWrite = INVALID_HANDLE_VALUE;

                    if (OverlappedRead != INVALID_HANDLE_VALUE)
                    {
                        Marshal.FreeHGlobal(OverlappedRead);
                    }
                    
                    OverlappedRead = INVALID_HANDLE_VALUE;
                    if (RxBuffer != INVALID_HANDLE_VALUE)
                    {
                        Marshal.FreeHGlobal(RxBuffer);
                    }
                    RxBuffer = INVALID_HANDLE_VALUE;

                    CloseCommHandle();
                }
            }

            /// <summary>
            /// Can also be called alone after a reset write, which closes the port while the rest
            /// of IOThreadData stays usable. Setting CommHandle to the marker stops the later
            /// Dispose from closing it a second time.
            /// </summary>
            internal void CloseCommHandle()
            {
	            if (CommHandle != INVALID_HANDLE_VALUE)
	            {
                    BLELogging.LogString("\tCloseHandle(ioThreadData.CommHandle)", true);

                    CloseHandle(CommHandle);
		            CommHandle = INVALID_HANDLE_VALUE;

                    BLELogging.LogString("\tCloseHandle(ioThreadData.CommHandle) complete", true);
	            }
            }
            #endregion IDisposable Implementation

            /// <summary>
            /// Writes a fresh OVERLAPPED (zero offsets and status fields, plus the event handle)
            /// into native memory. Each ReadFile needs this because the previous operation left its
            /// status in the block; passing false means the old contents are simply overwritten.
            /// </summary>
            public void InitializeOverlappedReadStructure()
            {
	            Marshal.StructureToPtr(_nativeOverlappedRead, OverlappedRead, false);
            }

            /// <summary>
            /// Same refresh for the write block, called by WriteFileManaged before each WriteFile.
            /// </summary>
            public void InitializedOverlappedWriteStructure()
            {
                Marshal.StructureToPtr(_nativeOverlappedWrite, OverlappedWrite, false);
            }

            #endregion Constructors [Public, Protected, Private]

            #region Properties [Public]

            public System.IntPtr TxEvent { get; private set; }

            public System.IntPtr RxEvent { get; private set; }

            public System.IntPtr OverlappedRead { get; private set; }

            public System.IntPtr OverlappedWrite { get; private set; }

            // Rx and Tx commands
            public bool WritePending { get; set; }
            public bool ReadPending { get; set; }

            /// <summary>
            /// Together with RxOffset and RxBytesRequested this forms the parser state, and
            /// readDataProcessing updates all three together.
            /// </summary>
            public RxStateEnum RxState { get; set; }

            /// <summary>
            /// Sized RX_BUFFER_SIZE; the header sits at offset 0 and the body follows at offset 4,
            /// so a full message is contiguous when ReadComplete receives it.
            /// </summary>
            public System.IntPtr RxBuffer { get; private set; }

            public TransferBuffer TxBuffer { get; private set; }

            /// <summary>
            /// Byte position in RxBuffer where the next read lands: 0 for a header, 4 for a body,
            /// and higher after partial reads.
            /// </summary>
            public uint RxOffset { get; set; }

            /// <summary>
            /// Bytes still missing to finish the current header or body; partial reads reduce it.
            /// </summary>
            public uint RxBytesRequested { get; set; }

            /// <summary>
            /// The command written and awaiting a response. Null means the line is free and
            /// commandQueueProccessing may send the next queued command.
            /// </summary>
            public BluegigaBLETransceiver.CommandData CommandData { get; set; }

            /// <summary>
            /// Holds INVALID_HANDLE_VALUE until ioThreadProc opens the port, and again after
            /// CloseCommHandle.
            /// </summary>
            public System.IntPtr CommHandle { get; set; }
            #endregion Propertes [Public]
        }

        #endregion Types [Public, Internal, Private]
        /// <summary>
        /// When true, CloseActiveConnections skips its step that deletes stored bonds.
        /// </summary>
        private bool _disableBondCleanup;
        #region fields [Public, Internal, Private]

        private BleScanSettings defaultBleScanSettings;
        private readonly object _connectionMgmtLock = new object(); // Lock for synchronizing modifications to _connections
        private Thread _ioThread;

        private readonly Version EXPECTED_VERSION = new Version(1, 1, 71, 1);
        /// <summary>
        /// Response window in milliseconds. If nothing completes the command within this time after
        /// CommandIssuedTime, the I/O loop fails the command and the thread ends.
        /// </summary>
        private const int TIME_TO_WAIT_FOR_RESPONSE = 2000;
        private const int EXPECTED_MAX_CONNECTIONS = 2;
        /// <summary>
        /// readDataProcessing rejects any body length above 2048 (this value minus the 4-byte
        /// header), although the header field could express up to 0x7FFF.
        /// </summary>
        private const int RX_BUFFER_SIZE = 4 + 1024 + 1024; // max header size + max payload + max encode overhead

        /// <summary>
        /// The value -1, which CreateFile returns on failure; the code also uses it as a released
        /// marker for pointers.
        /// </summary>
        private static IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        /// <summary>
        /// Set after the first successful scan setup so that later scans skip it; Initialize does
        /// not clear it, so it stays set across Close and Open.
        /// </summary>
        private bool _scanFilteringSet = false;

        /// <summary>
        /// Win32 manual-reset event created in Initialize. The I/O thread closes it on exit and
        /// sets the field to zero, and close() signals it only while it is non-zero.
        /// </summary>
        private IntPtr _quitEvent = IntPtr.Zero;
        /// <summary>
        /// Signaled when a command is queued or when the command in flight finishes.
        /// commandQueueProccessing clears it under _IOThreadLock before it dequeues.
        /// </summary>
        private IntPtr _startTxEvent = IntPtr.Zero;

        /// <summary>
        /// Compared byte for byte with the value of each 16-byte complete 128-bit UUID
        /// advertisement in IsZenrovioDevice.
        /// </summary>
        private static byte[] ShipServiceClassUuidBytesInLittleEndian = new byte[]
                                                                     {
                                                                         0x92, //0
                                                                         0x15, //1
                                                                         0x37, //2
                                                                         0x84, //3
                                                                         0xe8, //4
                                                                         0xcc, //5
                                                                         0x2c, //6
                                                                         0x86, //7
                                                                         0x31, //8
                                                                         0x44, //9
                                                                         0x4a, //10
                                                                         0xc7, //11
                                                                         0xbd, //12
                                                                         0xf4, //13
                                                                         0x74, //14
                                                                         0x7d //15
                                                                     };

        /// <summary>
        /// Filled from _info.Port when the I/O thread starts and used as a prefix in log lines; it
        /// is null until the first Open.
        /// </summary>
        private String _portName = null;
        /// <summary>
        /// Last Win32 error from port I/O. Any non-zero value ends the I/O loop through
        /// IsLastFileIOSuccessful, so the code clears it back to 0 for outcomes it accepts:
        /// ERROR_IO_PENDING, or a failed CancelIo during reset.
        /// </summary>
        private int _lastError = 0;

        /// <summary>
        /// Set only when the wait item in GetConnectionInformation completes. Otherwise it stays 0,
        /// which makes HasRequiredCapabilities false.
        /// </summary>
        private int _maxAllowedConnections = 0;

        /// <summary>
        /// Set when the I/O thread leaves its event loop, so GetScanResults can stop waiting early
        /// when the port goes away.
        /// </summary>
        private ManualResetEvent _ioThreadExitedEvent;
        /// <summary>
        /// Set in the open phase's finally block whether or not the port opened, so Open never
        /// waits forever.
        /// </summary>
        private ManualResetEvent _ioThreadStartedEvent;
        /// <summary>
        /// Records an open failure, a ReadComplete exception or a loop exception. Open rethrows it,
        /// and QueueCommandData attaches it to commands submitted while the thread is inactive.
        /// </summary>
        private Exception _ioThreadException = null;

        /// <summary>
        /// Wait items that are offered every incoming event message, kept in registration order and
        /// guarded by _lockEventList.
        /// </summary>
        private List<IWaitForEventItem> _waitForEventList = new List<IWaitForEventItem>();
        private object _lockEventList = new object();

        private object _IOThreadLock = new object();

        /// <summary>
        /// FIFO of pending commands guarded by _IOThreadLock; thread cleanup fails and empties it.
        /// </summary>
        private Queue<CommandData> _commandQueue = new Queue<CommandData>();

        /// <summary>
        /// True only from a successful port open until thread cleanup starts. While false,
        /// QueueCommandData completes commands at once instead of queuing them.
        /// </summary>
        private bool _ioThreadActive;

        /// <summary>
        /// Win32 wait results and flags; OVERLAPPED holds the FILE_FLAG_OVERLAPPED value that
        /// CreateFile receives.
        /// </summary>
        private const uint INFINITE = 0xFFFFFFFF;
        private const uint WAIT_ABANDONED = 0x00000080;
        private const uint WAIT_OBJECT_0 = 0x00000000;
        private const uint WAIT_TIMEOUT = 0x00000102;
        private const uint OVERLAPPED = 0x40000000;
        private const uint WAIT_FAILED = 0xFFFFFFFF;

        /// <summary>
        /// Win32 error code meaning an overlapped operation was queued and is still in progress,
        /// not a failure.
        /// </summary>
        private const int ERROR_IO_PENDING = 997;

        private const uint FILE_ATTRIBUTE_ARCHIVE = 0x00000020;
        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
        private const uint FILE_ATTRIBUTE_HIDDEN = 0x00000002;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        private const uint FILE_ATTRIBUTE_READONLY = 0x00000001;
        private const uint FILE_ATTRIBUTE_SYSTEM = 0x00000004;
        private const uint FILE_ATTRIBUTE_TEMPORARY = 0x00000100;


        /// <summary>
        /// Indices into the handle array given to WaitForMultipleObjects, whose result
        /// WAIT_OBJECT_0 + index names the event that fired. With bWaitAll false the lowest
        /// signaled index is reported, so a quit request wins over pending I/O.
        /// </summary>
        private const int QuitEventId = 0;
        private const int RxEventId = 1;
        private const int TxEventId = 2;
        private const int StartTxEventId = 3;

        /// <summary>
        /// Set by BluegigaRebootComplete when the adapter with this serial number reappears; Reset
        /// waits on it before reopening.
        /// </summary>
        private ManualResetEvent _rebootCompleteEvent;

        #endregion fields [Public, Internal, Private]

        #region Unmanged Methods [Internal, Private]

        /// <summary>
        /// Opens the port for overlapped use. The returned handle goes to ReadFile, WriteFile,
        /// GetOverlappedResult and CancelIo, and is checked against INVALID_HANDLE_VALUE.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr CreateFile([MarshalAs(UnmanagedType.LPTStr)] string lpFileName,
                                                  [MarshalAs(UnmanagedType.U4)] FileAccess dwDesiredAccess,
                                                  [MarshalAs(UnmanagedType.U4)] FileShare dwShareMode,
                                                  IntPtr lpSecurityAttributes,
                                                  [MarshalAs(UnmanagedType.U4)] FileMode dwCreationDisposition,
                                                  uint dwFlagsAndAttributes,
                                                  IntPtr hTemplateFile);

        /// <summary>
        /// On an overlapped handle this returns false with ERROR_IO_PENDING when the write is
        /// queued; TxEvent fires on completion.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool WriteFile(
            IntPtr hFile, // handle to file
            IntPtr pBuffer, // data buffer
            uint nNumberOfBytesToWrite, // number of bytes to write
            out uint lpNumberOfBytesWritten, // number of bytes written, optional
            IntPtr lpOverlapped); // overlapped buffer

        /// <summary>
        /// Same pattern as WriteFile, with RxEvent as the completion signal.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool ReadFile(
            IntPtr hFile, // handle to file
            IntPtr pBuffer, // data buffer
            uint nNumberOfBytesToRead, // number of bytes to read
            out uint lpNumberOfBytesRead, // number of bytes read
            IntPtr lpOverlapped); // overlapped buffer

        /// <summary>
        /// Called with bWait false, only after the event has fired or the call returned true, to
        /// read the byte count without blocking.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool GetOverlappedResult(
            IntPtr hFile, // handle to file
            IntPtr pOverlapped, // overlapped structure
            out uint lpNumberOfBytesTransferred, // bytes transferred
            bool bWait); // wait flag

        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr hEvent);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool CancelIo(IntPtr hFile);

        /// <summary>
        /// SetLastError is false for the event and wait calls, so Marshal.GetLastWin32Error after
        /// them does not report their own failures.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern IntPtr CreateEvent(
            System.IntPtr lpEventAttributes,
            bool bManualReset,
            bool bInitialState,
            System.IntPtr lpName);

        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern uint WaitForMultipleObjects(
            uint nCount,
            IntPtr[] lpHandles,
            bool bWaitAll,
            uint dwMilliseconds);

        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern bool ResetEvent(IntPtr hEvent);

        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern bool SetEvent(IntPtr hEvent);

        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern uint WaitForSingleObject(
            IntPtr handles,
            uint dwMilliseconds);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern uint GetFileAttributes(
            string lpFileName);

        #endregion Unmanged Methods [Internal, Private]

        #region constructors [Public, Internal, Private]

        /// <summary>
        /// Only stores settings; no port is opened and no thread starts until Open.
        /// </summary>
        public BluegigaBLETransceiver(BLETransceiverInfo info,bool disableBondCleanup, BleScanSettings defaultBleScanSettings)
            : base(info, defaultBleScanSettings)
        {
            _disableBondCleanup = disableBondCleanup;
            BLELogging.LogString("Bluegiga Transceiver constructor: disable bond cleanup = {0}", disableBondCleanup);
        }

        /// <summary>
        /// Uses fresh default scan settings.
        /// </summary>
        public BluegigaBLETransceiver(BLETransceiverInfo info, bool disableBondCleanup)
            : this(info, disableBondCleanup, new BleScanSettings())
        {
        }

        /// <summary>
        /// Leaves bond cleanup on, so Open deletes stored bonds.
        /// </summary>
        public BluegigaBLETransceiver(BLETransceiverInfo info)
            : this(info, false)
        {
        }

        #endregion constructors [Public, Internal, Private]

        #region Properties [Private]
        /// <summary>
        /// Never returns null: the getter creates an instance on first use and the setter ignores
        /// null. The constructor argument goes to the base class and not into this field, so until
        /// the setter runs the getter creates and keeps its own BleScanSettings.
        /// </summary>
        public override BleScanSettings DefaultBleScanSettings
        {
            get
            {
                if (this.defaultBleScanSettings == null) this.defaultBleScanSettings = new BleScanSettings();
                return this.defaultBleScanSettings;
            }

            set
            {
                if ((value != null) && (value != this.defaultBleScanSettings)) this.defaultBleScanSettings = value;
            }
        }

        #endregion Properties [Private]

        #region Methods [Public, Internal, Private]

        /// <summary>
        /// Resets per-session state and creates fresh quit and start-transmit events before each
        /// thread start, because the previous thread's cleanup closed the old events.
        /// </summary>
        private void Initialize()
        {
            _ioThreadExitedEvent = new ManualResetEvent(false);
            _ioThreadStartedEvent = new ManualResetEvent(false);
            _quitEvent = IntPtr.Zero;
            _startTxEvent = IntPtr.Zero;
            _lastError = 0;
            _maxAllowedConnections = 0;
            _ioThreadException = null;
            _ioThreadActive = false;
            _ioThread = null;
            _quitEvent = CreateEvent(IntPtr.Zero, true, false, IntPtr.Zero);
            _startTxEvent = CreateEvent(IntPtr.Zero, true, false, IntPtr.Zero);
        }

        /// <summary>
        /// Runs under _IOThreadLock so that the active check and the enqueue cannot interleave with
        /// thread cleanup, which empties the queue under the same lock. An enqueue after the
        /// emptying would otherwise never complete. On an inactive thread the command completes at
        /// once with _ioThreadException; when that is null, Execute goes on to judge the command's
        /// Result.
        /// </summary>
        private void QueueCommandData(CommandData commandData)
        {
			lock( _IOThreadLock )
			{
				if (_ioThreadActive == false)
				{
                    commandData.Exception = _ioThreadException;
                    commandData.CommandCompleteEvent.Set();
				}
				else 
				{
					_commandQueue.Enqueue(commandData);
					// Wakes the I/O loop through StartTxEventId; if a command is already in
					// flight, the queued one waits until ReadComplete signals again.
					SetEvent(_startTxEvent);
				}
			}
        }

        #endregion Methods [Public, Internal, Private]

        #region Non static IBLETransceiver methods

        /// <summary>
        /// Synchronous entry point for every command. It queues the CommandData and waits with no
        /// timeout of its own, relying on the I/O thread's 2000 ms response limit or its cleanup to
        /// set the event. Calling it on the I/O thread would block that thread forever, since that
        /// thread completes queued commands. Reset passes timeoutMs 0, so busy responses are never
        /// retried for it.
        /// </summary>
        public void Execute(BluegigaCommandBase cmdBase, BluegigaBLEAidConnection connection = null, int timeoutMs = 1000, bool isResetCommnad = false)
        {
            if (BLELogging.Enabled)
            {
                string connectionSt = string.Empty;

                if (connection != null && cmdBase.RequiresConnection)
                {
                    byte connHandle = connection.ConnectionHandle;
                    connectionSt = ":" + connHandle.ToString("x1", CultureInfo.InvariantCulture);
                }
                BLELogging.LogString(_portName + connectionSt + "\t\tExecute:" + cmdBase.GetType().Name, true);
            }
            // The retry deadline is measured from now: with the default 1000 ms, a ControllerBusy
            // response arriving 300 ms later is retried and one arriving 1200 ms later is
            // returned.
            var commandData = new CommandData(cmdBase, connection, DateTime.Now.AddMilliseconds(timeoutMs), isResetCommnad);

            QueueCommandData(commandData);

            commandData.CommandCompleteEvent.WaitOne();

            // A stored exception (connection check, mismatch, timeout, thread down) takes
            // precedence over the device's result code.
            if (commandData.Exception != null)
            {
                BLELogging.LogString(_portName + "\tExecute failed, throwing exception: " + commandData.Exception.Message, true);
                throw commandData.Exception;
            }
            else if (cmdBase.Result != BLEError.Success)
            {
                // A WrongState result passes silently only when the command sets
                // IgnoreWrongStateError; any other non-success code throws with its name and
                // numeric value.
                if (!(cmdBase.Result == BLEError.WrongState && cmdBase.IgnoreWrongStateError))
                {
                    throw new BlueGigaResponseException(BLELogging.LogString(_portName + "\tExecute failed:" +
                        BluegigaHelper.GetErrorString(cmdBase.Result) + " - " +
                        (int)cmdBase.Result, true), cmdBase.Result);
                }
            }
        }

        /// <summary>
        /// Passes 255 as the bond handle.
        /// </summary>
        public bool DeleteAllBonds()
        {
            return DeleteBond(255);
        }

        /// <summary>
        /// Returns false only for a WrongState result on a command that ignores it, because Execute
        /// throws for every other failure.
        /// </summary>
        internal bool DeleteBond(byte bondHandle)
        {
            var cmd = new CommandSecurityDeleteBond(bondHandle);
            cmd.RequiresConnection = false;
            Execute(cmd);
            return cmd.Result == BLEError.Success;
        }

        /// <summary>
        /// Registers the wait item before sending, because an event is offered only to items
        /// already in the list when it arrives. Waits up to msTimeout for as many bond events as
        /// the response announced; a timeout is not an error and the values gathered so far are
        /// returned. The item is disposed in the finally block.
        /// </summary>
        public IEnumerable<SecurityBondStatus.StatusValues> GetBondStatuses(int msTimeout = 3500)
        {
            var bondStatus = new SecurityBondStatus();
            AddWaitItem(bondStatus);

            try
            {
                var cmd1 = new CommandSecurityGetBonds();
                Execute(cmd1);

                // The response gives the count of bonds, and the wait item completes once that
                // many bond events have arrived.
                byte expectedResults = cmd1.response.numberOfBondedDevices;
                bondStatus.ExpectedResults = expectedResults;

                bondStatus.CompletionEvent.WaitOne(msTimeout);
                return bondStatus.Values;
            }
            finally
            {
                RemoveWaitItem(bondStatus);
            }
        }





        /// <summary>
        /// Open sends this with true and Close with false.
        /// </summary>
        internal void SetBondable(bool bondable)
        {
            Execute(new CommandSecuritySetBondableMode(bondable));
        }

        /// <summary>
        /// This method is used to process responses and events
        /// </summary>
        private void ReadComplete(IntPtr pMessage, ref CommandData commandData)
        {
            try
            {
                var header = (MessageHeader)Marshal.PtrToStructure(pMessage, typeof(MessageHeader));
                BlueGigaMessageInfo bleInfo = BluegigaHelper.GetBlueGigaMessageInfo(header.MessageType, header.MessageClass, header.MessageId);

                BLEError error = BLEError.Success;
                // Messages with no metadata or a zero error offset carry no error field and count
                // as Success.
                if (bleInfo != null && bleInfo.ErrorCodeOffset > 0)
                {
                    // The offset is counted from the start of the header, since the body is stored
                    // right after the 4 header bytes.
                    error = (BLEError)Marshal.ReadInt16(pMessage, bleInfo.ErrorCodeOffset);
                }

                if (BLELogging.Enabled)
                {
                    string errorSt = string.Empty;
                    if (bleInfo != null && bleInfo.ErrorCodeOffset > 0)
                    {
                        errorSt = "0x" + ((int)error).ToString("x4", CultureInfo.InvariantCulture);
                    }

                    string connectionSt = string.Empty;
                    if (bleInfo != null && bleInfo.RequiresConnection)
                    {
                        byte connHandle = Marshal.ReadByte(pMessage, bleInfo.ConnectionHandleOffset);
                        connectionSt = ":" + connHandle.ToString("x1", CultureInfo.InvariantCulture);
                    }

                    // The logged copy covers the 4 header bytes plus the body length that the
                    // header gave.
                    var copy = new byte[4 + header.MessageLength];
                    Marshal.Copy(pMessage, copy, 0, 4 + header.MessageLength);

                    string responseName;
                    if (bleInfo != null)
                    {
                        responseName = bleInfo.Name;
                    }
                    else if (header.MessageType == MessageTypeEnum.Event)
                    {
                        responseName = "Unknown Event";
                    }
                    else
                    {
                        responseName = "Unknown Response";
                    }

                    BLELogging.LogString(_portName + connectionSt + "\t" + errorSt + "\t" +
                                         header.MessageType + "\t" + header.MessageClass + "-" +
                                         responseName + "\t" + BluegigaHelper.ByteArrayToHexString(copy), true);
                    if (error != BLEError.Success)
                    {
                        BLELogging.LogString(_portName + "\t" + BluegigaHelper.GetErrorString(error), true);
                    }
                }

                if (header.MessageType == MessageTypeEnum.Event)
                {
                    // Events never touch commandData, so a command can keep waiting while
                    // unrelated events stream in.
                    handleWaitItemEvent(header, pMessage);
                }
                else // response packet
                {
                    // The match uses only message class and id.
                    if (commandData != null && commandData.Command.MessageClassId == header.MessageClass && commandData.Command.MessageId == header.MessageId)
                    {
                        commandData.Command.Result = error;
                        commandData.Command.SetResponse(pMessage);


                        // A busy or out-of-memory response before the deadline puts the same
                        // CommandData back at the end of the queue without setting its event, so
                        // the caller keeps waiting. The next response overwrites Result; after the
                        // deadline the busy code is returned and Execute throws.
                        if (DateTime.Now < commandData.TimeoutTime &&
                            (commandData.Command.Result == BLEError.ControllerBusy || commandData.Command.Result == BLEError.OutOfMemory))
                        {
                            // The response has errors that warrant the command be executed again.
                            QueueCommandData(commandData);
                        }
                        else
                        {
                            commandData.CommandCompleteEvent.Set();
                        }
                    }
                    else if (commandData != null)
                    {
                        commandData.Exception = new Exception(BLELogging.LogString(String.Format(CultureInfo.InvariantCulture, "Unexpected response in ReadComplete. The response did not match the command. Command: MessageClass={0}, MessageId={1}, Response Header: MessageClass={2}, MessageId={3}",
                                                    commandData.Command.MessageClassId,
                                                    commandData.Command.MessageId,
                                                    header.MessageClass,
                                                    header.MessageId), true));

                        commandData.CommandCompleteEvent.Set();
                    }
                    // Every response path, including a response with no command pending, frees the
                    // line and signals start-transmit so the next queued command goes out. Taking
                    // the lock pairs this with QueueCommandData's SetEvent.
                    lock (_IOThreadLock)
                    {
                        commandData = null;
                        SetEvent(_startTxEvent);
                    }
                }
            }
            catch (Exception e)
            {
                // A parse or handler failure is treated as fatal for the whole session rather than
                // for one command.
                BLELogging.LogString("Exception in BluegigaBLETransceiver.ReadComplete(): {0} - {1}", e.Message, e.StackTrace);

                lock (_IOThreadLock)
                {
                    _ioThreadException = e;
                    SetEvent(_quitEvent);
                }
            }
        }

        /// <summary>
        /// Appends the Win32 message text for a non-zero code, logs the result and returns it so
        /// callers can use it as an exception message; for code 0 only the context is logged.
        /// </summary>
        private string logLastError(string context, int lastError)
        {
            string message = context;

            if (lastError != 0)
            {
                message += ":LastError=" + lastError.ToString(CultureInfo.InvariantCulture) + ", " +
                           (new Win32Exception(lastError)).Message;
            }
            BLELogging.LogString(message, true);

            return message;
        }

        /// <summary>
        /// Stores the error in _lastError, which ends the I/O loop at its next check unless the
        /// caller sets it back to 0, as the reset path does.
        /// </summary>
        private string processLastError(string context)
        {
            _lastError = Marshal.GetLastWin32Error();
            return logLastError(context, _lastError);
        }

        /// <summary>
        /// Thread body in two phases. First it opens the port and marks the thread active,
        /// signaling the started event in every case. Then it waits on quit, receive, transmit and
        /// start-transmit events until a quit, a timeout or an error. Cleanup fails every
        /// outstanding command, cancels pending I/O, closes the events and disposes IOThreadData.
        /// </summary>
        private void ioThreadProc()
        {
            BLELogging.LogString(_portName + "\tIO Thread Started.", true);

            var events = new IntPtr[4];
            uint bytesWritten = 0;
            uint bytesRead = 0;
            _lastError = 0;

            IOThreadData ioThreadData = null;
            try
            {
                ioThreadData = new IOThreadData();

                _portName = _info.Port;

                BLELogging.LogString(_portName + "\tBlueGigaComIO.Open(" + _portName + ")", true);
                // The \\.\ device prefix lets CreateFile open ports such as COM10 whose names are
                // not reserved DOS device names.
                string cfn = @"\\.\" + _portName;

                // Opened for overlapped I/O, so a read and a write can be pending together and
                // waited on through their events.
                ioThreadData.CommHandle = CreateFile(cfn, FileAccess.ReadWrite, FileShare.ReadWrite, IntPtr.Zero,
                    FileMode.Open, OVERLAPPED, IntPtr.Zero);

                if (ioThreadData.CommHandle == INVALID_HANDLE_VALUE)
                {
                    throw new UnauthorizedAccessException(processLastError(_portName + "\tCan not open COMM port " + _portName));
                }

                lock (_IOThreadLock)
                {
                    _ioThreadActive = true;
                }
            }
            catch (Exception exception)
            {
                // Open reads this after the started event; _ioThreadActive stays false, so any
                // later command fails immediately.
                _ioThreadException = exception;

                if (ioThreadData != null)
                {
                    ioThreadData.Dispose();
                }

                return;
            }
            finally
            {
                lock (_IOThreadLock)
                {
                    _ioThreadStartedEvent.Set();
                }
            }

            try
            {
                events[QuitEventId] = _quitEvent;
                events[RxEventId] = ioThreadData.RxEvent;
                events[TxEventId] = ioThreadData.TxEvent;
                events[StartTxEventId] = _startTxEvent;

                // The first read is queued before the loop so that RxEvent can fire;
                // readDataProcessing then queues each following read.
                ReadFileManaged(ioThreadData);

                bool quitFlag = false;
                // The loop also ends when any I/O step leaves a non-zero _lastError.
                while ((quitFlag == false) && IsLastFileIOSuccessful())
                {
                    // With no command in flight it waits forever. Otherwise it waits only for what
                    // remains of the 2000 ms window: a command issued 500 ms ago gives 1500 ms,
                    // and one issued 2100 ms ago gives 1 ms, so the timeout fires almost at once.
                    uint timeoutMs = INFINITE;
                    if (ioThreadData.CommandData != null)
                    {
                        TimeSpan TimeSinceWriteComplete = DateTime.Now - ioThreadData.CommandData.CommandIssuedTime;
                        if (TimeSinceWriteComplete.TotalMilliseconds < TIME_TO_WAIT_FOR_RESPONSE)
                            timeoutMs = (uint)(TIME_TO_WAIT_FOR_RESPONSE - TimeSinceWriteComplete.TotalMilliseconds);
                        else
                            timeoutMs = 1;
                    }

                    uint eventNumber = WaitForMultipleObjects((uint)events.Length, events, false, timeoutMs);
                    switch (eventNumber)
                    {
                    // Reached only with a command in flight, since otherwise the wait is infinite.
                    // The command fails and the thread quits, closing the port, so later Execute
                    // calls fail until Open runs again.
                    case WAIT_TIMEOUT:
                        string timeoutString = _portName + "\tFailed to receive a response after " +
                                               TIME_TO_WAIT_FOR_RESPONSE.ToString(CultureInfo.InvariantCulture) + "mS for command mS for command " +
                                               ioThreadData.CommandData.Command.GetType().Name;
                        ioThreadData.CommandData.Exception = new Exception(BLELogging.LogString(timeoutString, true));
                        ioThreadData.CommandData.CommandCompleteEvent.Set();
                        quitFlag = true;
                        break;

                    case WAIT_OBJECT_0: // This means QuitEvent is signaled;
                        quitFlag = true;
                        break;

                    // The event is manual-reset, so it must be cleared here or the loop would keep
                    // seeing it; readDataProcessing then queues the next read.
                    case WAIT_OBJECT_0 + RxEventId:
                        ioThreadData.ReadPending = false;
                        ResetEvent(ioThreadData.RxEvent);

                        if (GetOverlappedResult(ioThreadData.CommHandle, ioThreadData.OverlappedRead, out bytesRead, false))
                        {
                            readDataProcessing(ioThreadData, bytesRead);
                        }
                        else
                        {
                            processLastError(_portName + "\tGetOverlappedResult Read error");
                        }
                        break;

                    // For normal commands a completed write needs no action, because the response
                    // arrives through RxEvent. A reset expects no response, so the port is closed
                    // and the command completed here when the write finishes late.
                    case WAIT_OBJECT_0 + TxEventId:
                        ioThreadData.WritePending = false;
                        ResetEvent(ioThreadData.TxEvent);

                        // see if the data was sent by getting the result
                        if (!GetOverlappedResult(ioThreadData.CommHandle, ioThreadData.OverlappedWrite, out bytesWritten, false))
                        {
                            processLastError(_portName + "\tGetOverlappedResult Write error");

                            if (ioThreadData.CommandData.IsReset && (_lastError != 0))
                            {
                                BLELogging.LogString(_portName + "\tReset command failed", true);
                            }
                        }
                        else
                        {
                            if (ioThreadData.CommandData != null && ioThreadData.CommandData.IsReset)
                            {
                                BLELogging.LogString(_portName + "\tReset command write complete", true);

                                ioThreadData.CloseCommHandle(); // After a reset, the port can be closed but no data is transmitted.
                                ioThreadData.CommandData.Command.Result = BLEError.Success;
                                ioThreadData.CommandData.CommandCompleteEvent.Set();
                                ioThreadData.CommandData = null;
                            }
                        }
                        break;

                    // Sends the next queued command if the line is free.
                    case WAIT_OBJECT_0 + StartTxEventId:
                        commandQueueProccessing(ioThreadData);
                        break;

                    case WAIT_FAILED:
                        BLELogging.LogString(_portName + "\tWaitForMultipleObjects failed, quitting IOThread...", true);
                        quitFlag = true;
                        break;

                    // Other results such as WAIT_ABANDONED are only logged, and the loop keeps
                    // running.
                    default:
                        BLELogging.LogString(_portName + "\tUnexpected case.", true);
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                // Catches, for example, the oversize-length or zero-byte-read exceptions.
                // QueueCommandData attaches the stored exception to commands submitted afterwards.
                lock (_IOThreadLock)
                {
                    _ioThreadException = exception;
                }
                BLELogging.LogString(_portName + "\tException in BlueGigaComIO io thread.  " + exception.Message, true);
            }
            finally
            {
                // The events are closed and set to zero under the lock, so close() will not signal
                // a handle that is already closed.
                lock (_IOThreadLock)
                {
                    if (_quitEvent != IntPtr.Zero) CloseHandle(_quitEvent);
                    _quitEvent = IntPtr.Zero;
                    if (_startTxEvent != IntPtr.Zero) CloseHandle(_startTxEvent);
                    _startTxEvent = IntPtr.Zero;
                }
                // Set before cleanup so GetScanResults stops waiting as soon as the loop ends.
                _ioThreadExitedEvent.Set();

                try
                {
                    BLELogging.LogString(_portName + "\tStarting IO thread cleanup.", true);
                    lock (_IOThreadLock)
                    {
                        // After this flag clears, QueueCommandData completes new commands itself,
                        // so emptying the queue under the same lock leaves no caller waiting. Each
                        // failed command's message includes the last Win32 error.
                        _ioThreadActive = false;
                        if (ioThreadData.CommandData != null)
                        {
                            ioThreadData.CommandData.Exception = new Exception(logLastError(_portName + "\tIO thread not active.", _lastError));
                            ioThreadData.CommandData.CommandCompleteEvent.Set();
                            ioThreadData.CommandData = null;
                        }

                        while (_commandQueue.Count > 0)
                        {
                            var commandData = _commandQueue.Dequeue();
                            commandData.Exception = new Exception(logLastError(_portName + "\tIO thread not active.", _lastError));
                            commandData.CommandCompleteEvent.Set();
                        }
                    }

                    // Pending operations are cancelled before Dispose frees the OVERLAPPED blocks
                    // and RxBuffer, which the kernel would otherwise still write into.
                    if (ioThreadData.ReadPending || ioThreadData.WritePending)
                    {
                        BLELogging.LogString(_portName + "\tCancel io.", true);
                        if (!CancelIo(ioThreadData.CommHandle))
                        {
                            processLastError(_portName + "\tCancelIo error");
                        }

                        BLELogging.LogString(_portName + "\tCancelIo complete", true);
                    }
                }
                catch (Exception exception2)
                {
                    BLELogging.LogString(_portName + "\tException in BluegigaBLETransceiver io thread cleanup.  " +
                                         exception2.Message, true);
                }
                finally
                {
                    if (ioThreadData != null)
                    {
                        ioThreadData.Dispose();
                    }
                }
            }

            BLELogging.LogString(_portName + "\tIO Thread exiting", true);
        }

        /// <summary>
        /// The loop condition: true only while no Win32 error is recorded.
        /// </summary>
        private bool IsLastFileIOSuccessful()
        {
            bool retVal = false;
            if (_lastError == 0)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Handles a completed read of bytesRead bytes. A full chunk moves the parser from header
        /// to body or hands a finished message to ReadComplete; a short chunk advances the offset.
        /// Either way it ends by queuing the next read. If that read completes at once,
        /// ReadFileManaged calls back here, so data already waiting is consumed by recursion.
        /// </summary>
        private void readDataProcessing(IOThreadData ioThreadData, uint bytesRead)
        {
            if (ioThreadData.RxBytesRequested == bytesRead)
            {
                switch (ioThreadData.RxState)
                {
                    case RxStateEnum.WaitHeader:
                        // Length is the low 7 bits of byte 0 as the high part and byte 1 as the
                        // low part: bytes 0x80 0x05 give 5, and bytes 0x01 0x02 give 258.
                        byte hi = Marshal.ReadByte(ioThreadData.RxBuffer, 0);
                        int lo = Marshal.ReadByte(ioThreadData.RxBuffer, 1);
                        int length = ((hi & 0x7F) << 8) | lo;

                        // For example 0x08 0x01 gives 2049, which is over the 2048 limit; the
                        // exception leaves the I/O loop and ends the thread.
                        if (length > RX_BUFFER_SIZE - 4)
                        {
                            throw new InvalidDataException(BLELogging.LogString(_portName + "\tReceived message length " +
                                length.ToString(CultureInfo.InvariantCulture) + " exceeds the receive buffer size.", true));
                        }

                        if (length != 0)
                        {
                            // The body goes right after the header so that ReadComplete sees one
                            // contiguous message.
                            ioThreadData.RxOffset = 4;
                            ioThreadData.RxBytesRequested = (uint)length;
                            ioThreadData.RxState = RxStateEnum.WaitMessageBody;
                        }
                        else
                        {
                            // Goes through a local because a property cannot be passed by ref;
                            // writing it back keeps ReadComplete's clearing.
                            CommandData commandData = ioThreadData.CommandData;
                            ReadComplete(ioThreadData.RxBuffer, ref commandData);
                            ioThreadData.CommandData = commandData;

                            ioThreadData.RxOffset = 0;
                            ioThreadData.RxBytesRequested = 4;
                            ioThreadData.RxState = RxStateEnum.WaitHeader;
                        }
                        break;

                    case RxStateEnum.WaitMessageBody:
                    {
                        CommandData commandData = ioThreadData.CommandData;
                        ReadComplete(ioThreadData.RxBuffer, ref commandData);
                        ioThreadData.CommandData = commandData;

                        ioThreadData.RxOffset = 0;
                        ioThreadData.RxState = RxStateEnum.WaitHeader;
                        ioThreadData.RxBytesRequested = 4;
                    }
                        break;
                }
            }
            else //We didn't read the requested amount.  This some bytes to the offset and decrement the request bytes left.
            {
                // For example, 4 bytes requested and 1 received gives offset 1 and 3 remaining, so
                // the next read fills bytes 1 to 3; a body read starts from offset 4 the same way.
                ioThreadData.RxOffset += bytesRead;
                ioThreadData.RxBytesRequested -= bytesRead;
            }

            ReadFileManaged(ioThreadData);
        }

        /// <summary>
        /// Does nothing while a command is in flight. Clearing start-transmit and dequeuing happen
        /// under the lock used by QueueCommandData, so a concurrent enqueue is either dequeued now
        /// or signals the event again afterwards. Only one command is taken per call.
        /// </summary>
        private void commandQueueProccessing(IOThreadData ioThreadData)
        {
            if (ioThreadData.CommandData == null)
            {

                lock (_IOThreadLock)
                {
                    ResetEvent(_startTxEvent);
                    if (_commandQueue.Count > 0)
                    {
                        ioThreadData.CommandData = _commandQueue.Dequeue();
                    }
                }

                if (ioThreadData.CommandData != null)
                {
                    // Commands needing a connection must have one; the encrypt-start and
                    // create-bond commands, matched by type name, need only a partial connection,
                    // and other connection commands need a full one.
                    if (ioThreadData.CommandData.Command.RequiresConnection == true && ioThreadData.CommandData.Connection == null)
                    {
                        ioThreadData.CommandData.Exception = new BLEDeviceNotConnectedException(BLELogging.LogString(_portName + "\tExecute failed:  CommandData.Connection set to null", true));
                    }
                    else if (ioThreadData.CommandData.Command.GetType().Name == "CommandSecurityEncryptStart" ||
                             ioThreadData.CommandData.Command.GetType().Name == "CommandSecurityCreateBond")
                    {
                        if (ioThreadData.CommandData.Connection.IsPartiallyConnected() == false)
                        {
                            ioThreadData.CommandData.Exception = new BLEDeviceNotConnectedException(BLELogging.LogString(_portName + "\tExecute failed:  IsPartiallyConnected==false", true));
                        }
                    }
                    else if (ioThreadData.CommandData.Command.RequiresConnection && !ioThreadData.CommandData.Connection.IsConnected())
                    {
                        ioThreadData.CommandData.Exception = new BLEDeviceNotConnectedException(BLELogging.LogString(_portName + "\tExecute failed:  IsConnected==false", true));
                    }

                    if(ioThreadData.CommandData.Exception != null)
                    {
                        ioThreadData.CommandData.CommandCompleteEvent.Set();
                        ioThreadData.CommandData = null;
                        // The event was cleared above, so without this recursive call the commands
                        // still queued would stall until the next enqueue.
                        commandQueueProccessing(ioThreadData);
                        return;
                    }
                    else
                    {
                        // The command writes its bytes into TxBuffer, and the timestamp starts the
                        // response window.
                        ioThreadData.CommandData.Command.LoadTransferBuffer(ioThreadData.TxBuffer);
                        ioThreadData.CommandData.CommandIssuedTime = DateTime.Now;

                        if (!ioThreadData.CommandData.IsReset)
                        {
                            WriteFileManaged(ioThreadData);
                        }
                        else
                        {
                            // Reset path: a pending read is cancelled, the receive state is
                            // cleared and the reset is written. If the write completes at once the
                            // port is closed and the command completed here; if it is pending, the
                            // TxEventId case does the same on completion.
                            BLELogging.LogString(_portName + "\tReset command logic.", true);
                            if (ioThreadData.ReadPending)
                            {
                                BLELogging.LogString(_portName + "\tCancel io.", true);
                                if (!CancelIo(ioThreadData.CommHandle))
                                {
                                    processLastError(_portName + "\tCancelIo error");
                                	// A failed CancelIo during a reset is logged but cleared so
                                	// the loop keeps running.
                                	_lastError = 0; // Stoping of the write and read IO is not an error for a reset.
	                            }
                                BLELogging.LogString(_portName + "\tCancelIo complete", true);
                            }

                            ResetEvent(ioThreadData.RxEvent);
                            ioThreadData.ReadPending = false;

                            ioThreadData.WritePending = false;
                            SetEvent(ioThreadData.TxEvent);

                            WriteFileManaged(ioThreadData);

                            if (ioThreadData.WritePending == false && ioThreadData.CommandData.IsReset)
                            {
                                if (_lastError != 0)
                                {
                                    BLELogging.LogString(_portName + "\tReset command failed", true);
                                }
                                else
                                {
                                    ioThreadData.CloseCommHandle();  // After a reset, the port can be closed but no data is transmitted.

                                    BLELogging.LogString(_portName + "\tReset command write complete", true);
                                    ioThreadData.CommandData.Command.Result = BLEError.Success;
                                    ioThreadData.CommandData.CommandCompleteEvent.Set();
                                    ioThreadData.CommandData = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends TxBuffer.TransferSize bytes from TxBuffer. An immediate success clears TxEvent so
        /// the loop sees no completion; ERROR_IO_PENDING marks the write pending and clears the
        /// error. Any other error stays in _lastError, the loop ends at its next check and cleanup
        /// fails the current command.
        /// </summary>
        private void WriteFileManaged(IOThreadData ioThreadData)
        {
            uint bytesWritten = 0;

            if (BLELogging.Enabled)
            {
                // The logging path reads the header and the outgoing bytes back from TxBuffer only
                // to build the log line.
                var header = (MessageHeader)Marshal.PtrToStructure(ioThreadData.TxBuffer.Buffer, typeof(MessageHeader));
                var bytesToTransmit = new byte[ioThreadData.TxBuffer.TransferSize];
                Marshal.Copy(ioThreadData.TxBuffer.Buffer, bytesToTransmit, 0, ioThreadData.TxBuffer.TransferSize);

                BlueGigaMessageInfo bge = BluegigaHelper.GetBlueGigaMessageInfo(header.MessageType, header.MessageClass, header.MessageId);

                string connectionSt = string.Empty;

                if (bge.RequiresConnection)
                {
                    byte connHandle = bytesToTransmit[bge.ConnectionHandleOffset];
                    connectionSt = ":" + connHandle.ToString("x1", CultureInfo.InvariantCulture);
                }
                
                BLELogging.LogString(_portName + "\t\tTxStarted\t" + header.MessageClass + "-" + BluegigaHelper.GetBlueGigaMessageInfo(header.MessageType, header.MessageClass, header.MessageId).Name + "\t" + BluegigaHelper.ByteArrayToHexString(bytesToTransmit), true);
            }

            SetEvent(ioThreadData.TxEvent);

            // The write block must be refreshed before every WriteFile.
            ioThreadData.InitializedOverlappedWriteStructure();
            bytesWritten = 0;
            if (WriteFile(ioThreadData.CommHandle, ioThreadData.TxBuffer.Buffer, (uint)ioThreadData.TxBuffer.TransferSize, out bytesWritten, ioThreadData.OverlappedWrite))
            {
                ioThreadData.WritePending = false;
                ResetEvent(ioThreadData.TxEvent);
            }
            else
            {
                _lastError = Marshal.GetLastWin32Error();
                if (_lastError == ERROR_IO_PENDING)
                {
                    ioThreadData.WritePending = true;
                    _lastError = 0;
                }
                else
                {
                    logLastError("\tWriteFile error", _lastError);
                    ResetEvent(ioThreadData.TxEvent);
                }
            }
        }

        /// <summary>
        /// Reads RxBytesRequested bytes into RxBuffer at RxOffset. An immediate completion is
        /// collected and processed at once, and that processing queues the next read. A pending
        /// read is the normal case and finishes through RxEvent. Any other failure goes to
        /// HandleReadError with _lastError left set, which ends the loop.
        /// </summary>
        private void ReadFileManaged(IOThreadData ioThreadData)
        {
            uint bytesRead = 0;

            SetEvent(ioThreadData.RxEvent);
            ioThreadData.InitializeOverlappedReadStructure();

            if (ReadFile(
                    ioThreadData.CommHandle,
                    ioThreadData.RxBuffer + (int)ioThreadData.RxOffset,
                    ioThreadData.RxBytesRequested,
                    out bytesRead,
                    ioThreadData.OverlappedRead))
            {
                // The ReadFile call returns immediately, even if asynchronous. You need to use GetOverlappedResults to block.
                if (GetOverlappedResult(ioThreadData.CommHandle, ioThreadData.OverlappedRead, out bytesRead, false))
                {
                    // A zero-byte success is treated as fatal; the exception leaves the I/O loop
                    // and ends the thread.
                    if (bytesRead == 0)
                    {
                        throw new Exception(BLELogging.LogString(
                            _portName + "\tReadFile successful with 0 bytes read.  BytesRequested: {0} Last error: {1}",
                            ioThreadData.RxBytesRequested, Marshal.GetLastWin32Error()));
                    }

                    ioThreadData.ReadPending = false;
                    readDataProcessing(ioThreadData, bytesRead);
                }
                else
                {
                    _lastError = Marshal.GetLastWin32Error();
                    HandleReadError("\tReadFile GetOverlappedResult error", ioThreadData);
                }
            }
            else
            {
                _lastError = Marshal.GetLastWin32Error();
                if (_lastError == ERROR_IO_PENDING)
                {
                    // this is the normal case when doing overlapped I/O
                    ioThreadData.ReadPending = true;
                    _lastError = 0;
                }
                else
                {
                    HandleReadError("\tReadFile error", ioThreadData);
                }
            }
        }

        /// <summary>
        /// Logs the error and clears the read flags and event, but keeps _lastError non-zero so
        /// that the I/O loop stops.
        /// </summary>
        private void HandleReadError(string errorMessage, IOThreadData ioThreadData)
        {
            logLastError(errorMessage, _lastError);
            ioThreadData.ReadPending = false;
            ResetEvent(ioThreadData.RxEvent);
        }

        #endregion Non static IBLETransceiver methods

        #region Methods [Public] - From interface IBLETransceiver

        /// <summary>
        /// Reflects whether the I/O thread is running with an open port, not whether the device
        /// still answers.
        /// </summary>
        public override bool IsOpen()
        {
            bool retVal = false;
            lock (_IOThreadLock)
            {
                retVal = _ioThreadActive;
            }

            return retVal;
        }

        /// <summary>
        /// Must run before any command. It creates fresh events, starts the background thread and
        /// blocks until the port-open attempt ends, then rethrows any open failure. It then enables
        /// bonding, asks for connection status and max connections, and closes any connections the
        /// adapter still reports, deleting stored bonds unless disabled.
        /// </summary>
        public override void Open(CancellationToken cancellationToken = new CancellationToken())
        {
            Initialize();

            lock (_IOThreadLock)
            {
                _ioThreadActive = false;
                _ioThreadException = null;
                _ioThreadStartedEvent.Reset();
                _ioThreadExitedEvent.Reset();
            }

            _ioThread = new Thread(ioThreadProc);
            _ioThread.Name = "BluegigaSerialIOThread";
            _ioThread.IsBackground = true;
            _ioThread.Start();

            // No timeout is needed because the thread's open phase sets this event in its finally
            // block.
            _ioThreadStartedEvent.WaitOne();

            lock (_IOThreadLock)
            {
                if (_ioThreadException != null)
                {
                    throw _ioThreadException;
                }
            }

            // Commands are safe from here on because a thread that failed to open has already
            // caused a throw above.
            SetBondable(true);

            var ConnectionStatus = GetConnectionInformation();
            CloseActiveConnections(ConnectionStatus);
        }

        /// <summary>
        /// Signals quit and waits up to 5 seconds for the thread; it returns without error if the
        /// thread has not exited. The lock matters because the I/O thread closes and zeroes
        /// _quitEvent under the same lock.
        /// </summary>
        private void close()
        {
            lock (_IOThreadLock)
            {
                if (_quitEvent != IntPtr.Zero)
                {
                    SetEvent(_quitEvent);
                }
            }

            if (_ioThread != null)
            {
                _ioThread.Join(5000);
            }
        }

        /// <summary>
        /// While the port is still open, every known connection is removed from the list and
        /// disconnected, each failure logged and skipped, and bonding is then turned off. The
        /// thread is stopped in the finally block, so it ends even if those steps throw; all
        /// exceptions are logged, not thrown.
        /// </summary>
        public override void Close()
        {
            BLELogging.LogString(_portName + "\tBlueGigaComIO.Close()", true);

            try
            {
                if (IsOpen() == true)
                {
                    while (Connections.Count > 0)
                    {
                        BLEAidConnection connection = Connections[0];
                        Connections.RemoveAt(0);
                        try
                        {
                            connection.Disconnect();
                        }
                        catch (Exception disconnectException)
                        {
                            BLELogging.LogString(_portName + "\tconnection.Disconnect() exception.  " + disconnectException.Message, true);
                        }
                    }
                    SetBondable(false);
                }
            }
            catch (Exception exc)
            {
                BLELogging.LogString(_portName + "\tException in BlueGigaComIO close. " + exc.Message, true);
            }
            finally
            {
                close();
            }

            BLELogging.LogString(_portName + "\tBlueGigaComIO.Close() complete", true);
        }

        /// <summary>
        /// Exact, case-sensitive match of path against the names GetPortNames returns; a failure to
        /// list ports is logged and yields false.
        /// </summary>
        private bool fileExists(string path)
        {
            string[] ports = null;

            try
            {
                ports = System.IO.Ports.SerialPort.GetPortNames();
            }
            catch (Exception exc)
            {
                BLELogging.LogString(_portName + "\tGetPortNames failed.  " + exc.Message, true);
            }

            if (ports != null)
            {
                foreach (string p in ports)
                {
                    if (path == p)
                    {
                        BLELogging.LogString(_portName + "\tFileExists = true.", true);
                        return true;
                    }
                }
            }

            BLELogging.LogString(_portName + "\tFileExists = false.", true);
            return false;
        }

        /// <summary>
        /// SerialNumber is inserted unchanged while the device name is upper-cased, so a match
        /// needs the serial number's letters to be upper case already.
        /// </summary>
        internal void BluegigaRebootComplete(string deviceName)
        {
            if (deviceName.ToUpper(CultureInfo.InvariantCulture).Contains("#" + _info.SerialNumber + "#"))
            {
                _rebootCompleteEvent.Set();
            }
        }


        /// <summary>
        /// The reboot listener is registered first so that the reappearance notice cannot be
        /// missed. Active connections are closed, then after a 100 ms pause the reset is sent with
        /// a zero retry window; known connections are marked disconnected and cleared. The thread
        /// is then stopped, and the method waits up to 20 seconds for the reboot notice and
        /// reopens. Failures are logged and rethrown, and the listener is always removed.
        /// </summary>
        public void Reset(ResetType resetType)
        {
            try
            {
                if (_rebootCompleteEvent == null) _rebootCompleteEvent = new ManualResetEvent(false);
                _rebootCompleteEvent.Reset();
                BluegigaRebootListener.AddListener(this);

                var info = GetConnectionInformation();
                CloseActiveConnections(info);

                Thread.Sleep(100);

                BLELogging.LogString(_portName + "\tAttempting Reset", true);

                var reset = new CommandSystemReset(resetType);
                // Returns once the reset bytes are written, since no response is expected.
                Execute(reset, null, 0, true);
                foreach (var x in this.Connections)
                {
                    ((BluegigaBLEAidConnection) x).SetConnectionState(ConnectionState.Disconnected);
                }

                this.Connections.Clear();

                close();

                // The wait result is not checked, so Open runs after 20 seconds even without a
                // reboot notice.
                _rebootCompleteEvent.WaitOne(20000);

                this.Open();

                BLELogging.LogString(_portName + "\tReset succeeded", true);

            }
            catch (Exception exc)
            {
                BLELogging.LogString(_portName + "\tReset failed.  " + exc.Message, true);
                throw;
            }
            finally
            {
                BluegigaRebootListener.RemoveListener(this);
            }
        }

        /// <summary>
        /// Returns true whenever the firmware query succeeds; a failure surfaces as an exception
        /// from Execute rather than as false.
        /// </summary>
        public override bool IsConnected()
        {
            GetFirmwareVersion();
            return true;
        }

        public override Version GetFirmwareVersion()
        {
            CommandGetInfo cmdGetInfo = new CommandGetInfo();
            Execute(cmdGetInfo);
            return new Version(cmdGetInfo.response.Major, cmdGetInfo.response.Minor, cmdGetInfo.response.Patch, cmdGetInfo.response.Build);
        }

        /// <summary>
        /// Cached value from the last completed GetConnectionInformation; 0 before Open.
        /// </summary>
        public override int GetMaxAllowedConnections()
        {
            return _maxAllowedConnections;
        }

        /// <summary>
        /// Changes the shared default settings, so later scans that use the defaults apply the new
        /// threshold.
        /// </summary>
        public override void SetRSSIFilterValue(int rssiFilterValue)
        {
            DefaultBleScanSettings.RssiFilterThreshold = rssiFilterValue;
        }

        /// <summary>
        /// Uses the override or the defaults. The device check applies only when
        /// IncludeOnlyZenrovioDevices is set, and RSSI filtering keeps values strictly above the
        /// threshold: with -70, a reading of -70 is dropped and -69 kept. ToArray runs the filter
        /// once.
        /// </summary>
        public override IEnumerable<IBleDiscoveryInfo> ScanForDevices(BleScanSettings bleScanSettingsOverride = null)
        {
            var bleScanSettings = bleScanSettingsOverride ?? DefaultBleScanSettings;

            var results = GetScanResults(bleScanSettings)
                .Where(bleDevice => {
                    var isZenrovioDeviceConstraintSatisfied = bleScanSettings.IncludeOnlyZenrovioDevices ? IsZenrovioDevice(bleDevice, bleScanSettings) : true;
                    var performRssiFilteringConstraintSatisfied = bleScanSettings.PerformRssiFiltering ? bleDevice.SignalStrength > bleScanSettings.RssiFilterThreshold : true;
                    return isZenrovioDeviceConstraintSatisfied && performRssiFilteringConstraintSatisfied;
                }).ToArray();

            BLELogging.LogString("{0}.{1} found {2} devices.", nameof(BluegigaBLETransceiver), nameof(ScanForDevices), results.Count());

            return results;
        }

        /// <summary>
        /// A device is accepted when any one test passes: a public address known to
        /// GetIsKnownZenrovioPublicAddress, a 16-byte complete 128-bit UUID advertisement equal to
        /// the table, or manufacturer-specific data starting with 0xBA 0x00. A null advertisement
        /// list counts as no match.
        /// </summary>
        private bool IsZenrovioDevice(BluegigaBleDiscoveryInfo discoveryInfo, BleScanSettings scanSettings = null)
        {
            if (discoveryInfo == null) return false;

            var isKnownZenrovioPublicAddress = discoveryInfo.Address.AddressType == BLEAddressType.Public &&
                                              discoveryInfo.Address.GetIsKnownZenrovioPublicAddress();

            var doAdvertismentsHaveNeuroUuid = discoveryInfo.Advertisements?.Any(ad => {
                // The value must be exactly 16 bytes and is compared in the stored byte order.
                if (ad.AdvertismentDataType == AdvertismentDataType.CompleteUuid128 && ad.RawValue?.Count == 16) {
                    return ad.RawValue?.Take(16).SequenceEqual(ShipServiceClassUuidBytesInLittleEndian) ?? false;
                }
                else {
                    return false;
                }
            }) ?? false;

            var doScanResponsesHaveManufacturerData = discoveryInfo.Advertisements?.Any(ad => {
                if (ad.AdvertismentDataType == AdvertismentDataType.ManufacturerSpecificData) {
                    return ad.RawValue?.Take(2).SequenceEqual(new byte[] { 0xBA, 0x00 }) ?? false;
                }
                else {
                    return false;
                }
            }) ?? false;
            return doScanResponsesHaveManufacturerData || doAdvertismentsHaveNeuroUuid || isKnownZenrovioPublicAddress;
        }

        /// <summary>
        /// Maps the old parameters onto BleScanSettings, always restricting results to the device
        /// check, and wraps each result in BLEDiscoveryInfo, keeping the scan result in ExtraData
        /// for FinishParsingBluegigaDiscoveryInfoData.
        /// </summary>
        [Obsolete("DiscoverDevices is deprecated. Please use ScanForDevices() along with BleScanSettings instead", false)]
        public override List<BLEDiscoveryInfo> DiscoverDevices(bool performRSSIFiltering, int durationMs, bool returnOnFirstFound = false, List<string> deviceAddressFilter = null)
        {
            var defaultScanSetting = this.DefaultBleScanSettings;

            // map the perameters of the old method into the new call

            var bleScanSettings = new BleScanSettings() {
                PerformRssiFiltering = performRSSIFiltering,
                ScanDurationInMilliseconds = durationMs,
                ReturnOnFirstMatchingDeviceFound = returnOnFirstFound,
                DeviceMacAddressFilter = deviceAddressFilter,
                IncludeOnlyZenrovioDevices = true
            };

            var results = this.ScanForDevices(bleScanSettings)
                    .Select(di => new BLEDiscoveryInfo(di.Address, di.SignalStrength) { ExtraData = di })
                    .ToList();

            FinishParsingBluegigaDiscoveryInfoData(results);
            return results;
        }

        /// <summary>
        /// The wait item is registered before discovery starts so that no advertisement event is
        /// lost. The scan setup runs only once per instance; the method then starts generic
        /// discovery and waits until the scan duration passes, the item completes, for example on
        /// the first match, or the I/O thread exits. It then ends the procedure. Errors are logged
        /// and swallowed, so the result may be empty.
        /// </summary>
        private IList<BluegigaBleDiscoveryInfo> GetScanResults(BleScanSettings bleScanSettings)
        {
            var responseWaitItem = new ScanResponseWaitItem(bleScanSettings.ReturnOnFirstMatchingDeviceFound);
            responseWaitItem.AddAddresses(bleScanSettings.DeviceMacAddressFilter?.ToList());
            AddWaitItem(responseWaitItem);

            try
            {
                if (!_scanFilteringSet)
                {
                    // Ends any running procedure first, then sets scan parameters and scan
                    // filtering.
                    Execute(new CommandGAPEndProcedure());
                    var cmd2 = new CommandGAPSetScanParameters(50, 50, false);
                    Execute(cmd2);
                    var cmd3 = new CommandGAPSetScanFiltering(GapScanPolicyEnum.All, GapAdvertisingPolicyEnum.All, false);
                    Execute(cmd3);
                    _scanFilteringSet = true;
                }

                var cmd4 = new CommandGAPDiscover(GapDiscoverModeEnum.Generic);
                Execute(cmd4);

                bool throwException = false;
                // Execute throws on every other failure, so this block is reached only for
                // WrongState on a command that ignores it. In that case the running procedure is
                // ended and discovery retried once.
                if (cmd4.Result != BLEError.Success)
                {
                    if (cmd4.Result == BLEError.WrongState)
                    {
                        Execute(new CommandGAPEndProcedure());
                        cmd4 = new CommandGAPDiscover(GapDiscoverModeEnum.Generic);
                        Execute(cmd4);
                        if (cmd4.Result != BLEError.Success)
                        {
                            throwException = true;
                        }
                    }
                    else
                    {
                        throwException = true;
                    }

                    if (throwException)
                    {
                        throw new Exception(BLELogging.LogString(_portName +
                                             "\tDiscoverDevices failed with error " +
                                             BluegigaHelper.GetErrorString(cmd4.Result), true));
                    }
                }

                // The wait result is not checked; ending the procedure runs in all three cases.
                WaitHandle.WaitAny(new WaitHandle[] { responseWaitItem.CompletionEvent, _ioThreadExitedEvent }, bleScanSettings.ScanDurationInMilliseconds);

                Execute(new CommandGAPEndProcedure());
            }
            catch (Exception exc)
            {
                BLELogging.LogString(_portName + "\tDiscoverDevices failed with error " + exc.Message, true);
            }
            finally
            {
                RemoveWaitItem(responseWaitItem);
            }

            // DiscoveryList is read after RemoveWaitItem disposed the item.
            BLELogging.LogString("{0}.{1} found {2} devices.", nameof(BluegigaBLETransceiver), nameof(GetScanResults), responseWaitItem.DiscoveryList.Count());
            return responseWaitItem.DiscoveryList;
        }

        /// <summary>
        /// Copies each scan result's scan response data and sets IsConnectionPastThreeMinWindow
        /// only when no manufacturer-specific advertisement is present; items without a scan result
        /// in ExtraData are left unchanged.
        /// </summary>
        private void FinishParsingBluegigaDiscoveryInfoData(List<BLEDiscoveryInfo> discoveryList)
        {
            foreach (var item in discoveryList)
            {
                if (item.ExtraData is BluegigaBleDiscoveryInfo)
                {
                    var bleDeviceResponse = (BluegigaBleDiscoveryInfo)item.ExtraData;
                    item.ScanResponseData.AddRange(bleDeviceResponse.ScanResponseData);
                    item.IsConnectionPastThreeMinWindow = !bleDeviceResponse.Advertisements.Any(ad => ad.AdvertismentDataType == AdvertismentDataType.ManufacturerSpecificData);
                }
            }
        }

        /// <summary>
        /// Addresses are compared by their string form. A new address gets a connection created and
        /// connected under the lock. For a known address, a discovery request returns null while
        /// the existing connection is in a fitting. Otherwise the old connection has auto-recovery
        /// turned off and is disconnected outside the lock, ignoring errors, and is then replaced
        /// by a fresh one. If Connect throws, the connection is not added to the list.
        /// </summary>
        public override BLEAidConnection StartConnection(BLEAddress address, BLEConnectionSettings connectionSettings, bool autoRecoveryEnabled, bool needsSecurity = true, bool connectForDiscovery = false, Side side = Side.Left)
        {
            bool newConnection = true;
            BluegigaBLEAidConnection connection = null;
            lock (_connectionMgmtLock)
            {
                // Is there an existing connection?
                connection = (BluegigaBLEAidConnection)_connections.FirstOrDefault(c => c.Address.ToString() == address.ToString());
                newConnection = connection == null;
                if (newConnection) // no connection exists
                {
                    LogString("Creating new ble aid connection for address {0}...", address);

                    connection = new BluegigaBLEAidConnection(this, address, connectionSettings, autoRecoveryEnabled, _maxAllowedConnections);  // create a connection object
                    // Connect runs while _connectionMgmtLock is held, so other connection
                    // management waits for it to finish.
                    connection.Connect(needsSecurity, connectForDiscovery);                      // connect to the device
                }


                if (!newConnection)
                {
                    LogString("Connection object already found for address {0}...", address);

                    if (connection.ConnectedForFitting)
                    {
                        if (connectForDiscovery)
                        {
                            LogString("Ignoring connect request for discovery on {0} as its already in a fitting", address);
                            return null;
                        }
                    }
                }
            }

            if (!newConnection)
            {
                connection.AutoRecoveryEnabled = false;
                try
                {
                    connection.Disconnect();
                }
                catch
                {}
            }

            lock (_connectionMgmtLock)
            {
                // If we are here, all previous connections were stopped and removed from the connection map (newConnection==true case). 
                // But, we executed connection.Disconnect() in the newConnection==false case, that removes itself from the Connection map. 
                // Now that its disconnected, its safe to remove and recreate the connection.
                if (!newConnection)
                {
                    _connections.Remove(connection);
                    LogString("Creating new ble aid connection for address {0}...", address);

                    connection = new BluegigaBLEAidConnection(this, address, connectionSettings, autoRecoveryEnabled, _maxAllowedConnections);  // create a connection object
                    connection.Connect(needsSecurity, connectForDiscovery);                      // connect to the device
                }

                LogString("Adding ble device {0} to the connections list.", address);
                _connections.Add(connection);                                                // add it to the connections list   
                return connection;
            }
        }


        /// <summary>
        /// Disconnects only a connection that was still in the list, and does so while holding the
        /// lock; null is ignored.
        /// </summary>
        public override void StopConnection(BLEAidConnection connection)
        {
            lock (_connectionMgmtLock)
            {
                if ((null != connection) && _connections.Remove(connection))
                {
                    connection.Disconnect();
                }
            }
        }

        /// <summary>
        /// Null is ignored; the lock keeps this consistent with StartConnection and StopConnection.
        /// </summary>
        internal void RemoveConnectionFromMap(BLEAidConnection connection)
        {
            lock (_connectionMgmtLock)
            {
                if (connection != null)
                {
                    _connections.Remove(connection);
                }
            }
        }

        /// <summary>
        /// Clamps into the sbyte range before sending: 200 becomes 127, -300 becomes -128 and 5
        /// stays 5.
        /// </summary>
        public override void SetTxPower(short powerLevel)
        {
            sbyte power = 0;
            if (powerLevel > sbyte.MaxValue)
            {
                power = sbyte.MaxValue;
            }
            else if (powerLevel < sbyte.MinValue)
            {
                power = sbyte.MinValue;
            }
            else
            {
                power = (sbyte)powerLevel;
            }
            Execute(new CommandSetTxPower(power));
        }

        /// <summary>
        /// Returns the response bytes that the command stored after a successful Execute.
        /// </summary>
        public override byte[] SendData(byte[] data)
        {
            var cmd = new CommandSendData(data);
            Execute(cmd);

            return cmd.Response;
        }

        /// <summary>
        /// Switches the adapter to the fast channel sweep, reads the channel map and subtracts 103
        /// from each entry: an entry of 40 becomes -63.
        /// </summary>
        public override int[] PerformWirelessEnvironmentDiagnostics()
        {
            var cmd = new CommandTestSetChannelMode(ChannelTestMode.FastChannelSweep);

            Execute(cmd);

            var cmd2 = new CommandTestGetChannelMap();
            Execute(cmd2);

            var rssiMap = cmd2.RSSIMap;
            var rssiArray = new int[rssiMap.Length];

            for (int i = 0; i < rssiMap.Length; i++)
                rssiArray[i] = rssiMap[i] - 103;

            return rssiArray;
        }

        /// <summary>
        /// Disconnects by raw handle without a connection object, which is why RequiresConnection
        /// is false. The waiter is registered before the command so the disconnected event is
        /// caught. Waits up to 12 seconds and throws TimeoutException if no event arrives; an
        /// ignored WrongState result returns without waiting.
        /// </summary>
        internal void CloseConnectionHandle(byte targetConnectionHandle)
        {
            var cmd = new CommandDisconnect(targetConnectionHandle){RequiresConnection = false};

            var cleanupWaiter = new ConnectionDisconnectedWaitItem(null, null);
            cleanupWaiter.ConnectionHandle = targetConnectionHandle;
            AddWaitItem(cleanupWaiter);
            try
            {
                Execute(cmd);

                if (cmd.Result == BLEError.Success)
                {
                    var startTime = DateTime.Now;

                    if (false == cleanupWaiter.CompletionEvent.WaitOne(12000))
                    {
                        BLELogging.LogString("Did not receive disconnected event.", true);
                        throw new TimeoutException(String.Format(CultureInfo.InvariantCulture, "Timed out waiting for disconnect response for connection handle {0}", targetConnectionHandle));
                    }
                    else
                    {
                        var stopTime = DateTime.Now;
                        var timeElapsed = stopTime.Subtract(startTime).TotalMilliseconds;
                        BLELogging.LogString(String.Format(CultureInfo.InvariantCulture, "Disconnect happened in {0} milliseconds.", timeElapsed), true);
                    }

                }
            }
            finally
            {
                RemoveWaitItem(cleanupWaiter);
            }
        }

        /// <summary>
        /// Each read sends a firmware query to the device. It is true only when the firmware is at
        /// least EXPECTED_VERSION and the cached max connections are at least 2.
        /// </summary>
        public override bool HasRequiredCapabilities
        {
            get
            {
                Version actualVersion = GetFirmwareVersion();

                //Connections
                return actualVersion >= this.EXPECTED_VERSION
                       && this._maxAllowedConnections >= BluegigaBLETransceiver.EXPECTED_MAX_CONNECTIONS;
            }
        }

        /// <summary>
        /// Empty when the capabilities are met; otherwise the message reports the required and
        /// actual values, querying the firmware a second time.
        /// </summary>
        public override string GetInsufficientCapabilitiesMessage()
        {
            var result = string.Empty;
            if (!this.HasRequiredCapabilities)
            {
                string messageTemplate = "BLEProgrammerDetector.Detect: Not adding programmer to list because it doesn't meet criteria of {0} connections and Firmware Version {1}, Actual: {2} connections, Firmware Version: {3}";
                result = string.Format(CultureInfo.InvariantCulture,
                                messageTemplate,
                                BluegigaBLETransceiver.EXPECTED_MAX_CONNECTIONS,
                                this.EXPECTED_VERSION,
                                this._maxAllowedConnections,
                                this.GetFirmwareVersion());
            }

            return result;
        }

        #endregion Methods [Public] - From interface IBLETransceiver

        #region Methods [Public, Internal, Private]

        /// <summary>
        /// Must be called before the command that triggers the awaited events.
        /// </summary>
        public void AddWaitItem(IWaitForEventItem item)
        {
            lock (_lockEventList)
            {
                _waitForEventList.Add(item);
            }
        }

        /// <summary>
        /// Also disposes the item, so callers must read its results before calling this. Removing
        /// an item that handleWaitItemEvent already dropped is harmless.
        /// </summary>
        public void RemoveWaitItem(IWaitForEventItem item)
        {
            lock (_lockEventList)
            {
                _waitForEventList.Remove(item);
                item.Dispose();
            }
        }

        /// <summary>
        /// Runs on the I/O thread. Each registered item sees every event in registration order;
        /// completed items leave the list at once, and x-- keeps the next item from being skipped.
        /// Holding the lock during HandleEvent makes AddWaitItem and RemoveWaitItem on other
        /// threads wait.
        /// </summary>
        private void handleWaitItemEvent(MessageHeader header, IntPtr pHeader)
        {
            lock (_lockEventList)
            {
                int x = 0;
                for (x = 0; x < _waitForEventList.Count; x++)
                {
                    _waitForEventList[x].HandleEvent(header, pHeader);
                    if (_waitForEventList[x].Complete)
                    {
                        _waitForEventList.RemoveAt(x);
                        x--;
                    }
                }
            }
        }

        /// <summary>
        /// Registers a wait item for connection status events, asks for the max connection count
        /// and waits up to 1 second. The cached max is updated only if the item completes, and the
        /// item is returned so its payloads can go to CloseActiveConnections.
        /// </summary>
        internal ConnectionStatusWaitItem GetConnectionInformation()
        {
            var stat = new ConnectionStatusWaitItem(ConnectionStatusFlag.None);
            AddWaitItem(stat);

            //Fill up information for Max Allowed connections;

            var cmd = new CommandGetMaxConnections();
            Execute(cmd);
            stat.MaxConnections = cmd.response.MaxConnections;

            stat.CompletionEvent.WaitOne(1000);
            if (stat.Complete)
            {
                _maxAllowedConnections = cmd.response.MaxConnections;
            }

            return stat;
        }

        /// <summary>
        /// For each reported connection whose address does not print as twelve zeros, it
        /// disconnects by handle and waits up to 2 seconds for the event; failures are logged per
        /// entry. Unless bond cleanup is disabled, it then lists the bonds, waits up to 1.5 seconds
        /// and deletes each one if the list came back complete. Everything runs under
        /// _connectionMgmtLock.
        /// </summary>
        internal void CloseActiveConnections(ConnectionStatusWaitItem info)
        {
            lock (_connectionMgmtLock)
            {
                if (null == info)
                {
                    return;
                }

                // Iterates a copy because the I/O thread may still add payloads to the item.
                foreach (var item in new List<ConnectionStatusWaitItem.Payload>(info.EventPayloadsReceived))
                {
                    ConnectionDisconnectedWaitItem dcomplete = null;
                    try
                    {
                        var addr = item.SenderAddress;
                        if (addr.ToString() != "000000000000")
                        {
                            dcomplete = new ConnectionDisconnectedWaitItem(null, null);
                            dcomplete.ConnectionHandle = item.ConnectionHandle;

                            var cmd = new CommandDisconnect(item.ConnectionHandle);
                            cmd.RequiresConnection = false;
                            AddWaitItem(dcomplete);
                            Execute(cmd);
                            if (cmd.Result == BLEError.Success)
                            {
                                dcomplete.CompletionEvent.WaitOne(TIME_TO_WAIT_FOR_RESPONSE);
                            }
                        }

                    }
                    catch (Exception exc)
                    {
                        BLELogging.LogString(String.Format(CultureInfo.InvariantCulture, "Exception closing active connection {0}: {1}", item.SenderAddress, exc), true);
                    }
                    finally
                    {
                        if (null != dcomplete)
                        {
                            RemoveWaitItem(dcomplete);
                        }
                    }
                }

                //delete all bond
                if (!_disableBondCleanup)
                {
                    SecurityBondStatus bondStatus = new SecurityBondStatus();
                    AddWaitItem(bondStatus);
                    try
                    {
                        CommandSecurityGetBonds cmd2 = new CommandSecurityGetBonds();
                        Execute(cmd2);

                        byte expectedResults = cmd2.response.numberOfBondedDevices;
                        bondStatus.ExpectedResults = expectedResults;

                        bondStatus.CompletionEvent.WaitOne(1500);
                        // Bonds are deleted only when all expected bond events arrived, so a
                        // partial list deletes nothing.
                        if (bondStatus.Complete && expectedResults > 0)
                        {
                            foreach (var item in bondStatus.Values)
                            {
                                CommandSecurityDeleteBond cmd3 = new CommandSecurityDeleteBond(item.BondHandle);
                                cmd3.RequiresConnection = false;
                                Execute(cmd3);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        BLELogging.LogString(String.Format(CultureInfo.InvariantCulture, "Exception deleting unused bonding handles: {0}", exc.Message), true);
                    }
                    finally
                    {
                        this.RemoveWaitItem(bondStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Always formats and returns the message, but logs it, prefixed with the class name, only
        /// when logging is enabled.
        /// </summary>
        private string LogString(string format, params object[] parameters)
        {
            var log = string.Format(CultureInfo.InvariantCulture, format, parameters);

            if (BLELogging.Enabled) BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", nameof(BluegigaBLETransceiver), log), true);
            return log;
        }

        #endregion
    }
}
