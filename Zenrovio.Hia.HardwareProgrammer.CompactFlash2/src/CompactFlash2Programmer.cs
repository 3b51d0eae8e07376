/*
 * Drives a CompactFlash2 programmer box through the static CFII_Interop calls and exposes it as an
 * IProgrammer. The expected order is Configure with a CompactFlash2ProgrammerHandle, then Open,
 * then InitializeProtocol with the SSI protocol, then SetActiveChannel and the
 * GetInputData/SetOutputData transfers. The transfers and connection checks throw while the box is
 * closed or no protocol driver exists. Interop failures are logged with TranslateCFIIError text, a
 * communication code is stored in m_ErrorCode for ErrorCode/GetError, and the exception is
 * rethrown wrapped, mostly as ProgrammerNotRespondingException. State shared across calls is the
 * open flag, the protocol driver, the base active channel and the last error code.
 */
using Microsoft.Win32;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.HardwareProgrammer.HardwareProgrammerCompactFlash2Interop;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;


namespace Zenrovio.Hia.HardwareProgrammer.CompactFlash2
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CompactFlash2Programmer : ProgrammerBase, IProgrammer
    {
        /// <summary>
        /// One logger shared by every instance; all entries go through the Log* helpers below,
        /// which prefix the calling thread's name.
        /// </summary>
        private readonly static log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(CompactFlash2Programmer));

        /// <summary>
        /// Mirrors the interop error constants one to one, so casting a
        /// ProgrammerCommunicationError value to this type keeps its number. A code outside the
        /// list still casts and is stored, and ErrorCode returns it unchanged.
        /// </summary>
        public enum CFII_Errors
        {
            noError = CFII_Interop.CFII_ERR_NO_ERROR,
            errDSCommTimeout = CFII_Interop.CFII_ERR_DS_COMM_TIMEOUT,
            errDSComm = CFII_Interop.CFII_ERR_DS_COMM,
            errDSBadData = CFII_Interop.CFII_ERR_DS_BAD_DATA,
            errDSOpen = CFII_Interop.CFII_ERR_DS_OPEN,
            errDSReload = CFII_Interop.CFII_ERR_DS_RELOAD,
            errDSOutOfMemory = CFII_Interop.CFII_ERR_DS_OUT_OF_MEMORY,
            errDSTaskFailure = CFII_Interop.CFII_ERR_DS_TASK_FAILURE,
            errDSParam = CFII_Interop.CFII_ERR_DS_PARAM
        }

        /// <summary>
        /// Values written to CFII_Interop.CFIISide; LEFT matches channel 0 and RIGHT matches
        /// channel 1 in SetActiveChannel.
        /// </summary>
        enum CFII_Side
        {
            LEFT = 0,
            RIGHT = 1
        };

        /// <summary>
        /// Flag values are distinct powers of two (1, 2, 4, 8), so several can be combined with
        /// bitwise OR; DEBUG_NONE is zero.
        /// </summary>
        enum CFII_Debugging
        {
            DEBUG_NONE = 0,
            DEBUG_CALLS = 1,
            DEBUG_TIMEOUTS = 2,
            DEBUG_EXTRA = 4,
            DEBUG_MESSAGE  = 8
        };

        public enum I2CTransferSize
        {
            Maximum = 1450
        }

        #region Public Interface
        #region Private Windoze Methods
        /// <summary>
        /// Thread.Name is null for an unnamed thread; concatenating null in getPreamble yields an
        /// empty string, so the preamble is then just " - ".
        /// </summary>
        string getThreadName()
        {
            Thread thread = Thread.CurrentThread;
            return thread.Name;
        }

        string getPreamble()
        {
            string preamble = getThreadName() + " - ";
            return preamble;
        }

        /// <summary>
        /// Checks the level first so the preamble string is only built when info logging is on; the
        /// overload below also attaches the exception to the entry.
        /// </summary>
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled) m_log.Info( getPreamble() + message);
        }

        private void LogInfoEntry(string message, System.Exception e)
        {
            if (m_log.IsInfoEnabled) m_log.Info( getPreamble() + message, e);
        }
         
        /// <summary>
        /// Formats the first dataLength bytes as two-digit upper-case hex separated by commas,
        /// after a single 0x prefix; for bytes 0x0A, 0xFF and length 2 the tail reads "Data -&gt;
        /// 0x0A,FF". dataLength must not exceed theArray.Length, and a length of 0 logs an empty
        /// list. Only runs when info logging is enabled, since the string is grown byte by byte.
        /// </summary>
        private void LogInfoArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsInfoEnabled)
            {
                string arrayText = "";
                for (int i = 0; i < dataLength; i++) 
                {
                    arrayText += theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                        arrayText += ",";
                }
                m_log.Info( getPreamble() + sText + " - Length" + " -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data" + " -> 0x" + arrayText);
            }
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled) m_log.Debug( getPreamble() + message);
        }

        private void LogDebugEntry(string message, System.Exception e)
        {
            if (m_log.IsDebugEnabled) m_log.Debug( getPreamble() + message, e);
        }

        /// <summary>
        /// Same formatting as LogInfoArray but at debug level; GetInputData and SetOutputData use
        /// it to dump each successful transfer.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string arrayText = "";
                for (int i = 0; i < dataLength; i++)
                {
                    arrayText += theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                        arrayText += ",";
                }
                m_log.Debug( getPreamble() + sText + " - Length" + " -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data" + " -> 0x" + arrayText);
            }
        }

        /// <summary>
        /// Error entries are written by every catch block before the exception is wrapped and
        /// rethrown.
        /// </summary>
        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled) m_log.Error( getPreamble() + message);
        }

        private void LogErrorEntry(string message, System.Exception e)
        {
            if (m_log.IsErrorEnabled) m_log.Error( getPreamble() + message,e);
        }
        #endregion
        #region Construction
        /// <summary>
        /// Nothing talks to the hardware here; the box is only opened by Open.
        /// </summary>
        public CompactFlash2Programmer() : base(ProgrammerType.CompactFlash2)
        {
            ProgrammerHandle = null;
            
            // m_ErrorCode is only read through ErrorCode, which returns 0 anyway until Open
            // succeeds.
            m_ErrorCode         = CFII_Errors.noError;
            ProgrammerOpen      = false;

            SetDeviceAddress(64);
        }

        #endregion

        #region IProgrammer Members
        /// <summary>
        /// Returns true or throws, never false: a ping that does not throw means the box answered.
        /// Calling this before Open and InitializeProtocol also throws
        /// ProgrammerNotRespondingException, the same type used for a failed ping.
        /// </summary>
        public override bool IsProgrammerConnected()
        {
            bool isConnected = false;

            LogDebugEntry("CompactFlash2Programmer::IsProgrammerConnected - ENTER");

            if (null != ProtocolDriver && ProgrammerOpen)
            {
                try
                {
                    CFII_Interop.CFII_Ping(); // If this does not throw we have a programmer.
                    isConnected = true;
                }
                catch (ProgrammerException ex)
                {
                    LogErrorEntry("CompactFlash2Programmer::IsProgrammerConnected - Exception", ex);
                    // Only communication exceptions carry a CFII code; other ProgrammerExceptions
                    // are wrapped without changing m_ErrorCode.
                    if (ex is ProgrammerCommunicationException)
                    {
                        ProgrammerCommunicationException ce = (ProgrammerCommunicationException)ex;
                        LogErrorEntry("CompactFlash2Programmer::IsProgrammerConnected - ProgrammerCommunicationException Error Code" + " -> " + CompactFlash2Programmer.TranslateCFIIError(ce.ProgrammerCommunicationError));
                        m_ErrorCode = (CFII_Errors)ce.ProgrammerCommunicationError;
                    }

                    ProgrammerNotRespondingException pnr = new ProgrammerNotRespondingException("Programmer Communication Error.", ex);
                    throw pnr;
                }
            }
            else
            {
                LogErrorEntry("CompactFlash2Programmer::IsProgrammerConnected - Error: Programmer Not Open/Initialized.");

                ProgrammerNotRespondingException pnr = new ProgrammerNotRespondingException("Programmer Not Open/Initialized.", null);
                throw pnr;
            }

            LogDebugEntry("CompactFlash2Programmer::IsProgrammerConnected - EXIT");
            return( isConnected );
        }

        /// <summary>
        /// Unlike IsProgrammerConnected, a failure on the wire reports false rather than throwing.
        /// The active protocol driver's Identify returning nonzero means an instrument answered on
        /// that channel, and a ProgrammerException means none did. Only a missing driver or a
        /// closed box throws.
        /// </summary>
        public override bool IsInstrumentConnected(ulong channel)
        {
            bool isConnected = false;

            LogDebugEntry("CompactFlash2Programmer::IsInstrumentConnected - ENTER");

            if (null != ProtocolDriver && ProgrammerOpen)
            {
                IProtocolDriver activeDriver = GetActiveProtocolDriver();
                try
                {
                    int identity = activeDriver.Identify(channel);
                    if (identity != 0)
                    {
                        LogInfoEntry("CompactFlash2Programmer::IsInstrumentConnected - Aid Present on channel - " + channel.ToString(CultureInfo.InvariantCulture));
                        isConnected = true;
                    }
                }
                catch (ProgrammerException)
                {
                    LogDebugEntry("CompactFlash2Programmer::IsInstrumentConnected - Caught Exception - No Aid");
                    isConnected = false;
                }
            }
            else
            {
                throw new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
            }

            LogDebugEntry("CompactFlash2Programmer::IsInstrumentConnected - EXIT");
            return( isConnected );
        }

        /// <summary>
        /// Accepts only a CompactFlash2ProgrammerHandle; any other handle type is rejected with
        /// ArgumentOutOfRangeException and the previously stored handle is kept.
        /// </summary>
        public override void Configure(ProgrammerHandle handle)
        {
            LogDebugEntry("CompactFlash2Programmer::Configure - ENTER");

            if (null != handle && handle is CompactFlash2ProgrammerHandle)
            {
                ProgrammerHandle = (CompactFlash2ProgrammerHandle)handle;
            }
            else
            {
                string errorMessage = string.Format(
                    CultureInfo.InvariantCulture, 
                    "Expected type CompactFlash2ProgrammerHandle. Received {0}", 
                    handle.ToString());
                
                throw new ArgumentOutOfRangeException(errorMessage);
            }

            LogDebugEntry("CompactFlash2Programmer::Configure - EXIT");
        }

        /// <summary>
        /// Discards any existing driver and resets the protocol id before building the new one, so
        /// a failed call leaves no driver and later data calls throw instead of using a stale one.
        /// Only the SSI protocol is accepted.
        /// </summary>
        public override void InitializeProtocol(ProtocolIdentifier ProtocolID)
        {
            LogDebugEntry("CompactFlash2Programmer::InitializeProtocol - ENTER");

            // Clean up (if needed).
            if (null != ProtocolDriver)
            {
                ProtocolDriver = null;
                m_ProtocolId = ProtocolIdentifier.Protocol_None;
            }

           
            if( ProtocolID == ProtocolIdentifier.Protocol_SSI)
            {
                ProtocolDriver = new CompactFlash2SSI(this);
                if (null == ProtocolDriver)
                {
                    throw new ProgrammerException("CompactFlash2 SSI Protocol Creation Failed", null);
                }
                // A driver whose Initialize returns false is dropped before throwing, keeping
                // ProtocolDriver null and m_ProtocolId at Protocol_None.
                if (false == ProtocolDriver.Initialize())
                {
                    ProtocolDriver = null;
                    throw new ProgrammerException("CompactFlash2 SSI Protocol Initialization Failed", null);
                }
                // The protocol id is recorded only after Initialize succeeds.
                m_ProtocolId = ProtocolIdentifier.Protocol_SSI;
            }
            else
            {
                throw new ProgrammerException("Unsupported Protocol ID: " + ProtocolID.ToString(), null);
            }

            LogDebugEntry("CompactFlash2Programmer::InitializeProtocol - EXIT");
        }


        /// <summary>
        /// Returns the fixed pair whether or not the box is open or an instrument is attached;
        /// these are the only values SetActiveChannel accepts.
        /// </summary>
        public override ulong[] GetActiveChannels()
        {
            // Only return channels that are valid: Channel 0 (Left) and Channel 1 (Right). 
            ulong[] activeChannels = {0,1};

            return activeChannels;
        }

        /// <summary>
        /// If the interop close throws, the error code is recorded and ProgrammerOpen stays true,
        /// and the channel reset at the end is skipped because the wrapped exception leaves first.
        /// Calling this while closed only resets the channel.
        /// </summary>
        public override void Close()
        {
            LogDebugEntry("CompactFlash2Programmer::Close - ENTER");

            if (ProgrammerOpen)
            {
                try
                {
                    CFII_Interop.CFII_Close();
                }
                catch (ProgrammerException ex)
                {
                    LogErrorEntry("CompactFlash2Programmer::Close - Exception", ex);
                    if (ex is ProgrammerCommunicationException)
                    {
                        ProgrammerCommunicationException ce = (ProgrammerCommunicationException)ex;
                        LogErrorEntry("CompactFlash2Programmer::Close - ProgrammerCommunicationException Error Code" + " -> " + CompactFlash2Programmer.TranslateCFIIError(ce.ProgrammerCommunicationError));
                        m_ErrorCode = (CFII_Errors)ce.ProgrammerCommunicationError;
                    }

                    ProgrammerNotRespondingException pnr = new ProgrammerNotRespondingException("Programmer Close Error.", ex);
                    throw pnr;
                }

                // The flag is cleared and the stored error reset only when the close call
                // succeeded.
                ProgrammerOpen = false;
                this.m_ErrorCode = CFII_Errors.noError;
            }

            // uint.MaxValue matches neither 0 nor 1, so the first SetActiveChannel after reopening
            // always writes the side to the box.
            base.SetActiveChannel(uint.MaxValue);
            LogDebugEntry("CompactFlash2Programmer::Close - EXIT");
        }

        /// <summary>
        /// Does nothing when the box is already open, so repeated calls leave it as it is.
        /// </summary>
        public override void Open(CancellationToken cancellationToken = default(CancellationToken))
        {
            LogDebugEntry("CompactFlash2Programmer::Open - ENTER");
            try
            {
                if (!ProgrammerOpen)
                {
                    CFII_Interop.CFII_Open();
                    // Set only after CFII_Open returns. The log arguments below are built before
                    // LogDebugEntry checks the level, so the four version properties are read on
                    // every open. If one of those reads throws a ProgrammerException, the catch
                    // wraps it while ProgrammerOpen is already true.
                    ProgrammerOpen = true;
                    LogDebugEntry("CompactFlash2Programmer::Open - Programmer Hardware Revision" + " -> 0x" + CFII_Interop.CFIIHardwareRev.ToString("X8", CultureInfo.InvariantCulture));
                    LogDebugEntry("CompactFlash2Programmer::Open - Programmer Serial Number" + " -> 0x" + CFII_Interop.CFIISerialNumber.ToString("X8", CultureInfo.InvariantCulture));
                    LogDebugEntry("CompactFlash2Programmer::Open - Programmer App Version" + " -> 0x" + CFII_Interop.CFIIAppVersion.ToString("X8", CultureInfo.InvariantCulture));
                    LogDebugEntry("CompactFlash2Programmer::Open - Programmer Boot Version" + " -> 0x" + CFII_Interop.CFIIBootVersion.ToString("X8", CultureInfo.InvariantCulture));
                    
                }
            }
            catch (ProgrammerException ex)
            {
                LogErrorEntry("CompactFlash2Programmer::Open - Exception", ex);
                if (ex is ProgrammerCommunicationException)
                {
                    ProgrammerCommunicationException ce = (ProgrammerCommunicationException)ex;
                    LogErrorEntry("CompactFlash2Programmer::Open - ProgrammerCommunicationException Error Code" + " -> " + CompactFlash2Programmer.TranslateCFIIError(ce.ProgrammerCommunicationError));
                    m_ErrorCode = (CFII_Errors)ce.ProgrammerCommunicationError;
                }

                ProgrammerNotRespondingException pnr = new ProgrammerNotRespondingException("Programmer Open Error.", ex);
                throw pnr;
            }
            LogDebugEntry("CompactFlash2Programmer::Open - EXIT");
        }

        #region Properties
        /// <summary>
        /// Null until Configure succeeds.
        /// </summary>
        public override ProgrammerHandle Handle
        {
            get { return m_programmerHandle; }
        }
        #endregion

        /// <summary>
        /// The hardware side is written only when the channel changes. The base channel is set
        /// before the box is told; if the interop call throws, ActiveChannel is reset so the next
        /// call writes the side again.
        /// </summary>
        public override void SetActiveChannel(ulong channel)
        {
            LogDebugEntry("CompactFlash2Programmer::SetActiveChannel - ENTER");
            // Channels other than 0 and 1 are rejected before any state changes; asking for the
            // current channel is a no-op with no hardware write.
            if (channel == 0 || channel == 1)
            {
                if (channel != ActiveChannel)
                {
                    base.SetActiveChannel(channel);
                    try
                    {
                        if (0 == channel)
                        {
                            CFII_Interop.CFIISide = (ushort)CFII_Side.LEFT;

                        }
                        else
                        {
                            CFII_Interop.CFIISide = (ushort)CFII_Side.RIGHT;
                        }
                        LogDebugEntry("CompactFlash2Programmer::SetActiveChannel - Channel set to" + " -> 0x" + channel.ToString("X2", CultureInfo.InvariantCulture));
                    }
                    catch (ProgrammerException ex)
                    {
                        base.SetActiveChannel(uint.MaxValue);
                        LogErrorEntry("CompactFlash2Programmer::SetActiveChannel - Exception", ex);
                        if (ex is ProgrammerCommunicationException)
                        {
                            ProgrammerCommunicationException ce = (ProgrammerCommunicationException)ex;
                            LogErrorEntry("CompactFlash2Programmer::SetActiveChannel - ProgrammerCommunicationException Error Code" + " -> " + CompactFlash2Programmer.TranslateCFIIError(ce.ProgrammerCommunicationError));
                            m_ErrorCode = (CFII_Errors)ce.ProgrammerCommunicationError;
                        }

                        ProgrammerNotRespondingException pnr = new ProgrammerNotRespondingException("Programmer SetActiveChannel Error.", ex);
                        throw pnr;
                    }
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("ActiveChannel = " + channel.ToString(CultureInfo.InvariantCulture));
            }
            LogDebugEntry("CompactFlash2Programmer::SetActiveChannel - EXIT");
        }

        /// <summary>
        /// Returns null when the box is closed or an EngineeringException is raised, whereas the
        /// firmware and hardware getters return an empty string in those cases. The value is the
        /// serial number as eight upper-case hex digits, so 0x1234 becomes "00001234".
        /// </summary>
        public override string GetSerialNumber()
        {
            string serialNumberString = null;
            LogDebugEntry("CompactFlash2Programmer::GetSerialNumber - ENTER");
            try
            {
                if (ProgrammerOpen)
                {
                    serialNumberString = CFII_Interop.CFIISerialNumber.ToString("X8", CultureInfo.InvariantCulture);
                }
            }
            catch (EngineeringException)
            {
            }
            LogDebugEntry("CompactFlash2Programmer::SetSerialNumer - EXIT");
            return( serialNumberString );
        }

        /// <summary>
        /// Formats the whole application version word as eight hex digits; it is not split into
        /// major and minor as in GetProgrammerVersionInfo.
        /// </summary>
        public override string GetFirmwareVersion()
        {
            string firmwareVersion = string.Empty;
            LogDebugEntry("CompactFlash2Programmer::GetFirmwareVersion - ENTER");
            try
            {
                if( ProgrammerOpen )
                {
                    firmwareVersion = CFII_Interop.CFIIAppVersion.ToString("X8", CultureInfo.InvariantCulture);
                }
            }
            catch (EngineeringException)
            {
            }
            LogDebugEntry("CompactFlash2Programmer::GetFirmwareVersion - EXIT");
            return( firmwareVersion );
        }

        /// <summary>
        /// Hex of the whole hardware revision word, or an empty string when the box is closed or
        /// the read raises an EngineeringException.
        /// </summary>
        public override string GetHardwareVersion()
        {
            string hardwareVersion = string.Empty;
            LogDebugEntry("CompactFlash2Programmer::GetHardwareVersion - ENTER");
            try
            {
                if (ProgrammerOpen)
                {
                    hardwareVersion = CFII_Interop.CFIIHardwareRev.ToString("X8", CultureInfo.InvariantCulture);
                }
            }
            catch (EngineeringException)
            {
            }
            LogDebugEntry("CompactFlash2Programmer::GetHardwareVersion - EXIT");
            return (hardwareVersion);
        }

        /// <summary>
        /// Splits each packed version word into bit fields. Throws
        /// ProgrammerInitializationException when the box is closed, rather than returning an empty
        /// dictionary.
        /// </summary>
        public override Dictionary<string, Version> GetProgrammerVersionInfo()
        {
            Dictionary<string, Version> versionDictionary = new Dictionary<string, Version>();
            LogDebugEntry("CompactFlash2Programmer::GetProgrammerVersionInfo - ENTER");

            if( ProgrammerOpen)
            {
                try
                {
                    // Application version: major is bits 24 to 31 and minor is bits 8 to 23, and
                    // bits 0 to 7 are dropped. For 0x01020304, major is 1 and minor is 0x0203,
                    // which is 515.
                    uint ver = CFII_Interop.CFIIAppVersion;
                    uint major = (ver >> 24) & 0xff;
                    uint minor = (ver >> 8) & 0xffff;
                    Version appVersion = new Version((Int32)major, (Int32)minor);
                    
                    // Boot loader version: major is bits 8 to 15 and minor comes out 0, so
                    // 0x00000312 gives 3.0.
                    ver = CFII_Interop.CFIIBootVersion;
                    major = (ver >> 8) & 0xff;
                    minor = (ver) & 0x0;
                    Version bootVersion = new Version((Int32)major, (Int32)minor);

                    // Hardware version: major is the low byte and minor comes out 0, so 0x00000105
                    // gives 5.0.
                    ver = CFII_Interop.CFIIHardwareRev;
                    major = (ver) & 0xff;
                    minor = (ver) & 0x0;
                    Version hwVersion = new Version((Int32)major, (Int32)minor);

                    // The dictionary is returned only when all three reads succeed; a failed read
                    // throws before any entry is added.
                    versionDictionary.Add("Application", appVersion);
                    versionDictionary.Add("BootLoader", bootVersion);
                    versionDictionary.Add("Hardware", hwVersion);
                }
                catch (ProgrammerException ex)
                {
                    LogErrorEntry("CompactFlash2Programmer::GetProgrammerVersionInfo - Exception", ex);
                    if (ex is ProgrammerCommunicationException)
                    {
                        ProgrammerCommunicationException ce = (ProgrammerCommunicationException)ex;
                        LogErrorEntry("CompactFlash2Programmer::SetActiveChannel - ProgrammerCommunicationException Error Code" + " -> " + CompactFlash2Programmer.TranslateCFIIError(ce.ProgrammerCommunicationError));
                        m_ErrorCode = (CFII_Errors)ce.ProgrammerCommunicationError;
                    }

                    ProgrammerNotRespondingException pnr = new ProgrammerNotRespondingException("Programmer GetProgrammerVersionInfo Error.", ex);
                    throw pnr;
                }
            }
            else
            {
                throw new ProgrammerInitializationException("Programmer is not open.");
            }
            LogDebugEntry("CompactFlash2Programmer::GetProgrammerVersionInfo - EXIT");
            return( versionDictionary );
        }
        
        /// <summary>
        /// Returns true or throws. The device id is masked to its low 7 bits, so Convert.ToByte
        /// always gets 0 to 127. Offset and length are cast to ushort, so callers must keep them
        /// within 0 to 65535 and length within data. After a successful read, the same buffer is
        /// passed on to the base implementation.
        /// </summary>
        public override bool GetInputData(int bufferOffset, int length, byte[] data)
        {
            Boolean status = false;
            LogDebugEntry("CompactFlash2Programmer::GetInputData - ENTER");

            if (null != ProtocolDriver && ProgrammerOpen)
            {
                // Read the Data
                try
                {
                   CFII_Interop.CFII_ReadData(Convert.ToByte(DeviceId & 0x7F), (ushort)bufferOffset, data, (ushort)length);
                    status = true;
                    LogDebugArray("CompactFlash2Programmer::GetInputData", length, data);
                }
                catch (ProgrammerException ex)
                {
                    // Only ProgrammerException is caught; any other exception from the read leaves
                    // unwrapped and without logging.
                    LogDebugEntry("CompactFlash2Programmer::GetInputData - Exception", ex);
                    if (ex is ProgrammerCommunicationException)
                    {
                        ProgrammerCommunicationException ce = (ProgrammerCommunicationException)ex;
                        LogErrorEntry("CompactFlash2Programmer::GetInputData - ProgrammerCommunicationException Error Code" + " -> " + CompactFlash2Programmer.TranslateCFIIError(ce.ProgrammerCommunicationError));
                        m_ErrorCode = (CFII_Errors)ce.ProgrammerCommunicationError;

                        // The code is recorded before the switch, so ErrorCode reflects it
                        // whichever exception is thrown.
                        switch (ce.ProgrammerCommunicationError)                  
                        {
                            case CFII_Interop.CFII_ERR_DS_TASK_FAILURE:
                                // Aid is physically disconnected, CFII reports a failure.
                                ProtocolException pe = new ProtocolException( this.ActiveChannel, "Programmer GetInputData Error.", ex);
                                throw pe;
                            default:
                                ProgrammerNotRespondingException pnr = new ProgrammerNotRespondingException("Programmer GetInputData Error.", ex);
                                throw pnr;
                        }
                    }
                    else
                    {
                        // Non-communication ProgrammerExceptions carry no code, so m_ErrorCode
                        // keeps its previous value.
                        ProgrammerNotRespondingException pnr = new ProgrammerNotRespondingException("Programmer GetInputData Error.", ex);
                        throw pnr;
                    }
                }
            }
            else
            {
                throw new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
            }
            LogDebugEntry("CompactFlash2Programmer::GetInputData - EXIT");

            // status is always true here, because every failure path above throws.
            if (status)
            {
                base.GetInputData(bufferOffset, length, data);
            }

            return (status);
        }

        /// <summary>
        /// Same value as ErrorCode, so it is 0 while the box is closed.
        /// </summary>
        public override int GetError()
        {
            return ErrorCode;
        }

        /// <summary>
        /// Mirrors GetInputData for writes: the same address mask, the same ushort limits and the
        /// same mapping of task failure to ProtocolException tagged with the active channel. The
        /// base SetOutputData runs only after the write succeeded.
        /// </summary>
        public override bool SetOutputData(int bufferOffset, int length, byte[] data)
        {
            Boolean status = false;
            LogDebugEntry("CompactFlash2Programmer::SetOutputData - ENTER");
            
            if (null != ProtocolDriver && ProgrammerOpen)
            {
                // Write the Data
                try
                {
                    CFII_Interop.CFII_WriteData(Convert.ToByte(DeviceId & 0x7F), (ushort)bufferOffset, data, (ushort)length);
                    status = true;
                    LogDebugArray("CompactFlash2Programmer::SetOutputData",length,data);
                }
                catch (ProgrammerException ex)
                {
                    LogDebugEntry("CompactFlash2Programmer::SetOutputData - Exception", ex);
                    if (ex is ProgrammerCommunicationException)
                    {
                        ProgrammerCommunicationException ce = (ProgrammerCommunicationException)ex;
                        LogErrorEntry("CompactFlash2Programmer::SetOutputData - ProgrammerCommunicationException Error Code" + " -> " + CompactFlash2Programmer.TranslateCFIIError(ce.ProgrammerCommunicationError));
                        m_ErrorCode = (CFII_Errors)ce.ProgrammerCommunicationError;
                        switch (ce.ProgrammerCommunicationError)
                        {
                            case CFII_Interop.CFII_ERR_DS_TASK_FAILURE:
                                // Aid is physically disconnected, CFII reports a failure.
                                ProtocolException pe = new ProtocolException(this.ActiveChannel, "Programmer SetOutputData Error.", ex);
                                throw pe;
                            default:
                                ProgrammerNotRespondingException pnr = new ProgrammerNotRespondingException("Programmer SetOutputData Error.", ex);
                                throw pnr;
                        }
                    }
                    else
                    {
                        ProgrammerNotRespondingException pnr = new ProgrammerNotRespondingException("Programmer SetOutputData Error.", ex);
                        throw pnr;
                    }
                }
            }
            else
            {
                throw new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
            }

            if (status)
            {
                base.SetOutputData(bufferOffset, length, data);
            }
            LogDebugEntry("CompactFlash2Programmer::SetOutputData - EXIT");
            return (status);
        }

        /// <summary>
        /// Holds the last communication error recorded by a catch block. It is cleared only by the
        /// constructor and a successful Close, so a later successful transfer does not reset it.
        /// Reports 0 while the box is closed, whatever was stored.
        /// </summary>
        public override int ErrorCode
        {
            get 
            {
                if (ProgrammerOpen)
                {
                    return (int)m_ErrorCode;
                }
                else
                {
                    return 0;   // Set to 0 becuase no communication error could ever occur if the programmer is not open.
                }
            }
        }

        /// <summary>
        /// Static so catch blocks and callers can turn a raw interop code into log text; any code
        /// outside the nine known constants yields "Invalid CFII Error Code."
        /// </summary>
        public static string TranslateCFIIError(Int32 errorCFII)
        {
            string errorString = "";

            switch (errorCFII)
            {
                case CFII_Interop.CFII_ERR_NO_ERROR:
                    errorString = "Function call was successful.";
                    break;
                case CFII_Interop.CFII_ERR_DS_BAD_DATA:
                    errorString = "Received data from programmer but data was not as expected.";    
                    break;
                case CFII_Interop.CFII_ERR_DS_COMM:
                    errorString = "Serial Port driver error.";    
                    break;
                case CFII_Interop.CFII_ERR_DS_COMM_TIMEOUT:
                    errorString = "Unable to communicate with the programmer.";    
                    break;
                case CFII_Interop.CFII_ERR_DS_OPEN:
                    errorString = "Unable to open/initialize the programmer.";    
                    break;
                case CFII_Interop.CFII_ERR_DS_OUT_OF_MEMORY:
                    errorString = "DLL was unable to allocate the needed memory.";    
                    break;
                case CFII_Interop.CFII_ERR_DS_PARAM:
                    errorString = "One or more parameters passed to the function was invalid.";    
                    break;
                case CFII_Interop.CFII_ERR_DS_RELOAD:
                    errorString = "Unable to update firmware in the programmer.";    
                    break;
                case CFII_Interop.CFII_ERR_DS_TASK_FAILURE:
                    errorString = "The programmer reported that the requested task has failed.";    
                    break;
                default:
                    errorString = "Invalid CFII Error Code.";
                    break;
            }

            return errorString;
        }

        #endregion
        #endregion
        #region Private Methods and Properties
        /// <summary>
        /// Null means no protocol has been initialized; GetInputData, SetOutputData and both
        /// connection checks throw in that state.
        /// </summary>
        protected IProtocolDriver ProtocolDriver
        {
            get { return m_ProtocolDriver; }
            set { m_ProtocolDriver = value; }
        }

        /// <summary>
        /// True from a successful CFII_Open until a successful CFII_Close; it gates the interop
        /// calls and the value ErrorCode reports.
        /// </summary>
        private bool ProgrammerOpen
        {
            get { return m_ProgrammerOpen; }
            set { m_ProgrammerOpen = value; }
        }

        /// <summary>
        /// Private typed view of the handle; the public Handle property returns the same field
        /// under the base type.
        /// </summary>
        private CompactFlash2ProgrammerHandle ProgrammerHandle
        {
            get { return m_programmerHandle; }
            set { m_programmerHandle = value; }
        }
        #endregion
        #region Private Data

        private CompactFlash2ProgrammerHandle m_programmerHandle;
        private HiPerfTimer m_Timer = new HiPerfTimer();

        private bool m_ProgrammerOpen;
        private CFII_Errors m_ErrorCode;
        #endregion

      
    }
}
