/*
 * Builds the byte frames for Starcom commands, sends them through the USB programmer, and turns
 * the reply into a StarcomCommandResponseInfo or a typed exception. Each PerformCommand overload
 * calls a matching BuildCommand overload, which writes a big-endian header (command ID, payload
 * size, and for some overloads the login handle, destination, protocol info, timeout and extended
 * protocol) followed by the payload. The frame then goes to ExecuteCommand, which sends it, reads
 * one reply, and checks the echoed command ID and the result code. On a failure result,
 * CreateException picks an exception type and throws it. The class keeps no state between calls,
 * and every method is static.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
	#region Class: StarcomCommandRequestInfo
	/// <summary>
	/// This class represents the starcom request data
	/// </summary>
	internal class StarcomCommandRequestInfo
	{
		#region Private Constants
		/// <summary>
		/// This enum defines the request indexes of all the starcom commands
		/// </summary>
		internal enum StarcomCommandRequestIndex
		{
			/// <summary>
			/// Byte offsets of the request fields. Multi-byte fields are big-endian, so the upper
			/// byte comes first; for example, command 0xF001 puts 0xF0 at offset 0 and 0x01 at
			/// offset 1.
			/// </summary>
			CommandIDUpperByte = 0,
			CommandIDLowerByte = 1,
			PayloadSizeUpperByte = 2,
			PayloadSizeLowerByte = 3,
			LoginHandleUpperWordUpperByte = 4,
			LoginHandleUpperWordLowerByte = 5,
			LoginHandleLowerWordUpperByte = 6,
			LoginHandleLowerWordLowerByte = 7,
			DestinationUpperByte = 8,
			DestinationMidUpperByte = 9,
			DestinationMidLowerByte = 10,
			DestinationLowerByte = 11,
			ProttocolInfo = 12,
			TimeoutUpperByte = 13,
			TimeoutLowerByte = 14,
			/// <summary>
			/// The Payload_ and ExtendedProtocol members reuse values already taken by the field
			/// offsets above (3, 8, 13, 15). An integer converted back to this enum therefore
			/// cannot tell which of those names was meant.
			/// </summary>
			Payload_NoHandleNoDestNoProtNoTimeout = 3, //Payload starts with the payload size, for commands that don't have a handle, destination, protection or timeout
			Payload_NoDestNoProtNoTimeout = 8, //Payload starts with the login handle, for commands that don't have a destination, protection or timeout
			Payload_NoTimeout = 13, //Payload starts with the destination address, for commands that don't have a protection or timeout
			Payload_HandleDestProtTimeout = 15, //Payload starts with the protecion info, for all commands
			ExtendedProtocol_NoHandleNoDestNoProtNoTimeout = 4, // Extended protocol starts with the payload size. 8192 works for the SB module
			ExtendedProtocoPayload_NoHandleNoDestNoProtNoTimeout = 5, // Extended protocol starts with the payload size. 8192 works for the SB module
			ExtendedProtocol_NoDestNoProtNoTimeout = 8, //Extended protocol starts with the login handle
			ExtendedProtocoPayload_NoDestNoProtNoTimeout = 9, //Extended protocol starts with the login handle
			ExtendedProtocol_NoTimeout = 13, // Extended protocol starts with Destination
			ExtendedProtocoPayload_NoTimeout = 14, // Extended protocol starts with Destination
			ExtendedProtocol_HandleDestProtTimeout = 15, // Extended protocol starts with Timeout
			ExtendedProtocoPayload_HandleDestProtTimeout = 16, // Extended protocol starts with Timeout
		}

		/// <summary>
		/// This enum defines the sizes of all the starcom commands
		/// 23 bits address is used in the starcom request per ISTAR specs. So though the address size is 24 bits, we use only 23bits
		/// </summary>
		internal enum StarcomCommandRequestSize
		{
			/// <summary>
			/// Every request starts with these 4 bytes: the two command ID bytes and the two
			/// payload size bytes.
			/// </summary>
			MinimumHdrSize = 4,
			/// <summary>
			/// Derived from the offsets: 7 - 4 + 1 = 4 bytes.
			/// </summary>
			SizeOfLoginHandle = StarcomCommandRequestIndex.LoginHandleLowerWordLowerByte - StarcomCommandRequestIndex.LoginHandleUpperWordUpperByte + 1,
			/// <summary>
			/// Derived from the offsets: 11 - 8 + 1 = 4 bytes, so the destination is sent as a full
			/// 32-bit big-endian value.
			/// </summary>
			SizeOfDestinationAddress = (StarcomCommandRequestIndex.DestinationLowerByte - StarcomCommandRequestIndex.DestinationUpperByte + 1),
			SizeOfProtocolInfo = 1,
			SizeOfExtendedProtocol = 1,
			/// <summary>
			/// Derived from the offsets: 14 - 13 + 1 = 2 bytes.
			/// </summary>
			SizeOfTimeout = (StarcomCommandRequestIndex.TimeoutLowerByte - StarcomCommandRequestIndex.TimeoutUpperByte + 1),
			AddressBitLength = 24,
		}
		#endregion

		#region Private Constants
		private const string m_myClassName = "StarcomCommandRequestInfo";
		#endregion

		#region Internal Properties
		/// <summary>
		/// This property returns our class name
		/// </summary>
		private static string ClassName
		{
			get { return m_myClassName; }
		}
		#endregion

		#region Internal Methods

        /// <summary>
        /// Sends a header-only request with a zero payload size and returns the parsed reply, or
        /// null if the programmer sent nothing back.
        /// </summary>
        internal static StarcomCommandResponseInfo PerformCommand(USBProgrammer Programmer, ushort Command)
        {
            Byte[] commandBuffer = null;
            commandBuffer = BuildCommand( Command);
            return ExecuteCommand(Programmer, commandBuffer,  Command);

        }

        /// <summary>
        /// Sends the 4-byte header followed by the 4-byte login handle (8 bytes in total). The
        /// payload size field is left at zero even though the handle follows it.
        /// </summary>
        internal static StarcomCommandResponseInfo PerformCommand(USBProgrammer Programmer, ushort Command, UInt32 LoginHandle)
        {
            Byte[] commandBuffer = null;
            commandBuffer = BuildCommand(Command, LoginHandle);
            return ExecuteCommand(Programmer, commandBuffer, Command);

        }

        /// <summary>
        /// Sends the header followed by payloadSize bytes of payload, with no login handle.
        /// payloadSize, not payload.Length, decides how many bytes are copied.
        /// </summary>
        internal static StarcomCommandResponseInfo PerformCommand(USBProgrammer Programmer, ushort Command, UInt16 payloadSize,byte[] payload)
        {
            Byte[] commandBuffer = null;
            commandBuffer = BuildCommand(Command,payloadSize, payload);
            return ExecuteCommand(Programmer, commandBuffer, Command);

        }

        /// <summary>
        /// This function performs any command that has a login handle and payload
        /// </summary>
        /// <param name="Programmer"></param>
        /// <param name="Command"></param>
        /// <param name="LoginHandle"></param>
        /// <param name="payloadSize"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        internal static StarcomCommandResponseInfo PerformCommand(USBProgrammer Programmer, ushort Command, UInt32 LoginHandle, ushort payloadSize,byte[] payload)
        {
            // Used by the register and Starcom parameter wrappers. The frame is header, handle,
            // payload; for example, the 3-byte SURF read payload gives a 4 + 4 + 3 = 11 byte frame
            // whose size field reads 00 03.
            Byte[] commandBuffer = null;
            commandBuffer = BuildCommand(Command, LoginHandle,payloadSize,payload);
            return ExecuteCommand(Programmer, commandBuffer, Command);

        }


        /// <summary>
        /// The arguments are passed on in the order ProtocolInfo, Timeout. Only the BuildCommand
        /// overload at this order can accept that byte/ushort sequence, so this frame puts the
        /// timeout at bytes 12–13 and the protocol info at byte 14.
        /// </summary>
        internal static StarcomCommandResponseInfo PerformCommand(USBProgrammer Programmer, ushort Command, UInt32 LoginHandle, UInt32 Destination, UInt16 Timeout, 
                                                                    Byte ProtocolInfo, Byte ExtendedProtocol, UInt16 payloadSize,byte[] payload)
        {
            Byte[] commandBuffer = null;
            commandBuffer = BuildCommand(Command, LoginHandle,Destination,ProtocolInfo,Timeout,ExtendedProtocol,payloadSize,payload);
            return ExecuteCommand(Programmer, commandBuffer, Command);
        }

        // New Method overload exchange timeout for protocol information 04/22/19
		internal static StarcomCommandResponseInfo PerformCommand(USBProgrammer Programmer, ushort Command, UInt32 LoginHandle, UInt32 Destination, Byte ProtocolInfo,UInt16 Timeout, 
			Byte ExtendedProtocol, UInt16 payloadSize,byte[] payload)
		{
			// Routes to the same BuildCommand overload as the overload above, so both produce the
			// same byte layout and differ only in parameter order.
			Byte[] commandBuffer = null;
			commandBuffer = BuildCommand(Command, LoginHandle,Destination,ProtocolInfo,Timeout,ExtendedProtocol,payloadSize,payload);
			return ExecuteCommand(Programmer, commandBuffer, Command);
		}

        internal static StarcomCommandResponseInfo PerformCommand(USBProgrammer Programmer, ushort Command, UInt32 LoginHandle, UInt32 Destination, Byte NumberOfAttempts,
		    Byte AntennaSelection, UInt16 Timeout)
        {
            // Builds the fixed 17-byte frame that carries a retry count and antenna selection
            // instead of a payload.
            Byte[] commandBuffer = null;
            commandBuffer = BuildCommand(Command, LoginHandle, Destination, Timeout, NumberOfAttempts, AntennaSelection);
            return ExecuteCommand(Programmer, commandBuffer, Command);
        }

		/// <summary>
		/// Does one request/reply exchange. The reply buffer is sized to the programmer's maximum
		/// response size, and only the byte count returned by GetData is parsed. The command ID
		/// check runs before the result check, so a reply for a different command raises
		/// CommandIDMismatchException whatever its result code.
		/// </summary>
		internal static StarcomCommandResponseInfo ExecuteCommand(USBProgrammer Programmer, byte[] commandBuffer, ushort Command)
		{
			UInt32 responseBytes = 0;
			StarcomCommandResponseInfo response = null;

			// The whole frame is sent in one call. Exceptions from SendData or GetData are not
			// caught here and propagate to the caller.
			Programmer.SendData(commandBuffer, (uint)commandBuffer.Length);
            byte[] responseBuffer = new byte[Programmer.GetMaxRespMsgSize()];
            responseBytes = Programmer.GetData(responseBuffer, (uint)responseBuffer.Length);

			// Some commands just won't respond, so we don't want to assume that they will.
			if (responseBytes > 0)
			{
				response = new StarcomCommandResponseInfo(responseBuffer, responseBytes);

                if (response.CommandID != Command)
                {
                    Logger.Instance.Log(ClassName, "ExecuteCommand", "Request Command ID -> " + Command.ToString(CultureInfo.InvariantCulture) +
                                                                    "Response Command ID -> " + response.CommandID.ToString(CultureInfo.InvariantCulture)); 

                    CommandIDMismatchException cmdMismatchExp = new CommandIDMismatchException("Request/Response Command ID mismatch", Command, response.CommandID);
                    Logger.Instance.Log(ClassName, "ExecuteCommand", cmdMismatchExp);
                    throw cmdMismatchExp;
                }


				// CreateException throws in every branch, so control never comes back from it. The
				// return below is reached only on a success result or when no bytes were received.
				if (response.Result != CommandResult.USB_CMD_SUCCESS)
				{
					Logger.Instance.Log(ClassName, "ExecuteCommand", "Command Result -> " + response.Result.ToString());
					CreateException(response, Programmer);
				}



			}
			// Null when GetData returned zero bytes. Callers that read Payload or PayloadSize from
			// the result rely on a reply having arrived.
			return response;
		}

        private static void SaveSharcTraceFileIfConfigured(USBProgrammer programmer, CommandResult result)
        {
        }
		#endregion

		#region Overloaded Command methods

        #region BuildCommand

        /// <summary>
        /// Header-only frame of 4 bytes. The casts to byte keep only the low 8 bits of each shift,
        /// which splits the command ID into its upper and lower bytes.
        /// </summary>
        internal static byte[] BuildCommand(ushort Command)
        {
                byte[] commandBytes = new byte[4]
                {
                        ((byte)(Command >> 8)),     //CommandIDUpperByte = 0,
                        ((byte)Command),            //CommandIDLowerByte = 1,
                        0, //PayloadSizeUpperByte = 2,
                        0 //PayloadSizeLowerByte = 3,
                
                };

                return commandBytes;
        }

        internal static byte[] BuildCommand(ushort Command,UInt32 LoginHandle )
        {
            {
                // 4 + SizeOfLoginHandle = 8 bytes, written as an array initializer. The handle
                // goes out big-endian: 0x12345678 becomes 12 34 56 78.
                byte[] commandBytes = new byte[4 + (int)StarcomCommandRequestSize.SizeOfLoginHandle]
                {
                        ((byte)(Command >> 8)),     //CommandIDUpperByte = 0,
                        ((byte)(Command & 0xFF)),            //CommandIDLowerByte = 1,          
                        0, //PayloadSizeUpperByte = 2,
                        0, //PayloadSizeLowerByte = 3,
                        ((byte)(LoginHandle >> 24)),    //LoginHandleUpperWordUpperByte =4,
                        ((byte)(LoginHandle >> 16)),    //LoginHandleUpperWordLowerByte =5,
                        ((byte)(LoginHandle >> 8)),    //LoginHandleLowerWordUpperByte =6,
                        ((byte)LoginHandle),    //LoginHandleLowerWordLowerByte = 7,
                
                };

                return commandBytes;
            }

        }

        internal static byte[] BuildCommand(ushort Command, UInt16 payloadSize,byte[] payload)
        {
            {
                // The frame length is 4 + payloadSize. For example, payloadSize 6 gives a 10-byte
                // frame with the size field 00 06.
                byte[] commandBytes = new byte[(int)StarcomCommandRequestSize.MinimumHdrSize + payloadSize];
                commandBytes[0] = ((byte)(Command >> 8));     //CommandIDUpperByte = 0,
                commandBytes[1] = ((byte)Command);          //CommandIDLowerByte = 1,          
                commandBytes[2] = ((byte)(payloadSize>> 8)); //PayloadSizeUpperByte = 2,
                commandBytes[3] = ((byte)payloadSize); // PayloadSizeLowerByte = 3,
                // payload must be non-null and at least payloadSize bytes long; otherwise
                // Array.Copy throws. Bytes beyond payloadSize are ignored.
                Array.Copy(payload, 0, commandBytes, 4,payloadSize);
                return commandBytes;
            }

        }

        internal static byte[] BuildCommand(ushort Command, UInt32 LoginHandle, UInt16 payloadSize, byte[] payload)
        {
            {
                // 4 + 4 + payloadSize bytes, so the payload starts at offset 8, right after the
                // login handle.
                byte[] commandBytes = new byte[(int)StarcomCommandRequestSize.MinimumHdrSize +
                    (int)StarcomCommandRequestSize.SizeOfLoginHandle + payloadSize];
                commandBytes[0] = ((byte)(Command >> 8));     //CommandIDUpperByte = 0,
                commandBytes[1] = ((byte)Command);          //CommandIDLowerByte = 1,          
                commandBytes[2] = ((byte)(payloadSize >> 8)); //PayloadSizeUpperByte = 2,
                commandBytes[3] = ((byte)payloadSize); // PayloadSizeLowerByte = 3,
                commandBytes[4] = (byte)(LoginHandle >> 24);    //LoginHandleUpperWordUpperByte =4,
                commandBytes[5] = (byte)(LoginHandle >> 16);    //LoginHandleUpperWordLowerByte =5,
                commandBytes[6] = (byte)(LoginHandle >> 8);    //LoginHandleLowerWordUpperByte =6,
                commandBytes[7] = (byte)LoginHandle;    //LoginHandleLowerWordLowerByte = 7,
                // The same size rules as the payload-only overload apply: payload must hold at
                // least payloadSize bytes.
                Array.Copy(payload, 0, commandBytes, 8, payloadSize);
                return commandBytes;
            }

        }

        internal static byte[] BuildCommand(ushort Command, UInt32 LoginHandle, UInt32 Destination,UInt16 Timeout,
                                      byte ProtocolInfo,byte ExtendedProtocol,
                                      UInt16 payloadSize, byte[] payload)
        {
            {
                // Fixed part is 4 + 4 + 4 + 1 + 2 + 1 = 16 bytes, so the payload starts at offset
                // 16. The payload size field counts only the payload, not these 16 header bytes.
                byte[] commandBytes = new byte[(int)StarcomCommandRequestSize.MinimumHdrSize +
                             (int)StarcomCommandRequestSize.SizeOfLoginHandle +
                             (int)StarcomCommandRequestSize.SizeOfDestinationAddress +
                             (int)StarcomCommandRequestSize.SizeOfProtocolInfo +
                             (int)StarcomCommandRequestSize.SizeOfTimeout +
                             (int)StarcomCommandRequestSize.SizeOfExtendedProtocol + payloadSize
                             ];

                commandBytes[0] = ((byte)(Command >> 8));     //CommandIDUpperByte = 0,
                commandBytes[1] = ((byte)Command);          //CommandIDLowerByte = 1,          
                commandBytes[2] = ((byte)(payloadSize >> 8)); //PayloadSizeUpperByte = 2,
                commandBytes[3] = ((byte)payloadSize); // PayloadSizeLowerByte = 3,
                commandBytes[4] = (byte)(LoginHandle >> 24);    //LoginHandleUpperWordUpperByte =4,
                commandBytes[5] = (byte)(LoginHandle >> 16);    //LoginHandleUpperWordLowerByte =5,
                commandBytes[6] = (byte)(LoginHandle >> 8);    //LoginHandleLowerWordUpperByte =6,
                commandBytes[7] = (byte)LoginHandle;    //LoginHandleLowerWordLowerByte = 7,
                
                commandBytes[8] = (byte)(Destination >> 24);   //DestinationUpperByte = 8,
                commandBytes[9] = (byte)(Destination >> 16);   //DestinationMidUpperByte = 9,
                commandBytes[10] = (byte)(Destination >> 8);   //DestinationMidLowerByte = 10,
                commandBytes[11] = (byte)Destination;   //DestinationLowerByte = 11, 
                commandBytes[12] = ProtocolInfo;   //ProttocolInfo = 12,

                commandBytes[13] = (byte)(Timeout >> 8);   //TimeoutUpperByte = 13,
                commandBytes[14] = (byte)Timeout;  //TimeoutLowerByte = 14,
                // The extended protocol byte has no entry among the field offsets and sits at
                // offset 15, just before the payload.
                commandBytes[15] = ExtendedProtocol;
                // The destination offset is the sum of the same field sizes used to size the array
                // (16), so the payload fills the array exactly to its end.
                Array.Copy(payload, 0, commandBytes, (int)StarcomCommandRequestSize.MinimumHdrSize +
                             (int)StarcomCommandRequestSize.SizeOfLoginHandle +
                             (int)StarcomCommandRequestSize.SizeOfDestinationAddress +
                             (int)StarcomCommandRequestSize.SizeOfProtocolInfo +
                             (int)StarcomCommandRequestSize.SizeOfTimeout +
                             (int)StarcomCommandRequestSize.SizeOfExtendedProtocol, payloadSize);
                return commandBytes;
            }
        }

        // New Method overload exchange timeout and protocol start positions 04/22/19
		internal static byte[] BuildCommand(ushort Command, UInt32 LoginHandle, UInt32 Destination, Byte ProtocolInfo,
											UInt16 Timeout, Byte ExtendedProtocol, UInt16 payloadSize, byte[] payload)
		{
			{
				// Same 16-byte fixed part and total length as the overload above. Only the order
				// of the timeout and the protocol info bytes differs.
				byte[] commandBytes = new byte[(int)StarcomCommandRequestSize.MinimumHdrSize +
                                                (int)StarcomCommandRequestSize.SizeOfLoginHandle +
                                                (int)StarcomCommandRequestSize.SizeOfDestinationAddress +
                                                (int)StarcomCommandRequestSize.SizeOfProtocolInfo +
                                                (int)StarcomCommandRequestSize.SizeOfTimeout +
                                                (int)StarcomCommandRequestSize.SizeOfExtendedProtocol + payloadSize
				                               ];

				commandBytes[0] = ((byte)(Command>> 8));	//CommandIDUpperByte = 0,
				commandBytes[1] = ((byte)Command);          //CommandIDLowerByte = 1,          
				commandBytes[2] = ((byte)(payloadSize >> 8)); //PayloadSizeUpperByte = 2,
				commandBytes[3] = ((byte)payloadSize); // PayloadSizeLowerByte = 3,
				commandBytes[4] = (byte)(LoginHandle >> 24);    //LoginHandleUpperWordUpperByte =4,
				commandBytes[5] = (byte)(LoginHandle >> 16);    //LoginHandleUpperWordLowerByte =5,
				commandBytes[6] = (byte)(LoginHandle >> 8);    //LoginHandleLowerWordUpperByte =6,
				commandBytes[7] = (byte)LoginHandle;    //LoginHandleLowerWordLowerByte = 7,

				commandBytes[8] = (byte)(Destination >> 24);   //DestinationUpperByte = 8,
				commandBytes[9] = (byte)(Destination >> 16);   //DestinationMidUpperByte = 9,
				commandBytes[10] = (byte)(Destination >> 8);   //DestinationMidLowerByte = 10,
				commandBytes[11] = (byte)Destination;   //DestinationLowerByte = 11, 
				// Here the timeout takes offsets 12–13 and the protocol info takes 14, although
				// the trailing notes still name the offsets from the index enum.
				commandBytes[12] = (byte)(Timeout >> 8);   //TimeoutUpperByte = 13,
				commandBytes[13] = (byte)Timeout;  //TimeoutLowerByte = 14,
				commandBytes[14] = ProtocolInfo;   //ProttocolInfo = 12,

				commandBytes[15] = ExtendedProtocol;
				// The copy starts at offset 16, the same as the other layout, so only bytes 12–14
				// differ between the two overloads.
				Array.Copy(payload, 0, commandBytes, (int)StarcomCommandRequestSize.MinimumHdrSize + (int)StarcomCommandRequestSize.SizeOfLoginHandle +
				                                     (int)StarcomCommandRequestSize.SizeOfDestinationAddress + (int)StarcomCommandRequestSize.SizeOfProtocolInfo +
				                                     (int)StarcomCommandRequestSize.SizeOfTimeout + (int)StarcomCommandRequestSize.SizeOfExtendedProtocol, payloadSize);
				return commandBytes;
			}
		}

		internal static byte[] BuildCommand(ushort Command, UInt32 LoginHandle, UInt32 Destination, UInt16 Timeout, 
			byte NumberOfAttempts, byte AntennaSelection)
		{
			{
				// Fixed 17-byte frame with no payload, so both payload size bytes are written as
				// zero below.
				byte[] commandBytes = new byte[17];

				commandBytes[0] = ((byte)(Command >> 8));     //CommandIDUpperByte = 0,
				commandBytes[1] = ((byte)Command);          //CommandIDLowerByte = 1,          
				commandBytes[2] = ((byte)(0x00)); //PayloadSizeUpperByte = 2,
				commandBytes[3] = ((byte)0x00); // PayloadSizeLowerByte = 3,
				commandBytes[4] = (byte)(LoginHandle >> 24);    //LoginHandleUpperWordUpperByte =4,
				commandBytes[5] = (byte)(LoginHandle >> 16);    //LoginHandleUpperWordLowerByte =5,
				commandBytes[6] = (byte)(LoginHandle >> 8);    //LoginHandleLowerWordUpperByte =6,
				commandBytes[7] = (byte)LoginHandle;    //LoginHandleLowerWordLowerByte = 7,

				commandBytes[8] = (byte)(Destination >> 24);   //DestinationUpperByte = 8,
				commandBytes[9] = (byte)(Destination >> 16);   //DestinationMidUpperByte = 9,
				commandBytes[10] = (byte)(Destination >> 8);   //DestinationMidLowerByte = 10,
				commandBytes[11] = (byte)Destination;   //DestinationLowerByte = 11, 
				// Offsets 12–14 hold the attempt count, the antenna selection and a zero byte; the
				// timeout follows at 15–16. This differs from the positions given by the index
				// enum.
				commandBytes[12] = NumberOfAttempts;   
				commandBytes[13] = AntennaSelection;    
				commandBytes[14] = 0;   
				commandBytes[15] = (byte)(Timeout >> 8);
				commandBytes[16] = (byte)Timeout;  

				return commandBytes;
			}
		}



        #endregion

        #endregion

        #region Overloaded command info methods
        #region Create Exception





        /// <summary>
        /// Maps a non-success result code to a specific exception type, logs it, and throws it. No
        /// branch returns normally, including the default.
        /// </summary>
        internal static void CreateException(StarcomCommandResponseInfo CmdResponse, USBProgrammer Programmer)
        {
            switch (CmdResponse.Result)
            {
                case CommandResult.USB_CMD_FAILURE:
                    {
                        CommandFailureException CmdFailureExp = new CommandFailureException("Command failure result from programmer: " + CmdResponse.Result.ToString(), (uint)CmdResponse.Result);
                        Logger.Instance.Log(ClassName, "CreateException", CmdFailureExp);
                        throw CmdFailureExp;
                    }

                case CommandResult.USB_CMD_NOT_LOGGED_IN:
                    {
                        // Attaches the programmer's current login handle to the exception, read
                        // from the programmer at the time of the failure.
                        NotLoggedInException loggedInExp = new NotLoggedInException("Not logged in result from programmer: " + CmdResponse.Result.ToString(), Programmer.GetLoginHandle());
                        Logger.Instance.Log(ClassName, "CreateException", loggedInExp);
                        throw loggedInExp;

                    }
                case CommandResult.USB_CMD_PARAMETER_OUT_OF_RANGE:
                    {
                        ParameterOutOfRangeException paramRangeException = new ParameterOutOfRangeException("Parameter out of range result from programmer: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", paramRangeException);
                        throw paramRangeException;
                    }

                case CommandResult.USB_CMD_NOT_SUPPORTED:
                    {
                        CommandNotImplementedException cmdNotImplementedException = new CommandNotImplementedException("Command code is valid but not implemented result from programmer: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", cmdNotImplementedException);
                        throw cmdNotImplementedException;
                    }

                case CommandResult.USB_CMD_CONFIG_ERROR:
                    {
                        ConfigurationErrorException cfgError = new ConfigurationErrorException("Command failed to execute because of a configuration issue: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", cfgError);
                        throw cfgError;
                    }

                case CommandResult.USB_CMD_STATE_ERROR:
                    {
                        StateErrorException stateEx = new StateErrorException("Command code rejected because it is not supported in current mode or state result from programmer: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", stateEx);
                        throw stateEx;
                    }

                case CommandResult.USB_CMD_LIMIT_EXCEEDED:
                    {
                        LimitExceededException limitEx = new LimitExceededException("Command attempted to do something that exceeded a limit result from programmer: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", limitEx);
                        throw limitEx;
                    }

                case CommandResult.USB_CMD_IMPROPER_CMD:
                    {
                        ImproperCommandException improperCommand = new ImproperCommandException("Improper Command failure result from programmer: " + CmdResponse.Result.ToString());
                        // The ImproperCommand, ImproperFormat and Unexpected cases copy the echoed
                        // command ID onto the exception, so a handler can see which command was
                        // rejected.
                        improperCommand.CommandID = CmdResponse.CommandID;
                        Logger.Instance.Log(ClassName, "CreateException", improperCommand);
                        throw improperCommand;
                    }

                case CommandResult.USB_CMD_IMPROPER_FORMAT:
                    {
                        ImproperFormatException improperFormatEx = new ImproperFormatException("Command wasn't properly formatted result from programmer: " + CmdResponse.Result.ToString());
                        improperFormatEx.CommandID = CmdResponse.CommandID;
                        Logger.Instance.Log(ClassName, "CreateException", improperFormatEx);
                        throw improperFormatEx;
                    }

                case CommandResult.USB_CMD_UNEXPECTED:
                    {
                        CommandUnexpectedException CmdUnexpectedExp = new CommandUnexpectedException("Either command or data not expected result from programmer: " + CmdResponse.Result.ToString());
                        CmdUnexpectedExp.CommandID = CmdResponse.CommandID;
                        Logger.Instance.Log(ClassName, "CreateException", CmdUnexpectedExp);
                        throw CmdUnexpectedExp;
                    }

                case CommandResult.USB_CMD_RADIO_TUNE_FAIL:
                    {
                        RadioTuneFailException radioTuneFail = new RadioTuneFailException("Command executed but tuning of the radio failed result from programmer: " + CmdResponse.Result.ToString());
                        // The first payload byte, if present, is passed on as the radio tune error
                        // code. With no payload, ErrorCode is left at its default.
                        if (CmdResponse.PayloadSize >= 1)
                        {
                            radioTuneFail.ErrorCode = CmdResponse.Payload[0];
                        }
                        Logger.Instance.Log(ClassName, "CreateException", radioTuneFail);
                        throw radioTuneFail;
                    }

                case CommandResult.USB_CMD_NVM_ERROR:
                    {
                        FlashErrorException flashError = new FlashErrorException("Error occurred while reading or writing NVM result from programmer: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", flashError);
                        throw flashError;
                    }

                case CommandResult.USB_CMD_XACT_XMIT_FAIL:
                    {
                        XACT_XMIT_FAILException xactXmitFail = new XACT_XMIT_FAILException("Command executed but failed because the transmission phase did not complete in the specified time frame: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", xactXmitFail);
                        throw xactXmitFail;
                    }

                case CommandResult.USB_CMD_XACT_RECV_FAIL:
                    {
                        XACT_RECV_FAILException xactRecvFail = new XACT_RECV_FAILException("Command executed by failed because the reception phase did not complete in the specified time frame: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", xactRecvFail);
                        throw xactRecvFail;
                    }

                case CommandResult.USB_CMD_LOST_CONTACT:
                    {
                        LostContactException LostContactFail = new LostContactException("Command failed because the node was never successfully contacted: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", LostContactFail);
                        throw LostContactFail;
                    }

                case CommandResult.USB_CMD_RESYNCD:
                    {
                        ResyncdException ResyncdFail = new ResyncdException("Command failed because the link between the node and the Sharc had to be resynchronized: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", ResyncdFail);
                        throw ResyncdFail;
                    }

                case CommandResult.USB_CMD_NO_RF_PROFILE:
                    {
                        NORFProfileException NORFProfileFail = new NORFProfileException("Command failed because no RF profile is configured in the Sharc programmer: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", NORFProfileFail);
                        throw NORFProfileFail;
                    }

                case CommandResult.USB_CMD_MISSING_CRITICAL_DATA:
                    {
                        MissingCriticalDataException MissingCritDataFail = new MissingCriticalDataException("Command failed because the Sharc is missing critical data in flash: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", MissingCritDataFail);
                        throw MissingCritDataFail;
                    }

                case CommandResult.USB_CMD_MISSING_CALIBRATION_DATA:
                    {
                        MissingCalibrationDataException MissingCalibDataFail = new MissingCalibrationDataException("Command failed because the Sharc is missing required calibration data in flash: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", MissingCalibDataFail);
                        throw MissingCalibDataFail;
                    }         
                case CommandResult.USB_CMD_UNSUPPORTED_RF_PROFILE:
                    {
                        UnsupportedRFProfileException UnsupportedRFProfileFail = new UnsupportedRFProfileException("Command failed because the RF profile is not supported by this SHARC: " + CmdResponse.Result.ToString());
                        Logger.Instance.Log(ClassName, "CreateException", UnsupportedRFProfileFail);
                        throw UnsupportedRFProfileFail;
                    }            

                // Any result code not listed above ends up here. The numeric code is passed to the
                // exception so unknown codes can still be told apart.
                default:
                    {
                        ProgrammerCommunicationException progCommException = new ProgrammerCommunicationException("Request failure result from programmer: " + CmdResponse.Result.ToString(), (int)CmdResponse.Result);
                        Logger.Instance.Log(ClassName, "CreateException", progCommException);
                        throw progCommException;
                    }

            }
        }
        #endregion

        #endregion
    }
    #endregion
}
