using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Values are implicit and assigned by position starting at 0. Inserting or reordering members
    /// changes the numeric value of every member after that point.
    /// </summary>
    public enum AudiologyFeature
    {
        InSitu,
        VerifyLoudness,
        VerifyLoudnessPointDragging,
        SoundView,
        AutoPath,
        Compensation,
        DataLogging,
        RealEarMeasurement,
        SelfDiagnostics,
        DigitalDamping,
        SpeechInNoise,
        AFI,
        ReceiverChange,
        SupportedAutoPathBeforeInspire30,
        SpeechInNoiseForDataLoggingOnly,
        OldDataLogLookAndFeel,
        ATRUsesDirectionalMode,
        FullSpeedRealTime,
        CurrentEarhookSupportsRealEar,
        FirmwareSupportsSpeechInNoise,
        ChannelFrequencyRangeGroupTypes,
        FineTuningAdjustments,
        DTMFVolumeControl,
        DynamicPerformanceStrings,
        ThreeDSpeechMapping,
        AdvancedRealEarMeasurement,
        CompressionRatioAdjustment,
        TrueSpeech,
        SpeechUsedAsNormal,
        DerivedNormal,
        FollowUpReminder,
        LevelDependentSpeechIndicators,
        AdvancedAFI,
        PowerOnIndicator,
        UserInterface2009,
        SingleMicNoiseReduction,
        StoreMSGCurves,
        WhoopManagement,
        DTMFRemoteProgramming,
        VCBySoundClassDataLog,
        SpeechInNoiseAndNoiseCombinedForDataLogging,
        IndicatorsGeneration2,
        FittingSummary,
        VCAllows7PositionsAnd2dbStepSize,
        DAIAdvanced,
        FittingReportGeneration2,
        VCToneIndexesGeneration2,
        WirelessConfiguration,
        ReserveGainAdjustments,
        MusicGenre,
        SubjectiveSpace,
        VoiceIQ2,
        SelfLearning,
        FrequencyTranslation,
        DualOmniDirectionality,
        AdjustableVCSprinklerDirection,
        VCToneIndexesGeneration3,
        VentModel,
        SwapFitSource,
        SwapFitDestination,
        UserControlDialog,
        ForceMemEnvAtCreation2,
        DualCompressionRatios,
        AutomaticAdaptiveDirectionalityParameters,
        AutomaticAdaptiveDirectionalityPlus,
        AdaptiveDirectionalityInFirmwareOnly,
        Ear2EarPhoneStreaming,
        NonAcousticInput,
        FeatureValidationScreen,
        SingleExpertAssistantView,
        BinauralProcessing,
        RollOffToDisplayInBalloon,
        DiamondCase,
        Tinnitus,
        FBCSensitivity,
        Ear2EarCommunication,
        ToneIndicatorGlobalAdjustment,
        BluetoothStreaming,
        MemoryChangeByExternalDeviceOnly,
        iOSRemoteVolumeControl,
        BluetoothWirelessConnectivity,
        BluetoothWirelessConfiguration,
        iOSUsesMemory5,
        BandsAreLabeledAsChannels,
        BluWave3,
        AdaptiveAndDynamicSupportedPerMemoryInFirmware,
        AdaptiveAndDynamicSupportedPerMemoryInProduct,
        WirelessFirmwareButWiredProduct,
        UseReverseDirectionalSwitchingPositions,
        SubstitutesMachineNoiseForSMNR,
        Wireless900MHzProgrammingSupport,
        AutoAcclimatization,
        AutoStreaming,
        WidebandOCL,
        AdaptiveExpansionThresholds,
        HideStaticFBCOptionForProduct,
        ExposeAutoStreamingMemory,
        WirelessConfigurationThroughPhone,
        StreamBoostPlus,
        ApplyTargetMatchToMem6DuringFirstFit,
        MandarinSettingSupport,
        HideAccessoriesScreen,
        OmniAndStaticDirectionalOnly,
        VCIntermediateIndicator,
        MusicFeature,
        AdjacentChannelDifferenceConstraints,
        TargetMatchUsing2CCGainTarget,
        SideLoadOfSoundPointFWDef,
        SideLoadOfTinnitusSoundPointFWDef,
        DisplayAccessoryMicOffsetsForAutoStreamingMemory,
        AcousticAnalyzer,
        VCToneIndexesGeneration4,
        WiCROS,
        RemoteMicCapable,
        ExpandedVolumeControlTable,
        EarPhoneEarAlwaysOnForUserControls,
        HideStreamingAccessories,
        ResistiveID,
        FixedVCdBRange,
        WidebandOCLPlus,
        CoburnAcousticOptions,
        iOSDeviceCanControlVolume,
        DragAndDropUserControls,
        SnapFitReceiverCables,
        ExperienceLevelGeneration2,
        IndicatorsGeneration3,
        CopyTinnitusSettings,
        BluetoothAccessories,
        IndicatorsPlayedThroughStreamBoostMemory,
        SpatialHearing,
        ThreeStageDirectionalityFirmware,
        DynamicVolumeControl,
        VolumeResetOnMemoryChange,
        LowLevelNoiseReduction,
        NaturalEar,
        NapaVCIndicatorStyleSwitching,
        SeparateVolumeAndBalanceIndicators,
        PowerOffUserControl,
        OsloSubbandOCL,
        DataLogCanBeDisabled,
        AccessoryStreamUserControl,
        AccessoryVolumeUserControl,
        CloudFeatures,
        BluetoothFirmwareWithE2ECommunications,
        BluetoothAccessoriesPairedOutsideFitting,
        SlotBasedBluetoothStreamingAccessories,
        MonauralNoiseReduction,
        BinauralNoiseReduction,
        TapUserControl,
        UsesBlueToothRSL10,
        HealthableStepCounter,
        FallManagement,
        TransientNoiseReduction,
        InvisibleTransientNoiseReduction,
        OutputReferredOCL,
        NearFieldMagneticInduction,
        SelfDiagnostics2,
        PersonalVoiceAssistant,
        LightningAdapter,
        TuningAssistant,
        TuningAssistantAccessibleViaUserControls,
        AutoSleep,
        NuanceTableMic,
        MiniRemoteMic,
        MiniMobileCapable,
        SurflinkMobile,
        HideDataLogBatteryLife,
        SelfDiagnostics3,
        AutoRealEarMeasurement,
        AudiogramShapedTinnitusStimulus,
        LimitedE2EUserControlsVolume,
        LimitedE2EUserControlsMute,
        LimitedE2EUserControlsTinnitusVolume,
        HideAllSoundPointFeatures,
        TinnitusFittingWizard,
        RemoteFirstFit,
        DirectToConsumer,
        ContextualUI,
        PhoneCallAcceptReject,
        TapSensitivity,
        Evolv2Features,
        FBCMidFrequencyManagement,
        BTEBucketMicSensitivity,
        DirectionalMicrophoneModes,
        Memory5Ear5EasyFit,
        NoOmniOrFull,
        NotchInASL15db,
        RICTinnitusViaMultiPurposePort,
        SpeechInNoiseDataLogging,
    }

    /// <summary>
    /// The relationships this frequency has to its compressors channels.
    /// </summary>
    public class FrequencyChannelRelationship
    {
        /// <summary>
        /// The frequency must appear in Tone.Indexes. ToneIndex stores its position there, and an
        /// unknown frequency throws ArgumentException.
        /// </summary>
        public FrequencyChannelRelationship(int frequency, params int[] channels)
        {
            this.Frequency = frequency;
            this.ToneIndex = Tone.Indexes.IndexOf(frequency);
            if (this.ToneIndex == -1)
            {
                throw new ArgumentException("Frequency does not exist in Tone.Indexes.");
            }

            // Channels are copied into a new list, so later changes to the passed array do not
            // affect this instance. Passing no channels gives an empty list.
            this.Channels = channels.ToList();
        }

        public int Frequency { get; private set; }

        public int ToneIndex { get; private set; }

        public List<int> Channels { get; private set; }
    }

    /// <summary>
    /// Each value is a distinct power of two so that flags can be combined with | and tested with
    /// HasFlag. New members need the next unused bit, which is 128.
    /// </summary>
    [Flags]
    public enum CalibrationType
    {
        /// <summary>
        /// None is the only zero value and is what a default CalibrationType holds.
        /// </summary>
        None = 0,
        InputStage = 1,
        OutputStage = 2,
        DirectionalCompensation = 4,
        ArtifactCancelationCalibration = 8,
        ManualCalibration = 16,
        DualOmniMismatch = 32,
        RealEarMeasurmentCalibrated = 64,
    }
}
