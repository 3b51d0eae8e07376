/*
 * Holds the fixed protocol values for one firmware family. These are the slave command opcodes,
 * the status and capability flag words, and the receiver and NFMI subcommand and capability codes.
 * They also include offsets into real-time and version data, tone sequence codes and memory type
 * codes, along with a single reboot interface. Nothing here has logic: each member is a fixed
 * code. Many enums share names with types in the Tatra namespace but are distinct types with some
 * different values, so take each value from the namespace of the protocol in use.
 */
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday
{
    /// <summary>
    /// Opcodes are explicit hex so gaps stay visible: 0x1B, 0x1E, 0x21, 0x27 and 0x28 have no
    /// member. Where two names share a value, C# treats them as one value, so a switch cannot list
    /// both as case labels and ToString may print either name.
    /// </summary>
    public enum SlaveCommands: int
    {
        SSI_ExecNoOperation = 0x00,
        SSI_ExecReadTargetToBuffer = 0x01,
        SSI_ExecWriteBufferToTarget = 0x02,
        SSI_ExecReset = 0x03,
        SSI_ExecBlockChecksum = 0x04,
        SSI_ExecGetCapabilites = 0x05,
        SSI_ExecDSPEnable = 0x06,
        SSI_ExecCallSubProgram = 0x07,
        SSI_ExecEnableOutput = 0x08,
        SSI_ExecEnableFittingSession = 0x09,
        SSI_ExecRefreshMemory = 0x0A,
        SSI_ExecToggleSineGenerator = 0x0B,
        SSI_ExecPlayIndicator = 0x0C,
        SSI_ExecMemoryCopyBlock = 0x0D,
        SSI_ExecReadWriteEEPROMBlock = 0x0E,
        SSI_ExecBeginRealTimeStreaming = 0x0F,
        SSI_ExecEndRealTimeStreaming = 0x10,
        SSI_ExecSetParameters = 0x11,
        SSI_ExecDataLogEnable = 0x12,    //Same Opcode as SSI_ExecGetResistiveID
        SSI_ExecGetResistiveID = 0x12,   //Same Opcode as SSI_ExecDataLogEnable
        SSI_ExecStartResistiveID = 0x13, //Same Opcode as SSI_ExecDataLogReset
        SSI_ExecDataLogReset = 0x13,     //Same Opcode as SSI_ExecStartResistiveID
        SSI_ExecPowerOff = 0x14,
        SSI_ExecSelfDiagnosticsInit = 0x15,
        SSI_ExecSelfDiagnosticsTest = 0x16,
        /// <summary>
        /// Shares 0x16 with SSI_ExecSelfDiagnosticsTest above, with the same aliasing as the 0x12
        /// and 0x13 pairs.
        /// </summary>
        SSI_StartCustomToneSequence = 0x16,
        SSI_ExecClearFeedbackCancellerFilters = 0x17,
        SSI_ExecInitializeFeedbackCanceller = 0x18,
        /// <summary>
        /// Chained from the previous member, so changing 0x18 moves this member to that value plus
        /// one and SSI_ExecGetWirelessStats one further.
        /// </summary>
        SSI_ExecRadioCommand = SSI_ExecInitializeFeedbackCanceller+1, //0x19
        SSI_ExecGetWirelessStats = SSI_ExecRadioCommand+1, //0x1A
        SSI_ExecRFEnable = 0x1C,
        SSI_ExecWirelessRefresh = 0x1D,
        SSI_ExecSparseWrite = 0x1F,
        SSI_ExecBLEWirelessLinkSpeed = 0x20,
        SSI_ExecReinitialize = 0x22,
        SSI_ExecSetUserInterface = 0x23,
        SSI_ExecCompressedWrite = 0x24,
        SSI_ExecCompressedSparseWrite = 0x25, 
        SSI_ExecNFMICommand = 0x26,
        SSI_ExecBLEPairingMode = 0x29,
        SSI_ExecReceiverCommand = 0x2A,
        SSI_ExecReceiverCommand_GetReceiverType = 0x2B,
    }

    /// <summary>
    /// Implicit numbering gives 0 to 7 in declaration order, so inserting a member shifts every
    /// later code; InvalidType is -1, outside that range.
    /// </summary>
    public enum EEPROMReadWriteTypes:int
    {
        SystemPublicParameters = 0x0,
        CalibrationDataArea,
        UserCalibration6,
        DataLogHistogram,
        ManufacturerDataArea,
        FBC_Filters,
        FBC_MSG_Data,
        FBC_IFBD_MSG_Data,
        InvalidType = -1
    };

    /// <summary>
    /// Bits of a 16-bit status word, with no member at 0x0200. Several bits can be set at once, so
    /// test one with a mask or HasFlag. For example, 0x0011 is DSPRunning plus
    /// FittingSessionActive.
    /// </summary>
    [Flags]
    public enum StatusFlags: int
    {
        DSPRunning                  = 0x0001,
        SSI_Busy                    = 0x0002,
        SSI_AutoExecute             = 0x0004,
        OutputMuted                 = 0x0008,
        FittingSessionActive        = 0x0010,
        MobileSessionActive         = 0x0020,
        UI_Enabled                  = 0x0040,
        ResistiveIDResultsReady     = 0x0080,
        RealTimeStreamActive        = 0x0100,
        NFMIEnabled                 = 0x0400,
        RF_Enabled                  = 0x0800,
        HeaderCsumInvalid           = 0x1000,
        DataCsumInvalid             = 0x2000,
        EEPROM_WriteError           = 0x4000,
        EEPROM_Valid                = 0x8000,
    };

    /// <summary>
    /// Backed by Int64 because the bits run past 32: RFCommands is bit 39 and the last member is
    /// bit 41. Members are not in bit order (PowerOff 0x400000 comes before ReadWriteChecksum
    /// 0x200000). Bits 0x800000, 0x10000000 and 0x20000000 have no member, so identify a capability
    /// by its bit, not its place in the list.
    /// </summary>
    [Flags]
    public enum Capabilities : Int64
    {
        NoOperation             = 0x0000000001,
        ReadToBuffer            = 0x0000000002,
        WriteFromBuffer         = 0x0000000004,
        ResetCommand            = 0x0000000008,
        BlockChecksum           = 0x0000000010,
        DSPEnable               = 0x0000000020,
        CallSubProgram          = 0x0000000040,
        EnableOutput            = 0x0000000080,
        EnableFittingSession    = 0x0000000100,
        RefreshMemory           = 0x0000000200,
        StartTone               = 0x0000000400,
        PlayIndicator           = 0x0000000800,
        CopyMemory              = 0x0000001000,
        ReadWriteMemory         = 0x0000002000,
        RealTimeStreaming       = 0x0000004000,
        SetParameters           = 0x0000008000,
        SetUI                   = 0x0000010000,
        ResistiveID             = 0x0000020000,
        SelfDiagnostics         = 0x0000040000,
        StartResistiveID        = 0x0000080000,
        GetCm3Stats             = 0x0000100000,
        PowerOff                = 0x0000400000,
        ReadWriteChecksum       = 0x0000200000,
        RWBlock2                = 0x0001000000,
        RWBlock3                = 0x0002000000,
        RWBlock4                = 0x0004000000,
        NFMICmd                 = 0x0008000000,
        ReceiverCmd             = 0x0040000000,
        RadioOff                = 0x0080000000,
        FWTest                  = 0x0100000000,
        WirelessRefresh         = 0x0200000000,
        SparseWrite             = 0x0400000000,
        StartHSM                = 0x0800000000,
        StartiPhoneHSM			= 0x1000000000,
        Reinitialize			= 0x2000000000,
        SendFirmwareVersion     = 0x4000000000,
        RFCommands              = 0x8000000000,
        // Capabilities of the Faraday1 wireless protocol (Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday1) with no bit of the same meaning above; they take the next bits in sequence.
        VERSION_INFO_SUPPORTED = 0x10000000000,
        WIRELESS_REMOTE_CONTROL_CMD_SUPPORTED = 0x20000000000,
    };

    /// <summary>
    /// These bits line up with ReceiverSubcommands below: subcommand n from 1 to 4 has the bit 1
    /// &lt;&lt; (n - 1) of the matching name. For example, RDAChecksum 3 gives 1 &lt;&lt; 2 = 0x04.
    /// GetReceiverCapabilities, 0, has no bit. The enum has no [Flags], so ToString of a combined
    /// value such as 0x03 prints the number.
    /// </summary>
    public enum ReceiverCapabilities: int
    {
        ReadRDACapability = 0x01,
        WriteRDACapability = 0x02,
        RDAChecksumCapability = 0x04,
        GetReceiverTypeCapability = 0x08
    };

    public enum ReceiverSubcommands: int
    {
        GetReceiverCapabilities = 0x00,
        ReadRDA = 0x01,
        WriteRDA = 0x02,
        RDAChecksum = 0x03,
        GetReceiverType = 0x04,
    };

    /// <summary>
    /// Bit n matches NFMICommand member n by name, from StartCDTest (1 &lt;&lt; 1) to
    /// StopAudioStreamTest (1 &lt;&lt; 15). Bit 0 has no member because NFMI_GetCapabilities is 0.
    /// The enum has no [Flags], so combine and test values with bitwise operators.
    /// </summary>
    public enum NFMICapabilities: int
    {
        StartCDTest     = 1 << 1,
        GetCDResults    = 1 << 2,
        SetTestParams   = 1 << 3,
        StartBERTest    = 1 << 4,
        StopBERTest     = 1 << 5,
        GetBERResults   = 1 << 6,
        GetRadioInfo    = 1 << 7,
        StartRSSI       = 1 << 8,
        GetRSSIResults  = 1 << 9,
        EnableWireless  = 1 << 10,
        StartAudioQualTest = 1 << 11,
        GetAudioQualResults = 1 << 12,
        GetStatus       = 1 << 13,
        StartAudioStreamTest = 1 << 14,
        StopAudioStreamTest = 1 << 15
    }

    /// <summary>
    /// Values are implicit, 0 to 15 in declaration order, so reordering or inserting a member
    /// changes every later code and breaks the match with the NFMICapabilities bits.
    /// </summary>
    public enum NFMICommand
    {
        NFMI_GetCapabilities,
        NFMI_StartCDTest,
        NFMI_GetCDResults,
        NFMI_SetTestParams,
        NFMI_StartBERTest,
        NFMI_StopBERTest,
        NFMI_GetBERResults,
        NFMI_GetRadioInfo,
        NFMI_StartRSSI,
        NFMI_GetRSSIResults,
        NFMI_EnableWireless,
        NFMI_StartAudioQualTest,
        NFMI_GetAudioQualResults,
        NFMI_GetStatus,
        NFMI_StartAudioStreamTest,
        NFMI_StopAudioStreamTest
    }

    /// <summary>
    /// Implicit offsets: OutputLevel1 to 12 are 0 to 11, BroadbandInputLevel 12, ExpansionActive1
    /// to 8 are 13 to 20, DirectionalWeight 21, OwnSpeechActive 22, WindNoiseActive 23,
    /// MachineNoiseActive 24, and EnvAdaptationGain1 to 8 are 25 to 32. That makes 33 entries, and
    /// an insertion moves every later offset.
    /// </summary>
    public enum RealTimeDataOffset : int
    {
        OutputLevel1 = 0,
        OutputLevel2,
        OutputLevel3,
        OutputLevel4,
        OutputLevel5,
        OutputLevel6,
        OutputLevel7,
        OutputLevel8,
        OutputLevel9,
        OutputLevel10,
        OutputLevel11,
        OutputLevel12,

        BroadbandInputLevel,

        ExpansionActive1,
        ExpansionActive2,
        ExpansionActive3,
        ExpansionActive4,
        ExpansionActive5,
        ExpansionActive6,
        ExpansionActive7,
        ExpansionActive8,

        DirectionalWeight,

        OwnSpeechActive,

        WindNoiseActive,
        MachineNoiseActive,

        EnvAdaptationGain1,
        EnvAdaptationGain2,
        EnvAdaptationGain3,
        EnvAdaptationGain4,
        EnvAdaptationGain5,
        EnvAdaptationGain6,
        EnvAdaptationGain7,
        EnvAdaptationGain8,
    }

    /// <summary>
    /// Explicit codes 0 to 9, one member each; the trailing comments tie codes 4 to 9 to reused
    /// filter IDs of the same number.
    /// </summary>
    public enum MemoryType: int
    {
        X_MemoryType = 0,
        Y_MemoryType = 1,
        P_MemoryType = 2,
        EEPROM_MemoryType = 3,
        CM3_EEPROM_MemoryType = 4,  //Reuses filterID 4 for ROM
        CM3_RAM_MemoryType = 5,     //Reuses filterID 5 for RAM
        BLE_NVM_MemoryType = 6, //Reuses filterID 6 for NVM
        BLE_RAM_MemoryType = 7, //Reuses filterID 7 for RAM files
        NFMI_EEPROM_MemoryType = 8, //Reuses filterID 8 for NEPROM files
        BLE_NVR_MemoryType = 9,  //Reuses filterID 9 for NVR files
    }

    /// <summary>
    /// Single-method interface whose two trailing parameters have defaults, so a caller passing
    /// only the duration gets a null new address and needsSecurity true.
    /// </summary>
    public interface IWirelessFaradayFirmwareCommands
    {
        /// <summary>
        /// Reboots the instrument and waits until the[BUSY] status bit is off.
        /// This function must be called after a FW reboot occurs.
        /// Should only be used with ST33G1M2A
        /// </summary>
        /// <param name="pollBusyStatusAndRetryConnectionIfDroppedDuration">This function will poll 
        /// the [BUSY] bit in the FW status and do nothing else until this much time has expired.
        /// Once time has expired it returns succesfully.</param>
        /// <param name="newDeviceAddressAfterReboot">If the device reboots as a different address the address must be passed in. </param>
        /// <remarks>If a connection exception is thrown the parsers log should be checked for
        /// retry connection exceptions followed by retry connection success.</remarks>
        void RebootInstrumentAndWaitForNotBusyWithReconnectionDuration(
                TimeSpan pollBusyStatusAndRetryConnectionIfDroppedDuration, string newDeviceAddressAfterReboot = null, bool needsSecurity = true);
    }

    /// <summary>
    /// Three groups of thirteen: plain tones 0 to 12, events from 0x40 and voice indicators from
    /// 0x80. From LowBattWarning on, an event or voice code is its tone plus 0x40 or 0x80. For
    /// example, Telecoil 5 gives TelecoilEvent 0x45 and TelecoilVoiceIndicator 0x85. The first four
    /// codes of the event and voice groups are per-memory entries instead of Slow to Quick.
    /// </summary>
    public enum ToneSequenceCodes
    {
        Slow                = 0,
        Normal              = 1,
        Fast                = 2,
        Quick               = 3,
        LowBattWarning      = 4,
        Telecoil            = 5,
        LowBattShutDown     = 6,
        Standby             = 7,
        DiagPassedTone      = 8,
        DiagFailedTone      = 9,
        FollowUpReminderTone= 10,
        CueTone             = 11,
        VCBeepTone          = 12,
        Memory1Event        = 0x40,
        Memory2Event,
        Memory3Event,
        Memory4Event,
        LowBatteryWarningEvent,
        TelecoilEvent,
        LowBatteryShutdownEvent,
        StandbyEvent,
        SelfDiagPassedEvent,
        SelfDiagFailedEvent,
        FollowUpReminderEvent,
        CueEvent,
        /// <summary>
        /// Explicit 0x4C equals the value implicit numbering would give after CueEvent 0x4B, so no
        /// code is skipped; the same holds for VCUseGainVoiceIndicator at 0x8C.
        /// </summary>
        VCUseGainEvent = 0x4C,
        Memory1VoiceIndicator = 0x80,
        Memory2VoiceIndicator,
        Memory3VoiceIndicator,
        Memory4VoiceIndicator,
        LowBatteryWarningVoiceIndicator,
        TelecoilVoiceIndicator,
        LowBatteryShutdownVoiceIndicator,
        StandbyVoiceIndicator,
        SelfDiagPassedVoiceIndicator,
        SelfDiagFailedVoiceIndicator,
        FollowUpReminderVoiceIndicator,
        CueVoiceIndicator,
        VCUseGainVoiceIndicator = 0x8C,
    }

    /// <summary>
    /// Explicit offsets 0 to 5, with VersionLength and CapabilitiesLength taking 4 and 5 in the
    /// same sequence as the four ID and version entries.
    /// </summary>
    public enum VersionOffset : int
    {
        PlatformID = 0,
        PlatformVersionFirmwareID = 1,
        FirmwareBreakingVersion = 2,
        FirmwareCompatibleVersion = 3,
        VersionLength = 4,
        CapabilitiesLength = 5
    }

    /// <summary>
    /// Implicit 0 to 4 cover the five version parts, while FirmwareVersionLength is set to 6 rather
    /// than the next value 5, so it is not the member count.
    /// </summary>
    public enum FirmwareVersionOffset : int
    {
        PlatformVersion = 0,
        ProgramVersion,
        MilestoneVersion,
        RevisionVersion,
        BuildIdVersion,
        FirmwareVersionLength = 6
    }

    public enum AidType: int
    {
        Unknown = 0,
        Omni = 1,
        Directional = 2,
        DirectionalOnly = 3
    }

    /// <summary>
    /// Codes start at 0x40, above the highest SlaveCommands opcode 0x2B, so the two sets do not
    /// overlap. The wireless group sits from 0xC0, with no member at 0xC1 or 0xC3.
    /// </summary>
    public enum CustomSSICommands
    {
        SSI_EnableAutoExecute = 0x40,
        SSI_DisableAutoExecute = 0x41,
        SSI_AbortFBCInitialization = 0x42,
        SSI_StopCustomToneSequence = 0x43,
        SSI_ReadSetupWithCRC = 0x51,
        SSI_WriteWithCRC = 0x52,

        SSI_WirelessCmdEcho = 0xC0,
        SSI_WirelessWriteWithResponse = 0xC2,
        SSI_WirelessReadRTD = 0xC4,
        SSI_WirelessSendStatus = 0xC5,
    }
}
