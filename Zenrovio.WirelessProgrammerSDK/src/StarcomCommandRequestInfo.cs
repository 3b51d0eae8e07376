using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;
using System.Globalization;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class builds a command request, sends it to the USB wireless programmer and reads the response.
    /// Request layout, multi-byte fields most significant byte first:
    ///   bytes 0-1 command ID, bytes 2-3 payload size, bytes 4-7 login handle (only in the overloads
    ///   that take one), then the payload. The payload size counts the payload bytes only.
    /// </summary>
    internal class StarcomCommandRequestInfo
    {
        private const string m_myClassName = "StarcomCommandRequestInfo";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        private enum Constants : int
        {
            HeaderSize = 4,                         // Command ID and payload size
            LoginHandleSize = 4                     // Size in bytes of the login handle
        }

        /// <summary>
        /// Performs a command that has neither a login handle nor a payload.
        /// </summary>
        internal static StarcomCommandResponseInfo PerformCommand(USBProgrammer Programmer, UInt16 Command)
        {
            return ExecuteCommand(Programmer, BuildCommand(Command), Command);
        }

        /// <summary>
        /// Performs a command that has a login handle and no payload.
        /// </summary>
        internal static StarcomCommandResponseInfo PerformCommand(USBProgrammer Programmer, UInt16 Command, UInt32 LoginHandle)
        {
            return ExecuteCommand(Programmer, BuildCommand(Command, LoginHandle, 0, new byte[0]), Command);
        }

        /// <summary>
        /// Performs a command that has a login handle and a payload.
        /// </summary>
        internal static StarcomCommandResponseInfo PerformCommand(USBProgrammer Programmer, UInt16 Command, UInt32 LoginHandle, UInt16 PayloadSize, byte[] Payload)
        {
            return ExecuteCommand(Programmer, BuildCommand(Command, LoginHandle, PayloadSize, Payload), Command);
        }

        /// <summary>
        /// Builds the four-byte request: command ID and a payload size of zero.
        /// </summary>
        internal static byte[] BuildCommand(UInt16 Command)
        {
            byte[] commandBytes = new byte[(int)Constants.HeaderSize];
            HelperMethods.CopyUInt16ToByteBuffer(commandBytes, 0, Command);
            return commandBytes;
        }

        /// <summary>
        /// Builds the request with the login handle in bytes 4 to 7 and the payload from byte 8.
        /// </summary>
        internal static byte[] BuildCommand(UInt16 Command, UInt32 LoginHandle, UInt16 PayloadSize, byte[] Payload)
        {
            byte[] commandBytes = new byte[(int)Constants.HeaderSize + (int)Constants.LoginHandleSize + PayloadSize];
            HelperMethods.CopyUInt16ToByteBuffer(commandBytes, 0, Command);
            HelperMethods.CopyUInt16ToByteBuffer(commandBytes, 2, PayloadSize);
            HelperMethods.CopyUInt32ToByteBuffer(commandBytes, (int)Constants.HeaderSize, LoginHandle);
            Array.Copy(Payload, 0, commandBytes, (int)Constants.HeaderSize + (int)Constants.LoginHandleSize, PayloadSize);
            return commandBytes;
        }

        /// <summary>
        /// Sends one request and reads one response. Returns null when the programmer sends back no bytes.
        /// </summary>
        internal static StarcomCommandResponseInfo ExecuteCommand(USBProgrammer Programmer, byte[] commandBuffer, UInt16 Command)
        {
            Programmer.SendData(commandBuffer, (uint)commandBuffer.Length);

            byte[] responseBuffer = new byte[Programmer.GetMaxRespMsgSize()];
            UInt32 responseBytes = Programmer.GetData(responseBuffer, (uint)responseBuffer.Length);

            if (responseBytes == 0)
            {
                return null;
            }

            return ParseResponse(responseBuffer, responseBytes, Command);
        }

        /// <summary>
        /// Reads the response and checks that it answers the request and reports success.
        /// </summary>
        internal static StarcomCommandResponseInfo ParseResponse(byte[] responseBuffer, UInt32 responseBytes, UInt16 Command)
        {
            StarcomCommandResponseInfo response = new StarcomCommandResponseInfo(responseBuffer, responseBytes);

            if (response.CommandID != Command)
            {
                Logger.Instance.Log(ClassName, "ParseResponse", "Request Command ID -> " + Command.ToString(CultureInfo.InvariantCulture) +
                                                                " Response Command ID -> " + response.CommandID.ToString(CultureInfo.InvariantCulture));
                throw new WirelessProgrammerSDKException("Request/Response Command ID mismatch: " + Command.ToString(CultureInfo.InvariantCulture) +
                                                         " / " + response.CommandID.ToString(CultureInfo.InvariantCulture));
            }

            if (response.Result != StarcomCommandResponseInfo.Success)
            {
                Logger.Instance.Log(ClassName, "ParseResponse", "Command Result -> " + response.Result.ToString(CultureInfo.InvariantCulture));
                throw new WirelessProgrammerSDKException("Command failure result from the USB wireless programmer: " + response.Result.ToString(CultureInfo.InvariantCulture));
            }

            return response;
        }
    }
}
