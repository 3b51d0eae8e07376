/*
 * Implements the protocol driver for a NOAHlink programmer. It frames commands into byte buffers
 * and passes them to the owning ProgrammerBase through SetOutputData and GetInputData at index 0.
 * Initialize must be called first, because each transfer method checks the Initialized flag and
 * throws ProgrammerException when it is unset. A read is a three-byte request followed by a
 * separate fetch of the reply, a write is one buffer of opcode, address and payload, and Identify
 * chains SendCommand with ReadMore. A failed transfer throws ProgrammerException carrying the
 * programmer's error code.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using log4net;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.HardwareProgrammer.NoahLink
{
    public sealed class NoahLinkSSI : IProtocolDriver
    {
        private readonly HiPerfTimer m_Timer = new HiPerfTimer();

        /// <summary>
        /// Starts uninitialized; Initialize must run before any transfer.
        /// </summary>
        public NoahLinkSSI(ProgrammerBase programmer)
        {
            Initialized = false;
            Programmer = programmer;
        }

        /// <summary>
        /// Leaves Programmer null, so any member that uses it would fail on an instance built this
        /// way.
        /// </summary>
        private NoahLinkSSI()
        {
        }

        #region IProtocolDriver Members

        /// <summary>
        /// Only sets the flag and touches no hardware, so success here says nothing about the
        /// device.
        /// </summary>
        public bool Initialize()
        {
            Initialized = true;
            return true;
        }

        /// <summary>
        /// Selects the channel, sends the identify command and builds an integer from up to four
        /// reply bytes, where the first nonzero byte is scaled by its position: ×1, ×256, ×65536 or
        /// ×16777216.
        /// </summary>
        public int Identify(UInt64 programmerChannel)
        {
            int result = 0;
            if (Initialized)
            {
                // The channel is set first so that the identify command and the reads go to the
                // requested channel.
                Programmer.SetActiveChannel(programmerChannel);
                byte[] temp = new byte[2];
                try
                {
                    SendCommand(1);  // Send Identify
                    ReadMore(2, 0, temp);
                    // The first nonzero byte decides the result: 0x05,0x01 gives 5 and the 0x01 is
                    // ignored, while 0x00,0x03 gives 3 × 256 = 768.
                    result = temp[0];
                    if (result == 0)
                        result = temp[1] * 256;
                    if (result == 0)
                    {
                        // Reached only when both first bytes are zero; the same buffer is
                        // refilled, so temp now holds the third and fourth bytes, and 0x00,0x02
                        // here gives 2 × 16777216 = 33554432.
                        ReadMore(2, 0, temp);
                        result = temp[0] * (256 * 256);
                    }
                    if (result == 0)
                        result = temp[1] * (256 * 256 * 256);
                }
                catch (ProtocolException)
                {
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");
            // A caught ProtocolException always yields 0, because a call that can throw only
            // happens while result is still zero.
            return result;
        }

        /// <summary>
        /// Every mode is reported as supported.
        /// </summary>
        public bool IsModeSupported(SSI_Modes mode)
        {
            return true;
        }

        public UInt32 MaximumMessageLength
        {
            get { return 600; }
        }

        /// <summary>
        /// Sends [0x01, address high byte, address low byte], then fetches length bytes as a
        /// separate input transfer and copies them into data at destOffset. Address 0x1234 goes out
        /// as 01 12 34, and bits above 16 are dropped. It never returns false, since each failure
        /// throws.
        /// </summary>
        public bool Read(int address, int length, int destOffset, byte[] data)
        {
            bool result = false;
            if (Initialized)
            {
                byte[] command = new byte[3];
                command[0] = (byte) ReadCmd;
                command[1] = (byte) ((address >> 8) & 0xFF);
                command[2] = (byte) ((address) & 0xFF);
                result = Programmer.SetOutputData(0, 3, command);
                if (result)
                {
                    // Reads into a scratch buffer so data is changed only after the whole transfer
                    // succeeds; CopyTo needs room for length bytes in data starting at destOffset.
                    byte[] temp = new byte[length];
                    result = Programmer.GetInputData(0, length, temp);

                    if (result)
                    {
                        temp.CopyTo(data, destOffset);
                    }
                    else
                    {
                        LogError("NoahLinkSSI Read Method Error");
                        var errorMessage = new StringBuilder("NOAHlink SSI Read method failed with Error Code:");
                        errorMessage.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                        throw new ProgrammerException(errorMessage.ToString());
                    }
                }
                else
                {
                    LogError("NoahLinkSSI Read Method Error");
                    var errorMessage = new StringBuilder("NOAHlink SSI Write method failed with Error Code:");
                    errorMessage.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(errorMessage.ToString());
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");
            return result;
        }

        /// <summary>
        /// Fetches length more bytes without sending a request first, so it only applies after a
        /// command such as the one Identify sends; like Read, it throws rather than returning
        /// false.
        /// </summary>
        public bool ReadMore(int length, int destOffset, byte[] data)
        {
            bool result = false;
            if (Initialized)
            {
                byte[] temp = new byte[length];
                result = Programmer.GetInputData(0, length, temp);
                if (result)
                {
                    temp.CopyTo(data, destOffset);
                }
                else
                {
                    LogError("NoahLinkSSI ReadMore Method Error");
                    var errorMessage = new StringBuilder("NOAHlink SSI ReadMore method failed with Error Code:");
                    errorMessage.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(errorMessage.ToString());
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");
            return result;
        }

        /// <summary>
        /// Maps a logical command type to a one-byte opcode and sends it: 1→0x05, 2→0x03, 3→0x08,
        /// 4→0x07, 5→0x11, 8→0x10, 10→0x0B. The type numbers are not opcodes, so type 1 sends 0x05
        /// even though ReadCmd is 0x01.
        /// </summary>
        public bool SendCommand(int CommandType)
        {
            bool result = false;
            if (Initialized)
            {
                var command = new byte[1];
                command[0] = 0;
                switch (CommandType)
                {
                    case 1:
                        command[0] = (byte) SendIDCmd;
                        break;
                    case 4:
                        command[0] = (byte) StatusCmd;
                        break;
                    case 2:
                        command[0] = (byte) ExecuteCmd;
                        break;
                    case 3:
                        command[0] = (byte) FirmwareVersionCmd;
                        break;
                    case 5:
                        command[0] = 0x11;
                        break;
                    //Stop current audiogram/tone/stimulus
                    case 8:
                        command[0] = (byte) StopSineCmd;
                        break;
                    case 10:
                        command[0] = 0x0B;
                        break;
                    default:
                        // Types from 0x40 upward pass through as their own value, so 0x45 sends
                        // 0x45; lower unmapped types such as 6 keep the 0x00 set above.
                        if (CommandType >= 0x40)
                            command[0] = (byte) CommandType;
                        break;
                }

                // The log shows the opcode in decimal and names channel 0 Left and any other
                // channel Right.
                LogDebugEntry("NoahLinkSSI::SendCommand - Command -> " + command[0].ToString(CultureInfo.InvariantCulture)
                              + " - " + ((Programmer.ActiveChannel == 0) ? "Left" : "Right"));

                result = Programmer.SetOutputData(0, 1, command);
                if (!result)
                {
                    LogError("NoahLinkSSI SendCommand Method Error");
                    var errorMessage = new StringBuilder("NOAHlink SSI SendCommand method failed with Error Code:");
                    // The error code is read right after the failed call, so the message carries
                    // the code for that failure.
                    errorMessage.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(errorMessage.ToString());
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");
            return result;
        }

        /// <summary>
        /// Combined send-and-read helpers throw NotSupportedException here; Identify instead pairs
        /// SendCommand with ReadMore.
        /// </summary>
        public byte[] SendCommandWithRead(int CommandType, int expectedBytes)
        {
            throw new NotSupportedException("SendCommandWithRead is not supported.");
        }

        public byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes)
        {
            throw new NotSupportedException("SendSlaveCommandWithResponse is not supported.");
        }

        /// <summary>
        /// Forwards directly, without the Initialized check that the transfer methods make.
        /// </summary>
        public void SetDeviceAddress(int address)
        {
            Programmer.SetDeviceAddress(address);
        }

        /// <summary>
        /// Builds one buffer of length+3 bytes: [0x02, address high, address low, payload]. Writing
        /// 2 bytes at 0x0010 sends 02 00 10 d0 d1, which is 5 bytes. Array.Copy throws if data
        /// lacks length bytes from sourceOffset.
        /// </summary>
        public bool Write(int address, int length, int sourceOffset, byte[] data)
        {
            bool result = false;
            if (Initialized)
            {
                int bufLength = length + 3;
                var buf = new byte[bufLength];
                buf[0] = (byte) WriteCmd;
                buf[1] = (byte) ((address >> 8) & 0xFF);
                buf[2] = (byte) ((address) & 0xFF);
                Array.Copy(data, sourceOffset, buf, 3, length);
                result = Programmer.SetOutputData(0, bufLength, buf);
                if (!result)
                {
                    LogError("NoahLinkSSI Write Method Error");
                    var errorMessage = new StringBuilder("NOAHlink SSI Write  method failed with Error Code:");
                    errorMessage.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(errorMessage.ToString());
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");
            return result;
        }

        /// <summary>
        /// Sends the array as-is with no opcode or address, so the caller supplies the whole frame.
        /// </summary>
        public bool WriteData(byte[] data)
        {
            bool result = false;
            if (Initialized)
            {
                int bufLength = data.Length;
                result = Programmer.SetOutputData(0, bufLength, data);
                if (!result)
                {
                    LogError("NoahLinkSSI WriteData Method Error");
                    var errorMessage = new StringBuilder("NOAHlinkSSI WriteData  method failed with Error Code:");
                    errorMessage.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(errorMessage.ToString());
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");
            return result;
        }

        /// <summary>
        /// Wireless extensions are reported as unavailable, and the WriteWithRead and
        /// WriteWithStatus variants below return false without any transfer.
        /// </summary>
        public bool IsWirelessSSIExtSupported()
        {
            return false;
        }

        public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int ReadAddress,
                                  int RespLength, int RespDataOffset, byte[] RespData)
        {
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
            throw new NotSupportedException("SendStatusCommandWithRead is not supported.");
        }

        #endregion

        #region Implementation
        #region Logging
        /// <summary>
        /// One log4net logger is shared by all instances; each helper checks the level first, so
        /// message strings are built only when that level is enabled.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(NoahLinkSSI));

        private string getThreadName()
        {
            Thread thread = Thread.CurrentThread;
            string threadName = thread.Name;
            return threadName;
        }

        /// <summary>
        /// An unnamed thread has a null Name, which concatenates as empty and leaves just " - ".
        /// </summary>
        private string getPreamble()
        {
            string threadPreamble = getThreadName() + " - ";
            return threadPreamble;
        }

        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Formats the first dataLength bytes as two-digit uppercase hex joined by commas, with a
        /// single 0x prefix: {0x01, 0xAB} logs "Length -&gt; 2 Data -&gt; 0x01,AB". A dataLength
        /// beyond the array's end throws IndexOutOfRangeException.
        /// </summary>
        private void LogInfoArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsInfoEnabled)
            {
                string s = "";
                for (int i = 0; i < dataLength; i++)
                {
                    s += theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                        s += ",";
                }

                m_log.Info(getPreamble() + sText + " - Length -> "
                           + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> " + "0x" + s);
            }
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Uses the same formatting as LogInfoArray, at debug level.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string s = "";
                for (int i = 0; i < dataLength; i++)
                {
                    s += theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                        s += ",";
                }

                m_log.Debug(getPreamble() + sText + " - Length -> "
                            + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> " + "0x" + s);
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

        #endregion
        private void LogError(string ErrorCategory)
        {
        }

        /// <summary>
        /// Fetched from the programmer on each access rather than cached.
        /// </summary>
        private int ErrorCode
        {
            get { return Programmer.ErrorCode; }
        }

        /// <summary>
        /// Opcode bytes sit at the start of each frame; Read and Write place them before the two
        /// address bytes.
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

        /// <summary>
        /// Set only by the public constructor, and transfer methods use it without a null check.
        /// </summary>
        private ProgrammerBase Programmer
        {
            get { return m_Programmer; }
            set { m_Programmer = value; }
        }

        private bool Initialized
        {
            get { return m_Initialized; }
            set { m_Initialized = value; }
        }

        private ProgrammerBase m_Programmer = null;
        private bool m_Initialized = false;

        #endregion
    }
}
