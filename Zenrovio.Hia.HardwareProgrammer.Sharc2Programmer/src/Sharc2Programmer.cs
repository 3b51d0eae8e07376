/*
 * Connects the engineering layer's programmer model to a wireless programmer SDK. Open logs into
 * the device, updates its firmware when needed, and pushes settings read from the wireless
 * parameter store. After that, reads and writes for a hearing instrument go out as Starcom
 * requests to the address bound to the active programmer channel, with FEC and CRC flags taken
 * from a shared error-control mask. Most public methods first check the open flag, and often the
 * protocol driver, and throw when either is missing. So Configure must supply the handle,
 * InitializeProtocol must set the driver, and Open must finish before traffic can flow.
 * SetProgrammerChannel binds an address to the left or right channel, and StopOneConnection,
 * StopSession or Close remove those bindings again, with uint.MaxValue marking that no login is
 * held.
 */
using log4net;
using Zenrovio.Hia.Engineering;
using Zenrovio.Sharc2SDK;
using Zenrovio.Sharc2SDK.Logging;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Collections.Generic;
using System.Reflection;

namespace Zenrovio.Hia.HardwareProgrammer.Sharc2Programmer
{
    #region Sharc2Programmer Class
    /// <summary>
    /// The Sharc2Programmer acts as the host interface to the STK SHARC2SDK for the engineering SDK.
    /// Implementation of routines for handling performance programming and the Eras Testbed device
    /// are handled through the STK Sharc2Programmer object.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Sharc2Programmer : ProgrammerBase, IProgrammer, IWirelessProgrammer, IWirelessProgrammerDebug
    {
        #region Private Members
        /// <summary>
        /// Set to true only as the last step of a successful Open and cleared by Close. Almost
        /// every public operation checks it before touching the device, so a failed Open leaves the
        /// object rejecting calls.
        /// </summary>
        private bool m_ProgrammerOpen;
        /// <summary>
        /// Set by Configure and read through the Handle property. Open, the version and
        /// serial-number queries and WaitForProgrammerToBeReady cast it back to get the device path
        /// the SDK addresses.
        /// </summary>
        private Sharc2ProgrammerHandle m_ProgrammerHandle;
        /// <summary>
        /// Login session returned by the SDK. uint.MaxValue means no login is held, and Open's
        /// failure paths check for that value to decide whether a logout is needed.
        /// </summary>
        private uint m_LoginHandle;
        /// <summary>
        /// Assigned only 0 here, by the constructor and by Close. GetError and ErrorCode return it.
        /// </summary>
        private int m_ErrorCode;
        /// <summary>
        /// The constructor assigns one SDK singleton to all three interface fields, so programmer,
        /// Starcom and debug calls all act on the same device object and session.
        /// </summary>
        private Sharc2SDK.ISharc2Programmer m_ProgrammerInterface;
        private Sharc2SDK.ISharc2Starcom m_StarcomInterface;
        private Sharc2SDK.ISharc2WirelessDebug m_WirelessDebugInterface;
        /// <summary>
        /// Maps programmer channels to bound instrument handles and back. It is created fresh in
        /// Open and set to null in Close, so every lookup through it assumes the programmer is
        /// open.
        /// </summary>
        private Sharc2ChannelMap m_LogicalChannelMap;
        /// <summary>
        /// Loaded from the wireless parameters during Open. When true, ConfigureProgrammerSettings
        /// forces the vertical antenna and a fixed algorithm instead of the configured algorithm
        /// table.
        /// </summary>
        private bool m_EvaluationBoardConnectedToSharcWithCable;
        /// <summary>
        /// Read from the application settings each time the programmer is configured. It shortens
        /// the idle teardown timeout and widens which connection states count as connected.
        /// </summary>
        private bool _shouldTreatRecoveryAsConnected;

        // log4net instance object
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Sharc2Programmer));
        private Zenrovio.Hia.Engineering.HiPerfTimer m_Timer = new Zenrovio.Hia.Engineering.HiPerfTimer();

        #endregion

        #region Logging Utility Functions
        /// <summary>
        /// Returns the current thread's Name, which is null for unnamed threads. The preamble then
        /// reduces to just the separator.
        /// </summary>
        private string getThreadName()
        {
            Thread currentThread = Thread.CurrentThread;
            {
                return currentThread.Name;
            }
        }

        /// <summary>
        /// Prefix added to every log line so that interleaved output from several threads can be
        /// told apart.
        /// </summary>
        private string getPreamble()
        {
            string ret;
            ret = this.getThreadName() + " - ";
            return ret;
        }

        /// <summary>
        /// Checks the level before building the message, so the string concatenation costs nothing
        /// when info logging is off.
        /// </summary>
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(this.getPreamble() + message);
            }
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(this.getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Formats the first dataLength bytes as two-digit uppercase hex separated by commas, with
        /// a single 0x prefix. For example, bytes 0A and FF with length 2 log as "0x0A,FF". A
        /// dataLength of 0 logs just "0x", and dataLength must not exceed the array length.
        /// </summary>
        private void LogInfoArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsInfoEnabled)
            {
                string sLine = "";
                // The comma is skipped after the last byte, so no separator trails the line.
                for (int i = 0; i < dataLength; i++)
                {
                    sLine += theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                    {
                        sLine += ",";
                    }
                }

                m_log.Info(this.getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sLine);
            }
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(this.getPreamble() + message);
            }
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(this.getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Same formatting as LogInfoArray, emitted at debug level. The whole loop is skipped when
        /// debug logging is disabled.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string sLine = "";
                for (int i = 0; i < dataLength; i++)
                {
                    sLine += theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                    {
                        sLine += ",";
                    }
                }

                m_log.Debug(this.getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sLine);
            }
        }

        /// <summary>
        /// Error-level counterpart. It is used where an SDK failure is about to be rethrown or
        /// swallowed.
        /// </summary>
        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(this.getPreamble() + message);
            }
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(this.getPreamble() + message, e);
            }
        }
        #endregion

        /// <summary>
        /// Millisecond defaults kept as enums and cast to uint when the timing fields are
        /// initialised. GetProgrammerSettings can override them from configuration.
        /// </summary>
        private enum HA_RESP_WAIT_TIME : uint
        {
            Default = 2000
        }

        private enum LAST_TIME_HEARD_FROM : uint
        {
            Default = 2000
        }

        /// <summary>
        /// Default is the age-out written when discovery age-out is enabled. NoAgeOut, 600000 ms,
        /// is written to disable age-out and is what IsDiscoveryAgeOutEnabled treats as off.
        /// </summary>
        private enum DISCOVERED_NODE_AGE_OUT_TIME : uint
        {
            Default = 1500,
            NoAgeOut = 600000           // 10 minutes age out interval
        }

        private enum PROGRAMMER_RESET_TIME : uint
        {
            Default = 2000
        }

        #region USB Wireless Programmer Config File Path And File Name Info
        /// <summary>
        /// Combined with the engineering SDK configuration folder when
        /// GetUSBWirelesssProgrammerConfiguration loads the programmer configuration document.
        /// </summary>
        private const string USBPROGRAMMERCONFIG_XML_FILENAME = "Sharc2Programmer.config";
        #endregion

        /// <summary>
        /// Folder under the user's local application data where firmware crash records are saved.
        /// The format field below supplies the file name with a timestamp.
        /// </summary>
        private const string USBPROGRAMMER_LOG_CAPTURE_DIRECTORY = "Zenrovio Laboratories\\InspireOS";
        private string SHARC_FIRMWARE_LOG_FILENAME_FORMAT = "Sharc2FirmwareLogFile_{0}.bin";

        // Defines
        private const int MaxRssiValue = 31;
        /// <summary>
        /// Substituted for any average or maximum RSSI reading above MaxRssiValue (31) when the
        /// channel data document is built.
        /// </summary>
        private const int FixedRssiValue = 11;
        /// <summary>
        /// Lower and upper bounds for the adjusted channel quality score. After the +15 offset,
        /// scores are clamped into 21..70.
        /// </summary>
        private const int MinChannelQualityScore = 21;
        private const int MaxChannelQualityScore = 70;
        /// <summary>
        /// Band IDs for the two super profiles. SetFrequency may swap one for the other based on
        /// the hardware version, and GetFrequency reports 19 as 18.
        /// </summary>
        private const byte SUPER_PROFILE_A = 18;
        private const byte SUPER_PROFILE_B = 19;
        /// <summary>
        /// Valid active channels are 0 to 19. Data transfer and SetActiveChannel reject anything
        /// from 20 upward.
        /// </summary>
        private const ulong ProgrammerChannelCount = 20;
        /// <summary>
        /// Idle teardown timeout, 15000 ms, pushed to the device only when recovery is treated as
        /// connected.
        /// </summary>
        private const uint PlusPlusIdleTimeoutMS = 15000;

        // Private Members
        private uint m_HARespWaitTime = (uint)HA_RESP_WAIT_TIME.Default; // 2 seconds
        /// <summary>
        /// Error-control bits for outgoing requests: bit 6 is FEC and bits 3 and 4 select the CRC.
        /// The default 0x50 has bit 6 set, and (0x50 &amp; 0x18) &gt;&gt; 3 = 2, so FEC is on with
        /// a 32-bit CRC.
        /// </summary>
        private byte m_errorControlMask = 0x50;
        /// <summary>
        /// A connection counts as seen only if the instrument was heard within this many
        /// milliseconds. SetHearingAidResponseWaitTime raises it to at least the response wait
        /// time.
        /// </summary>
        private ushort m_LastTimeHeardFromThreshold = (ushort)LAST_TIME_HEARD_FROM.Default;
        /// <summary>
        /// Age-out written by EnableDiscoveryAgeOut(true). This class never changes it from the
        /// 1500 ms default.
        /// </summary>
        private uint m_DiscoveredNodeAgeOutTime = (uint)DISCOVERED_NODE_AGE_OUT_TIME.Default;
        /// <summary>
        /// Time AttemptReLogin sleeps after a reset before its first login attempt. It can be
        /// overridden by the ResetTime setting.
        /// </summary>
        private uint m_ProgrammerResetTime = (uint)PROGRAMMER_RESET_TIME.Default;

        // Wireless parameters
        private Dictionary<ushort, uint> _starcomSessionParameters = new Dictionary<ushort, uint>();
        /// <summary>
        /// The session parameter values and descriptions are keyed by the same code and always
        /// filled together, so ConfigureProgrammerSettings can look a description up for every
        /// value. They are never cleared, so entries persist across reopens and a repeated code
        /// overwrites the earlier one.
        /// </summary>
        private Dictionary<ushort, string> _starcomSessionParameterDescriptions = new Dictionary<ushort, string>();
        /// <summary>
        /// Maps algorithm type to antenna algorithm. It is applied only when the evaluation board
        /// is not cabled to the programmer.
        /// </summary>
        private Dictionary<byte, byte> _starcomAlgorithms = new Dictionary<byte, byte>();
        /// <summary>
        /// Node discovery parameter values and their descriptions, filled and consumed the same way
        /// as the session parameters.
        /// </summary>
        private Dictionary<ushort, uint> _starcomNodeDiscoveryParameters = new Dictionary<ushort, uint>();
        private Dictionary<ushort, string> _starcomNodeDiscoveryParametersDescription = new Dictionary<ushort, string>();

        /// <summary>
        /// Command word placed in the first two bytes of a read request, high byte first: 0xC4 then
        /// 0x00.
        /// </summary>
        private ushort ReadCmd_WirelessExtension { get { return 0xC400; } }

        #region Public Methods
        #region Constructor And Destructor
        /// <summary>
        /// Constructor for USB Wireless Programmer.
        /// </summary>
        public Sharc2Programmer() : base(ProgrammerType.Sharc2Programmer)
        {
            // Turns on the SDK's own message and verbose exception tracing when the
            // LogSharc2Commands setting parses as true. bool.TryParse accepts "true" in any letter
            // case; a missing or malformed setting leaves SDK tracing alone.
            LogDebugEntry("Sharc2Programmer::Sharc2Programmer - ENTER");

            bool enableSdkLogging;
            if (bool.TryParse(SDKAppSettings.GetAppSettingFromAnywhere("LogSharc2Commands"), out enableSdkLogging) && enableSdkLogging)
            {
                Logger.Instance.SetMessageEventLevel(true);
                Logger.Instance.SetExceptionLoggingLevel(TraceLevel.Verbose);
            }

            // Make sure the private members are initialized for all of the opens and closes (i.e. Retries)
            m_ProgrammerHandle = null;
            // Resets the per-session state so that an instance reopened after a failed attempt
            // starts from no login, no channel map and a closed flag.
            m_ErrorCode = 0;
            ProgrammerOpen = false;
            // uint.MaxValue is the "not logged in" sentinel checked by Open's cleanup paths.
            LoginHandle = uint.MaxValue;
            LogicalChannelMap = null;
            // A single SDK singleton implements all three interfaces, so every instance of this
            // class shares the same underlying device object.
            var sharc2WirelessProgrammer = Sharc2WirelessProgrammer.Instance;
            ProgrammerInterface = sharc2WirelessProgrammer;
            StarcomInterface = sharc2WirelessProgrammer;
            WirelessDebugInterface = sharc2WirelessProgrammer;

            LogDebugEntry("Sharc2Programmer::Sharc2Programmer - EXIT");
        }
        #endregion

        #region GetInputData
        /// <summary>
        /// Gets data from the programmer over a programmer channel
        /// </summary>
        /// <param name="bufferOffset">offset from 0 where data will be placed</param>
        /// <param name="length">number of bytes to read</param>
        /// <param name="rcvdata">byte array holding the read data</param>
        /// <returns>boolean value denoting whether get was successful</returns>
        public override bool GetInputData(int bufferOffset, int length, byte[] rcvdata)
        {
            // Reads length bytes from the instrument on the active channel into rcvdata at
            // bufferOffset. A read is sent as a 4-byte request and answered with application data.
            // Every failure path throws, so the method returns true or does not return at all.
            bool retVal = false;

            LogDebugEntry("Sharc2Programmer::GetInputData - ENTER");

            // Both InitializeProtocol (for the driver) and Open (for the session) must have
            // succeeded; otherwise a ProgrammerException is thrown before anything is sent.
            if (null != ProtocolDriver && ProgrammerOpen)
            {
                LogDebugEntry("Sharc2Programmer::GetInputData - Validate the programmer channel");
                // Channels at or above ProgrammerChannelCount (20) are rejected with a
                // ProgrammerException.
                if (ActiveChannel < ProgrammerChannelCount)
                {
                    byte[] data = null;

                    // Get a handle to the wireless device.
                    LogDebugEntry("Sharc2Programmer::GetInputData - Get a handle to the wireless instrument");
                    // The active channel must already have been bound to an address by
                    // SetProgrammerChannel, because the request is sent to that instrument's
                    // address.
                    Sharc2WirelessInstrumentHandle wirelessHearingInstrument = LogicalChannelMap.GetChannel((ProgrammerChannel)ActiveChannel);

                    // Four-byte read request: the command word high byte first, then the requested
                    // length as 16 bits high byte first. For length 300 the bytes are C4, 00, 01,
                    // 2C. Lengths above 65535 lose their upper bits in the request.
                    byte[] readRequest = new byte[4];
                    readRequest[0] = (byte)((ReadCmd_WirelessExtension >> 8) & 0xFF);
                    readRequest[1] = (byte)((ReadCmd_WirelessExtension) & 0xFF);
                    readRequest[2] = (byte)((length >> 8) & 0xFF);
                    readRequest[3] = (byte)((length) & 0xFF);

                    // Send data to aid device
                    try
                    {
                        // Every hearing-instrument request asks for an acknowledgement under the
                        // hearing aid control protocol. FEC and CRC come from m_errorControlMask,
                        // so a mask set through SetProtocolErrorControlMask applies to all later
                        // traffic.
                        ProtocolInfo protocolInfo = new ProtocolInfo();
                        protocolInfo.ACKFlag = true;
                        protocolInfo.ProtocolID = STARCOM_PROTOCOL_IDS.HEARING_AID_CONTROL;
                        protocolInfo.FECFlag = GetProgrammersCurrentFECSetting();
                        protocolInfo.CRC = GetProgrammersCurrentCRCSetting();

                        // Waits up to HARespWaitTime milliseconds for the reply. The value is cast
                        // to ushort, so settings above 65535 ms are reduced modulo 65536.
                        data = StarcomInterface.SendRequestWithAppResp(LoginHandle, wirelessHearingInstrument.Address, protocolInfo, (ushort)HARespWaitTime, readRequest);
                    }
                    catch (Sharc2WirelessProgrammerSDKException ex)
                    {
                        LogDebugEntry("Sharc2Programmer::GetInputData - Exception", ex);
                        // An SDK programmer-level failure is reported as
                        // ProgrammerNotRespondingException. Any other SDK failure is reported as a
                        // ProtocolException tagged with the active channel.
                        if (ex is Sharc2SDK.ProgrammerException)
                        {
                            ProgrammerNotRespondingException newException = new ProgrammerNotRespondingException("Programmer GetInputData Error.", ex);
                            throw newException;
                        }
                        else
                        {
                            ProtocolException newException = new ProtocolException(ActiveChannel, "Programmer GetInputData Error.", ex);
                            throw newException;
                        }
                    }

                    LogDebugArray("Sharc2Programmer::GetInputData - Read Request Data -> ", readRequest.Length, readRequest);
                    // A short reply is only logged. The copy below still asks for length bytes, so
                    // Array.Copy throws an ArgumentException when fewer bytes arrived.
                    if (data.Length < length)
                    {
                        LogInfoEntry("Sharc2Programmer::GetInputData - Data Length Invalid on a Read Response: Length Requested -> " + length.ToString(CultureInfo.InvariantCulture) + " Length Received -> " + data.Length.ToString(CultureInfo.InvariantCulture));
                        LogInfoArray("Sharc2Programmer::GetInputData - Invalid Read Response -> ", data.Length, data);
                    }

                    // low level i2c code copies extra bytes of traffic as well - zero or FFs - truncate.
                    Array.Copy((Array)data, 0, (Array)rcvdata, bufferOffset, length);
                    // Only the first length bytes of the reply are copied, which discards any
                    // padding that follows the requested data.
                    retVal = true;

                    LogDebugArray("Sharc2Programmer::GetInputData - Read Response Data -> ", length, rcvdata);
                }
                else
                {
                    LogDebugEntry("Sharc2Programmer::GetInputData - Invalid programmer channel -> " + ActiveChannel.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException("Invalid programmer channel ->" + ActiveChannel.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                LogDebugEntry("Sharc2Programmer::GetInputData - Programmer not initialized correctly");
                throw new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
            }

            if (retVal)
            {
                // After a successful read, the base class is passed the same buffer and range.
                base.GetInputData(bufferOffset, length, rcvdata);
            }

            LogDebugEntry("Sharc2Programmer::GetInputData - EXIT");

            return retVal;
        }
        #endregion

        #region GetError
        /// <summary>
        /// This method is normally called by the library to determine if an error
        /// was returned by the last call to either GetInputData or SetOutputData
        /// </summary>
        /// <returns>int value of error code</returns>
        public override int GetError()
        {
            // Returns the stored code. This class assigns it only 0.
            return ErrorCode;
        }

        /// <summary>
        /// Error code of the last programmer operation
        /// </summary>
        public override int ErrorCode
        {
            get { return m_ErrorCode; }
        }
        #endregion

        #region SetOutputData
        /// <summary>
        /// Sends data to the programmer over a programmer channel
        /// </summary>
        /// <param name="bufferOffset">where in data to get bytes to send from</param>
        /// <param name="length">number of bytes to send</param>
        /// <param name="data">byte array holding the data to be sent</param>
        /// <returns>boolean value denoting whether write was successful</returns>
        public override bool SetOutputData(int bufferOffset, int length, byte[] data)
        {
            // Sends length bytes starting at data[bufferOffset] to the instrument on the active
            // channel. No application reply is expected, and failures throw, so the method returns
            // true or does not return.
            bool retVal = false;

            LogDebugEntry("Sharc2Programmer::SetOutputData - ENTER");

            // Same preconditions as GetInputData: a protocol driver and an open session.
            if (null != ProtocolDriver && ProgrammerOpen)
            {
                if (ActiveChannel < ProgrammerChannelCount)
                {
                    // Copies only the requested slice. For example, offset 2 with length 3 sends
                    // data[2], data[3] and data[4]. An offset plus length past the end of data
                    // makes Array.Copy throw before anything is sent.
                    byte[] localData = new byte[length];
                    Array.Copy((Array)data, bufferOffset, (Array)localData, 0, length);

                    // Get a handle to the wireless device.
                    LogDebugEntry("Sharc2Programmer::SetOutputData - Get a handle to the wireless instrument");
                    Sharc2WirelessInstrumentHandle wirelessDevice = LogicalChannelMap.GetChannel((ProgrammerChannel)ActiveChannel);

                    // Send data to aid device
                    LogDebugEntry("Sharc2Programmer::SetOutputData - Send data to the aid");
                    try
                    {
                        // Same acknowledgement, protocol, FEC and CRC settings as a read, so both
                        // directions follow the current error-control mask.
                        ProtocolInfo protocolInfo = new ProtocolInfo();
                        protocolInfo.ACKFlag = true;
                        protocolInfo.ProtocolID = STARCOM_PROTOCOL_IDS.HEARING_AID_CONTROL;
                        protocolInfo.FECFlag = GetProgrammersCurrentFECSetting();
                        protocolInfo.CRC = GetProgrammersCurrentCRCSetting();

                        // SendRequestNoAppResp waits only for the acknowledgement, so nothing is
                        // returned to copy back.
                        StarcomInterface.SendRequestNoAppResp(LoginHandle, wirelessDevice.Address, protocolInfo, (ushort)HARespWaitTime, localData);
                    }
                    catch (Sharc2WirelessProgrammerSDKException ex)
                    {
                        LogErrorEntry("Sharc2Programmer::SetOutputData - Aid Write Data Error: ", ex);
                        // Here a Starcom-level SDK failure becomes a ProtocolException, and any
                        // other SDK failure becomes a ProgrammerException carrying the active
                        // channel.
                        if (ex is Sharc2SDK.StarcomException)
                        {
                            ProtocolException newException = new ProtocolException(ActiveChannel, "Programmer SetOutputData error", ex);
                            throw newException;
                        }
                        else
                        {
                            ProgrammerException newException = new ProgrammerException(ActiveChannel, "Programmer SetOutputData error", ex);
                            throw newException;
                        }
                    }

                    retVal = true;

                    LogDebugArray("Sharc2Programmer::SetOutputData: Data Sent ->", length, data);
                }
                else
                {
                    LogDebugEntry("Sharc2Programmer::SetOutputData - Invalid programmer channel -> " + ActiveChannel.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException("Invalid programmer channel ->" + ActiveChannel.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                LogDebugEntry("Sharc2Programmer::SetOutputData - Programmer not initialized correctly");
                throw new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
            }

            if (retVal)
            {
                // As with reads, the base class receives the original buffer and range after a
                // successful send.
                base.SetOutputData(bufferOffset, length, data);
            }

            LogDebugEntry("Sharc2Programmer::SetOutputData - EXIT");

            return retVal;
        }
        #endregion
        #endregion

        #region Special Public Methods
        /// <summary>
        /// Resets the USB wireless programmer and closes it
        /// </summary>
        /// <returns>True if the programmer was reset</returns>
        public override bool SystemReset()
        {
            // Resets the device, waits, and then closes the session, so the caller must Open again
            // before further use. It returns false when the programmer was not open or the SDK
            // failed, and does not throw for SDK errors.
            bool retVal = false;

            try
            {
                LogDebugEntry("Sharc2Programmer::SystemReset - ENTER");

                if (ProgrammerOpen)
                {
                    LogDebugEntry("Sharc2Programmer::SystemReset - Reset the programmer");
                    // Reset is issued with the current login. A fixed 2000 ms pause follows before
                    // the local session is torn down.
                    ProgrammerInterface.Reset(LoginHandle, false);
                    Thread.Sleep(2000);

                    LogDebugEntry("Sharc2Programmer::SystemReset - Internally close the programmer");
                    // Close logs out, clears the channel map and the login handle, and resets the
                    // base class's active channel.
                    Close();
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                // SDK failures are logged and turned into a false result rather than propagated to
                // the caller.
                LogErrorEntry("Reset Error: ", ex);
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
                retVal = false;
            }

            LogDebugEntry("Sharc2Programmer::SystemReset - EXIT");

            return retVal;
        }

        /// <summary>
        /// Opens the USB wireless programmer
        /// </summary>
        public override void Open(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Opening happens in stages. It logs in and checks the firmware slot, retrying once
            // after a reboot; downloads new firmware and logs in again if needed; restores the
            // original mode; waits for Ready; then builds the channel map, enables logging, loads
            // settings and configures the radio. The open flag is set only after all of these
            // succeed.
            LogDebugEntry("Sharc2Programmer::Open - ENTER");

            try
            {
                // Calling Open on an already open programmer does nothing.
                if (ProgrammerOpen == false)
                {
                    // Configure must have supplied a handle. Without one a
                    // ProgrammerInitializationException is thrown, and the outer catch then logs
                    // out only if a login is held.
                    if (Handle != null)
                    {
                        // programmerInBoot marks the second, post-reboot pass.
                        // sharc2FirmwareDownloadAttempted records that Alteration mode was reached
                        // on this pass, and that is the only point from which a failure triggers
                        // the single reboot-and-retry.
                        bool programmerInBoot = false;
                        bool exitRetryLoop = false;
                        bool sharc2FirmwareDownloadAttempted = false;
                        PROGRAMMER_MODES originalProgrammerMode = PROGRAMMER_MODES.Invalid;
                        IMAGE_SLOT_IDENTIFIER sharc2AvailableFirmwareSlot = IMAGE_SLOT_IDENTIFIER.INVALID;

                        // Login will timeout if the programmer is in the boot mode (upgrading its firmware or something).
                        // So, let it through, detect the boot condition, reboot the programmer and then attempt to login 
                        // again.
                        while (!exitRetryLoop)
                        {
                            // On the post-reboot pass the loop ends after this iteration whatever
                            // happens. A ProgrammerException on this pass is rethrown instead of
                            // retried.
                            if (programmerInBoot)
                            {
                                exitRetryLoop = true;
                                originalProgrammerMode = PROGRAMMER_MODES.CommunicationsMode;
                            }

                            // Make sure MicroSoft's driver has been told that this device actually exists.
                            try
                            {
                                LogInfoEntry("Sharc2Programmer::Open - Begin Sharc detect... ");

                                // Device detection runs on every pass and any exception from it is
                                // swallowed. A missing device therefore shows up as a login
                                // failure below.
                                IProgrammerDetector sharcObj = ProgrammerDetectorFactory.Create(ProgrammerType.Sharc2Programmer, null);
                                sharcObj.Detect();
                                LogInfoEntry("Sharc2Programmer::Open - End Sharc detect...");
                            }
                            catch (Exception)
                            {
                                // Swallow the exception - failure to hit this means failure to connect...
                            }

                            // Login to the wireless programmer
                            try
                            {
                                LogDebugEntry("Sharc2Programmer::Open - Login to the wireless programmer");
                                // The handle is stored as soon as login succeeds, so the cleanup
                                // at the end of Open can log out if a later step throws.
                                LoginHandle = ProgrammerInterface.Login(((Sharc2ProgrammerHandle)Handle).DevicePath);
                                // Communications mode is set before the clock is set and the crash
                                // record is read.
                                ProgrammerInterface.SetProgrammerMode(LoginHandle, PROGRAMMER_MODES.CommunicationsMode);

                                // Set the date and time on the programmer so that it corresponds to Zenrovio time. 
                                SetDateAndTimeOnTheProgrammer();

                                // Capture the Sharc firmware crash data record if any.
                                CaptureSharcFirmwareCrashDataRecord();

                                // Logs the firmware version found before any download.
                                LogInfoEntry("Sharc2Programmer::Open - Programmer firmware version -> " + ProgrammerInterface.GetEmbeddedSoftwareVersion(((Sharc2ProgrammerHandle)Handle).DevicePath));

                                // Remembers the mode the device reports so it can be restored
                                // after the firmware check. Alteration mode is entered next for
                                // the slot query and the download.
                                originalProgrammerMode = ProgrammerInterface.GetProgrammerMode(LoginHandle);
                                ProgrammerInterface.SetProgrammerMode(LoginHandle, PROGRAMMER_MODES.AlterationMode);
                                // Set only after the switch to Alteration mode succeeds, so
                                // failures during login or the earlier steps are not retried.
                                sharc2FirmwareDownloadAttempted = true;

                                // The slot returned here is the one DownloadEmbeddedSoftware
                                // writes to.
                                sharc2AvailableFirmwareSlot = ProgrammerInterface.GetAvailableFirmwareImageSlot(LoginHandle);

                                exitRetryLoop = true; // normal exit
                            }
                            catch (Sharc2SDK.ProgrammerException)
                            {
                                // First failure after Alteration mode was entered: the device is
                                // reset, the method waits 2000 ms, and the loop runs once more
                                // with both flags adjusted. Any other ProgrammerException is
                                // rethrown to the outer handler.
                                if (!programmerInBoot && sharc2FirmwareDownloadAttempted)
                                {
                                    LogInfoEntry("Sharc2Programmer::Open - Rebooting programmer, a firmware update may have been interrupted before rebooting the Sharc2. ");
                                    // The reset uses the login from the failed pass. The next pass
                                    // logs in again and replaces the handle.
                                    ProgrammerInterface.Reset(LoginHandle, false);
                                    Thread.Sleep(2000);
                                    programmerInBoot = true;
                                    sharc2FirmwareDownloadAttempted = false;
                                    continue;
                                }
                                // Anything else on a login exception is a fatal error.
                                else
                                {
                                    LogInfoEntry("Sharc2Programmer::Open - received an unexpected error response attempting to open the Sharc2.");
                                    throw;
                                }
                            }
                        }

                        // True means new firmware was written. The device is then reset, the old
                        // login is dropped, and AttemptReLogin obtains a fresh one before the new
                        // version is logged.
                        if (ProgrammerInterface.DownloadEmbeddedSoftware(LoginHandle, sharc2AvailableFirmwareSlot))
                        {
                            LogInfoEntry("Sharc2Programmer::Open - Downloaded new firmware to the wireless programmer");
                            // Reset the programmer after the firmware download.
                            ProgrammerInterface.Reset(LoginHandle, false);
                            Thread.Sleep(2000);

                            // The reset invalidates the previous session, so the handle is marked
                            // as none until AttemptReLogin stores a new one.
                            LoginHandle = uint.MaxValue;

                            LogDebugEntry("Sharc2Programmer::Open - Reset the wireless programmer");
                            AttemptReLogin();

                            LogInfoEntry("Sharc2Programmer::Open - Programmer firmware version -> " + ProgrammerInterface.GetEmbeddedSoftwareVersion(((Sharc2ProgrammerHandle)Handle).DevicePath));
                        }
                        else
                        {
                            LogInfoEntry("Sharc2Programmer::Open - Wireless programmer firmware is up to date - no firmware download performed.");
                        }
                        exitRetryLoop = true;
                        // Returns the device to the mode it reported before Alteration mode was
                        // entered, after any firmware download.
                        ProgrammerInterface.SetProgrammerMode(LoginHandle, originalProgrammerMode);

                        // Blocks until the device reports Ready, for up to 30 seconds, before the
                        // radio is configured.
                        WaitForProgrammerToBeReady();

                        // A new, empty channel map per open, so no bindings carry over from an
                        // earlier session.
                        LogicalChannelMap = new Sharc2ChannelMap();

                        bool bEnableLogging = false;

                        // LogSharc2Commands set to true forces SDK logging even when the
                        // configured SDKDebug level is 0 or missing.
                        if (bool.TryParse(SDKAppSettings.GetAppSettingFromAnywhere("LogSharc2Commands"), out bEnableLogging) && bEnableLogging)
                        {
                            EnableLogging(force: true);
                        }
                        else
                        {
                            EnableLogging();
                        }

                        // Get the programmer settings
                        LogDebugEntry("Sharc2Programmer::Open - Configure programmer settings");
                        // Settings must be loaded before ConfigureWirelessProgrammer, which pushes
                        // the dictionaries and flags these reads fill.
                        GetProgrammerSettings();

                        // Configure the wireless programmer
                        LogDebugEntry("Sharc2Programmer::Open - Configure wireless programmer");
                        ConfigureWirelessProgrammer();

                        // Set last, so any exception above leaves the programmer closed and the
                        // guarded methods keep rejecting calls.
                        ProgrammerOpen = true;
                    }
                    else
                    {
                        throw new ProgrammerInitializationException("Programmer handle invalid.");
                    }
                }
            }
            catch (ProgrammerException)
            {
                // Make sure everything gets released if login succeded but a failure occurrently elsewhere.
                if (uint.MaxValue != LoginHandle)
                {
                    // A login that succeeded before the failure is logged out. Logout errors are
                    // swallowed so that the original exception is the one the caller sees.
                    try
                    {
                        ProgrammerInterface.Logout(LoginHandle);
                    }
                    catch (Exception)
                    {
                        // swallow
                    }
                }
                // Engineering ProgrammerExceptions leave unchanged after cleanup.
                throw;
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                // Make sure everything gets released if login succeded but a failure occurrently elsewhere.
                if (uint.MaxValue != LoginHandle)
                {
                    try
                    {
                        ProgrammerInterface.Logout(LoginHandle);
                    }
                    catch (Exception)
                    {
                        // swallow
                    }
                }
                LogErrorEntry("Open Error: ", ex);
                // SDK exceptions are wrapped as ProgrammerNotRespondingException after the same
                // cleanup.
                throw new ProgrammerNotRespondingException("Sharc2Programmer::Open - FAILURE", ex);
            }

            LogDebugEntry("Sharc2Programmer::Open - EXIT");
        }

        /// <summary>
        /// Closes out the USB wireless programmer
        /// </summary>
        public override void Close()
        {
            // Ends the session when one is open and always clears the base class's active channel.
            // Any exception raised while doing so is rethrown wrapped in a ProgrammerException.
            LogDebugEntry("Sharc2Programmer::Close - ENTER");

            try
            {
                // When not open, only the active channel is reset below.
                if (ProgrammerOpen)
                {
                    try
                    {
                        LogDebugEntry("Sharc2Programmer::Close - Logging out from the wireless programmer");
                        // A failed logout is swallowed so the local state below is still cleared.
                        ProgrammerInterface.Logout(LoginHandle);
                    }
                    catch (Sharc2WirelessProgrammerSDKException)
                    {
                        Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "Sharc2Programmer::Close - Logout Error: ");
                    }

                    LogDebugEntry("Sharc2Programmer::Close - Clearing internal member variables");
                    // Clears the open flag, error code, channel map and login handle, so the
                    // object can be opened again from scratch.
                    ProgrammerOpen = false;
                    m_ErrorCode = 0;
                    LogicalChannelMap.ClearMap();
                    LogicalChannelMap = null;
                    LoginHandle = uint.MaxValue;
                }

                // calling the base class.
                base.SetActiveChannel(uint.MaxValue);
            }
            catch (Exception ex)
            {
                // Any failure, not just SDK errors, becomes a ProgrammerException for the caller.
                LogErrorEntry("Logout Error: ", ex);
                throw new ProgrammerException("Sharc2Programmer::Close - FAILURE", ex);
            }

            LogDebugEntry("Sharc2Programmer::Close - EXIT");
        }

        /// <summary>
        /// Configures the USB wireless programmer
        /// </summary>
        /// <param name="handle">device handle of the programmer</param>
        public override void Configure(ProgrammerHandle handle)
        {
            // Accepts only this programmer's handle type. Any other handle type is rejected with
            // ArgumentOutOfRangeException before the stored handle is changed, and a null handle
            // also takes the rejecting branch.
            LogDebugEntry("Sharc2Programmer::Configure - ENTER");

            if (handle is Sharc2ProgrammerHandle)
            {
                // Stored for Open and for the device-path based queries. It may be replaced before
                // each Open.
                m_ProgrammerHandle = (Sharc2ProgrammerHandle)handle;
            }
            else
            {
                string strError = string.Format(CultureInfo.InvariantCulture, "Expected type Sharc2ProgrammerHandle. Received {0}", handle.ToString());
                ArgumentOutOfRangeException anException = new ArgumentOutOfRangeException(strError);
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::Configure - EXIT");
        }

        /// <summary>
        /// Initializes the protocol used to communicate with a hearing instrument through the programmer
        /// </summary>
        /// <param name="ProtocolID">identifier of the protocol being used</param>
        public override void InitializeProtocol(ProtocolIdentifier ProtocolID)
        {
            // Replaces any existing protocol driver. Only SSI is supported, and the driver must
            // initialise successfully or none is left in place.
            LogDebugEntry("Sharc2Programmer::InitializeProtocol - ENTER");

            // The old driver and protocol ID are cleared first, so a failed or unsupported request
            // leaves no driver. The data methods then reject calls.
            if (null != ProtocolDriver)
            {
                ProtocolDriver = null;
                m_ProtocolId = ProtocolIdentifier.Protocol_None;
            }

            // Any protocol other than SSI throws a ProgrammerException with the driver left
            // cleared.
            if (ProtocolID == ProtocolIdentifier.Protocol_SSI)
            {
                // The SSI driver is constructed around this programmer instance.
                ProtocolDriver = new Sharc2ProgrammerSSI((ProgrammerBase)this);
                if (null == ProtocolDriver)
                {
                    ProgrammerException anError = new ProgrammerException("Sharc2Programmer SSI Protocol Creation Failed");
                    throw anError;
                }

                // A driver that fails to initialise is discarded before the exception is thrown.
                if (!ProtocolDriver.Initialize())
                {
                    ProtocolDriver = null;
                    ProgrammerException anError = new ProgrammerException("Sharc2Programmer SSI Protocol Initialization Failed");
                    throw anError;
                }

                // The protocol ID is recorded only after successful initialisation.
                m_ProtocolId = ProtocolIdentifier.Protocol_SSI;
            }
            else
            {
                ProgrammerException anError = new ProgrammerException("Unsupported Protocol ID: " + ProtocolID.ToString(), null);
                throw anError;
            }

            LogDebugEntry("Sharc2Programmer::InitializeProtocol - EXIT");
        }

        /// <summary>
        /// Returns the channels configured for access to hearing instruments
        /// </summary>
        /// <returns>array of active channels</returns>
        public override ulong[] GetActiveChannels()
        {
            // Returns the channels that currently have an instrument bound in the map created by
            // Open.
            ulong[] retVal = null;

            LogDebugEntry("Sharc2Programmer::GetActiveChannels - ENTER");

            try
            {
                // Each channel is logged at debug level. SDK failures are wrapped in a
                // ProgrammerException.
                retVal = LogicalChannelMap.GetActiveChannels();
                for (int i = 0; i < retVal.Length; i++)
                {
                    LogDebugEntry("Sharc2Programmer::GetActiveChannels - Active channel -> " + retVal[i].ToString(CultureInfo.InvariantCulture));
                }
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                LogErrorEntry("Sharc2Programmer::GetActiveChannels Error: ", ex);
                throw new ProgrammerException("Sharc2Programmer::GetActiveChannels - FAILURE", ex);
            }

            LogDebugEntry("Sharc2Programmer::GetActiveChannels - EXIT");

            return retVal;
        }

        /// <summary>
        /// This method is used by the library to get the device handle used to access the programmer
        /// </summary>
        public override ProgrammerHandle Handle
        {
            get { return m_ProgrammerHandle; }
        }

        /// <summary>
        /// This method "selects" a programmer channel to be used for subsequent communications
        /// </summary>
        /// <param name="channel">the channel to be selected</param>
        public override void SetActiveChannel(ulong channel)
        {
            // Accepts channels 0 to 19. Setting the current channel again is a no-op, so no log
            // line is written.
            if (channel < ProgrammerChannelCount)
            {
                if (channel != ActiveChannel)
                {
                    base.SetActiveChannel(channel);
                    LogDebugEntry("Sharc2Programmer::SetActiveChannel - Channel set to -> " + channel.ToString(CultureInfo.InvariantCulture));
                }
                // else no-op
            }
            else
            {
                // Out-of-range channels throw before the base class is touched.
                throw new ArgumentOutOfRangeException("ActiveChannel = " + channel.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Determines if a hearing instrument is connected on a selected programmer channel
        /// </summary>
        /// <param name="channel">the channel to check</param>
        /// <returns></returns>
        public override bool IsInstrumentConnected(ulong channel)
        {
            // For the SSI driver it selects the channel and checks the live wireless session of
            // the bound instrument. Other drivers are asked to Identify the channel. Either way,
            // failures yield false, except an out-of-range channel, which throws from
            // SetActiveChannel.
            bool RetVal = false;

            LogDebugEntry("Sharc2Programmer::IsInstrumentConnected - ENTER");

            // Both a protocol driver and an open session are required. Otherwise a
            // ProgrammerException is thrown.
            if (null != ProtocolDriver && ProgrammerOpen)
            {
                IProtocolDriver activeProtocolDriver = GetActiveProtocolDriver();

                if (activeProtocolDriver is Sharc2ProgrammerSSI)
                {
                    // Changes the active channel as a side effect, so later reads and writes go to
                    // this channel. This call sits outside the try, so an invalid channel throws.
                    SetActiveChannel(channel);

                    try
                    {
                        // ChannelAvailable true means nothing is bound, so the result stays false.
                        if (!LogicalChannelMap.ChannelAvailable((ProgrammerChannel)ActiveChannel))
                        {
                            // Queries the device for live connection data. This also refreshes the
                            // levels cached on the instrument handle.
                            RetVal = GetWirelessProgrammerSessionStatus(channel);
                            if (RetVal)
                            {
                                LogInfoEntry("Sharc2Programmer::IsInstrumentConnected - The USB wireless programmer session status has communicated with an aid for programmer channel - " + channel.ToString(CultureInfo.InvariantCulture));
                                Sharc2WirelessInstrumentHandle wirelessHearingInstrument = LogicalChannelMap.GetChannel((ProgrammerChannel)channel);
                                LogInfoEntry("Sharc2Programmer::IsInstrumentConnected - The wireless channel for this aid - " + wirelessHearingInstrument.WirelessChannel.ChannelNumber.ToString(CultureInfo.InvariantCulture));
                            }
                        }
                        else
                        {
                            LogInfoEntry("Sharc2Programmer::IsInstrumentConnected - No aid associated with programmer channel - " + channel.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                    catch (Exception ex)
                    {
                        RetVal = false;
                        LogDebugEntry("Sharc2Programmer::IsInstrumentConnected - Error: ", ex);
                    }
                }
                else
                {
                    try
                    {
                        int nRef = 0;

                        // A nonzero Identify result counts as connected. EngineeringException is
                        // treated as not connected.
                        nRef = activeProtocolDriver.Identify(channel);
                        if (0 != nRef)
                        {
                            RetVal = true;
                        }
                    }
                    catch (EngineeringException)
                    {
                        RetVal = false;
                    }
                }
            }
            else
            {
                ProgrammerException anError = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
                throw anError;
            }

            LogDebugEntry("Sharc2Programmer::IsInstrumentConnected - EXIT");

            return RetVal;
        }

        /// <summary>
        /// Determines if the programmer is connected to the PC.
        /// </summary>
        /// <returns>True if the programmer is connected to the PC. False otherwise</returns>
        public override bool IsProgrammerConnected()
        {
            // Pings with the current login. It returns true or throws: a false ping, an SDK
            // failure and a closed programmer all raise ProgrammerNotRespondingException.
            bool RetVal = false;

            if (null != ProtocolDriver && ProgrammerOpen)
            {
                try
                {
                    RetVal = ProgrammerInterface.Ping(LoginHandle);
                    // A negative ping is turned into an exception so that callers do not need to
                    // check the result.
                    if (!RetVal)
                    {
                        ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer not responding.", null);
                        throw anError;
                    }
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Ping Error: ", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer not responding.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer Not Open/Initialized.", null);
                throw anError;
            }

            return RetVal;
        }

        /// <summary>
        /// Returns the serial number of the programmer
        /// </summary>
        /// <returns>A string containing serial number</returns>
        public override string GetSerialNumber()
        {
            // Extracts the serial number from the device path. The path is split on '#' and the
            // text after "SN:" in a matching segment is taken. For example, "abc#SN:12345#xyz"
            // yields "12345". The result is null when no segment matches, and the last matching
            // segment wins.
            string sSerialNumber = null;

            LogDebugEntry("Sharc2Programmer::GetSerialNumber - ENTER");

            try
            {
                if (Handle != null)
                {
                    string InstanceId = ((Sharc2ProgrammerHandle)Handle).DevicePath;

                    char[] isplit = { '#' };
                    char[] ssplit = { ':' };
                    string[] DeviceInfo = InstanceId.Split(isplit);
                    for (int j = 0; j < DeviceInfo.Length; j++)
                    {
                        if (DeviceInfo[j].StartsWith("SN:"))
                        {
                            // Only the part between the first and second colon is kept, so
                            // "SN:12:34" yields "12".
                            string[] SN = DeviceInfo[j].Split(ssplit);
                            sSerialNumber = SN[1];
                        }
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

            LogDebugEntry("Sharc2Programmer::SetSerialNumer - EXIT");

            return sSerialNumber;
        }

        /// <summary>
        /// Returns the firmware version of the programmer
        /// </summary>
        /// <returns>A string containing the firmware version</returns>
        public override string GetFirmwareVersion()
        {
            // Needs only a configured handle, not an open session, because the query addresses the
            // device path directly.
            string sReturn = string.Empty;

            LogDebugEntry("Sharc2Programmer::GetFirmwareVersion - ENTER");

            try
            {
                if (Handle != null)
                {
                    // SDK failures are wrapped as ProgrammerNotRespondingException.
                    sReturn = ProgrammerInterface.GetEmbeddedSoftwareVersion(((Sharc2ProgrammerHandle)Handle).DevicePath);
                }
                else
                {
                    throw new ProgrammerInitializationException("Programmer handle invalid.");
                }
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                LogErrorEntry("GetFirmwareVersion Error: ", ex);
                throw new ProgrammerNotRespondingException("Sharc2Programmer::GetFirmwareVersion - FAILURE", ex);
            }

            LogDebugEntry("Sharc2Programmer::GetFirmwareVersion - EXIT");

            return sReturn;
        }

        /// <summary>
        /// Returns the hardware version of the programmer
        /// </summary>
        /// <returns>A string containing the hardware version</returns>
        public override string GetHardwareVersion()
        {
            // Like the firmware query, this works from the handle's device path alone, without a
            // login.
            string sReturn = string.Empty;

            LogDebugEntry("Sharc2Programmer::GetHardwareVersion - ENTER");

            try
            {
                if (Handle != null)
                {
                    sReturn = ProgrammerInterface.GetHardwareVersion(((Sharc2ProgrammerHandle)Handle).DevicePath);
                }
                else
                {
                    throw new ProgrammerInitializationException("Programmer handle invalid.");
                }
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                LogErrorEntry("GetHardwareVersion Error: ", ex);
                throw new ProgrammerNotRespondingException("Sharc2Programmer::GetHardwareVersion - FAILURE", ex);
            }

            LogDebugEntry("Sharc2Programmer::GetHardwareVersion - EXIT");

            return sReturn;
        }

        /// <summary>
        /// Returns the version info of the programmer
        /// </summary>
        /// <returns>A Dictionary containing the version info for Application, BootLoader and Hardware</returns>
        public override Dictionary<string, Version> GetProgrammerVersionInfo()
        {
            // Builds a dictionary with keys Application, BootLoader and Hardware. Each string the
            // SDK returns is parsed with the Version constructor, which throws if the string is
            // not a valid dotted version. Only SDK failures are wrapped as
            // ProgrammerNotRespondingException.
            Dictionary<string, Version> sReturn = new Dictionary<string, Version>();

            LogDebugEntry("Sharc2Programmer::GetProgrammerVersionInfo - ENTER");

            try
            {
                if (Handle != null)
                {
                    Version appVersion = new Version(ProgrammerInterface.GetEmbeddedSoftwareVersion(((Sharc2ProgrammerHandle)Handle).DevicePath));
                    Version bootVersion = new Version(ProgrammerInterface.GetEmbeddedSoftwareVersion(((Sharc2ProgrammerHandle)Handle).DevicePath));
                    Version hwVersion = new Version(ProgrammerInterface.GetHardwareVersion(((Sharc2ProgrammerHandle)Handle).DevicePath));

                    sReturn.Add("Application", appVersion);
                    sReturn.Add("BootLoader", bootVersion);
                    sReturn.Add("Hardware", hwVersion);
                }
                else
                {
                    throw new ProgrammerInitializationException("Programmer handle invalid.");
                }
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                LogErrorEntry("GetProgrammerVersionInfo Error: ", ex);
                throw new ProgrammerNotRespondingException("Sharc2Programmer::GetProgrammerVersionInfo - FAILURE", ex);
            }

            LogDebugEntry("Sharc2Programmer::GetProgrammerVersionInfo - EXIT");

            return sReturn;
        }

        /// <summary>
        /// This method returns an interface to wireless specific programmer commands to allow for
        /// device discovery and to create and verify communications to a hearing instrument.
        /// </summary>
        public override IWirelessProgrammer GetWirelessCommands()
        {
            // The wireless and debug commands are implemented by this same object, so callers
            // share its session and channel map.
            return (IWirelessProgrammer)this;
        }

        /// <summary>
        /// This method returns an interface to wireless specific debug commands
        /// </summary>
        /// <returns></returns>
        public override IWirelessProgrammerDebug GetWirelessDebugCommands()
        {
            return (IWirelessProgrammerDebug)this;
        }
        #endregion

        #region IWirelessProgrammer Methods
        #region Properties

        /// <summary>
        /// Returns the login handle
        /// </summary>
        public uint LoginHandle
        {
            // Read-only to callers. Only Open, the re-login paths and Close change it.
            get { return m_LoginHandle; }
            private set { m_LoginHandle = value; }
        }

        #endregion

        #region Public Interface Methods
        /// <summary>
        /// This method performs discovery and returns the list of aids that are discovered by the programmer
        /// </summary>
        /// <param name="Flush">Whether or not to flush the node cache.</param>
        /// <returns>A list of all the aids that are discovered by the programmer.</returns>
        public Dictionary<string, AidDiscoveryData> DiscoverAids(bool Flush)
        {
            // Runs a node discovery and converts the results into a dictionary keyed by uppercase
            // hex address with no leading zeros. SDK failures become
            // ProgrammerNotRespondingException, and a closed programmer throws a
            // ProgrammerException.
            Dictionary<string, AidDiscoveryData> RetVal = null;

            LogDebugEntry("Sharc2Programmer::DiscoverAids - ENTER");

            if (ProgrammerOpen)
            {
                NodeDiscoveryResults aidList = null;
                NODE_DISCOVERY_FLUSH flushFlag;

                LogDebugEntry("Sharc2Programmer::DiscoverAids - Discover all the Starcom aids.");
                // Discover all the aids in range
                try
                {
                    // Flush selects whether the device drops its cached node list before
                    // discovering.
                    flushFlag = Flush ? NODE_DISCOVERY_FLUSH.Yes : NODE_DISCOVERY_FLUSH.No;
                    aidList = StarcomInterface.NodeDiscovery(LoginHandle, flushFlag);
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::DiscoverAids - Node discovery failure.", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Node discovery failure.", ex);
                    throw anError;
                }

                LogDebugEntry("Sharc2Programmer::DiscoverAids - Build the list of discovered aids.");
                // Converting to string keys gives callers the same address form that
                // SetProgrammerChannel and GetAssignedChannel parse back.
                RetVal = BuildAidsDiscoveredList(aidList);
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::DiscoverAids - EXIT");

            return RetVal;
        }

        /// <summary>
        /// Associates a programmer channel to one of the aids that have been discovered during programmer discovery.
        /// </summary>
        /// <param name="progChannel">The programmer channel to associate with the hearing instrument</param>
        /// <param name="Address">The hexadecimal address of the hearing instrument</param>
        /// <param name="needsSecurity">Whether the connection needs security</param>
        /// <param name="isPublicAddress">Whether the address is a public address</param>
        public void SetProgrammerChannel(ProgrammerChannel progChannel, string Address, bool needsSecurity = true, bool isPublicAddress = true)
        {
            // Binds an instrument address to the left or right programmer channel, starts the
            // connection and maps the node to that side. Address must be plain hex without a "0x"
            // prefix: "3E12AB" parses, "0x3E12AB" throws FormatException. It is parsed before any
            // other check.
            uint tempAddress = uint.Parse(Address, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

            LogDebugEntry("Sharc2Programmer::SetProgrammerChannel - ENTER");
            LogInfoEntry("Sharc2Programmer::SetProgrammerChannel - Attempting to start a session on Programmer Channel -> "
                        + progChannel.ToString()
                        + " for Address -> "
                        + tempAddress.ToString(CultureInfo.InvariantCulture)
                        + " (0x" + Address + ")");

            // A channel can hold only one session. Rebinding without StopOneConnection or
            // StopSession throws before anything is sent to the device.
            if (false == LogicalChannelMap.ChannelAvailable(progChannel))
            {
                LogInfoEntry("Sharc2Programmer::SetProgrammerChannel - Attmepting to start a session on a programmer channel that already has a session");
                LogInfoEntry("Sharc2Programmer::SetProgrammerChannel - Session already active on programmer channel -> " + progChannel.ToString() + " for Address -> " + LogicalChannelMap.GetChannel(progChannel).Address);
                ProgrammerException anError = new ProgrammerException("Programmer Channel Map Error - Attempting to start a session on a programmer channel that aleady has a session");
                throw anError;
            }

            // Attempt to start the session.
            try
            {
                Sharc2WirelessInstrumentHandle wirelessInstr = new Sharc2WirelessInstrumentHandle(tempAddress);
                // Converting the channel first means anything other than Left or Right throws a
                // ProgrammerException before the connection is started.
                SIDE aSide = ConvertProgrammerChannel(progChannel);

                // Order on the device: the connection is started, then the map entry is added,
                // then the node is mapped to its side. If the side mapping fails, the map entry
                // stays in place.
                ProgrammerInterface.StartConnection(LoginHandle, tempAddress);
                // Map the side and add the instrument to the map.
                LogicalChannelMap.AssignChannel(progChannel, wirelessInstr);
                StarcomInterface.MapNodeToASide(LoginHandle, wirelessInstr.Address, aSide);
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                // Only SDK failures are wrapped as ProgrammerNotRespondingException. Channel map
                // and conversion errors propagate as they are.
                LogErrorEntry("Sharc2Programmer::SetProgrammerChannel - Start connection failure.", ex);
                ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer SetProgrammerChannel Error", ex);
                throw anError;
            }

            LogDebugEntry("Sharc2Programmer::SetProgrammerChannel - EXIT");
        }

        /// <summary>
        /// Returns the assigned programmer channel
        /// </summary>
        /// <returns>The programmer channel</returns>
        public ProgrammerChannel GetAssignedChannel(string Address)
        {
            // Reverse lookup from a hex address string, in the same format DiscoverAids returns,
            // to the channel it was bound to.
            ProgrammerChannel oRetVal = (ProgrammerChannel)uint.MaxValue;

            oRetVal = LogicalChannelMap.GetChannel(uint.Parse(Address, NumberStyles.HexNumber, CultureInfo.InvariantCulture));

            return oRetVal;
        }

        /// <summary>
        /// Set the communications frequency for the Sharc wireless programmer to match the frequency selected
        /// on the hearing instrument.
        /// </summary>
        /// <param name="FrequencyBandID">The frequency of operation selected for testing (either the 900MHz or 2.4GHz band).</param>
        public void SetFrequency(byte FrequencyBandID)
        {
            // Changes the radio band, which requires a reset. It enters Alteration mode, remaps a
            // super-profile band for this hardware, sets the band, resets, logs in again, waits
            // for Ready, and re-applies logging and the stored configuration, in the same order
            // Open uses.
            LogDebugEntry("Sharc2Programmer::SetFrequency - ENTER");

            if (ProgrammerOpen)
            {
                try
                {
                    // Alteration mode is entered before the band is written.
                    ProgrammerInterface.SetProgrammerMode(LoginHandle, PROGRAMMER_MODES.AlterationMode);

                    // Bands 18 and 19 may be exchanged based on the hardware version; other bands
                    // pass through unchanged.
                    FrequencyBandID = RemapFrequencyBandForSuperProfileIfNeeded(FrequencyBandID);

                    StarcomInterface.SetFrequencyBand(LoginHandle, FrequencyBandID);

                    LogDebugEntry("Sharc2Programmer::SetFrequency - Frequency band set to -> " + FrequencyBandID.ToString(CultureInfo.InvariantCulture));

                    // Trigger a SHARC2 reset to restart the frequency band setting.
                    ProgrammerInterface.Reset(LoginHandle, false);

                    // The reset just issued ends the current session, so the handle is marked as
                    // none until AttemptReLogin obtains a new one.
                    LoginHandle = uint.MaxValue;

                    LogDebugEntry("Sharc2Programmer::SetFrequency - Reset the wireless programmer");
                    // Sleeps ProgrammerResetTime, then tries up to 30 logins 100 ms apart, and
                    // throws if none succeeds.
                    AttemptReLogin();

                    LogDebugEntry("Sharc2Programmer::SetFrequency - Re-login successful");

                    // Wait for the programmer to get to REST state.
                    WaitForProgrammerToBeReady();
                    // Logging and the radio configuration are applied again after the reset, so
                    // the band change keeps the configured parameters.
                    EnableLogging();

                    // Configure the wireless programmer. 
                    LogDebugEntry("Sharc2Programmer::SetFrequency - Configure wireless programmer");
                    ConfigureWirelessProgrammer();
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::SetFrequency - Set frequency failure.", ex);
                    // The thrown exception itself is tested: unsupported profile stays
                    // unsupported, out-of-range parameters become InvalidRFProfileException, and
                    // everything else becomes ProgrammerNotRespondingException.
                    if (ex is Sharc2SDK.UnsupportedRFProfileException)
                    {
                        UnsupportedRFProfileException anError = new UnsupportedRFProfileException("Unsupported RF Profile Error.", ex);
                        throw anError;
                    }
                    else if (ex is Sharc2SDK.ParameterOutOfRangeException)
                    {
                        InvalidRFProfileException anError = new InvalidRFProfileException("Invalid RF Profile Error.", ex);
                        throw anError;
                    }
                    else
                    {
                        ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer SetFrequency Error.", ex);
                        throw anError;
                    }
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Sharc2Programmer::SetFrequency - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::SetFrequency - EXIT");
        }

        /// <summary>
        /// Set a temporary frequency of operation for the Sharc wireless programmer
        /// </summary>
        /// <param name="FrequencyBandID">The frequency of operation selected for testing (either the 900MHz or 2.4GHz band).</param>
        public void SetTemporaryFrequencyBand(byte FrequencyBandID)
        {
            // Sets the band without remapping or resetting, waits for Ready, and returns to
            // Communications mode. No re-login is needed.
            LogDebugEntry("Sharc2Programmer::SetTemporaryFrequencyBand - ENTER");

            if (ProgrammerOpen)
            {
                try
                {
                    ProgrammerInterface.SetProgrammerMode(LoginHandle, PROGRAMMER_MODES.AlterationMode);
                    StarcomInterface.SetTemporaryFrequencyBand(LoginHandle, FrequencyBandID);

                    LogDebugEntry("Sharc2Programmer::SetTemporaryFrequencyBand - Frequency band temporarily set to -> " + FrequencyBandID.ToString(CultureInfo.InvariantCulture));

                    // Wait for the programmer to get to REST state.
                    WaitForProgrammerToBeReady();

                    ProgrammerInterface.SetProgrammerMode(LoginHandle, PROGRAMMER_MODES.CommunicationsMode);
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::SetTemporaryFrequencyBand - Set frequency failure.", ex);
                    // Same exception mapping as SetFrequency.
                    if (ex is Sharc2SDK.UnsupportedRFProfileException)
                    {
                        UnsupportedRFProfileException anError = new UnsupportedRFProfileException("Unsupported RF Profile Error.", ex);
                        throw anError;
                    }
                    else if (ex is Sharc2SDK.ParameterOutOfRangeException)
                    {
                        InvalidRFProfileException anError = new InvalidRFProfileException("Invalid RF Profile Error.", ex);
                        throw anError;
                    }
                    else
                    {
                        ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer SetFrequency Error.", ex);
                        throw anError;
                    }
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Sharc2Programmer::SetTemporaryFrequencyBand - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::SetTemporaryFrequencyBand - EXIT");
        }

        /// <summary>
        /// Gets the frequency band the Sharc is temporarily set to.
        /// </summary>
        /// <returns>Indicates the temporarily assigned band of operation.</returns>
        public byte GetTemporaryFrequencyBand()
        {
            // Returns 0 when the SDK failure carries a no-RF-profile inner exception. In that case
            // the method returns before the exit log line.
            byte FrequencyBandID = 0;

            LogDebugEntry("Sharc2Programmer::GetTemporaryFrequencyBand - ENTER");

            if (ProgrammerOpen)
            {
                try
                {
                    // Reads the band set by SetTemporaryFrequencyBand. The open check above means
                    // a closed programmer throws instead of returning 0.
                    FrequencyBandID = StarcomInterface.GetTemporaryFrequencyBand(LoginHandle);
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::GetTemporaryFrequencyBand - Set frequency failure.", ex);
                    if (ex is Sharc2SDK.UnsupportedRFProfileException)
                    {
                        UnsupportedRFProfileException anError = new UnsupportedRFProfileException("Unsupported RF Profile Error.", ex);
                        throw anError;
                    }
                    else if (ex is Sharc2SDK.ParameterOutOfRangeException)
                    {
                        InvalidRFProfileException anError = new InvalidRFProfileException("Invalid RF Profile Error.", ex);
                        throw anError;
                    }
                    else if (ex.InnerException is Sharc2SDK.NORFProfileException)
                    {
                        return 0;   // some devices do not have an RF profile
                    }
                    else
                    {
                        ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer GetTemporaryFrequencyBand Error.", ex);
                        throw anError;
                    }
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Sharc2Programmer::GetTemporaryFrequencyBand - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::GetTemporaryFrequencyBand - EXIT");
            return FrequencyBandID;
        }

        /// <summary>
        /// Return the frequency of operation for the Sharc wireless programmer.
        /// </summary>
        /// <returns>Indicates the band of operation.</returns>
        public byte GetFrequency()
        {
            // Reads the persistent band. Because SetFrequency may store profile B (19), this
            // reports it as 18 so that callers see the same value for either super profile.
            LogDebugEntry("Sharc2Programmer::GetFrequency - ENTER");

            byte FrequencyBandID;

            if (ProgrammerOpen)
            {
                try
                {
                    FrequencyBandID = StarcomInterface.GetFrequencyBand(LoginHandle);
                    if (FrequencyBandID == SUPER_PROFILE_B) // if the returned FrequencyBandId (set in Open) is 19 (DualBand Profile B) - change it to show 18 (the rf portion is all that matters).
                    {
                        FrequencyBandID = SUPER_PROFILE_A;
                    }

                    LogDebugEntry("Sharc2Programmer::GetFrequency - Frequency band -> " + FrequencyBandID.ToString(CultureInfo.InvariantCulture));
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::GetFrequency - Get frequency failure.", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer GetFrequency Error.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Sharc2Programmer::GetFrequency - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::GetFrequency - EXIT");

            return FrequencyBandID;
        }

        /// <summary>
        /// Stops an individual connection.
        /// </summary>
        /// <param name="Address">The address of the connection to stop.</param>
        public void StopOneConnection(string Address)
        {
            // Removes one binding from the channel map, unmaps the node's side and stops its
            // connection. The address is parsed as hex before the open check, so a bad string
            // throws FormatException even on a closed programmer.
            LogDebugEntry("Sharc2Programmer::StopOneConnection - ENTER");

            uint tempAddress = uint.Parse(Address, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

            if (ProgrammerOpen)
            {
                // Get the programmer channel
                try
                {
                    // A missing map entry is tolerated, so the connection can still be stopped on
                    // the device after the binding has already been removed.
                    ProgrammerChannel progChannel = LogicalChannelMap.GetChannel(tempAddress);
                    LogicalChannelMap.UnAssignChannel(progChannel);
                }
                catch (ProgrammerException)
                {
                    // It may be that this connection has already been stopped.
                    LogInfoEntry("Sharc2Programmer::StopOneConnection - Missing entry in the logical channel map for this address.");
                }

                try
                {
                    // The node is unmapped from its side before its connection is stopped.
                    StarcomInterface.MapNodeToASide(LoginHandle, tempAddress, SIDE.NONE);
                    ProgrammerInterface.StopAConnection(LoginHandle, tempAddress);

                    LogDebugEntry("Sharc2Programmer::StopOneConnection - Stopping current connections on the USB Wireless Programmer");
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    // An out-of-range parameter inside the SDK failure is taken to mean the
                    // connection was already gone and is only logged. Other failures throw.
                    if (ex.InnerException is Sharc2SDK.ParameterOutOfRangeException)
                    {
                        LogInfoEntry("Sharc2Programmer::StopOneConnection - Stopping a connection that may have already timed out on the Sharc.");
                    }
                    else
                    {
                        LogErrorEntry("Sharc2Programmer::StopOneConnection - Stop connection failure.", ex);
                        ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer StopOneConnection Error.", ex);
                        throw anError;
                    }
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Sharc2Programmer::StopOneConnection - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::StopOneConnection - EXIT");
        }

        /// <summary>
        /// Stops the currently active programming session.
        /// </summary>
        public void StopSession()
        {
            // Stops every connection, clears all side mappings by passing address 0 with
            // SIDE.NONE, and empties the channel map. If the device calls fail, the map keeps its
            // bindings.
            LogDebugEntry("Sharc2Programmer::StopSession - ENTER");

            if (ProgrammerOpen)
            {
                try
                {
                    ProgrammerInterface.StopAllConnections(LoginHandle);
                    LogDebugEntry("Sharc2Programmer::StopSession - Stopping current connections on the USB Wireless Programmer");

                    StarcomInterface.MapNodeToASide(LoginHandle, 0, SIDE.NONE);
                    LogicalChannelMap.ClearMap();
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::StopSession - Stop connection failure.", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer StopSession Error.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Sharc2Programmer::StopSession - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::StopSession - EXIT");
        }

        /// <summary>
        /// Returns the programmer channel levels (signal, noise and battery) for the aid on a selected programer
        /// channel.
        /// </summary>
        /// <param name="Channel">The programmer channel the aid is on.</param>
        /// <param name="SignalLevel">The RSSI level for the wireless link.</param>
        /// <param name="NoiseLevel">The RSSI for the wireless link.</param>
        /// <param name="BatteryLevel">The aid on the programmer channel's battery voltage.</param>
        public void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel,
                                                out double BatteryLevel, out byte BatteryPercent)
        {
            // Returns the levels cached on the bound instrument handle without querying the
            // device. The cache is refreshed by IsInstrumentConnected and by SetAndGetData;
            // GetInputData and SetOutputData do not refresh it. An unbound channel gives all
            // zeros, and a closed programmer throws.
            Sharc2WirelessInstrumentHandle wirelessInstr = null;
            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - ENTER");

            if (ProgrammerOpen)
            {
                // A bound channel reports cached values. An unbound one, checked next, reports
                // zeros and logs at info level.
                if (!LogicalChannelMap.ChannelAvailable(Channel))
                {
                    wirelessInstr = LogicalChannelMap.GetChannel(Channel);

                    SignalLevel = wirelessInstr.SignalLevel;
                    NoiseLevel = wirelessInstr.NoiseLevel;
                    BatteryLevel = wirelessInstr.BatteryLevel;
                    BatteryPercent = wirelessInstr.BatteryPercent;

                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Signal Level -> " + SignalLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Noise Level -> " + NoiseLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Battery Level -> " + BatteryLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Battery Percent -> " + BatteryPercent.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LogInfoEntry("Sharc2Programmer::GetProgrammerChannelLevels - No aid associated with programmer channel - " + Channel.ToString());
                    SignalLevel = 0;
                    NoiseLevel = 0;
                    BatteryLevel = 0.0;
                    BatteryPercent = 0;
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException((ulong)Channel, "Sharc2Programmer::GetProgrammerChannelLevels - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - EXIT");
        }

        /// <summary>
        /// Returns the programmer channel levels (signal, noise and battery) for the aid on a selected programer
        /// channel.
        /// </summary>
        /// <param name="Channel">The programmer channel the aid is on.</param>
        /// <param name="SignalLevel">The RSSI level for the wireless link.</param>
        /// <param name="NoiseLevel">The RSSI for the wireless link.</param>
        /// <param name="BatteryLevel">The aid on the programmer channel's battery voltage.</param>
        public void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel,
                                                out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel)
        {
            // Adds the current wireless channel ID to the cached levels. Values come from the same
            // cache with the same zero result for an unbound channel.
            Sharc2WirelessInstrumentHandle wirelessInstr = null;
            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - ENTER");

            if (ProgrammerOpen)
            {
                if (!LogicalChannelMap.ChannelAvailable(Channel))
                {
                    wirelessInstr = LogicalChannelMap.GetChannel(Channel);

                    SignalLevel = wirelessInstr.SignalLevel;
                    NoiseLevel = wirelessInstr.NoiseLevel;
                    BatteryLevel = wirelessInstr.BatteryLevel;
                    BatteryPercent = wirelessInstr.BatteryPercent;
                    // The wireless channel is flattened to its raw ID value.
                    WirelessChannel = wirelessInstr.WirelessChannel.ChannelIDValue;

                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Signal Level -> " + SignalLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Noise Level -> " + NoiseLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Battery Level -> " + BatteryLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Battery Percent -> " + BatteryPercent.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Wireless Channel -> " + WirelessChannel.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LogInfoEntry("Sharc2Programmer::GetProgrammerChannelLevels - No aid associated with programmer channel - " + Channel.ToString());
                    SignalLevel = 0;
                    NoiseLevel = 0;
                    BatteryLevel = 0.0;
                    BatteryPercent = 0;
                    WirelessChannel = 0;
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException((ulong)Channel, "Sharc2Programmer::GetProgrammerChannelLevels - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - EXIT");
        }

        /// <summary>
        /// Returns the programmer channel levels (signal, noise and battery) for the aid on a selected programer
        /// channel.
        /// </summary>
        /// <param name="Channel">The programmer channel the aid is on.</param>
        /// <param name="SignalLevel">The RSSI level for the wireless link.</param>
        /// <param name="NoiseLevel">The RSSI for the wireless link.</param>
        /// <param name="BatteryLevel">The aid on the programmer channel's battery voltage.</param>
        public void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel,
                                                out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel, out byte Antenna)
        {
            // Adds the antenna reported with the last connection status to the cached values.
            Sharc2WirelessInstrumentHandle wirelessInstr = null;
            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - ENTER");

            if (ProgrammerOpen)
            {
                if (!LogicalChannelMap.ChannelAvailable(Channel))
                {
                    wirelessInstr = LogicalChannelMap.GetChannel(Channel);

                    SignalLevel = wirelessInstr.SignalLevel;
                    NoiseLevel = wirelessInstr.NoiseLevel;
                    BatteryLevel = wirelessInstr.BatteryLevel;
                    BatteryPercent = wirelessInstr.BatteryPercent;
                    WirelessChannel = wirelessInstr.WirelessChannel.ChannelIDValue;
                    Antenna = wirelessInstr.Antenna;

                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Signal Level -> " + SignalLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Noise Level -> " + NoiseLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Battery Level -> " + BatteryLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Battery Percent -> " + BatteryPercent.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Wireless Channel -> " + WirelessChannel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Antenna -> " + Antenna.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LogInfoEntry("Sharc2Programmer::GetProgrammerChannelLevels - No aid associated with programmer channel - " + Channel.ToString());
                    SignalLevel = 0;
                    NoiseLevel = 0;
                    BatteryLevel = 0.0;
                    BatteryPercent = 0;
                    WirelessChannel = 0;
                    Antenna = 0;
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException((ulong)Channel, "Sharc2Programmer::GetProgrammerChannelLevels - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - EXIT");
        }

        /// <summary>
        /// Returns the programmer channel levels (signal, noise and battery) for the aid on a selected programer
        /// channel.
        /// </summary>
        /// <param name="Channel">The programmer channel the aid is on.</param>
        /// <param name="SignalLevel">The RSSI level for the wireless link.</param>
        /// <param name="NoiseLevel">The RSSI for the wireless link.</param>
        /// <param name="BatteryLevel">The aid on the programmer channel's battery voltage.</param>
        public void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel,
                    out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel, out ushort AlternateChannelID,
                    out ushort BestDiscChannelID, out ushort LastTimeHeardFrom, out byte Antenna)
        {
            // Returns every cached field, including the alternate channel, best discovery channel
            // and time since last heard. All of them are refreshed together by
            // GetWirelessProgrammerSessionData.
            Sharc2WirelessInstrumentHandle wirelessInstr = null;
            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - ENTER");

            if (ProgrammerOpen)
            {
                if (!LogicalChannelMap.ChannelAvailable(Channel))
                {
                    wirelessInstr = LogicalChannelMap.GetChannel(Channel);

                    SignalLevel = wirelessInstr.SignalLevel;
                    NoiseLevel = wirelessInstr.NoiseLevel;
                    BatteryLevel = wirelessInstr.BatteryLevel;
                    BatteryPercent = wirelessInstr.BatteryPercent;

                    WirelessChannel = wirelessInstr.WirelessChannel.ChannelIDValue;
                    AlternateChannelID = wirelessInstr.AlternateWirelessChannel.ChannelIDValue;
                    BestDiscChannelID = wirelessInstr.BestDiscoveryWirelessChannel.ChannelIDValue;
                    // Time since the instrument was last heard, as reported with the last status
                    // query. It is not the threshold used to judge connections.
                    LastTimeHeardFrom = wirelessInstr.LastTimeHeardFrom;

                    Antenna = wirelessInstr.Antenna;

                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Signal Level -> " + SignalLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Noise Level -> " + NoiseLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Battery Level -> " + BatteryLevel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Battery Percent -> " + BatteryPercent.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Current Wireless Channel -> " + WirelessChannel.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Alternate Wireless Channel -> " + AlternateChannelID.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Best Discovery Wireless Channel -> " + BestDiscChannelID.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Last Time Heard From -> " + LastTimeHeardFrom.ToString(CultureInfo.InvariantCulture));
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - Antenna -> " + Antenna.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LogInfoEntry("Sharc2Programmer::GetProgrammerChannelLevels - No aid associated with programmer channel - " + Channel.ToString());
                    SignalLevel = 0;
                    NoiseLevel = 0;
                    BatteryLevel = 0.0;
                    BatteryPercent = 0;
                    WirelessChannel = 0;
                    AlternateChannelID = 0;
                    BestDiscChannelID = 0;
                    LastTimeHeardFrom = 0;
                    Antenna = 0;
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException((ulong)Channel, "Sharc2Programmer::GetProgrammerChannelLevels - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelLevels - EXIT");
        }

        /// <summary>
        /// Returns an XML document that contains the statistics for the programmer.
        /// </summary>
        /// <returns>XML document with the programmer stats.</returns>
        public XmlDocument GetProgrammerWirelessStats()
        {
            // Collects transmit, receive and CPU statistics plus per-node connection statistics
            // for every node currently mapped to a side, and returns them as one XML document. SDK
            // failures become ProgrammerNotRespondingException.
            XmlDocument retVal = null;

            LogDebugEntry("Sharc2Programmer::GetProgrammerWirelessStats - ENTER");

            if (ProgrammerOpen)
            {
                try
                {
                    Dictionary<uint, HAConnectionStats> aidStats = new Dictionary<uint, HAConnectionStats>();

                    TransmitStats progTransStats = StarcomInterface.GetTransmitStatistics(LoginHandle);
                    ReceiveStats progRcvStats = StarcomInterface.GetReceiveStatistics(LoginHandle);
                    // CPU usage is read by device path through the stored handle rather than by
                    // login.
                    CPUUsage cpuUsage = ProgrammerInterface.GetCPUUsage(m_ProgrammerHandle.DevicePath);

                    LogDebugEntry("Sharc2Programmer::GetProgrammerWirelessStats - Got trans/rcv and cpu stats from the programmer");

                    // Get the side mapping so that we can get the aid stats.
                    var sideMapping = StarcomInterface.GetNodeSideMappings(LoginHandle);

                    // See if there are any aids connected.
                    foreach (var nodeData in sideMapping.Keys)
                    {
                        var antennaStats = StarcomInterface.GetHAConnectionStatistics(LoginHandle, nodeData);
                        // The keys come from a dictionary, so each node is added once.
                        aidStats.Add(nodeData, antennaStats);
                    }

                    retVal = BuildProgrammerStatsXMLDocument(progTransStats, progRcvStats, cpuUsage, aidStats);

                    LogDebugEntry("Sharc2Programmer::GetProgrammerWirelessStats - Built the programmer stats xml document");
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::GetProgrammerWirelessStats - Get stats failure.", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer GetProgrammerWirelessStats Error.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Sharc2Programmer::GetProgrammerWirelessStats - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::GetProgrammerWirelessStats - EXIT");

            return retVal;
        }

        /// <summary>
        /// Returns an XML document that contains the channel quality index data.
        /// </summary>
        /// <returns>XML document with the channel quality index data stats.</returns>
        public XmlDocument GetProgrammerChannelData()
        {
            // Returns link-quality data for all channels as XML. A null result from the SDK
            // becomes a ProgrammerException, which is not an SDK exception and so passes the catch
            // below unwrapped.
            XmlDocument retVal = null;
            Dictionary<ChannelID, LQAData> ChannelData = null;

            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelData - ENTER");

            if (ProgrammerOpen)
            {
                try
                {
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelData - Attempting to get the channel data from the programmer");
                    ChannelData = ProgrammerInterface.GetLQAData(LoginHandle);
                    if (ChannelData != null)
                    {
                        LogDebugEntry("Sharc2Programmer::GetProgrammerChannelData - Got channel data from the wireless programmer");

                        retVal = BuildChannelDataXMLDocument(ChannelData);

                        LogDebugEntry("Sharc2Programmer::GetProgrammerChannelData - Built the channel data xml document");
                    }
                    else
                    {
                        ProgrammerException anException = new ProgrammerException("Sharc2Programmer::GetProgrammerChannelData - Unable to retrieve the channel data from the wireless programmer");
                        throw anException;
                    }
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::GetProgrammerChannelData - Get channel data failure.", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer GetProgrammerChannelData Error.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Sharc2Programmer::GetProgrammerChannelData - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelData - EXIT");

            return retVal;
        }

        /// <summary>
        /// Returns an XML document that contains the channel quality index data.
        /// </summary>
        /// <returns>XML document with the channel quality index data stats.</returns>
        public XmlDocument GetProgrammerChannelDataByChannel(UInt16 channel)
        {
            // Wraps the single channel's link-quality data in a one-entry dictionary, so it goes
            // through the same XML builder as the all-channel query.
            XmlDocument retVal = null;
            Dictionary<ChannelID, LQAData> ChannelData = new Dictionary<ChannelID, LQAData>();

            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelDataByChannel - ENTER");

            if (ProgrammerOpen)
            {
                ChannelID channelID = new ChannelID(channel);
                try
                {
                    LogDebugEntry("Sharc2Programmer::GetProgrammerChannelDataByChannel - Attempting to get the channel data from the programmer");
                    ChannelData[channelID] = ProgrammerInterface.GetLQAData(LoginHandle, channelID);
                    if (ChannelData != null)
                    {
                        LogDebugEntry("Sharc2Programmer::GetProgrammerChannelDataByChannel - Got channel data from the wireless programmer");

                        retVal = BuildChannelDataXMLDocument(ChannelData);

                        LogDebugEntry("Sharc2Programmer::GetProgrammerChannelDataByChannel - Built the channel data xml document");
                    }
                    else
                    {
                        ProgrammerException anException = new ProgrammerException("Sharc2Programmer::GetProgrammerChannelDataByChannel - Unable to retrieve the channel data from the wireless programmer");
                        throw anException;
                    }
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::GetProgrammerChannelDataByChannel - Get channel data failure.", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer GetProgrammerChannelDataByChannel Error.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Sharc2Programmer::GetProgrammerChannelDataByChannel - Programmer has not been opened");
                throw anException;
            }

            LogDebugEntry("Sharc2Programmer::GetProgrammerChannelDataByChannel - EXIT");

            return retVal;
        }

        /// <summary>
        /// Returns the list of all of the programming channels the programmer knows about.
        /// </summary>
        /// <returns>All of the channels the Sharc2 knows about</returns>
        public UInt16[] GetAvailableProgrammingChannels()
        {
            // Returns the monitored channel IDs sorted ascending as raw values. There is no open
            // check, and the exit line is logged even when the SDK call throws.
            LogDebugEntry("Sharc2Programmer::GetAvailableProgrammingChannels - ENTER");
            try
            {
                var listOfChannels = new List<ChannelID>(ProgrammerInterface.GetAllMonitoredChannels(LoginHandle));

                return listOfChannels.OrderBy(channel => channel.ChannelIDValue).Select(channel => channel.ChannelIDValue).ToArray();
            }
            finally
            {
                LogDebugEntry("Sharc2Programmer::GetAvailableProgrammingChannels - EXIT");
            }
        }

        /// <summary>
        /// Returns the list of all of the discovery channels the programmer is using.
        /// </summary>
        /// <returns>All of the discovery channels the Sharc2 knows about</returns>
        public UInt16[] GetAvailableDiscoveryChannels()
        {
            // Same shape as the programming-channel query, for the channels used for node
            // discovery.
            LogDebugEntry("Sharc2Programmer::GetAvailableDiscoveryChannels - ENTER");
            try
            {
                var listOfChannels = new List<ChannelID>(ProgrammerInterface.GetAllDiscoveryChannels(LoginHandle));

                return listOfChannels.OrderBy(channel => channel.ChannelIDValue).Select(channel => channel.ChannelIDValue).ToArray();
            }
            finally
            {
                LogDebugEntry("Sharc2Programmer::GetAvailableDiscoveryChannels - EXIT");
            }
        }
        /// <summary>
        /// Resets the programmer's stats.
        /// </summary>
        public void ResetProgrammerWirelessStats()
        {
            // Resets the device's transmit and receive counters. Per-node statistics are not reset
            // here.
            LogDebugEntry("Sharc2Programmer::ResetProgrammerWirelessStats - ENTER");

            if (ProgrammerOpen)
            {
                try
                {
                    StarcomInterface.ResetTransmitAndReceiveStatistics(LoginHandle);
                    LogDebugEntry("Sharc2Programmer::ResetProgrammerWirelessStats - Reset the stats on the programmer");
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::ResetProgrammerWirelessStats - Get stats failure.", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer ResetProgrammerWirelessStats Error.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerException anException = new ProgrammerException("Sharc2Programmer::ResetProgrammerWirelessStats - Programmer has not been opened");
                throw anException;
            }
        }

        /// <summary>
        /// Sets the error control for communication with a node (hearing instrument).
        /// </summary>
        /// Fec: bit 6
        /// CRC: bits 3 & 4
        /// <param name="errorControlMask">The error control bits to use.</param>
        public void SetProtocolErrorControlMask(byte errorControlMask)
        {
            // Accepts only bits 3, 4 and 6, and not bits 3 and 4 together. For example, 0x50 and
            // 0x08 pass, 0x18 fails because of the second test, and 0x01 fails because of the
            // first. The stored mask applies to every later request.
            if (((errorControlMask | 0x58) == 0x58) && ((errorControlMask & 0x18) != 0x18))
            {
                m_errorControlMask = errorControlMask;
            }
            else
            {
                throw new ArgumentOutOfRangeException("A combination of bits were set for error correction that are not allowed or not supported!");
            }
        }

        /// <summary>
        /// Returns the wireless protocol address, i.e. the is the address the is stored into the SHARC.
        /// </summary>
        /// <param name="channel">The associated programmer channel.</param>
        /// <returns>The protocol address in hex.</returns>
        public string GetWirelessProtocolAddressFromChannel(ulong channel)
        {
            // Formats the bound address as uppercase hex, the same form DiscoverAids returns and
            // SetProgrammerChannel accepts. The map lookup assumes the programmer is open.
            Sharc2WirelessInstrumentHandle wirelessInstr = LogicalChannelMap.GetChannel((ProgrammerChannel)channel);

            return wirelessInstr.Address.ToString("X", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the number of milliseconds the wireless USB programmer waits for a response from the hearing
        /// instrument.
        /// </summary>
        /// <returns></returns>
        public uint GetHearingAidResponseWaitTime()
        {
            return HARespWaitTime;
        }

        /// <summary>
        /// Sets the number of milliseconds the wireless USB programmer waits for a response from the hearing
        /// instrument
        /// </summary>
        /// <param name="HARespWaitTime">Time in milliseconds</param>
        public void SetHearingAidResponseWaitTime(uint HARespWaitTime)
        {
            // Also raises the last-heard threshold so it is never below the wait time. For
            // example, wait 3000 with threshold 2000 sets the threshold to 3000, while a smaller
            // wait never lowers it. The ushort cast reduces waits above 65535 modulo 65536.
            this.HARespWaitTime = HARespWaitTime;

            if (LastTimeHeardFromThreshold < this.HARespWaitTime)
            {
                LastTimeHeardFromThreshold = (ushort)HARespWaitTime;
            }
        }

        /// <summary>
        /// Sets the node discovery mode based on the discovery mode specified.
        /// </summary>
        /// <param name="discoveryMode">The type of discovery to use</param>
        public void SetDiscoveryMode(DiscoveryMode discoveryMode)
        {
            // Converts the engineering discovery mode to the SDK's automatic discovery state and
            // sends it. Unknown modes throw a ProgrammerException from the converter, which is not
            // wrapped.
            if (null != ProtocolDriver && ProgrammerOpen)
            {
                try
                {
                    ProgrammerInterface.SetAutoNodeDiscoveryState(LoginHandle, ConvertNodeDiscoveryMode(discoveryMode));
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::SetDiscoveryMode - Exception", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer not responding.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerInitializationException anError = new ProgrammerInitializationException("Programmer Not Open/Initialized.", null);
                throw anError;
            }
        }

        /// <summary>
        /// Gets the node discovery mode based on the discovery mode specified.
        /// </summary>
        /// <returns>The type of discovery being used</returns>
        public DiscoveryMode GetDiscoveryMode()
        {
            // Reads the device's current automatic discovery state and maps it back. The two
            // converters are inverses over the four supported modes.
            DiscoveryMode discoveryMode = DiscoveryMode.Off;

            if (null != ProtocolDriver && ProgrammerOpen)
            {
                try
                {
                    AutoDiscoveryStatus discoveryStatus = ProgrammerInterface.GetAutoNodeDiscoveryStats(LoginHandle);
                    discoveryMode = ConvertNodeDiscoveryMode(discoveryStatus.CurrentState);
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::GetDiscoveryMode - Exception", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer not responding.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerInitializationException anError = new ProgrammerInitializationException("Programmer Not Open/Initialized.", null);
                throw anError;
            }

            return discoveryMode;
        }

        /// <summary>
        /// Enables the age out of discovered aids from the programmers discover aid list.
        /// </summary>
        /// <param name="enableAgeOut">Whether to enable or disable the age out.</param>
        public void EnableDiscoveryAgeOut(bool enableAgeOut)
        {
            // Disabling does not write 0. It writes the 600000 ms no-age-out interval, which
            // IsDiscoveryAgeOutEnabled recognises as disabled.
            if (null != ProtocolDriver && ProgrammerOpen)
            {
                try
                {
                    uint ageOutTime;

                    if (enableAgeOut)
                    {
                        ageOutTime = DiscoveredNodeAgeOutTime;
                    }
                    else
                    {
                        ageOutTime = (uint)DISCOVERED_NODE_AGE_OUT_TIME.NoAgeOut;
                    }

                    ProgrammerInterface.SetNodeDiscoveryParameter(LoginHandle, NODE_DISCOVERY_PARAM_IDS.DiscoveredNodeAgeOutTime, ageOutTime);
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::EnableDiscoveryAgeOut - Exception", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer not responding.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerInitializationException anError = new ProgrammerInitializationException("Programmer Not Open/Initialized.", null);
                throw anError;
            }
        }

        /// <summary>
        /// Returns whether or not the age out of discovered aids is enabled or disabled.
        /// </summary>
        /// <returns>True if enabled. False if disabled.</returns>
        public bool IsDiscoveryAgeOutEnabled()
        {
            bool ageOutEnabled = false;

            if (null != ProtocolDriver && ProgrammerOpen)
            {
                try
                {
                    // A device-reported 0 or 600000 reads as disabled; any other value, such as
                    // the default 1500, reads as enabled.
                    uint discAgeOutTime = ProgrammerInterface.GetNodeDiscoveryParameter(LoginHandle, NODE_DISCOVERY_PARAM_IDS.DiscoveredNodeAgeOutTime);

                    // Any nonzero age-out time other than the no-age-out interval counts as enabled.
                    if (discAgeOutTime != 0 && discAgeOutTime != (uint)DISCOVERED_NODE_AGE_OUT_TIME.NoAgeOut)
                    {
                        ageOutEnabled = true;
                    }
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::IsDiscoveryAgeOutEnabled - Exception", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer not responding.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerInitializationException anError = new ProgrammerInitializationException("Programmer Not Open/Initialized.", null);
                throw anError;
            }

            return ageOutEnabled;
        }

        /// <summary>
        /// Returns whether or not other Sharcs have been detected since the last time this was checked.
        /// </summary>
        /// <returns>True if another Sharc has been detected since the last test.</returns>
        public bool AreOtherSharcsDetected()
        {
            // Reports whether another programmer has been heard and then clears the device's
            // latch, so a second call returns false until one is heard again.
            bool returnValue = false;

            if (null != ProtocolDriver && ProgrammerOpen)
            {
                try
                {
                    uint lastTimeHeardFrom = 0;
                    returnValue = ProgrammerInterface.GetProgrammerDetected(LoginHandle, out lastTimeHeardFrom);

                    // The hold for programmer detected is always cleared when this method completes
                    ProgrammerInterface.ClearProgrammerDetected(LoginHandle);

                    if (returnValue)
                    {
                        LogDebugEntry("Sharc2Programmer::AreOtherSharcsDetected - Another Sharc detected: Last time heard from - " + lastTimeHeardFrom.ToString(CultureInfo.InvariantCulture));
                    }
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::AreOtherSharcsDetected - Exception", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer not responding.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerInitializationException anError = new ProgrammerInitializationException("Programmer Not Open/Initialized.", null);
                throw anError;
            }

            return returnValue;
        }

        /// <summary>
        /// Instructs the Sharc2SDK to start collecting remote control addresses.
        /// </summary>
        /// <remarks>
        /// When a programming operation starts with a remote control, the addresses of
        /// the remote for each activity are collected. This data allows the plug-ins
        /// to connect to an aid.
        /// </remarks>
        public void StartRemoteControlAddressCollection()
        {
            if (null != ProtocolDriver && ProgrammerOpen)
            {
                try
                {
                    // Starts collecting remote control addresses on the device. Collection is
                    // ended and read by StopAndRetrieveRemoteControlAddresses.
                    StarcomInterface.StartRemoteControlAddressCollection(LoginHandle);
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::StartRemoteControlAddressCollection - Exception", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer not responding.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerInitializationException anError = new ProgrammerInitializationException("Programmer Not Open/Initialized.", null);
                throw anError;
            }
        }

        /// <summary>
        /// Instructs the Sharc to retrieve remote control addresses and remove the filter.
        /// </summary>
        /// <param name="IsWellKnownAddress">Out parameter defining if the address is well known.</param>
        /// <returns>The remote control address if the there is only one remote control address. Zero otherwise.</returns>
        public uint StopAndRetrieveRemoteControlAddresses(out bool IsWellKnownAddress)
        {
            // Returns an address only when exactly one unique destination was collected. With zero
            // or several it returns 0 and IsWellKnownAddress stays false.
            IsWellKnownAddress = false;
            RemoteControlData remoteControlData = null;
            uint uniqueRemoteControlAddress = 0;

            if (null != ProtocolDriver && ProgrammerOpen)
            {
                try
                {
                    remoteControlData = StarcomInterface.StopAndRetrieveRemoteControlAddresses(LoginHandle);
                    if (1 == remoteControlData.UniqueDestAddressCount)
                    {
                        uniqueRemoteControlAddress = remoteControlData.FirstAddressReceived;
                        IsWellKnownAddress = remoteControlData.IsWellKnownAddress;
                    }
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::StopAndRetrieveRemoteControlAddresses - Exception", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer not responding.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerInitializationException anError = new ProgrammerInitializationException("Programmer Not Open/Initialized.", null);
                throw anError;
            }

            return uniqueRemoteControlAddress;
        }

        /// <summary>
        /// Retrieves the Sharc Starcom Max Message Size.
        /// </summary>
        /// <returns>The starcom max message size.</returns>
        public uint MaxMessageSize()
        {
            uint maxMsgSize = 0;
            try
            {
                // No open check. The size is read by device path, so it needs only a configured
                // handle.
                maxMsgSize = ProgrammerInterface.GetMaxMsgSize(((Sharc2ProgrammerHandle)Handle).DevicePath);
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                LogErrorEntry("Sharc2Programmer::GetProgrammerChannelData - Get max msg failure.", ex);
                ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer MaxMessageSize Error.", ex);
                throw anError;
            }

            return maxMsgSize;
        }

        /// <summary>
        /// Method to handle SetAndGetData calls from SDK.
        /// </summary>
        /// <param name="OutputOffset">Offset from 0 within output data buffer</param>
        /// <param name="OutputLength">Length of output data to be sent to aid</param>
        /// <param name="OutputData">Array of Output data to be sent.</param>
        /// <param name="InputLength">Length of input data to be received from aid</param>
        /// <param name="InputData">Array to return read data.</param>
        /// <returns>A boolean to indicate success.</returns>
        public bool SetAndGetData(int OutputOffset, int OutputLength, byte[] OutputData, int InputLength, byte[] InputData)
        {
            // Sends OutputData as a request and copies the first InputLength bytes of the reply to
            // InputData from index 0. The whole OutputData array is sent. OutputOffset and
            // OutputLength are only passed to the base class afterwards.
            bool retVal = false;

            LogDebugEntry("Sharc2Programmer::SetAndGetData - ENTER");

            // Same driver, open and channel-range preconditions as GetInputData.
            if (null != ProtocolDriver && ProgrammerOpen)
            {
                LogDebugEntry("Sharc2Programmer::SetAndGetData - Validate the programmer channel");
                if (ActiveChannel < ProgrammerChannelCount)
                {
                    byte[] data = null;

                    // Get a handle to the wireless device.
                    LogDebugEntry("Sharc2Programmer::SetAndGetData - Get a handle to the wireless instrument");
                    Sharc2WirelessInstrumentHandle wirelessHearingInstrument = LogicalChannelMap.GetChannel((ProgrammerChannel)ActiveChannel);

                    // Send data to aid device
                    try
                    {
                        ProtocolInfo protocolInfo = new ProtocolInfo();
                        protocolInfo.ACKFlag = true;
                        protocolInfo.ProtocolID = STARCOM_PROTOCOL_IDS.HEARING_AID_CONTROL;
                        protocolInfo.FECFlag = GetProgrammersCurrentFECSetting();
                        protocolInfo.CRC = GetProgrammersCurrentCRCSetting();

                        data = StarcomInterface.SendRequestWithAppResp(LoginHandle, wirelessHearingInstrument.Address, protocolInfo, (ushort)HARespWaitTime, OutputData);
                    }
                    catch (Sharc2WirelessProgrammerSDKException ex)
                    {
                        LogDebugEntry("Sharc2Programmer::SetAndGetData - Exception", ex);
                        // Exception mapping matches GetInputData: SDK programmer errors become
                        // ProgrammerNotRespondingException, all others become ProtocolException.
                        if (ex is Sharc2SDK.ProgrammerException)
                        {
                            ProgrammerNotRespondingException newException = new ProgrammerNotRespondingException("Programmer SetAndGetData Error.", ex);
                            throw newException;
                        }
                        else
                        {
                            ProtocolException newException = new ProtocolException(ActiveChannel, "Programmer SetAndGetData Error.", ex);
                            throw newException;
                        }
                    }

                    LogDebugArray("Sharc2Programmer::SetAndGetData - Read Request Data -> ", OutputData.Length, OutputData);
                    // A short reply is only logged. The copy below then throws ArgumentException
                    // if fewer than InputLength bytes arrived.
                    if (data.Length < InputLength)
                    {
                        LogInfoEntry("Sharc2Programmer::SetAndGetData - Data Length Invalid on a Read Response: Length Requested -> " + InputLength.ToString(CultureInfo.InvariantCulture) + " Length Received -> " + data.Length.ToString(CultureInfo.InvariantCulture));
                        LogInfoArray("Sharc2Programmer::SetAndGetData - Invalid Read Response -> ", data.Length, data);
                    }

                    // low level i2c code copies extra bytes of traffic as well - zero or FFs - truncate.
                    Array.Copy((Array)data, 0, (Array)InputData, 0, InputLength);
                    // After a successful exchange, the session data for the active channel is
                    // refreshed, so the channel-level getters return values current with this
                    // transfer.
                    retVal = true;

                    LogDebugArray("Sharc2Programmer::SetAndGetData Read Response Data -> ", InputLength, InputData);

                    // Get the data (channel levels) so that it is up-to-date when these queries are made after the data is acquired.
                    GetWirelessProgrammerSessionData(ActiveChannel);
                }
                else
                {
                    LogDebugEntry("Sharc2Programmer::SetAndGetData - Invalid programmer channel -> " + ActiveChannel.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException("Invalid programmer channel ->" + ActiveChannel.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                LogDebugEntry("Sharc2Programmer::SetAndGetData - Programmer not initialized correctly");
                throw new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
            }

            // Both base notifications run only after success, because every failure path above
            // throws.
            base.SetOutputData(OutputOffset, OutputLength, OutputData);
            base.GetInputData(0, InputLength, InputData);

            LogDebugEntry("Sharc2Programmer::SetAndGetData - EXIT");

            return retVal;
        }

        /// <summary>
        /// Tells the Sharc to only do node discovery on the channel provided or the channel list provided.
        /// </summary>
        /// <param name="channelList">The channel or channel list to perform node discovery on.</param>
        public void SetDiscoveryChannels(ChannelID[] channelList)
        {
            LogDebugEntry("Sharc2Programmer::SetDiscoveryChannels - ENTER");

            if (null != ProtocolDriver && ProgrammerOpen)
            {
                try
                {
                    // Restricts node discovery to the given channel IDs. The list is passed
                    // through unchanged.
                    StarcomInterface.SetNodeDiscoveryChannels(LoginHandle, channelList);
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::SetDiscoveryChannels - Exception", ex);
                    ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer not responding.", ex);
                    throw anError;
                }
            }
            else
            {
                ProgrammerInitializationException anError = new ProgrammerInitializationException("Programmer Not Open/Initialized.", null);
                throw anError;
            }

            LogDebugEntry("Sharc2Programmer::SetDiscoveryChannels - EXIT");
        }
        #endregion
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the discovery dictionary keyed by uppercase hex address. Both address fields of
        /// each entry are set to that same string. If the SDK listed an address twice,
        /// Dictionary.Add would throw ArgumentException.
        /// </summary>
        private Dictionary<string, AidDiscoveryData> BuildAidsDiscoveredList(NodeDiscoveryResults AidList)
        {
            Dictionary<string, AidDiscoveryData> retVal = new Dictionary<string, AidDiscoveryData>();

            LogDebugEntry("Sharc2Programmer::BuildAidsDiscoveredList - ENTER");
            uint[] listOfAddresses = AidList.NodeAddresses;

            for (int i = 0; i < listOfAddresses.Length; i++)
            {
                string sAddress = listOfAddresses[i].ToString("X", CultureInfo.InvariantCulture);

                LogDebugEntry("Sharc2Programmer::BuildAidsDiscoveredList - Adding new aid: Address -> " + listOfAddresses[i].ToString(CultureInfo.InvariantCulture) + " (0x" + sAddress + ")");
                LogDebugArray("Sharc2Programmer::BuildAidsDiscoveredList - Vendor Data -> ",
                    AidList.VendorData(listOfAddresses[i]).Length, AidList.VendorData(listOfAddresses[i]));

                // Field-by-field conversion of the SDK node record. Vendor data is logged first so
                // that it is captured even if conversion fails.
                AidDiscoveryData aidDiscoveryData = ConvertNodeDiscoveryData(AidList.GetNodeDiscoveryData(listOfAddresses[i]));

                aidDiscoveryData.ConnectableAddress = sAddress;
                aidDiscoveryData.DeviceAddress = sAddress;
                retVal.Add(sAddress, aidDiscoveryData);
            }

            LogDebugEntry("Sharc2Programmer::BuildAidsDiscoveredList - EXIT");

            return retVal;
        }

        /// <summary>
        /// Copies signal, noise, battery, antenna counts and timing. The SDK channel ID is
        /// flattened to its raw value.
        /// </summary>
        private AidDiscoveryData ConvertNodeDiscoveryData(NodeDiscoveryResults.NodeDiscoveryData nodeData)
        {
            AidDiscoveryData retVal = new AidDiscoveryData(nodeData.VendorData);

            retVal.AvgNoiseLevel = nodeData.AvgNoiseLevel;
            retVal.AvgSignalLevel = nodeData.AvgSignalLevel;
            retVal.BatteryLevel = nodeData.BatteryLevel;
            retVal.BatteryPercent = nodeData.BatteryPercent;
            retVal.LastChannelID = nodeData.LastChannelID.ChannelIDValue;
            retVal.NumRespOnHorzAntenna = nodeData.NumRespOnHorzAntenna;
            retVal.NumRespOnVertAntenna = nodeData.NumRespOnVertAntenna;
            retVal.SelfAnnounced = nodeData.SelfAnnounced;
            retVal.TimeSinceHeardFrom = nodeData.TimeSinceHeardFrom;

            return retVal;
        }

        /// <summary>
        /// Wraps SDK failures from configuration as ProgrammerNotRespondingException, so Open and
        /// SetFrequency report one error type.
        /// </summary>
        private void ConfigureWirelessProgrammer()
        {
            try
            {
                ConfigureProgrammerSettings();
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                LogErrorEntry("Sharc2Programmer::ConfigureWirelessProgrammer - USB Wireless Programmer configuration failure.", ex);
                ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer ConfigureWirelessProgrammer Error.", ex);
                throw anError;
            }
        }

        /// <summary>
        /// Pushes settings in a fixed order: the idle timeout if recovery counts as connected, then
        /// session parameters, discovery parameters, antenna and algorithm choices, and finally the
        /// Starcom address. GetProgrammerSettings must have filled the dictionaries beforehand.
        /// </summary>
        private void ConfigureProgrammerSettings()
        {
            // A missing or unparsable ShouldTreatRecoveryAsConnected setting means false. The
            // value is re-read on every configuration pass.
            if (!Boolean.TryParse(ConfigurationManager.AppSettings["ShouldTreatRecoveryAsConnected"], out _shouldTreatRecoveryAsConnected))
            {
                _shouldTreatRecoveryAsConnected = false;
            }

            if (_shouldTreatRecoveryAsConnected)
            {
                LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "App.config contains: ShouldTreatRecoveryAsConnected - Setting connectoin idle teardown timeout to {0}ms.", PlusPlusIdleTimeoutMS));

                StarcomInterface.SetStarcomParameter
                (
                    LoginHandle,
                    STARCOM_PARAMETER_IDS.Connection_Idle_Teardown_Timeout,
                    PlusPlusIdleTimeoutMS
                );
            }

            // Configure programmer wireless settings and parameters using information from the WirelessIniSettings.xml file.
            foreach (ushort code in _starcomSessionParameters.Keys)
            {
                LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "STARCOM SESSION PARAMETER CODE={0} VALUE={1} DESCRIPTION={2}", code, _starcomSessionParameters[code], _starcomSessionParameterDescriptions[code]));
                // Codes are narrowed to a byte before the enum cast, so a code above 255 wraps.
                // For example, 260 becomes 4.
                StarcomInterface.SetStarcomParameter(LoginHandle, (STARCOM_PARAMETER_IDS)(byte)code, _starcomSessionParameters[code]);
            }

            // Configure programmer node discovery settings and parameters using information from the WirelessIniSettings.xml file.
            foreach (ushort code in _starcomNodeDiscoveryParameters.Keys)
            {
                // Same narrowing applies to discovery parameter codes.
                LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "STARCOM NODE DISCOVERY PARAMETER CODE={0} VALUE={1} DESCRIPTION={2}", code, _starcomNodeDiscoveryParameters[code], _starcomNodeDiscoveryParametersDescription[code]));
                ProgrammerInterface.SetNodeDiscoveryParameter(LoginHandle, (NODE_DISCOVERY_PARAM_IDS)(byte)code, _starcomNodeDiscoveryParameters[code]);
            }

            // set default antenna primary/secondary setting. For OutputCable Evals, this forces the programmer antenna to vertical.
            if (EvaluationBoardConnectedToSharcWithCable)
            {
                LogDebugEntry("PROGRAMMER SETTING DEFAULT ANTENNA TO VERTICAL FOR EVAL BOARD USE");
                // For the cabled evaluation board, the antenna is fixed to vertical and algorithm
                // type 0 with algorithm 0 is selected. The configured algorithm table is ignored.
                ProgrammerInterface.SetAntenna(LoginHandle, ANTENNA_TYPE.VERTICAL, true);
                LogDebugEntry("STARCOM ALGORITHM TYPE=0 ALGORITHM=0 FOR EVAL BOARD USE");
                // unchecked((uint)-1) passes 0xFFFFFFFF as the last argument, the same value used
                // for configured algorithms.
                StarcomInterface.SelectStarcomAlgorithm(LoginHandle, 0, 0, unchecked((uint)-1));
            }
            else
            {
                // Configure programmer Starcom antenna and channel algorithms using information from the WirelessIniSettings.xml file.
                foreach (byte type in _starcomAlgorithms.Keys)
                {
                    byte algorithm = _starcomAlgorithms[type];
                    LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "STARCOM ALGORITHM TYPE={0} ALGORITHM={1}", type, algorithm));
                    StarcomInterface.SelectStarcomAlgorithm(LoginHandle, type, algorithm, unchecked((uint)-1));
                }
            }
            // The address is set last, after the parameters and algorithms.
            ConfigureStarcomAddress();
        }

        /// <summary>
        /// Sets the programmer's Starcom address from the Address wireless parameter, compared
        /// without regard to letter case. "random" picks a value, "serialnumber" derives one, and
        /// anything else must be a decimal number. When the parameter is absent, the device address
        /// is left alone.
        /// </summary>
        private void ConfigureStarcomAddress()
        {
            uint starcomAddress;

            // Configure programmer Starcom address using information from the WirelessIniSettings.xml file.
            string configAddress = WirelessParameters.GetStringParameterValue("WirelessParameters/Starcom/Address");

            if (configAddress != null)
            {
                if (configAddress.ToLower(CultureInfo.InvariantCulture).Equals("random", StringComparison.InvariantCulture))
                {
                    Random random = new Random();
                    // Random.Next excludes its upper bound, so the address falls in 0x3E0000 to
                    // 0x3EFFFE.
                    int randomNumber = random.Next(0x3E0000, 0x3EFFFF);
                    starcomAddress = Convert.ToUInt32(randomNumber);
                }
                else if (configAddress.ToLower(CultureInfo.InvariantCulture).Equals("serialnumber", StringComparison.InvariantCulture))
                {
                    char[] charValues = GetSerialNumber().ToCharArray();
                    uint serialNumber = 0;

                    // Each character is shifted in 8 bits at a time, so only the last four
                    // characters survive. Masking keeps the low 22 bits. For example, "AB12" gives
                    // 0x41423132, which becomes 0x023132.
                    foreach (char asciiValue in charValues)
                    {
                        serialNumber = (serialNumber << 8) | Convert.ToUInt32(asciiValue);
                    }

                    starcomAddress = Convert.ToUInt32(serialNumber & 0x3FFFFF);
                }
                else
                {
                    // Parsed as decimal, so a hex string here throws FormatException.
                    starcomAddress = Convert.ToUInt32(configAddress, CultureInfo.InvariantCulture);
                }

                // The device is put in Alteration mode around SetAddress and returned to
                // Communications mode afterwards.
                ProgrammerInterface.SetProgrammerMode(LoginHandle, PROGRAMMER_MODES.AlterationMode);

                m_log.Info(string.Format(CultureInfo.InvariantCulture, "Setting Programmer Starcom address to {0}", starcomAddress));
                StarcomInterface.SetAddress(LoginHandle, starcomAddress);
                ProgrammerInterface.SetProgrammerMode(LoginHandle, PROGRAMMER_MODES.CommunicationsMode);
            }
        }

        /// <summary>
        /// Loads programmer timings, the evaluation-board flag and the Starcom parameter and
        /// algorithm tables from the wireless parameters. Each timing setting overwrites its field
        /// only when present, so defaults or earlier values otherwise remain.
        /// </summary>
        private void GetProgrammerSettings()
        {
            uint uint32Value = 0;
            ushort uint16Value = 0;

            // Configure programmer settings using information from the WirelessIniSettings.xml file.
            if (WirelessParameters.GetUInt32ParameterValueFromConfig("WirelessParameters/Programmer/HARespWaitTime", ref uint32Value))
            {
                HARespWaitTime = uint32Value;
            }

            if (WirelessParameters.GetUInt16ParameterValueFromConfig("WirelessParameters/Programmer/LastTimeHeardFromThreshold", ref uint16Value))
            {
                LastTimeHeardFromThreshold = uint16Value;
            }

            if (WirelessParameters.GetUInt32ParameterValueFromConfig("WirelessParameters/Programmer/ResetTime", ref uint32Value))
            {
                // ResetTime is narrowed to ushort, so values above 65535 wrap.
                ProgrammerResetTime = (ushort)uint32Value;
            }

            // Only a stored value of exactly 1 selects the cabled evaluation board path.
            EvaluationBoardConnectedToSharcWithCable = (WirelessParameters.GetByteParameterValue("WirelessParameters/Programmer/EvaluationBoardConnectedToSharcWithCable") == 1);

            // Get settings for Starcom session parameters.
            foreach (XmlNode node in WirelessParameters.GetXmlNodes("WirelessParameters/Starcom/SessionParameters/Parameter"))
            {
                XmlNode codeNode = node.SelectSingleNode("@Code");
                XmlNode descriptionNode = node.SelectSingleNode("@Description");
                // Codes, values and algorithm numbers are parsed as decimal with the invariant
                // culture, and text that is not a valid number throws during Open. A repeated code
                // overwrites the previous value and description.
                ushort code = ushort.Parse(codeNode.InnerText, CultureInfo.InvariantCulture);
                string description = descriptionNode.InnerText;
                uint value = uint.Parse(node.InnerText, CultureInfo.InvariantCulture);
                _starcomSessionParameters[code] = value;
                _starcomSessionParameterDescriptions[code] = description;
            }

            // Get the Starcom algorithm settings.
            foreach (XmlNode node in WirelessParameters.GetXmlNodes("WirelessParameters/Starcom/Algorithms/Algorithm"))
            {
                XmlNode typeNode = node.SelectSingleNode("AlgorithmType");
                XmlNode algorithmNode = node.SelectSingleNode("AntennaAlgorithm");
                // Both child elements must be present and parse as bytes, 0 to 255.
                byte type = byte.Parse(typeNode.InnerText, CultureInfo.InvariantCulture);
                byte algorithm = byte.Parse(algorithmNode.InnerText, CultureInfo.InvariantCulture);
                _starcomAlgorithms[type] = algorithm;
            }

            // Get settings for Starcom node discovery parameters.
            foreach (XmlNode node in WirelessParameters.GetXmlNodes("WirelessParameters/Starcom/NodeDiscoveryParameters/Parameter"))
            {
                XmlNode codeNode = node.SelectSingleNode("@Code");
                XmlNode descriptionNode = node.SelectSingleNode("@Description");
                ushort code = ushort.Parse(codeNode.InnerText, CultureInfo.InvariantCulture);
                string description = descriptionNode.InnerText;
                uint value = uint.Parse(node.InnerText, CultureInfo.InvariantCulture);
                _starcomNodeDiscoveryParameters[code] = value;
                _starcomNodeDiscoveryParametersDescription[code] = description;
            }
        }

        /// <summary>
        /// Splits a comma-separated list of decimal channel numbers. For example, "1, 2,3" gives
        /// {1, 2, 3}, since surrounding spaces are accepted. An empty item or a value above 65535
        /// throws.
        /// </summary>
        private ushort[] BuildChannelList(string sChannelList)
        {
            string[] sChannels = sChannelList.Split(',');
            ushort[] Channels = new ushort[sChannels.Length];
            for (int i = 0; i < sChannels.Length; i++)
            {
                Channels[i] = System.Convert.ToUInt16(sChannels[i], CultureInfo.InvariantCulture);
            }
            return Channels;
        }

        private void EnableLogging()
        {
            EnableLogging(false);
        }

        /// <summary>
        /// Enables SDK and device logging when forced or when the SDKDebug level is above 0.
        /// Trace-on-failure is turned on only when that level equals the SDK's log-when-open-fails
        /// value. A SHARCDebug level is passed through when configured. Failures are logged and
        /// swallowed.
        /// </summary>
        private void EnableLogging(bool force)
        {
            // Debug
            uint sdkDebugLevel = 0;
            bool sdkKeyFound = WirelessParameters.GetUInt32ParameterValueFromConfig("WirelessParameters/Programmer/SDKDebug", ref sdkDebugLevel);
            if (force || (sdkKeyFound && sdkDebugLevel > 0))
            {
                ProgrammerInterface.SetTraceFileOnFailure(sdkDebugLevel == (uint)Sharc2SDK.SDK_LOG_TYPE.SDK_LOG_WHEN_OPEN_FAILS);

                // Starcom library logging. Use the configured level if the configuration setting exists.
                ushort sharcDebugLevel = 0;
                bool sharcKeyFound = WirelessParameters.GetUInt16ParameterValueFromConfig("WirelessParameters/Programmer/SHARCDebug", ref sharcDebugLevel);

                try
                {
                    if (sharcKeyFound)
                    {
                        ProgrammerInterface.SetLogging(LOGGING_STATE.ENABLE, sharcDebugLevel);
                    }
                    else
                    {
                        ProgrammerInterface.SetLogging(LOGGING_STATE.ENABLE);
                    }

                    // Short pause after changing the logging state before other commands are sent.
                    Thread.Sleep(100);
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("EnableLogging Error: ", ex);
                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
                }
            }
        }

        private void DisableLogging()
        {
            try
            {
                // Failures are logged and swallowed, so turning logging off never aborts the
                // caller.
                ProgrammerInterface.SetLogging(LOGGING_STATE.DISABLE);
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                LogErrorEntry("DisableLogging Error: ", ex);
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
            }
        }

        /// <summary>
        /// Derives two bytes from a channel number, with 0 giving 0 and 0. For channel 1: aval =
        /// ((1 + 9) % 16) + 5 = 15, and mval = (2622 + 1 - 17 * 15) / 16 = 148. aval is always 5 to
        /// 20. mval is cut to a byte, so it wraps once the quotient passes 255.
        /// </summary>
        private void GetMAValuesFromChannel(ulong channel, out byte mval, out byte aval)
        {
            if (0 != channel)
            {
                aval = (byte)(((channel + 9) % 16) + 5);
                mval = (byte)((2622 + channel - (17ul * aval)) / 16);
            }
            else
            {
                mval = 0;
                aval = 0;
            }
        }

        /// <summary>
        /// Groups channels into ranges of 110: 1 to 109 give 2, 110 to 219 give 3, and so on up to
        /// 440 to 549, which give 6. 550 to 564 give 7, and 0 or anything above 564 gives 0. For
        /// example, 220 gives 4.
        /// </summary>
        private byte GetDUM_CTRLFromChannel(ulong channel)
        {
            byte DUM_CTRL = 0;

            if ((channel >= 1) && (channel <= 109))
            {
                DUM_CTRL = 0x0002;
            }
            else if ((channel >= 110) && (channel <= 219))
            {
                DUM_CTRL = 0x0003;
            }
            else if ((channel >= 220) && (channel <= 329))
            {
                DUM_CTRL = 0x0004;
            }
            else if ((channel >= 330) && (channel <= 439))
            {
                DUM_CTRL = 0x0005;
            }
            else if ((channel >= 440) && (channel <= 549))
            {
                DUM_CTRL = 0x0006;
            }
            else if ((channel >= 550) && (channel <= 564))
            {
                DUM_CTRL = 0x0007;
            }

            return DUM_CTRL;
        }

        /// <summary>
        /// Only Left and Right have a side. Every other channel throws a ProgrammerException
        /// carrying the channel number.
        /// </summary>
        private SIDE ConvertProgrammerChannel(ProgrammerChannel progChannel)
        {
            SIDE retVal;

            switch (progChannel)
            {
                case ProgrammerChannel.Left:
                    retVal = SIDE.LEFT;
                    break;
                case ProgrammerChannel.Right:
                    retVal = SIDE.RIGHT;
                    break;
                default:
                    throw new ProgrammerException((ulong)progChannel, "Invalid programmer channel");
            }

            return retVal;
        }

        /// <summary>
        /// Decides whether a bound instrument is connected. By default any state other than
        /// NO_CONNECTION counts, provided it was heard within LastTimeHeardFromThreshold. With
        /// recovery treated as connected, ACTIVE, RECOVERY and RESYNCHRONIZE count regardless of
        /// timing. For example, ACTIVE last heard 2500 ms ago with a 2000 ms threshold counts only
        /// in the second mode.
        /// </summary>
        private bool GetWirelessProgrammerSessionStatus(ulong channel)
        {
            bool connectionSeen;

            ConnectionData connectionData = GetWirelessProgrammerSessionData(channel);
            LogInfoEntry("Sharc2Programmer::GetWirelessProgrammerSessionStatus - InstrumentConnectionStatusDetails -  " + ((ProgrammerChannel)channel).ToString() + "," + connectionData.ToString());

            // LastTimeHeardFrom Only applies when not running in 'TreatRecoveryLikeConnection' mode.
            if (!_shouldTreatRecoveryAsConnected)
            {
                if (connectionData.ConnectionStatus != CONNECTION_STATE.NO_CONNECTION &&
                    connectionData.LastTimeHeardFrom <= LastTimeHeardFromThreshold)
                    connectionSeen = true;
                else
                    connectionSeen = false;
            }
            else
            {
                if (
                    connectionData.ConnectionStatus == CONNECTION_STATE.ACTIVE ||
                    connectionData.ConnectionStatus == CONNECTION_STATE.RECOVERY ||
                    connectionData.ConnectionStatus == CONNECTION_STATE.RESYNCHRONIZE
                )
                {
                    connectionSeen = true;
                }
                else
                {
                    connectionSeen = false;
                }
            }
            return connectionSeen;
        }

        /// <summary>
        /// Queries live status for the instrument bound to the channel and copies signal, noise,
        /// battery, channels, antenna, state and last-heard time onto its handle. Those copies are
        /// what the channel-level getters return.
        /// </summary>
        private ConnectionData GetWirelessProgrammerSessionData(ulong channel)
        {
            ConnectionData connectionData = null;
            try
            {
                // Can't cache this information. We need to check these values each time at the time of request because the
                // aid will be actively sending us this data regularly. 
                Sharc2WirelessInstrumentHandle wirelessInstr = LogicalChannelMap.GetChannel((ProgrammerChannel)channel);
                // Only SDK failures are wrapped. A channel with no binding fails in the map lookup
                // with that lookup's own exception.
                connectionData = ProgrammerInterface.ConnectionStatus(LoginHandle, wirelessInstr.Address);

                wirelessInstr.SignalLevel = connectionData.SignalLevel;
                wirelessInstr.NoiseLevel = connectionData.NoiseLevel;
                wirelessInstr.BatteryLevel = connectionData.BatteryLevel;
                wirelessInstr.BatteryPercent = connectionData.BatteryPercent;
                wirelessInstr.WirelessChannel = connectionData.CurrentChannelID;
                wirelessInstr.AlternateWirelessChannel = connectionData.AlternateChannelID;
                wirelessInstr.BestDiscoveryWirelessChannel = connectionData.BestDiscoveryChannelID;
                wirelessInstr.Antenna = connectionData.Antenna;
                wirelessInstr.ConnectionStatus = (byte)connectionData.ConnectionStatus;
                wirelessInstr.LastTimeHeardFrom = connectionData.LastTimeHeardFrom;
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                LogErrorEntry("Sharc2Programmer::GetWirelessProgrammerSessionData - Get session data failure.", ex);
                ProgrammerNotRespondingException anError = new ProgrammerNotRespondingException("Programmer GetWirelessProgrammerSessionData Error.", ex);
                throw anError;
            }

            return connectionData;
        }

        /// <summary>
        /// Assembles the statistics document. Some sections are prepended and others appended, so
        /// the final child order is Address, Transmit, Receive, the per-node Antenna elements in
        /// reverse key order, then CPU.
        /// </summary>
        private XmlDocument BuildProgrammerStatsXMLDocument(TransmitStats progTransStats, ReceiveStats progRcvStats, CPUUsage cpuUsage, Dictionary<uint, HAConnectionStats> aidStats)
        {
            XmlDocument retVal = new XmlDocument();
            XmlDeclaration xmldecl;

            xmldecl = retVal.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement xmlRootElement = retVal.CreateElement("ProgrammerStats");

            retVal.InsertBefore(xmldecl, retVal.DocumentElement);
            retVal.AppendChild(xmlRootElement);

            AddProgrammerPerHAAntennaStats(aidStats, ref retVal);
            AddProgrammerReceiveStatsStarcom(progRcvStats, ref retVal);
            AddProgrammerTransmitStatsStarcom(progTransStats, ref retVal);
            AddCpuUsageStatsStarcom(cpuUsage, ref retVal);

            // The address comes from the wireless parameter settings rather than from the device.
            uint ProgrammerAddress = WirelessParameters.GetUInt32ParameterValue("WirelessParameters/Starcom/Address");

            AddProgrammerAddress(ProgrammerAddress, ref retVal);

            return retVal;
        }

        private void AddProgrammerTransmitStatsStarcom(TransmitStats progTransStats, ref XmlDocument statsXMLDocument)
        {
            XmlElement xmlTransmitElement = statsXMLDocument.CreateElement("Transmit");
            // Prepended, so that after later prepends it sits just below Address.
            statsXMLDocument.DocumentElement.PrependChild(xmlTransmitElement);

            XmlElement xmlActual = statsXMLDocument.CreateElement("Actual");
            XmlElement xmlFailed = statsXMLDocument.CreateElement("Failed");
            XmlElement xmlPacketsRetried = statsXMLDocument.CreateElement("PacketsRetried");

            XmlText xmlActualText = statsXMLDocument.CreateTextNode(progTransStats.Actual.ToString(CultureInfo.InvariantCulture));
            XmlText xmlFailedText = statsXMLDocument.CreateTextNode(progTransStats.Failed.ToString(CultureInfo.InvariantCulture));
            XmlText xmlPacketsRetriedText = statsXMLDocument.CreateTextNode(progTransStats.PacketsRetried.ToString(CultureInfo.InvariantCulture));

            xmlTransmitElement.AppendChild(xmlActual);
            xmlTransmitElement.AppendChild(xmlFailed);
            xmlTransmitElement.AppendChild(xmlPacketsRetried);

            xmlActual.AppendChild(xmlActualText);
            xmlFailed.AppendChild(xmlFailedText);
            xmlPacketsRetried.AppendChild(xmlPacketsRetriedText);
        }

        private void AddCpuUsageStatsStarcom(CPUUsage cpuUsage, ref XmlDocument statsXMLDocument)
        {
            XmlElement xmlCpuElement = statsXMLDocument.CreateElement("CPU");
            // Appended, so CPU stays last whatever is prepended after it.
            statsXMLDocument.DocumentElement.AppendChild(xmlCpuElement);

            XmlElement xmlAverageUsage = statsXMLDocument.CreateElement("AverageUsage");
            XmlElement xmlCurrentUsage = statsXMLDocument.CreateElement("CurrentUsage");
            XmlElement xmlPeakUsage = statsXMLDocument.CreateElement("PeakUsage");
            XmlElement xmlPeakAverageUsage = statsXMLDocument.CreateElement("PeakAverageUsage");
            XmlText xmlAverageUsageText = statsXMLDocument.CreateTextNode(cpuUsage.AverageUsage.ToString(CultureInfo.InvariantCulture));
            XmlText xmlCurrentUsageText = statsXMLDocument.CreateTextNode(cpuUsage.CurrentUsage.ToString(CultureInfo.InvariantCulture));
            XmlText xmlPeakUsageText = statsXMLDocument.CreateTextNode(cpuUsage.PeakUsage.ToString(CultureInfo.InvariantCulture));
            XmlText xmlPeakAverageUsageText = statsXMLDocument.CreateTextNode(cpuUsage.PeakAverageUsage.ToString(CultureInfo.InvariantCulture));

            xmlAverageUsage.AppendChild(xmlAverageUsageText);
            xmlCurrentUsage.AppendChild(xmlCurrentUsageText);
            xmlPeakUsage.AppendChild(xmlPeakUsageText);
            xmlPeakAverageUsage.AppendChild(xmlPeakAverageUsageText);

            xmlCpuElement.AppendChild(xmlAverageUsage);
            xmlCpuElement.AppendChild(xmlCurrentUsage);
            xmlCpuElement.AppendChild(xmlPeakUsage);
            xmlCpuElement.AppendChild(xmlPeakAverageUsage);
        }

        private void AddProgrammerReceiveStatsStarcom(ReceiveStats progRcvStats, ref XmlDocument statsXMLDocument)
        {
            XmlElement xmlReceiveElement = statsXMLDocument.CreateElement("Receive");
            // Prepended after the antenna elements, so it ends up ahead of them.
            statsXMLDocument.DocumentElement.PrependChild(xmlReceiveElement);

            XmlElement xmlReceived = statsXMLDocument.CreateElement("Received");
            XmlElement xmlReceiveErrors = statsXMLDocument.CreateElement("ReceiveErrors");
            XmlElement xmlIncorrectAddress = statsXMLDocument.CreateElement("IncorrectAddress");
            XmlElement xmlIncorrectSeqNum = statsXMLDocument.CreateElement("IncorrectSeqNum");
            XmlElement xmlFECBlocksAttempted = statsXMLDocument.CreateElement("FECBlocksAttempted");
            XmlElement xmlFECBlocksCorrected = statsXMLDocument.CreateElement("FECBlocksCorrected");
            XmlElement xmlFECBlocksUnCorrectable = statsXMLDocument.CreateElement("FECBlocksUnCorrectable");
            XmlElement xmlSnapShotTime = statsXMLDocument.CreateElement("SnapShotTime");
            XmlText xmlReceivedText = statsXMLDocument.CreateTextNode(progRcvStats.Received.ToString(CultureInfo.InvariantCulture));
            XmlText xmlReceiveErrorsText = statsXMLDocument.CreateTextNode(progRcvStats.ReceiveErrors.ToString(CultureInfo.InvariantCulture));
            XmlText xmlIncorrectAddressText = statsXMLDocument.CreateTextNode(progRcvStats.IncorrectAddress.ToString(CultureInfo.InvariantCulture));
            XmlText xmlIncorrectSeqNumText = statsXMLDocument.CreateTextNode(progRcvStats.IncorrectSeqNum.ToString(CultureInfo.InvariantCulture));
            XmlText xmlFECBlocksAttemptedText = statsXMLDocument.CreateTextNode(progRcvStats.FECBlocksAttempted.ToString(CultureInfo.InvariantCulture));
            XmlText xmlFECBlocksCorrectedText = statsXMLDocument.CreateTextNode(progRcvStats.FECBlocksCorrected.ToString(CultureInfo.InvariantCulture));
            XmlText xmlFECBlocksUnCorrectableText = statsXMLDocument.CreateTextNode(progRcvStats.FECBlocksUncorrectable.ToString(CultureInfo.InvariantCulture));
            XmlText xmlSnapShotTimeText = statsXMLDocument.CreateTextNode(progRcvStats.SnapShotTime.ToString(CultureInfo.InvariantCulture));

            xmlReceiveElement.AppendChild(xmlReceived);
            xmlReceiveElement.AppendChild(xmlReceiveErrors);
            xmlReceiveElement.AppendChild(xmlIncorrectAddress);
            xmlReceiveElement.AppendChild(xmlIncorrectSeqNum);
            xmlReceiveElement.AppendChild(xmlFECBlocksAttempted);
            xmlReceiveElement.AppendChild(xmlFECBlocksCorrected);
            xmlReceiveElement.AppendChild(xmlFECBlocksUnCorrectable);
            xmlReceiveElement.AppendChild(xmlSnapShotTime);

            xmlReceived.AppendChild(xmlReceivedText);
            xmlReceiveErrors.AppendChild(xmlReceiveErrorsText);
            xmlIncorrectAddress.AppendChild(xmlIncorrectAddressText);
            xmlIncorrectSeqNum.AppendChild(xmlIncorrectSeqNumText);
            xmlFECBlocksAttempted.AppendChild(xmlFECBlocksAttemptedText);
            xmlFECBlocksCorrected.AppendChild(xmlFECBlocksCorrectedText);
            xmlFECBlocksUnCorrectable.AppendChild(xmlFECBlocksUnCorrectableText);
            xmlSnapShotTime.AppendChild(xmlSnapShotTimeText);
        }

        private void AddProgrammerAddress(uint ProgrammerAddress, ref XmlDocument statsXMLDocument)
        {
            XmlElement xmlTransmitElement = statsXMLDocument.CreateElement("Address");
            // Prepended last, so the address is the first child of the root.
            statsXMLDocument.DocumentElement.PrependChild(xmlTransmitElement);

            XmlText xmlActualText = statsXMLDocument.CreateTextNode(ProgrammerAddress.ToString(CultureInfo.InvariantCulture));
            xmlTransmitElement.AppendChild(xmlActualText);
        }

        /// <summary>
        /// One Antenna element per node, with the node address written in decimal as an attribute.
        /// Each element is prepended, so the last key processed appears first.
        /// </summary>
        private void AddProgrammerPerHAAntennaStats(Dictionary<uint, HAConnectionStats> aidStats, ref XmlDocument statsXMLDocument)
        {

            var nodeKeys = aidStats.Keys;

            foreach (uint nodeKey in nodeKeys)
            {
                XmlElement xmlAntennaElement = statsXMLDocument.CreateElement("Antenna");
                xmlAntennaElement.SetAttribute("Node_Address", nodeKey.ToString(CultureInfo.InvariantCulture));

                statsXMLDocument.DocumentElement.PrependChild(xmlAntennaElement);

                XmlElement xmlAntennaSwitches = statsXMLDocument.CreateElement("AntennaSwitches");
                XmlElement xmlHorizontalTransmissions = statsXMLDocument.CreateElement("PacketsTransmittedOnHorizontal");
                XmlElement xmlVerticalTransmissions = statsXMLDocument.CreateElement("PacketsTransmittedOnVertical");
                XmlElement xmlActiveChannelTDwell = statsXMLDocument.CreateElement("TDwellTimeoutActiveChannel");
                XmlElement xmlAlternateChannelTdwell = statsXMLDocument.CreateElement("TDwellTimeoutAlternateChannel");
                XmlElement xmlTdwellTimeoutDiscoveryChannel = statsXMLDocument.CreateElement("TDwellTimeoutDiscoveryChannel");
                HAConnectionStats connectionStats = aidStats[nodeKey];

                XmlText xmlAntennaSwitchesText = statsXMLDocument.CreateTextNode(connectionStats.Antenna_Switch_Count.ToString(CultureInfo.InvariantCulture));
                XmlText xmlHorizontalTransmissionsText = statsXMLDocument.CreateTextNode(connectionStats.Horizontal_Antenna_Packet_Count.ToString(CultureInfo.InvariantCulture));
                XmlText xmlVerticalTransmissionsText = statsXMLDocument.CreateTextNode(connectionStats.Vertical_Antenna_Packet_Count.ToString(CultureInfo.InvariantCulture));
                XmlText xmlActiveChannelTDwellText = statsXMLDocument.CreateTextNode(connectionStats.Active_Channel_Timeout.ToString(CultureInfo.InvariantCulture));
                XmlText xmlAlternateChannelTdwellText = statsXMLDocument.CreateTextNode(connectionStats.Alternate_Channel_Timeout.ToString(CultureInfo.InvariantCulture));
                XmlText xmlTdwellTimeoutDiscoveryChannelText = statsXMLDocument.CreateTextNode(connectionStats.Discovery_Channel_Timeout.ToString(CultureInfo.InvariantCulture));

                xmlAntennaElement.AppendChild(xmlAntennaSwitches);
                xmlAntennaElement.AppendChild(xmlHorizontalTransmissions);
                xmlAntennaElement.AppendChild(xmlVerticalTransmissions);
                xmlAntennaElement.AppendChild(xmlActiveChannelTDwell);
                xmlAntennaElement.AppendChild(xmlAlternateChannelTdwell);
                xmlAntennaElement.AppendChild(xmlTdwellTimeoutDiscoveryChannel);

                xmlAntennaSwitches.AppendChild(xmlAntennaSwitchesText);
                xmlHorizontalTransmissions.AppendChild(xmlHorizontalTransmissionsText);
                xmlVerticalTransmissions.AppendChild(xmlVerticalTransmissionsText);
                xmlActiveChannelTDwell.AppendChild(xmlActiveChannelTDwellText);
                xmlAlternateChannelTdwell.AppendChild(xmlAlternateChannelTdwellText);
                xmlTdwellTimeoutDiscoveryChannel.AppendChild(xmlTdwellTimeoutDiscoveryChannelText);
            }
        }

        /// <summary>
        /// Builds the channel data XML document.
        /// </summary>
        /// <param name="ChannelData">The channel data dictionary</param>
        private XmlDocument BuildChannelDataXMLDocument(Dictionary<ChannelID, LQAData> ChannelData)
        {
            // Writes one Channel element per entry, with a score shifted up by 15 and clamped to
            // 21..70, and RSSI values above 31 replaced by 11. Each of the three average-RSSI
            // fields is written from the single average value, and each of the three peak fields
            // from the single maximum value.
            XmlDocument retVal = new XmlDocument();
            XmlDeclaration xmldecl;

            xmldecl = retVal.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement xmlRootElement = retVal.CreateElement("WirelessChannels");

            retVal.InsertBefore(xmldecl, retVal.DocumentElement);
            retVal.AppendChild(xmlRootElement);

            foreach (var channelDataResults in ChannelData)
            {
                XmlElement xmlChannelData = retVal.CreateElement("Channel");
                xmlChannelData.SetAttribute("ID", channelDataResults.Key.ChannelIDValue.ToString(CultureInfo.InvariantCulture));
                xmlRootElement.AppendChild(xmlChannelData);

                // Adjust the channel quality score to be a higher score
                byte updatedChannelQualityScore = (byte)(channelDataResults.Value.ChannelScore + 15);  // To receive a score above 21, one must at least have an 06 in order to get 21.

                // Cap a score of 21 for anything that is 06 or below.
                if (updatedChannelQualityScore >= MaxChannelQualityScore)
                {
                    updatedChannelQualityScore = MaxChannelQualityScore;
                }
                else if (updatedChannelQualityScore < MinChannelQualityScore)
                {
                    updatedChannelQualityScore = MinChannelQualityScore;
                }

                // Update the values from a register value to a strength value.
                XmlElement dataIndex = retVal.CreateElement("DataIndex");
                XmlElement trimAndTuneResultsCode = retVal.CreateElement("TrimAndTuneCode");
                XmlElement minRSSIAverageElement = retVal.CreateElement("MinRSSIAverage");
                XmlElement avgRSSIAverageElement = retVal.CreateElement("AvgRSSIAverage");
                XmlElement maxRSSIAverageElement = retVal.CreateElement("MaxRSSIAverage");
                XmlElement minRSSIPeakElement = retVal.CreateElement("MinRSSIPeak");
                XmlElement avgRSSIPeakElement = retVal.CreateElement("AvgRSSIPeak");
                XmlElement maxRSSIPeakElement = retVal.CreateElement("MaxRSSIPeak");
                XmlElement scoreElement = retVal.CreateElement("Score");
                XmlElement rankElement = retVal.CreateElement("Rank");

                byte updatedAverageRSSI = channelDataResults.Value.Average_RSSI_Average;
                byte updatedMaximumRSSI = channelDataResults.Value.Maximum_RSSI_Average;

                // Readings of 0 to 31 pass through. Anything larger is written as 11.
                if (updatedAverageRSSI > MaxRssiValue)  // If the value from the programmer is out of range, set it to 11.
                {
                    updatedAverageRSSI = FixedRssiValue;
                }

                if (updatedMaximumRSSI > MaxRssiValue) // If the value from the programmer is out of range, set it to 11.
                {
                    updatedMaximumRSSI = FixedRssiValue;
                }

                XmlText dataIndexText = retVal.CreateTextNode(channelDataResults.Value.DataSetIndex.ToString(CultureInfo.InvariantCulture));
                XmlText trimAndTuneResultsCodeText = retVal.CreateTextNode(channelDataResults.Value.TrimTuneResultCode.ToString(CultureInfo.InvariantCulture));
                XmlText minRSSIAverageText = retVal.CreateTextNode(updatedAverageRSSI.ToString(CultureInfo.InvariantCulture));
                XmlText avgRSSIAverageText = retVal.CreateTextNode(updatedAverageRSSI.ToString(CultureInfo.InvariantCulture));
                XmlText maxRSSIAverageText = retVal.CreateTextNode(updatedAverageRSSI.ToString(CultureInfo.InvariantCulture));
                XmlText minRSSIPeakText = retVal.CreateTextNode(updatedMaximumRSSI.ToString(CultureInfo.InvariantCulture));
                XmlText avgRSSIPeakText = retVal.CreateTextNode(updatedMaximumRSSI.ToString(CultureInfo.InvariantCulture));
                XmlText maxRSSIPeakText = retVal.CreateTextNode(updatedMaximumRSSI.ToString(CultureInfo.InvariantCulture));
                XmlText scoreText = retVal.CreateTextNode(updatedChannelQualityScore.ToString(CultureInfo.InvariantCulture));
                XmlText rankText = retVal.CreateTextNode(channelDataResults.Value.ChannelRank.ToString(CultureInfo.InvariantCulture));

                xmlChannelData.AppendChild(dataIndex);
                xmlChannelData.AppendChild(trimAndTuneResultsCode);
                xmlChannelData.AppendChild(minRSSIAverageElement);
                xmlChannelData.AppendChild(avgRSSIAverageElement);
                xmlChannelData.AppendChild(maxRSSIAverageElement);
                xmlChannelData.AppendChild(minRSSIPeakElement);
                xmlChannelData.AppendChild(avgRSSIPeakElement);
                xmlChannelData.AppendChild(maxRSSIPeakElement);
                xmlChannelData.AppendChild(scoreElement);
                xmlChannelData.AppendChild(rankElement);

                dataIndex.AppendChild(dataIndexText);
                trimAndTuneResultsCode.AppendChild(trimAndTuneResultsCodeText);
                minRSSIAverageElement.AppendChild(minRSSIAverageText);
                avgRSSIAverageElement.AppendChild(avgRSSIAverageText);
                maxRSSIAverageElement.AppendChild(maxRSSIAverageText);
                minRSSIPeakElement.AppendChild(minRSSIPeakText);
                avgRSSIPeakElement.AppendChild(avgRSSIPeakText);
                maxRSSIPeakElement.AppendChild(maxRSSIPeakText);
                scoreElement.AppendChild(scoreText);
                rankElement.AppendChild(rankText);
            }

            return retVal;
        }

        /// <summary>
        /// This method will attempt to log back into the programmer after a reset.
        /// </summary>
        private void AttemptReLogin()
        {
            // Sleeps ProgrammerResetTime, which defaults to 2000 ms, then tries to log in up to 30
            // times, 100 ms apart. With the default, the last attempt comes about 4.9 s after the
            // call. On success the device clock is set again.
            LogDebugEntry("Sharc2Programmer::AttemptReLogin - ENTER");

            // Add in a sleep to make sure the programmer as a chance to reset.
            Thread.Sleep((int)ProgrammerResetTime);

            int loopCounter = 0;
            bool retryLogin = true;

            while (retryLogin)
            {
                try
                {
                    LoginHandle = ProgrammerInterface.Login(((Sharc2ProgrammerHandle)Handle).DevicePath);
                    retryLogin = false;

                    LogInfoEntry("Sharc2Programmer::AttemptReLogin - Re-logged into the wireless programmer");

                    // Set the date and time on the programmer so that it corresponds to Zenrovio time. 
                    SetDateAndTimeOnTheProgrammer();
                }
                catch (Sharc2WirelessProgrammerSDKException)
                {
                    ++loopCounter;
                    // Each failed attempt leaves the handle at the sentinel. The 30th failure
                    // throws ProgrammerNotRespondingException.
                    LoginHandle = uint.MaxValue;
                    if (loopCounter == 30)
                    {
                        LogDebugEntry("Sharc2Programmer::AttemptReLogin - Re-login limit reached - Unable to re-login to the programmer.");
                        throw new ProgrammerNotRespondingException("Sharc2Programmer::AttemptReLogin - Re-login FAILURE");
                    }
                    Thread.Sleep(100);
                }
            }

            LogDebugEntry("Sharc2Programmer::AttemptReLogin - EXIT");
        }

        /// <summary>
        /// Reads bit 6 of the mask. For the default 0x50, (0x50 &amp; 0x40) &gt;&gt; 6 = 1, so FEC
        /// is on.
        /// </summary>
        private bool GetProgrammersCurrentFECSetting()
        {
            bool FECSetting = true;

            byte fecFlag = (Byte)(m_errorControlMask & 0x40);
            if (fecFlag >> 6 == 0)
            {
                FECSetting = false;
            }

            return FECSetting;
        }

        /// <summary>
        /// Reads bits 3 and 4: 0 means no CRC, 1 means 16-bit and 2 means 32-bit. The value 3 keeps
        /// the 32-bit default, and the mask setter never stores it.
        /// </summary>
        private STARCOM_PAYLOAD_CRCs GetProgrammersCurrentCRCSetting()
        {
            STARCOM_PAYLOAD_CRCs CRCSetting = STARCOM_PAYLOAD_CRCs.Size_32_bit;

            byte crcFlag = (byte)(m_errorControlMask & 0x18);
            switch (crcFlag >> 3)
            {
                case 0:
                    CRCSetting = STARCOM_PAYLOAD_CRCs.None;
                    break;
                case 1:
                    CRCSetting = STARCOM_PAYLOAD_CRCs.Size_16_bit;
                    break;
                case 2:
                    CRCSetting = STARCOM_PAYLOAD_CRCs.Size_32_bit;
                    break;
            }

            return CRCSetting;
        }

        /// <summary>
        /// Polls the device status by device path until it reports Ready. It gives up with
        /// ProgrammerNotRespondingException after 30 seconds, or at once if a status query fails.
        /// Polls run back to back with no pause between them.
        /// </summary>
        private void WaitForProgrammerToBeReady()
        {
            bool moreThanSignalsFailedWorkSoAddedThis = true;
            PROGRAMMER_OPERATIONAL_STATUS progStatus = PROGRAMMER_OPERATIONAL_STATUS.InitInProgress_NoChannelsAvailableForUse;
            DateTime endTime = DateTime.UtcNow.AddSeconds(30);

            LogDebugEntry("Sharc2Programmer::WaitForProgrammerToBeReady - ENTER");

            // Loop until the programmer is ready, the 30 second time limit is exceeded or the status query fails.
            while (moreThanSignalsFailedWorkSoAddedThis)
            {
                try
                {
                    progStatus = ProgrammerInterface.GetProgrammerStatus(((Sharc2ProgrammerHandle)Handle).DevicePath);
                    // Only Ready ends the loop. Every other status keeps polling until the
                    // deadline.
                    if (PROGRAMMER_OPERATIONAL_STATUS.Ready == progStatus)
                    {
                        moreThanSignalsFailedWorkSoAddedThis = false;
                    }
                    else
                    {
                        DateTime currentTime = DateTime.UtcNow;

                        if (currentTime.CompareTo(endTime) > 0)
                        {
                            LogErrorEntry("Sharc2Programmer::WaitForProgrammerToBeReady - Exceeded programmer wait time to be ready.");
                            throw new ProgrammerNotRespondingException("Sharc2Programmer::WaitForProgrammerToBeReady - Exceeded programmer wait time to be ready");
                        }
                    }
                }
                catch (Sharc2WirelessProgrammerSDKException ex)
                {
                    LogErrorEntry("Sharc2Programmer::WaitForProgrammerToBeReady - Get programmer status failure.", ex);
                    throw new ProgrammerNotRespondingException("Sharc2Programmer::WaitForProgrammerToBeReady - Get programmer status FAILURE", ex);
                }
            }

            LogDebugEntry("Sharc2Programmer::WaitForProgrammerToBeReady - EXIT");
        }

        /// <summary>
        /// Maps Off, CallForAllAids, CallForAllAidsPeriodic and ListenForSelfAnnouncePeriodic to
        /// the SDK's Off, On_Request, Periodic and Passive states. Any other mode throws.
        /// </summary>
        private AUTO_NODE_DISCOVERY_STATE ConvertNodeDiscoveryMode(DiscoveryMode nodeDiscoveryMode)
        {
            AUTO_NODE_DISCOVERY_STATE retVal = 0;

            switch (nodeDiscoveryMode)
            {
                case DiscoveryMode.Off:
                    retVal = AUTO_NODE_DISCOVERY_STATE.Off;
                    break;
                case DiscoveryMode.CallForAllAids:
                    retVal = AUTO_NODE_DISCOVERY_STATE.On_Request;
                    break;
                case DiscoveryMode.CallForAllAidsPeriodic:
                    retVal = AUTO_NODE_DISCOVERY_STATE.Periodic;
                    break;
                case DiscoveryMode.ListenForSelfAnnouncePeriodic:
                    retVal = AUTO_NODE_DISCOVERY_STATE.Passive;
                    break;
                default:
                    throw new ProgrammerException("Invalid node disocvery mode -> " + nodeDiscoveryMode.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// Exact inverse of the mapping above. Unknown SDK states throw a ProgrammerException.
        /// </summary>
        private DiscoveryMode ConvertNodeDiscoveryMode(AUTO_NODE_DISCOVERY_STATE nodeDiscoveryMode)
        {
            DiscoveryMode retVal = DiscoveryMode.Off;

            switch (nodeDiscoveryMode)
            {
                case AUTO_NODE_DISCOVERY_STATE.Off:
                    retVal = DiscoveryMode.Off;
                    break;
                case AUTO_NODE_DISCOVERY_STATE.On_Request:
                    retVal = DiscoveryMode.CallForAllAids;
                    break;
                case AUTO_NODE_DISCOVERY_STATE.Periodic:
                    retVal = DiscoveryMode.CallForAllAidsPeriodic;
                    break;
                case AUTO_NODE_DISCOVERY_STATE.Passive:
                    retVal = DiscoveryMode.ListenForSelfAnnouncePeriodic;
                    break;
                default:
                    throw new ProgrammerException("Invalid node disocvery mode -> " + nodeDiscoveryMode.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// Returns true when any node is already mapped to the channel's side, comparing each
        /// mapping value with the side converted to a byte. Non-side channels throw from the
        /// converter.
        /// </summary>
        private bool SessionActiveOnChannel(ProgrammerChannel progChannel)
        {
            bool anError = false;
            Dictionary<uint, byte> aidList = null;

            LogDebugEntry("Sharc2Programmer::SessionActiveOnChannel - ENTER");

            // Need to see if a hearing aid is already connected on the side requested.
            try
            {
                aidList = StarcomInterface.GetNodeSideMappings(LoginHandle);
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                LogErrorEntry("Sharc2Programmer::SessionActiveOnChannel - Get aids assigned failure.", ex);
                ProgrammerNotRespondingException anException = new ProgrammerNotRespondingException("Get aids assigned to a side failed.", ex);
                throw anException;
            }

            SIDE side = ConvertProgrammerChannel(progChannel);

            // Check to see if the side is already in use.
            foreach (KeyValuePair<uint, byte> keyValue in aidList)
            {
                if (keyValue.Value == (byte)side)
                {
                    anError = true;
                    break;
                }
            }

            LogDebugEntry("Sharc2Programmer::SessionActiveOnChannel - EXIT");

            return anError;
        }

        /// <summary>
        /// Set the date and time in the programmer, so that the embedded clock reflects Zenrovio's time. 
        /// </summary>
        private void SetDateAndTimeOnTheProgrammer()
        {
            try
            {
                // Whole seconds since the Unix epoch in UTC, truncated to uint, written to the
                // device clock. Failures are wrapped as ProgrammerNotRespondingException.
                TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);

                uint seconds = (uint)timeSpan.TotalSeconds;
                // Set the date and time on the programmer so that it corresponds to Zenrovio time.
                ProgrammerInterface.SetDateAndTime(LoginHandle, seconds);
            }
            catch (Sharc2WirelessProgrammerSDKException ex)
            {
                LogErrorEntry("Sharc2Programmer::SessionActiveOnChannel - Set date and time failure.", ex);
                ProgrammerNotRespondingException anException = new ProgrammerNotRespondingException("Set date and time failed.", ex);
                throw anException;
            }
        }

        /// <summary>
        /// Reads the firmware crash record during Open and saves it when non-empty. Every failure
        /// is logged at info level and ignored, so a crash-record problem never blocks opening.
        /// </summary>
        private void CaptureSharcFirmwareCrashDataRecord()
        {
            try
            {
                byte[] sharcFirmwareCrashDataRecord = null;

                sharcFirmwareCrashDataRecord = ProgrammerInterface.GetCrashDataRecord(LoginHandle);
                if (sharcFirmwareCrashDataRecord != null && sharcFirmwareCrashDataRecord.Length > 0)
                {
                    SaveSharcFirmwareCrashDataRecord(sharcFirmwareCrashDataRecord);
                }
            }
            catch (Exception ex)
            {
                LogInfoEntry("Sharc2Programmer::CaptureSharcFirmwareCrashDataRecord - Unable to read or save the Sharc Firmware crash data record.", ex);
                // Continue processing.
            }
        }

        /// <summary>
        /// Writes the record to a timestamped file, creating folders as needed. If the name already
        /// exists, a random number from 1 to 999 is appended after the extension, for example
        /// "...bin427". Failures are logged and ignored.
        /// </summary>
        private void SaveSharcFirmwareCrashDataRecord(byte[] crashDataRecord)
        {
            try
            {
                string sharcFirmwareLogFilePathAndFileName = GetPathAndFileForSharc();
                if (sharcFirmwareLogFilePathAndFileName != null)
                {
                    CreateAllFoldersInPath(Path.GetDirectoryName(sharcFirmwareLogFilePathAndFileName));

                    if (File.Exists(sharcFirmwareLogFilePathAndFileName))
                    {
                        Random random = new Random();
                        int randomNumber = random.Next(1, 1000);
                        sharcFirmwareLogFilePathAndFileName += Convert.ToString(randomNumber, CultureInfo.InvariantCulture);
                    }

                    BinaryWriter writer = new BinaryWriter(File.Create(sharcFirmwareLogFilePathAndFileName));
                    writer.Write(crashDataRecord);
                    writer.Flush();
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                LogInfoEntry("Sharc2Programmer::SaveSharcFirmwareCrashDataRecord - Unable to create the Sharc Firmware file path of file name or error writing to file.", ex);
                // Continue processing.
            }
        }

        /// <summary>
        /// Builds the full crash-record file name under local application data. "yyy" gives at
        /// least a three-digit year and "hh" with "tt" gives 12-hour time with an AM or PM marker.
        /// It returns null if building the path fails.
        /// </summary>
        private string GetPathAndFileForSharc()
        {
            string sharcFirmwareLogFilePathAndFileName = null;
            try
            {
                string sharcFirmwareLogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                sharcFirmwareLogFilePath = Path.Combine(sharcFirmwareLogFilePath, USBPROGRAMMER_LOG_CAPTURE_DIRECTORY);

                string sharcFirmwareLogFileName = string.Format(CultureInfo.InvariantCulture, SHARC_FIRMWARE_LOG_FILENAME_FORMAT, DateTime.Now.ToString("yyy.MM.dd_hh.mm.ss_tt", CultureInfo.InvariantCulture));
                sharcFirmwareLogFilePathAndFileName = Path.Combine(sharcFirmwareLogFilePath, sharcFirmwareLogFileName);
            }
            catch (Exception ex)
            {
                LogInfoEntry("Sharc2Programmer::GetPathAndFileForSharc - Unable to generate Sharc Firmware log file path and file name.", ex);
                // Continue processing.
            }

            return sharcFirmwareLogFilePathAndFileName;
        }

        /// <summary>
        /// Creates missing folders from the outermost missing parent inward. Null or empty paths
        /// and folders that already exist end the recursion.
        /// </summary>
        private static void CreateAllFoldersInPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            if (!Directory.Exists(path))
            {
                CreateAllFoldersInPath(Path.GetDirectoryName(path));
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Logs each field and the vendor data of every entry in the given dictionary at debug
        /// level.
        /// </summary>
        private void LogAidsDiscovered(Dictionary<uint, AidDiscoveryData> aidList)
        {
            AidDiscoveryData aidNodeData = null;

            foreach (KeyValuePair<uint, AidDiscoveryData> aidEntry in aidList)
            {
                aidNodeData = aidEntry.Value;
                LogDebugEntry("Sharc2Programmer::Sharc2Programmer - Aid Address -> " + aidEntry.Key.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("Sharc2Programmer::Sharc2Programmer - Aid AvgSignalLevel -> " + aidNodeData.AvgSignalLevel.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("Sharc2Programmer::Sharc2Programmer - Aid BatteryLevel -> " + aidNodeData.BatteryLevel.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("Sharc2Programmer::Sharc2Programmer - Aid BatteryPercent -> " + aidNodeData.BatteryPercent.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("Sharc2Programmer::Sharc2Programmer - Aid LastChannelID -> " + aidNodeData.LastChannelID.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("Sharc2Programmer::Sharc2Programmer - Aid NumRespOnHorzAntenna -> " + aidNodeData.NumRespOnHorzAntenna.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("Sharc2Programmer::Sharc2Programmer - Aid NumRespOnVertAntenna -> " + aidNodeData.NumRespOnVertAntenna.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("Sharc2Programmer::Sharc2Programmer - Aid SelfAnnounced -> " + aidNodeData.SelfAnnounced.ToString(CultureInfo.InvariantCulture));
                LogDebugEntry("Sharc2Programmer::Sharc2Programmer - Aid TimeSinceHeardFrom -> " + aidNodeData.TimeSinceHeardFrom.ToString(CultureInfo.InvariantCulture));
                LogDebugArray("Sharc2Programmer::Sharc2Programmer - Aid Vendor Data -> ", aidNodeData.VendorData.Length, aidNodeData.VendorData);
            }
        }

        /// <summary>
        /// Check the freq band for Super Profile A and change it if needed.
        /// </summary>
        /// <param name="freqBand">Current freqBand.</param>
        /// <returns>The Remapped freqBand.</returns>
        private byte RemapFrequencyBandForSuperProfileIfNeeded(byte freqBand)
        {
            // Check if Profile is A or B
            // If it is none of those, return the current sharc freqBand.
            if (freqBand != SUPER_PROFILE_A && freqBand != SUPER_PROFILE_B)
            {
                return freqBand;
            }

            // Get the current Hardware version details
            long hwVersion = 0;
            string hwDetails = GetHardwareVersion();
            string[] hwDetailSplits = hwDetails.Split(new char[] { '.' });
            if (hwDetailSplits.Length == 3)
            {
                // Parsed as decimal, so a hex string here throws FormatException.
                hwVersion = long.Parse(hwDetailSplits[2], CultureInfo.InvariantCulture);
            }

            // Check for Super profile A
            long prof_A_Tw = (hwVersion >> 28) & 0xF;
            prof_A_Tw = (prof_A_Tw == 0x0) ? 0x1 : prof_A_Tw;
            long prof_A_Sv = (hwVersion >> 24) & 0xF;
            prof_A_Sv = (prof_A_Sv == 0x0) ? 0x2 : prof_A_Sv;

            if (prof_A_Tw == 0x1 && prof_A_Sv == 0x2)
            {
                freqBand = SUPER_PROFILE_A;
            }
            else
            {
                // If the bit decoding does not match, check for Super profile B
                if (prof_A_Tw == 0xF && prof_A_Sv == 0xE)
                {
                    freqBand = SUPER_PROFILE_B;
                }
            }

            return freqBand;
        }
        #endregion

        #region Private Class Variables

        /// <summary>
        /// ProtocolDriver object that is used to support the current protocol in use
        /// </summary>
        protected IProtocolDriver ProtocolDriver
        {
            // Stored in the base class field. InitializeProtocol sets it, and the data and status
            // methods require it to be non-null.
            get { return m_ProtocolDriver; }
            set { m_ProtocolDriver = value; }
        }

        private bool ProgrammerOpen
        {
            get { return m_ProgrammerOpen; }
            set { m_ProgrammerOpen = value; }
        }
        private ISharc2Programmer ProgrammerInterface
        {
            get { return m_ProgrammerInterface; }
            set { m_ProgrammerInterface = value; }
        }

        private ISharc2Starcom StarcomInterface
        {
            get { return m_StarcomInterface; }
            set { m_StarcomInterface = value; }
        }

        private ISharc2WirelessDebug WirelessDebugInterface
        {
            get { return m_WirelessDebugInterface; }
            set { m_WirelessDebugInterface = value; }
        }

        private Sharc2ChannelMap LogicalChannelMap
        {
            get { return m_LogicalChannelMap; }
            set { m_LogicalChannelMap = value; }
        }

        private uint HARespWaitTime
        {
            get { return m_HARespWaitTime; }
            set { m_HARespWaitTime = value; }
        }

        /// <summary>
        /// Returns if the eval board is connected with a Sharc cable.
        /// </summary>
        /// <remarks>
        /// The Evaluation board can be connected to the Sharc with a cable or piggy back on the Sharc
        /// programming boards. This property returns true if it is connected with a cable.
        /// </remarks>
        public bool EvaluationBoardConnectedToSharcWithCable
        {
            // Publicly settable, but each Open overwrites it from the wireless parameters before
            // the radio is configured.
            get { return m_EvaluationBoardConnectedToSharcWithCable; }
            set { m_EvaluationBoardConnectedToSharcWithCable = value; }
        }

        private ushort LastTimeHeardFromThreshold
        {
            get { return m_LastTimeHeardFromThreshold; }
            set { m_LastTimeHeardFromThreshold = value; }
        }

        private uint DiscoveredNodeAgeOutTime
        {
            get { return m_DiscoveredNodeAgeOutTime; }
            set { m_DiscoveredNodeAgeOutTime = value; }
        }

        private uint ProgrammerResetTime
        {
            get { return m_ProgrammerResetTime; }
            set { m_ProgrammerResetTime = value; }
        }
        #endregion

        #region IWirelessProgrammerDebug Members

        void IWirelessProgrammerDebug.EnableLogging(bool EnableLogging, ushort FirmwareLoggingLevel)
        {
            // Device logging is forced on before the debug interface is toggled, even when
            // EnableLogging is false.
            this.EnableLogging(true);
            WirelessDebugInterface.EnableLogging(EnableLogging, FirmwareLoggingLevel);
        }

        void IWirelessProgrammerDebug.EnableLogging(bool EnableLogging)
        {
            this.EnableLogging(true);
            WirelessDebugInterface.EnableLogging(EnableLogging);
        }

        ushort IWirelessProgrammerDebug.FirmwareLoggingLevel
        {
            get { return WirelessDebugInterface.FirmwareLoggingLevel; }
        }

        bool IWirelessProgrammerDebug.IsLoggingEnabled
        {
            get { return WirelessDebugInterface.IsLoggingEnabled; }
        }

        XmlDocument IWirelessProgrammerDebug.GetUSBWirelesssProgrammerConfiguration()
        {
            // Loads the programmer configuration file from the engineering SDK configuration
            // folder. When the file does not exist, an empty document with no root element is
            // returned.
            string sharcConfigFileNameAndPath = Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), USBPROGRAMMERCONFIG_XML_FILENAME);
            XmlDocument sharcConfigXML = new XmlDocument();
            // External resources are not resolved, on both the document and the reader, so
            // references in the file are not fetched while loading.
            sharcConfigXML.XmlResolver = null;
            if (File.Exists(sharcConfigFileNameAndPath))
            {
                using (XmlTextReader sharcConfigReader = new XmlTextReader(File.Open(sharcConfigFileNameAndPath, FileMode.Open)))
                {
                    sharcConfigReader.XmlResolver = null;
                    sharcConfigXML.Load(sharcConfigReader);
                }
            }
            return sharcConfigXML;
        }


        #endregion

    }
    #endregion
}
