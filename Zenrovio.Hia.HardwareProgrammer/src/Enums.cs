namespace Zenrovio.Hia.HardwareProgrammer
{
    using System;

    /// <summary>
    /// Definition of the programmer error numbers
    /// </summary>
    public enum ProgrammerError
    {
        /// <summary>
        /// No error.
        /// </summary>
        NoError,

        /// <summary>
        /// Programmer not found
        /// </summary>
        ProgrammerNotFound,

        /// <summary>
        /// Programmer not available
        /// </summary>
        ProgrammerNotAvailable,

        /// <summary>
        /// Communication error with the programmer
        /// </summary>
        ProgrammerCommunicationError,

        /// <summary>
        /// Programming protocol is not available
        /// </summary>
        ProgrammerProtocolNotAvailable,

        /// <summary>
        /// Programmer is out of memory
        /// </summary>
        ProgrammerOutOfMemory
    }

    /// <summary>
    /// Definitions for programmers
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum ProgrammerType
    {
        /// <summary>
        /// Undefined 
        /// </summary>
        Undefined,

        /// <summary>
        /// Pipeline programmer.  Classic shoetree
        /// </summary>
        HIPRO,

        /// <summary>
        /// USB programmer
        /// </summary>
        Noahlink,

        /// <summary>
        /// CompactFlash (PDA) programmer
        /// </summary>
        CompactFlash2,

        /// <summary>
        /// Wireless programmer
        /// </summary>
        USBWirelessProgrammer,

        /// <summary>
        /// WAM PCB programmer
        /// </summary>
        WAMProgrammer,

        /// <summary>
        /// SpeedPortProgrammer
        /// </summary>
        SpeedPortProgrammer,
        /// <summary>
        /// TurboHIPRO
        /// </summary>
        TurboHIPRO,
        /// <summary>
        /// VSpeedPortProgrammer
        /// </summary>
        VSpeedPortProgrammer,
        /// <summary>
        /// A programming session not attached to a local physical programmer.
        /// </summary>
        RemoteProgrammer,
        /// <summary>
        /// A programming session in a USB Wireless Programmer dongle.
        /// </summary>
        BLEProgrammer,
        /// <summary>
        /// A dual mode BLE programmer (BLE and BT 2).
        /// </summary>
        BLEDualProgrammer,
        /// <summary>
        /// A Virtual Emulation Programmer (Wired)
        /// </summary>
        VirtualWiredProgrammer,
        /// <summary>
        /// A Virtual Emulation Programmer (Wireless)
        /// </summary>
        VirtualWirelessProgrammer,
        /// <summary>
        /// A CB Programmer
        /// </summary>
        CBProgrammer,
        /// <summary>
        /// A base device used for file inspection
        /// </summary>
        VirtualProgrammer,
        /// <summary>
        /// A Promira programmer (BLE)
        /// </summary>
        PromiraProgrammer,
        /// <summary>
        /// Sharc 2 programmer (BLE)
        /// </summary>
        Sharc2Programmer,
        // Programmers named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        Audio = 18,
        Cti39 = 19,
        FSE000106 = 20,
        FSE000151 = 21,
        FSE000154PCHE = 22,
        Fse = 23,
        HI3D = 24,
        HI3DLX = 25,
        HI3DOto = 26,
        HI3DProPlus = 27,
        HI3DXpress = 28,
        HIProgrammer = 29,
        HIProgrammer10 = 30,
        Healthcareserver = 31,
    }

    /// <summary>
    /// Definition of SSI commands
    /// </summary>
    public enum SSI_Command
    {
        /// <summary>
        /// No operation.
        /// </summary>
        SSI_NOP,

        /// <summary>
        /// Identifies the product for default application software.
        /// </summary>
        SSI_Identify,

        /// <summary>
        /// Begins execution of a PRAM program at the specified PRAM address.
        /// </summary>
        SSI_Execute,

        /// <summary>
        /// Requests the product's firmware version.
        /// </summary>
        SSI_GetFirmware,

        /// <summary>
        /// Get status commad.  Reads status flags in block 1.
        /// </summary>
        SSI_Status,

        /// <summary>
        /// Identifies the product and its capabilites for default application software.
        /// </summary>
        SSI_Capabilities_Tesla,

        /// <summary>
        /// Aborts firmware FBC initialization.
        /// </summary>
        SSI_AbortFBCInitialization_TeslaWireless,

        /// <summary>
        /// Create a temporary channel with a hearing aid and read real time data from the temporary channel 
        /// </summary>
        SSI_WirelessReadRtd_Tesla,

        /// <summary>
        /// Stop Sine Generator
        /// </summary>
        SSI_StopSineGen,

        /// <summary>
        /// Stop Tone Sequence
        /// </summary>
        SSI_StopToneSeq,

        /// <summary>
        /// Send firmware version - used only for testing purposes
        /// </summary>
        SSI_SendFirmwareVersion
    }

    /// <summary>
    /// Defines power off reasons
    /// </summary>
    public enum PowerOffReason
    {
        /// <summary>
        /// Idle hearing aids
        /// </summary>
        IdleTimeElapsed = 1,

        /// <summary>
        /// Put hearing aid in charger
        /// </summary>
        InsertedInCharger = 2,

        /// <summary>
        /// Power key pressed
        /// </summary>
        PowerKeyPressed = 3,

        /// <summary>
        /// Pwoer off requested
        /// </summary>
        SystemPowerOffCalled = 4,

        /// <summary>
        /// Unknown power off
        /// </summary>
        Unknown = 5
    }


    /// <summary>
    /// Definitions of error responses from the wireless protocol
    /// </summary>
    public enum ProtocolError
    {
        /// <summary>
        /// No error.
        /// </summary>
        NoError,

        /// <summary>
        /// No instrument connected
        /// </summary>
        NoInstrumentConnected,

        /// <summary>
        /// Instrument timeout
        /// </summary>
        InstrumentTimeout,

        /// <summary>
        /// Hearing aid protocol error
        /// </summary>
        Collision,

        /// <summary>
        /// Error in receiving acknowledgement
        /// </summary>
        NoAcknowledge,

        /// <summary>
        /// Message too long
        /// </summary>
        MessageTooLong,

        /// <summary>
        /// Read error
        /// </summary>
        ReadError,

        /// <summary>
        /// Write error
        /// </summary>
        WriteError,

        /// <summary>
        /// Write/read verification failed
        /// </summary>
        VerifyError,

        /// <summary>
        /// Command not found
        /// </summary>
        CommandNotFound,

        /// <summary>
        /// Error in command sent
        /// </summary>
        CommandError,

        /// <summary>
        /// The instrument answers with the Piccolo protocol.
        /// </summary>
        PiccoloProtocol,
    }

    /// <summary>
    /// Identifies which protocol is being used. 
    /// </summary>
    public enum ProtocolIdentifier
    {
        /// <summary>
        /// Hearing Instrument Programming Protocol Undefined
        /// </summary>
        Protocol_None = 0,

        /// <summary>
        /// Single Site Instrument (SSI) Protocol
        /// </summary>
        Protocol_SSI,

        /// <summary>
        /// Two Wire Single Site (TWSS) Protocol
        /// </summary>
        Protocol_TWSS,

        /// <summary>
        /// Serial Technical Delivery (STD) Protocol
        /// </summary>
        Protocol_STD,

        /// <summary>
        /// Gemini Protocol
        /// </summary>
        Protocol_Gemini
    }

    /// <summary>
    /// Definition of SSI devices
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum SSIDeviceID
    {
        /// <summary>
        ///  Hearing Aid
        /// </summary>
        SSI_HearingAid = 64,

        /// <summary>
        ///  SSDR 
        /// </summary>
        SSI_SurfRadio = 69,

        /// <summary>
        ///  E2M2
        /// </summary>
        SSI_E2M2Default = 70
    }

    /// <summary>
    /// Programmer channels
    /// </summary>
    public enum ProgrammerChannel : ulong
    {
        /// <summary>
        /// Left channel
        /// </summary>
        Left = 0,

        /// <summary>
        /// Channel 1
        /// </summary>
        Channel_1 = 0,

        /// <summary>
        /// Right channel
        /// </summary>
        Right = 1,

        /// <summary>
        /// Channel 2
        /// </summary>
        Channel_2 = 1,

        /// <summary>
        /// Names are one-based and values zero-based, so Channel_N = N - 1 (Channel_3 is 2). Left
        /// and Channel_1 share 0 and Right and Channel_2 share 1, so ToString() and Enum.GetName on
        /// those values may return either name; compare values, not names.
        /// </summary>
        Channel_3 = 2,
        Channel_4 = 3,
        Channel_5 = 4,
        Channel_6 = 5,
        Channel_7 = 6,
        Channel_8 = 7,
        Channel_9 = 8,
        Channel_10 = 9,
        Channel_11 = 10,
        Channel_12 = 11,
        Channel_13 = 12,
        Channel_14 = 13,
        Channel_15 = 14,
        Channel_16 = 15,
        Channel_17 = 16,
        Channel_18 = 17,
        Channel_19 = 18,
        /// <summary>
        /// Last usable channel. Maximum (20) directly follows and is the channel count, so a loop
        /// from 0 while below Maximum visits Channel_1 through Channel_20 exactly once.
        /// </summary>
        Channel_20 = 19,

        /// <summary>
        /// Number of channels
        /// </summary>
        Maximum = 20,

        /// <summary>
        /// Channel is not defined
        /// </summary>
        ChannelUndefined = 0xFFFFFFFF
    }

    /// <summary>
    /// Communications speed
    /// </summary>
    public enum ProgrammerCommunicationsSpeed : byte
    {
        /// <summary>
        /// Values start at 1, so default(ProgrammerCommunicationsSpeed), which is 0, matches no
        /// named speed. The byte underlying type keeps each value to one byte.
        /// </summary>
        LOW = 0x01,
        /// <summary>
        /// Only LOW and HIGH are defined. Any other byte cast to this type is still accepted by the
        /// compiler and needs its own range check.
        /// </summary>
        HIGH = 0x02
    }

    /// <summary>
    /// Definition of valid SSI modes.
    /// </summary>
    public enum SSI_Modes
    {
        /// <summary>
        /// Normal mode.
        /// </summary>
        SSI_Normal,

        /// <summary>
        /// Auto execute mode.
        /// </summary>
        SSI_AutoExecute
    }

    /// <summary>
    /// Remote Programmer error codes.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum RemoteProgrammerError
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The programmer is not responding.
        /// </summary>
        ProgrammerNotResponding,

        /// <summary>
        /// The connection timed out.
        /// </summary>
        ServerTimeout,

        /// <summary>
        /// The connection timed out.
        /// </summary>
        HostTimeout,

        /// <summary>
        /// The host is not available.
        /// </summary>
        HostNotAvailable,

        /// <summary>
        /// The programmer is already in use.
        /// </summary>
        ProgrammerInUse,

        /// <summary>
        /// No programming server is available.
        /// </summary>
        NoProgrammingServerAvailable,

        /// <summary>
        /// Negotiating a PS session failed.
        /// </summary>
        InitiateProgrammingSessionDenied,

        /// <summary>
        /// Negotiating a PS session was cancelled, usually due to a timeout condition.
        /// </summary>
        InitiateProgrammingSessionCancelled,

        /// <summary>
        /// An unknown RPC error occurred.
        /// </summary>
        RpcError,

        /// <summary>
        /// Session not established.
        /// </summary>
        SessionNotEstablished,

        /// <summary>
        /// Incompatible host version
        /// </summary>
        IncompatibleHostVersion,

        /// <summary>
        /// Incompatible client (Host) version
        /// </summary>
        IncompatibleClientVersion,

        /// <summary>
        /// Bad connection password
        /// </summary>
        BadPassword,

        /// <summary>
        /// Host was disconnected by the server
        /// </summary>
        HostDisconnected,
    }

    /// <summary>
    /// Remote Programmer server types.
    /// </summary>
    public enum RemoteProgrammerServerType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The registration server.
        /// </summary>
        RegistrationServer,

        /// <summary>
        /// The programming server.
        /// </summary>
        ProgrammingServer,
    }

    /// <summary>
    /// Command codes that may be sent to the instrument.
    /// </summary>
    public enum InstrumentCommand
    {
        /// <summary>
        /// dspNoOp
        /// </summary>
        NoOperation = 0,

        /// <summary>
        /// dspResetDSP
        /// </summary>
        ResetDSP = 1,

        /// <summary>
        /// dspVerifyEEPROM
        /// </summary>
        VerifyEEPROM = 2,

        /// <summary>
        /// dspCallSubProgram
        /// </summary>
        CallSubProgram = 3,

        /// <summary>
        /// dspRefreshActive
        /// </summary>
        RefreshActive = 4,

        /// <summary>
        /// dspActivatePreset1
        /// </summary>
        ActivatePreset1 = 5,

        /// <summary>
        /// dspActivatePreset2
        /// </summary>
        ActivatePreset2 = 6,

        /// <summary>
        /// dspActivatePreset3
        /// </summary>
        ActivatePreset3 = 7,

        /// <summary>
        /// dspActivatePreset4
        /// </summary>
        ActivatePreset4 = 8,

        /// <summary>
        /// dspActivatePreset5
        /// </summary>
        ActivatePreset5 = 9,

        /// <summary>
        /// dspGetInputSpectrum
        /// </summary>
        GetInputSpectrum = 10,

        /// <summary>
        /// dspGetGainVector
        /// </summary>
        GetGainVector = 11,

        /// <summary>
        /// dspToggleUIEnable
        /// </summary>
        ToggleUIEnable = 12,

        /// <summary>
        /// dspToggleSineGen
        /// </summary>
        ToggleSineGen = 13,

        /// <summary>
        /// dspPulsedSineGen
        /// </summary>
        PulsedSineGen = 14,

        /// <summary>
        /// dspToggleNoiseGen
        /// </summary>
        ToggleNoiseGen = 15,

        /// <summary>
        /// dspGetVCGain
        /// </summary>
        GetVCGain = 16,

        /// <summary>
        /// dspSetVCGain
        /// </summary>
        SetVCGain = 17,

        /// <summary>
        /// dspToggleAdaptive
        /// </summary>
        ToggleAdaptive = 18,

        /// <summary>
        /// dspMuteOutput
        /// </summary>
        MuteOutput = 19,

        /// <summary>
        /// dspEnableOutput
        /// </summary>
        EnableOutput = 20,

        /// <summary>
        /// dspToggleOutput
        /// </summary>
        ToggleOutput = 21,

        /// <summary>
        /// dspStartRealTimeDataStreaming
        /// </summary>
        StartRealTimeDataStreaming = 22,

        /// <summary>
        /// dspStopRealTimeDataStreaming
        /// </summary>
        StopRealTimeDataStreaming = 23,

        /// <summary>
        /// dspGetRealTimeData
        /// </summary>
        GetRealTimeData = 24,

        /// <summary>
        /// dspStopDSP
        /// </summary>
        StopDSP = 25,

        /// <summary>
        /// dspStartDSP
        /// </summary>
        StartDSP = 26,

        /// <summary>
        /// dspInitializeFeedbackFilter
        /// </summary>
        InitializeFeedbackFilter = 27,

        /// <summary>
        /// dspGetOutputLevels
        /// </summary>
        GetOutputLevels = 28,

        /// <summary>
        /// dspGetExpansionFlags
        /// </summary>
        GetExpansionFlags = 29,

        /// <summary>
        /// dspGetEnvironmentalDetectFlags
        /// </summary>
        GetEnvironmentalDetectFlags = 30,

        /// <summary>
        /// dspGetEnvironmentalAdaptGains
        /// </summary>
        GetEnvironmentalAdaptGains = 31,

        /// <summary>
        /// dspGetDynamicDirectionalMode
        /// </summary>
        GetDynamicDirectionalMode = 32,

        /// <summary>
        /// dspGetBroadbandInputLevel
        /// </summary>
        GetBroadbandInputLevel = 33,

        /// <summary>
        /// dspReadWriteEEPROMBlock
        /// </summary>
        ReadWriteEEPROMBlock = 34,

        /// <summary>
        /// dspEnableDataLog
        /// </summary>
        EnableDataLog = 35,

        /// <summary>
        /// dspDisableDataLog
        /// </summary>
        DisableDataLog = 36,

        /// <summary>
        /// dspResetDataLog
        /// </summary>
        ResetDataLog = 37,

        /// <summary>
        /// dspAbortFBCInitialization
        /// </summary>
        AbortFBCInitialization = 38,

        /// <summary>
        /// dspResetFBCInitialization
        /// </summary>
        ResetFBCInitialization = 39,

        /// <summary>
        /// dspSelfDiagnosticsInit
        /// </summary>
        SelfDiagnosticsInit = 40,

        /// <summary>
        /// dspSelfDiagnosticsTest
        /// </summary>
        SelfDiagnosticsTest = 41,

        /// <summary>
        /// dspEventIndicatorDemo
        /// </summary>
        EventIndicatorDemo = 42,

        /// <summary>
        /// dspGetChannelLevels
        /// </summary>
        GetChannelLevels = 43,

        /// <summary>
        /// dspGetWirelessStatistics
        /// </summary>
        GetWirelessStatistics = 44,

        /// <summary>
        /// dspRFEnable
        /// </summary>
        RFEnable = 45,

        /// <summary>
        /// dspRFDisable
        /// </summary>
        RFDisable = 46,

        /// <summary>
        /// dspWirelessRefresh
        /// </summary>
        WirelessRefresh = 47,

        /// <summary>
        /// dspFittingSessionEnable
        /// </summary>
        FittingSessionEnable = 48,

        /// <summary>
        /// dspFittingSessionDisable
        /// </summary>
        FittingSessionDisable = 49,

        /// <summary>
        /// dspGenericSineGenOn - turn on any sine generator
        /// </summary>
        SineGenOn = 50,

        /// <summary>
        /// dspGenericSineGenOff - turn off any sine generator
        /// </summary>
        SineGenOff = 51,

        /// <summary>
        /// dspSparseWrite
        /// </summary>
        SparseWrite = 52,

        /// <summary>
        /// dspEnableBLEWirelessLinkSpeed - toggle between 1meg and 2meg wireless link speed
        /// </summary>
        EnableBLEWirelessLinkSpeed = 53,

        /// <summary>
        /// dspActivatePreset6
        /// </summary>
        ActivatePreset6 = 54,

        /// <summary>
        /// dspStartResistiveID
        /// </summary>
        StartResistiveID = 55,

        /// <summary>
        /// dspGetResistiveID
        /// </summary>
        GetResistiveID = 56,

        /// <summary>
        /// dspPowerOff
        /// </summary>
        PowerOff = 57,

        /// <summary>
        /// dspEnterBLEPairingMode
        /// </summary>
        EnterBLEPairingMode = 58,

        /// <summary>
        /// dspReinitializeDSP
        /// </summary>
        ReInitializeDSP = 59,

        /// <summary>
        /// dspReceiverCommand
        /// </summary>
        ReceiverCommand = 60,

        /// <summary>
        /// dspGetReceiverTypeID
        /// </summary>
        GetReceiverTypeID = 61,
        // Named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        GetDSPDataPackets = 62,
    }


    /// <summary>
    /// Status definition contains the flags in block 1 returned from the instrument when getting status.
    /// </summary>
    public enum InstrumentStatus
    {
        /// <summary>
        /// Busy Status.
        /// </summary>
        BusyStatus = 1,

        /// <summary>
        /// Mute Status.
        /// </summary>
        MuteStatus = 2,

        /// <summary>
        /// UI Enable Status.
        /// </summary>
        UIEnableStatus = 3,

        /// <summary>
        /// Sine Generator Status.
        /// </summary>
        SineGeneratorStatus = 4,

        /// <summary>
        /// Noise Generator Status.
        /// </summary>
        NoiseGeneratorStatus = 5,

        /// <summary>
        /// Test Mode Status.
        /// </summary>
        TestModeStatus = 6,

        /// <summary>
        /// Self Test Result.
        /// </summary>
        SelfTestResult = 7,

        /// <summary>
        /// Command Mode Status.
        /// </summary>
        CommandMode = 8,

        /// <summary>
        /// The EEPROM is locked.
        /// </summary>
        EEPROMLocked = 9,

        /// <summary>
        /// The PRAM is locked.
        /// </summary>
        PRAMLocked = 10,

        /// <summary>
        /// The real-time data stream is active.
        /// </summary>
        RealTimeDataActive = 11,

        /// <summary>
        /// The DSP is currently enabled.
        /// </summary>
        DSPEnabled = 12,

        /// <summary>
        /// Auto Execute is enabled.
        /// </summary>
        AutoExecuteEnabled = 13,

        /// <summary>
        /// RF channel is enabled (for wireless programming)
        /// </summary>
        RF_Enabled = 14,

        /// <summary>
        /// The link speed for BLE wireless is 2meg
        /// </summary>
        BLEWirelessLinkSpeed = 15,

        /// <summary>
        /// Set if the receiver ID results are ready for retrieval
        /// </summary>
        ReceiverIDResultsReady = 16,

        /// <summary>
        /// NFMI channel is enabled (for wireless programming)
        /// </summary>
        NFMI_Enabled = 17,

        /// <summary>
        /// The last command was not accepted.
        /// </summary>
        CmdError = 18,

        /// <summary>
        /// The last transfer failed its CRC check.
        /// </summary>
        CrcError = 19,

        /// <summary>
        /// The SSI status reports the public data area (SDA) as verified.
        /// </summary>
        SSISDAVerify = 20,

        /// <summary>
        /// Vote is enabled, which takes part of the SSI buffer.
        /// </summary>
        VoteEnabled = 21,

        /// <summary>
        /// A status request sent only to keep the link to a busy instrument alive.
        /// </summary>
        IsBusyKeepAliveRequest = 22,
        /// <summary>
        /// The EEPROM holds a bootable image (bit 15 of the Roxo status word).
        /// </summary>
        EEPROMBootable = 23,
        // Status types that the Tatra5 wireless protocol (Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5) decodes itself and no member above has.
        AutoDetect = 24,
        CheckPowerSettingWithDataRead = 25,
        DeviceResponding = 26,
        RecieverOutput = 27,
        // Status type of the Faraday1 protocol (Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday1), which reports it as never set.
        TwoWayStatePresent = 28,
        // Named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        LeadInOut = 29,
    }

    /// <summary>
    /// Event handler delegate called when a power off occurs
    /// </summary>
    /// <param name="source">The programmer</param>
    /// <param name="e">what reason the power off occurred</param>
    public delegate void PowerOffEventHandler(object source, PowerOffEventArgs e);

    /// <summary>
    /// Event handler delegate for system errors
    /// </summary>
    /// <param name="source">The programmer</param>
    /// <param name="e">Arguments describing the error</param>
    public delegate void SystemErrorEventHandler(object source, SystemErrorEventArgs e);

    /// <summary>
    /// Wireless operation from the programmer
    /// </summary>
    public enum WirelessOperation
    {
        /// <summary>
        /// The battery is low
        /// </summary>
        BatteryLow = 0,

        /// <summary>
        /// Power off the programmer
        /// </summary>
        PowerOff,

        /// <summary>
        /// Channel error (i.e. No channels available)
        /// </summary>
        ChannelError,

        /// <summary>
        /// System error (i.e. bad firmware)
        /// </summary>
        SystemError
    }

    /// <summary>
    /// Wireless Protocol Identifiers
    /// </summary>
    public enum WirelessProtocolIdentifers
    {
        /// <summary>
        /// Undefined (not used)
        /// </summary>
        Protocol_None = 0,

        /// <summary>
        /// Hearing Instrument Programming Protocol running on NL2 Wireless Protocol
        /// </summary>
        Protocol_NEARLINK,

        /// <summary>
        /// Hearing Instrument Programming Protocol running on Procom Wireless Protocol
        /// </summary>
        Protocol_PROCOM,

        /// <summary>
        /// Hearing Instrument Programming Protocol running on EIC Wireless Protocol
        /// </summary>
        Protocol_STARCOM
    }

    /// <summary>
    /// Wireless Programming device types
    /// </summary>
    public enum ProgramHandleInfoBLEProgrammerType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// Oticon TruLink product
        /// </summary>
        TruLink,

        /// <summary>
        /// Noahlink Wireless product
        /// </summary>
        NoahlinkWireless,

        /// <summary>
        /// Noahlink Wireless 2 product
        /// </summary>
        NoahlinkWireless2,

        /// <summary>
        /// Nordic BLE dongle product
        /// </summary>
        NordicBLEDongle,

        /// <summary>
        /// ZenvaTec remote control (BLE)
        /// </summary>
        ZenvaTec,
    }
}
