using System;
using System.Timers;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.Firmware;
using System.Security.Cryptography;
using Zenrovio.Hia.Engineering.Firmware.Memory;
 
namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// Values 13 and 15 are not used; the values are fixed numbers and must not be renumbered.
    /// </summary>
    public enum FirmwareStatusFlag
    {
        BusyStatus          = 1,
        MuteStatus          = 2,
        UIEnableStatus      = 3,
        SineGeneratorStatus = 4,
        NoiseGeneratorStatus= 5,
        TestModeStatus      = 6,
        SelfTestResult      = 7,
        CommandMode         = 8,
        EEPROMLocked        = 9,
        PRAMLocked          = 10,
        RealTimeDataActive  = 11,
        DSPEnabled          = 12,
        RF_Enabled          = 14,
        ReceiverIDResultsReady = 16,
        NFMI_Enabled        = 17,
        EEPROMBootable      = 18,
        // Status flag of the Tatra4 protocols (Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4) with no member of the same meaning above.
        StatusMuted = 19,
        // Named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        ProgrammerInvalidPowerStateFlag = 20,
        STATUS_FLAG_PROGRAMMER_ENABLE = 21,
    }

    /// <summary>
    /// The values are explicit and contiguous from 0 to 38; changing any of them changes which
    /// command is sent.
    /// </summary>
    public enum FirmwareCommand
    {
        RefreshActive           = 0,
        ActivatePreset          = 1,
        IsSineGeneratorEnabled  = 2,
        EnableSineGenerator     = 3,
        PulsedSineGen           = 4,
        EnableNoiseGen          = 5,
        SetVolumeControlGain    = 6,
        ToggleAdaptive          = 7,
        MuteOutput              = 8,
        RebootInstrument        = 9,
        RestoreSettings         = 10,
        SaveSettings            = 11,
        ToneBurstSequence       = 12,
        CallSubProgram          = 13,
        EnableDataLog           = 14,
        ResetDataLog            = 15,
        BurnRAMBlock            = 16,
        ReadEEPROMBlock         = 17,
        InitializeFeedbackCanceller = 18,
        EnableUserInterface     = 19,
        AbortFBCInitialization  = 20,
        ResetFBCInitialization  = 21,
        StartCustomToneSequence = 22,
        StopCustomToneSequence  = 23,
        SelfDiagnosticsInit     = 24,
        SelfDiagnosticsTest     = 25,
        EventIndicatorDemo      = 26,
        ReadWriteBlockVersion2  = 27,
        ReadWriteBlockVersion3  = 28,
        ReadWriteBlockVersion4  = 29,
        RFEnable                = 30,
        WirelessRefresh         = 31,
        SparseWrite             = 32,
        EnableBLEWirelessLinkSpeed = 33,
        Reinitialize               = 34,
        StartTone               = 35,
        StopTone                = 36,
        PowerOff                = 37,
        ReceiverCommand         = 38,
        LoadSpectraModule       = 39,
        BuzzerControl           = 40,
        // Commands of the Tatra4 protocols (Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4) with no member of the same meaning above.
        GetNlpSpeed = 41,
        SetNlpLxLevel = 42,
        // Commands of the Tatra5 wireless protocols (Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5) with no member of the same meaning above.
        AutoDetect = 43,
        StreamingMusic = 44,
        HearingAid = 45,
        SetFirmwareAuth = 46,
        SetPresenceIndicator = 47,
        // Commands of the Faraday1 wireless protocol (Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday1) with no member of the same meaning above.
        SSI_CMD_NFMI = 48,
        SSI_CMD_REFRESH_BLE_CONFIGURATION = 49,
        SSI_CMD_START_NFMI = 50,
        // Commands of the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia) with no member of the same meaning above.
        GoToNextMemory = 51,
    }

    public interface IFirmwareCommands
    {
        bool IsCommandSupported(FirmwareCommand command);

        bool IsStatusSupported( FirmwareStatusFlag status);

        void RefreshActive();

        void ActivatePreset(int memory);

        void AbortFBCInitialization();

        bool IsSineGeneratorEnabled();

        void EnableSineGenerator(bool turnOn);

        void TriggerPulsedSineGenerator();

        void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null);

        void EnableNoiseGenerator(bool turnOn);

        void SetVolumeControlGain(double gainLevel);

        void EnableAdaptiveFeatures(bool enable);

        void MuteOutput(bool muteOn);

        /// <summary>
        /// ReadStatusFlag asks the instrument; ReadLastStatusFlag is the counterpart that returns
        /// the last status read.
        /// </summary>
        bool ReadStatusFlag(FirmwareStatusFlag status);

        bool ReadLastStatusFlag(FirmwareStatusFlag status);

        void RebootInstrument();

        void RebootInstrumentAndWaitForNotBusy(
            string newDeviceAddressAfterReboot = null,
            bool needsSecurity = true);

        /// <summary>
        /// Reinitialize the instrument, executing a warm-boot
        /// </summary>
        void ReInitializeInstrument();

        /// <summary>
        /// Reinitialize the instrument, executing a warm-boot, and wait for not busy
        /// </summary>
        /// <param name="newDeviceAddressAfterReboot">New address for USB instruments</param>
        void ReInitializeInstrumentAndWaitForNotBusy(
            string newDeviceAddressAfterReboot = null,
            bool needsSecurity = true);

        void RestoreFittingSettings();

        void SaveFittingSettings();

        void CallSubProgram(UInt32 programAddress);

        void EnableDataLog(bool bTurnOn);

        void ResetDataLog();

        void ResetFBCInitialization();
        
        void BurnRAMBlock(MemoryTypeID memoryType);
        
        void ReadEEPROMBlock(MemoryTypeID memoryType);

        void InitializeFeedbackCanceller();

        void EnableUserInterface(bool bEnable);

        void EnableWireless(bool enable);

        /// <summary>
        /// 0xff is the default when no new memory index is given.
        /// </summary>
        void ReinitializeFirmware(byte newMemoryIndex = 0xff);

        /// <summary>
        /// Waits for the instrument to signal it's not busy via the status register
        /// </summary>
        /// <exception cref="FirmwareCommandTimeoutException">Thrown if timeout happens</exception>
        void WaitForNotBusy(TimeSpan waitTime, TimeSpan pollingInterval);

        /// <summary>
        /// This method gives back the expected time that a firmware command should take to execute.  This should
        /// be cross family as per the standards once the instrument receives the command to the time it is completed.
        /// NOTE:  some measurement command rely on other commands that may take a long time.  Those should probably
        /// be implemented elsewhere.
        /// </summary>
        TimeSpan CommandExecutionDuration(FirmwareCommand command);

        IToneGeneratorCommandData ToneGeneratorCommandFactory();

        void StartToneSequence(IToneGeneratorCommandData commandData);
        void StopToneSequence();

        void InitializeSelfDiagnostics();
        void TestSelfDiagnostics();

        void PlayEventIndicatorDemo(ToneSequenceType type);

        void StartResistiveID();

        /// <summary>
        /// With ignoreReadyCheck set, the ReceiverIDResultsReady status is not required first.
        /// </summary>
        byte[] GetReceiverData(bool ignoreReadyCheck);

        int GetReceiverIDType();

        void StartTone(int frequency, int level);
        void StopTone();

        void PowerOff();

        void EnterBLEPairingMode(int duration);

        Version GetFirmwareVersion();
    }
}
