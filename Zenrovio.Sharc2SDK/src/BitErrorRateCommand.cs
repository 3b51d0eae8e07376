/*
 * Drives the programmer's bit error rate test: starting a transmit, receive or echo test, stopping
 * it, reading its counters and asking whether a test is running. Every call sends a command ID
 * through StarcomCommandRequestInfo.PerformCommand together with the handle from
 * Programmer.GetLoginHandle. The two start commands pack their arguments into fixed-size payloads,
 * with offsets derived in the Constants enum. The two get commands pass the response through a
 * payload-size check and throw InvalidDataException when the size does not match. The class keeps
 * no state between calls.
 */
using Zenrovio.Sharc2SDK.Interop;
using System.Globalization;
using Zenrovio.Sharc2SDK.Logging;
namespace Zenrovio.Sharc2SDK
{
    internal class BitErrorRateCommand
    {
        #region Constants
        /// <summary>
        /// Offsets are built by summing field sizes. The transmit request is 2+2+2+1 = 7 bytes,
        /// with Period at 2, PacketSize at 4 and FEC at 6. The receive request has no period, so it
        /// is 2+2+1 = 5 bytes, with PacketSize at 2 and FEC at 4. Changing any size moves every
        /// later index.
        /// </summary>
        private enum Constants
        {
            Start_BER_Transmit_CommandID = 0x2400,
            Start_BER_Receive_CommandID = 0x2401,
            Stop_BER_CommandID = 0x2402,
            Get_BER_Statisitcs_CommandID = 0x2403,
            Start_BER_EchoMode_CommandID = 0x2406,
            Get_BER_TestStatus_CommandID = 0x2407,

            PacketCount_StartIndex = 0,
            PacketCount_Size = 2,

            Period_Size = 2,

            Packet_Size = 2,

            FEC_Size = 1,

            Transmit_InputRequest_PayloadSize = PacketCount_Size + Period_Size + Packet_Size + FEC_Size,
            Transmit_Period_Index = PacketCount_Size,
            Transmit_Packet_Size_Index = PacketCount_Size + Period_Size,
            Transmit_FEC_Index = PacketCount_Size + Period_Size + Packet_Size,

            Receive_InputRequest_PayloadSize = PacketCount_Size + Packet_Size + FEC_Size,
            Receive_Packet_Size_Index = PacketCount_Size,
            Receive_FEC_Index = PacketCount_Size + Packet_Size,

            /// <summary>
            /// The statistics reply is four 32-bit counters back to back, starting at 0, 4, 8 and
            /// 12, for a 16-byte payload.
            /// </summary>
            TotalPackets_StartIndex = 0,
            TotalPackets_Size = 4,
            TotalBitErrors_StartIndex = 4,
            TotalBitErrors_Size = 4,
            TotalPacketErrors_StartIndex = 8,
            TotalPacketErrors_Size = 4,
            TotalPacketsLost_StartIndex = 12,
            TotalPacketsLost_Size = 4,

            OutputResponse_PayloadSize = TotalPackets_Size + TotalBitErrors_Size + TotalPacketErrors_Size + TotalPacketsLost_Size,

            /// <summary>
            /// The status reply is one byte. Only BER_Test_Active is compared; BER_NO_Test_Active
            /// is never tested.
            /// </summary>
            GetStatusResponse_PayloadSize = 1,

            BER_Test_Active = 1,
            BER_NO_Test_Active = 0
        }
        #endregion

        #region Class Name
        private const string m_myClassName = "BitErrorRateCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #endregion

        #region Constructors
        public BitErrorRateCommand() { }
        #endregion

        /// <summary>
        /// Builds the 7-byte payload: PacketCount at 0, Period at 2, PacketSize at 4 and FECControl
        /// as a raw byte at 6. The response returned by PerformCommand is discarded, so the
        /// device's reply content is never checked.
        /// </summary>
        public void StartTransmitBERTest(USBProgrammer Programmer, ushort PacketCount, ushort Period, ushort PacketSize, byte FECControl)
        {
            byte[] inputPayload = new byte[(int)Constants.Transmit_InputRequest_PayloadSize];
            Logger.Instance.Log(ClassName, "StartTransmitBERTest", "ENTER");
            //Copying host data into 'Request Frame' buffer.
            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.PacketCount_StartIndex, PacketCount);

            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.Transmit_Period_Index, Period);

            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.Transmit_Packet_Size_Index, PacketSize);

            inputPayload[(int)Constants.Transmit_FEC_Index] = FECControl;
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Start_BER_Transmit_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);
            Logger.Instance.Log(ClassName, "StartTransmitBERTest", "Performed a start BER transmit test command");
            Logger.Instance.Log(ClassName, "StartTransmitBERTest", "EXIT");
        }

        /// <summary>
        /// Uses the transmit layout minus the Period field, so PacketSize moves to index 2 and FEC
        /// to index 4 in a 5-byte payload.
        /// </summary>
        public void StartReceiveBERTest(USBProgrammer Programmer, ushort PacketCount, ushort PacketSize, byte FECControl)
        {
            byte[] inputPayload = new byte[(int)Constants.Receive_InputRequest_PayloadSize];
            Logger.Instance.Log(ClassName, "StartReceiveBERTest", "ENTER");
            //Copying host data into 'Request Frame' buffer.
            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.PacketCount_StartIndex, PacketCount);

            HelperMethods.CopyUInt16ToByteBuffer(inputPayload, (int)Constants.Receive_Packet_Size_Index, PacketSize);

            inputPayload[(int)Constants.Receive_FEC_Index] = FECControl;
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Start_BER_Receive_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);
            Logger.Instance.Log(ClassName, "StartReceiveBERTest", "Performed a start BER receive test command");
            Logger.Instance.Log(ClassName, "StartReceiveBERTest", "EXIT");
        }

        /// <summary>
        /// Sends no payload, only the command ID and the login handle, and ignores the reply.
        /// </summary>
        public void StopBERTest(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "StopBERTest", "ENTER");
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Stop_BER_CommandID, Programmer.GetLoginHandle());
            Logger.Instance.Log(ClassName, "StopBERTest", "Performed a stop BER test command");
            Logger.Instance.Log(ClassName, "StopBERTest", "EXIT");
        }

        /// <summary>
        /// Returns a BERStats built from the four counters. A reply that is not exactly 16 bytes
        /// throws before any counter is read.
        /// </summary>
        public BERStats GetBERStatistics(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetBERStatistics", "ENTER");
            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Get_BER_Statisitcs_CommandID, Programmer.GetLoginHandle());
            Logger.Instance.Log(ClassName, "GetBERStatistics", "Performed a get BER statistics command");
            BERStats ReturnValue = ProcessGetResponse(response);
            Logger.Instance.Log(ClassName, "GetBERStatistics", "EXIT");
            return ReturnValue;
        }

        /// <summary>
        /// Like the stop command, this sends no payload and discards the response.
        /// </summary>
        public void StartBEREchoModeTest(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "StartBEREchoModeTest", "ENTER");
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Start_BER_EchoMode_CommandID, Programmer.GetLoginHandle());
            Logger.Instance.Log(ClassName, "StartBEREchoModeTest", "Performed a start BER echo mode test command");
            Logger.Instance.Log(ClassName, "StartBEREchoModeTest", "EXIT");
        }

        /// <summary>
        /// Returns true only when the device reports the active value. The size rule is enforced in
        /// ProcessBERTestStatusResponse.
        /// </summary>
        public bool BERTestStatusEnabled(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "BERTestStatusEnabled", "ENTER");
            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Get_BER_TestStatus_CommandID, Programmer.GetLoginHandle());
            Logger.Instance.Log(ClassName, "BERTestStatusEnabled", "Performed a get BER test status command");
            bool ReturnValue = ProcessBERTestStatusResponse(response);
            Logger.Instance.Log(ClassName, "BERTestStatusEnabled", "EXIT");
            return ReturnValue;
        }

        private BERStats ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            BERStats ReturnBERStats;
            // This size check is what protects ParseBERStatsData, which indexes up to byte 15
            // without checking the length itself.
            if (response.PayloadSize == (byte)Constants.OutputResponse_PayloadSize)
            {
                ReturnBERStats = ParseBERStatsData(response.Payload);
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return ReturnBERStats;
        }

        /// <summary>
        /// Reads each counter with HelperMethods.GetUInt32FromByteBuffer at its start index and
        /// logs it. The counters are passed to BERStats in the order packets, bit errors, packet
        /// errors, packets lost.
        /// </summary>
        private BERStats ParseBERStatsData(byte[] Payload)
        {
            Logger.Instance.Log(ClassName, "ParseBERStatsData", "ENTER");
            uint PacketCountParam = HelperMethods.GetUInt32FromByteBuffer(Payload, (int)Constants.TotalPackets_StartIndex);
            Logger.Instance.Log(ClassName, "ParseBERStatsData", "TotalPackets counter value -> " + PacketCountParam.ToString(CultureInfo.InvariantCulture));

            uint BitErrorCountParam = HelperMethods.GetUInt32FromByteBuffer(Payload, (int)Constants.TotalBitErrors_StartIndex);
            Logger.Instance.Log(ClassName, "ParseBERStatsData", "Total Bit Errors counter value -> " + BitErrorCountParam.ToString(CultureInfo.InvariantCulture));

            uint PacketErrorCountParam = HelperMethods.GetUInt32FromByteBuffer(Payload, (int)Constants.TotalPacketErrors_StartIndex);
            Logger.Instance.Log(ClassName, "ParseBERStatsData", "Total packet errors counter value -> " + PacketErrorCountParam.ToString(CultureInfo.InvariantCulture));

            uint PacketsLostCountParam = HelperMethods.GetUInt32FromByteBuffer(Payload, (int)Constants.TotalPacketsLost_StartIndex);
            Logger.Instance.Log(ClassName, "ParseBERStatsData", "Total packets lost counter value -> " + PacketsLostCountParam.ToString(CultureInfo.InvariantCulture));

            BERStats ResponseBER = new BERStats(PacketCountParam, BitErrorCountParam, PacketErrorCountParam, PacketsLostCountParam);
            Logger.Instance.Log(ClassName, "ParseBERStatsData", "EXIT");
            return ResponseBER;
        }

        private bool ProcessBERTestStatusResponse(StarcomCommandResponseInfo response)
        {
            bool IsBERActive = false;
            // Requires exactly one byte. Any byte value other than 1, not only 0, gives false
            // without an exception, which is looser than the result check in AnyLoggedInCommand.
            if (response.PayloadSize == (byte)Constants.GetStatusResponse_PayloadSize)
            {
                if (response.Payload[0] == (int)Constants.BER_Test_Active)
                {
                    IsBERActive = true;
                }
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return IsBERActive;
        }
    }
}
