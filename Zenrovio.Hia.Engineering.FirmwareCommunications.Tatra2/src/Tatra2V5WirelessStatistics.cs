/*
 * Reads the version-2 layout of the device's wireless statistics counters, where the two total
 * packet counts come first as two-byte values and every later counter is a single byte. It reuses
 * the base class's counter count, conversion helper and counter storage, and overrides only what
 * differs: the index-to-name table, the getters for counters 0 to 18, and the decoding in Refresh.
 * Getters for counters 19 to 35 are inherited unchanged because both layouts place those counters
 * at the same indices. Callers call Refresh first; each getter then reads back the value stored at
 * its index.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.Runtime;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.FirmwareProtocols;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    //Tatra2V5WirelessStatistics (0 thru 35)
    //0     Packets_Received
    //1     Packets_Transmitted
    //2     Broadcast_Packets_Received
    //3     Unicast_Packets_Received
    //4     Packets_Received_With_Uncorrectable_Payload
    //5     WIM_Receive_Errors
    //6	    Duplicate_Packets_Received
    //7	    Unique_Packets_Received
    //8	    Out_Of_Sequence_Packets_Received
    //9	    Messages_Received
    //10	Echo_Messages_Processed
    //11	Read_Setup_Messages_Processed
    //12	Read_Messages_Processed
    //13	Unknown_HAC_Messages_Processed
    //14	Univeral_IMM_SSI_HAC_Messages_Processed
    //15	MMP_Discovery_Messages_Processed
    //16	MMP_Channel_Change_Messages_Processed
    //17	MMP_Link_Resync_Messages_Processed
    //18	Unknown_MMP_Messages_Processed
    //19	CSMA_Timeout
    //20	Messages_Transmitted
    //21	ACK_Timeouts
    //22	Write_With_Setup_Messages_Procsssed
    //23	Write_With_Resp_Messages_Procsssed
    //24	Write_With_Status_Messages_Procsssed
    //25	Wireless_Send_Status_Messages_Procsssed
    //26	Tdwell_Timeout_On_Active_Channel
    //27	Tdwell_Timeout_On_First_Alternate_Channel
    //28	Tdwell_Timeout_On_Second_Alternate_Channel
    //29	Tawait_Timeout_Channel_Changes
    //30	Sleep_Metric
    //31	MMP_Connection_Maintenance_Messages_Processed
    //32	HAC_Packets_Ignored
    //33	Unexpected_Extended_Messages
    //34	Transaction_Restarts
    //35	Unexpected_ACK

    public class Tatra2V5WirelessStatistics : Tatra2WirelessStatistics
    {
        /// <summary>
        /// Name table for this layout, keyed by the index the getters use. It is separate from the
        /// base class's private table, which orders the first 19 counters differently: there, index
        /// 0 is broadcast packets, not total packets received. Entries 19 to 35 are the same in
        /// both tables.
        /// </summary>
        private Dictionary<int, string> m_wirelessStatisticsName = new Dictionary<int, string> { 
                                {0, "PACKETS_RECEIVED"}, 
                                {1, "PACKETS_TRANSMITTED"},
                                {2, "BROADCAST_PACKETS_RECEIVED"},
                                {3, "UNICAST_PACEKTS_RECEIVED"}, 
                                {4, "PACKETS_RECEIVED_WITH_UNCORRECTABLE_PAYLOAD"}, 
                                {5, "WIM_RECEIVE_ERRORS"}, 
                                {6, "DUPLICATE_PACKETS_RECEIVED"}, 
                                {7, "UNIQUE_PACKETS_RECEIVED"}, 
                                {8, "OUT_OF_SEQ_PACKETS_RECEIVED"}, 
                                {9, "MESSAGES_RECEIVED"}, 
                                {10, "ECHO_MESSAGES_PROCESSED"}, 
                                {11, "READ_SETUP_MESSAGES_PROCESSED"}, 
                                {12, "READ_MESSAGES_PROCESSED"}, 
                                {13, "UNKNOWN_HAC_MESSAGES_PROCESSED"}, 
                                {14, "UNIVERSAL_IMM_SSI_HAC_MESSAGES_PROCESSED"}, 
                                {15, "MMP_DISCOVERY_MESSAGES_PROCESSED"}, 
                                {16, "MMP_CHANNEL_CHANGE_MESSAGES_PROCESSED"}, 
                                {17, "MMP_LINK_RESYNC_MESSAGE_PROCESSED"}, 
                                {18, "UNKNOWN_MMP_MESSAGES_PROCESSED"}, 
                                {19, "CSMA_TIMEOUTS"}, 
                                {20, "MESSAGES_TRANSMITTED"}, 
                                {21, "ACK_TIMEOUTS"}, 
                                {22, "WRITE_WITH_SETUP_MESSAGES_PROCESSED"}, 
                                {23, "WRITE_WITH_RESP_MESSAGES_PROCESSED"}, 
                                {24, "WRITE_WITH_STATUS_MESSAGES_PROCESSED"}, 
                                {25, "WIRELESS_SEND_STATUS_MESSAGES_PROCESSED"}, 
                                {26, "TDWELL_TIMEOUT_ON_ACTIVE_CHNL"}, 
                                {27, "TDWELL_TIMEOUT_ON_FIRST_ALT_CHNL"}, 
                                {28, "TDWELL_TIMEOUT_ON_SECOND_ALT_CHNL"}, 
                                {29, "TAWAIT_TIMEOUT_CHNL_CHANGES"}, 
                                {30, "SLEEP_METRIC"}, 
                                {31, "MMP_CONNECTION_MAINT_MESSAGES_PROCESSED"}, 
                                {32, "HAC_PACKETS_IGNORED"}, 
                                {33, "UNEXPECTED_EXTENDED_MESSAGES"}, 
                                {34, "TRANSACTION_RESTARTS"}, 
                                {35, "UNEXPECTED_ACK"}
                                };
        /// <summary>
        /// Passes layout version 2 to the base constructor, which also stores numStatsCounter as
        /// the number of counters Refresh decodes.
        /// </summary>
        public Tatra2V5WirelessStatistics(IFirmwareProtocol firmwareProtocol, int numStatsCounter)
            : base(firmwareProtocol, 2, numStatsCounter)
        {

        }

        /// <summary>
        /// Getters 0 to 18 are overridden to follow this layout's order, where total received and
        /// transmitted packets come first. For example, Packets_Transmitted reads index 1 here but
        /// index 18 in the base layout.
        /// </summary>
        public override double Packets_Received { get { return GetData(0); } }
        public override double Packets_Transmitted { get { return GetData(1); } }
        public override double Broadcast_Packets_Received { get { return GetData(2); } }
        public override double Unicast_Packets_Received { get { return GetData(3); } }
        public override double Packets_Received_With_Uncorrectable_Payload { get { return GetData(4); } }
        public override double WIM_Receive_Errors { get { return GetData(5); } }
        public override double Duplicate_Packets_Received { get { return GetData(6); } }
        public override double Unique_Packets_Received { get { return GetData(7); } }
        public override double Out_Of_Sequence_Packets_Received { get { return GetData(8); } }
        public override double Messages_Received { get { return GetData(9); } }
        public override double Echo_Messages_Processed { get { return GetData(10); } }
        public override double Read_Setup_Messages_Processed { get { return GetData(11); } }
        public override double Read_Messages_Processed { get { return GetData(12); } }
        public override double Unknown_HAC_Messages_Processed { get { return GetData(13); } }
        public override double Univeral_IMM_SSI_HAC_Messages_Processed { get { return GetData(14); } }
        public override double MMP_Discovery_Messages_Processed { get { return GetData(15); } }
        public override double MMP_Channel_Change_Messages_Processed { get { return GetData(16); } }
        public override double MMP_Link_Resync_Messages_Processed { get { return GetData(17); } }
        public override double Unknown_MMP_Messages_Processed { get { return GetData(18); } }
        /// <summary>
        /// Looks the key up in this class's own table, so version-2 indices map to version-2 names.
        /// A key not in the table, such as a negative value or 36 and above, yields an empty string
        /// rather than an exception.
        /// </summary>
        public override string GetWirelessCounterName(int key)
        {
            string counterName = "";
            if (m_wirelessStatisticsName.ContainsKey(key))
            {
                counterName = m_wirelessStatisticsName[key];
            }
            return counterName;
        }

        public override void Refresh()
        {
            // ReadWirelessStatistics
            // updates the object with information from the device
            byte[] status = new byte[m_numStatsCounter + 2];
            // SendCommand supplies the raw response bytes through its out parameter, and the loop
            // below decodes them.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetWirelessStatistics, out status);

            // Only decoding is wrapped here, so an exception from SendCommand above reaches the
            // caller as is. A response too short for the counter count causes an index error in
            // the loop, which is rethrown as DataCalculationException.
            try
            {
                for (int i = 0; i < m_numStatsCounter; i++)
                {
                    // Counters 0 and 1 take two bytes each, low byte first, at offsets 0 and 2.
                    // For example, bytes 0x10 and 0x02 at offset 0 give 2 * 256 + 16 = 528 packets
                    // received.
                    if (i == 0 || i == 1)
                    {
                        SetData(i, ConvertTwoBytesToInt(status, i * 2));
                    }
                    else
                    {
                        // Each later counter is a single byte, so it tops out at 255. The +2 skips
                        // the extra byte each of the first two counters uses, so counter 2 reads
                        // byte 4 and counter 35 reads byte 37. The response therefore needs at
                        // least m_numStatsCounter + 2 bytes.
                        SetData(i, (double)status[i + 2]);
                    }
                    
                }
            }
            catch (Exception e)
            {
                // The caught exception is kept as the inner exception, so the underlying index or
                // conversion error stays visible to callers.
                throw new DataCalculationException("Tatra2WirelessStatistics::Refresh - Error when processing the data", e);
            }
        }
    }
}
