/*
 * Sends the get-channel-list command to a USB programmer and turns the reply into channel IDs,
 * either all of them or a subset chosen by a per-channel flag byte. Each public method makes the
 * same request with the programmer's login handle and passes the response to ProcessGetResponse.
 * ProcessGetResponse checks the payload size and hands the bytes to ParseChannelListData, which
 * builds a dictionary from ChannelID to flag byte. The public methods then return the dictionary's
 * keys directly or pass the dictionary to one of three filters that test bit 0x01 or bit 0x02 of
 * each flag. No state is kept between calls, so each call costs one device round trip.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Sharc2SDK
{
    public class ChannelListCommand
    {
        /// <summary>
        /// The single command code used by every public method; all of them fetch the same list and
        /// differ only in how they filter it.
        /// </summary>
        private enum Constants
        {
            GetChannelListCommandID = 0xF201
        }

        private const string m_myClassName = "ChannelListCommand";
        /// <summary>
        /// Passed as the first argument of every log entry written by this class.
        /// </summary>
        private static string ClassName { get { return m_myClassName; } }

        public ChannelListCommand() { }

        /// <summary>
        /// Returns every channel in the reply, whatever its flag byte. Exceptions from
        /// PerformCommand or the parser are not caught here and reach the caller.
        /// </summary>
        public ChannelID[] GetAllChannels(USBProgrammer Programmer)
        {
            ChannelID[] channelList = null;

            Logger.Instance.Log(ClassName, "GetAllChannels", "ENTER");

            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetChannelListCommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetAllChannels", "Performed a get channel list command");

            Dictionary<ChannelID, byte> channelDictionary = ProcessGetResponse(response);

            // The array is sized from the key count. Duplicate IDs cannot reach this point,
            // because the parser's Add would already have thrown.
            channelList = new ChannelID[channelDictionary.Keys.Count];
            channelDictionary.Keys.CopyTo(channelList, 0);

            Logger.Instance.Log(ClassName, "GetAllChannels", "EXIT");

            return channelList;
        }

        /// <summary>
        /// Keeps only the channels whose flag has bit 0x01 set. The log entries reuse the
        /// GetAllChannels method name.
        /// </summary>
        public ChannelID[] GetAllDiscoveryChannels(USBProgrammer Programmer)
        {
            Dictionary<ChannelID, byte> channelDictionary = null;

            Logger.Instance.Log(ClassName, "GetAllChannels", "ENTER");

            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetChannelListCommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetAllChannels", "Performed a get channel list command");

            channelDictionary = ProcessGetResponse(response);

            ChannelID[] channelList = GetDiscoveryChannels(channelDictionary);

            Logger.Instance.Log(ClassName, "GetAllChannels", "EXIT");

            return channelList;
        }

        /// <summary>
        /// Keeps only the channels whose flag has bit 0x02 set. Other flag bits do not affect the
        /// result.
        /// </summary>
        public ChannelID[] GetAllMonitoredChannels(USBProgrammer Programmer)
        {
            Dictionary<ChannelID, byte> channelDictionary = null;

            Logger.Instance.Log(ClassName, "GetAllChannels", "ENTER");

            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetChannelListCommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetAllChannels", "Performed a get channel list command");

            channelDictionary = ProcessGetResponse(response);

            ChannelID[] channelList = GetMonitoredChannels(channelDictionary);

            Logger.Instance.Log(ClassName, "GetAllChannels", "EXIT");

            return channelList;
        }

        /// <summary>
        /// Keeps only the channels whose flag has bit 0x02 clear. Over the same list this is
        /// exactly the complement of GetAllMonitoredChannels.
        /// </summary>
        public ChannelID[] GetAllNonMonitoredChannels(USBProgrammer Programmer)
        {
            Dictionary<ChannelID, byte> channelDictionary = null;

            Logger.Instance.Log(ClassName, "GetAllChannels", "ENTER");

            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetChannelListCommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetAllChannels", "Performed a get channel list command");

            channelDictionary = ProcessGetResponse(response);

            ChannelID[] channelList = GetNonMonitoredChannels(channelDictionary);

            Logger.Instance.Log(ClassName, "GetAllChannels", "EXIT");

            return channelList;
        }

        #region Private Methods
        private Dictionary<ChannelID, byte> ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            Dictionary<ChannelID, byte> channelList = null;

            // Only a negative size is rejected. A size of zero still goes to the parser, which
            // reads a record count from the first two payload bytes.
            if (response.PayloadSize >= 0)
            {
                channelList = ParseChannelListData(response.Payload);
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return channelList;
        }

        /// <summary>
        /// Expected layout: a 16-bit record count, then for each record a 16-bit channel ID
        /// followed by one flag byte, so every record takes 3 bytes. For example, a count of 2
        /// means 2 + 2×3 = 8 bytes. Byte order is whatever HelperMethods.GetUInt16FromByteBuffer
        /// uses.
        /// </summary>
        private Dictionary<ChannelID, byte> ParseChannelListData(byte[] Payload)
        {
            ChannelID channelID = null;
            byte channelFlag = 0;
            int index = 0;
            Dictionary<ChannelID, byte> channelList = new Dictionary<ChannelID, byte>();

            Logger.Instance.Log(ClassName, "ParseChannelListData", "ENTER");

            ushort numOfChannels = HelperMethods.GetUInt16FromByteBuffer(Payload, index);
            index += sizeof(ushort);

            Logger.Instance.Log(ClassName, "ParseChannelListData", "Number of channel records -> " + numOfChannels.ToString(CultureInfo.InvariantCulture));

            for (int i = 0; i < numOfChannels; i++)
            {
                channelID = new ChannelID(HelperMethods.GetUInt16FromByteBuffer(Payload, index));
                index += sizeof(ushort);

                Logger.Instance.Log(ClassName, "ParseChannelListData", "Channel ID -> " + channelID.ToString());

                channelFlag = Payload[index];
                index += sizeof(byte);

                Logger.Instance.Log(ClassName, "ParseChannelListData", "Channel Flags -> " + channelFlag.ToString(CultureInfo.InvariantCulture));
                // If two records yield ChannelIDs that compare equal, Dictionary.Add throws
                // ArgumentException and the whole parse fails.
                channelList.Add(channelID, channelFlag);
            }

            Logger.Instance.Log(ClassName, "ParseChannelListData", "EXIT");

            return channelList;
        }

        private ChannelID[] GetDiscoveryChannels(Dictionary<ChannelID, byte> channelList)
        {
            List<ChannelID> discoveryChannels = new List<ChannelID>();
            foreach (KeyValuePair<ChannelID, byte> entry in channelList)
            {
                // For example, flag 0x03 puts a channel in both the discovery and monitored lists,
                // while flag 0x01 puts it in the discovery and non-monitored lists.
                if((entry.Value & 0x01) == 0x01)
                {
                    discoveryChannels.Add(entry.Key);
                }
            }
            return discoveryChannels.ToArray();
        }

        private ChannelID[] GetMonitoredChannels(Dictionary<ChannelID, byte> channelList)
        {
            List<ChannelID> monitoredChannels = new List<ChannelID>();
            foreach (KeyValuePair<ChannelID, byte> entry in channelList)
            {
                if((entry.Value & 0x02) == 0x02)
                {
                    monitoredChannels.Add(entry.Key);
                }
            }
            return monitoredChannels.ToArray();
        }

        private ChannelID[] GetNonMonitoredChannels(Dictionary<ChannelID, byte> channelList)
        {
            List<ChannelID> nonMonitoredChannels = new List<ChannelID>();
            foreach (KeyValuePair<ChannelID, byte> entry in channelList)
            {
                if((entry.Value & 0x02) == 0x00)
                {
                    nonMonitoredChannels.Add(entry.Key);
                }
            }
            return nonMonitoredChannels.ToArray();
        }
        #endregion
    }
}
