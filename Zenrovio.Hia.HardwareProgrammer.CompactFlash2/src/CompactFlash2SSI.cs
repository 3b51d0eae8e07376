/*
 * Frames one-byte commands and address-prefixed read and write requests, and passes them to a
 * ProgrammerBase. The public constructor stores the programmer, and Initialize must be called
 * before the I/O methods, which otherwise throw ProgrammerException. Each I/O call that gets false
 * from the programmer logs the programmer's ErrorCode and throws ProgrammerException, so a call
 * that returns gives true. Identify sends the identify command, then pulls response bytes with
 * ReadMore to build a platform ID. Several interface members have no behaviour here: they return
 * false or throw NotSupportedException.
 */
using System;
using System.Diagnostics;
using System.Timers;
using System.Globalization;
using log4net;
using System.Reflection;
using Zenrovio.Hia.Engineering;
using System.Threading;
using System.Text;


namespace Zenrovio.Hia.HardwareProgrammer.CompactFlash2
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public sealed class CompactFlash2SSI : IProtocolDriver
    {
        #region Private Members
        /// <summary>
        /// One static logger is shared by all instances; each helper below checks the level is
        /// enabled before building its message string.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(CompactFlash2SSI));

        /// <summary>
        /// Caller-facing command selectors, not wire bytes; SendCommand translates each one into
        /// the byte actually sent.
        /// </summary>
        private const int IdentifySignal = 1;
        private const int ExecuteSignal = 2;
        private const int FirmwareVersionSignal = 3;
        private const int StatusSignal = 4;
        private const int RestartSignal = 5;
        private const int StopSignal = 8;
        private const int ResetSignal = 10;

        /// <summary>
        /// Set once by the public constructor; every device exchange and the ErrorCode property go
        /// through it.
        /// </summary>
        private ProgrammerBase m_Programmer;
        /// <summary>
        /// False after construction and set true only by Initialize; nothing here sets it back to
        /// false.
        /// </summary>
        private bool m_Initialized;
		private string getThreadName()
		{
			Thread thread = Thread.CurrentThread;
			return thread.Name;
		}
		/// <summary>
		/// Gives "name - "; for a thread with no name, Thread.Name is null and string concatenation
		/// treats it as empty, giving " - ".
		/// </summary>
		private string getPreamble()
		{
			string preamble = getThreadName()+" - ";
			return preamble;
		}
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
                m_log.Info(getPreamble() + message);
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
                m_log.Info(getPreamble() + message, e);
        }

        /// <summary>
        /// Formats the first dataLength bytes as two-digit hex joined by commas, e.g. {0x01, 0xAB}
        /// with length 2 gives "01,AB"; the "0x" prefix is added once before the whole list; a
        /// length of 0 logs an empty list, and a length past the array end throws
        /// IndexOutOfRangeException.
        /// </summary>
        private void LogInfoArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsInfoEnabled)
            {
                string sData = "";

                for (int i = 0; i < dataLength; i++)
                {
                    sData += theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                    {
                        sData += ",";
                    }
                }
                
                m_log.Info (getPreamble() + sText + " - Length -> " + dataLength.ToString (CultureInfo.InvariantCulture ) + " Data -> 0x" + sData);
            }
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
                m_log.Debug(getPreamble() + message);
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
                m_log.Debug(getPreamble() + message, e);
        }

        /// <summary>
        /// Same formatting as LogInfoArray, written at debug level.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string sData = "";

                for (int i = 0; i < dataLength; i++)
                {
                    sData += theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                    {
                        sData += ",";
                    }
                }

                m_log.Debug(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sData);
            }
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
                m_log.Error(getPreamble() + message);
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
                m_log.Error(getPreamble() + message, e);
        }
        private HiPerfTimer m_Timer = new HiPerfTimer();

        #endregion //Private Members

        #region Constructors
        ///<summary>
        ///Create a new protocol driver.
        ///</summary>
        public CompactFlash2SSI(ProgrammerBase programmer)
        {
            // The driver starts uninitialized; the I/O methods throw until Initialize is called.
            Initialized = false;
            Programmer = programmer;
        }

        private CompactFlash2SSI()
        {
            // This is not supported and exists only to satisfy the Visual Studio designer.
        }

        #endregion //Constructors

        #region Public Methods
        public bool Initialize ()
        {
            this.LogDebugEntry("CompactFlash2SSI::Initialize - ENTER");
            // Does no device I/O and always returns true; calling it again has no further effect.
            Initialized = true;
            this.LogDebugEntry("CompactFlash2SSI::Initialize - EXIT");
            return true;
        }

        ///<summary>
        ///Send an Identify command to the device to get hardware type information.
        ///</summary>
        ///<param name="programmerChannel">Programmer channel to send command to.</param>
        public int Identify (ulong programmerChannel)
        {
            // Stays 0 if a ProtocolException is caught before any byte is read, so the caller sees
            // 0 in that case.
            UInt32 platformId = 0x00000000;

            this.LogDebugEntry("CompactFlash2SSI::Identify - ENTER");
            if (Initialized == true)
            {
                // The channel is selected before the command so both the command byte and the
                // following reads use it.
                Programmer.SetActiveChannel(programmerChannel);

                byte [] lengthResp = new byte [2];

                try
                {
                    SendCommand(IdentifySignal);
                    ReadMore(2,0,lengthResp);

                    // Takes the first non-zero response byte, scaled by its position: [0x00, 0x04]
                    // gives 0x400; if both first bytes are zero, two more are read, and [0x00,
                    // 0x02] then gives 2 * 16777216 = 0x02000000.
                    platformId = lengthResp[0];
                    if (platformId == 0)
                        platformId = (UInt32)(256 * lengthResp[1]);
                    if (platformId == 0)
                    {
                        // The second read reuses lengthResp, overwriting the first two bytes,
                        // which were both zero by this point.
                        ReadMore(2, 0, lengthResp);
                        platformId = (UInt32)(65536 * lengthResp[0]);
                    }
                    if (platformId == 0)
                        platformId = (UInt32)(16777216 * lengthResp[1]);
                }
                catch (ProtocolException)
                {
                    this.LogDebugEntry("CompactFlash2SSI::Identify - Protocol Exception - Assuming no aid.");
                }
            }
            else
            {
                throw new ProgrammerException("Protocol is not initialized.");
            }

            this.LogDebugEntry("CompactFlash2SSI::Identify - Platform ID -> 0x" + platformId.ToString("X8", CultureInfo.InvariantCulture));
            this.LogDebugEntry("CompactFlash2SSI::Identify - EXIT");
            // The cast to int keeps the bit pattern, so an ID with its top bit set comes back
            // negative.
            return (int)platformId;
        }

        /// <summary>
        /// Every mode is reported as supported.
        /// </summary>
        public bool IsModeSupported(SSI_Modes mode)
        {
            return true;
        }
		
		/// <summary>
		/// A fixed limit reported to callers; Write and WriteData in this class do not check
		/// lengths against it.
		/// </summary>
		public uint MaximumMessageLength
		{
			get { return 1450; }
		}
        ///<summary>
        /// Read from the device.
        ///</summary>
        ///<param name="address">Address on device to read from.</param>
        ///<param name="length">Number of bytes to read from the device.</param>
        ///<param name="destOffset">Offset in the output buffer to write the data to.</param>
        ///<param name="data">Output buffer to read the data into.</param>
        ///<returns>TRUE if the command was successful, FALSE if not.</returns>
        public bool Read (int address, int length, int destOffset, byte [] data)
        {
            bool bResult = false;

            LogDebugEntry("CompactFlash2SSI::Read - ENTER");
            if (Initialized == true)
            {
                // Three-byte request: read opcode, then address high and low bytes; only the low
                // 16 bits of address are sent, e.g. 0x12345 becomes 0x23, 0x45.
                byte[] cmdData = new byte[3];
                cmdData[0] = (byte)ReadCmd;
                cmdData[1] = (byte)((address >> 8) & 0xFF);
                cmdData[2] = (byte)(address & 0xFF);
                // The request goes to offset 0 of the programmer output, then GetInputData fills
                // data from destOffset with length bytes.
                bResult = Programmer.SetOutputData(0, 3, cmdData);
                if (bResult == true)
                {
                    bResult = Programmer.GetInputData(destOffset, length, data);
                    if (bResult == false)
                    {
                        LogErrorEntry("CCompactFlash2SSI::Read - Error -> " + ErrorCode.ToString(CultureInfo.InvariantCulture));
                        StringBuilder stringBuilder = new StringBuilder("CompactFlash2 SSI Read method failed with Error Code:");
                        stringBuilder.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                        throw (new ProgrammerException(stringBuilder.ToString()));
                    }
                }
                else
                {
                    LogErrorEntry("CompactFlash2SSI::Read - Error -> " + ErrorCode.ToString(CultureInfo.InvariantCulture));
                    StringBuilder stringBuilder = new StringBuilder("CompactFlash2 SSI Read method failed with Error Code:");
                    stringBuilder.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw (new ProgrammerException(stringBuilder.ToString()));
                }
            }
            else
            {
                throw new ProgrammerException("Protocol is not initialized.");
            }
            LogDebugEntry("CompactFlash2SSI::Read - EXIT");
            return bResult;
        }
        /// <summary>
        /// Pulls further input without sending any request first; Identify uses it to collect the
        /// bytes that follow the identify command.
        /// </summary>
        public bool ReadMore(int length, int destOffset, byte[] data)
        {
            bool bResult = false;

            LogDebugEntry("CompactFlash2SSI::ReadMore - ENTER");
            if (Initialized == true)
            {
                bResult = Programmer.GetInputData(destOffset, length, data);
                if (bResult == false)
                {
                    LogErrorEntry("CompactFlash2SSI::ReadMore - Error -> " + ErrorCode.ToString(CultureInfo.InvariantCulture));
                    StringBuilder stringBuilder = new StringBuilder("CompactFlash2 SSI ReadMore method failed with Error Code:");
                    stringBuilder.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw (new ProgrammerException(stringBuilder.ToString()));
                }
            }
            else
            {
                throw new ProgrammerException("Protocol is not initialized.");
            }
            LogDebugEntry("CompactFlash2SSI::ReadMore - EXIT");
            return bResult;
        }
        /// <summary>
        /// CommandType is one of the signal constants, or a raw byte value of 0x40 or more passed
        /// through unchanged.
        /// </summary>
        public bool SendCommand (int CommandType)
        {
            bool bResult = false;

            this.LogDebugEntry("CompactFlash2SSI::SendCommand - ENTER");
            if (Initialized == true)
            {
                byte[] commandData = new byte[1];
                // Stays 0 for any value that no case maps, so a zero byte is sent rather than an
                // error raised.
                commandData[0] = 0;

                switch (CommandType)
                {
                    case IdentifySignal:
                        commandData[0] = (byte)SendIDCmd;
                        break;
                    case StatusSignal:
                        commandData[0] = (byte)StatusCmd;
                        break;
                    case ExecuteSignal:
                        commandData[0] = (byte)ExecuteCmd;
                        break;
                    case FirmwareVersionSignal:
                        commandData[0] = (byte)FirmwareVersionCmd;
                        break;
                    case RestartSignal: //Restart
                        // Restart and Reset write literal bytes here instead of going through a
                        // command property.
                        commandData[0] = 0x11;
                        break;
                    case StopSignal: //stop sine
                        commandData[0] = (byte)StopSineCmd;
                        break;
                    case ResetSignal: //Reset
                        commandData[0] = 0x0B;
                        break;
                    default:
                        // For example 0x45 is sent as byte 0x45; the byte cast keeps only the low
                        // eight bits, so 0x140 is sent as 0x40; unlisted values below 0x40, such
                        // as 6, 7 or 9, send 0x00.
                        if (CommandType >= 0x40) // data emulation commands are sent as a single byte
                        {
                            commandData[0] = (byte)CommandType;
                        }
                        break;
                }
                LogDebugEntry("CompactFlash2SSI::SendCommand - Command -> 0x" + commandData[0].ToString("X2", CultureInfo.InvariantCulture));
                // A single byte is written at output offset 0.
                bResult = Programmer.SetOutputData(0, 1, commandData);
                if (bResult == false)
                {
                    LogErrorEntry("CompactFlash2SSI::SendCommand - Error -> " + ErrorCode.ToString(CultureInfo.InvariantCulture));
                    StringBuilder stringBuilder = new StringBuilder("CompactFlash2 SSI SendCommand method failed with Error Code:");
                    stringBuilder.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw (new ProgrammerException(stringBuilder.ToString()));
                }
            }
            else
            {
                throw new ProgrammerException("Protocol is not initialized.");
            }
            LogDebugEntry("CompactFlash2SSI::SendCommand - EXIT");
            return bResult;
        }

        /// <summary>
        /// No combined send-and-read exists in this driver; callers can use SendCommand followed by
        /// ReadMore.
        /// </summary>
        public byte [] SendCommandWithRead (int CommandType, int expectedBytes)
        {
            throw new NotSupportedException("SendCommandWithRead is not supported.");
        }
        
        public byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes)
        {
            throw new NotSupportedException("SendSlaveCommandWithResponse is not supported.");
        }

        /// <summary>
        /// Unlike the other device calls, this one does not check Initialized and forwards straight
        /// to the programmer.
        /// </summary>
        public void SetDeviceAddress(int address)
        {
		Programmer.SetDeviceAddress (address);
        }

        ///<summary>
        /// Write to the device.
        ///</summary>
        ///<param name="address">Address on device to write to.</param>
        ///<param name="length">Number of bytes to write to the device.</param>
        ///<param name="sourceOffset">Source location of data to write.</param>
        ///<param name="data">Array containing the data to write to the device.</param>
        ///<returns>TRUE if the command was successful, FALSE if not.</returns>
        public bool Write (int address, int length, int sourceOffset, byte [] data)
        {
            bool bResult = false;

            LogDebugEntry("CompactFlash2SSI::Write - ENTER");
            if (Initialized == true)
            {
                // Frame is opcode, two address bytes, then the payload, so a 4-byte payload makes
                // a 7-byte frame; Array.Copy throws ArgumentException if sourceOffset plus length
                // runs past the end of data.
                int totalLength = length + 3;
                byte[] data2 = new byte[totalLength];
                data2[0] = (byte)WriteCmd;
                data2[1] = (byte)((address >> 8) & 0xFF);
                data2[2] = (byte)(address & 0xFF);
                System.Array.Copy(data, sourceOffset, data2, 3, length);
                // The whole frame goes out in one SetOutputData call at offset 0.
                bResult = Programmer.SetOutputData(0, totalLength, data2);
                if (bResult == false)
                {
                    LogErrorEntry("CompactFlash2SSI::Write - Error -> " + ErrorCode.ToString(CultureInfo.InvariantCulture));
                    StringBuilder stringBuilder = new StringBuilder("CompactFlash2 SSI Write  method failed with Error Code:");
                    stringBuilder.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw (new ProgrammerException(stringBuilder.ToString()));
                }
            }
            else
            {
                throw new ProgrammerException("Protocol is not initialized.");
            }
            LogDebugEntry("CompactFlash2SSI::Write - EXIT");
            return bResult;
        }

        /// <summary>
        /// Sends the caller's bytes unchanged, with no opcode or address added, so the caller must
        /// supply a complete frame; a null array throws at data.Length.
        /// </summary>
        public bool WriteData (byte [] data)
        {
            bool bResult = false;

            LogDebugEntry("CompactFlash2SSI::WriteData - ENTER");
            if (Initialized == true)
            {
                bResult = Programmer.SetOutputData(0, data.Length, data);
                if (bResult == false)
                {
                    LogErrorEntry("CompactFlash2SSI::WriteData - Error -> " + ErrorCode.ToString(CultureInfo.InvariantCulture));
                    StringBuilder stringBuilder = new StringBuilder("CompactFlash2 SSI WriteData method failed with Error Code:");
                    stringBuilder.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw (new ProgrammerException(stringBuilder.ToString()));
                }
            }
            else
            {
                throw new ProgrammerException("Protocol is not initialized.");
            }
            LogDebugEntry("CompactFlash2SSI::WriteData - EXIT");
            return bResult;
        }

        ///<summary> 
        ///Check if the device supports Wireless SSI extensions.
        ///</summary>
        ///<returns>TRUE if device instance supports Wireless SSI Ext.</returns>
        public bool IsWirelessSSIExtSupported()
        {
            // Always false, reporting that this device has no wireless extensions.
            return false;
        }

        public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int ReadAddress, int RespLength, int RespDataOffset, byte[] RespData)
        {
            // This overload, the one below and WriteWithStatus all return false without any I/O
            // and without throwing, unlike the NotSupportedException members.
            return false;

        }

        public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int RespLength, int RespDataOffset, byte[] RespData)
        {
            return false;
        }

        public bool WriteWithStatus(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int RespDataOffset, byte[] RespData)
        {
            return false;
        }

        public byte[] SendStatusCommandWithRead()
        {
            // Callers needing status can send StatusSignal through SendCommand and read the reply
            // with ReadMore.
            throw new NotSupportedException("SendStatusCommandWithRead is not supported.");
        }
        #endregion //Public Methods

        #region Private Properties
        /// <summary>
        /// Reads 0 when no programmer is set; the setter forwards to SetDeviceAddress, casting the
        /// uint to int.
        /// </summary>
        private uint DeviceId
        {
            get
            {
                UInt32 id = 0;

                if (Programmer != null)
                {
                    id = Programmer.DeviceId;
                }
                return id;
            }

            set
            {
                if (Programmer != null)
                {
                    Programmer.SetDeviceAddress((int) value);
                }
            }
        }

        /// <summary>
        /// Read after a failed call to put the programmer's error number into the log entry and the
        /// exception message.
        /// </summary>
        private int ErrorCode
        {
            get { return Programmer.ErrorCode; }
        }


        /// <summary>
        /// Wire opcodes: ReadCmd and WriteCmd lead the frames built by Read and Write, and the rest
        /// are chosen by SendCommand.
        /// </summary>
        private int ReadCmd
        {
            get { return 0x01; }
        }

        private int WriteCmd
        {
            get { return 0x02; }
        }

        private int ExecuteCmd
        {
            get { return 0x03; }
        }

        private int SendIDCmd
        {
            get { return 0x05; }
        }

        private int StatusCmd
        {
            get { return 0x07; }
        }

        private int FirmwareVersionCmd
        {
            get { return 0x08; }
        }


        private int StopSineCmd
        {
            get { return 0x10; }
        }

        #endregion //Private Properties

        #region Private Properties
        /// <summary>
        /// Plain wrapper over m_Programmer, used by all device calls.
        /// </summary>
        private ProgrammerBase Programmer
        {
            get { return m_Programmer; }
            set { m_Programmer = value; }
        }

        /// <summary>
        /// Plain wrapper over m_Initialized, checked at the start of each guarded I/O method.
        /// </summary>
        private bool Initialized
        {
            get { return m_Initialized; }
            set { m_Initialized = value; }
        }

        #endregion //Private Properties
    }
}
