/*
 * Sends a request to a destination and returns the application's reply bytes. SendRequest builds
 * the same argument list as the no-response variant, but uses command 0x1101. ProcessResponse then
 * copies the reply payload into a new array of exactly PayloadSize bytes. An empty reply counts as
 * an error and is raised as InvalidDataException rather than returned as an empty array.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    class ReqWithAppRespCommand
    {
        private const String m_myClassName = "HAReqWithAppRespCommand";
        private static String ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #region commands

        private enum Constants
        {
            SendRequestWithAppResp_CommandID = 0x1101,
        }
        #endregion

        public ReqWithAppRespCommand()
        {

        }

        public byte[] SendRequest(USBProgrammer Programmer, UInt32 Destination, ProtocolInfo ProtInfo, UInt16 Timeout,
                                                byte[] Data)
        {
            Logger.Instance.Log(ReqWithAppRespCommand.ClassName, "SendRequest", Logger.SF.Enter);

            // The argument order and types match the no-response command, and only the command ID
            // and the use of the result differ.
            StarcomCommandResponseInfo StarcomResponse = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.SendRequestWithAppResp_CommandID,
                                    Programmer.GetLoginHandle(), Destination,
                                    ProtInfo.BuildProtocolInformationField(), Timeout, ProtInfo.ExtProtocolID, (UInt16)Data.Length, Data);

            Logger.Instance.Log(ReqWithAppRespCommand.ClassName, "SendRequest", "Performed a send request command");

            byte[] RetVal = ProcessResponse(StarcomResponse);

            Logger.Instance.Log(ReqWithAppRespCommand.ClassName, "SendRequest", Logger.SF.Exit);
            return RetVal;
        }

        private byte[] ProcessResponse(StarcomCommandResponseInfo response)
        {
            byte[] RetVal;

            // Callers get either a non-empty array or an exception. The copy takes exactly
            // PayloadSize bytes from offset 0. For example, a reply with PayloadSize 5 yields a
            // new 5-byte array that does not share storage with response.Payload.
            if (response.PayloadSize > 0)
            {
                RetVal = new byte[response.PayloadSize];
                Array.Copy(response.Payload, 0, RetVal, 0, response.PayloadSize);
            }
            else
            {
                Logger.Instance.Log(ReqWithAppRespCommand.ClassName, "ProcessResponse", "Invalid response data (payload size) -> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return RetVal;
        }
    }  // <<== end class ReqWithAppRespCommand
}
