/*
 * Sets and reads the programmer's operating mode. SetMode sends the mode as a single byte with
 * command 0x0300. GetMode sends 0x0301 with no payload, and ProcessResponse turns the first reply
 * byte back into a PROGRAMMER_MODES value. Both calls use the programmer's login handle.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Sharc2SDK
{
    internal class ModeCommand
    {
        private enum Constants
        {
            Set_CommandID = 0x0300,
            Get_CommandID = 0x0301,
            Mode_StartIndex = 0,
            Mode_Size = 1,
            InputRequest_PayloadSize = 1,
            OutputResponse_PayloadSize = 1
        }

        private const string m_myClassName = "ModeCommand";
        private static string ClassName { get { return m_myClassName; } }

        public ModeCommand() { }

        public void SetMode(USBProgrammer Programmer, PROGRAMMER_MODES Mode)
        {
            byte[] inputPayload = new byte[(int)Constants.InputRequest_PayloadSize];

            Logger.Instance.Log(ClassName, "SetMode", "ENTER");

            // The cast keeps only the low 8 bits of the enum value.
            inputPayload[(int)Constants.Mode_StartIndex] = (byte)Mode;

            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Set_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);

            Logger.Instance.Log(ClassName, "SetMode", "Performed a set mode command");

            Logger.Instance.Log(ClassName, "SetMode", "EXIT");
        }

        public PROGRAMMER_MODES GetMode(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetMode", "ENTER");

            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Get_CommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetMode", "Performed a get mode command");

            PROGRAMMER_MODES mode = ProcessResponse(response);

            Logger.Instance.Log(ClassName, "GetMode", "EXIT");

            return mode;
        }

        /// <summary>
        /// The check compares against InputRequest_PayloadSize, which equals
        /// OutputResponse_PayloadSize (both are 1), so any reply of at least one byte passes and
        /// extra bytes are ignored. The byte is cast without checking that it names a defined
        /// member. Invalid is never returned, because a short reply throws.
        /// </summary>
        private PROGRAMMER_MODES ProcessResponse(StarcomCommandResponseInfo response)
        {
            PROGRAMMER_MODES resultMode = PROGRAMMER_MODES.Invalid;

            if (response.PayloadSize >= (int)Constants.InputRequest_PayloadSize)
            {
                resultMode = (PROGRAMMER_MODES)response.Payload[(int)Constants.Mode_StartIndex];
                Logger.Instance.Log(ClassName, "ProcessResponse", "Mode -> " + resultMode.ToString());
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return resultMode;
        }
    }
}
