/*
 * Sends a raw test request to the programmer and hands back the reply. The caller's bytes go out
 * unchanged under command 0xF00E together with the current login handle, and the response payload
 * comes back without any size check.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    internal class HATestCommand
    {
        private const String m_myClassName = "HATestCommand";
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
            HATest_CommandID = 0xF00E,
        }
        #endregion

        public HATestCommand()
        {
        }

        public byte[] SendHATest(USBProgrammer Programmer, byte[] RequestData)
        {
            Logger.Instance.Log(HATestCommand.ClassName, "SendHATest", Logger.SF.Enter);
            // The payload length is the request array's length cast to UInt16, so a null
            // RequestData fails here, before anything is sent.
            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.HATest_CommandID,
                                Programmer.GetLoginHandle(), (UInt16)RequestData.Length, RequestData);
            Logger.Instance.Log(HATestCommand.ClassName, "SendHATest", "Performed a send request command");
            Logger.Instance.Log(HATestCommand.ClassName, "SendHATest", Logger.SF.Exit);
            return response.Payload;
        }
    }  // <<== end class HATestCommand
}
