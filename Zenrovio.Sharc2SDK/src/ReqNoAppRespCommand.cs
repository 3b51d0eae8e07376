/*
 * Sends a request to a destination without waiting for an application-level reply. SendRequest
 * passes the login handle, destination, protocol information field, timeout, extended protocol ID
 * and data to command 0x1100, and discards the response.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    internal class ReqNoAppRespCommand
    {
        private const String m_myClassName = "HAReqNoAppRespCommand";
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
            SendRequestNoAppResp_CommandID = 0x1100,
        }
        #endregion

        public ReqNoAppRespCommand()
        {
        }

        public void SendRequest(USBProgrammer Programmer, UInt32 Destination, ProtocolInfo ProtInfo, UInt16 Timeout,
                                                byte[] Data)
        {
            Logger.Instance.Log(ReqNoAppRespCommand.ClassName, "SendRequest", Logger.SF.Enter);
            // BuildProtocolInformationField and ExtProtocolID are both read from ProtInfo, so the
            // two must describe the same protocol. The data length is cast to UInt16.
            StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.SendRequestNoAppResp_CommandID,
                                    Programmer.GetLoginHandle(), Destination,
                                    ProtInfo.BuildProtocolInformationField(), Timeout, ProtInfo.ExtProtocolID, (UInt16)Data.Length, Data);

            Logger.Instance.Log(ReqNoAppRespCommand.ClassName, "SendRequest", "Performed a send request command");
            Logger.Instance.Log(ReqNoAppRespCommand.ClassName, "SendRequest", Logger.SF.Exit);
        }
    }  // <<== end class ReqNoAppRespCommand
}
