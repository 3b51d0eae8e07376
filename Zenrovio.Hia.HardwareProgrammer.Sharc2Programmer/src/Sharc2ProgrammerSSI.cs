// The Sharc2 programmer driver's programmer SSI, the same class as Zenrovio.Hia.HardwareProgrammer.USBWirelessProgrammer's USBWirelessProgrammerSSI.cs of the USB
// wireless programmer driver.
using Zenrovio.Hia.Engineering;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

using log4net;

namespace Zenrovio.Hia.HardwareProgrammer.Sharc2Programmer
{
    /// <summary>
    /// Implements IProtocolDriver for the Sharc2 programmer by building byte frames (command byte,
    /// big-endian 16-bit fields, then payload) and passing them to the ProgrammerBase given to the
    /// constructor. Every transfer method first checks Initialized and throws ProgrammerException
    /// when it is false. When the programmer call returns false, the method throws a
    /// ProgrammerException carrying the programmer's ErrorCode, so a transfer method that returns
    /// normally has always succeeded.
    /// </summary>
    public sealed class Sharc2ProgrammerSSI : IProtocolDriver
    {
        /// <summary>
        /// The logger is static, so all instances write to the same log; each entry is prefixed by
        /// getPreamble with the calling thread's name.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Sharc2ProgrammerSSI));

        #region Methods
        /// <summary>
        /// Thread.Name is null for a thread that was never named; concatenating null in getPreamble
        /// then gives just " - ".
        /// </summary>
        private string getThreadName()
        {
            Thread currentThread = Thread.CurrentThread;
            string threadName = currentThread.Name;
            return threadName;
        }
        /// <summary>
        /// Builds "&lt;thread name&gt; - " so log lines from the polling and caller threads can be
        /// told apart.
        /// </summary>
        private string getPreamble()
        {
            string preamble = getThreadName() + " - ";
            return preamble;
        }
        /// <summary>
        /// The level check comes before the concatenation, so no string is built when Info logging
        /// is off.
        /// </summary>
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
        /// Formats the first dataLength bytes as two-digit uppercase hex separated by commas. For
        /// example, {0x0A, 0xFF} with length 2 logs "Length -&gt; 2 Data -&gt; 0x0A,FF", and the
        /// "0x" appears only once, before the first byte. A dataLength larger than the array throws
        /// IndexOutOfRangeException, and 0 logs "Data -&gt; 0x" with nothing after it.
        /// </summary>
        private void LogInfoArray(string sText, int dataLength, Byte[] theArray)
        {
            if (m_log.IsInfoEnabled)
            {
                string hexData = "";

                for (int i = 0; i < dataLength; i++)
                {
                    hexData += theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    // The comma is skipped after the last byte so the list has no trailing
                    // separator.
                    if (i != dataLength - 1)
                    {
                        hexData += ",";
                    }
                }
                m_log.Info(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + hexData);
            }
        }
        /// <summary>
        /// Same as LogInfoEntry but at Debug level; SendCommandCommon and SetDeviceAddress use this
        /// to trace each command.
        /// </summary>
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
        /// Debug-level twin of LogInfoArray with identical formatting and the same length
        /// precondition.
        /// </summary>
        private void LogDebugArray(string sText, int dataLength, Byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                string hexData = "";

                for (int i = 0; i < dataLength; i++)
                {
                    hexData += theArray[i].ToString("X2", CultureInfo.InvariantCulture);
                    if (i != dataLength - 1)
                    {
                        hexData += ",";
                    }
                }
                m_log.Debug(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + hexData);
            }
        }
        /// <summary>
        /// Error-level entry with the same thread prefix; checking IsErrorEnabled keeps the
        /// concatenation off when Error logging is disabled.
        /// </summary>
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

        #region Members
        private HiPerfTimer m_Timer = new HiPerfTimer();
        #endregion Members

        #region Constructors
        /// <summary>
        /// The instance starts uninitialized, so every transfer method throws "Protocol is not
        /// initialized." until Initialize has been called.
        /// </summary>
        public Sharc2ProgrammerSSI(ProgrammerBase programmer)
        {
            Initialized = false;
            Programmer = programmer;
        }

        /// <summary>
        /// Default Constructor.
        /// </summary>
        private Sharc2ProgrammerSSI()
        {
        }
        #endregion Constructors

        #region IProtocol Implementation
        /// <summary>
        /// Initializes the Protocol Driver Instance
        /// </summary>
        /// <returns>true if the operation completes sucessfuly, false otherwise</returns>
        public bool Initialize()
        {
            // Initialize only sets the flag and sends nothing to the hardware, so it cannot fail
            // and returns true.
            Initialized = true;

            return true;
        }

        /// <summary>
        /// Selects the channel on the programmer, sends selector 1 (SendIDCmd, byte 5) and builds
        /// the ID from the first non-zero byte it reads, weighted by position. For example, a first
        /// read of {0, 3} returns 3 * 256 = 768. If both bytes are zero, it reads two more bytes
        /// and tries data[0] * 65536 and then data[1] * 16777216.
        /// </summary>
        public int Identify(ulong programmerChannel)
        {
            int response = 0;
            if (Initialized)
            {
                // The channel must be set before SendCommand, because the frame goes to whichever
                // channel is active on the programmer.
                Programmer.SetActiveChannel(programmerChannel);
                // The two-byte buffer is reused by the second ReadMore, which overwrites the first
                // pair.
                byte[] data = new byte[2];
                try
                {
                    // A failure in SendCommand or ReadMore throws ProgrammerException, which is
                    // not caught here and reaches the caller. Only ProtocolException is turned
                    // into a zero result.
                    SendCommand(1);
                    ReadMore(2, 0, data);
                    response = data[0];
                    if (response == 0)
                    {
                        response = data[1] * 256;
                    }
                    if (response == 0)
                    {
                        // This second read happens only when the first two bytes were both zero.
                        ReadMore(2, 0, data);
                        response = data[0] * 65536;
                    }
                    if (response == 0)
                    {
                        response = data[1] * 16777216;
                    }
                }
                catch (ProtocolException)
                {
                    // No device exists. 
                }
            }
            else
            {
                // This path reports the channel passed in as the argument, while the other methods
                // report Programmer.ActiveChannel.
                throw new ProgrammerException(programmerChannel, "Protocol is not initialized.");
            }

            // Returns 0 when the device replies with four zero bytes or when a ProtocolException
            // was caught, because response is still 0 whenever the catch is reached.
            return response;
        }

        /// <summary>
        /// Determines if the instrument with the given <paramref name="mode"/> is supported.
        /// </summary>
        /// <param name="mode">The mode to evaluate.</param>
        /// <returns><c>true</c> if the interface is supported, <c>false</c> otherwise.</returns>
        public bool IsModeSupported(SSI_Modes mode)
        {
            // Every SSI_Modes value is reported as supported; the mode argument is not inspected.
            return true;
        }

        /// <summary>
        /// Get the amount of data that can be sent by the protocol in 1 call.
        /// </summary>
        public uint MaximumMessageLength
        {
            get
            {
                // The cast requires the programmer passed to the constructor to be a
                // Sharc2Programmer; any other ProgrammerBase makes it throw InvalidCastException.
                // The same cast is used in every SetAndGetData call below.
                uint theValue = ((Sharc2Programmer)Programmer).MaxMessageSize();

                return theValue;
            }
        }

        /// <summary>
        /// Method routine to read data block from instrument memory address location
        /// </summary>
        /// <param name="address">Start address in Target</param>
        /// <param name="length">Length of the data to be read</param>
        /// <param name="destOffset">Offset to place the data in <paramref="data"/></param>
        /// <param name="data">Buffer to store the data read from the programmer.</param>
        /// <returns>true if the operation completes successfully, false otherwise</returns>
        public bool Read(int address, int length, int destOffset, Byte[] data)
        {
            // Sends a three-byte frame {ReadCmd, address high byte, address low byte}, then reads
            // length bytes in a separate call. Only the low 16 bits of address are sent: 0x1234
            // becomes {0x01, 0x12, 0x34}.
            bool rCode = false;

            if (Initialized)
            {
                byte[] theCommand = new byte[3];
                theCommand[0] = (byte)ReadCmd;
                theCommand[1] = (byte)((address >> 8) & 0xFF);
                theCommand[2] = (byte)((address) & 0xFF);
                // The leading 0 and the count 3 tell SetOutputData to send the whole three-byte
                // command array from its start.
                rCode = Programmer.SetOutputData(0, 3, theCommand);

                if (rCode == true)
                {
                    // The reply goes into a temporary buffer first, so data is not touched when
                    // GetInputData fails.
                    Byte[] response = new Byte[length];
                    rCode = Programmer.GetInputData(0, length, response);

                    if (rCode == true)
                    {
                        // CopyTo throws ArgumentException unless data has at least destOffset +
                        // length bytes.
                        response.CopyTo(data, destOffset);
                    }
                    else
                    {
                        LogError("Sharc2ProgrammerSSI Read Method Error");
                        StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI Read method failed with Error Code:");
                        // ErrorCode is read from the programmer at this moment, so the message
                        // shows the code left by the failed call.
                        sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                        throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
                    }
                }
                else
                {
                    LogError("Sharc2ProgrammerSSI Read Method Error");
                    StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI Read method failed with Error Code:");
                    sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
                }
            }
            else
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }

            return rCode;
        }

        /// <summary>
        /// Method routine to read data block from between commands
        /// </summary>
        /// <param name="length">Length of the data to be read</param>
        /// <param name="destOffset">Offset to place the data in <paramref="data"/></param>
        /// <param name="data">Buffer to store the data read from the programmer.</param>
        /// <returns>true if the operation completes successfully, false otherwise</returns>
        public bool ReadMore(int length, int destOffset, Byte[] data)
        {
            // Sends no command and only collects the next length bytes of a reply to an earlier
            // command; Identify uses it straight after SendCommand(1).
            bool rCode = false;

            if (Initialized)
            {
                Byte[] response = new Byte[length];
                rCode = Programmer.GetInputData(0, length, response);

                if (rCode == true)
                {
                    response.CopyTo(data, destOffset);
                }
                else
                {
                    LogError("Sharc2ProgrammerSSI ReadMore Method Error");
                    StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI ReadMore method failed with Error Code:");
                    sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
                }
            }
            else
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }

            return rCode;
        }

        /// <summary>
        /// Method routine to send a command to the protocol driver.
        /// </summary>
        /// <param name="CommandType">Command type selector; values above 0x3f are sent as the command byte itself.</param>
        /// <returns></returns>
        public bool SendCommand(int CommandType)
        {
            // Passes 0 expected bytes, so SendCommandCommon sends without reading and the null it
            // returns is discarded. Failure throws, so the true return carries no extra
            // information.
            bool ret = false;
            SendCommandCommon(CommandType, 0);
            ret = true;
            return ret;
        }

        /// <summary>
        /// Method routine to send a command to the protocol driver and read a response.
        /// </summary>
        /// <param name="CommandType">Command type selector; values above 0x3f are sent as the command byte itself.</param>
        /// <returns></returns>
        public Byte[] SendCommandWithRead(int CommandType, int expectedBytes)
        {
            // Returns a buffer of expectedBytes bytes filled by the programmer; an expectedBytes
            // of 0 or less sends only and returns null.
            return SendCommandCommon(CommandType, expectedBytes);
        }

        /// <summary>
        /// Maps a small selector to a one-byte command and sends it. Selectors 0–4, 8 and 9 use the
        /// named command properties, for example 1 → SendIDCmd (5) and 4 → StatusCmd (99); 5, 6 and
        /// 10 use literal bytes, and 7 builds a three-byte frame.
        /// </summary>
        private byte[] SendCommandCommon(int commandType, int expectedBytes)
        {
            Byte[] rCode = null;

            if (!Initialized)
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }

            bool success;
            // The default of {0} is what gets sent for any selector that no case and no default
            // branch sets.
            byte[] toSend = { 0 };

            switch (commandType)
            {
                case 0:
                    toSend[0] = (byte)NOPCmd;
                    break;
                case 1:
                    toSend[0] = (byte)SendIDCmd;
                    break;
                case 4:
                    toSend[0] = (byte)StatusCmd;
                    break;
                case 2:
                    toSend[0] = (byte)ExecuteCmd;
                    break;
                case 3:
                    toSend[0] = (byte)FirmwareVersionCmd;
                    break;
                case 5:
                    toSend[0] = 17; // 0x11
                    break;
                case 6:
                    toSend[0] = 14; // 0x0e
                    break;
                case 7:
                    // For selector 7, expectedBytes serves as the payload as well as the reply
                    // length used below.
                    byte[] toSendToUsbDongleByted = BitConverter.GetBytes(expectedBytes);
                    // Reversing on big-endian machines keeps index 0 as the least significant
                    // byte, so the frame is the same on every platform.
                    if (!BitConverter.IsLittleEndian)
                        Array.Reverse(toSendToUsbDongleByted);

                    // Sends the low 16 bits high byte first: expectedBytes 300 (0x012C) gives
                    // {0xC4, 0x01, 0x2C}. Bits above 16 are dropped.
                    toSend = new byte[] 
                    { 
                        196, // 0xc4
                        toSendToUsbDongleByted[1],
                        toSendToUsbDongleByted[0]
                    };

                    break;
                case 8:
                    toSend[0] = (byte)StopSineCmd;
                    break;
                case 9:
                    toSend[0] = (byte)StopToneSeq;
                    break;
                case 10:
                    toSend[0] = 11; // 0x0b
                    break;
                default:
                    // Values above 0x3f are sent as-is, and the cast keeps only the low eight
                    // bits, so 0x1C4 becomes 0xC4. Unmatched values of 0x3f or less, such as 11 or
                    // negative numbers, leave toSend[0] at 0, the same byte as NOPCmd.
                    if (commandType > 0x3f)
                    {
                        toSend[0] = (byte)commandType;
                    }
                    break;
            }

            // Only the first byte is logged, so for selector 7 the two length bytes do not appear
            // in the trace.
            LogDebugEntry("Sharc2ProgrammerSSI::SendCommand - Command -> " + toSend[0].ToString(CultureInfo.InvariantCulture));

            // A positive expectedBytes uses the Sharc2-specific combined send-and-receive;
            // otherwise the command is sent alone and rCode stays null.
            if (expectedBytes > 0)
            {
                rCode = new byte[expectedBytes];
                success = ((Sharc2Programmer)Programmer).SetAndGetData(0, 1, toSend, expectedBytes, rCode);
            }
            else
            {
                success = Programmer.SetOutputData(0, 1, toSend);
            }

            if (success == false)
            {
                LogError("Sharc2ProgrammerSSI SendCommand Method Error");
                StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI SendCommand method failed with Error Code:");
                sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
            }

            return rCode;
        }

        /// <summary>
        /// Sends a converted slave command prefixed with opcode 194 (SSIWirelessCMDWriteWithResp),
        /// with no address or length header, and bypasses the selector switch. With expectedBytes
        /// &gt; 0 it returns that many reply bytes; otherwise it returns null.
        /// </summary>
        public Byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes)
        {
            if (!Initialized)
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }

            // The conversion returns either the caller's array unchanged or a new array, and it
            // never writes into the caller's array.
            slaveCommand = ConvertToTeslaSlaveCommand(slaveCommand);
            // OPCODE
            byte opCode = (byte)SSIWirelessCMDWriteWithResp;
            // Concat builds a new array, so the opcode is always byte 0 and the converted command
            // follows it unchanged.
            byte[] toSend = new byte[] { opCode }.Concat(slaveCommand).ToArray();

            byte[] rCode = null;
            bool success;
            if (expectedBytes > 0)
            {
                rCode = new byte[expectedBytes];
                success = ((Sharc2Programmer)Programmer).SetAndGetData(0, toSend.Length, toSend, expectedBytes, rCode);
            }
            else
            {
                success = Programmer.SetOutputData(0, toSend.Length, toSend);
            }

            if (success == false)
            {
                LogError("Sharc2ProgrammerSSI SendCommand Method Error");
                StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI SendCommand method failed with Error Code:");
                sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
            }

            return rCode;
        }

        /// <summary>
        /// Input starting with byte 0 loses its first two bytes and is then reshaped by the byte
        /// that becomes first. If that byte is 2, the bytes at indexes 8 and 9 are cut out. If it
        /// is 22, nine bytes are dropped and the new first byte is set to 22. Any other value
        /// truncates the command to 8 bytes. Input whose first byte is non-zero is returned
        /// unchanged.
        /// </summary>
        private static byte[] ConvertToTeslaSlaveCommand(byte[] ssiControlStructure)
        {
            byte[] slaveCommand;

            // System Register subcommand start with 00 01
            if (ssiControlStructure[0] == 0)
            {
                // An empty input has already thrown IndexOutOfRangeException at the [0] check
                // above, and an input of two bytes or fewer throws on the next line.
                slaveCommand = ssiControlStructure.Skip(2).ToArray();

                byte symbolType = slaveCommand[0];

                switch (symbolType)
                {
                    // command type for program fuse-bit is 02
                    case 2:
                        // Need to remove the program fuse-bit passcodes to make the structure TESLA compliant
                        slaveCommand = slaveCommand.Take(8).Concat(slaveCommand.Skip(10)).ToArray();
                        // For example, 14 input bytes become 12 after the skip and then 10 here
                        // (indexes 0–7 plus 10–11). Take and Skip do not throw on shorter arrays;
                        // they simply return fewer bytes.
                        break;

                    // command type for erase/mass erase/read fuse-bit/read struct is 22
                    case 22:
                        // At least ten bytes must remain before this skip, otherwise the
                        // assignment to slaveCommand[0] throws IndexOutOfRangeException on an
                        // empty array.
                        slaveCommand = slaveCommand.Skip(9).ToArray();

                        // Dropping nine bytes removes the type byte, so it is written back into
                        // the new first position.
                        slaveCommand[0] = symbolType;
                        break;

                    default:
                        slaveCommand = slaveCommand.Take(8).ToArray();
                        break;
                }
            }
            else
            {
                slaveCommand = ssiControlStructure;
            }

            return slaveCommand;
        }

        /// <summary>
        /// Method routine to set the device address.
        /// </summary>
        /// <param name="address">Device address</param>
        public void SetDeviceAddress(int address)
        {
            // If the protocol is not initialized, the throw skips the EXIT log line, so an ENTER
            // with no matching EXIT in the trace marks that failure.
            LogDebugEntry("Sharc2ProgrammerSSI::SetDeviceAddress - ENTER");
            if (Initialized)
            {
                Programmer.SetDeviceAddress(address);
            }
            else
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }
            LogDebugEntry("Sharc2ProgrammerSSI::SetDeviceAddress - EXIT");
        }

        /// <summary>
        /// Method routine to write data block to instrument memory address location
        /// </summary>
        /// <param name="address">Target input</param>
        /// <param name="length">lenth of the data to be programmed</param>
        /// <param name="sourceOffset">Offset to the start of Data</param>
        /// <param name="data">data to be programmed</param>
        /// <returns>true if the operation completes successfully, false otherwise</returns>
        public bool Write(int address, int length, int sourceOffset, Byte[] data)
        {
            // Builds a frame {WriteCmd, address high, address low, data...} and sends it without
            // reading a reply. For example, address 0x0040 with length 4 gives the seven bytes
            // {0x02, 0x00, 0x40, d0, d1, d2, d3}.
            bool rVal = false;

            if (Initialized)
            {
                // Create the byte array sent to the dongle.

                int totalLength = length + 3;
                Byte[] byteData = new Byte[totalLength];

                byteData[0] = (byte)WriteCmd;
                byteData[1] = (byte)((address >> 8) & 0xFF);
                byteData[2] = (byte)((address) & 0xFF);

                // Array.Copy throws ArgumentException when data holds fewer than sourceOffset +
                // length bytes.
                Array.Copy(data, sourceOffset, byteData, 3, length);

                rVal = Programmer.SetOutputData(0, totalLength, byteData);

                if (rVal == false)
                {
                    LogError("Sharc2ProgrammerSSI Write Method Error");
                    StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI Write method failed with Error Code:");
                    sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
                }
            }
            else
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }

            return rVal;
        }

        /// <summary>
        ///  Method routine to write data directly without regard for programming command
        /// </summary>
        /// <param name="data">data to be programmed</param>
        /// <returns>true if the opertation completes successfully, false otherwise</returns>
        public bool WriteData(Byte[] data)
        {
            // Sends the whole array exactly as given, with no command byte or address added; the
            // caller must supply a complete frame.
            bool rVal = false;

            if (Initialized)
            {

                int totalLength = data.Length;

                rVal = Programmer.SetOutputData(0, totalLength, data);

                if (rVal == false)
                {
                    LogError("Sharc2ProgrammerSSI WriteData Method Error");
                    StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI WriteData method failed with Error Code:");
                    sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
                }
            }
            else
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }

            return rVal;
        }
        public bool IsWirelessSSIExtSupported()
        {
            // Always reports the wireless SSI extension as available, which the WriteWithRead and
            // WriteWithStatus methods below depend on.
            return true;
        }
        /// <summary>
        /// Builds a seven-byte header {193, write address hi/lo, read address hi/lo, response
        /// length hi/lo} followed by ReqLength request bytes, then reads RespLength bytes back in
        /// the same exchange. For example, ReqLength 4 and RespLength 16 produce an 11-byte frame
        /// whose bytes 5 and 6 are 0x00 and 0x10.
        /// </summary>
        public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, Byte[] ReqData, int ReadAddress, int RespLength, int RespDataOffset, Byte[] RespData)
        {
            bool rVal = false;
            // This buffer is allocated before the Initialized check, so a negative RespLength
            // throws OverflowException even on an uninitialized instance.
            byte[] Resp = new byte[RespLength];

            if (Initialized)
            {
                // Create the byte array sent to the dongle.
                int SendByteArrayLen = ReqLength + 7;
                Byte[] byteData = new Byte[SendByteArrayLen];

                byteData[0] = (byte)SSIWirelessCMDWriteWithRespSetup;
                byteData[1] = (byte)((WriteAddress >> 8) & 0xFF);
                byteData[2] = (byte)((WriteAddress) & 0xFF);
                byteData[3] = (byte)((ReadAddress >> 8) & 0xFF);
                byteData[4] = (byte)((ReadAddress) & 0xFF);
                byteData[5] = (byte)((RespLength >> 8) & 0xFF);
                byteData[6] = (byte)((RespLength) & 0xFF);
                Array.Copy(ReqData, ReqDataOffset, byteData, 7, ReqLength);

                rVal = ((Sharc2Programmer)Programmer).SetAndGetData(0, SendByteArrayLen, byteData, RespLength, Resp);

                if (rVal == true)
                {
                    // RespData must have room for RespDataOffset + RespLength bytes, and it is
                    // written only after a successful exchange.
                    Resp.CopyTo(RespData, RespDataOffset);
                    rVal = true;
                }
                else
                {
                    LogError("Sharc2ProgrammerSSI WriteWithStatus Method Error");
                    StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI WriteWithStatus method failed with Error Code:");
                    sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
                }
            }
            else
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }

            return rVal;
        }

        /// <summary>
        /// Same as the eight-argument overload but without a read address: the header is five bytes
        /// {194, write address hi/lo, response length hi/lo}, so the request data starts at index
        /// 5.
        /// </summary>
        public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, Byte[] ReqData, int RespLength, int RespDataOffset, Byte[] RespData)
        {
            bool rVal = false;
            byte[] Resp = new byte[RespLength];

            if (Initialized)
            {
                // Create the byte array sent to the dongle.
                int SendByteArrayLen = ReqLength + 5;
                Byte[] byteData = new Byte[SendByteArrayLen];

                byteData[0] = (byte)SSIWirelessCMDWriteWithResp;
                byteData[1] = (byte)((WriteAddress >> 8) & 0xFF);
                byteData[2] = (byte)((WriteAddress) & 0xFF);
                byteData[3] = (byte)((RespLength >> 8) & 0xFF);
                byteData[4] = (byte)((RespLength) & 0xFF);
                Array.Copy(ReqData, ReqDataOffset, byteData, 5, ReqLength);

                rVal = ((Sharc2Programmer)Programmer).SetAndGetData(0, SendByteArrayLen, byteData, RespLength, Resp);

                if (rVal == true)
                {
                    Resp.CopyTo(RespData, RespDataOffset);
                    rVal = true;
                }
                else
                {
                    LogError("Sharc2ProgrammerSSI WriteWithStatus Method Error");
                    StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI WriteWithStatus method failed with Error Code:");
                    sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
                }
            }
            else
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }

            return rVal;
        }

        /// <summary>
        /// Sends the single byte 197 and always reads a fixed two-byte reply, which is returned as
        /// a new array.
        /// </summary>
        public Byte[] SendStatusCommandWithRead()
        {
            bool rVal = false;

            byte[] response = new byte[2];

            if (Initialized)
            {
                Byte[] byteData = new Byte[1];
                byteData[0] = (byte)SSIWirelessCMDSendStatus;

                rVal = ((Sharc2Programmer)Programmer).SetAndGetData(0, 1, byteData, 2, response);

                if (rVal == false)
                {
                    LogError("Sharc2ProgrammerSSI WirelessGetStatus Method Error");
                    StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI WirelessGetStatus method failed with Error Code:");
                    sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
                }
            }
            else
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }

            return response;
        }

        /// <summary>
        /// Sends {195, write address hi/lo, request bytes} and expects exactly two reply bytes,
        /// which are copied to RespData at RespDataOffset. RespData therefore needs RespDataOffset
        /// + 2 bytes.
        /// </summary>
        public bool WriteWithStatus(int WriteAddress, int ReqLength, int ReqDataOffset, Byte[] ReqData, int RespDataOffset, Byte[] RespData)
        {
            bool rVal = false;
            int respLength = 2;
            byte[] Resp = new byte[respLength];

            if (Initialized)
            {
                // Create the byte array sent to the dongle.
                int SendByteArrayLen = ReqLength + 3;
                Byte[] byteData = new Byte[SendByteArrayLen];

                byteData[0] = (byte)SSIWirelessCMDWriteWithStatus;
                byteData[1] = (byte)((WriteAddress >> 8) & 0xFF);
                byteData[2] = (byte)((WriteAddress) & 0xFF);
                Array.Copy(ReqData, ReqDataOffset, byteData, 3, ReqLength);

                rVal = ((Sharc2Programmer)Programmer).SetAndGetData(0, SendByteArrayLen, byteData, respLength, Resp);

                if (rVal == true)
                {
                    Resp.CopyTo(RespData, RespDataOffset);
                    rVal = true;
                }
                else
                {
                    LogError("Sharc2ProgrammerSSI WriteWithStatus Method Error");
                    StringBuilder sb = new StringBuilder("USB Wireless Programmer SSI WriteWithStatus method failed with Error Code:");
                    sb.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(Programmer.ActiveChannel, sb.ToString());
                }
            }
            else
            {
                throw new ProgrammerException(Programmer.ActiveChannel, "Protocol is not initialized.");
            }

            return rVal;
        }
        #endregion IProtocol Implementation

        #region Internal Methods
        /// <summary>
        /// Log the Error into the log file.
        /// </summary>
        /// <param name="ErrorCategory">Category of the error</param>
        private void LogError(string ErrorCategory)
        {
        }
        #endregion Internal Methods

        #region Internal Properties
        /// <summary>
        /// Property to get the error code
        /// </summary>
        /// <value>Error code</value>
        [ExcludeFromCodeCoverage]
        private int ErrorCode
        {
            // Reads the programmer's current error code on each access, with no copy kept here.
            get
            {
                return Programmer.ErrorCode;
            }
        }
        /// <summary>
        /// Property to get the command Type for NOP
        /// </summary>
        private int NOPCmd
        {
            // Each of these getters returns a fixed command byte, and the callers cast it to byte,
            // so the values must stay within 0–255.
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Property to get the command Type for Read
        /// </summary>
        private int ReadCmd
        {
            get
            {
                // Used only as the first byte of the Read frame; no SendCommand selector produces
                // it.
                return 1;
            }
        }
        /// <summary>
        /// Property to get the command Type for Write
        /// </summary>
        private int WriteCmd
        {
            get
            {
                // Used only as the first byte of the Write frame.
                return 2;
            }
        }

        /// <summary>
        /// Property to get the command Type execute
        /// </summary>
        private int ExecuteCmd
        {
            get
            {
                return 3;
            }
        }
        /// <summary>
        /// Property to get the command Type to send ID
        /// </summary>
        private int SendIDCmd
        {
            get
            {
                // Sent by selector 1, which Identify uses.
                return 5;
            }
        }
        /// <summary>
        /// Property to get the command Type to get response
        /// </summary>

        private int StatusCmd
        {
            get
            {
                // Sent by selector 4.
                return 99;
            }
        }

        /// <summary>
        /// Property to get the command Type to send firware version.
        /// </summary>

        private int FirmwareVersionCmd
        {
            get
            {
                return 8;
            }
        }

        /// <summary>
        /// Sent by selector 8 in SendCommandCommon.
        /// </summary>
        private int StopSineCmd
        {
            get
            {
                return 16; //0x10 stop sine
            }
        }

        /// <summary>
        /// Property to turn off the beep
        /// </summary>
        private int StopToneSeq
        {
            get
            {
                // Sent by selector 9 in SendCommandCommon.
                return 13; //0x0d stop tone seq
            }
        }

        /// <summary>
        /// Property to get the write command type
        /// </summary>
        private int SSIWirelessCMDWriteWithRespSetup
        {
            get
            {
                // The first byte of the eight-argument WriteWithRead frame, whose header also
                // carries a read address.
                return 193; //0xc1
            }
        }

        /// <summary>
        /// Property to get the write command type
        /// </summary>
        private int SSIWirelessCMDWriteWithResp
        {
            get
            {
                // Shared by the five-byte-header WriteWithRead and by
                // SendSlaveCommandWithResponse.
                return 194; //0xc2
            }
        }

        /// <summary>
        /// Property to get the write command type
        /// </summary>
        private int SSIWirelessCMDWriteWithStatus
        {
            get
            {
                return 195; //0xc3
            }
        }

        /// <summary>
        /// Property to get the status command type
        /// </summary>
        private int SSIWirelessCMDSendStatus
        {
            get
            {
                return 197; // 0xc5
            }
        }

        /// <summary>
        /// Property to get the  programmer instance
        /// </summary>
        private ProgrammerBase Programmer
        {
            // Set only by the public constructor; every transfer goes through this instance.
            get
            {
                return m_Programmer;
            }
            set
            {
                m_Programmer = value;
            }
        }

        // Defines the programmer instance variable
        private ProgrammerBase m_Programmer;

        // Defines the protocol initialization indicator
        private bool m_Initialized;

        /// <summary>
        /// Property to get the protocol initialization indicator.
        /// </summary>
        private bool Initialized
        {
            // False after construction and true after Initialize; no shown code sets it back to
            // false.
            get
            {
                return m_Initialized;
            }
            set
            {
                m_Initialized = value;
            }
        }
        #endregion Internal Properties

    }


}
