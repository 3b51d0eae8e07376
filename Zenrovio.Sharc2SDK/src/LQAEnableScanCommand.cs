/*
 * Sends a one-byte LQA state to the programmer with command 0xF200 and the current login handle.
 * The byte goes out unchanged and any reply is discarded.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    internal class LQAEnableScanCommand
    {
        private enum Constants
        {
            LQAEnableScan_CommandID = 0xF200,
            LQA_State_StartIndex = 0,
            LQA_State_Size = 1,
            InputRequest_PayloadSize = 1
        }

        private const string m_myClassName = "LQAEnableScanCommand";
        private static string ClassName { get { return m_myClassName; } }

        public LQAEnableScanCommand() { }

        /// <summary>
        /// No range check is made on LQA_State, so whatever byte the caller gives is what the
        /// device receives.
        /// </summary>
        public void SetLQAState(USBProgrammer Programmer, byte LQA_State)
        {
            byte[] inputPayload = new byte[(int)Constants.InputRequest_PayloadSize];

            Logger.Instance.Log(ClassName, "SetLQAState", "ENTER");

            inputPayload[(int)Constants.LQA_State_StartIndex] = LQA_State;

            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.LQAEnableScan_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);

            Logger.Instance.Log(ClassName, "SetLQAState", "Performed a set LQA multipliers command");

            Logger.Instance.Log(ClassName, "SetLQAState", "EXIT");
        }
    }
}
