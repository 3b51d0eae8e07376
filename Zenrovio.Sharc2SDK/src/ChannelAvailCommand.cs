/*
 * Sets and reads a 16-bit channel-available timeout on the programmer, using commands 0x1010 and
 * 0x1011, each sent with the current login handle. SetTimeout encodes the value into two bytes by
 * hand. GetTimeout decodes a two-byte reply with HelperMethods.GetUInt16FromByteBuffer after
 * ProcessGetResponse has checked its size.
 */
using Zenrovio.Sharc2SDK.Interop;
using System.Globalization;
using Zenrovio.Sharc2SDK.Logging;
namespace Zenrovio.Sharc2SDK
{
    internal class ChannelAvailCommand
    {
        #region Constants
        private enum Constants
        {
            SetChannelAvail_CommandID = 0x1010,
            GetChannelAvail_CommandID = 0x1011,
            ChannelAvailTimer_StartIndex = 0,
            ChannelAvailTimer_Size = 2,
            InputRequest_PayloadSize = 2,
            OutputResponse_PayloadSize = 2
        }
        #endregion

        #region Class Name
        private const string m_myClassName = "ChannelAvailCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #endregion

        #region Constructors
        public ChannelAvailCommand() { }
        #endregion

        public void SetTimeout(USBProgrammer Programmer, ushort Timeout)
        {
            byte[] inputPayload = new byte[(int)Constants.InputRequest_PayloadSize];
            Logger.Instance.Log(ClassName, "SetTimeout", "ENTER");
            // The high byte goes first: a timeout of 300 (0x012C) becomes 0x01 then 0x2C. This is
            // done with shifts rather than through HelperMethods.CopyUInt16ToByteBuffer.
            inputPayload[0] = (byte)(Timeout >> 8);
            inputPayload[1] = (byte)(Timeout);
            // The length argument comes from the constant rather than from inputPayload.Length;
            // both are 2.
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetChannelAvail_CommandID, Programmer.GetLoginHandle(), (ushort)Constants.InputRequest_PayloadSize, inputPayload);
            Logger.Instance.Log(ClassName, "SetTimeout", "Performed a set channel available timeout command");
            Logger.Instance.Log(ClassName, "SetTimeout", "EXIT");
        }

        public ushort GetTimeout(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetTimeout", "ENTER");
            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetChannelAvail_CommandID, Programmer.GetLoginHandle());
            Logger.Instance.Log(ClassName, "GetTimeout", "Performed a get channel available timeout command");
            ushort Timeout = ProcessGetResponse(response);
            Logger.Instance.Log(ClassName, "GetTimeout", "EXIT");
            return Timeout;
        }

        /// <summary>
        /// Exactly 2 bytes are required. Anything else is logged and thrown as
        /// InvalidDataException, so Timeout is always assigned before it is returned.
        /// </summary>
        private ushort ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            ushort Timeout;
            if (response.PayloadSize == (byte)Constants.OutputResponse_PayloadSize)
            {
                Timeout = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (int)Constants.ChannelAvailTimer_StartIndex);
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Channel avail timeout is -> " + Timeout.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return Timeout;
        }
    }
}
