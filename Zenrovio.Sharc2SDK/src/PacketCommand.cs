using System;
using System.Collections.Generic;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Packet oriented stuff
    /// </summary>
    internal class PacketCommand
    {

        #region Constants
        /// <summary>
        /// Offsets within one packet entry: 4-byte sequence number, 1-byte RSSI, 2-byte length,
        /// then the data, so the data starts at 4 + 1 + 2 = 7.
        /// </summary>
        private enum Constants
        {
            GetLastPacketRcvd_CommandID     = 0xF300,

            SeqNumber_Index                 = 0x00, //Unsigned 32 bit value

            RcvRSSI                         = 0x04, //Unsigned 8 bit value

            PacketLength                    = 0x05, //Size of packet. Unsigned 16 bit value

            PacketData                      = 0x07, //Packet data. N-bytes long

        }     
        #endregion

        #region Member Declarations
        //ClassName used for logging
        private const string m_myClassName = "PacketCommand";
        #endregion Member Declarations

        #region consturction
        public PacketCommand()
        {
        }
        #endregion consturction

        #region Properties
        private static string ClassName { get { return m_myClassName; } }
        #endregion Properties


        public List<ReceivedPacket> GetLastPacketRcvd(USBProgrammer Programmer)
        {
            List<ReceivedPacket> Results;
            StarcomCommandResponseInfo Response;

            Logger.Instance.Log(ClassName, "GetLastPacketRcvd", "ENTER");

            Response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetLastPacketRcvd_CommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetLastPacketRcvd", "Performed a get last packet received command");

            Results = ProcessResponse(Response);

            Logger.Instance.Log(ClassName, "GetLastPacketRcvd", "EXIT");

            return Results;
        }

        /// <summary>
        /// A null payload gives an empty list; an empty non-null payload also gives an empty list
        /// because the parse loop never runs.
        /// </summary>
        private List<ReceivedPacket> ProcessResponse(StarcomCommandResponseInfo response)
        {
            List<ReceivedPacket> Results = null;
            //The payload data is an array. Each entry consists of the following data:
            //
            //1) The sequence number received in the performer that maps to the original OTA packet (32bit)
            //2) the RSSI at which the packet was received (8bit)
            //3) The length of the packet data (16bit)
            //4) the packet data (received payload of N-length)
            if (response.Payload != null)
            {
               Results = ParseReceivedPacketData(response.Payload);
            }
            else
            {
                Results = new List<ReceivedPacket>();
            }
            return Results;
        }

        /// <summary>
        /// Parses the packet data array in the response payload given a packet data array.
        /// </summary>
        /// <param name="inputData"></param>
        /// <returns></returns>
        private List<ReceivedPacket> ParseReceivedPacketData(byte[] inputData)
        {
            int DataStarting = 0;
            List<ReceivedPacket> Results = new List<ReceivedPacket>();

            Logger.Instance.Log(ClassName, "ParseReceivedPacketData", "ENTER");
            Logger.Instance.Log(ClassName, "ParseReceivedPacketData", "Input data length -> " + inputData.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));

            //Parse each entry
            while (DataStarting < inputData.Length)
            {
                UInt32 SequenceNum = 0;
                byte RSSI = 0;
                ushort packetLength = 0;
                byte[] packetData = null;

                //
                //1) The sequence number received in the performer that maps to the original OTA packet (32bit)
                //2) the RSSI at which the packet was received (8bit)
                //3) The length of the packet data (16bit)
                //4) the packet data (received payload of N-length)

                SequenceNum = HelperMethods.GetUInt32FromByteBuffer(inputData, DataStarting + (int)Constants.SeqNumber_Index);
                // The index is advanced after each field, so the later reads use DataStarting
                // directly rather than the offset constants.
                DataStarting += 4; //Move data index for next call.
                Logger.Instance.Log(ClassName, "ParseReceivedPacketData", "Sequence Number -> " + SequenceNum.ToString(System.Globalization.CultureInfo.InvariantCulture));

                RSSI = inputData[DataStarting];
                DataStarting += 1; //Move data index for next call.
                Logger.Instance.Log(ClassName, "ParseReceivedPacketData", "Received RSSI -> " + RSSI.ToString(System.Globalization.CultureInfo.InvariantCulture));

                packetLength = HelperMethods.GetUInt16FromByteBuffer(inputData, DataStarting);
                packetData = new byte[packetLength];
                DataStarting += 2; //Move data index for next call.
                Logger.Instance.Log(ClassName, "ParseReceivedPacketData", "Packet length -> " + packetLength.ToString(System.Globalization.CultureInfo.InvariantCulture));

                //Copy the packet data
                Array.Copy(inputData, DataStarting, packetData, 0, packetLength);
                Logger.Instance.LogArray(ClassName, "ParseReceivedPacketData", packetData.Length, packetData);

                //Create the Received Packet
                ReceivedPacket Packet = new ReceivedPacket(SequenceNum, RSSI, packetData);

                Results.Add(Packet);
                DataStarting += packetLength;
            }

            Logger.Instance.Log(ClassName, "ParseReceivedPacketData", "EXIT");

            return Results;
        }

    }
}
