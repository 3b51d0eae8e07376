using System;
using System.IO.Ports;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    /// <summary>
    /// These are the expected responses when a command to decrypt an EEPROM has been sent.
    /// </summary>

    public enum Roxo200DecryptReturnCode
    {
        // Used internally by this wrapper to signify an unrecognized return status
        Unrecognized = -1,

        /// <summary>
        /// Values run on from Success, so CommChecksumFailure is 1 and KeyChecksumFailure is 2;
        /// inserting a member shifts every later code.
        /// </summary>
        Success = 0,
        CommChecksumFailure,
        KeyChecksumFailure
    }

    /// <summary>
    /// Key modes of the decryption module (named by the field firmware update, Zenrovio.Hia.Audiology.HAFFU): BasicKey sends the fixed key frame.
    /// </summary>
    public enum Roxo200DecryptKeyType
    {
        BasicKey = 1
    }

    /// <summary>
    /// These are the tone sequence codes that the Roxo 200 has to offer. 
    /// </summary>

    public enum Roxo200ToneSequenceCodes
    {
        Slow,
        Normal,
        Fast,
        Quick,
        LowBattWarning,
        Telecoil,
        LowBattShutDown,
        Standby,
        DiagPassedTone,
        DiagFailedTone,
        FollowUpReminderTone,
        CueTone,
        VCBeepTone,
        /// <summary>
        /// Events start at 0x40, so the plain tone codes 0 to 12 must stay below it; Memory1Event
        /// is 0x40 and VCUseGainEvent is 0x4C.
        /// </summary>
        Memory1Event = 0x40, 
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
        VCUseGainEvent,
        /// <summary>
        /// Voice indicators start at 0x80 and run to 0x8C, in the same order as the event block, so
        /// each indicator is its event code plus 0x40.
        /// </summary>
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
        VCUseGainVoiceIndicator
    }

    /// <summary>
    /// These are the tone sequence codes that the Roxo 101 has to offer.
    /// </summary>

    public enum Roxo101ToneSequenceCodes
    {
        /// <summary>
        /// This list matches the first eight Roxo 200 codes, but VCBeepTone here is 8 while the
        /// Roxo 200 VCBeepTone is 12, so the two enums cannot be cast into each other.
        /// </summary>
        Slow,
        Normal,
        Fast,
        Quick,
        LowBattWarning,
        Telecoil,
        LowBattShutDown,
        Standby,
        VCBeepTone
    }

    /// <summary>
    /// This is an enum that represents the valid EEPROM portions on the Roxo device.
    /// </summary>

    public enum Roxo100EEPROMReadWriteTypes
    {
        ManufacturerDataArea,
        SystemDataArea,
        PublicParameterArea,
        CalibrationDataArea,
        SystemPublicParameters,
        Memory1PublicParameters,
        Memory2PublicParameters,
        Memory3PublicParameters,
        Memory4PublicParameters,
        /// <summary>
        /// InvalidType is pinned to -1 so it never collides with the area values 0 to 8 that come
        /// before it.
        /// </summary>
        InvalidType = -1
    };

    /// <summary>
    /// This is an enum that represents valid memory spaces on the Roxo device
    /// </summary>
    
    public enum Roxo100MemoryType
    {
        X_MemoryType,
        Y_MemoryType,
        P_MemoryType,
        EEPROM_MemoryType,
        SURF_MemoryType
    }

    /// <summary>
    /// Starting indices for versioning strings
    /// </summary>
    
    public enum Roxo100VersionOffset
    {
        FirmwareID,
        FirmwareVersion,
        PlatformID,
        PlatformVersion,
        /// <summary>
        /// VersionLength is 4, the count of version fields, since the enum runs from 0.
        /// </summary>
        VersionLength
    }

    /// <summary>
    /// Various Roxo 100-firmware capabilities
    /// </summary>
     
    [Flags]
    public enum Roxo100Capabilities
    {
        VerifyEEPROM            = 0x0001,
        BlockChecksum           = 0x0002,
        CallSubProgram          = 0x0004,
        EnableOutput            = 0x0008,
        ReadFLMN                = 0x0010,
        ReadAllFLM              = 0x0020,
        GetVolume               = 0x0040,
        SetVolume               = 0x0080,
        ToggleUI                = 0x0100,
        RefreshMemory           = 0x0200,
        ToggleSine              = 0x0400,
        ToggleNoise             = 0x0800,
        PulseTones              = 0x1000,
        CaptureSpectrum         = 0x2000,
        CopyMemory              = 0x4000,
        ReadWriteMemory         = 0x8000,
        /// <summary>
        /// Values above 0x8000 need more than 16 bits, so the capability word must be read as at
        /// least 32 bits.
        /// </summary>
        RealTimeStreaming       = 0x10000,
        SetParameters           = 0x20000,
        DSPEnable               = 0x40000,
        DataLogSupport          = 0x80000,
        FBCAbortSupport         = 0x100000,
        FBCResetSupport         = 0x200000,
        CustomToneSeq           = 0x400000,
        RealTimeVersion2        = 0x800000,
        RealEarMeasurement      = 0x1000000,
        SelfDiagnostics         = 0x2000000,
        EEPROMChecksums         = 0x4000000,
        VoiceIndicators         = 0x8000000,
        EventDemo               = 0x10000000,
        RealTimeVersion3        = 0x20000000
    }

    public enum AidType
    {
        Unknown = 0,
        Omni,
        Directional,
        DirectionalOnly
    };

    /// <summary>
    /// SSI Command codes
    /// </summary>
    
    public enum Roxo100SlaveCommands
    {
        // Commands 0-23 are used in the SSI AK portion of software
        SSI_ExecNoOperation,
        SSI_ExecReadTargetToBuffer,
        SSI_ExecWriteBufferToTarget,
        SSI_ExecReset,
        SSI_ExecVerifyEeprom,
        SSI_ExecBlockChecksum,
        SSI_ExecGetCapabilites,
        SSI_ExecDSPEnable,
        SSI_ExecCallSubProgram,
        SSI_ExecEnableOutput,
        SSI_ExecReadTVCCn,
        SSI_ExecReadTVCC4,
        SSI_ExecGetVolume,
        SSI_ExecSetVolume,
        SSI_ExecToggleVC,
        SSI_ExecRefreshMemory,
        SSI_ExecToggleSineGenerator,
        SSI_ExecToggleNoiseGenerator,
        SSI_ExecBurstTones,
        SSI_ExecCaptureSpectrum,
        SSI_ExecMemoryCopyBlock,
        SSI_ExecReadWriteEEPROMBlock,
        SSI_ExecBeginRealTimeStreaming,
        SSI_ExecEndRealTimeStreaming,
        SSI_ExecSetParameters,
        SSI_ExecDataLogEnable,
        SSI_ExecDataLogReset,
        // Command 27 is not supported by this software, it is not used in production code
        SSI_ExecSelfDiagnosticsInit = 28,
        /// <summary>
        /// Explicit value keeps 27 unused; later members follow at 29.
        /// </summary>
        SSI_ExecSelfDiagnosticsTest,
        // Command 30 is not supported by this software, it is used for DSP walk through and triggering external programmer
        SSI_StartCustomToneSequence = 31,
        SSI_ExecRadioCommand,
        SSI_ExecInitializeFeedbackCanceller,
        SSI_ExecClearFeedbackCancellerFilters
        // Commands 35 - 63 are used in the SSI AK portion of software
    }

    /// <summary>
    /// Custom SSI commands
    /// </summary>
    
    public enum Roxo100CustomSSICommands
    {
        /// <summary>
        /// Custom commands begin at 64, past the 0 to 63 range given to the standard command codes.
        /// </summary>
        SSI_EnableAutoExecute = 64,
        SSI_DisableAutoExecute,
        SSI_AbortFBCInitialization,
        SSI_StopCustomToneSequence
    }

    /// <summary>
    /// Starting indices for SSI parameter passing
    /// </summary>
    
    public enum Roxo100SSIOffset
    {
        StatusWordHigh = 0,
        StatusWordLow,
        SlaveCommand,
        DSPInterruptVector,
        TargetMemorySpec,
        TransferLength,
        TargetAddressHigh,
        TargetAddressLow,
        SSIBufferAddressHigh,
        SSIBufferAddressLow,
        /// <summary>
        /// The general purpose buffer starts after the ten control words at offset 10; it holds 128
        /// words, so it ends at 138 where the real-time buffer begins.
        /// </summary>
        SSIGeneralPurposeBuffer,
        SSIRealTimeDataBuffer = 138,
        /// <summary>
        /// From here on the values are lengths, not offsets, and several repeat other values; the
        /// enum names the sizes but does not order them.
        /// </summary>
        SSIRealTimeDataBufferLength = 20,
        SSIControlLength = 10,
        MaxBufferLengthinWords = 128,
        MaxBufferLengthinBytes = 256,
        /// <summary>
        /// 266 is the 10 control words plus the 256-word buffer span in bytes: 10 + 256 = 266.
        /// </summary>
        SSIMemoryLength = 266
    }

    /// <summary>
    /// Starting indices for SSI parameter passing in 101 
    /// 101 memory length is different than 100 because 101 has much more parameters to pass in
    /// </summary>
    
    public enum Roxo101SSIOffset
    {
        /// <summary>
        /// 394 is 10 control words plus the 384-word area below it; with length 34 the buffer ends
        /// at 428.
        /// </summary>
        SSIRealTimeDataBuffer = 394,
        SSIRealTimeDataBufferLength = 34,
        SSIRealTimeInputLevelDataLength = 12,
        /// <summary>
        /// Gain data starts right after the 12 input level words: 394 + 12 = 406, and each later
        /// block starts where the one before it ends.
        /// </summary>
        SSIRealTimeGainData = 406,
        SSIRealTimeGainDataLength = 8,
        SSIRealTimeExpansionData = 414,
        SSIRealTimeExpansionDataLength = 2,
        SSIRealTimeDynamicDirectionalData = 416,
        SSIRealTimeDynamicDirectionalDataLength = 2,
        SSIRealTimeEnvironmentDetectionData = 418,
        SSIRealTimeEnvironmentDetectionDataLength = 2,
        SSIRealTimeEnvironmentAdaptGainData = 420,
        SSIRealTimeEnvironmentAdaptGainDataLength = 8,

        MaxBufferLengthinWords = 256,
        MaxBufferLengthinBytes = 512,
        /// <summary>
        /// 522 is 10 control words plus the 512-byte buffer: 10 + 512 = 522.
        /// </summary>
        SSIMemoryLength = 522
    };

    /// <summary>
    /// Indices of the values in the real-time data buffer
    /// </summary>
    
    public enum Roxo101RealTimeDataOffset
    {
        /// <summary>
        /// These are word indices within the real-time data buffer, from 0 to 32.
        /// </summary>
        OutputLevel1,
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
        /// <summary>
        /// ExpansionActive1 is index 13, right after the 12 output levels and the broadband input
        /// level.
        /// </summary>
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
        EnvAdaptationGain8
    }

    /// <summary>
    /// Firmware status flags
    /// </summary>
    
    [Flags]
    public enum Roxo101StatusFlags
    {
        DSPRunning = 1,
        SSI_Busy = 2,
        SSI_AutoExecute = 4,
        OutputMuted = 8,
        UI_Enabled = 16,
        SineGeneratorActive = 32,
        NoiseGeneratorActive = 64,
        TestModeActive = 128,
        RealTimeStreamActive = 256,
        /// <summary>
        /// Bits 9 to 13 are unused, so the two EEPROM flags sit at the top of the 16-bit status
        /// word.
        /// </summary>
        EEPROM_WriteError = 1 << 14, // 0x4000 Bit 14
        EEPROM_Valid = 1 << 15 // 0x8000 Bit 15
    }

    #region interfaces

    /// <summary>
    /// This tone generator data is specific to FBC.
    /// </summary>

    public interface IDigitalFreqLevelData
    {
        short Alpha { get; }
        short State1 { get; }
        short Amplitude { get; }
        byte RewindFlag { get; }
    }

    /// <summary>
    /// This tone generator data is specific to FBC.
    /// </summary>

    public interface IToneGenDigitalData
    {
        ushort DigitalInterStimulusInterval { get; }
        ushort DigitalRampDuration { get; }
        ushort DigitalToneDuration { get; }
        byte[] GetSSIDataStream();
    }

    #endregion
}
