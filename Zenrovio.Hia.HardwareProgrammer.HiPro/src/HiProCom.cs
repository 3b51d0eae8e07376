using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Reflection;

namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    /// <summary>
    /// Base for one programmer connection. Each subclass binds a COM port (or USB) to its own API
    /// instance. Callers wrap API work in CreateTransaction so the shared port is locked for the
    /// call and released afterwards.
    /// </summary>
    internal abstract class HiProCom : IHiProLock
    {
        #region Constants

        /// <summary>
        /// Buffer size for the HiPro.ini lookup. The "NONE" default and the usual values fit well
        /// inside it.
        /// </summary>
        protected const int PRIVATE_PROFILE_STRING_LEN = 32;

        #endregion

        #region Member Variables

        /// <summary>
        /// Milliseconds to sleep between honeypot retries. It is 0 when the honeypot is off.
        /// </summary>
        private int _honeypotSleepDuration;

        /// <summary>
        /// Number of times Lock re-reads the user ID before giving up. 0 turns the honeypot loop
        /// off completely.
        /// </summary>
        private int _honeypotRetries;

        private Bitstream _inputBitstream;

        private Bitstream _outputBitStream;

        /// <summary>
        /// Holds 1600 bytes. SetOutputData copies caller data here, so its length limits how much
        /// one call can send.
        /// </summary>
        private byte[] _outputBuffer;

        /// <summary>
        /// Holds 400 bytes. GetInputData checks offset and length against this length.
        /// </summary>
        private byte[] _inputBuffer;

        private string _defaultComSettings;

        /// <summary>
        /// The one coordinator shared by nested CreateTransaction calls. It is replaced only after
        /// it has been disposed.
        /// </summary>
        private HiProLockCoordinator _currentTransaction;

        /// <summary>
        /// API implementation.
        /// </summary>
        protected IHiProAPI _hiproAPI;

        /// <summary>
        /// Specifies is this device is capable of returning a string serial number
        /// </summary>
        protected bool _useExtendedSerialNumberInfo;

        /// <summary>
        /// Source Device ID.
        /// </summary>
        private byte _deviceID;

        /// <summary>
        /// Connection with the device.
        /// </summary>
        private bool _connected;

        #endregion Member Variables

        #region Constructors / Destructors

        /// <summary>
        /// Constructor creates the base HiPro object.
        /// </summary>
        public HiProCom()
            : base()
        {
            // This runs before any member of the derived class is used. GetDefaultComSettings
            // already calls the abstract HiProAPI getter. That works because each getter creates
            // its API object lazily in the base-class field.
            LoadHiProDlls();
            GetDefaultComSettings();

            // Configure the initial settings for the input bit stream.
            _inputBitstream = new Bitstream();
            // The block size is overwritten by each GetInputData call. GetInputBlockLength reports
            // the value the device last returned.
            _inputBitstream.BlockSize = 8;
            _inputBitstream.ClockDivider = 0;
            _inputBitstream.ClockStartBit = 0;
            _inputBitstream.OutPutSelect = 0;
            _inputBitstream.RepeatCount = 1;
            _inputBuffer = new byte[400];

            // Configure the initial settings for the output bit stream.
            _outputBitStream = new Bitstream();
            // Starts at zero. SetOutputData sets the real bit count for each transfer.
            _outputBitStream.BlockSize = 0;
            _outputBitStream.ClockDivider = 0;
            _outputBitStream.ClockStartBit = 0;
            _outputBitStream.OutPutSelect = 0;
            _outputBitStream.RepeatCount = 1;
            _outputBuffer = new byte[1600];

            StringBuilder auricalApplication = new StringBuilder(PRIVATE_PROFILE_STRING_LEN);
            // If HiPro.ini has no AuricalSwitch entry, the "NONE" default is returned, so the
            // honeypot stays off.
            uint result = HiProProgrammerHandle.GetPrivateProfileString("Settings", "AuricalSwitch", "NONE", auricalApplication, PRIVATE_PROFILE_STRING_LEN, "HiPro.ini");

            // A positive length means something was read. Any value other than "NONE", even an
            // empty-looking one, turns the retry logic on.
            if (result > 0 && !auricalApplication.ToString().Equals("NONE"))
            {
                HiProLogger.LogInfoEntry("HIPRO.INI indicates that Aurical is being used. Honeypot activated");
                string honeypotRetryString = System.Configuration.ConfigurationManager.AppSettings["HIPROLockFailureRetryCount"];
                string honeypotSleepDurationString = System.Configuration.ConfigurationManager.AppSettings["HIPROLockFailureSleepDuration"];
                // If the app setting is missing, 10 retries and 30 ms are used. A setting that is
                // not numeric makes Convert throw here, so the object cannot be built.
                _honeypotRetries = String.IsNullOrEmpty(honeypotRetryString) ? 10 : Convert.ToInt32(honeypotRetryString, CultureInfo.InvariantCulture);
                _honeypotSleepDuration = String.IsNullOrEmpty(honeypotSleepDurationString) ? 30 : Convert.ToInt32(honeypotSleepDurationString, CultureInfo.InvariantCulture);
                HiProLogger.LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "Honeypot configuration. Retry Count: {0} - Sleep Duration: {1} ms. Config entries at HIPROLockFailureRetryCount and HIPROLockFailureSleepDuration",
                                                _honeypotRetries,
                                                _honeypotSleepDuration));
            }
            else
            {
                HiProLogger.LogInfoEntry("HIPRO.INI indicates that Aurical is not being used. Honeypot deactivated");
                // Zero retries makes Lock skip the user-ID check entirely.
                _honeypotRetries = 0;
                _honeypotSleepDuration = 0;
            }

        }

        #endregion

        #region Properties

        protected abstract IHiProAPI HiProAPI
        {
            get;
        }

        /// <summary>
        /// The base class never asks for an active pull-up. HiProUSB overrides this.
        /// </summary>
        public virtual bool UseActivePullup
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The result of the call is ignored by the constructor. On failure _defaultComSettings
        /// holds whatever the builder holds, which may be empty.
        /// </summary>
        private bool GetDefaultComSettings()
        {
            StringBuilder _defaultComSettingsBuilder = new StringBuilder(30);
            bool result = HiProAPI.GetComSettings(_defaultComSettingsBuilder);
            _defaultComSettings = _defaultComSettingsBuilder.ToString();
            return result;
        }

        /// <summary>
        /// Opens the HiPro API DLLs and closes them. This will load
        /// the DLLs into the process space. This is not necessary
        /// but provided for in case anyone would like to load the
        /// assembly prior to talking to the hardware.
        /// </summary>
        public static void LoadHiProDlls()
        {
            // Locks and unlocks once only so the native API is loaded. No hardware state is
            // changed.
            HiProAPIBase.LockComPort();
            HiProAPIBase.UnLockComPort();
        }

        /// <summary>
        /// Creates an instance of the transaction class, the caller can call it multuple times
        /// HiPro4Trans assumes its the users responsability here
        /// </summary>
        /// <returns></returns>
        public HiProLockCoordinator CreateTransaction()
        {
            // A coordinator that has been disposed cannot be reused. It is dropped so a new one is
            // created below.
            if (_currentTransaction != null && _currentTransaction.IsDisposed == true)
            {
                _currentTransaction = null;
            }

            if (_currentTransaction != null )
            {
                // A nested caller shares the live coordinator and raises its count. Each using
                // block must dispose it once.
                _currentTransaction.Increment();
                return _currentTransaction;
            }

            _currentTransaction = new HiProLockCoordinator(this);
            return _currentTransaction;
        }

        /// <summary>
        /// Takes the port lock. When the honeypot is on and a device is connected, it then checks
        /// that the box really answers to this process. A failed user-ID read is taken to mean
        /// another application still holds the box. The lock is released, the method waits, and
        /// then it locks again.
        /// </summary>
        public void Lock()
        {
            // If the first lock fails the method returns silently. Callers see no error; only the
            // log records it.
            if (HiProAPI.LockComPort() == false)
            {
                HiProLogger.LogInfoEntry("HiPro4Transactional - Lock Failure - Initial Lock Unsuccessful");
                return;
            }

            // Only runs when Aurical is configured (_honeypotRetries > 0) and Connect has
            // succeeded. Before connecting, a user-ID read would fail anyway.
            if (_honeypotRetries > 0 && Connected == true)
            {
                bool result = false;
                int retries = 0;
                while (result == false)
                {
                    string userID = String.Empty;
                    // Once retries reaches the limit, the else branch ends the loop even though
                    // the read failed. The port is still locked at that point.
                    if (GetUserIDNoLock(out userID) == false && retries < _honeypotRetries)
                    {
                        // The lock is released before sleeping so the other application can finish
                        // with the box.
                        Unlock();
                        HiProLogger.LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "*Honeypot* GetUserID call failed - Current reattempt count: {0}", retries));
                        Thread.Sleep(_honeypotSleepDuration);
                        ++retries;
                        // If the lock cannot be taken again, the method returns with the port
                        // unlocked.
                        if (HiProAPI.LockComPort() == false)
                        {
                            HiProLogger.LogInfoEntry("HiPro4Transactional - Lock Failure - Honeypot Lock Unsuccessful");
                            return;
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }

                //-1 because honeypot locking already did a successful lock, 1 doesn't make
                //an attempt to lock and we don't need to, 9 allows the 10th lock to be hit before
                //we raise that we hit that limit, and no failure happens when 10 is exactly the
                //value of retries
                if(retries >= (_honeypotRetries -1))
                {
                    HiProLogger.LogInfoEntry("HiPro4Transactional - Lock Failure - Honeypot retries exceeded");
                    return;
                }
            }

        }

        /// <summary>
        /// A failure is only logged. Nothing reports it to the caller.
        /// </summary>
        public void Unlock()
        {
            if (HiProAPI.UnLockComPort() == false)
            {
                HiProLogger.LogInfoEntry("HiPro4Transactional - Unlock Failure");
                return;
            }
        }

        public bool AnyoneLoggedIn()
        {
            return HiProAPI.AnyLoggedIn();
        }

        public bool IsLoggedIn(int handle)
        {
            return HiProAPI.LoggedIn(handle);
        }

        /// <summary>
        /// Returns information about the hardware programmer.
        /// </summary>
        /// <param name="Name">Device name string</param>
        /// <param name="MonVersion">Monitor version numbers</param>
        /// <param name="Version">Hardware programmer version number</param>
        /// <param name="SerialNumber">Hardware programmer serial number.</param>
        /// <param name="DLLVersion">The API DLL version number.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public virtual bool GetVersionInfo(out string Name, out string MonVersion, out string Version, out string SerialNumber, out string DLLVersion)
        {
            // The capacities are the buffer sizes passed to the native call. A longer value from
            // the device would be cut to fit.
            StringBuilder namebuilder = new StringBuilder(21);
            StringBuilder monbuilder = new StringBuilder(5);
            StringBuilder verbuilder = new StringBuilder(5);
            StringBuilder serbuilder = new StringBuilder(6);
            StringBuilder dllbuilder = new StringBuilder(21);
            StringBuilder longSerbuilder = null;

            // Only USB devices set this flag, and they use the 10-character serial.
            if (_useExtendedSerialNumberInfo) 
            {
                longSerbuilder = new StringBuilder(10);
            }

            bool result;
            // Both reads run under one transaction, so the port stays locked between them.
            using (CreateTransaction())
            {
                result = HiProAPI.GetSystemID(namebuilder, monbuilder, verbuilder, serbuilder, dllbuilder);

                if (result && _useExtendedSerialNumberInfo)
                {
                    // If this call fails, the result is false. SerialNumber then comes from the
                    // long builder, which may be empty, not from the short serial.
                    result = HiProAPI.GetExtendedSN(longSerbuilder);
                }
            }

            Name = namebuilder.ToString();
            MonVersion = monbuilder.ToString();
            Version = verbuilder.ToString();
            if (longSerbuilder != null) 
            {
                SerialNumber = longSerbuilder.ToString();
            }
            else 
            {
                SerialNumber = serbuilder.ToString();
            }
            DLLVersion = dllbuilder.ToString();
            return result;
        }

        /// <summary>
        /// Gets the 10 character serial number string.
        /// </summary>
        /// <param name="SerialNo">Serial number string</param>
        /// <returns>True of succeeded, false otherwise</returns>
        public bool GetLongSerialNumber(out string SerialNo) 
        {
            // This call takes no transaction. The caller must hold the lock already.
            StringBuilder serBuilder = new StringBuilder(10);
            bool result = HiProAPI.GetExtendedSN(serBuilder);
            SerialNo = serBuilder.ToString();
            return result;
        }

        /// <summary>
        /// Returns the hiprongwrapper API layer to the default settings.
        /// </summary>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetHiProToDefault()
        {
            return HiProAPI.SetHIInterfaceToDefault();
        }

        /// <summary>
        /// Enables or disables the 50mA device power option.
        /// </summary>
        /// <param name="Enable">Flag for enabling or disabling</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool Enable50mAbat(bool Enable)
        {
            return HiProAPI.SetEnable50mAbat(Enable);
        }

        /// <summary>
        /// Allocates the memory buffer that will be used to pass the output data bitstream.
        /// </summary>
        /// <param name="BufSize">The size to allocate in bytes.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool OutputBufferAllocate(ushort BufSize)
        {
            // This call takes no transaction. Like the other plain pass-throughs, it expects the
            // caller to hold the lock already.
            return HiProAPI.AllocateOutputBuffer(BufSize);
        }

        /// <summary>
        /// Sets which side to control for output and reads input from.
        /// </summary>
        /// <param name="Side">Which side to control [0,1,2].</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetSide(int Side)
        {
            return HiProAPI.SetSelectedHI(Side);
        }

        /// <summary>
        /// Sets the input threshold voltage. The input threshold is programmable from 0 V to 5 V 
        /// in 350 mV increments with a user-programmable default. Programming the input threshold 
        /// levels above 2.5 volts decreases the noise immunity of the interface.
        /// </summary>
        /// <param name="volt"></param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetInputThreshold(byte volt)
        {
            return HiProAPI.SetInputThresholdVoltage(volt);
        }

        /// <summary>
        /// Sets the device unique identifier.
        /// </summary>
        /// <param name="id">Client ID</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetDeviceID(byte id)
        {
            _deviceID = id;
            // The 7-bit ID is moved into an 8-bit I2C address with the read/write bit cleared. For
            // example, 0x50 becomes 0xA0. For 0x81 the top bit is lost and the result is 0x02. The
            // pin, speed and ACK arguments are fixed at 0, 0 and 2.
            return SetI2CSpec(0, 0, 2, (byte)((_deviceID << 1) & 0xFE));
        }

        /// <summary>
        /// Sets the I2C device specification. This function can be used for initialization in addition to the InitIICComSpec() function. When called in this manner, the specification change
        /// is delayed until the next I2C access. This function does not allow the adjustment of wait time for ACK, so please use the InitIICComSpec function to adjust the wait time for ACK.
        /// </summary>
        /// <param name="DataPin">Data pin number, 0 or 1.</param>
        /// <param name="Speed">Communications speed. Normal is 0 (Low is 1).</param>
        /// <param name="SendAck">I2C ACK output internal process specification. Normal is 2 (0=Yes and 1=no).</param>
        /// <param name="DevAddr">I2C access destination device address.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetI2CSpec(byte DataPin, byte Speed, byte SendAck, byte DevAddr)
        {
            return HiProAPI.SetIICComSpec(DataPin, Speed, SendAck,DevAddr);
        }

        /// <summary>
        /// Sets the output bit stream data.
        /// </summary>
        /// <param name="outputData">The data to set.</param>
        /// <param name="offset">The bit stream offset.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetOutputData(byte[] outputData, int offset)
        {
            // The stored stream is copied first, so the per-call block size, start bit and pointer
            // do not change _outputBitStream.
            Bitstream outputBitStreamCopy = OutputBitStream;
            // Throws if outputData is longer than the 1600-byte buffer. A null array throws as
            // well.
            Buffer.BlockCopy(outputData, 0, _outputBuffer, 0, outputData.Length);
            // Sizes are given in bits. For example, 4 bytes starting at byte offset 2 gives
            // BlockSize 32 and ClockStartBit 16. Both are cast to ushort, so values above 65535
            // wrap around.
            outputBitStreamCopy.BlockSize = (ushort)(outputData.Length * 8);
            outputBitStreamCopy.ClockStartBit = (ushort)(offset * 8);
            outputBitStreamCopy.OutPutSelect = 0;

            bool result;
            unsafe //for accessing _outputBuffer using fixed statement, this can be removed when syntax changes in HiProAPI6.Bitstream struct
                   // are fixed
            {
                // The buffer is pinned only for the native call. The pointer must not be kept
                // after this block ends.
                fixed (byte* outputBufferPointer = _outputBuffer)
                {
                    outputBitStreamCopy.DataBlock = outputBufferPointer;
                    result = HiProAPI.SetOutputBitStream(ref outputBitStreamCopy);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the output bit stream.
        /// </summary>
        protected Bitstream OutputBitStream
        {
            get
            {
                return _outputBitStream;
            }
        }

        /// <summary>
        /// Gets the input bit stream.
        /// </summary>
        protected Bitstream InputBitStream
        {
            get
            {
                return _inputBitstream;
            }
        }

        /// <summary>
        /// Probes the port without keeping a session open. USB (255) is turned on for the probe and
        /// then off again. COM ports switch USB off first, then log out after setting the port. If
        /// the object is already connected, nothing is sent.
        /// </summary>
        public bool Detect(int comPortNumber)
        {
            HiProLogger.LogDebugEntry("HiProCom.Detect -- ENTER");
            
            bool result = false;
            
            // Verify the COM port number.
            if (comPortNumber == 255)
            {
                if (_connected == true) //Already connected 
                {
                    result = true;
                }
                else
                {
                    // The result of enabling USB is the detection result. The second call always
                    // turns USB off again, and its result is ignored.
                    result = HiProAPI.SetUsbSettings(true, false, true);
                    HiProAPI.SetUsbSettings(false, false, false);
                }
            }
            else
            {
                if (_connected == true)//Already connected 
                {
                    result = true;
                }
                else
                {
                    // For port 3 this gives "COM3,19200".
                    string comSettings = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", "COM", comPortNumber, ",19200");
                    HiProLogger.LogDebugEntry("HiProCom.Detect calling HiProAPI.SetUsbSettings(false, false, false)");
                    HiProAPI.SetUsbSettings(false, false, false);
                    using (CreateTransaction())
                    {
                        HiProLogger.LogDebugEntry(String.Format(CultureInfo.InvariantCulture, "HiProCom.Detect calling thread to invoke HiProAPI.SetComSettings({0})", comSettings));
                        result = HiProAPI.SetComSettings(comSettings, false);
                        HiProLogger.LogDebugEntry("HiProCom.Detect calling HiProAPI.Logout");
                        HiProAPI.Logout();
                    }
                }
            }

            HiProLogger.LogDebugEntry("HiProCom.Detect -- EXIT");
            return result;
        }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        public bool Connected
        {
            get
            {
                return _connected;
            }
            set
            {
                _connected = value;
            }
        }

        public string DefaultComSettings
        {
            get { return _defaultComSettings; }
        }

        /// <summary>
        /// Gets the input data.
        /// </summary>
        /// <param name="bufferOffset">The buffer offset.</param>
        /// <param name="data">The data.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool GetInputData(int bufferOffset, byte[] data)
        {
            bool result = false;
            // The last byte read, bufferOffset + length - 1, must lie inside the 400-byte buffer.
            // For example, 10 bytes at offset 390 are allowed and 10 bytes at offset 391 are
            // refused. A negative offset is not checked, so BlockCopy would throw.
            if ((data.Length + bufferOffset - 1) < _inputBuffer.Length)
            {
                Buffer.BlockCopy(_inputBuffer, bufferOffset, data, 0, data.Length);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Gets the input block length.
        /// </summary>
        /// <returns>The block length.</returns>
        public int GetInputBlockLength()
        {
            return _inputBitstream.BlockSize;
        }

        /// <summary>
        /// Executes a command sequence.
        /// </summary>
        /// <param name="Number">Sequence number to execute.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool ExecuteSequence(int Number)
        {
            // Sequence numbers above 255 are cut to their low byte by the cast.
            return HiProAPI.ExecuteCommandSequence((byte)Number);
        }

        /// <summary>
        /// Enables the HI and places the drivers into Hi-Z.
        /// </summary>
        /// <param name="Enable">If true, enables the HI and disables the Hi-Z drivers, if false, disables the HI and enables the Hi-Z.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool EnableIO(bool Enable)
        {
            return HiProAPI.SetEnableIO(Enable);
        }

        /// <summary>
        /// Starts the I2C read.
        /// </summary>
        /// <param name="BlockSize">The maximum size of the read block.</param>
        /// <param name="Status">Returns an I2C status code. 0 means final byte, 1 means ACK, 2 means NACK. NACK is an error and this should normally not occur</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool StartI2CRead(ushort BlockSize, out byte Status)
        {
            return HiProAPI.StartIICRead(BlockSize, out Status);
        }

        /// <summary>
        /// Gets the input data.
        /// </summary>
        /// <param name="inputData">The input data.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool GetInputData(byte[] inputData)
        {
            // The copy gets a pointer to the pinned buffer. Only the block size the device reports
            // is written back to the stored stream.
            Bitstream inputBitStreamCopy = InputBitStream;
            bool result;
            unsafe //DataBlock setter uses unsafe pointer
            {
                fixed (byte* inputBufferPointer = _inputBuffer)
                {
                    inputBitStreamCopy.DataBlock = inputBufferPointer;
                    result = HiProAPI.GetInputData(ref inputBitStreamCopy);
                    _inputBitstream.BlockSize = inputBitStreamCopy.BlockSize;
                }
            }

            if (result)
            {
                // Copies inputData.Length bytes from the start of the buffer. An array longer than
                // 400 bytes throws.
                Buffer.BlockCopy(_inputBuffer, 0, inputData, 0, inputData.Length);
            }
            return result;
        }

        /// <summary>
        /// Starts the I2C write.
        /// </summary>
        /// <param name="ClockStartBit">Starting clock bit used to synchronize for I2C protocol transfers.</param>
        /// <param name="BlockSize">The size of the transfer block. The block size cannot be greater than 1600 bytes.</param>
        /// <param name="Status">Returns an I2C status code. 0 means final byte, 1 means ACK, 2 means NACK. NACK is an error and this should normally not occur</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool StartI2CWrite(ushort ClockStartBit, ushort BlockSize, out byte Status)
        {
            return HiProAPI.StartIICWrite(ClockStartBit, BlockSize, out Status);
        }

        /// <summary>
        /// Sets the user id.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetUserID(string id)
        {
            bool result;
            using (CreateTransaction())
            {
                result = HiProAPI.SetHiProUserID(id);
            }
            return result;
        }

        /// <summary>
        /// Gets the data lines.
        /// </summary>
        /// <param name="lineData">The line data.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool GetDataLines(out byte lineData)
        {
            return HiProAPI.GetInputDataLines(out lineData);
        }

        /// <summary>
        /// Connects to a HiPro Deivce.
        /// </summary>
        /// <returns>True if succeeded, false otherwise.</returns>
        public virtual bool Connect(int ownerId)
        {
            // Order matters: USB is turned off, then the COM port is set, then the login is made.
            // Each step runs only if the one before it succeeded, all under one lock.
            bool result;
            using (CreateTransaction())
            {
                result = HiProAPI.SetUsbSettings(false, false, false);

                if (result)
                {
                    result = HiProAPI.SetComSettings(String.Format(CultureInfo.InvariantCulture, "{0},19200", HiProComPort), false);
                    if (result)
                    {
                        result = HiProAPI.Login(ownerId);
                    }

                    if (result)
                    {
                        // The result does not affect Connect. It only records whether high speed
                        // is supported.
                        EnableHighSpeed();
                    }
                }
            }

            if (result)
            {
                Connected = true;
            }
            
            return result;
        }

        protected virtual string HiProComPort
        {
            get
            {
                return "COM1";
            }
        }

        /// <summary>
        /// Disconnects from the HiPro Device.
        /// </summary>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool Disconnect()
        {
            bool result = true;
            // When not connected, nothing is sent and the method returns true.
            if (Connected == true)
            {
                using (CreateTransaction())
                {
                    result = HiProAPI.Logout();
                }

                // Cleared even when Logout fails, so a second Disconnect does not try again.
                Connected = false; 
            }
            return result;
        }

        /// <summary>
        /// Resets the hiprongwrapper interface.
        /// </summary>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool ResetSystem()
        {
            return HiProAPI.SystemReset();
        }

        /// <summary>
        /// Reads without taking a transaction, because Lock calls it while the port is already
        /// locked.
        /// </summary>
        private bool GetUserIDNoLock(out string userID)
        {
            StringBuilder id = new StringBuilder(7);
            bool result = HiProAPI.GetHiProUserID(id);
            userID = id.ToString();
            return result;
        }

        /// <summary>
        /// Gets the user id.
        /// </summary>
        /// <param name="userID">The user identifier.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool GetUserID(out string userID)
        {
            StringBuilder id = new StringBuilder(7);
            bool result;
            using (CreateTransaction())
            {
                result = HiProAPI.GetHiProUserID(id);
            }
            userID = id.ToString();
            return result;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <returns>The error code.</returns>
        public int GetErrorCode()
        {
            // Returns from inside the using block. The transaction is still disposed after the
            // value is read.
            using (CreateTransaction())
            {
                return HiProAPI.GetLastHiProError();
            }
        }

        /// <summary>
        /// Copies all of the transaction commands to sequence memory and initiates the processing of the sequence.
        /// </summary>
        /// <param name="Number">The sequence number to learn.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool LearnSequence(int Number)
        {
            return HiProAPI.LearnCommandSequence((byte)Number);
        }

        /// <summary>
        /// Sets up the behavior of pin 4 of the HiPro device.
        /// </summary>
        /// <param name="LowSpec">Low level specification</param>
        /// <param name="HighSpec">High level specification</param>
        /// <param name="UpDownSpec">Up/down transition wait specification</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetupOutputPin4(byte LowSpec, byte HighSpec, byte UpDownSpec)
        {
            return HiProAPI.SetOutput4Specification(LowSpec, HighSpec, UpDownSpec);
        }

        /// <summary>
        /// Sets up the behavior of pin 3 of the HiPro device.
        /// </summary>
        /// <param name="LowSpec">Low level specification</param>
        /// <param name="HighSpec">High level specification</param>
        /// <param name="UpDownSpec">Up/down transition wait specification</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetupOutputPin3(byte LowSpec, byte HighSpec, byte UpDownSpec)
        {
            return HiProAPI.SetOutput3Specification(LowSpec, HighSpec, UpDownSpec);
        }

        /// <summary>
        /// Sets the output of the HiPro device.
        /// </summary>
        /// <param name="LineData">The status of linedata 4,3,2 and 1.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetDataLines(byte LineData)
        {
            return HiProAPI.SetOutputDataLines(LineData);
        }

        /// <summary>
        /// Copies all of the transaction commands to sequence memory and end teh sequence.
        /// </summary>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool EndSequence()
        {
            return HiProAPI.EndCommandSequence();
        }

        /// <summary>
        /// Setup the input timing of the HiPro device.
        /// </summary>
        /// <param name="DataPin">Data pin number [0,1]</param>
        /// <param name="StartOnEdgeDown">Start edge (0 for a rising edge, 1 for a falling edge)</param>
        /// <param name="EndOnEdgeDown">End edge (0 for a rising edge, 1 for a falling edge)</param>
        /// <param name="LowLevel">Low level duration (max. 256 microseconds)</param>
        /// <param name="HighLevel">High level duration (max.256 microseconds)</param>
        /// <param name="DataBits">The total number of data bits</param>
        /// <param name="Timeout">The timeout duration  (max. 256 microseconds)</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool SetupInputTiming(byte DataPin, bool StartOnEdgeDown, bool EndOnEdgeDown, ushort LowLevel, ushort HighLevel, ushort DataBits, ushort Timeout)
        {
            return HiProAPI.SetInputTimingComSpec(DataPin, StartOnEdgeDown, EndOnEdgeDown, LowLevel, HighLevel, DataBits, Timeout);
        }

        /// <summary>
        /// Starts reading the input data stream after the HiPro programmer has been set he input timing.
        /// </summary>
        /// <param name="repeatCount">The number of times to repeat a data read</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public bool StartInputData(ushort repeatCount)
        {
            return HiProAPI.StartDataInput(repeatCount);
        }

        private bool DoesDeviceSupportHighSpeed(bool deviceType)
        {
            return deviceType;
        }

        public bool HighSpeedSupported
        {
            get
            {
                return HiProAPI.HighSpeedSupported;
            }
            private set
            {
                HiProAPI.HighSpeedSupported = value;
            }
        }

        public bool AllowHighSpeed
        {
            get
            {
                return HiProAPI.AllowHighSpeed;
            }
            set
            {
                HiProAPI.AllowHighSpeed = value;
            }
        }

        public bool EnableHighSpeed()
        {
            bool deviceType = false;
            // If the device type cannot be read, HighSpeedSupported is left as it was and that old
            // value is returned.
            if (HiProAPI.GetDeviceType(ref deviceType))
            {
                HighSpeedSupported = DoesDeviceSupportHighSpeed(deviceType);
            }
            return HighSpeedSupported;
        }

        #endregion

        #region Constants

        /// <summary>
        /// High speed needs a timing value from 100 to 255. This is the lowest allowed value.
        /// </summary>
        public const int HighSpeedTimingParameter = 100; //must be between 100 & 255 for high speed

        #endregion

    }

    /// <summary>
    /// Used when Com port 1 is available.
    /// </summary>
    internal class HiProCom1 : HiProCom
    {
        protected override string HiProComPort
        {
            get
            {
                return "COM1";
            }
        }

        protected override IHiProAPI HiProAPI
        {
            get
            {
                if (_hiproAPI == null)
                {
                    _hiproAPI = new HiProAPICom1();
                }
                return _hiproAPI;
            }
        }
    }

    /// <summary>
    /// Used when Com port 2 is available.
    /// </summary>
    internal class HiProCom2 : HiProCom
    {
        protected override string HiProComPort
        {
            get
            {
                return "COM2";
            }
        }

        protected override IHiProAPI HiProAPI
        {
            get
            {
                if (_hiproAPI == null)
                {
                    _hiproAPI = new HiProAPICom2();
                }
                return _hiproAPI;
            }
        }
    }

    /// <summary>
    /// Used when Com port 3 is available.
    /// </summary>
    internal class HiProCom3 : HiProCom
    {
        protected override string HiProComPort
        {
            get
            {
                return "COM3";
            }
        }

        protected override IHiProAPI HiProAPI
        {
            get
            {
                if (_hiproAPI == null)
                {
                    _hiproAPI = new HiProAPICom3();
                }
                return _hiproAPI;
            }
        }
    }

    /// <summary>
    /// Used when Com port 4 is available.
    /// </summary>
    internal class HiProCom4 : HiProCom
    {
        protected override string HiProComPort
        {
            get
            {
                return "COM4";
            }
        }

        protected override IHiProAPI HiProAPI
        {
            get
            {
                if (_hiproAPI == null)
                {
                    _hiproAPI = new HiProAPICom4();
                }
                return _hiproAPI;
            }
        }
    }

    /// <summary>
    /// Used for accessing the USB connected hardware programmer.
    /// </summary>
    internal class HiProUSB : HiProCom
    {
        /// <summary>
        /// USB does not use a COM name. The USB Connect override never reads this.
        /// </summary>
        protected override string HiProComPort
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Returns true if this device is set correctly to use the active pullup
        /// </summary>
        public override bool UseActivePullup
        {
            get
            {
                // The pull-up follows high-speed support, which Connect sets through
                // EnableHighSpeed.
                return HiProAPI.HighSpeedSupported;
            }
        }

        public HiProUSB()
            : base()
        {
            // Set after the base constructor has finished. Nothing in the base constructor reads
            // this flag.
            _useExtendedSerialNumberInfo = true;
        }


        protected override IHiProAPI HiProAPI
        {
            get
            {
                if (_hiproAPI == null)
                {
                    _hiproAPI = new SupportApiusb();
                }
                return _hiproAPI;
            }
        }

        public override bool Connect(int ownerId)
        {
            bool result;
            // USB is turned on and the login is made under one lock. Unlike the COM path, no COM
            // settings are sent.
            using (CreateTransaction())
            {
                result = HiProAPI.SetUsbSettings(true, false, false);
                if (result)
                {
                    result = HiProAPI.Login(ownerId);
                }

                if (result)
                {
                    EnableHighSpeed();
                }
            }

            if (result)
            {
                Connected = true;
            }
            return result;
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    internal class HiProFactory
    {
        /// <summary>
        /// Keyed by port number, with 0xFF for USB. Created on first registration and shared by all
        /// callers in the process.
        /// </summary>
        static private Dictionary<int, HiProCom> _HiProList;

        /// <summary>
        /// Returns the cached object for a known port. Any number other than 1–4 or 0xFF returns
        /// null and is not registered.
        /// </summary>
        public static HiProCom Create(int ComPortNumber)
        {
            HiProCom hiPro = null;
            if (HiProFactory.Exists(ComPortNumber))
            {
                hiPro = _HiProList[ComPortNumber];
            }
            else
            {
                switch (ComPortNumber)
                {
                    case 1:
                        hiPro = new HiProCom1();
                        break;
                    case 2:
                        hiPro = new HiProCom2();
                        break;
                    case 3:
                        hiPro = new HiProCom3();
                        break;
                    case 4:
                        hiPro = new HiProCom4();
                        break;
                    case 0xFF:
                        hiPro = new HiProUSB();
                        break;
                }

                if (hiPro != null) 
                {
                    RegisterHiProCom(ComPortNumber, hiPro);
                }
            }
            return hiPro;
        }

        public static void RegisterHiProCom(int comportNumber, HiProCom unit)
        {
            if (_HiProList == null)
            {
                _HiProList = new Dictionary<int, HiProCom>();
            }

            // The first object registered for a number is kept. A later registration for the same
            // number is ignored.
            if (!_HiProList.ContainsKey(comportNumber))
            {
                _HiProList.Add(comportNumber, unit);
            }
        }

        public static void UnregisterHiProCom(int comportNumber)
        {
            if (_HiProList != null)
            {
                _HiProList.Remove(comportNumber);
            }
        }

        public static bool Exists(int comPortNumber)
        {
            bool exists = false;
            if (_HiProList != null)
            {
                exists = _HiProList.ContainsKey(comPortNumber);
            }
            return exists;
        }
    }
}
