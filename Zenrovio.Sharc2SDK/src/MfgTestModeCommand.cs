/*
 * Switches the programmer into a manufacturing test mode by sending command 0x2300 with the login
 * handle and a one-byte payload holding the MFG_TESTMODE value. The reply is not examined.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    internal class MfgTestModeCommand
    {
        private enum Constants
        {
            SetMfgTestMode_CommandID = 0x2300,
            Set_InputRequest_PayloadSize = 0x01
        }

        private const string m_myClassName = "MfgTestModeCommand";
        private static string ClassName { get { return m_myClassName; } }

        public MfgTestModeCommand() { }

        public void SetMfgTestMode(USBProgrammer Programmer, MFG_TESTMODE mfgTestMode)
        {
            Logger.Instance.Log(ClassName, "SetMfgTestMode", "ENTER");

            byte[] inputPayload = new byte[(int)Constants.Set_InputRequest_PayloadSize];
            // Only the low 8 bits of the enum value are sent.
            inputPayload[0] = (byte)mfgTestMode;

            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetMfgTestMode_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);

            Logger.Instance.Log(ClassName, "SetMfgTestMode", "Performed a set manufacturing test mode command");

            Logger.Instance.Log(ClassName, "SetMfgTestMode", "EXIT");
        }
    }
}
