/*
 * Declares the contract for a hearing-instrument programming service. It opens a programmer, finds
 * instruments by Side or by programmer channel, identifies and brands them, moves data through
 * read and write transactions, and runs longer operations such as feedback canceller
 * initialization, real-ear measurement and firmware upgrade. Detect and DetectByProgrammerChannel
 * return the IAudiologyInstrumentHandle that most later members take, so that handle ties a
 * sequence of calls to one connected device. FBC initialization and REM each come as create,
 * validity-check, run and cancel members, firmware upgrade has run, validity-check and cancel
 * members, and the three events at the top carry their progress. The wireless members cover
 * discovery, assigning found aids to a side or channel, link statistics and firmware logging.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Framework;
    using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.HardwareProgrammer;
    using System.Threading;
    using ModelChangedEventArgs = Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs;

    /// <summary>
    /// Implementers must also supply Dispose, and DisposeButKeepProgrammerOpen below is a second
    /// way to end the service.
    /// </summary>
    public interface IProgrammingService : IDisposable
    {
        /// <summary>
        /// These are the progress channels for the FBC initialization, real-ear measurement and
        /// firmware-upgrade operation groups declared further down.
        /// </summary>
        event FBCInitProgressEventHandler FBCInitProgressEvent;
        event REMProgressEventHandler REMProgressEvent;
        event HAFirmwareUpgradeProgressEventHandler HAFirmwareUpgradeProgressEvent;

        /// <summary>
        /// The token is optional. Omitting it passes default(CancellationToken), which can never be
        /// cancelled, so the open cannot be interrupted that way.
        /// </summary>
        void Open(CancellationToken cancellationToken = default);
        bool IsOpen { get; }

        /// <summary>
        /// The result is an unsigned handle value that comes from the programmer. Callers should
        /// treat it as opaque.
        /// </summary>
        uint GetProgrammerLoginHandle();

        /// <summary>
        /// This property exposes the battery-low, channel-error, power-off and system-error events
        /// through a single object.
        /// </summary>
        IWirelessEvents WirelessEvents { get; }

        /// <summary>
        /// Because the Obsolete attribute passes true, any call to this overload (or to the two
        /// similar overloads below) is a compile error rather than a warning. Callers must use the
        /// variant that takes an int? appId, and they may pass null when they have no app id.
        /// </summary>
        [Obsolete("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.", true)]
        IAudiologyInstrumentHandle Detect(Side side);
        IAudiologyInstrumentHandle Detect(Side side, int? appId);

        [Obsolete("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.", true)]
        IFirmwareDefinitionHandle Detect(Side side, out HybridIdNotFoundException notFoundException);
        /// <summary>
        /// This variant returns a firmware definition handle instead of an instrument handle. It
        /// also hands back a HybridIdNotFoundException through an out parameter, which the caller
        /// should inspect after the call.
        /// </summary>
        IFirmwareDefinitionHandle Detect(Side side, int? appId, out HybridIdNotFoundException notFoundException);

        [Obsolete("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.", true)]
        IAudiologyInstrumentHandle DetectByProgrammerChannel(uint channel);
        /// <summary>
        /// This overload locates the instrument by a raw programmer channel number instead of a
        /// Side. That is the same uint channel that AssignAidToAProgrammerChannel takes.
        /// </summary>
        IAudiologyInstrumentHandle DetectByProgrammerChannel(uint channel, int? appId);

        /// <summary>
        /// The last three parameters are optional, with fittingMda null, MdasOnly false and
        /// engineeringIdentityMda null. A call can therefore supply just the side, the handle and
        /// the audiology identity MDA and still receive an IAudiologyInstrument.
        /// </summary>
        IAudiologyInstrument Brand(Side sideProgrammer, IAudiologyInstrumentHandle audiologyHandle, IAudiologyIdentityMda audiologyIdentityMda, IFittingMda fittingMda = null, bool MdasOnly = false, Zenrovio.Hia.Engineering.Instrument.IEngineeringIdentityMda engineeringIdentityMda = null);

        /// <summary>
        /// This binds an existing IAudiologyInstrument to a handle without branding, so later
        /// handle-based calls can reach that instrument.
        /// </summary>
        void AttachInstrument(IAudiologyInstrument instrument, IAudiologyInstrumentHandle instrumentHandle);
        bool IsInstrumentCompatible(Side side, IAudiologyInstrument audiologyInstrument, IAudiologyInstrumentHandle audiologyInstrumentHandle, IAudiologyIdentityMda audiologyInstrumentMda);
        bool IsPlatformCompatbile(IAudiologyInstrumentHandle connectedAidHandle, IAudiologyInstrument instrumentToTest);

        /// <summary>
        /// Besides the identity MDA it returns, the method fills two out values: the fitting MDA
        /// and a Version. firmwareDefinitionType defaults to
        /// FirmwareDefinitionType.FirmwareDefinition.
        /// </summary>
        IAudiologyIdentityMda Identify(IAudiologyInstrumentHandle instrumentHandle, out IFittingMda fittingMda, out Version versionInfo, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition);
        /// <summary>
        /// The handle is passed by ref, so an implementation may replace the caller's handle
        /// variable while identifying. Callers should reuse the variable afterwards, not any
        /// earlier copy.
        /// </summary>
        Version IdentifyEngineering(ref IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition);

        /// <summary>
        /// This builds a new read transaction from the given instructions. ReadTransaction below
        /// instead runs a transaction the caller already holds.
        /// </summary>
        IInstrumentReadTransaction ReadAndCreateTransaction(IAudiologyInstrumentHandle audiologyHandle, ReadTransactionInstructions readInstructions);
        void ReadTransaction(IAudiologyInstrumentHandle audiologyHandle, IInstrumentReadTransaction readTransaction, bool verify);
        /// <summary>
        /// ApplyGeneratedData and VerifyChecksumAgainstExpectedData both return bool, unlike the
        /// void read, so callers must check the result themselves.
        /// </summary>
        bool ApplyGeneratedData(IAudiologyInstrumentHandle audiologyHandle, IInstrumentReadTransaction readTransaction, bool verify);
        bool VerifyChecksumAgainstExpectedData(IAudiologyInstrumentHandle audiologyHandle, IInstrumentReadTransaction readTransaction);

        bool IsInstrumentConnected(Side side);
        /// <summary>
        /// This overload checks a specific handle on the side, while the one above takes only the
        /// side.
        /// </summary>
        bool IsInstrumentConnected(Side side, IAudiologyInstrumentHandle audiologyHandle);
        bool IsProgrammerConnected();
        /// <summary>
        /// The command is a plain string, so support is checked by name against the handle's
        /// device.
        /// </summary>
        bool IsCommandSupported(IAudiologyInstrumentHandle audiologyHandle, string command);
        /// <summary>
        /// The method returns void and has no timeout parameter, so it blocks the calling thread
        /// until it returns.
        /// </summary>
        void WaitForInstrumentNotBusy(IAudiologyInstrumentHandle audiologyHandle);
        bool HybridIdsMatch(IAudiologyInstrumentHandle instrumentHandle1, IAudiologyInstrumentHandle instrumentHandle2);

        /// <summary>
        /// Parameters listed in parametersToSkip are meant to keep their current values. A HashSet
        /// gives constant-time membership checks per ParamIdentifier.
        /// </summary>
        void ResetBleNvmParametersToFactoryDefaults(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, HashSet<ParamIdentifier> parametersToSkip);

        /// <summary>
        /// Program writes the given identity and fitting MDA through the handle. ProgramToEEPROM
        /// takes only the handle.
        /// </summary>
        void Program(IAudiologyInstrumentHandle audiologyHandle, IAudiologyIdentityMda audiologyIdentity, IFittingMda fittingMDA);
        void ProgramToEEPROM(IAudiologyInstrumentHandle audiologyHandle);
        void Close();

        /// <summary>
        /// This is an alternative to Dispose that returns an IProgrammingService, which callers
        /// should use afterwards for continued programmer access.
        /// </summary>
        IProgrammingService DisposeButKeepProgrammerOpen();

        bool IsRTDInputAndGainMeasurementSupported(IAudiologyInstrumentHandle iAudiologyInstrumentHandle);
        bool IsRealTimeDataMeasurementSupported(IAudiologyInstrumentHandle iAudiologyInstrumentHandle);
        /// <summary>
        /// StartRealtimeMeasurement and StopRealtimeMeasurement take both a handle and a Side, so a
        /// stop call must name the same pair that started the measurement.
        /// </summary>
        void StartRealtimeMeasurement(IAudiologyInstrumentHandle audiologyHandle, Side side);
        void StopRealtimeMeasurement(IAudiologyInstrumentHandle audiologyHandle, Side side);
        /// <summary>
        /// These two members have event-handler signatures (sender, ModelChangedEventArgs), so they
        /// can be subscribed directly to ModelChanged-style events for the left and right sides.
        /// </summary>
        void RealTimeData_rightModelChanged(object sender, ModelChangedEventArgs e);
        void RealTimeData_leftModelChanged(object sender, ModelChangedEventArgs e);
        IRealTimeData GetRealtimeData(IAudiologyInstrumentHandle audiologyHandle);

        void EnterBLEPairingMode(IAudiologyInstrumentHandle audiologyHandle, int duration);
        void StartReceiverID(IAudiologyInstrumentHandle audiologyHandle);
        /// <summary>
        /// When _ignoreReadyCheck is true, the receiver data is requested without a readiness check
        /// first.
        /// </summary>
        byte[] GetReceiverData(IAudiologyInstrumentHandle audiologyHandle, bool _ignoreReadyCheck);
        int GetReceiverIDType(IAudiologyInstrumentHandle audiologyHandle);
        /// <summary>
        /// This takes uncorrected real-time data and returns a corrected IRealTimeData for the
        /// given side, memory index and port kind. The input object is passed in, not by ref.
        /// </summary>
        IRealTimeData ApplyModelCorrectionsToRealTimeData(Side side, IAudiologyInstrument audiologyInstrument, IRealTimeData uncorrectedRTD, int currentMemoryIndex, bool isSpeedPort);

        /// <summary>
        /// MuteOutput sets the state, GetMuteState queries it, and GetLastMuteState and
        /// GetLastUIEnableState have the same handle-only signature.
        /// </summary>
        void MuteOutput(IAudiologyInstrumentHandle audiologyHandle, bool muteOn);
        bool GetMuteState(IAudiologyInstrumentHandle audiologyHandle);
        bool GetLastMuteState(IAudiologyInstrumentHandle audiologyHandle);
        bool GetLastUIEnableState(IAudiologyInstrumentHandle audiologyHandle);

        bool GetDSPEnabledState(IAudiologyInstrumentHandle audiologyHandle);
        void SetDSPEnabledState(IAudiologyInstrumentHandle audiologyHandle, bool DSPEnabledState);
        /// <summary>
        /// The write transaction is supplied by the caller rather than created here, so the change
        /// travels with whatever else that transaction holds.
        /// </summary>
        void EnableDataLogInRAM(bool dataLoggingOn, IAudiologyInstrumentHandle audiologyHandle, IInstrumentWriteTransaction writeTransaction);

        void SetCrosBiCrosDeviceType(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, CrosBiCrosDeviceType crosBiCrosDeviceType);
        void ClearDataLog(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);
        AFIStateCorrectionStatus GetAFIState(IAudiologyInstrument audiologyInstrument);

        bool IsFBCInitializationConfigurationNeeded(IAudiologyInstrument audiologyInstrument);
        void SetCalFBCFilterDelay(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);
        void ValidateREM2ccData(Side side, IAudiologyInstrument audiologyInstrument);
        void EnableAidControls(IAudiologyInstrumentHandle audiologyHandle, bool enable);
        /// <summary>
        /// This overload also carries the current memory as a byte. The two-argument form leaves
        /// that out.
        /// </summary>
        void EnableAidControls(IAudiologyInstrumentHandle audiologyHandle, bool enable, byte currentMemory);
        void UpdateGATT_HAVolumeControlLevel(IAudiologyInstrumentHandle audiologyInstrumentHandle, int level);
        void UpdateGATT_MemoryEnable(IAudiologyInstrumentHandle audiologyInstrumentHandle, bool enable, int memoryIndex);
        bool GetRebootStatus(IAudiologyInstrumentHandle audiologyHandle);
        void ActivateMemory(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, int memoryIndex);
        /// <summary>
        /// aiOverride is optional and defaults to null.
        /// </summary>
        void GenerateTone(IAudiologyInstrumentHandle audiologyHandle, bool turnOn, IAudiologyInstrument aiOverride = null);
        void WirelessPresentTone(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, bool turnOn, int frequency, double level);
        void GenerateToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, ToneSequence toneSequence);
        void GenerateDemoMemoryToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, int memoryToneIndex);
        /// <summary>
        /// This Obsolete attribute has no true flag, so calls to this overload still compile, with
        /// a warning. That differs from the Detect overloads above.
        /// </summary>
        [Obsolete("Tone duration and ramp duration are deprecated and not available in newer devices. Use the version of the method that does not contain those parameters (which is hard-coded to 192 ms and 32 ms respectively).")]
        void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, double toneDuration, double rampDuration, int frequency, double level, double interStimulusTime, int minSeqCount, bool pulsed);
        void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, int frequency, double level, double interStimulusTime, int minSeqCount, bool pulsed);
        void GenerateCustomToneSequence(IAudiologyInstrumentHandle audiologyHandle, CustomToneSequence customtone);
        void StopCustomTone(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);

        /// <summary>
        /// Each of the three write families (plain, active memory, with mute) has an overload that
        /// adds a verify flag.
        /// </summary>
        void WriteTransaction(IAudiologyInstrumentHandle instrumentHandle, IInstrumentWriteTransaction writeTransaction);
        void WriteTransaction(IAudiologyInstrumentHandle instrumentHandle, IInstrumentWriteTransaction writeTransaction, bool verify);

        void WriteActiveMemoryTransaction(IAudiologyInstrumentHandle instrumentHandle, IInstrumentWriteTransaction writeTransaction);
        void WriteActiveMemoryTransaction(IAudiologyInstrumentHandle instrumentHandle, IInstrumentWriteTransaction writeTransaction, bool verify);
        void WriteTransactionWithMute(IAudiologyInstrumentHandle instrumentHandle, IInstrumentWriteTransaction writeTransaction);
        void WriteTransactionWithMute(IAudiologyInstrumentHandle instrumentHandle, IInstrumentWriteTransaction writeTransaction, bool verify);

        ProgrammerType GetProgrammerType();
        void ResetProgrammer();
        IFirmwareConfiguration GetFirmwareConfiguration(IAudiologyInstrumentHandle audiologyHandle);
        Version GetInstrumentFirmwareDevelopmentVersion(IAudiologyInstrumentHandle audiologyHandle);
        Version GetInstrumentFirmwareVersion(IAudiologyInstrumentHandle audiologyHandle);
        string GetInstrumentHybrid(IAudiologyInstrumentHandle audiologyHandle);
        string GetProgrammerSerialNumber();
        string GetProgrammerFirmwareVersion();
        string GetProgrammerHardwareVersion();
        Dictionary<string, Version> GetProgrammerVersionInfo();
        /// <summary>
        /// These bootloader checks take the engineering FirmwareVersion type by full name alongside
        /// a System.Version for the bootloader.
        /// </summary>
        bool IsBootloaderProduction(Zenrovio.Hia.Engineering.FirmwareVersion firmwareVersion, Version bootLoader);
        bool IsBootloaderForFirmwareConfigType(Zenrovio.Hia.Engineering.FirmwareVersion firmware, Version bootLoader, FirmwareConfigType config);
        Version GetBootloaderFirmwareVersion(IAudiologyInstrumentHandle audiologyHandle);
        DateTime GetBrandTimeOfAidOnWire(IAudiologyInstrument ai);
        void UpdateBrandTime(IAudiologyInstrument ai, DateTime brandTime);
        /// <summary>
        /// The WriteOnly variants and the two InstrumentContentTypes builders further down produce
        /// content-type sets. ReadByInstrumentContentType and VerifyChecksum then consume those
        /// sets.
        /// </summary>
        InstrumentContentTypes InstrumentContentTypes512KInstrumentWriteOnly(Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument engineeringInstrument);
        InstrumentContentTypes InstrumentContentTypesTopazWriteOnly(Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument ai);

        IFirmwareDefinitionHandle DownloadFirmware(FirmwareInfo firmwareInfo, Side sideProgrammer, IAudiologyInstrumentHandle audiologyHandle, FirmwareConfigType config);
        /// <summary>
        /// This overload adds a FirmwareBlockImageType. All three download members return an
        /// IFirmwareDefinitionHandle for later use.
        /// </summary>
        IFirmwareDefinitionHandle DownloadFirmware(FirmwareInfo firmwareInfo, Side sideProgrammer, IAudiologyInstrumentHandle audiologyHandle, FirmwareBlockImageType imageType, FirmwareConfigType config);
        IFirmwareDefinitionHandle DownloadFirmwareAndHybridLabImage(FirmwareInfo firmwareInfo, Side sideProgrammer, IAudiologyInstrumentHandle audiologyHandle, FirmwareConfigType config);
        /// <summary>
        /// This is the FBC initialization group. Create it with a handle, check it with
        /// ValidFBCInitializationOrch, run it across left and right handles, and stop it with
        /// CancelFBCInitializationOrch.
        /// </summary>
        void CreateFBCInitializationOrch(IAudiologyInstrumentHandle AudiologyInstrumentHandle);
        bool ValidFBCInitializationOrch();
        /// <summary>
        /// Both microphone response override arrays default to null, so a run can use the
        /// instrument's own responses when no overrides are passed.
        /// </summary>
        void RunFBCInitializationOrch(IAudiologyInstrumentHandle leftAudiologyInstrument, IAudiologyInstrumentHandle rightAudiologyInstrument, double[] frontMicResponseOverride = null, double[] rearMicResponseOverride = null);
        void CancelFBCInitializationOrch();
        void AdjustFBCInitializationTaper(IAudiologyInstrument audiologyInstrument);
        void UpdateMusicAdaptationSettings(IAudiologyInstrument audiologyInstrument);

        void ResetFBCInitialization(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);
        void ClearFeedbackCancellerData(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);
        void ClearFBCMSGData(Side side, IAudiologyInstrument AudiologyInstrument, IAudiologyInstrumentHandle audiologyHandle);

        /// <summary>
        /// This is the real-ear measurement group, with the same create, run, validity-check and
        /// cancel shape as the FBC group.
        /// </summary>
        void CreateREMOrchestrator(IAudiologyInstrumentHandle instrumentHandle);
        void RunRealEarMeasurementOperation(Side side, IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrumentHandle leftInstrumentHandle, IAudiologyInstrument rightAudiologyInstrument, IAudiologyInstrumentHandle rightInstrumentHandle);
        /// <summary>
        /// This operation takes left and right handles and returns a GenericPair of
        /// AudiologyException, so its failures come back as a value the caller must inspect.
        /// </summary>
        GenericPair<AudiologyException> RunAdvancedRealEarMeasurementOperation(Side side, IAudiologyInstrumentHandle leftInstrumentHandle, IAudiologyInstrumentHandle rightInstrumentHandle, bool softLevelEnable, bool averageLevelEnable, bool loudLevelEnable, double softLevel, double averageLevel, double loudLevel);
        bool ValidREMOrchestrator();
        void CancelREMOrchestrator();

        /// <summary>
        /// The HAFirmwareFieldUpgradeInfo returned here is the input that both
        /// RunHAFirmwareUpgradeOperation and RunHATierUpdateOperation expect.
        /// </summary>
        HAFirmwareFieldUpgradeInfo GetHAFirmwareFieldUpgradeInfo(IAudiologyInstrumentHandle aiHandle, IFittingMda fittingMda, AudiologyInstrumentConfig instrumentConfig, Version instrumentVersion, bool isDemoUnit, CrosBiCrosDeviceType crosType);
        HAFirmwareFieldUpgradeInfo GetWirelessDiscoveryFFUInfo(Version versionInfo, AudiologyInstrumentConfig instrumentConfig, bool mustConnectUnsecured, bool isDemoUnit, CrosBiCrosDeviceType crosType);
        /// <summary>
        /// BestFitPrefs is typed as object, so its shape is not checked at compile time.
        /// </summary>
        PostFirmwareUpgradeAidInfo RunHAFirmwareUpgradeOperation(Side side, HAFirmwareFieldUpgradeInfo upgradeInfo, Instrument instrument, int? sourceFirmwareWirelessAppId, uint productUpgradeRequest, object BestFitPrefs, string partnerDeviceSerialNumber);
        PostFirmwareUpgradeAidInfo RunHATierUpdateOperation(Side side, HAFirmwareFieldUpgradeInfo upgradeInfo, Instrument instrument, int? sourceFirmwareWirelessAppId, uint TierUpdateRequest);

        /// <summary>
        /// Use this with ReadByInstrumentContentType below. updateEEPromState and syncAdjustments
        /// control extra work after the read.
        /// </summary>
        InstrumentContentTypes InstrumentContentTypes512KInstrument(Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument ei);
        InstrumentContentTypes InstrumentContentTypesTopaz(Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument ai);
        void ReadByInstrumentContentType(InstrumentContentTypes content, 
            Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, 
            bool updateEEPromState, bool syncAdjustments);
        bool ValidHAFirmwareUpgradeOrchestrator();
        void CancelHAFirmwareUpgradeOrchestrator();

        void UpdateParamsForFactorySettings(IAudiologyInstrument ai, RestoreFactorySettingsProcessType processType, bool matrixChanged, Matrix newMatrix);
        void SetToFOGAndFactoryEnvironments(IAudiologyInstrument ai);

        bool AidSupportsFWDefinitionFeature(IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionSupportedFeatures supportedFeature);
        void ApplyEmergencyCorrections(IAudiologyInstrumentHandle audiologyHandle);

        /// <summary>
        /// Get fills two doubles, and Restore takes the same two back, so a caller can save the
        /// values before SetSoundCalibrationInputLevelTimeConstants and restore them afterwards.
        /// </summary>
        void GetSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument, out double powerTimeConstantParameterValue, out double powerLimitParameterValue);
        void RestoreSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument, double powerTimeConstantParameterValue, double powerLimitParameterValue);
        void SetSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument, SoundCalibrationInputLevelTimeConstants timeConstants);

        /// <summary>
        /// The List&lt;object&gt; returned here is what RestoreSubjectiveSpaceTimeConstants
        /// expects. Callers should keep it until they restore.
        /// </summary>
        List<object> SetSubjectiveSpaceTimeConstants(int memoryIndex, IAudiologyInstrument audiologyInstrument);
        void RestoreSubjectiveSpaceTimeConstants(IAudiologyInstrument audiologyInstrument, List<object> timeConstants);

        void RebootHearingInstrument(IAudiologyInstrumentHandle iAudiologyInstrumentHandle);
        /// <summary>
        /// Unlike RebootHearingInstrument, this reports success as a bool.
        /// </summary>
        bool PowerOffInstrument(IAudiologyInstrumentHandle iAudiologyInstrumentHandle);

        /// <summary>
        /// This property can be set at runtime, so the checksum-on-read behavior can change between
        /// calls.
        /// </summary>
        bool ChecksumOnRead { get; set; }

        int GetDefaultAcousticPlumbingItemID(AudiologyInstrumentConfig instrumentConfig, IFirmwareConfiguration firmwareConfig);

        /// <summary>
        /// Both initiate calls return a TimeSpan rather than blocking until the diagnostic
        /// finishes.
        /// </summary>
        TimeSpan InitiateSelfDiagnosticsBaseline(Side side, IAudiologyInstrumentHandle audiologyHandle);
        TimeSpan InitiateSelfDiagnosticsTest(Side side, IAudiologyInstrumentHandle audiologyHandle);
        void CancelSelfDiagnostics(IAudiologyInstrumentHandle audiologyHandle);
        void VerifyBaseLineResult(Side side, IAudiologyInstrument audiologyInstrument);
        void ClearSelfDiagnosisData(Side side, IAudiologyInstrument AudiologyInstrument);
        void SyncAdjustmentsAfterSelfDiagnosticsClear(IAudiologyInstrument instrument);
        void ValidateSelfCheckIsConsistent(Side side, IAudiologyInstrumentHandle aiHandle);

        void DownloadSpeechIndicators(Side side, IAudiologyInstrumentHandle AudiologyInstrumentHandle, IAudiologyInstrument AudiologyInstrument, int VoiceSetID);
        /// <summary>
        /// This overload adds setEnvironmentDefaults. The four-argument form omits it.
        /// </summary>
        void DownloadSpeechIndicators(Side side, IAudiologyInstrumentHandle AudiologyInstrumentHandle, IAudiologyInstrument AudiologyInstrument, int VoiceSetID, bool setEnvironmentDefaults);
        void UpdateSpeechIndicatorDirectory(Side side, IAudiologyInstrumentHandle AudiologyInstrumentHandle, IAudiologyInstrument AudiologyInstrument);

        void SetAidSide(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, Side side);

        /*****************************************************
         *  Wireless APIs
         *****************************************************/
        /// <summary>
        ///  Only used for Wireless Programmers
        /// </summary>
        /// <returns>Gets whether the connected programmer is wireless.</returns>
        bool IsProgrammerWireless();

        /// <summary>
        ///  Only used for Wireless Programmers.
        /// </summary>
        void SetFrequencyBand(byte FrequencyBand);

        /// <summary>
        ///  Only used for Wireless Programmers.
        /// </summary>
        void SetTemporaryFrequencyBand(byte FrequencyBand);

        /// <summary>
        ///  Only used for Wireless Programmers.
        /// </summary>
        byte GetFrequencyBand();

        /// <summary>
        ///  Only used for Wireless Programmers.
        /// </summary>
        byte GetTemporaryFrequencyBand();

        // Wireless discovery APIs.
        /// <summary>
        /// Gets a list of discovered wireless aids.
        /// </summary>
        WirelessAidDiscoveryInfo[] DiscoverWirelessAids(bool flush);

        /// <summary>
        /// performRSSIFiltering defaults to true. Each returned address can be passed to
        /// DiscoverOneAid.
        /// </summary>
        List<BLEConnectionAddressAndCharacteristics> GetAllBLEAddresses(bool performRSSIFiltering = true);
        WirelessAidDiscoveryInfo DiscoverOneAid(BLEConnectionAddressAndCharacteristics addr);
        /// <summary>
        /// needsSecurity and isPublicAddress both default to true, and the aid is named by its
        /// address string.
        /// </summary>
        void AssignAidToASide(Side side, String Address, bool needsSecurity = true, bool isPublicAddress = true);
        void AssignAidToAProgrammerChannel(uint channel, String Address, bool needsSecurity = true, bool isPublicAddress = true);
        /// <summary>
        /// StopSession ends the whole session, while StopOneConnection below drops only the
        /// connection for one address.
        /// </summary>
        void StopSession();
        // Functions to support wireless communications.
        void StopOneConnection(String Address);
        /// <summary>
        /// All six readings for the side come back through out parameters. The ushort
        /// WirelessChannel is the same type that GetWirelessProgrammerChannelDataByChannel takes.
        /// </summary>
        void GetWirelessAidLevels(Side side, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel, out byte Antenna);
        XmlDocument GetWirelessAidStatistics(IAudiologyInstrumentHandle audiologyInstrumentHandle, IAudiologyInstrument audiologyInstrument, string aidAddress);
        XmlDocument GetWirelessProgrammerStatistics();
        XmlDocument GetWirelessProgrammerChannelData();
        XmlDocument GetWirelessProgrammerChannelDataByChannel(ushort WirelessChannel);
        /// <summary>
        /// The discovery and programming channel lists are ushort arrays, the same type used for
        /// channel numbers elsewhere in this interface.
        /// </summary>
        ushort[] GetWirelessDiscoveryChannels();
        ushort[] GetWirelessProgrammingChannels();
        void ResetWirelessProgrammerStatistics();

        String GetWirelessProtocolAddressFromChannel(Side side);

        /// <summary>
        /// Gets the Hearing Aid Response Wait Time
        /// </summary>
        /// <returns>The response wait time in milliseconds.</returns>
        uint GetHearingAidResponseWaitTime();
        /// <summary>
        /// Set the Hearing Aid's response wait time.
        /// </summary>
        /// <param name="HARespWaitTime">The response wait time in milliseconds.</param>
        void SetHearingAidResponseWaitTime(uint HARespWaitTime);

        /// <summary>
        /// SetDiscoveryMode and GetDiscoveryMode are a setter/getter pair for the DiscoveryMode
        /// value.
        /// </summary>
        void SetDiscoveryMode(DiscoveryMode discoveryMode);
        DiscoveryMode GetDiscoveryMode();
        /// <summary>
        /// If only on AID wants to connect, the unit may stay in discovery mode until it times out if AIDs pairing with it. 
        /// This feature allows for an aging out of the unit bringing it out of discovery mode in the case where it has detected an aid
        /// but the aid has not chosen to connect to it. This only affects AID->Programmer connection initiation.
        /// </summary>
        /// <param name="enableAgeOut">true enables age out, false disables it.</param>
        void EnableDiscoveryAgeOut(bool enableAgeOut);

        /// <summary>
        /// This reads back the flag set by EnableDiscoveryAgeOut.
        /// </summary>
        bool IsDiscoveryAgeOutEnabled();

        bool AreOtherSharcsDetected();

        /// <summary>
        /// Collection begins here and ends with StopAndRetrieveRemoteControlAddresses, which
        /// returns a uint and sets an out bool.
        /// </summary>
        void StartRemoteControlAddressCollection();
        // These need to stop and return values.
        uint StopAndRetrieveRemoteControlAddresses(out bool IsWellKnownAddress);

        // Enhanced Diagnostics and Debugging
        void GetCommunicationStatistics(out ulong txBytes, out ulong rxBytes, bool resetCounts);

        /// <summary>
        /// Gets whether the wireless firmware logs are enabled or disabled.
        /// </summary>
        bool IsWirelessFirmwareLoggingEnabled { get; }

        /// <summary>
        /// Gets the current firmware logging level from the wireless firmware.
        /// </summary>
        ushort WirelessFirmwareLoggingLevel { get; }

        void EnableWirelessDebugLogging(bool EnableLogging);
        /// <summary>
        /// This overload also sets the firmware logging level that WirelessFirmwareLoggingLevel
        /// reports.
        /// </summary>
        void EnableWirelessDebugLogging(bool EnableLogging, ushort FirmwareLoggingLevel);
        XmlDocument GetUSBWirelesssProgrammerConfiguration();

        /// <summary>
        /// The mask is a single byte.
        /// </summary>
        void SetWirelessProtocolErrorControlMask(byte protocolErrorControlMask);

        void PowerCycleInstrument(Side side);

        bool IsProgrammerRemote();

        /// <summary>
        /// The result is IDisposable, so a using block releases it on every exit path, including
        /// exceptions.
        /// </summary>
        IDisposable CreateLock();

        IProgrammer Programmer { get; }
        /// <summary>
        /// This updates the programmer reference held by a firmware definition handle, such as the
        /// one that DownloadFirmware returns.
        /// </summary>
        void UpdateProgrammerFirmwareDefinitionProgrammerReference(IFirmwareDefinitionHandle firmwareDefinitionHandle);

        /// <summary>
        /// OnBeforeWrite and OnAfterWrite form a pair around a write on the same handle.
        /// </summary>
        void OnBeforeWrite(IAudiologyInstrumentHandle aiHandle);
        void OnAfterWrite(IAudiologyInstrumentHandle aiHandle);

        int GetBLEPairCount(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);
        /// <summary>
        /// value808 is a ulong passed straight through with the handle and instrument.
        /// </summary>
        void ClearInvalidBLEPairs(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, ulong value808);
        /// <summary>
        /// Unlike ClearInvalidBLEPairs, this returns an int.
        /// </summary>
        int CheckAndFixInvalidBLEPairingData(IAudiologyInstrumentHandle audiologyHandle,  IAudiologyInstrument audiologyInstrument);

        void ApplyFieldFixesRequiringRawMemoryWrites(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);

        /// <summary>
        /// The check is scoped by an InstrumentContentTypes set, like ReadByInstrumentContentType.
        /// </summary>
        bool VerifyChecksum(IAudiologyInstrumentHandle instrumentHandle, IAudiologyInstrument audiologyInstrument, InstrumentContentTypes instrumentContentTypes);

        int[] PerformWirelessEnvironmentDiagnostics();
        /// <summary>
        /// Here side is a string, not the Side enum used elsewhere in this interface.
        /// </summary>
        void UpdateUserInterfaceState(string side, string iconState);
    }
}
