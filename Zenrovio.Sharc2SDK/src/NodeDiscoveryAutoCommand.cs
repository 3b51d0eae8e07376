/*
 * Controls and reports the programmer's automatic node discovery. SetAutoNodeDiscovery maps an
 * AUTO_NODE_DISCOVERY_STATE to a wire byte and sends it with command 0x1205.
 * GetAutoNodeDiscoveryStatus sends 0x1206, and ProcessGetResponse decodes the reply into an
 * AutoDiscoveryStatus. The two TranslateNodeDiscoveryMode overloads hold the mapping in each
 * direction (Off 0, On_Request 1, Periodic 2, Passive 3), so the set and get paths agree. Both
 * overloads throw ParameterOutOfRangeException for anything outside it.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Sharc2SDK
{
    internal class NodeDiscoveryAutoCommand
    {
        private enum Constants
        {
            SetNodeDiscoveryAuto_CommandID = 0x1205,
            GetNodeDiscoveryAuto_CommandID = 0x1206,
            Set_AutoNodeDiscoveryState_StartIndex = 0,
            Set_AutoNodeDiscoveryState_Size = 1,
            Set_InputRequest_PayloadSize = 1,
            /// <summary>
            /// The status reply is a state byte, a 16-bit count and a 32-bit value, 1 + 2 + 4 = 7
            /// bytes. ResponsePayloadIndexes gives their offsets.
            /// </summary>
            Get_OutputResponse_PayloadSize = 7
        }

        private enum ResponsePayloadIndexes
        {
            CurrentState = 0,
            NDSetsCompleted = 1,
            NDProcessActiveTime = 3
        }

        private const string m_myClassName = "NodeDiscoveryAutoCommand";
        private static string ClassName { get { return m_myClassName; } }

        public NodeDiscoveryAutoCommand() { }

        public void SetAutoNodeDiscovery(USBProgrammer Programmer, AUTO_NODE_DISCOVERY_STATE DiscoveryState)
        {
            byte[] inputPayload = new byte[(int)Constants.Set_InputRequest_PayloadSize];

            Logger.Instance.Log(ClassName, "SetAutoNodeDiscovery", "ENTER");

            // An undefined state throws during translation, before anything is sent to the device.
            inputPayload[(int)Constants.Set_AutoNodeDiscoveryState_StartIndex] = TranslateNodeDiscoveryMode(DiscoveryState);

            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetNodeDiscoveryAuto_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);

            Logger.Instance.Log(ClassName, "SetAutoNodeDiscovery", "Performed a set auto node discovery process state command");

            Logger.Instance.Log(ClassName, "SetAutoNodeDiscovery", "EXIT");
        }

        public AutoDiscoveryStatus GetAutoNodeDiscoveryStatus(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetAutoNodeDiscoveryStatus", "ENTER");

            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetNodeDiscoveryAuto_CommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetAutoNodeDiscoveryStatus", "Performed a get auto node discovery processs status command");

            AutoDiscoveryStatus status = ProcessGetResponse(response);

            Logger.Instance.Log(ClassName, "GetAutoNodeDiscoveryStatus", "EXIT");

            return status;
        }

        private AutoDiscoveryStatus ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            AutoDiscoveryStatus result = null;

            // Replies longer than 7 bytes are accepted and their trailing bytes ignored; shorter
            // ones throw.
            if (response.PayloadSize >= (int)Constants.Get_OutputResponse_PayloadSize)
            {
                // An unknown state byte from the device throws ParameterOutOfRangeException rather
                // than InvalidDataException.
                AUTO_NODE_DISCOVERY_STATE state = TranslateNodeDiscoveryMode(response.Payload[(int)ResponsePayloadIndexes.CurrentState]);

                ushort setsCompleted = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (int)ResponsePayloadIndexes.NDSetsCompleted);

                // Read from offsets 3–6, right after the 16-bit count at offsets 1–2.
                uint timeActive = HelperMethods.GetUInt32FromByteBuffer(response.Payload, (int)ResponsePayloadIndexes.NDProcessActiveTime);

                result = new AutoDiscoveryStatus(state, setsCompleted, timeActive);
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return result;
        }

        private byte TranslateNodeDiscoveryMode(AUTO_NODE_DISCOVERY_STATE nodeDiscoveryState)
        {
            byte result = 0x00;

            switch (nodeDiscoveryState)
            {
                case AUTO_NODE_DISCOVERY_STATE.Off:
                    result = 0x00;
                    break;

                case AUTO_NODE_DISCOVERY_STATE.On_Request:
                    result = 0x01;
                    break;

                case AUTO_NODE_DISCOVERY_STATE.Periodic:
                    result = 0x02;
                    break;

                case AUTO_NODE_DISCOVERY_STATE.Passive:
                    result = 0x03;
                    break;

                // Reached by any value outside the four named members, such as an integer cast to
                // the enum type.
                default:
                    throw new ParameterOutOfRangeException("Invalid Node Discovery State provided as input -> " + nodeDiscoveryState.ToString());
            }

            return result;
        }

        private AUTO_NODE_DISCOVERY_STATE TranslateNodeDiscoveryMode(byte nodeDiscoveryState)
        {
            AUTO_NODE_DISCOVERY_STATE result = AUTO_NODE_DISCOVERY_STATE.Off;

            switch (nodeDiscoveryState)
            {
                case 0x00:
                    result = AUTO_NODE_DISCOVERY_STATE.Off;
                    break;

                case 0x01:
                    result = AUTO_NODE_DISCOVERY_STATE.On_Request;
                    break;

                case 0x02:
                    result = AUTO_NODE_DISCOVERY_STATE.Periodic;
                    break;

                case 0x03:
                    result = AUTO_NODE_DISCOVERY_STATE.Passive;
                    break;

                // Any device byte of 0x04 or higher lands here.
                default:
                    throw new ParameterOutOfRangeException("Invalid Node Discovery State provided as input -> " + nodeDiscoveryState.ToString(CultureInfo.InvariantCulture));
            }

            return result;
        }
    }
}
