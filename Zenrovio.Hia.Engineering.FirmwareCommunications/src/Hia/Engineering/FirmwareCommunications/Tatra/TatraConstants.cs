/*
 * Holds the fixed protocol values for the Tatra firmware family. These are the slave command
 * opcodes, EEPROM area codes, a 64-bit capability flag word, real-time data offsets, memory type
 * codes and custom SSI commands. It also declares small interfaces for SSI block transfers and
 * feedback-canceller setup, plus a decrypt result code. Many names match the Faraday namespace,
 * but the types are distinct and several values differ, so a value must not be carried across by
 * name.
 */
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra
{
    /// <summary>
    /// Mostly implicit numbering from 0. This list has no SSI_ExecPowerOff, so
    /// SSI_ExecSelfDiagnosticsInit is 0x14 and SSI_ExecRadioCommand 0x18 here, against 0x15 and
    /// 0x19 in Faraday. Explicit values resume at 0x1C, and inserting a member before that shifts
    /// every later implicit opcode.
    /// </summary>
    public enum SlaveCommands
    {
        SSI_ExecNoOperation = 0x00,
        SSI_ExecReadTargetToBuffer,
        SSI_ExecWriteBufferToTarget,
        SSI_ExecReset,
        SSI_ExecBlockChecksum,
        SSI_ExecGetCapabilites,
        SSI_ExecDSPEnable,
        SSI_ExecCallSubProgram,
        SSI_ExecEnableOutput,
        SSI_ExecEnableFittingSession,
        SSI_ExecRefreshMemory,
        SSI_ExecToggleSineGenerator,
        SSI_ExecPlayIndicator,
        SSI_ExecMemoryCopyBlock,

        SSI_ExecReadWriteEEPROMBlock,
        SSI_ExecBeginRealTimeStreaming,
        SSI_ExecEndRealTimeStreaming,
        SSI_ExecSetParameters,
        SSI_ExecDataLogEnable,
        SSI_ExecDataLogReset,
        SSI_ExecSelfDiagnosticsInit,
        SSI_ExecSelfDiagnosticsTest,
        SSI_ExecClearFeedbackCancellerFilters,
        SSI_ExecInitializeFeedbackCanceller,

        SSI_ExecRadioCommand,
        SSI_ExecGetWirelessStats,

        SSI_ExecRFEnable = 0x1c,
        SSI_ExecWirelessRefresh,
        SSI_ExecSparseWrite = 0x1F,
        SSI_ExecBLEWirelessLinkSpeed = 0x20,
        SSI_ExecReinitialize = 0x22,
        SSI_ExecSetUserInterface = 0x23,
        SSI_ExecCompressedWrite = 0x24,
        SSI_ExecCompressedSparseWrite = 0x25,
        SSI_ExecNFMICommand = 0x26,
        /// <summary>
        /// Decimal 42 and 43 are 0x2A and 0x2B, the same opcodes as the Faraday receiver commands.
        /// </summary>
        SSI_ExecReceiverCommand = 42,
        SSI_ExecReceiverCommand_GetReceiverType = 43,
        // Opcode of the Tatra4 protocol (Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4) that no member above has: 26 is the code that
        // Tatra5FirmwareProtocol (Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5) sends in the same place (its command with a 38-byte result).
        SSI_EXEC_READ_USER_INPUTS = 26,
    }

    /// <summary>
    /// Same codes as the Faraday enum of this name, 0 to 7 plus -1, but a separate type, so moving
    /// a value between them needs a cast.
    /// </summary>
    public enum EEPROMReadWriteTypes : int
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
    /// Some bits carry two names: TeslaSetUI equals DataLogSupport (0x10000), TeslaResistiveID
    /// equals SelfDiagnostics (0x20000), and PowerOff equals FBCInitializationSupport (0x100000). A
    /// set bit therefore satisfies HasFlag for both names, and ToString may show either. Int64 is
    /// needed for bits from 32 up, such as RFEnable at 0x0100000000, and bits 27 to 31 have no
    /// member.
    /// </summary>
    [Flags]
    public enum Capabilities : Int64
    {
        NoOperation = 0x0000000001,
        ReadToBuffer = 0x0000000002,
        WriteFromBuffer = 0x0000000004,
        ResetCommand = 0x0000000008,
        BlockChecksum = 0x0000000010,
        DSPEnable = 0x0000000020,
        CallSubProgram = 0x0000000040,
        EnableOutput = 0x0000000080,
        EnableFittingSession = 0x0000000100,
        RefreshMemory = 0x0000000200,
        ToggleSine = 0x0000000400,
        PlayIndicator = 0x0000000800,
        CopyMemory = 0x0000001000,
        ReadWriteMemory = 0x0000002000,
        RealTimeStreaming = 0x0000004000,
        SetParameters = 0x0000008000,
        DataLogSupport = 0x0000010000,
        SelfDiagnostics = 0x0000020000,
        CustomToneSeq = 0x0000040000,
        FBCResetSupport = 0x0000080000,
        FBCInitializationSupport = 0x0000100000,
        ReadWriteChecksum = 0x0000200000,
        RealEarMeasurement = 0x0000400000,
        ReadWriteChecksum2 = 0x0000800000,
        RWBlock2 = 0x0001000000,
        RWBlock3 = 0x0002000000,
        RWBlock4 = 0x0004000000,
        RFEnable = 0x0100000000,
        WirelessRefresh = 0x0200000000,
        SparseWrite = 0x0400000000,
        EnableBLEWirelessLinkSpeed = 0x0800000000,
        TeslaSetUI = 0x00010000,
        TeslaResistiveID = 0x00020000,
        Reinitialize = 0x2000000000,
        TeslaRFCommands = 0x8000000000,
        PowerOff = 0x100000,
        // Capabilities of the Tatra5 wireless protocols (Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5) with no bit of the same meaning above; they take the next bits in sequence.
        FLAG_AUTO_DETECT = 0x10000000000,
        FLAG_STREAMING_MUSIC = 0x20000000000,
        Hd312Ota = 0x40000000000,
        MallardPresenceDevDetect = 0x80000000000,
        MessageDelay = 0x100000000000,
    };

    /// <summary>
    /// Same layout, 0 to 32, as the Faraday enum of this name, declared as its own type.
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
    /// Codes 4 and 5 each carry two names (SURF and CM3_EEPROM, E2M2 and CM3_RAM), so a switch can
    /// list only one name per code and ToString may give either. Code 9 is FIG here but
    /// BLE_NVR_MemoryType in Faraday.
    /// </summary>
    public enum MemoryType : int
    {
        X_MemoryType = 0,
        Y_MemoryType = 1,
        P_MemoryType = 2,
        EEPROM_MemoryType = 3,
        SURF_MemoryType = 4,  //Reuses filterID 4 for ROM
        E2M2_MemoryType = 5,  //Reuses filterID 5 for RAM
        CM3_EEPROM_MemoryType = 4,  //Reuses filterID 4 for ROM
        CM3_RAM_MemoryType = 5,     //Reuses filterID 5 for RAM
        BCM_EEPROM_MemoryType = 6, //Reuses filterID 6 for NVM
        BCM_RAM_MemoryType = 7, //Reuses filterID 7 for RAM
        NFMI_EEPROM_MemoryType = 8, //Reuses filterID 8 for NFMI 
        // Memory type codes of the Tatra4 protocol (Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4) for the FIG and REM command groups; they run on in sequence.
        FIG = 9,
        REM = 10,
    }

    /// <summary>
    /// Same six codes as the first part of the Faraday list, without its wireless group from 0xC0.
    /// </summary>
    public enum CustomSSICommands
    {
        SSI_EnableAutoExecute = 0x40,
        SSI_DisableAutoExecute = 0x41,
        SSI_AbortFBCInitialization = 0x42,
        SSI_StopCustomToneSequence = 0x43,
        SSI_ReadSetupWithCRC = 0x51,
        SSI_WriteWithCRC = 0x52,
    }

    /// <summary>
    /// InitBlockTransfer takes the typed SlaveCommands opcode, while the SlaveCommand property is a
    /// plain int, so setting it from the enum needs a cast; SSIStatus and Image are read-only.
    /// </summary>
    public interface ITatraSSIControl
    {
        void InitBlockTransfer( Firmware.Memory.Interfaces.IMemoryBlockData targetBlock, SlaveCommands command, int byteOffset, int byteLength);
        int SlaveCommand { get; set; }
        int SSIBufferAddress { get; set; }
        int SSIStatus { get; }
        int TargetAddress { get; set; }
        int TargetMemorySpec { get; set; }
        int TransferLength { get; set; }
        byte[] Image { get; }
    }

    public enum AidType: int
    {
        Unknown = 0,
        Omni = 1,
        Directional = 2,
        DirectionalOnly = 3
    }

    public interface IFBCInitializationParameters
    {
        UInt32 BulkDelay { get; set; }
        UInt32 TapToUpdate { get; set; }
    }

    /// <summary>
    /// Zero is Success, 1 and 2 name which checksum failed, and -1 is Unrecognized.
    /// </summary>
    public enum DecryptReturnCode
    {
        Unrecognized = -1,
        Success = 0,
        CommChecksumFailure = 1,
        KeyChecksumFailure = 2
    }
}
