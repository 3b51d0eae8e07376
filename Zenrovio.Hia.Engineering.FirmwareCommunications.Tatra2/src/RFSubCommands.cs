/*
 * Byte-sized radio sub-command codes. ReadRFCapabilities sends 7, the GetCapabilities value, as
 * its memory specifier.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
	public enum RFSubCommands : byte
	{
		SSI_RFSub_TrimAndTune = 0,
        SSI_RFSub_AdvBERTransmit = 1,
        /// <summary>
        /// Shares the value 1 with SSI_RFSub_AdvBERTransmit, so the two names compare equal.
        /// </summary>
        SSI_RF_RSSI_Test_Command = 1,
        SSI_RFSub_AdvBERReceive = 2,
        SSI_RFSub_AdvBEREcho = 3,
        SSI_RFSub_AdvBERStop = 4,
        SSI_RFSub_ContWaveTimed = 5,
        SSI_RFSub_ContWaveStop = 6,
        SSI_RFSub_GetCapabilities = 7,
        SSI_RFSub_EnableWireless = 8,
	}
}
