using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.IO;
using log4net;
using Zenrovio.Hia.Engineering.Firmware.Specification;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra
{
    #region }=============--(  Enums  )--==============={

    /// <summary>
    /// Positions in the slave command buffer. Multi-byte fields are stored high byte first, and
    /// offset 9 has no field.
    /// </summary>
    public enum SSIOffset
    {
        StatusWordHigh = 0,
        StatusWordLow = 1,

        SlaveCommand = 2,

        TargetMemorySpec = 3,
        TransferLengthHigh = 4,
        TransferLengthLow = 5,
        TargetAddressHigh = 6,
        TargetAddressMid = 7,
        TargetAddressLow = 8,

        SSIBufferAddressHigh = 10,
        SSIBufferAddressLow = 11,

        /// <summary>
        /// The general-purpose buffer starts right after the 12 control bytes, so 12 + 510 = 522 is
        /// SSIMemoryLength.
        /// </summary>
        SSIGeneralPurposeBuffer = 12,

        SSIRealTimeDataBuffer = 396,
      SSIRealTimeDataBufferLength = 60, //  Length of the above buffers in 32-bit words.

        /// <summary>
        /// This shares the value 10 with SSIBufferAddressHigh, so converting 10 back to a name can
        /// give either member.
        /// </summary>
        SSIControlLength = 10,

        /// <summary>
        /// 170 words fill 510 bytes, which means 3 bytes per word.
        /// </summary>
        MaxBufferLengthinWords = 170,
        MaxBufferLengthinBytes = 510,
        SSIMemoryLength = 522//  with out checksum
    }

#if SSIPIPE_SLAVECOMMANDS // repeats the SlaveCommands of TatraConstants.cs, which is the one built
    public enum SlaveCommands
    {
        SSI_ExecNoOperation = 0x00,
        SSI_ExecReadTargetToBuffer = 0x01,
        SSI_ExecWriteBufferToTarget = 0x02,
        SSI_ExecReset = 0x03,
        SSI_ExecBlockChecksum = 0x04,
        SSI_ExecGetCapabilites = 0x05,
        SSI_ExecDSPEnable = 0X06,
        SSI_ExecCallSubProgram = 0x07,
        SSI_ExecEnableOutput = 0x08,
        SSI_ExecEnableFittingSession = 0x09,
        SSI_ExecRefreshMemory = 0x0a,
        SSI_ExecToggleSineGenerator = 0x0b,
        SSI_ExecPlayIndicator = 0x0c,
        SSI_ExecMemoryCopyBlock = 0x0d,
        SSI_ExecReadWriteEEPROMBlock = 0x0e,
        SSI_ExecBeginRealTimeStreaming = 0x0f,
        SSI_ExecEndRealTimeStreaming = 0x10,
        SSI_ExecSetParameters = 0x11,
        /// <summary>
        /// 0x12, 0x13 and 0x14 each carry two commands. Mapping the byte back to a name cannot tell
        /// which one was meant.
        /// </summary>
        SSI_ExecDataLogEnable = 0x12,
        SSI_ExecGetResistiveID = 0x12,
        SSI_ExecStartResistiveID = 0x13,
        SSI_ExecDataLogReset = 0x13,
        SSI_ExecSelfDiagnosticsInit = 0x14, //  Initialize Diagnostic Mode
        SSI_ExecPowerOff = 0x14,            //  Shutdown the device
        SSI_ExecSelfDiagnosticsTest = 0x15, //  Execute the defined Test.
        SSI_StartCustomToneSequence = 0x16, //  CmdId - 22
        SSI_ExecClearFeedbackCancellerFilters = 0x17,
        SSI_ExecInitializeFeedbackCanceller = 0x18,
        //  Radio Commands
        SSI_ExecRadioCommand = 0x19,
        //  Wireless Queries
        SSI_ExecGetWirelessStats = 0x1A,

        SSI_ExecRFEnable = 0x1c,

        SSI_ExecWirelessRefresh = 0x1d,

        SSI_ExecSparseWrite = 0x1f, // Instructs device to prepare a chunk of data for writing to memory when a future write command is issued.

        //Stops audio processing during a bluetooth transfer
        //Starts processing once done
        SSI_ExecBLEWirelessLinkSpeed = 0x20,

        SSI_ExecReinitialize = 0x22
    }
#endif
     

    [Flags]
    public enum StatusFlags
    {
        DSPRunning = 0x0001,
        SSI_Busy = 0x0002,
        SSI_AutoExecute = 0x0004,
        OutputMuted = 0x0008,
        UI_Enabled = 0x0010,
        SineGeneratorActive = 0x0020,
        /// <summary>
        /// TestModeActive and ResistiveIDResultsReady share bit 0x0080. A set bit satisfies HasFlag
        /// for both, so the command that was issued decides its meaning.
        /// </summary>
        TestModeActive = 0x0080,
        ResistiveIDResultsReady = 0x0080,
        RealTimeStreamActive = 0x0100,
        BLEWirelessLinkSpeed = 0x0200,
        RF_Enabled = 0x0800,

        EEPROM_WriteError = 0x4000,		// Used to indicate the last EEPROM write wasn't completed.
        EEPROM_Valid = 0x8000
    }

    /// <summary>
    /// Codes fall into three ranges: alert tones from 0, event sounds from 64 and voice indicators
    /// from 128.
    /// </summary>
    public enum ToneSequenceCodes
    {
        // Alert Tones
        Slow = 0,
        Normal = 1,
        Fast = 2,
        Quick = 3,
        LowBattWarning = 4,
        Telecoil = 5,
        LowBattShutDown = 6,
        Standby = 7,
        DiagPassedTone = 8,
        DiagFailedTone = 9,
        FollowUpReminderTone = 10,
        CueTone = 11,
        VCBeepTone = 12,

        // Event Sounds
        Memory1Event = 64,
        Memory2Event = 65,
        Memory3Event = 66,
        Memory4Event = 67,
        LowBatteryWarningEvent = 68,
        TelecoilEvent = 69,
        LowBatteryShutdownEvent = 70,
        StandbyEvent = 71,
        SelfDiagPassedEvent = 72,
        SelfDiagFailedEvent = 73,
        FollowUpReminderEvent = 74,
        CueEvent = 75,
        VCUseGainEvent = 76,

        // Voice Indicators
        Memory1VoiceIndicator = 128,
        Memory2VoiceIndicator = 129,
        Memory3VoiceIndicator = 130,
        Memory4VoiceIndicator = 131,
        LowBatteryWarningVoiceIndicator = 132,
        TelecoilVoiceIndicator = 133,
        LowBatteryShutdownVoiceIndicator = 134,
        StandbyVoiceIndicator = 135,
        SelfDiagPassedVoiceIndicator = 136,
        SelfDiagFailedVoiceIndicator = 137,
        FollowUpReminderVoiceIndicator = 138,
        CueVoiceIndicator = 139,
        VCUseGainVoiceIndicator = 140,
    }
#endregion }
    /// <summary>
    /// Byte positions within the version block. VersionLength equals the count of the four fields
    /// before it.
    /// </summary>
    public enum VersionOffset
    {
        PlatformID = 0,
        PlatformVersionFirmwareID = 1,
        FirmwareBreakingVersion = 2,
        FirmwareCompatibleVersion = 3,
        VersionLength = 4,
        CapabilitiesLength = 5
   }

    /// <summary>
    /// Only these values are named. A code outside this set has no member, and ToString returns the
    /// number.
    /// </summary>
    public enum VMResultCodes
    {
        VMRC_OK = 0,
        VMRC_BootloaderChecksumInvalid = 1,
        VMRC_SDAChecksumInvalid = 3,
        VMRC_FATChecksumInvalid = 4,
        VMRC_FirmwareChecksumInvalid = 9,
        VMRC_EndOfAppMarkerMissing = 13

   }
}
