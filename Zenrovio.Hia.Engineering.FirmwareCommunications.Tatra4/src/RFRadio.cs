/*
 * Defines byte sub-command codes for RF commands and a flags set of device RF capability bits. It
 * holds only enum declarations with no behaviour.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
    /// <summary>
    /// Defines sub-command flags for RF commands
    /// </summary>
    public enum RFSubCommands : byte
    {
        // ReSharper disable InconsistentNaming
        SSI_RFSub_TrimAndTune = 0,
        SSI_RFSub_AdvBERTransmit = 1,
        /// <summary>
        /// This shares value 1 with SSI_RFSub_AdvBERTransmit, so a received byte of 1 matches both
        /// names and the two members compare equal.
        /// </summary>
        SSI_RF_RSSI_Test_Command = 1, 
        SSI_RFSub_AdvBERReceive = 2,
        SSI_RFSub_AdvBEREcho = 3,
        SSI_RFSub_AdvBERStop = 4,
        SSI_RFSub_ContWaveTimed = 5,
        SSI_RFSub_ContWaveStop = 6,
        SSI_RFSub_GetCapabilities = 7,
        SSI_RFSub_EnableWireless = 8,
        // ReSharper restore InconsistentNaming
    }

    /// <summary>
    /// Defines device capability flags
    /// </summary>
    [Flags]
    public enum RFCapabilities : int
    {
        /// <summary>
        /// Bits 3, 4, 6 and 9 have no member. For example, a word of 37 (1 + 4 + 32) decodes to
        /// ReadRegisters, TrimAndTune and EnableWireless.
        /// </summary>
        ReadRegisters = 1 << 0,
        WriteRegisters = 1 << 1,
        TrimAndTune = 1 << 2,
        EnableWireless = 1 << 5,
        StartContinuousWave = 1 << 7,
        StopContinuousWave = 1 << 8,
        ManufacturingTests = 1 << 10
    }
}
