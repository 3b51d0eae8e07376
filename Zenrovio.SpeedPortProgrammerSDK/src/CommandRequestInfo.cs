using System;
using System.Globalization;
using Zenrovio.SpeedPortProgrammerSDK;
using Zenrovio.SpeedPortProgrammerSDK.Logging;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// For internal use in communication with the SpeedPort Programmer 
    /// </summary>
    internal class CommandRequestInfo
    {
        // the name of this class
        private const string m_myClassName = "CommandRequestInfo";

        /// <summary>
        /// Added to the device's maximum response size when sizing the receive buffer in
        /// ExecuteCommand, so a reply longer than that maximum still fits in the buffer.
        /// </summary>
        private const int FUDGE_MAX_MESSAGE_SIZE = 255;

        //internal COMMAND FIELD OR OFFSET IN THE PAYLOAD BUFFER
        internal enum CommandRequestIndex
        {
            /// <summary>
            /// Despite the names, the "upper" slot gets the low byte of the command ID and the
            /// "lower" slot the high byte, so command 0x0124 goes out as 0x24, 0x01. The other
            /// fields are written high byte first.
            /// </summary>
            CommandIDUpperByte = 0,
            CommandIDLowerByte = 1,
            LoginHandleUpperByte = 2,
            LoginHandleLowerByte = 3,
            /// <summary>
            /// Several members share numeric values, such as 4 for Payload_AfterLoginHandle,
            /// DestinationUpperByte and SlaveAddress. Each layout uses only the names that fit it,
            /// so the enum cannot be used to map a value back to a name.
            /// </summary>
            Payload_AfterLoginHandle = 4,
            // the below cannot be used with payload sizes
            Payload_AfterLoginHandleDestination = 6,
            /// <summary>
            /// Used only by the slave-address layout, where byte 4 is the slave address, bytes 5
            /// and 6 are the payload size, byte 7 is the channel and the payload starts at 8.
            /// </summary>
            Channel = 7,
            Payload_AfterChannel = 8,

            //this is for the SetVoltage30, SetSlaveConfiguration30 commands.
            //both have same layout, so made this explicit here.  uses payload indexes
            DestinationUpperByte = 4,
            DestinationLowerByte = 5,

            //this is for the RegisterRead / RegisterWrite commands
            SlaveAddress = 4,

            //the below are all 8+ and are the  same for all commands except SlaveAddress cmds.
            Payload_HandleDestPayloadSize = 8,
            /// <summary>
            /// In the reserved-byte builders, index 6 holds the reserved byte and the size moves to
            /// bytes 7 and 8, with the payload starting at 9.
            /// </summary>
            PayloadSizeUpperByte_HandleDest = 6,
            PayloadSizeLowerByte_HandleDest= 7,

            /// <summary>
            /// These overlap DestinationLowerByte and Channel from the other layouts, so each
            /// builder must use only the set for its own layout.
            /// </summary>
            PayloadSizeUpperByte_HandleSlaveAdd = 5,
            PayloadSizeLowerByte_HandleSlaveAdd = 6
        }

        //internal COMMAND SIZE in the PAYLOAD BUFFER.  
        internal enum CommandRequestSize
        {
            //minimum size will be 2 bytes = 16 bits (command id) + maximum size = 63 bytes per command
            MinimumHdrSize = 2,

            /// <summary>
            /// These sizes are not used by the builders shown here, which size their buffers from
            /// CommandRequestIndex instead.
            /// </summary>
            SizeOfLoginHandle =  2,
            SizeOfPayloadSize = 2,
            SizeOfDestinationAddress = 2,
            SizeOfSlaveAddress = 1,
            SizeOfChannel = 1
        }

        /// <summary>
        /// Name of the class
        /// </summary>
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }


        /// <summary>
        /// Private constructor
        /// </summary>
        private CommandRequestInfo()
        {
            //Nothing to do
        }

        /// <summary>
        /// Performs a command with no payloads
        /// </summary>
        /// <param name="programmer"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        /// <exception cref="ProgrammerCommunicationException"> Thrown if the response sent began with a 0xF000 sequence
        /// A non-zero response status was returned
        /// The response command ID does not match the request command ID
        /// </exception>
        internal static CommandResponseInfo PerformCommand(USBProgrammer programmer, ushort command)
        {
            // Each overload only picks a BuildCommand layout and passes the same command ID to
            // ExecuteCommand, which uses it to check the reply.
            byte[] commandRequestBuffer = null;

            //log method enter
            Logger.Instance.Log(ClassName, "PerformCommand(Command)", "ENTER");

            //Creates the buffer and then fills buffer with correct values
            commandRequestBuffer = BuildCommand(command);

            // The result can be null when the device returns no bytes, so callers must allow for
            // that.
            CommandResponseInfo response = ExecuteCommand(programmer, commandRequestBuffer, command);

            //log method exit
            Logger.Instance.Log(ClassName, "PerformCommand(Command)", "EXIT");

            return response;
        }

        /// <summary>
        /// Performs a command with no payloads
        /// </summary>
        /// <param name="programmer"></param>
        /// <param name="command"></param>
        /// <param name="loginHandle"></param>
        /// <returns></returns>
        /// <exception cref="ProgrammerCommunicationException"> Thrown if the response sent began with a 0xF000 sequence
        /// A non-zero response status was returned
        /// The response command ID does not match the request command ID
        /// </exception>
        internal static CommandResponseInfo PerformCommand(USBProgrammer programmer, ushort command, uint loginHandle)
        {
            // The login handle is a uint, but only its low 16 bits are sent.
            byte[] commandRequestBuffer = null;

            //log method enter
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle)", "ENTER");

            //Creates the buffer and then fills buffer with correct values
            commandRequestBuffer = BuildCommand(command, loginHandle);

            // The result is null if the device sent no bytes.
            CommandResponseInfo response = ExecuteCommand(programmer, commandRequestBuffer, command);

            //log method exit
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle)", "EXIT");

            return response;
        }

        /// <summary>
        /// Performs a command that has a payload
        /// </summary>
        /// <param name="programmer"></param>
        /// <param name="command"></param>
        /// <param name="loginHandle"></param>
        /// <param name="destination"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        /// <exception cref="ProgrammerCommunicationException"> Thrown if the response sent began with a 0xF000 sequence
        /// A non-zero response status was returned
        /// The response command ID does not match the request command ID
        /// </exception>
        internal static CommandResponseInfo PerformCommand(USBProgrammer programmer, ushort command, uint loginHandle, ushort destination, byte[] payload)
        {
            // This is the destination layout with no size field: the payload follows directly at
            // byte 6.
            byte[] commandRequestBuffer = null;

            //log method enter
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, Payload)", "ENTER");

            //Creates the buffer and then fills buffer with correct values
            commandRequestBuffer = BuildCommand(command, loginHandle, destination, payload);

            // The result is null if the device sent no bytes.
            CommandResponseInfo response = ExecuteCommand(programmer, commandRequestBuffer, command);

            //log method exit
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, Payload)", "EXIT");

            return response;
        }

        /// <summary>
        /// Performs a command that has a payload
        /// </summary>
        /// <param name="programmer"></param>
        /// <param name="command"></param>
        /// <param name="loginHandle"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        /// <exception cref="ProgrammerCommunicationException"> Thrown if the response sent began with a 0xF000 sequence
        /// A non-zero response status was returned
        /// The response command ID does not match the request command ID
        /// </exception>
        internal static CommandResponseInfo PerformCommand(USBProgrammer programmer, ushort command, uint loginHandle, byte[] payload)
        {
            // The payload follows the login handle directly at byte 4. SetVoltageCommand30 uses
            // this layout.
            byte[] commandRequestBuffer = null;

            //log method enter
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, Payload)", "ENTER");

            //Creates the buffer and then fills buffer with correct values
            commandRequestBuffer = BuildCommand(command, loginHandle, payload);

            // The result is null if the device sent no bytes.
            CommandResponseInfo response = ExecuteCommand(programmer, commandRequestBuffer, command);

            //log method exit
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, Payload)", "EXIT");

            return response;
        }

        /// <summary>
        /// Performs a command that has a payload
        /// </summary>
        /// <param name="programmer"></param>
        /// <param name="command"></param>
        /// <param name="loginHandle"></param>
        /// <param name="destination"></param>
        /// <param name="payloadSize"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        /// <exception cref="ProgrammerCommunicationException"> Thrown if the response sent began with a 0xF000 sequence
        /// A non-zero response status was returned
        /// The response command ID does not match the request command ID
        /// </exception>
        internal static CommandResponseInfo PerformCommand(USBProgrammer programmer,
            ushort command, uint loginHandle, ushort destination, ushort payloadSize, byte[] payload)
        {
            // The payload size is sent in the header and also sets how many payload bytes are
            // copied. It must not exceed payload.Length.
            byte[] commandRequestBuffer;

            //log method enter
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, ...)", "ENTER");

            //Creates the buffer and then fills buffer with correct values
            commandRequestBuffer = BuildCommand(command, loginHandle, destination, payloadSize, payload);

            // The result is null if the device sent no bytes.
            CommandResponseInfo response = ExecuteCommand(programmer, commandRequestBuffer, command);

            //log method exit
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, ...)", "EXIT");

            return response;
        }

        /// <summary>
        /// performs a command that has a payload (this is for V41 commands only, have reserved byte in the hdr)
        /// </summary>
        /// <param name="programmer"></param>
        /// <param name="command"></param>
        /// <param name="loginHandle"></param>
        /// <param name="destination"></param>
        /// <param name="reserved"></param>
        /// <param name="payloadSize"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        /// <exception cref="ProgrammerCommunicationException"> Thrown if the response sent began with a 0xF000 sequence
        /// A non-zero response status was returned
        /// The response command ID does not match the request command ID
        /// </exception>
        internal static CommandResponseInfo PerformCommand(USBProgrammer programmer,
            ushort command, uint loginHandle, ushort destination, byte reserved, ushort payloadSize, byte[] payload)
        {
            // The reserved byte sits at index 6 and pushes the size field and the payload one byte
            // later than in the plain destination layout.
            byte[] commandRequestBuffer;

            //log method enter
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, ...)", "ENTER");

            //Creates the buffer and then fills buffer with correct values
            commandRequestBuffer = BuildCommand(command, loginHandle, destination, reserved, payloadSize, payload);

            // The result is null if the device sent no bytes.
            CommandResponseInfo response = ExecuteCommand(programmer, commandRequestBuffer, command);

            //log method exit
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, ...)", "EXIT");

            return response;
        }

        /// <summary>
        /// Performs a command that has no payload
        /// </summary>
        /// <param name="programmer"></param>
        /// <param name="command"></param>
        /// <param name="loginHandle"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        /// <exception cref="ProgrammerCommunicationException"> Thrown if the response sent began with a 0xF000 sequence
        /// A non-zero response status was returned
        /// The response command ID does not match the request command ID
        /// </exception>
        internal static CommandResponseInfo PerformCommand(USBProgrammer programmer,
            ushort command, uint loginHandle, ushort destination)
        {
            // CommitFirmwareCommand sends its block count through this overload as the destination
            // field.
            byte[] commandRequestBuffer = null;

            //log method enter
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, ...)", "ENTER");

            //Creates the buffer and then fills buffer with correct values
            commandRequestBuffer = BuildCommand(command, loginHandle, destination);

            // The result is null if the device sent no bytes.
            CommandResponseInfo response = ExecuteCommand(programmer, commandRequestBuffer, command);

            //log method exit
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, ...)", "EXIT");

            return response;
        }

        /// <summary>
        /// Performs a command that has no payload (V41 commands only as theses have the reserved byte)
        /// </summary>
        /// <param name="programmer"></param>
        /// <param name="command"></param>
        /// <param name="loginHandle"></param>
        /// <param name="destination"></param>
        /// <param name="reserved"></param>
        /// <param name="payloadSize"></param>
        /// <returns></returns>
        /// <exception cref="ProgrammerCommunicationException"> Thrown if the response sent began with a 0xF000 sequence
        /// A non-zero response status was returned
        /// The response command ID does not match the request command ID
        /// </exception>
        internal static CommandResponseInfo PerformCommand(USBProgrammer programmer,
            ushort command, uint loginHandle, ushort destination, byte reserved, ushort payloadSize)
        {
            // Only the header is sent, but the size field still carries payloadSize, so the device
            // is told of a payload this request does not include.
            byte[] commandRequestBuffer = null;

            //log method enter
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, ...)", "ENTER");

            //Creates the buffer and then fills buffer with correct values
            commandRequestBuffer = BuildCommand(command, loginHandle, destination, reserved, payloadSize);

            // The result is null if the device sent no bytes.
            CommandResponseInfo response = ExecuteCommand(programmer, commandRequestBuffer, command);

            //log method exit
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, ...)", "EXIT");

            return response;
        }

        /// <summary>
        /// performs a command with a payload and no destination
        /// </summary>
        /// <param name="programmer"></param>
        /// <param name="command"></param>
        /// <param name="loginHandle"></param>
        /// <param name="slaveAddress"></param>
        /// <param name="payloadSize"></param>
        /// <param name="channel"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        internal static CommandResponseInfo PerformCommand(USBProgrammer programmer,
            ushort command, uint loginHandle, byte slaveAddress, ushort payloadSize, byte channel, byte[] payload)
        {
            // A null payload is allowed here: only the 8-byte header is sent, while payloadSize is
            // still written to the header.
            byte[] commandRequestBuffer;

            //log method enter
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, ...)", "ENTER");

            //Creates the buffer and then fills buffer with correct values
            commandRequestBuffer = BuildCommand(command, loginHandle, slaveAddress, payloadSize, channel, payload);

            // The result is null if the device sent no bytes.
            CommandResponseInfo response = ExecuteCommand(programmer, commandRequestBuffer, command);

            //log method exit
            Logger.Instance.Log(ClassName, "PerformCommand(Command, LoginHandle, ...)", "EXIT");

            return response;
        }

        /// <summary>
        /// Execute the command
        /// </summary>
        /// <param name="programmer"></param>
        /// <param name="commandBuffer"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        /// <exception cref="ProgrammerCommunicationException"> Thrown if the response sent began with a 0xF000 sequence
        /// A non-zero response status was returned
        /// The response command ID does not match the request command ID
        /// </exception>
        internal static CommandResponseInfo ExecuteCommand(USBProgrammer programmer,
            byte[] commandBuffer, ushort command)
        {
            // Order matters: the request is sent first, then one reply is read, and the reply is
            // checked in turn for command ID, result and status byte. Any failure throws
            // ProgrammerCommunicationException.
            uint bytesReturned = 0;
            CommandResponseInfo response = null;

            //log method enter
            Logger.Instance.Log(ClassName, "ExecuteCommand", "ENTER");

            //Send the request 
            programmer.SendData(commandBuffer, (uint)commandBuffer.Length);

            //Wait for the response to the request
            byte[] responseBuffer = new byte[programmer.GetMaxRespMsgSize() + FUDGE_MAX_MESSAGE_SIZE];

            // Only the first bytesReturned bytes hold the reply; the rest of the buffer stays
            // zero.
            bytesReturned = programmer.GetData(responseBuffer, (uint)responseBuffer.Length);

            //if the bytesReturned is zero then nothing was returned
            if (bytesReturned > 0)
            {
                //Create object out of response
                response = new CommandResponseInfo(responseBuffer, bytesReturned);

                //Compare the ID's
                if (response.CommandID != command)
                {
                    // The two log parts have no separator, so the numbers run together in the log
                    // text.
                    Logger.Instance.Log(ClassName, "ExecuteCommand", "Request Command ID -> " + 
                        command.ToString(CultureInfo.InvariantCulture) +
                        "Response Command ID -> " + response.CommandID.ToString(CultureInfo.InvariantCulture));

                    ProgrammerCommunicationException e = new ProgrammerCommunicationException("Request/Response Command ID mismatch");
                    Logger.Instance.Log(ClassName, "ExecuteCommand", e);

                    throw e;
                }

                //Check the status code if not success then log and throw exception
                if (response.Result != 0)
                {
                    // A command ID mismatch is checked first, so a reply meant for another request
                    // fails with that error rather than reporting its own result.
                    Logger.Instance.Log(ClassName, "ExecuteCommand", "Command Result -> " + response.Result.ToString());

                    ProgrammerCommunicationException e = new ProgrammerCommunicationException("Request failure result from programmer: " + response.Result.ToString(), (int)response.Result);
                    Logger.Instance.Log(ClassName, "ExecuteCommand", e);

                    throw e;
                }

                // A result of zero alone is not enough: the status byte must also be set, or the
                // call throws with that zero result as the error code.
                if (response.StatusByte == false)
                {
                    Logger.Instance.Log(ClassName, "ExecuteCommand", "Command Result -> " + response.Result.ToString());

                    ProgrammerCommunicationException e = new ProgrammerCommunicationException("Request failure result from programmer: " + response.Result.ToString(), (int)response.Result);
                    Logger.Instance.Log(ClassName, "ExecuteCommand", e);

                    throw e;
                }
            }

            //log method exit
            Logger.Instance.Log(ClassName, "ExecuteCommand", "EXIT");

            return response;
        }


        #region internal Builder methods

        //CASE1: AN INTERNAL BUILD COMMAND - just command id
        internal static byte[] BuildCommand(ushort command)
        {
            // Two bytes: the command ID, low byte first.
            byte[] commandRequstBuffer = new byte[(int)CommandRequestInfo.CommandRequestSize.MinimumHdrSize]; 

            //log method enter
            Logger.Instance.Log(ClassName, "BuildCommand(Command)", "ENTER");

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the command field");
            commandRequstBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDUpperByte] = (byte)command;
            commandRequstBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDLowerByte] = (byte)(command >> 8);

            //log method exit
            Logger.Instance.Log(ClassName, "BuildCommand(Command)", "EXIT");

            return commandRequstBuffer;

        }

        //CASE2: AN INTERNAL BUILD COMMAND - commandid + login handle
        internal static byte[] BuildCommand(ushort command, uint loginHandle)
        {
            // Four bytes: the command ID, low byte first, then the 16-bit login handle, high byte
            // first. Handle 0x00010203 sends 0x02, 0x03, and bits above 16 are dropped.
            byte[] commandRequestBuffer = new byte[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleLowerByte + 1]; 

            //log method enter
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle)", "ENTER");

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the command field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDUpperByte] = (byte)command;
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDLowerByte] = (byte)(command >> 8);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the login handle field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleUpperByte] = (byte)(loginHandle >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleLowerByte] = (byte)(loginHandle);

            //log method exit
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle)", "EXIT"); 

            return commandRequestBuffer;
        }

        //CASE 3: AN INTERNAL BUILD COMMAND - commandid + login handle + destination + payload
        internal static byte[] BuildCommand(ushort command, uint loginHandle, ushort destination, byte[] payload)
        {
            // Six header bytes plus the whole payload. A null payload throws here.
            byte[] commandRequestBuffer = new byte[(int)CommandRequestInfo.CommandRequestIndex.Payload_AfterLoginHandleDestination + payload.Length];

            //log method enter
            Logger.Instance.Log(ClassName, "BuildCommand(Command, Login Handle, Payload)", "ENTER");

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the command field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDUpperByte] = (byte)command;
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDLowerByte] = (byte)(command >> 8);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the login handle field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleUpperByte] = (byte)(loginHandle >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleLowerByte] = (byte)(loginHandle);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the destination field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.DestinationUpperByte] = (byte)(destination >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.DestinationLowerByte] = (byte)destination;

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the payload");
            // Unlike the builders that take a size, this copies the whole payload array.
            Array.Copy(payload, 0, commandRequestBuffer, 
                (int)CommandRequestInfo.CommandRequestIndex.Payload_AfterLoginHandleDestination, payload.Length);

            //log method exit
            Logger.Instance.Log(ClassName, "BuildCommand(Command, Payload Size, Payload)", "EXIT"); 

            return commandRequestBuffer;
        }

        //CASE4: AN INTERNAL BUILD COMMAND - commandid + login handle+  payload
        internal static byte[] BuildCommand(ushort command, uint loginHandle, byte[] payload)
        {
            // Four header bytes plus the payload. For a 2-byte payload the message is 6 bytes
            // long.
            byte[] commandRequestBuffer = new byte[(int)CommandRequestInfo.CommandRequestIndex.Payload_AfterLoginHandle + payload.Length];

            //log method enter
            Logger.Instance.Log(ClassName, "BuildCommand(Command, Login Handle, Payload)", "ENTER");

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the command field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDUpperByte] = (byte)command;
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDLowerByte] = (byte)(command >> 8);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the login handle field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleUpperByte] = (byte)(loginHandle >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleLowerByte] = (byte)(loginHandle);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the payload");
            Array.Copy(payload, 0, commandRequestBuffer,
                (int)CommandRequestInfo.CommandRequestIndex.Payload_AfterLoginHandle, payload.Length);

            //log method exit
            Logger.Instance.Log(ClassName, "BuildCommand(Command, Payload Size, Payload)", "EXIT"); 

            return commandRequestBuffer;
        }


        //CASE5: AN INTERNAL BUILD COMMAND - command id + login handle + destination+ payload
        internal static byte[] BuildCommand(ushort command, uint loginHandle, ushort destination, ushort payloadSize, byte[] payload)
        {
            // The buffer is sized from payload.Length, but the copy below uses payloadSize. A
            // payloadSize larger than the array makes Array.Copy throw, and a smaller one leaves
            // zero bytes at the end.
            byte[] commandRequestBuffer = new byte[(int)CommandRequestInfo.CommandRequestIndex.Payload_HandleDestPayloadSize + payload.Length];

            //log method enter
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle, ...)", "ENTER");

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the command field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDUpperByte] = (byte)command;
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDLowerByte] = (byte)(command >> 8);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the login handle field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleUpperByte] = (byte)(loginHandle >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleLowerByte] = (byte)(loginHandle);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the destination field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.DestinationUpperByte] = (byte)(destination >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.DestinationLowerByte] = (byte)(destination);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the payload size field");
            // Bytes 6 and 7 carry the size high byte first, so 300 goes out as 0x01, 0x2C.
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeUpperByte_HandleDest] = (byte)(payloadSize >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeLowerByte_HandleDest] = (byte)(payloadSize);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the payload");
            Array.Copy(payload, 0, commandRequestBuffer, 
                (int)CommandRequestInfo.CommandRequestIndex.Payload_HandleDestPayloadSize, (int)payloadSize);

            //log method exit
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle, ...)", "EXIT"); 

            return commandRequestBuffer;
        }

        //CASE5: AN INTERNAL BUILD COMMAND - command id + login handle + destination+ payload
        internal static byte[] BuildCommand(ushort command, uint loginHandle, ushort destination, byte reserved, ushort payloadSize, byte[] payload)
        {
            // Index 7 plus two places the payload at byte 9, one byte after the no-reserved
            // layout.
            byte[] commandRequestBuffer = new byte[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeLowerByte_HandleDest + 2 + payload.Length];

            //log method enter
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle, ...)", "ENTER");

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the command field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDUpperByte] = (byte)command;
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDLowerByte] = (byte)(command >> 8);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the login handle field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleUpperByte] = (byte)(loginHandle >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleLowerByte] = (byte)(loginHandle);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the destination field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.DestinationUpperByte] = (byte)(destination >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.DestinationLowerByte] = (byte)(destination);

            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeUpperByte_HandleDest] = reserved;

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the payload size field");
            // Index 6 plus one and index 7 plus one give bytes 7 and 8, shifted past the reserved
            // byte.
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeUpperByte_HandleDest + 1] = (byte)(payloadSize >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeLowerByte_HandleDest + 1] = (byte)(payloadSize);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the payload");
            Array.Copy(payload, 0, commandRequestBuffer,
                (int)CommandRequestInfo.CommandRequestIndex.PayloadSizeLowerByte_HandleDest + 2, (int)payloadSize);

            //log method exit
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle, ...)", "EXIT");

            return commandRequestBuffer;
        }

        //CASE 6: command id + login handle + destination
        internal static byte[] BuildCommand(ushort command, uint loginHandle, ushort destination)
        {
            //we don't include pauyload as this will be an empty one.
            byte[] commandRequestBuffer = new byte[(int)CommandRequestInfo.CommandRequestIndex.Payload_AfterLoginHandleDestination];

            //log method enter
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle, ...)", "ENTER");

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the command field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDUpperByte] = (byte)command;
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDLowerByte] = (byte)(command >> 8);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the login handle field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleUpperByte] = (byte)(loginHandle >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleLowerByte] = (byte)(loginHandle);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the destination field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.DestinationUpperByte] = (byte)(destination >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.DestinationLowerByte] = (byte)(destination);

            //log method exit
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle, ...)", "EXIT"); 

            return commandRequestBuffer;
        }

        //CASE 7:  command id + login handle + destination + reserved + payload size ( this is for V41 commands with reserved byte)
        internal static byte[] BuildCommand(ushort command, uint loginHandle, ushort destination, byte reserved, ushort payloadSize)
        {
            // Nine bytes: the header up to the size field at bytes 7 and 8, with no payload after
            // it.
            byte[] commandRequestBuffer = new byte[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeLowerByte_HandleDest + 2];

            //log method enter
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle, ...)", "ENTER");

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the command field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDUpperByte] = (byte)command;
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDLowerByte] = (byte)(command >> 8);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the login handle field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleUpperByte] = (byte)(loginHandle >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleLowerByte] = (byte)(loginHandle);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the destination field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.DestinationUpperByte] = (byte)(destination >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.DestinationLowerByte] = (byte)(destination);

            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeUpperByte_HandleDest] = reserved;

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the payload size field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeUpperByte_HandleDest + 1] = (byte)(payloadSize >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeLowerByte_HandleDest + 1] = (byte)(payloadSize);


            //log method exit
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle, ...)", "EXIT"); 

            return commandRequestBuffer;
        }


        //CASE8: AN INTERNAL BUILD COMMAND - command id + login handle + slave address + payload size + channel + payload
        internal static byte[] BuildCommand(ushort command, uint loginHandle, byte slaveAddress, ushort payloadSize, 
            byte channel, byte[] payload)
        {
            byte[] commandRequestBuffer;

            //checks if payload is not null 
            if (payload != null)
            {
                // The buffer is sized from payloadSize rather than payload.Length, so payloadSize
                // must not exceed the array length or the copy below throws.
                commandRequestBuffer = new byte[(int)CommandRequestInfo.CommandRequestIndex.Payload_AfterChannel + payloadSize];
            }
            else
            {
                commandRequestBuffer = new byte[(int)CommandRequestInfo.CommandRequestIndex.Payload_AfterChannel];
            }

            //log method enter
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle, ...)", "ENTER");

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the command field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDUpperByte] = (byte)command;
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.CommandIDLowerByte] = (byte)(command >> 8);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the login handle field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleUpperByte] = (byte)(loginHandle >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.LoginHandleLowerByte] = (byte)(loginHandle);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the Slave Address field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.SlaveAddress] = slaveAddress;

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the payload size field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeUpperByte_HandleSlaveAdd] = (byte)(payloadSize >> 8);
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.PayloadSizeLowerByte_HandleSlaveAdd] = (byte)(payloadSize);

            Logger.Instance.Log(ClassName, "BuildCommand", "Set the channel field");
            commandRequestBuffer[(int)CommandRequestInfo.CommandRequestIndex.Channel] = channel;

            if (payload != null)
            {
                Logger.Instance.Log(ClassName, "BuildCommand", "Set the payload");
                Array.Copy(payload, 0, commandRequestBuffer,
                    (int)CommandRequestInfo.CommandRequestIndex.Payload_AfterChannel, payloadSize);
            }

            //log method exit
            Logger.Instance.Log(ClassName, "BuildCommand(Command, LoginHandle, ...)", "EXIT");

            return commandRequestBuffer;
        }
        #endregion

        #region Utilities

        //gets a 16 bit integer from the response buffer as two individual bytes.
        internal static UInt16 GetUInt16FromByteBuffer(byte[] data, int dataStartIndex)
        {
            // The bytes are read high byte first, so bytes 0x01, 0x2C give 300. This is the
            // opposite byte order to the command ID field.
            return (UInt16)((data[dataStartIndex] << 8) | (data[dataStartIndex + 1]));
        }

        //copies a 16 bit unsiged int to the response buffer 
        internal static void CopyUInt16ToByteBuffer(byte[] data, int dataStartIndex, UInt16 InputValue)
        {
            // The value is written high byte first, so 0x0C80 becomes 0x0C, 0x80.
            data[dataStartIndex] = (byte)((InputValue >> 8) & 0xFF);
            data[dataStartIndex + 1] = (byte)(InputValue & 0xFF);
        }

        #endregion

    }
}
