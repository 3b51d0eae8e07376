/*
 * Writes and reads the list of channels used for node discovery. The set and get payloads share
 * one layout: a count byte followed by that many 16-bit channel IDs, so three channels take 1 +
 * 3×2 = 7 bytes. SetNodeDiscoveryChannels builds this buffer from a ChannelID array and sends
 * command 0x1200. GetNodeDiscoveryChannels sends 0x1201, and ProcessGetResponse checks that the
 * payload size matches the count before decoding the IDs. Byte order follows the HelperMethods
 * copy and read helpers.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Sharc2SDK
{
    internal class NodeDiscoveryChannelCommand
    {
        private enum Constants
        {
            SetNodeDiscoveryChannel_CommandID = 0x1200,
            GetNodeDiscoveryChannel_CommandID = 0x1201,
            NumberOfChannels_StartIndex = 0,
            NumberOfChannels_Size = 1,
            ChannelList_StartIndex = 1,
            InputRequest_PayloadSize = 1,
            OutputResponse_PayloadSize = 1
        }

        private const string m_myClassName = "NodeDiscoveryChannelCommand";
        private static string ClassName { get { return m_myClassName; } }

        public NodeDiscoveryChannelCommand() { }

        public void SetNodeDiscoveryChannels(USBProgrammer Programmer, ChannelID[] ChannelList)
        {
            // The buffer is sized from the array first, so a null ChannelList throws
            // NullReferenceException here. An empty array gives a one-byte payload whose count is
            // 0.
            byte[] inputPayload = new byte[(int)Constants.InputRequest_PayloadSize + (ChannelList.Length * sizeof(ushort))];

            Logger.Instance.Log(ClassName, "SetNodeDiscoveryChannels", "ENTER");

            //Copy number of channels
            inputPayload[(int)Constants.NumberOfChannels_StartIndex] = (byte)ChannelList.Length;
            // The count byte sits at offset 0, and the channel IDs are written from offset 1.
            int index = (int)Constants.ChannelList_StartIndex;

            //Copy the list of channels to the input payload buffer
            for (int i = 0; i < ChannelList.Length; i++)
            {
                //Copy the id
                HelperMethods.CopyUInt16ToByteBuffer(inputPayload, index, ChannelList[i].ChannelIDValue);

                // Each ID takes two bytes, which matches the sizeof(ushort) used to size the
                // buffer.
                index += 2;
            }
            //Perform the command to set the channels
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetNodeDiscoveryChannel_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);

            Logger.Instance.Log(ClassName, "SetNodeDiscoveryChannels", "Performed a set node discovery channels command");

            Logger.Instance.Log(ClassName, "SetNodeDiscoveryChannels", "EXIT");
        }

        public ChannelID[] GetNodeDiscoveryChannels(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetNodeDiscoveryChannels", "ENTER");

            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetNodeDiscoveryChannel_CommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetNodeDiscoveryChannels", "Performed a get node discovery channel command");

            ChannelID[] channelList = ProcessGetResponse(response);

            Logger.Instance.Log(ClassName, "GetNodeDiscoveryChannels", "EXIT");

            return channelList;
        }

        private ChannelID[] ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            ChannelID[] result = null;

            // Even an empty list carries its count byte, so at least one byte is required.
            if (response.PayloadSize >= (int)Constants.OutputResponse_PayloadSize)
            {
                byte NumberOfChannels = response.Payload[(int)Constants.NumberOfChannels_StartIndex];
                // For example, a count of 3 requires exactly 7 bytes, and 6 or 8 bytes throw. A
                // count of 0 with a one-byte payload yields an empty array.
                if (response.PayloadSize == ((NumberOfChannels * sizeof(ushort)) + (int)Constants.OutputResponse_PayloadSize))
                {
                    result = new ChannelID[NumberOfChannels];
                    int index = (int)Constants.ChannelList_StartIndex;

                    for (int i = 0; i < NumberOfChannels; i++)
                    {
                        // IDs are read from offsets 1, 3, 5 and so on, two bytes apart.
                        result[i] = new ChannelID(HelperMethods.GetUInt16FromByteBuffer(response.Payload, index));
                        index += 2;
                    }
                }
                else
                {
                    Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data: Number of channels -> " + response.Payload[(int)Constants.NumberOfChannels_StartIndex].ToString(CultureInfo.InvariantCulture) + " does not match the size of the payload returned");
                    throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data: Number of channels -> " + response.Payload[(int)Constants.NumberOfChannels_StartIndex].ToString(CultureInfo.InvariantCulture) + " does not match the size of the payload returned");
                }
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return result;
        }
    }
}
