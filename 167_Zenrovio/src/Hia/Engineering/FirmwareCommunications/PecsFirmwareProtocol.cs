namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// Valid commands for the Pecs firmware
    /// </summary>
    public enum PecsFirmwareCommand
    {
        NoOperation,
        ResetDSP,
        VerifyEEPROM,
        CallSubProgram,
        RefreshActive,
        ActivatePreset1,
        ActivatePreset2,
        ActivatePreset3,
        ActivatePreset4,
        ActivatePreset5,
        GetInputSpectrum,
        GetGainVector,
        ToggleUIEnable,
        ToggleSineGen,
        PulsedSineGen,
        ToggleNoiseGen,
        GetVCGain,
        SetVCGain,
        ToggleAdaptive,
        MuteOutput,
        EnableOutput,
        ToggleOutput,
        StartRealTimeDataStreaming,
        StopRealTimeDataStreaming,
        GetRealTimeData,
        StopDSP,
        StartDSP,
        InitializeFeedbackFilter,
        GetOutputLevels,
        GetExpansionFlags,
        GetEnvironmentalDetectFlags,
        GetEnvironmentalAdaptGains,
        GetDynamicDirectionalMode,
        GetBroadbandInputLevel,
        ReadWriteEEPROMBlock,
        EnableDataLog,
        DisableDataLog,
        ResetDataLog,
        AbortFBCInitialization,
        ResetFBCInitialization,
        SelfDiagnosticsInit,
        SelfDiagnosticsTest,
        EventIndicatorDemo,
        GetChannelLevels,
        GetWirelessStatistics,
        RFEnable,
        RFDisable,
        WirelessRefresh,
        FittingSessionEnable,
        FittingSessionDisable,
        SineGenOn,
        SineGenOff,
        SparseWrite,
        EnableBLEWirelessLinkSpeed,
        ActivatePreset6,
        StartResistiveID,
        GetResistiveID,
        PowerOff,
        EnterBLEPairingMode,
        ReInitializeDSP,
        ReceiverCommand,
        GetReceiverTypeID,
        // Commands of the Roxo protocols (185) with no member of the same meaning above.
        AbortBurnInVerify = 18500,
        AllDLPLActive = 18501,
        BlockCopy = 18502,
        BurstToneSequence = 18503,
        BuzzerControl = 18504,
        CautiousWrite = 18505,
        DO_FBC = 18506,
        GetFBCStatus = 18507,
        GetFLMInputs = 18508,
        READ_ENABLE_OUTPUT = 18509,
        REMClearSignal = 18510,
        REMGetTargetLevels = 18511,
        REMMeasureResponse = 18512,
        REMSaveEarCanal = 18513,
        REMSaveVolumeControl = 18514,
        REMSetInputSignal = 18515,
        REMUpdateMeasurements = 18516,
        ReadBurnedPrograms = 18517,
        ResetDataLogCount = 18518,
        RestorePrograms = 18519,
        RestoreToneVolume = 18520,
        SAVE_BTS_BOOT_IMAGE = 18521,
        SaveToneVolume = 18522,
        ToggleSinePulsed = 18523
    }


    public interface IPecsFirmwareProtocol
    {
        /// <summary>
        /// Overloads that take result parameters receive the reply data; the plain overload only
        /// sends the command.
        /// </summary>
        void SendCommand(PecsFirmwareCommand CommandType);
        void SendCommand(PecsFirmwareCommand CommandType, out byte[] result);
        void SendCommand(PecsFirmwareCommand CommandType, byte[] data);
        void SendCommand(PecsFirmwareCommand CommandType, byte[] data, out byte[] result);
        void SendCommand(PecsFirmwareCommand CommandType, ref double[] result);
    }
}
