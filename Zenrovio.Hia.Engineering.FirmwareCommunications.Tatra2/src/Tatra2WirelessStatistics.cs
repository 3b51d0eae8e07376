/*
 * Decodes the version-1 layout of the device's wireless statistics counters, in which every
 * counter is a two-byte little-endian value, and exposes each counter through a named getter. The
 * constructors pass the layout version to the base class and keep the counter count in
 * m_numStatsCounter. Refresh sends the GetWirelessStatistics command, converts each byte pair with
 * ConvertTwoBytesToInt and stores the result by index, and the getters read those indices back.
 * Refresh, the getters and GetWirelessCounterName are virtual, so a subclass for another layout
 * can remap indices and decoding while reusing the count and the conversion helper.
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
	// Summary description for Tatra2WirelessStatistics.
	public class Tatra2WirelessStatistics : WirelessStatistics
	{
		/// <summary>
		/// Number of counters Refresh decodes, set by both constructors. It is protected so a
		/// derived layout can size its own decoding loop from it.
		/// </summary>
		protected int m_numStatsCounter = 0;
        //mapping converts in the dictionary to index based
        private Dictionary<int, string> m_wirelessStatisticsName = new Dictionary<int, string> { 
                                {0, "BROADCAST_PACKETS_RECEIVED"}, 
                                {1, "UNICAST_PACEKTS_RECEIVED"},
                                {2, "PACKETS_RECEIVED"},
                                {3, "PACKETS_RECEIVED_WITH_UNCORRECTABLE_PAYLOAD"}, 
                                {4, "WIM_RECEIVE_ERRORS"}, 
                                {5, "DUPLICATE_PACKETS_RECEIVED"}, 
                                {6, "UNIQUE_PACKETS_RECEIVED"}, 
                                {7, "OUT_OF_SEQ_PACKETS_RECEIVED"}, 
                                {8, "MESSAGES_RECEIVED"}, 
                                {9, "ECHO_MESSAGES_PROCESSED"}, 
                                {10, "READ_SETUP_MESSAGES_PROCESSED"}, 
                                {11, "READ_MESSAGES_PROCESSED"}, 
                                {12, "UNKNOWN_HAC_MESSAGES_PROCESSED"}, 
                                {13, "UNIVERSAL_IMM_SSI_HAC_MESSAGES_PROCESSED"}, 
                                {14, "MMP_DISCOVERY_MESSAGES_PROCESSED"}, 
                                {15, "MMP_CHANNEL_CHANGE_MESSAGES_PROCESSED"}, 
                                {16, "MMP_LINK_RESYNC_MESSAGE_PROCESSED"}, 
                                {17, "UNKNOWN_MMP_MESSAGES_PROCESSED"}, 
                                {18, "PACKETS_TRANSMITTED"}, 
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
		/// Uses layout version 1 when the caller gives no version.
		/// </summary>
		public Tatra2WirelessStatistics(IFirmwareProtocol firmwareProtocol, int numStatsCounter)
			: base(firmwareProtocol, 1, numStatsCounter)
		{
			m_numStatsCounter = numStatsCounter;
		}
        /// <summary>
        /// Lets a derived class pass its own layout version while still storing the counter count
        /// here; the version-2 class passes 2.
        /// </summary>
        public Tatra2WirelessStatistics(IFirmwareProtocol firmwareProtocol,int Version, int numStatsCounter)
            : base(firmwareProtocol, Version,numStatsCounter)
        {
            m_numStatsCounter = numStatsCounter;
        }

		public override void Refresh()
		{
			// ReadWirelessStatistics
			// updates the object with information from the device
			byte[] status = new byte[m_numStatsCounter * 2];
			// SendCommand supplies the response bytes through its out parameter. The loop below
			// needs at least 2 * m_numStatsCounter of them.
			m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetWirelessStatistics, out status);

			// Only decoding is inside the try, so failures in SendCommand reach the caller
			// unwrapped. A response too short for the counter count raises an index error here,
			// which is rethrown as DataCalculationException with the cause kept as the inner
			// exception.
			try
			{
				for (int i = 0; i < m_numStatsCounter; i++)
				{
					// Counter i occupies bytes 2i and 2i+1, so with 36 counters the last one reads
					// bytes 70 and 71.
					SetData(i, ConvertTwoBytesToInt(status, i * 2));
				}

			}
			catch (Exception e)
			{
                throw new DataCalculationException("Tatra2WirelessStatistics::Refresh - Error when processing the data", e);
			}
		}

        /// <summary>
        /// Each getter reads back the index Refresh stores with SetData, in version-1 order:
        /// broadcast packets at 0 and total packets received at 2. They are virtual so the
        /// version-2 class can remap indices 0 to 18 and inherit the rest.
        /// </summary>
        public virtual double Broadcast_Packets_Received { get { return GetData(0); } }
        public virtual double Unicast_Packets_Received { get { return GetData(1); } }
        public virtual double Packets_Received { get { return GetData(2); } }
        public virtual double Packets_Received_With_Uncorrectable_Payload { get { return GetData(3); } }
        public virtual double WIM_Receive_Errors { get { return GetData(4); } }
        public virtual double Duplicate_Packets_Received { get { return GetData(5); } }
        public virtual double Unique_Packets_Received { get { return GetData(6); } }
        public virtual double Out_Of_Sequence_Packets_Received { get { return GetData(7); } }
        public virtual double Messages_Received { get { return GetData(8); } }
        public virtual double Echo_Messages_Processed { get { return GetData(9); } }
        public virtual double Read_Setup_Messages_Processed { get { return GetData(10); } }
        public virtual double Read_Messages_Processed { get { return GetData(11); } }
        public virtual double Unknown_HAC_Messages_Processed { get { return GetData(12); } }
        public virtual double Univeral_IMM_SSI_HAC_Messages_Processed { get { return GetData(13); } }
        public virtual double MMP_Discovery_Messages_Processed { get { return GetData(14); } }
        public virtual double MMP_Channel_Change_Messages_Processed { get { return GetData(15); } }
        public virtual double MMP_Link_Resync_Messages_Processed { get { return GetData(16); } }
        public virtual double Unknown_MMP_Messages_Processed { get { return GetData(17); } }
        /// <summary>
        /// In this layout, transmitted packets come after all the receive-side and
        /// message-processing counters. The version-2 layout moves this counter to index 1.
        /// </summary>
        public virtual double Packets_Transmitted { get { return GetData(18); } }
        public virtual double CSMA_Timeout { get { return GetData(19); } }
        public virtual double Messages_Transmitted { get { return GetData(20); } }
        public virtual double ACK_Timeouts { get { return GetData(21); } }
        public virtual double Write_With_Setup_Messages_Procsssed { get { return GetData(22); } }
        public virtual double Write_With_Resp_Messages_Procsssed { get { return GetData(23); } }
        public virtual double Write_With_Status_Messages_Procsssed { get { return GetData(24); } }
        public virtual double Wireless_Send_Status_Messages_Procsssed { get { return GetData(25); } }
        public virtual double Tdwell_Timeout_On_Active_Channel { get { return GetData(26); } }
        public virtual double Tdwell_Timeout_On_First_Alternate_Channel { get { return GetData(27); } }
        public virtual double Tdwell_Timeout_On_Second_Alternate_Channel { get { return GetData(28); } }
        public virtual double Tawait_Timeout_Channel_Changes { get { return GetData(29); } }
        public virtual double Sleep_Metric { get { return GetData(30); } }
        public virtual double MMP_Connection_Maintenance_Messages_Processed { get { return GetData(31);} }
        public virtual double HAC_Packets_Ignored { get { return GetData(32); } }
        public virtual double Unexpected_Extended_Messages { get { return GetData(33);} }
        public virtual double Transaction_Restarts { get { return GetData(34); } }
        /// <summary>
        /// Refresh only decodes indices below m_numStatsCounter, so this highest getter is filled
        /// only when the count is at least 36.
        /// </summary>
        public virtual double Unexpected_ACK { get { return GetData(35); } }
        /// <summary>
        /// Looks the key up in this class's private table, so it returns version-1 names. The
        /// version-2 class overrides this method because it cannot reach this private field. Keys
        /// missing from the table give an empty string.
        /// </summary>
        public virtual string GetWirelessCounterName(int key)
        {
            string counterName = "";
            if (m_wirelessStatisticsName.ContainsKey(key))
            {
                counterName = m_wirelessStatisticsName[key];
            }
            return counterName;
        }

		#region conversion functions
        /// <summary>
        /// Combines two bytes with the low byte at offset. For example, bytes 0x34 and 0x12 give
        /// 0x12 * 256 + 0x34 = 4660. The result is a double from 0 to 65535. If offset + 1 lies
        /// outside the array, an IndexOutOfRangeException is thrown, which Refresh wraps.
        /// </summary>
        protected double ConvertTwoBytesToInt(byte[] data, int offset)
        {
            return (data[offset + 1] * 256.0) + data[offset];
        }
        #endregion conversion functions
	}
}
