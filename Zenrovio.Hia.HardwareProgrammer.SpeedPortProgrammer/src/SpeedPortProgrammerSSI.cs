namespace Zenrovio.Hia.HardwareProgrammer.SpeedPortProgrammer
{
    using System;
    using System.Text;
	using System.Globalization;
	using System.Reflection;
	using System.Threading;
	using Zenrovio.Hia.HardwareProgrammer;

    using Zenrovio.Hia.Engineering;
    /// <summary>
    /// Defines all methods to comunicate with the Speed Port drivers.
    /// </summary>
    [Obfuscation (Exclude=true, ApplyToMembers=false)]
    public sealed class SpeedPortProgrammerSSI : IProtocolDriver
    {
        /// <summary>
        /// Logger and timer are kept separate from the detector's, so timestamps from the two
        /// classes come from different timers.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(SpeedPortProgrammerSSI));
        private HiPerfTimer m_Timer = new HiPerfTimer();

        /// <summary>
        /// Has an empty body, so every LogError call leaves no log entry; failures are only
        /// reported through the exceptions that follow.
        /// </summary>
        private void LogError(string ErrorCategory)
        {
        }

        #region Instance variables
        private ProgrammerBase m_Programmer;
        private bool m_Initialized;
        #endregion

        /// <summary>
        /// The port used for all data transfers.
        /// </summary>
        private const int DATAPORT = 0;

        #region Low-level driver commands
        /// <summary>
        /// Byte codes for the first byte on the data port. Write and Read frames send them followed
        /// by a big-endian 16-bit address.
        /// </summary>
        private const int SENDID = 0x05;
        private const int EXECUTE = 0x03;
        private const int WRITE = 0x02;
        private const int READ = 0x01;
        private const int STATUS = 0x07;
        private const int FWVERSION = 0x08;
        private const int STOPSINE = 0x10;
        #endregion

        #region Class properties
        
        /// <summary>
        /// Reads the programmer's last error code; it is only included in failure messages.
        /// </summary>
        private int ErrorCode
        {
            get { return Programmer.ErrorCode; }
        }

        #region Low-level driver commands
        private int ReadCmd // Public read the device
        {
            get { return READ; }
        }
        private int WriteCmd // Public write the device
        {
            get { return WRITE; }
        }
        private int ExecuteCmd // Execute device command.
        {
            get { return EXECUTE; }
        }
        private int SendIDCmd // Send Extended Id cmd.
        {
            get { return SENDID; }
        }
        private int StatusCmd // Send embedded status of programmer
        {
            get { return STATUS; }
        }
        private int FirmwareVersionCmd // Get the firmware version
        {
            get { return FWVERSION; }
        }
        
        private int StopSineCmd // Ask the device to stop running sweeps.
        {
            get { return STOPSINE; }
        }
        
        #endregion

        /// <summary>
        /// The programmer object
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
        #endregion

        #region Logging
        private string getThreadName()
        {
            Thread currentThread = Thread.CurrentThread;
            return currentThread.Name;
        }
        private string getHiPerfTimer()
        {
            return System.Convert.ToString(m_Timer.SnapShotInWholeMs, CultureInfo.InvariantCulture);
        }
        private string getPreamble()
        {
            string preamble = this.getThreadName() + " - " + this.getHiPerfTimer() + " - ";
            return preamble;
        }
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        private void LogInfoEntry(string message, System.Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        private void LogInfoArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsInfoEnabled)
            {
                StringBuilder sb = new StringBuilder();
                // dataLength must not exceed theArray.Length or indexing throws. For example,
                // bytes {0x0A, 0xFF} log as "Data -> 0x0A,FF".
                for (int i = 0; i < dataLength; i++)
                {
                    sb.Append(theArray[i].ToString("X2", CultureInfo.InvariantCulture));
                    if (i != dataLength - 1)
                    {
                        sb.Append(",");
                    }
                }
                m_log.Info(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sb);
            }
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        private void LogDebugEntry(string message, System.Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }

        private void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (m_log.IsDebugEnabled)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < dataLength; i++)
                {
                    sb.Append(theArray[i].ToString("X2", CultureInfo.InvariantCulture));
                    if (i != dataLength - 1)
                    {
                        sb.Append(",");
                    }
                }
                m_log.Debug(getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sb);
            }
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        private void LogErrorEntry(string message, System.Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// SpeedPortProgrammerSSI constructor
        /// </summary>
        /// <param name="programmer">programmer object</param>
        public SpeedPortProgrammerSSI(ProgrammerBase programmer)
            : base()
        {
            // Every I/O method throws ProgrammerException until Initialize() has been called.
            this.Initialized = false;
            this.Programmer = programmer;
        }
        /// <summary>
        /// The private parameterless constructor leaves Programmer null.
        /// </summary>
        private SpeedPortProgrammerSSI()
        {}
        #endregion
        #region Class methods

        /// <summary>
        /// Initialize method.
        /// </summary>
        /// <returns>true if device initialized, otherwise false.</returns>
        public bool Initialize()
        {
            // No device communication takes place; this only sets the flag that the other methods
            // check.
            Initialized = true;
            return true;
        }


        /// <summary>
        /// Reads the extended id of the device on the given programmer channel.
        /// </summary>
        /// <param name="programmerChannel">The programmer channel.</param>
        /// <returns>The extended id, or 0 if none was read.</returns>
        public int Identify(UInt64 programmerChannel)
        {
            int extendedId = 0;
            if (Initialized)
            {               
                // The channel must be selected before the command so that the read targets the
                // correct side.
                this.m_Programmer.SetActiveChannel(programmerChannel);
                byte[] resp = new byte[2];

                try
                {
                    // ReadCmd is not one of the CommandTypes case labels shown, so the result
                    // depends on CommandTypes' values and SendCommand may send 0 instead of 0x01.
                    this.SendCommand(ReadCmd);
                    ReadMore(2, 0, resp);
                    // The id is built from the first nonzero byte, scaled by its position. For
                    // example, resp {0,3} gives 768; if both are zero, a second read with resp
                    // {5,x} gives 327680.
                    extendedId = resp[0];
                    if (extendedId == 0)
                    {
                        extendedId = resp[1] * 256;
                    }
                    if (extendedId == 0)//Invalid -send read command again
                    {
                        ReadMore(2, 0, resp);
                        extendedId = resp[0] * 65536;
                    }
                    if (extendedId == 0)
                    {
                        // A second-read resp[1] of 128 or more overflows int and gives a negative
                        // id, because 128 * 16777216 is past int.MaxValue.
                        extendedId = resp[1] * 16777216;
                    }
                }
                catch (ProtocolException)
                {
                  // Do Nothing.
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");
            return extendedId;            
        }

        /// <summary>
        /// This function is used to check whether the device supports
        /// the specified mode of SSI communication or not.
        /// </summary>
        /// <param name="mode">The SSI communication mode.</param>
        /// <returns>Always true.</returns>
        public bool IsModeSupported(SSI_Modes mode)
        {
            // Every mode is accepted, with no query to the device.
            return true;
        }

        /// <summary>
        /// This function is used to get the maximum number of bytes that can be set
        /// to the port.
        /// </summary>
        public uint MaximumMessageLength
        {
            get
            {
                uint maxBytes = 0;

                // The value comes from configuration, not from the device.
                maxBytes = SpeedPortParameters.GetUInt32ParameterValue("SpeedPortParameters/I2C/MaxMessageSize");
                return maxBytes;
            }
        }

        /// <summary>
        /// Writes an address and address index to the output bits, activates the PC output,
        /// waits for the remote end to read the data, de-activates the PC output, waits
        /// for the remote to de-activate the data lines.  Then the PC monitor the input bits,
        /// waits for the remote end to place some data on the bits, and reads the data.
        /// 
        /// This function provides absolute protocol control.
        /// </summary>
        /// <param name="address">The Address Index value to read</param>
        /// <param name="length">amount of data to read</param>
        /// <param name="destOffset">where in the byte array to store the returned value</param>
        /// <param name="data">byte array with data to return</param>
        /// <returns>True on success.</returns>
        public bool Read(int address, int length, int destOffset, byte[] data)
        {
            bool retVal = false;

            if (Initialized)
            {
                //package the request
                byte[] request = new byte[3];
                // Frame layout: [READ, address high byte, address low byte]. For example, address
                // 0x1234 gives 01 12 34; address bits above 16 are dropped.
                request[0] = (byte)ReadCmd;
                request[1] = (byte)(address >> 8 & 0xff);
                request[2] = (byte)(address & 0xff);
                retVal = Programmer.SetOutputData(DATAPORT, request.Length, request);
                if (retVal)
                {
                    //get the reply
                    byte[] response = new byte[length];
                    // The reply is read into a temporary buffer and copied only on success, so
                    // data is left unchanged on failure.
                    retVal = Programmer.GetInputData(DATAPORT, length, response);
                    if (retVal)
                    {
                        // data must have at least destOffset + length bytes or CopyTo throws.
                        response.CopyTo(data, destOffset);
                    }
                    else
                    {
                        LogError("SpeedPortProgrammerSSI Read Method Error");
                        StringBuilder sb = new StringBuilder(" Speed Port Programmer SSI Read method failed with Error Code:");
                        sb.Append(this.ErrorCode.ToString(CultureInfo.InvariantCulture));
                        throw new ProgrammerException(sb.ToString());
                    }
                }
                else
                {
                    LogError("SpeedPortProgrammerSSI Read Method Error");
                    // This branch is taken when sending the request fails, which is why the
                    // message names Write.
                    StringBuilder sb = new StringBuilder(" Speed Port Programmer SSI Write method failed with Error Code:");
                    sb.Append(this.ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(sb.ToString());
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");

            return retVal;
        }

        /// <summary>
        /// Monitor the Speed Port input bits, reads the data, and copies
        /// it to the provided byte array.  This method is for extended
        /// reads, after the read command has been issued.
        /// </summary>
        /// <param name="length">The amount of data to read</param>
        /// <param name="destOffset">where in the byte array to store the returned value</param>
        /// <param name="data">byte array with data to return</param>
        /// <returns>True on success.</returns>
        public bool ReadMore(int length, int destOffset, byte[] data)
        {
            bool retVal = false;

            if (Initialized)
            {
                //Get the response to the write command
                byte[] response = new byte[length];
                // No command is sent first; this relies on a read or command already having been
                // issued.
                retVal = Programmer.GetInputData(DATAPORT, length, response);
                if (retVal)
                {
                    response.CopyTo(data, destOffset);
                }
                else
                {
                    LogError("SpeedPortProgrammerSSI ReadMore Method Error");
                    StringBuilder sb = new StringBuilder(" Speed Port Programmer SSI ReadMore method failed with Error Code:");
                    sb.Append(this.ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(sb.ToString());
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");

            return retVal;
        }

        /// <summary>
        /// This method writes a command to the device.
        /// </summary>
        /// <param name="CommandType">The command type.</param>
        /// <returns>True on success.</returns>
        public bool SendCommand(int CommandType)
        {
            bool retVal = false;

            if (Initialized)
            {
                byte[] cmd = new byte[1];
                cmd[0] = 0;

                // Commands map to device bytes here. Unmapped codes below 0x40 leave cmd[0] at 0,
                // and 0 is still sent.
                switch (CommandType)
                {
                    case (int)SSI_Command.SSI_Identify:
                        {
                            cmd[0] = (byte)SendIDCmd;
                            break;
                        }
                    case (int)SSI_Command.SSI_Status:
                        {
                            cmd[0] = (byte)StatusCmd;
                            break;
                        }
                    case (int)SSI_Command.SSI_Execute:
                        {
                            cmd[0] = (byte)ExecuteCmd;
                            break;
                        }
                    case (int)SSI_Command.SSI_GetFirmware:
                        {
                            cmd[0] = (byte)FirmwareVersionCmd;
                            break;
                        }
						case (int)SSI_Command.SSI_Capabilities_Tesla:
						{
							cmd[0] = 0x11;
							break;
						}
						case (int)SSI_Command.SSI_StopSineGen:
						{
							cmd[0] = (byte)StopSineCmd;
							break;
						}
                    case (int)SSI_Command.SSI_SendFirmwareVersion:
					{
						cmd[0] = (byte)(0x0B);
						break;
					}
					default:
					{
						// Command codes from 0x40 upward are sent to the device unchanged.
						if (CommandType >= 0x40)
							cmd[0] = (byte)CommandType;
						
						break;
					}
				}

                // Channel 0 is logged as Left and any other channel as Right.
                LogDebugEntry("SpeedPortProgrammerSSI::SendCommand - Command -> " + cmd[0].ToString(CultureInfo.InvariantCulture) + ",  Side-" + ((Programmer.ActiveChannel == 0) ? "Left" : "Right"));

                retVal = Programmer.SetOutputData(DATAPORT, 1, cmd);
                if (!retVal)
                {
                    LogError("SpeedPortProgrammerSSI SendCommand Method Error");
                    StringBuilder sb = new StringBuilder(" Speed Port Programmer SSI SendCommand method failed with Error Code:");
                    sb.Append(this.ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(sb.ToString());
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");

            return retVal;
        }


        public byte[] SendCommandWithRead(int CommandType, int expectedBytes)
        {
            throw new NotSupportedException("SendCommandWithRead is not supported.");
        }

        public byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes)
        {
			throw new NotSupportedException("SendSlaveCommandWithResponse is not supported.");
		}

        /// <summary>
        /// This method sends address of communicating device to the device.
        /// </summary>
        /// <param name="address">The device address.</param>
        public void SetDeviceAddress(int address)
        {
			// With no programmer attached, this call silently does nothing.
			if(this.Programmer != null)
				this.Programmer.SetDeviceAddress(address);
		}

        /// <summary>
        /// Writes an address and data  to the output bits, activates the PC output, waits for
        /// the remote end to read the data, de-activates the PC output, waits for the remote
        /// to de-activate the data lines.
        /// 
        /// This function provides absolute protocol control.
        /// </summary>
        /// <param name="address">The Address Index value to write</param>
        /// <param name="length">number of bytes to transfer</param>
        /// <param name="sourceOffset">index into data array to begin at</param>
        /// <param name="data">byte array with data to transfer</param>
        /// <returns>True on success.</returns>
        public bool Write(int address, int length, int sourceOffset, byte[] data)
        {
            bool retVal = false;
            if (Initialized)
            {
                // This check keeps length + 3 from reaching int.MinValue; negative lengths still
                // make the array allocation or copy throw.
                if (length == int.MinValue)
				{
					throw new ProgrammerException("Number of bytes to transfer must be greater than int.minvalue.");
				}
				// Frame: [WRITE, address high, address low, data...]. For example, 2 bytes at
				// 0x0010 give 02 00 10 d0 d1.
				int totalLength = length + 3;
                byte[] request = new byte[totalLength];
                request[0] = (byte)WriteCmd;
                request[1] = (byte)(address >> 8 & 0xff);
                request[2] = (byte)(address & 0xff);
                // sourceOffset + length must be within data or Array.Copy throws.
                Array.Copy(data, sourceOffset, request, 3, length);

                retVal = Programmer.SetOutputData(DATAPORT, totalLength, request);
                if (!retVal)
                {
                    LogError("SpeedPortProgrammerSSI Write Method Error");
                    StringBuilder sb = new StringBuilder(" Speed Port Programmer SSI Write  method failed with Error Code:");
                    sb.Append(this.ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(sb.ToString());
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");

            return retVal;
        }

        /// <summary>
        /// Writes the data without leading address .
        /// 1. Activates the PC output, waits for
        /// the remote end to read the data, de-activates the PC output, waits for the remote
        /// to de-activate the data lines.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>True on success.</returns>
        public bool WriteData(byte[] data)
        {
            bool retVal = false;

            if (Initialized)
            {
				// An array length is never negative, so this test never succeeds. A null data
				// throws NullReferenceException here.
				if (data.Length == int.MinValue)
				{
					throw new ProgrammerException("Number of bytes to transfer must be greater than int.minvalue.");
				}
				int totalLength = data.Length;

                // Bytes are sent exactly as given, with no command or address prefix.
                retVal = Programmer.SetOutputData(DATAPORT, totalLength, data);
                if (!retVal)
                {
                    LogError("SpeedPortProgrammerSSI WriteData Method Error");
                    StringBuilder sb = new StringBuilder(" Speed Port Programmer SSI WriteData method failed with Error Code:");
                    sb.Append(this.ErrorCode.ToString(CultureInfo.InvariantCulture));
                    throw new ProgrammerException(sb.ToString());
                }
            }
            else
                throw new ProgrammerException("Protocol is not initialized.");

            return retVal;
        }

		// If communication device is wireless and supports the new SSI commands (WiSSM)
		// then return true.
		public bool IsWirelessSSIExtSupported()
		{
			// Reports false, so callers should not use the wireless extension calls below; each of
			// them returns false without sending anything.
			return false;
		}

		public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData,
			int ReadAddress, int RespLength, int RespDataOffset, byte[] RespData)
		{
			return false;
		}

		public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, 
			int RespLength, int RespDataOffset, byte[] RespData)
		{	
			return false;
		}

		public bool WriteWithStatus(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, 
			int RespDataOffset, byte[] RespData)
		{
			return false;
		}

		/// <summary>
		/// This method writes 0x80 command only once to read the status asynchronously.
		/// </summary>
		/// <returns>The status.</returns>
		public byte[] SendStatusCommandWithRead()
		{
			throw new NotSupportedException("SendStatusCommandWithRead is not supported.");
		}

		#endregion

    }



}
