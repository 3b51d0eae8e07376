/*
 * Requests link-quality data from the programmer for one channel or for all channels, and parses
 * the multi-record reply into LQAData objects keyed by ChannelID. Both public methods build a
 * 4-byte request holding a channel ID and a 16-bit field bitmap, and both ask for every optional
 * field. They send the request with the login handle, then pass the response together with that
 * same bitmap to ParseLQADataResponse. The parser must be given the bitmap that was requested,
 * because the bitmap decides which optional bytes each record contains. The single-channel method
 * returns its own entry from the parsed dictionary.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Sharc2SDK
{
    internal class LQADataCommand
    {
        /// <summary>
        /// AllLQAData is the OR of the six field bits: 0x8000|0x4000|0x2000|0x1000|0x0800|0x0400 =
        /// 0xFC00. In the request, the channel ID goes at bytes 0–1 and the bitmap at bytes 2–3.
        /// </summary>
        private enum Constants
        {
            GetLQAData_CommandID = 0xF202,
            AllLQAData = 0xFC00,
            MinRSSIAverageBit = 0x8000,  //MSB
            AvgRSSIAverageBit = 0x4000,
            MaxRSSIAverageBit = 0x2000,
            MinRSSIPeakBit = 0x1000,
            AvgRSSIPeakBit = 0x0800,
            MaxRSSIPeakBit = 0x0400,     //LSB
            /// <summary>
            /// Writing channel ID zero into the request selects every channel.
            /// </summary>
            AllChannels = 0x0000,
            InputRequest_ChannelID_Index = 0,
            InputRequest_LQADataBitMap_Index = 2,
            InputRequest_PayloadSize = 4
        }

        private const string m_myClassName = "LQADataCommand";
        private static string ClassName { get { return m_myClassName; } }

        public LQADataCommand() { }

        public LQAData GetAllLQADataForASingleChannel(USBProgrammer Programmer, ChannelID channelID)
        {
            Logger.Instance.Log(ClassName, "GetAllLQADataForASingleChannel", "ENTER");

            byte[] inputPayload = new byte[(int)Constants.InputRequest_PayloadSize];
            //Copy the channel ID
            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.InputRequest_ChannelID_Index, channelID.ChannelIDValue);
            //Copy all measurements request
            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.InputRequest_LQADataBitMap_Index, (ushort)Constants.AllLQAData);

            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetLQAData_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);

            Logger.Instance.Log(ClassName, "GetAllLQADataForASingleChannel", "Performed a get LQA data command");

            Dictionary<ChannelID, LQAData> channel_data = ParseLQADataResponse(response, (ushort)Constants.AllLQAData);

            Logger.Instance.Log(ClassName, "GetAllLQADataForASingleChannel", "EXIT");
            // The dictionary indexer throws KeyNotFoundException if the reply holds no record
            // whose ChannelID equals the requested one.
            return channel_data[channelID];
        }

        public Dictionary<ChannelID, LQAData> GetAllLQADataForAllChannels(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetAllLQADataForAllChannels", "ENTER");

            byte[] inputPayload = new byte[(int)Constants.InputRequest_PayloadSize];
            //Copy all channels request
            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.InputRequest_ChannelID_Index, (ushort)Constants.AllChannels);
            //Copy all measurements request
            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.InputRequest_LQADataBitMap_Index, (ushort)Constants.AllLQAData);

            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetLQAData_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);

            Logger.Instance.Log(ClassName, "GetAllLQADataForAllChannels", "Performed a get LQA data command");

            Dictionary<ChannelID, LQAData> channel_data = ParseLQADataResponse(response, (ushort)Constants.AllLQAData);

            Logger.Instance.Log(ClassName, "GetAllLQADataForAllChannels", "EXIT");
            return channel_data;
        }

        /// <summary>
        /// Reply layout: a 2-byte record count and one further header byte, then records of channel
        /// ID (2 bytes), receiver ID (2 bytes), then dbase, range and quality (1 byte each), then
        /// one byte per set bitmap bit, taken from the most significant bit down. With 0xFC00 each
        /// record is 7 + 6 = 13 bytes, so two records need 3 + 26 = 29 bytes.
        /// </summary>
        private Dictionary<ChannelID, LQAData> ParseLQADataResponse(StarcomCommandResponseInfo response, ushort LQADataFieldsBitMap)
        {
            Dictionary<ChannelID, LQAData> channel_data = new Dictionary<ChannelID, LQAData>();

            // An empty payload is rejected here before any byte is read.
            if (response.PayloadSize > 0)
            {
                ChannelID channelID;
                byte dbase, range, quality, minRSSI_avg, avgRSSI_avg, maxRSSI_avg, minRSSI_peak, avgRSSI_peak, maxRSSI_peak;

                ushort numRecords = HelperMethods.GetUInt16FromByteBuffer(response.Payload, 0);
                int index = sizeof(ushort);

                byte numDisplayScales = response.Payload[index];
                // The loop starts after this header byte, at offset 3.
                index++;
                
                for (int i = 0; i < numRecords; i++)
                {
                    //Initialize all LQA values to zero
                    minRSSI_avg = avgRSSI_avg = maxRSSI_avg = minRSSI_peak = avgRSSI_peak = maxRSSI_peak = 0;

                    //Get channel ID
                    channelID = new ChannelID(HelperMethods.GetUInt16FromByteBuffer(response.Payload, index));
                    index += sizeof(ushort);

                    //Get receiver 1 id
                    ushort receiver1_ID = HelperMethods.GetUInt16FromByteBuffer(response.Payload, index);
                    index += sizeof(ushort);

                    //Get dBase and range
                    dbase = response.Payload[index];
                    index++;
                    range = response.Payload[index];
                    index++;

                    //Get signal quality
                    quality = response.Payload[index];
                    index++;  

                    //Get LQA data which is optional, based on a 16-bit LQA bit map 0xFC00
                    if ((LQADataFieldsBitMap & (ushort)Constants.MinRSSIAverageBit) > 0)
                    {
                        // The index advances only for fields whose bit is set, so later fields
                        // shift down when earlier ones are left out. Fields that are not requested
                        // keep the zero assigned at the top of the loop.
                        minRSSI_avg = response.Payload[index];
                        index++;
                    }
                    if ((LQADataFieldsBitMap & (ushort)Constants.AvgRSSIAverageBit) > 0)
                    {
                        avgRSSI_avg = response.Payload[index];
                        index++;
                    }
                    if ((LQADataFieldsBitMap & (ushort)Constants.MaxRSSIAverageBit) > 0)
                    {
                        maxRSSI_avg = response.Payload[index];
                        index++;
                    }
                    if ((LQADataFieldsBitMap & (ushort)Constants.MinRSSIPeakBit) > 0)
                    {
                        minRSSI_peak = response.Payload[index];
                        index++;
                    }
                    if ((LQADataFieldsBitMap & (ushort)Constants.AvgRSSIPeakBit) > 0)
                    {
                        avgRSSI_peak = response.Payload[index];
                        index++;
                    }
                    if ((LQADataFieldsBitMap & (ushort)Constants.MaxRSSIPeakBit) > 0)
                    {
                        maxRSSI_peak = response.Payload[index];
                        index++;
                    }
                    
                    LQAData lqa = new LQAData(receiver1_ID, dbase, range, quality, minRSSI_avg, avgRSSI_avg, maxRSSI_avg, minRSSI_peak, avgRSSI_peak, maxRSSI_peak);

                    // A repeated channel ID in the reply makes Add throw ArgumentException.
                    channel_data.Add(channelID, lqa);
                }
            }
            else
            {
                Logger.Instance.Log(ClassName, "ParseMultipleLQADataResponses", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return channel_data;
        }
    }
}
