/*
 * Switches heap monitoring on the programmer. SetHeapMonitorState packs the requested state into a
 * one-byte request struct and sends it with the login handle under command 0xF019. The response is
 * not examined, so success is assumed unless PerformCommand itself throws.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    internal class HeapMonitorCommand
    {
        private const String m_myClassName = "HeapMonitorCommand";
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
            Set_HeapMonitor_CommandID = 0xF019,
        }

        /// <summary>
        /// Wire layout of the request: a single state byte. GetSizeOf and ToByteArray must stay in
        /// step, because the array is sized from GetSizeOf and only index 0 is filled.
        /// </summary>
        private struct SetHeapMonitorStateRequest
        {
            private byte m_State;

            public SetHeapMonitorStateRequest(byte State)
            {
                this.m_State = State;
            }

            public static Int32 GetSizeOf
            {
                get { return 1; }
            }

            #region public accessors

            public byte State
            {
                get
                {
                    return this.m_State;
                }
                set
                {
                    this.m_State = value;
                }
            }
            #endregion


            public byte[] ToByteArray()
            {
                byte[] RetVal = new byte[SetHeapMonitorStateRequest.GetSizeOf];

                RetVal[0] = this.m_State;

                return RetVal;
            }

        }
        #endregion
        public HeapMonitorCommand()
        {
        }

        public void SetHeapMonitorState(USBProgrammer Programmer, HEAP_MONITOR_STATE State)
        {
            Logger.Instance.Log(HeapMonitorCommand.ClassName, "SetHeapMonitorState", Logger.SF.Enter);

            SetHeapMonitorStateRequest StateRequest = new SetHeapMonitorStateRequest();
            // The enum is narrowed to its byte value, and that byte is exactly what goes on the
            // wire.
            StateRequest.State = (byte)State;
            byte[] PayloadData = StateRequest.ToByteArray();

            // The payload length comes from the serialized array, which is 1 here, rather than
            // from a constant.
            StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.Set_HeapMonitor_CommandID
                , Programmer.GetLoginHandle(), (UInt16)PayloadData.Length, PayloadData);

            Logger.Instance.Log(HeapMonitorCommand.ClassName, "SetHeapMonitorState", "Performed a set heap monitor state command");

            Logger.Instance.Log(HeapMonitorCommand.ClassName, "SetHeapMonitorState", Logger.SF.Exit);
        }
    }  // <<== end class HeapMonitorCommand
}
