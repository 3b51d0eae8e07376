/*
 * Sets the programmer's default channel and reads back either its default or its current channel.
 * The set path encodes a ChannelID's 16-bit value into a two-byte payload for command 0x1000. That
 * ChannelID comes either from the caller or from a pair of bytes converted by
 * HelperMethods.GetChannelFromMAValues. The get path sends command 0x1001 with a one-byte
 * selector, and ProcessResponse decodes the first two reply bytes into a new ChannelID. Every call
 * carries the login handle from Programmer.GetLoginHandle.
 */
using Zenrovio.Sharc2SDK.Interop;
using System.Globalization;
using Zenrovio.Sharc2SDK.Logging;
namespace Zenrovio.Sharc2SDK
{
    internal class ChannelCommand
    {

        /// <summary>
        /// Default_Channel and Current_Channel are the selector values placed in the one-byte get
        /// request.
        /// </summary>
        private enum Constants
        {
            Set_Default_Channel_CommandID = 0x1000,

            Channel_StartIndex = 0,
            Channel_Size = 2,

            Set_Channel_InputRequest_PayloadSize = 2,

            Get_Channel_CommandID = 0x1001,

            Get_Channel_Flag_StartIndex = 0,
            Get_Channel_Flag_Size = 1,

            Get_Channel_InputRequest_PayloadSize = 1,
            Get_Channel_OutputResponse_PayloadSize = 2,

            Default_Channel = 0x00,
            Current_Channel = 0x01
        }

        #region Class Name
        private const string m_myClassName = "ChannelCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #endregion

        #region Constructors
        public ChannelCommand() { }
        #endregion

        /// <summary>
        /// Writes Channel.ChannelIDValue at index 0 of a 2-byte payload and discards the device's
        /// response.
        /// </summary>
        public void SetDefaultChannel(USBProgrammer Programmer, ChannelID Channel)
        {
            byte[] inputPayload = new byte[(int)Constants.Set_Channel_InputRequest_PayloadSize];
            Logger.Instance.Log(ClassName, "SetDefaultChannel", "ENTER");

            //Copying host data into 'Request Frame' buffer.
            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.Channel_StartIndex, Channel.ChannelIDValue);

            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Set_Default_Channel_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);
            Logger.Instance.Log(ClassName, "SetDefaultChannel", "Performed a set default channel command");
            Logger.Instance.Log(ClassName, "SetDefaultChannel", "EXIT");
        }
        /// <summary>
        /// The byte pair is converted through GetChannelFromMAValues, and the result is encoded
        /// exactly as in the other overload. Both overloads therefore send the same frame for the
        /// same channel.
        /// </summary>
        public void SetDefaultChannel(USBProgrammer Programmer, byte mVal, byte aVal)
        {
            byte[] inputPayload = new byte[(int)Constants.Set_Channel_InputRequest_PayloadSize];
            Logger.Instance.Log(ClassName, "SetDefaultChannel", "ENTER");

            ChannelID channelToSet = HelperMethods.GetChannelFromMAValues(mVal, aVal);
            //Copying host data into 'Request Frame' buffer.
            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.Channel_StartIndex, channelToSet.ChannelIDValue);

            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Set_Default_Channel_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);
            Logger.Instance.Log(ClassName, "SetDefaultChannel", "Performed a set default channel command");
            Logger.Instance.Log(ClassName, "SetDefaultChannel", "EXIT");
        }

        /// <summary>
        /// When ChannelFlag is true, the request asks for the default channel (selector 0x00); when
        /// false, it asks for the current one (0x01).
        /// </summary>
        public ChannelID GetChannel(USBProgrammer Programmer, bool ChannelFlag)
        {
            byte[] inputPayload = new byte[(int)Constants.Get_Channel_InputRequest_PayloadSize];
            Logger.Instance.Log(ClassName, "GetChannel", "ENTER");
            if (ChannelFlag)
            {
                inputPayload[0] = (byte)Constants.Default_Channel;
            }
            else
            {
                inputPayload[0] = (byte)Constants.Current_Channel;
            }
            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Get_Channel_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);
            Logger.Instance.Log(ClassName, "GetChannel", "Performed a get default/current channel command");
            ChannelID ReturnValue = ProcessResponse(response);
            Logger.Instance.Log(ClassName, "GetChannel", "EXIT");
            return ReturnValue;
        }

        private ChannelID ProcessResponse(StarcomCommandResponseInfo response)
        {
            ChannelID returnValue;
            // Any payload of at least two bytes is accepted. Only bytes 0 and 1 are decoded, and
            // any extra bytes are ignored. Fewer than two bytes throws InvalidDataException.
            if (response.PayloadSize >= 2)
            {
                returnValue = new ChannelID(HelperMethods.GetUInt16FromByteBuffer(response.Payload, (int)Constants.Channel_StartIndex));
                Logger.Instance.Log(ClassName, "ProcessResponse", "Channel -> " + returnValue.ChannelIDValue.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return returnValue;
        }
    }
}
