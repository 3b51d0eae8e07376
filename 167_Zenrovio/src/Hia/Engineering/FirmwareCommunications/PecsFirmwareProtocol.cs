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
        GetReceiverTypeID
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
