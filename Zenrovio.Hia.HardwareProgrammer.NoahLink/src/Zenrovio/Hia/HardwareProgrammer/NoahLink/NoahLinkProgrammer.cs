using log4net;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.HardwareProgrammer;
using HI_I2C2Lib;
using Zenrovio.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;

namespace Zenrovio.Hia.HardwareProgrammer.NoahLink
{
    /// <summary>
    /// Programmer implementation for the NOAHlink, using one I2C controller per side.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NoahLinkProgrammer : ProgrammerBase, IProgrammer, INOAHlinkEvents
    {
        private static readonly ILog m_log = log4net.LogManager.GetLogger(typeof(NoahLinkProgrammer));

        /// <summary>
        /// I2C Device Address Enumerations
        /// </summary>
        public enum I2CDeviceAddress
        {
            /// <summary>
            /// General call feature of the I2C interface
            /// </summary>
            GeneralCallAddress = 0x00,
            /// <summary>
            /// Default I2C device address
            /// </summary>
            Default = 0x40,
            /// <summary>
            /// Invalid I2C device address
            /// </summary>
            Invalid = 0x80
        }

        /// <summary>
        /// I2C Interface Speed Enumerations
        /// </summary>
        public enum I2CInterfaceSpeed
        {
            /// <summary>
            /// Changes I2C interface speed to 100Kbps.
            /// </summary>
            Speed_100Kbps = 1,
            /// <summary>
            /// Changes I2C interface speed to 250Kbps.
            /// </summary>
            Speed_250Kbps = 2,
            /// <summary>
            /// Changes I2C interface speed to 400Kbps.
            /// </summary>
            Speed_400Kbps = 3,
            /// <summary>
            /// Invalid I2C interface speed
            /// </summary>
            Invalid = 4
        }

        /// <summary>
        /// I2C Transmit/Receive Enumerations
        /// </summary>
        public enum I2CTransferSize
        {
            /// <summary>
            /// Maximum transmit/receive size of USB packet available for data
            /// </summary>
            Maximum = 600,
        }

        /// <summary>
        /// Gets thread name.
        /// </summary>
        /// <returns>thread name.</returns>
        private string getThreadName()
        {
            Thread thr = Thread.CurrentThread;
            return thr.Name;
        }

        /// <summary>
        /// Construct common preamble for log entries
        /// </summary>
        /// <returns>general preamble for log entries</returns>
        private string getPreamble()
        {
            string entryPreamble = getThreadName() + " - ";
            return entryPreamble;
        }

        /// <summary>
        /// Common info entry that includes preamble
        /// </summary>
        /// <param name="message">Message to log</param>
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        /// <summary>
        /// Common info entry that includes preamble
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="e">Exception to include in log message</param>
        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Common info entry for byte arrays that includes preamble
        /// </summary>
        /// <param name="sText">message to log</param>
        /// <param name="dataLength">number of bytes in data array</param>
        /// <param name="theArray">byte array to log</param>
        private void LogInfoArray(string sText, int dataLength, Byte[] theArray)
        {
            if (m_log.IsInfoEnabled)
            {
                string m_arrayData = "";
                for (int i = 0; i < dataLength; ++i)
                {
                    m_arrayData = m_arrayData + theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                    {
                        m_arrayData = m_arrayData + ",";
                    }
                }
                m_log.Info(string.Concat(getPreamble() + sText + " - Length -> ", dataLength.ToString(CultureInfo.InvariantCulture), " Data -> 0x", m_arrayData));
            }
        }

        /// <summary>
        /// Common debug entry that includes preamble
        /// </summary>
        /// <param name="message">Message to log</param>
        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        /// <summary>
        /// Common debug entry that includes preamble
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="e">Exception to include in log message</param>
        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Common debug entry for byte arrays that includes preamble
        /// </summary>
        /// <param name="sText">message to log</param>
        /// <param name="dataLength">number of bytes in data array</param>
        /// <param name="theArray">byte array to log</param>
        private void LogDebugArray(string sText, int dataLength, Byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string m_arrayData = "";
                for (int i = 0; i < dataLength; ++i)
                {
                    m_arrayData = m_arrayData + theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                    {
                        m_arrayData = m_arrayData + ",";
                    }
                }
                m_log.Debug(string.Concat(getPreamble() + sText + " - Length -> ", dataLength.ToString(CultureInfo.InvariantCulture), " Data -> 0x", m_arrayData));
            }
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public NoahLinkProgrammer() : base(ProgrammerType.Noahlink)
        {
            // A new instance starts closed with no channels. Open must run before any data, error
            // or version call uses the controllers.
            m_ProgrammerHandle = null;
            m_ErrorCode = 0;
            ProgrammerOpen = false;
            LeftNLchannel = null;
            RightNLchannel = null;
        }

        #region Public Methods

        /// <summary>
        /// Gets Input Data from programmer.
        /// </summary>
        /// <param name="bufferOffset">Offset into buffer for returned data.</param>
        /// <param name="length">Length of data to return, must not exceed buffer size.</param>
        /// <param name="data">Buffer to populate with input data.</param>
        /// <returns>True if successful, false if not.</returns>
        public override bool GetInputData(int bufferOffset, int length, Byte[] data)
        {
            bool m_retValue = false;
            if ((ProtocolDriver != null) && ProgrammerOpen)
            {
                if (base.ActiveChannel == (ulong)ProgrammerChannel.Left)
                {
                    m_retValue = LeftNLchannel.Read(bufferOffset, length, data);
                    // Logging happens whatever Read returned, so on failure the logged bytes may
                    // be stale buffer contents. The first `length` bytes from index 0 are logged,
                    // not from bufferOffset.
                    LogDebugArray("NoahLinkProgrammer::GetInputData - Left Channel", length, data);
                }
                else if (base.ActiveChannel == (ulong)ProgrammerChannel.Right)
                {
                    m_retValue = RightNLchannel.Read(bufferOffset, length, data);
                    LogDebugArray("NoahLinkProgrammer::GetInputData - Right Channel", length, data);
                }
                else
                {
                    m_retValue = false;
                }
            }
            else
            {
                m_retValue = false;
            }

            // The base class sees the data only after a successful hardware read. On failure, the
            // buffer is passed to the debug log but not to the base.
            if (m_retValue)
                base.GetInputData(bufferOffset, length, data);
            return m_retValue;
        }

        /// <summary>
        /// Returns the error code of the active channel.
        /// </summary>
        /// <returns>NOAHlink Error value recieved by Firmware.</returns>
        public override int GetError()
        {
            return ErrorCode;
        }

        /// <summary>
        /// Sends programmer data.
        /// </summary>
        /// <param name="bufferOffset">Offset into buffer for data to send.</param>
        /// <param name="length">Length of data to send, must not exceed buffer size.</param>
        /// <param name="data">Buffer containing data to be sent.</param>
        /// <returns>True if successful, false if not.</returns>
        public override bool SetOutputData(int bufferOffset, int length, byte[] data)
        {
            bool m_retValue = false;
            if ((ProtocolDriver != null) && ProgrammerOpen)
            {
                if (base.ActiveChannel == (ulong)ProgrammerChannel.Left)
                {
                    m_retValue = LeftNLchannel.Write(bufferOffset, length, data);
                    LogDebugArray("NoahLinkProgrammer::SetOutputData - Left Channel", length, data);
                }
                else if (base.ActiveChannel == (ulong)ProgrammerChannel.Right)
                {
                    m_retValue = RightNLchannel.Write(bufferOffset, length, data);
                    LogDebugArray("NoahLinkProgrammer::SetOutputData - Right Channel", length, data);
                }
                else
                {
                    m_retValue = false;
                }
            }
            else
            {
                m_retValue = false;
            }

            // The base class is told about written data only when the channel write succeeded.
            if (m_retValue)
                base.SetOutputData(bufferOffset, length, data);
            return m_retValue;
        }

        /// <summary>
        /// Gets the HIMSA result of the active channel, or 0 when the programmer is closed.
        /// </summary>
        public override int ErrorCode
        {
            get
            {
                // When closed, or when no valid channel is active, this returns 0 and overwrites
                // m_ErrorCode. The result is a live query, not a stored last error.
                if (ProgrammerOpen)
                {
                    if (base.ActiveChannel == (ulong)ProgrammerChannel.Left)
                    {
                        m_ErrorCode = LeftNLchannel.GetHIMSAResult();
                    }
                    else if (base.ActiveChannel == (ulong)ProgrammerChannel.Right)
                    {
                        m_ErrorCode = RightNLchannel.GetHIMSAResult();
                    }
                    else
                    {
                        m_ErrorCode = 0;
                    }
                }
                else
                {
                    m_ErrorCode = 0;
                }
                return m_ErrorCode;
            }
        }

        /// <summary>
        /// Performs a System Reset.
        /// </summary>
        /// <returns>True - programmer reset successfully, false if closing failed.</returns>
        public override bool SystemReset()
        {
            // A reset is implemented as Close only. The caller must call Open again, and any
            // exception from Close is reported as false.
            try
            {
                Close();
                return true;
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1);
                return false;
            }
        }

        /// <summary>
        /// Gets the error string associated with the last error.
        /// </summary>
        /// <returns>String indicating the reason for the error.</returns>
        public override string GetErrorString()
        {
            string m_errorMessage;
            if (ProgrammerOpen)
            {
                if (base.ActiveChannel == (ulong)ProgrammerChannel.Left)
                {
                    m_errorMessage = LeftNLchannel.GetHIMSAResultString();
                }
                else if (base.ActiveChannel == (ulong)ProgrammerChannel.Right)
                {
                    m_errorMessage = RightNLchannel.GetHIMSAResultString();
                }
                else
                {
                    m_errorMessage = "No Error";
                }
            }
            else
            {
                m_errorMessage = "No Error";
            }

            return m_errorMessage;
        }

        /// <summary>
        /// Sets the I2C device address.  Cleared when the device is closed!
        /// </summary>
        /// <param name="address">I2C Address, 7 bit address.</param>
        public override void SetDeviceAddress(int address)
        {
            // This skips the hardware call when the address is unchanged. If SetI2CAddress fails
            // or the programmer is closed, its false result is ignored and the base address is
            // still updated.
            if ((long)(ulong)DeviceId != address)
            {
                SetI2CAddress((UInt32)address);
                base.SetDeviceAddress(address);
            }
        }

        /// <summary>
        /// Opens programmer if not already open.
        /// </summary>
        /// <exception cref="ProgrammerException">Thrown when initialization fails.</exception>
        public override void Open(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                if (ProgrammerOpen == false)
                {
                    int m_sideID = 0;
                    int m_ref1 = 0;
                    byte m_ref2 = 0;

                    // Create the NOAHlink I2C controller object for Left Channel
                    LeftNLchannel = new NoahLinkI2C2Controller(this);
                    if (LeftNLchannel != null)
                    {
                        // Login to the driver and get the hardware ID
                        LeftNLchannel.Login(SIDE.LEFT_SIDE, true, false, ref m_sideID, ref m_ref1, ref m_ref2);

                        // Initialize I2C for a data rate of 250Kbps and the maximum read/write size
                        LeftNLchannel.Initialize_I2C((uint)I2CDeviceAddress.Default, I2CInterfaceSpeed.Speed_250Kbps, I2CTransferSize.Maximum);
                    }
                    else
                    {
                        throw new ProgrammerException("NOAHlink I2C2 Controller Creation Failed (left)", null);
                    }

                    // Create the NOAHlink I2C controller object for Right Channel
                    RightNLchannel = new NoahLinkI2C2Controller(this);
                    if (RightNLchannel != null)
                    {
                        // Login to the driver and get the hardware ID
                        RightNLchannel.Login(SIDE.RIGHT_SIDE, false, true, ref m_sideID, ref m_ref1, ref m_ref2);

                        // Initialize I2C for a data rate of 250Kbps and the maximum read/write size
                        RightNLchannel.Initialize_I2C((uint)I2CDeviceAddress.Default, I2CInterfaceSpeed.Speed_250Kbps, I2CTransferSize.Maximum);
                    }
                    else
                    {
                        // The left controller was created and logged in, but it is dropped so that
                        // a half-open programmer never remains. The outer catch nulls both backing
                        // fields again.
                        LeftNLchannel = null;
                        throw new ProgrammerException("NOAHlink I2C2 Controller Creation Failed (right)", null);
                    }

                    // ProgrammerOpen is set only after both channels have logged in and
                    // initialized. Every other member checks this flag before it touches
                    // LeftNLchannel or RightNLchannel, so it guards against null dereferences.
                    ProgrammerOpen = true;
                    // This records 64 (0x40, the same as I2CDeviceAddress.Default) in the base
                    // class without calling SetI2CAddress. The controllers were already
                    // initialized with that address, and this keeps DeviceId in step with them.
                    base.SetDeviceAddress(64);
                }
            }
            catch (Exception)
            {
                // Any failure while opening, from the left or the right side, leaves both
                // controllers null and ProgrammerOpen false. The exception is then rethrown, so a
                // later Open starts from scratch. A left channel that already logged in is not
                // logged out here.
                m_leftNLchannel = null;
                m_rightNLchannel = null;
                throw;
            }
        }

        /// <summary>
        /// Closes the programmer device and resets the active channel.
        /// </summary>
        public override void Close()
        {
            if (ProgrammerOpen)
            {
                // The left channel is logged out before the right one. If Logout throws, the flag
                // stays true and later channels are not logged out. SystemReset turns that case
                // into a false return.
                LeftNLchannel.Logout();
                LeftNLchannel = null;
                RightNLchannel.Logout();
                RightNLchannel = null;
                ProgrammerOpen = false;

                m_ErrorCode = 0;
            }

            // Allways reset the active channel.
            base.SetActiveChannel(uint.MaxValue);
        }

        /// <summary>
        /// Programmer Configuration file as provided by the programmer configuration factories.
        /// </summary>
        /// <param name="handle">Handle as provided by programmer factory/provider.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when parameters are not of expected type.</exception>
        public override void Configure(ProgrammerHandle handle)
        {
            switch (handle)
            {
                case NoahLinkProgrammerHandle hndl:
                    m_ProgrammerHandle = hndl;
                    break;

                default:
                    // A null handle fails here with NullReferenceException from ToString, not with
                    // the range exception.
                    string m_badArg = string.Format(CultureInfo.InvariantCulture,
                        "Expected type NOAHlinkProgrammerHandle. Received {0}", handle.ToString());
                    throw new ArgumentOutOfRangeException(m_badArg);
            }
        }

        /// <summary>
        /// Protocol identifier must be set before protocol can be properly
        /// initialized. 
        /// </summary>
        /// <param name="ProtocolID">Identifier of protocol to use.</param>
        /// <exception cref="ProgrammerException">Thrown when ProtocolID non supported or initialization fails.</exception>
        public override void InitializeProtocol(ProtocolIdentifier ProtocolID)
        {
            // If previous protocol exists, release it.
            if (null != ProtocolDriver)
            {
                ProtocolDriver = null;
                m_ProtocolId = ProtocolIdentifier.Protocol_None;
            }

            switch (ProtocolID)
            {
                case ProtocolIdentifier.Protocol_SSI:
                    ProtocolDriver = new NoahLinkSSI(this);
                    if (null == ProtocolDriver)
                    {
                        throw new ProgrammerException("NOAHlink SSI Protocol Creation Failed", null);
                    }
                    // The driver is kept only when Initialize returns true, and m_ProtocolId is
                    // recorded only after that success.
                    if (false == ProtocolDriver.Initialize())
                    {
                        ProtocolDriver = null;
                        throw new ProgrammerException("NOAHlink SSI Protocol Initialization Failed", null);
                    }
                    m_ProtocolId = ProtocolIdentifier.Protocol_SSI;
                    break;
                default:
                    throw new ProgrammerException("Unsupported Protocol ID: " + ProtocolID.ToString(), null);
            }
        }

        /// <summary>
        /// Returns a list of channels available in NOAHlink.
        /// Used to populate the ActiveChannels property in the header.
        /// </summary>
        /// <returns>List of active channels.</returns>
        public override ulong[] GetActiveChannels()
        {
            // These are fixed channel numbers and do not depend on open state. They are assumed to
            // be the LEFT and RIGHT values that SetActiveChannel accepts.
            ulong[] activeChannels = new ulong[] { 0, 1 };
            return activeChannels;
        }

        /// <summary>
        /// Gets the programmer handle.
        /// </summary>
        public override ProgrammerHandle Handle { get { return m_ProgrammerHandle; } }

        /// <summary>
        /// Sets active audiogram channel to use in subsequent transactions.
        /// </summary>
        /// <param name="channel">New channel.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when channel is invalid.</exception>
        public override void SetActiveChannel(ulong channel)
        {
            // Only LEFT and RIGHT are accepted. The uint.MaxValue reset value used by Close can be
            // set only through the base class.
            if (((ulong)ProgrammerChannel.Right == channel) || ((ulong)ProgrammerChannel.Left == channel))
            {
                // Setting the current channel again makes no call to the base, so repeated calls
                // cost nothing and produce no log entry.
                if (channel != base.ActiveChannel)
                {
                    base.SetActiveChannel(channel);
                    LogDebugEntry("NoahLinkProgrammer::SetActiveChannel - Channel set to -> " + channel.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("ActiveChannel = " + channel.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Checks if an aid is connected to the specified DataHandler.
        /// </summary>
        /// <param name="channel">The DataHandler to check.</param>
        /// <returns>True if a hearing aid is detected, false if not.</returns>
        /// <exception cref="ProgrammerException">Thrown when programmer not initialized.</exception>
        public override bool IsInstrumentConnected(ulong channel)
        {
            bool m_bIsConnected = false;

            if ((ProtocolDriver != null) && ProgrammerOpen)
            {
                // Only an SSI driver uses electrical detection on the controller. Any other driver
                // is asked to identify the instrument over the protocol.
                IProtocolDriver driver = GetActiveProtocolDriver();
                if (driver is NoahLinkSSI)
                {
                    // Set the channel first
                    SetActiveChannel(channel);
                    if (channel == (ulong)ProgrammerChannel.Left)
                    {
                        m_bIsConnected = LeftNLchannel.IsDeviceConnected();
                    }
                    else if (channel == (ulong)ProgrammerChannel.Right)
                    {                        
                        m_bIsConnected = RightNLchannel.IsDeviceConnected();
                    }
                    if (m_bIsConnected)
                    {
                        LogInfoEntry("NoahLinkProgrammer::IsInstrumentConnected - The NOAHlink electrical detection process has detected an aid for channel - " + channel.ToString(CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    try
                    {
                        int m_status = 0;
                        m_status = driver.Identify(channel);
                        // Any non-zero identify status counts as connected. An
                        // EngineeringException counts as not connected rather than propagating.
                        if (m_status != 0)
                            m_bIsConnected = true;
                    }
                    catch (EngineeringException)
                    {
                        m_bIsConnected = false;
                    }
                }
            }
            else
            {
                // Unlike the read and write paths, which return false, detection on a closed or
                // uninitialized programmer throws.
                throw new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
            }

            return m_bIsConnected;
        }

        /// <summary>
        /// Checks if the Programmer Communications are alive.
        /// </summary>
        /// <returns>True - Communications are up, False - Communications are down.</returns>
        /// <exception cref="ProgrammerNotRespondingException">Thrown when the programmer is not open or initialized.</exception>
        public override bool IsProgrammerConnected()
        {
            bool m_retValue = false;

            if ((ProtocolDriver != null) && ProgrammerOpen)
            {
                // Only the left controller is pinged. Both controllers are created together in
                // Open, so this stands for the whole device.
                m_retValue = LeftNLchannel.PingNOAHlink();
            }
            else
            {
                throw new ProgrammerNotRespondingException("Programmer Not Open/Initialized.", null);
            }

            return m_retValue;
        }

        /// <summary>
        /// Returns the serial number of the currently selected NOAHLink.
        /// </summary>
        /// <returns>Serial number of the currently selected NOAHLink.</returns>
        public override String GetSerialNumber()
        {
            String m_serialNumber = string.Empty;
            // Any EngineeringException, including the initialization exception thrown below, is
            // swallowed, and an empty string is returned.
            try
            {
                if (Handle != null)
                {
                    if (m_ProgrammerHandle is NoahLinkProgrammerHandle)
                    {
                        m_serialNumber = ((NoahLinkProgrammerHandle)Handle).SerialNumber;
                    }
                }
                else
                {
                    throw new ProgrammerInitializationException("Programmer handle invalid.");
                }
            }
            catch (EngineeringException)
            {
            }
            return m_serialNumber;
        }

        /// <summary>
        /// Returns the kernel version of the NOAHlink.
        /// </summary>
        /// <returns>String representing the kernel version of the NOAHlink.</returns>
        public override String GetFirmwareVersion()
        {
            String m_Firmware = string.Empty;
            try
            {
                if (Handle != null)
                {
                    if (m_ProgrammerHandle is NoahLinkProgrammerHandle && m_rightNLchannel != null)
                    {
                        // The kernel version is read from the right controller. While the
                        // programmer is closed this field is null and an empty string is
                        // returned.
                        m_Firmware = m_rightNLchannel.KernelVersion;
                    }
                }
                else
                {
                    throw new ProgrammerInitializationException("Programmer handle invalid.");
                }
            }

            catch (EngineeringException)
            {
            }
            return m_Firmware;
        }

        /// <summary>
        /// Gets the versions of the NOAHlink kernel, bootloader and FPGA.
        /// </summary>
        /// <returns>Dictionary containing versions for each component.</returns>
        public override Dictionary<String, Version> GetProgrammerVersionInfo()
        {
            Dictionary<String, Version> m_versions = new Dictionary<String, Version>();
            LogDebugEntry("NoahLinkProgrammer::GetProgrammerVersionInfo - ENTER");
            if (ProgrammerOpen)
            {
                // All three versions come from the right controller. Bootloader and FPGA are
                // single integers, so they are reported as major.0, for example 3 becomes 3.0.
                try
                {
                    // We map NOAHlink Kernel version to application version.
                    Version m_appVersion = new Version(m_rightNLchannel.KernelVersion);
                    int major = m_rightNLchannel.BootloaderVersion;
                    int minor = 0;
                    Version m_bootVersion = new Version(major, minor);
                    major = m_rightNLchannel.FPGAVersion;
                    minor = 0;
                    Version m_hwVersion = new Version(major, minor);
                    m_versions.Add("Application", m_appVersion);
                    m_versions.Add("BootLoader", m_bootVersion);
                    m_versions.Add("Hardware", m_hwVersion);
                }
                catch (ProgrammerException e)
                {
                    LogErrorEntry("NoahLinkProgrammer::GetProgrammerVersionInfo - Exception", e);
                    // This rethrows with "throw e", so the stack trace starts here.
                    throw e;
                }
            }
            else
            {
                throw new ProgrammerInitializationException("Programmer is not open.");
            }
            LogDebugEntry("NoahLinkProgrammer::GetProgrammerVersionInfo - EXIT");
            return m_versions;
        }

        /// <summary>
        /// Set which I2C interface speed to use for all I2C trafic with the HI.
        /// </summary>
        /// <param name="I2CSpeed">I2C interface speed.</param>
        /// <returns>true if successful, false on failure.</returns>
        public bool SetI2CInterfaceSpeed(I2CInterfaceSpeed I2CSpeed)
        {
            bool m_ret = false;
            if (ProgrammerOpen)
            {
                // The right channel is attempted only if the left succeeds. A right failure leaves
                // the two sides at different speeds. The method returns false when closed.
                m_ret = LeftNLchannel.SetI2CInterfaceSpeed(I2CSpeed);
                if (m_ret)
                {
                    m_ret = RightNLchannel.SetI2CInterfaceSpeed(I2CSpeed);
                }
            }
            return m_ret;
        }

        /// <summary>
        /// Set which I2C device address to use for peripheral device.
        /// </summary>
        /// <param name="I2CAddress">I2C device address.</param>
        /// <returns>true if successful, false on failure.</returns>
        public bool SetI2CAddress(UInt32 I2CAddress)
        {
            bool m_ret = false;
            if (ProgrammerOpen)
            {
                // Same left-then-right order as the speed setter. A partial failure leaves the two
                // sides with different addresses.
                m_ret = LeftNLchannel.SetI2CAddress(I2CAddress);
                if (m_ret)
                {
                    m_ret = RightNLchannel.SetI2CAddress(I2CAddress);
                }
            }
            return m_ret;
        }

        /// <summary>
        /// Write a message into the NOAHlink log file.  Useful for seeing where the engineering side is at in time.
        /// This does not match the log on the NOAH software since that is logged on the engineering side.
        /// </summary>
        /// <param name="message">Message to write.</param>
        private void WriteToHIMSALog(string message)
        {
            if (ProgrammerOpen)
            {
                // Messages go only to the left controller's log, with a fixed prefix so they stand
                // out there.
                LeftNLchannel.WriteToLog("  ZENROVIO: " + message);
            }
        }

        #endregion Public Methods

        #region Private Members

        /// <summary>
        /// Current Protocol driver selected. Auethentication, ESD, ...
        /// </summary>
        protected IProtocolDriver ProtocolDriver
        {
            get { return m_ProtocolDriver; }
            set { m_ProtocolDriver = value; }
        }

        /// <summary>
        /// Flag indicate if Programmer is open, or closed.
        /// </summary>
        private bool ProgrammerOpen
        {
            get { return m_ProgrammerOpen; }
            set { m_ProgrammerOpen = value; }
        }

        private bool m_ProgrammerOpen = false;

        /// <summary>
        /// Handle to programmer connection.
        /// </summary>
        private ProgrammerHandle m_ProgrammerHandle;

        /// <summary>
        /// Left NOAHlink
        /// </summary>
        private NoahLinkI2C2Controller LeftNLchannel
        {
            get { return m_leftNLchannel; }
            set { m_leftNLchannel = value; }
        }
        private NoahLinkI2C2Controller m_leftNLchannel;

        /// <summary>
        /// Right NOAHlink
        /// </summary>
        private NoahLinkI2C2Controller RightNLchannel
        {
            get { return m_rightNLchannel; }
            set { m_rightNLchannel = value; }
        }
        private NoahLinkI2C2Controller m_rightNLchannel;
        private int m_ErrorCode;

        private HiPerfTimer m_Timer = new Engineering.HiPerfTimer();

        #endregion Private Members



        #region Events

        #region INOAHlinkEvents
        /// <summary>
        /// Event is fired when the battery voltage is in a low voltage condition.
        /// </summary>
        public event BatteryLowEventHandler BatteryLow;

        /// <summary>
        /// Calls the delegate for the Battery Low event.
        /// </summary>
        /// <param name="e">Event arguments to pass along to subscribers.</param>
        public void PublishBatteryEvent(BatteryLowEventArgs e)
        {
            // Each publisher raises its event only when it has at least one subscriber. The sender
            // passed to subscribers is this programmer.
            if (BatteryLow != null)
            {
                BatteryLow(this, e);
            }
        }

        /// <summary>
        /// Generated when a Channel Error event has occurred.
        /// </summary>
        public event ChannelErrorEventHandler ChannelError;

        /// <summary>
        /// Calls the delegate for the Channel Error event.
        /// </summary>
        /// <param name="e">Event arguments to pass along to subscribers.</param>
        public void PublishChannelErrorEvent(ChannelErrorEventArgs e)
        {
            if (ChannelError != null)
            {
                ChannelError(this, e);
            }
        }

        /// <summary>
        /// Generated when a PowerOffevent has occurred.
        /// </summary>
        public event PowerOffEventHandler PowerOff;

        /// <summary>
        /// Calls the delegate for the Power Off event.
        /// </summary>
        /// <param name="e">Event arguments to pass along to subscribers.</param>
        public void PublishPowerOffEvent(PowerOffEventArgs e)
        {
            if (PowerOff != null)
            {
                PowerOff(this, e);
            }
        }

        /// <summary>
        /// Generated when a System Error event has occurred.
        /// </summary>
        public event SystemErrorEventHandler SystemError;

        /// <summary>
        /// Calls the delegate for the system Error event.
        /// </summary>
        /// <param name="e">Event arguments to pass along to subscribers.</param>
        public void PublishSystemErrorEvent(SystemErrorEventArgs e)
        {
            if (SystemError != null)
            {
                SystemError(this, e);
            }
        }
        #endregion INOAHlinkEvents

        #endregion Events
    }
}
