using System;
using System.Collections.Generic;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Chooses which item a save acts on: a new one, the current one, or the previous one.
    /// </summary>
    public enum ActionType
    {
        New,
        Current,
        Previous,
        // Names that Zenrovio.Inspire.Main uses.
        Close,
        Discard,
        SaveAs,
    }

    /// <summary>The audiogram display mode.</summary>
    public enum HLSAudiogramMode
    {
        /// <summary>Unknown, indeterminate.</summary>
        Unknown,
        /// <summary>The actual patient audiogram.</summary>
        Patient,
        /// <summary>A preset audiogram based on audiology.</summary>
        Preset,
        /// <summary>A "normal" basic audiogram.</summary>
        Normal
    }

    /// <summary>
    /// Unknown is 0 and the rest number upward in declaration order, so inserting or reordering
    /// members changes the stored values of every member after that point. Separator is a list
    /// entry, not an audiogram shape.
    /// </summary>
    public enum AudiogramPresetType
    {
        Unknown = 0,
        Separator,

        Notched,
        CookieBite,

        RisingSevere,
        RisingModerate,
        RisingMild,

        GradFlatSevere,
        GradFlatModerate,
        GradFlatMild,

        SteeplySlopingSevere,
        SteeplySlopingModerate,
        SteeplySlopingMild,

        Precip1500ModSev,
        Precip1500MildMod,

        Precip2000Severe,
        Precip2000MildMod
    }

    /// <summary>Identifies the communications GUI screens.</summary>
    public enum CommunicationsViewType
    {
        /// <summary>
        /// The single screen type; there is nothing to branch on.
        /// </summary>
        Standard
    }

    /// <summary>Identifies the counseling tools GUI screens.</summary>
    public enum CounselingToolsViewType
    {
        /// <summary>
        /// The single counseling screen type.
        /// </summary>
        HearingLossSimulator,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        CounselingToolsView
    }

    /// <summary>Initial state for disposal.</summary>
    public enum DisposalRule
    {
        /// <summary>Initial state indeterminate.</summary>
        Unknown,
        /// <summary>Do not dispose.</summary>
        DoNothing,
        /// <summary>Dispose.</summary>
        Dispose,
        /// <summary>CLose.</summary>
        Close,
        /// <summary>Close. Dispose.</summary>
        CloseAndDispose,
        // Names that Zenrovio.Inspire.Main uses.
        SessionEnd,
    }

    /// <summary>Decides whether an office system item is included.</summary>
    public delegate bool FilterItem(IOfficeSystemItem item);

    /// <summary>Decides whether an office system item is included, given the connected instruments.</summary>
    public delegate bool FilterItemWithConnectedInstruments(IOfficeSystemItem item, IAid rightAid, IAid leftAid);

    /// <summary>
    /// Specifies various features of logic that may be available for a
    /// fitting.
    /// </summary>
    public enum FittingFeatures
    {
        /// <summary>
        /// If true, feature validation is required in order to finish a fitting.
        /// </summary>
        FeatureValidation    = 0,

        /// <summary>
        /// If true, the MXP interface is available.
        /// </summary>
        SpeechMapping        = 1,

        /// <summary>
        /// If true, the fitting supports the demo room.
        /// </summary>
        DemoRoom             = 2,

        /// <summary>
        /// If true, the interface supports Real Ear Measurement (REM).
        /// </summary>
        RealEarMeasurement          = 3,

        /// <summary>
        /// If true, the interface supports Advanced Real Ear Measurement (AREM).
        /// </summary>
        AdvancedRealEarMeasurement  = 4,

        /// <summary>
        /// Values in this enum are explicit. Add new members with the next unused number, and never
        /// renumber existing ones.
        /// </summary>
        AutoRealEarMeasurement      = 5,

        /// <summary>
        /// If true, allow automatic path selection.
        /// </summary>
        AutoPath             = 6,

        /// <summary>
        /// If true, allow multiple curves to be plotted at once.
        /// </summary>
        MultiCurveView       = 7,

        /// <summary>
        /// If true, the interface supports plotting hearing aid output curves,
        /// i.e. RECD, KAAR.
        /// </summary>
        OutputView           = 8,

        /// <summary>
        /// If true, allow the user to plot gain curves.
        /// </summary>
        GainView             = 9,

        /// <summary>
        /// If true, allow users to use the 2cc coupler (RECD values will
        /// not be stored).
        /// </summary>
        Coupler2CC           = 10,
        
        /// <summary>
        /// For hearing aids that do not require an acoustic coupler for testing.
        /// </summary>
        CouplerNone          = 11,

        /// <summary>
        /// Speech stimulus, selectable alongside the sinusoid stimulus below.
        /// </summary>
        InputStimulusSpeech  = 12,

        InputStimulusSinusoid = 13,

        /// <summary>
        /// Controls whether stimulus selection appears in the menu, separately from whether each
        /// stimulus is supported.
        /// </summary>
        ShowInputStimulusSelectionInMenu = 14,

        ShowInputStimulusCurves = 15,

        /// <summary>
        /// Results graph display mode switching in the output lab should be allowed.
        /// </summary>
        GraphDisplayModeChange = 16,

        /// <summary>
        /// Feature flag, value 17; its meaning comes from the member name only.
        /// </summary>
        FittingFormulaChange = 17,

        InSituAudiometry = 18,

        VerifyLoudness = 19,

        /// <summary>Does the hearing aid have a volume control.</summary>
        VolumeControl = 20,

        /// <summary>Does the hearing aid record data log information.</summary>
        DataLog = 21,

        /// <summary>Does the hearing aid support the volume presses for data log reporting.</summary>
        EnvironmentalWindNoise = 22,
        /// <summary>
        /// Shares the data-log environmental group with wind noise.
        /// </summary>
        EnvironmentalMachineNoise = 23,

        /// <summary>Does the hearing aid support the self check mode.</summary>
        SelfDiagnosis = 24,
        /// <summary>
        /// A separate flag from SelfDiagnosis, value 25. Test each flag on its own.
        /// </summary>
        SelfDiagnosis2 = 25,
        SelfDiagnosis3 = 26,

        /// <summary>Does the hearing aid data log report directionality information.</summary>
        DirectionalDataLog = 27,

        /// <summary>Does the hearing aid have a direct audio input (DAI).</summary>
        Acoustics = 28,

        /// <summary>Is saving allowed for the fitting.</summary>
        SaveSession = 29,

        /// <summary>
        /// Whether comparison with the previous best fit is available
        /// </summary>
        BestFit = 30,

        /// <summary>
        /// Does the speech mapping support the patient view of the screen.
        /// </summary>
        SpeechMappingScreen = 31,

        /// <summary>
        /// Environment supports noise only simulation.
        /// </summary>
        NoiseOnly = 32,

        /// <summary>
        /// Does the hearing aid have a reminder tone
        /// </summary>
        ReminderTone = 33,

        /// <summary>Does the hearing aid support the reset of the data log.</summary>
        ResetDataLog = 34,

        /// <summary>
        /// Are we allowing the instrument copy function.
        /// </summary>
        InstrumentCopy = 35,

        /// <summary>
        /// Explicit value 36; no other member depends on it.
        /// </summary>
        AcousticSignature = 36,

        /// <summary>
        /// Does the system have a cap switch feature.
        /// </summary>
        CapSwitch = 37,

        /// <summary>
        /// Does the instrument support the frequency compression transition
        /// region fitting option (only supported on Kali currently).
        /// </summary>
        FrequencyTranslation = 38,

        /// <summary>
        /// Does the system support the 2009 user interface tasks(Data Log, Indicators, Tone Generator, Subjective Space, memories).
        /// </summary>
        UserInterface2009 = 39,

        /// <summary>
        /// Does the system support 2B2 voice indicators.
        /// </summary>
        IndicatorsGeneration2 = 40,

        /// <summary>
        /// Is a fitting summary available.
        /// </summary>
        FittingSummary = 41,

        /// <summary>
        /// Does the instrument support advanced digital acoustic indicators.
        /// </summary>
        DAIAdvanced = 42,

        /// <summary>
        /// Does the hearing aid support various wireless configuration modes.
        /// </summary>
        WirelessConfiguration = 43,

        /// <summary>
        /// Can the wireless configuration be done through the configuration.
        /// </summary>
        WirelessConfigurationThroughPhone = 44,

        /// <summary>
        /// Does the hearing aid feature self learning.
        /// </summary>
        SelfLearning = 45,

        /// <summary>
        /// Explicit value 46.
        /// </summary>
        SingleExpertAssistantView = 46,

        DualCompressionRatios = 47,

        /// <summary>
        /// Is a hearing aid associated strictly to pairs
        /// </summary>
        PairedWireless = 48,

        /// <summary>
        /// Does the instrument support single mic noise reduction
        /// </summary>
        SingleMicNoiseReduction = 49,

        /// <summary>
        /// Does the hearing aid have only one microphone, making monaural noise reduction possible.
        /// </summary>
        MonauralNoiseReduction = 50,

        /// <summary>Does the hearing aid support tinnitus.</summary>
        Tinnitus = 51,

        /// <summary>Does the aid support Wind Noise Control and Amplified Noise Control.</summary>
        NoiseControl = 52,

        /// <summary>
        /// This is used for hearing aids that already have band precision, but do not want the user to see the band
        /// text every where.
        /// </summary>
        BandsAreLabeledAsChannels = 53,

        /// <summary>
        /// If true, the interface allows automatic auto acclimatization settings
        /// </summary>
        AutoAcclimatization = 54,

        /// <summary>
        /// The cloud-related flags and this one are the highest values. New flags should start at
        /// 59.
        /// </summary>
        AcousticAnalyzer = 55,

        CloudFeatures = 56,

        FallManagement = 57,

        CloudProgramming = 58,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AdvancedHAT = 59,
        // Names that Zenrovio.Inspire.Main uses.
        ADRCToggle = 60,
        AcclimatizationMix = 61,
        AdvancedDFC = 62,
        AdvancedTinnitus = 63,
        AidFamilyManagementSubPage = 64,
        AlgorithmSelection = 65,
        AutoAcclimatization_UncomfortableLoudness = 66,
        AutoCenterGraph = 67,
        AutoGain = 68,
        AutoRealEar = 69,
        AutoRealEarRealEarMeasurement = 70,
        BasicTinnitusPlus = 71,
        BatteryType = 72,
        BinauralFitRules = 73,
        BinauralVent = 74,
        ChangeDisplayMode = 75,
        ClassificationButton = 76,
        ClientDependentData = 77,
        CompleteSession = 78,
        ConditionalSaveSoundSample = 79,
        CounselMeMode = 80,
        CustomListeningTest = 81,
        DataLogCompressed = 82,
        // Zenrovio.Inspire.Main's and Zenrovio.Inspire.GlobalViews.WPF's names for features above: the data log, the gain and output views, the multicurve
        // view, the input-stimulus curves and loudness verification.
        DataLogging = DataLog,
        DataLogging_Print = 84,
        DataLogging_SaveAs = 85,
        DataloggingSummary = 86,
        DifferencesFromModel = 87,
        DirectionalIndicator = 88,
        DisableCompleteButton = 89,
        DisplayEnergyCurveChart = 90,
        DisplayInterScaledChart = 91,
        DisplayKneeDataChart = 92,
        DisplayOutputChart = 93,
        DisplayScalingDefinitionGraph = 94,
        DynamicAdjustments = 95,
        EndSession = 97,
        EnvironmentalAdaptiveBasicContrast = 98,
        FBCSettingsNew = 99,
        FineTune = 100,
        FineTuning = 101,
        FittingFeature = 102,
        FittingFormula = 103,
        FrequencyGain = GainView,
        FrequencyOutput = OutputView,
        FrequencyScaling = 106,
        GlobalGain = 107,
        GraphButton = 108,
        HearingAidAcoustics = 109,
        HideCompleteButton = 110,
        HpfFrequencySliders = 111,
        ImportCogniHearConfig = 112,
        InSitu = 113,
        IncrementalGain = 114,
        IndividualChannelAdjustment = 115,
        InspectGraphMin = 116,
        IsTemplateSupported = 117,
        LaunchREMProbeMicWizard = 118,
        LaunchREMWizard = 119,
        LaunchTransducerCheckWizard = 120,
        LdsLoadCapacitanceListEdit = 121,
        LdsSimpleOptions = 122,
        LegacyGraph = 123,
        LiveListen = 124,
        LoadSettings = 125,
        ManageRemoteLocation = 126,
        MenuFile = 127,
        MenuItem_Zenrovio_BestFit = 128,
        MenuPatient = 129,
        MicAndNoiseArrow = 130,
        MirrorMode = 131,
        Modifiers = 132,
        ModifyDefaultFittingList = 133,
        MultiSidedFrequencyPanel = 134,
        Multicurve = MultiCurveView,
        Mute = 136,
        NewFormatHearingAidUsage = 137,
        NfbAtrFrequencySliders = 138,
        NfbAtrHpfMenu = 139,
        NfbAtrToggle = 140,
        NfbInformationDialog = 141,
        NfbNotificationDialog = 142,
        NoaHl = 143,
        PairedWirelessFittings = 144,
        PatientCounseling = 145,
        PreferencesMenu = 146,
        PreviewMode = 147,
        PrintOptions = 148,
        PrintReport = 149,
        ProReScaling = 150,
        REM = 151,
        RealEarMeasurementUpgradeScreen = 153,
        RealEarMeasurement_DataLogging = 154,
        RealTime2Measure = 155,
        RealTimeMeasure = 156,
        ReorderListButtons = 157,
        ReorganizedAcclimatizationAndQuickfit = 158,
        ReportList = 159,
        Reports = 160,
        Requirement = 161,
        RoutingRule = 162,
        SaveSettings = 163,
        SelfCheckRESM = 164,
        Settings = 165,
        ShowHideAudToolbar = 166,
        ShowHideAutofit = 167,
        ShowHideMemorySelect = 168,
        ShowHideVolumeSelect = 169,
        ShowInputStimulus = ShowInputStimulusCurves,
        SimpleAdjust = 171,
        SoundDirection = 172,
        SoundPath = 173,
        SpeechInNoise = 175,
        SquareOffHearingLoss = 177,
        Streaming = 178,
        SyncLevels = 179,
        TOPAZ = 180,
        TargetCurvesVisibility = 181,
        TargetPositioningLoud = 182,
        TargetPositioningSoft = 183,
        TeleCoilTone = 184,
        Telecoil = 185,
        TestButton = 186,
        TinnitusMaskers = 187,
        TinnitusMemories = 188,
        ToggleGraphType = 189,
        ToggleLeftMute = 190,
        ToggleRightMute = 191,
        ToggleTransducerTesting = 192,
        UnHide = 193,
        UndoButton = 194,
        Verifit = 195,
        VerifyComfort = VerifyLoudness,
        VolumeControlTest = 197,
        VolumeOffset = 198,
        Wireless = 199,
        WorkingMemories = 200,
        iCal2NoahLink = 202,
        // Named by the standalone host (Zenrovio.Inspire.Host.Standalone).
        ExtendedHaGainAndCirosound = 203,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        AudiologyNR = 204,
        ConversationControl = 205,
        ExpanderNoiseControlNav = 206,
        FragmentExpertAssistant_RC = 207,
        FragmentFittingStrategesUnderMP = 208,
        HasCommandLevelData = 209,
        MultiEnvironmentControl = 210,
        MusicProgram = 211,
        NeurofitEnabled = 212,
        PatientTools = 213,
        PatientToolsMET = 214,
        PatientToolsSMET = 215,
        PatientTools_RC = 216
    }

    /// <summary>
    /// Specifies various nodes available in the tracking tree.
    /// </summary>
    public enum FittingNodeName
    {

        /// <summary>
        /// InSitu is fixed at 0. The later nodes follow in declaration order.
        /// </summary>
        InSitu = 0,

        FittingStandard,

        FittingAdvancedBand,

        FittingAudiometer
    }

    /// <summary>
    /// Used to identify sub areas within a fitting view.
    /// </summary>
    public enum FittingViewSubType
    {
        /// <summary>
        /// None means no sub area. The patient tools entries refine the patient tools view.
        /// </summary>
        None,

        PatientToolsSelfCheck,

        PatientToolsCloudProgramming,

        PatientToolsFallManagement
    }

    /// <summary>
    /// Used to identify various visual areas in the fitting GUI.
    /// </summary>
    public enum FittingViewType
    {
        /// <summary>
        /// Indeterminate or unknown fitting view type.
        /// </summary>
        Default,

        /// <summary>Legacy compression, not really used anymore.</summary>
        LegacyCompression,

        /// <summary>Quick fit view.</summary>
        QuickFit,

        /// <summary>
        /// Members without explicit values number in declaration order. Inserting anywhere except
        /// at the end shifts every later view type value.
        /// </summary>
        AutoAcclimatization,

        FrequencyTranslation,

        Audiometer,
        /// <summary>Band view.</summary>
        Band,
        /// <summary>Channel view.</summary>
        Channel,
        /// <summary>Max output view.</summary>
        MaxOutput,
        /// <summary>Volume control view.</summary>
        VolumeControl,
        /// <summary>Features view.</summary>
        Features,
        /// <summary>Feature validation view.</summary>
        FeatureValidation,
        /// <summary>WPF features view.</summary>
        WpfFeatures,
        /// <summary>Sound view.</summary>
        SoundView,
        /// <summary>Indicators view.</summary>
        Indicators,
        /// <summary>Memories view.</summary>
        MemoriesStandard,
        /// <summary>Expert Assistant view.</summary>
        ExpertAssistantStandard,
        /// <summary>Verify comfort view.</summary>
        VerifyComfort,
        /// <summary>Memories view.</summary>
        MemoriesAdvanced,
        /// <summary>Expert Assistant view.</summary>
        ExpertAssistantAdvanced,
        /// <summary>Expert Assistant view.</summary>
        ExpertAssistant,
        /// <summary>Memories view.</summary>
        Memories,
        /// <summary>Fitting summary view.</summary>
        FittingSummary,
        /// <summary>Fine tuning header area.</summary>
        FineTuningHeader,
        /// <summary>Fine tuning (v2) view.</summary>
        FineTuning,
        /// <summary>DSL fine tuning tables view.</summary>
        FineTuningTables,
        /// <summary>Compression ratio editor view.</summary>
        Compression,
        /// <summary>Data log summary view.</summary>
        DataLogSummary,
        /// <summary>Data log quiet view.</summary>
        DataLogQuiet,
        /// <summary>Data log wind view.</summary>
        DataLogWind,
        /// <summary>Data log mechanical view.</summary>
        DataLogMechanical,
        /// <summary>Data log other view.</summary>
        DataLogOther,
        /// <summary>Data log noise only view.</summary>
        DataLogNoiseOnly,
        /// <summary>Data log self-check view.</summary>
        DataLogSelfCheck,
        /// <summary>Data log directional view.</summary>
        DataLogDirectional,
        /// <summary>Data log summary WPF user control.</summary>
        WpfDataLogSummary,
        /// <summary>Data log self-check WPF user control.</summary>
        WpfDataLogSelfCheck,
        /// <summary>Data log directional WPF user control.</summary>
        WpfDataLogDirectional,
        /// <summary>Data log environmental detection WPF user control.</summary>
        WpfDataLogEnvironmentalDetection,
        /// <summary>Test mode view on 412 instrument.</summary>
        TestMode,
        /// <summary>Fitting report wizard.</summary>
        FittingReport,
        /// <summary>Wireless configuration view.</summary>
        WirelessConfiguration,
        /// <summary>Wireless configuration view.</summary>
        WirelessConfigurationAccessories,
        /// <summary>User sound control configuration view.</summary>
        UserControlSyncing,
        /// <summary>Welcome view.</summary>
        Welcome,

        /// <summary>
        /// Declared before the tinnitus views. Keep it here so their implicit values do not change.
        /// </summary>
        SelfLearning,
        /// <summary>Tinnitus tables.</summary>
        TinnitusTables,
        /// <summary>CyberSonics feedback canceller.</summary>
        FeedbackCanceller,
        /// <summary>New CyberSonics feedback canceller view.</summary>
        SoundPoint,
        /// <summary>Platform Software feedback canceller view.</summary>
        SoundPointTinnitus,
        /// <summary>Custom tinnitus sound control view.</summary>
        UserControls,
        /// <summary>Specific fitting features dealing with CROS BiCROS</summary>
        CrosBiCros,
        /// <summary>Volume Control range and step size</summary>
        UserControlsVCRangeAndStepSize,
        /// <summary>Tinnititus Output range and step size</summary>
        UserControlsTinnititusOutputRangeAndStepSize,
        /// <summary> UserControl VC Self Learning Dialog </summary>
        UserControlsVCSelfLearning,
        /// <summary>Advanced tools default view.</summary>
        AdvancedToolsDefault,
        /// <summary>Patient tools view.</summary>
        PatientTools,

        /// <summary>Placeholder for dialogs</summary>
        DialogPlaceHolder,
        /// <summary>
        /// This is a different member from FeedbackCanceller above. Do not merge the two.
        /// </summary>
        FeedbackCancellation,

        /// <summary>
        /// The name is used as it stands.
        /// </summary>
        AFI_Corruption,

        /// <summary>
        /// Implicitly numbered, like every member of this enum.
        /// </summary>
        FeatureSensitivity,
        SelfDiagnosis,
        /// <summary>Real ear measurement view.</summary>
        RealEarMeasurement,
        /// <summary>Advanced real ear measurement view.</summary>
        AdvancedRealEarMeasurement,
        /// <summary>
        /// Mirrors the FittingFeatures flag of the same name, but the numeric values differ, so
        /// never cast between the two enums.
        /// </summary>
        AutoRealEarMeasurement,
        AutoPath,

        /// <summary>Auto path view for initial auto path to front end of fitting. reached via edit fitting parameters menu item.</summary>
        AutoPathInitial,

        /// <summary>
        /// View type with no further description; its meaning comes only from its name.
        /// </summary>
        DSLIOOptions,

        SpeechMappingInitial,
        SpeechMapping,
        /// <summary>
        /// View type; it is navigated to like the other entries.
        /// </summary>
        FirmwareUpgrade,
        AutoPathReceiverChange,
        /// <summary>Auto path view for initial auto path accessed from edit fitting parameters dialog. </summary>
        AutoPathReceiverChangeInitial,
        ReceiverUpdate,
        /// <summary>
        /// View type for the named mode.
        /// </summary>
        DTMFRemoteProgramming,
        /// <summary>Offsite assistance.</summary>
        TeleHear,
        /// <summary>
        /// The pediatric auto path has its own initial variant, as the general auto path does.
        /// </summary>
        AutoPathPediatric,
        AutoPathPediatricInitial,
        /// <summary>
        /// View types with no further description.
        /// </summary>
        SetToShipSettings,
        UserControlSettings,
        /// <summary>Receiver change required by a Receiver Change Kit.</summary>
        ReceiverChangeInitial,
        /// <summary>Receiver change required by a Receiver Change Pod (like the Kip's 5x4 receiver delta icon).</summary>
        ReceiverChange,
        /// <summary>Wireless settings conflict resolution.</summary>
        WirelessSettingConflictResolution,
        /// <summary>Indicator settings conflict resolution.</summary>
        IndicatorConflictResolution,
        /// <summary>
        /// Has a separate tinnitus counterpart further down.
        /// </summary>
        SubjectiveSpace,
        /// <summary>Swap Fit</summary>
        SwapFit,
        /// <summary>Experience manager.</summary>
        ExperienceManager,
        /// <summary>Self learning dialog (used outside the fitting screen).</summary>
        SelfLearningDialog,
        /// <summary>Accepting AIOffice Acoustic Options settings into a fitting.</summary>
        AcousticOptions,
        /// <summary>Acoustic Options (Flint/Kip/KIP2/Solo Cap Switch) Passthrough Normal/Enhanced Setting dialog.</summary>
        AcousticOptionsInitial,

        /// <summary>
        /// View type for DAI settings.
        /// </summary>
        DAISettings,

        /// <summary>Displays the Lock code screen</summary>
        HearingAidLockCode,

        /// <summary> After user Clicks on lock instrument Displays the Entry status page./// </summary>
        HearingAidLockCodeEntry,
        /// <summary>
        /// Counterpart of SubjectiveSpace for tinnitus.
        /// </summary>
        TinnitusSubjectiveSpace,

        /// <summary>
        /// View type.
        /// </summary>
        DeviceAccessSettings,

        /// <summary>
        /// Sits with the other conflict-resolution views in purpose, though it is declared apart
        /// from them.
        /// </summary>
        FittingFormulaConflictResolution,

        /// <summary>
        /// View for fitting Summary comments
        /// </summary>
        FittingSummaryComments,

        /// <summary>
        /// Sound Enhancement details that appear via a button on the Acoustic Analyzed Comfort report
        /// </summary>
        SoundEnhancementDetails,

        /// <summary>View for Comfort Details in Acoustic Analyzer.</summary>
        AcousticAnalyzerComfortDetails,

        /// <summary>View for Music Details in Acoustic Analyzer</summary>
        AcousticAnalyzerMusicDetails,

        /// <summary>View for Directionality Details in Acoustic Analyzer</summary>
        AcousticAnalyzerDirectionalityDetails,

        /// <summary>
        /// View for Experience Manager that is used when first experience level page is loaded.
        /// </summary>
        InitialExperienceManager,

        /// <summary>
        /// View for displaying ReceiverChange dialog when ReceiverChange.Status is IncompleteReceiverChange upon receiving ReadComplete message.
        /// </summary>
        ReceiverChangeDueToIncompleteReceiverChange,

        /// <summary>
        /// View for displaying AcousticOptions dialog when ReceiverChange.Status is IncompleteReceiverChange upon receiving ReadComplete message.
        /// </summary>
        AcousticOptionsDueToIncompleteReceiverChange,

        /// <summary>
        /// On screen instructions to pair phones to Paris remote microphone.
        /// </summary>
        ParisBluetoothRemotePairingInstructions,

        /// <summary>
        /// On screen instructions to pair phones to bluetooth streaming accessory.
        /// </summary>
        ParisBluetoothStreamingAccessoryPairingInstructions,

        /// <summary>
        /// On screen instructions to pair nuance table mi to hearing instrument.
        /// </summary>
        BluetoothNuanceTableMicPairingInstructions,

        /// <summary>
        /// Tinnitus fitting Wizard.
        /// </summary>
        TinnitusFittingWizard,

        /// <summary>
        /// Mid Frequency Management dialog.
        /// </summary>
        MidFrequencyManagementSettings,
        // Named by the fitting controller.
        EndUserStats = 109,
        UserControlSnapshotList = 110,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AdditionalStimulus = 111,
        AdjustDeviceGuideView = 112,
        AdjustVerificationView = 113,
        AdvancedAdjustments = 114,
        BlindTest = 115,
        ExperienceLevels = 116,
        FineTune_SpatialHearingV2 = 117,
        FittingViewAdditionalConfiguration = 118,
        FittingViewTinnitusMasking = 119,
        FittingViewWatchControlSettings = 120,
        MemoryLibrary = 121,
        Option = 122,
        Tinnitus = 123,
        TinnitusManager = 124,
        TinnitusObject = 125,
        Tinnitus_UserControlsReskin = 126,
        WirelessConfigurationAccessoryMyHearingaid = 127,
        WirelessConfigurationAccessoryMyStarlink = 128,
        // Names that Zenrovio.Inspire.Main uses.
        AFI = 129,
        AFIBugDialog = 130,
        AFIInitializeDialog = 131,
        AFIInitialize_Intro = 132,
        AcousticOptionsHighPower = 134,
        ActiveFeedbackIntercept = 135,
        ActivityLevels = 136,
        AdaptiveFeaturesSubmenu = 137,
        AdultFittingScreenDispenser = 138,
        Advanced = 139,
        AdvancedRealEarStandAlonePanel = 140,
        AdvancedTKCR = 141,
        AssistedFittingInitializationView = 143,
        AssistedFittingInitializationViewModified = 144,
        AutoChild = 145,
        AutoFit = 146,
        AutoFitWizardSetup = 147,
        AutoHW = 148,
        AutoInfant = 149,
        AutoPathPediatricStageView = 150,
        AutoPathStageView = 151,
        AutoSleepSyncOptionsDetailsView = 153,
        AutomatedFittingInitializationView = 154,
        BandWithSoundView = 156,
        BestFitView = 157,
        BluetoothCompanionImplantSettings = 159,
        BluetoothPhoneAdapter = 160,
        BoneConduction = 161,
        CancelTargetMode = 162,
        CapSwitchConflictDialog = 163,
        ConnexxtorPairing = 165,
        Cros = 166,
        Customize = 168,
        DataLoggingEnvironmentActive = 170,
        DataLoggingEnvironmentMusic = 171,
        DataLoggingEnvironmentOverall = 173,
        DispensingLiteView = 183,
        DispensingView = 184,
        ExpertAssistantWithSoundView = 185,
        FeedbackAssessment = 187,
        FeedbackCancellationView = 188,
        FeedbackIntercept = 189,
        FeedbackSystemCheck = 190,
        FeedbackView = 191,
        FineTuningAdjustment = 192,
        FineTuningWithSoundView = 193,
        FitSoundSpace = 194,
        FittingAfiStep = 195,
        FittingAnalysisCapture = 196,
        FittingScreenRealEar = 199,
        FittingSystemPreferencesView = 200,
        Fitting_AdvancedToolBox = 201,
        Fitting_AutopathConfigNL = 202,
        FrequencyLowering = 203,
        GainKneepoints = 205,
        GetStarted = 206,
        GlobalLoudness = 207,
        HAQI = 208,
        HLSPrimary = 209,
        HearingAidTest = 210,
        HyperacusisSubjectiveSpace = 212,
        InputInflation = 215,
        IntegratedSpeechMapping = 216,
        IroBluetoothPairing = 217,
        LyricFineTuningWithSoundView = 219,
        MPO = 220,
        MainFitting = 221,
        Manual = 222,
        ManualFittingView = 223,
        MemorySummary = 224,
        MidNeckLoopSettings = 228,
        Mixoid = 229,
        NoiseControl = 230,
        NoiseMgr = 231,
        None = 232,
        NuanceTableMicPairingInstructions = 233,
        OptionsTinnitus = 234,
        OutputLimit = 235,
        ParisChangeComplete = 236,
        PerformanceUpdate = 237,
        PowerOffCompleteError = 238,
        PreAudioGram = 239,
        QuickCheck = 240,
        QuickFitWithSoundView = 241,
        QuickFitting = 242,
        RECD = 243,
        RealEarMeasurement2 = 244,
        RealEarMeasurementAuto = 245,
        RealEarMeasurementVerifit = 246,
        RealEarUpgrade = 247,
        RealTime = 248,
        RealTimeAdaptiveFeatures = 249,
        RealTimeData = 250,
        RealTimeTestBoxNavigationController = 251,
        RealTimeTestboxComponentController = 252,
        RealTimeTestboxGraphController = 253,
        ReceiverChangeComplete = 254,
        ReceiverChangeDLTD = 255,
        ReceiverChangeHighPower = 256,
        ReceiverChangeInitialCheck = 257,
        ReceiverChangeRequired = 258,
        ReceiverIDNotPerformed = 259,
        RemoteProfiling = 260,
        RemoteProfilingTab = 261,
        RemoteProfilingTabPatient = 262,
        RemoteProgramming = 263,
        RunTime = 266,
        SelfDiagnostics = 268,
        SelfDiagnosticsMenu = 269,
        Sound = 271,
        TechnicalToolboxLive = 275,
        TeenFittingScreenDispenser = 276,
        TinnitusMemories = 277,
        TinnitusWizard = 279,
        Unknown = 281,
        UpdatePerf = 282,
        UpdatePerfChild = 283,
        UserControlSelection = 284,
        UserControlsSelfLearning = 285,
        UserControlsTinnitusOutputRangeAndStepSize = 286,
        UserControls_BoostLearning = 287,
        UserControls_FindMySetting = 288,
        UserControls_Sounds = 290,
        Velocity = 291,
        Verify = 292,
        VerifyMeasureAid = 293,
        VerifyRealEar = 294,
        VoiceIndicators = 295,
        VoiceIndicatorsPar1 = 296,
        WidexHandsFreeAdivisoryIntegration = 297,
        XPhysiologicMeasures = 299,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        AdaptiveMusicManager = 301,
        ControlBars = 302,
        CustomHiLo = 303,
        EnableDevelopmentMode = 304,
        IsGlobalAdjustment = 305,
        IsGuidedListeningCompareOnly = 306,
        IsGuidedListeningCompareTextMode = 307,
        IsGuidedListeningCompareVideophoneMode = 308,
        IsGuidedListeningSummaryScreen = 309,
        IsGuidedListeningTextMode = 310,
        IsGuidedListeningVideophoneMode = 311,
        IsNotSimulated = 312,
        MusicStrategy_Dynamic = 313,
        TFEnableDevelopmentModeNav = 314
    }

    /// <summary>A method with no return value and no input parameters.</summary>
    public delegate void Function();
    
    /// <summary>
    /// Implemented by the connected aids. It is passed to the session filters so they can decide
    /// swap-fit eligibility.
    /// </summary>
    public interface IAid
    {
        /// <summary>
        /// excludeCompatible defaults to true. Callers that want compatible instruments counted
        /// must pass false.
        /// </summary>
        bool CanSwapFit(IAudiologyIdentityMda identityMda, Hia.Audiology.Definition.IFirmwareConfiguration firmwareConfig, bool excludeCompatible = true);
    }

    /// <summary>
    /// Checks whether a session's identity and firmware configuration can be used with the current
    /// instruments.
    /// </summary>
    public interface ICheckSessionCompatibility
    {
        bool IsCompatibleWith(IAudiologyIdentityMda identity, Hia.Audiology.Definition.IFirmwareConfiguration firmwareConfig);
    }

    /// <summary>
    /// Communications screen; it also serves as the communications UI.
    /// </summary>
    public interface ICommunicationsView : IView<CommunicationsModel, CommunicationsController, CommunicationsViewType>, Zenrovio.Inspire.Framework.Communications.ICommunicationsUI
    {
        bool IsInitialNavigationComplete { get; set; }
        /// <summary>
        /// The date is shown to the user in the prompt.
        /// </summary>
        void ShowLoadSettingsPromptMsgBox(DateTime dateTime);
        void OnFittingTerminated(Side side);
    }

    /// <summary>Controller for the counseling tools.</summary>
    public interface ICounselingToolsController
    {
        /// <summary>
        /// Exposes the model through its interface, not its concrete type.
        /// </summary>
        ICounselingToolsModel AbstractModel { get; }
        IHearingLossSimulatorView GetHearingLossSimulatorView();
        void OnTogglePlayStopSound(string hearingLossSimulatorSoundType);
        void StopAll();
        bool IsMuted { get; set; }
        event EventHandler StopAnimating;
        bool IsSoundPlaying(string hearingLossSimulatorSoundType);
        // The following functions perform similar actions to the above, but take
        // control of buttons that are the same in different views;
        void StopSound(string hearingLossSimulatorSoundType);

        /// <summary>
        /// Whether a simulator report can be printed now; check it before calling PrintReport.
        /// </summary>
        bool CanCreateHearingLossSimulatorReport { get; }
        void PrintReport();

        bool NavigateToHearingLossSimulator();

        /// <summary>
        /// Sounds must be initialized before playback, and uninitialized to release them.
        /// </summary>
        void InitializeSounds();
        void UninitializeSounds();

        event EventHandler UpdateEffectEvent;
        /// <summary>
        /// Raises no change itself; listeners use UpdateEffectEvent.
        /// </summary>
        void UpdateEffect(Side currentSide, Zenrovio.Inspire.Framework.FittingLogicCore.FittingAudiogram currentAudiogram);
        void DisableEffect(Side currentSide);
    }

    /// <summary>Model for the counseling tools.</summary>
    public interface ICounselingToolsModel : IDisposable
    {
        /// <summary>Default audiogram presets.</summary>
        List<AudiogramPreset> DefaultAudiogramPresets { get; }

        /// <summary>Our audiogram presets, key'ed by preset type.</summary>
        Dictionary<AudiogramPresetType, AudiogramPreset> AudiogramPresets { get; }

        /// <summary>Moderate hearing losses (40dB to 60dB).</summary>
        List<AudiogramPreset> ModerateAudiogramPresets { get; }

        /// <summary>Mild Hearing losses (20db to 40db).</summary>
        List<AudiogramPreset> MildAudiogramPresets { get; }

        /// <summary>Severe Hearing loss (60db and up).</summary>
        List<AudiogramPreset> SevereAudiogramPresets { get; }

        /// <summary>
        /// Phonemes shown on the simulator display.
        /// </summary>
        List<Phoneme> DisplayablePhonemes { get; }

        /// <summary>Current selection.</summary>
        FittingAudiogram PatientAudiogram { get; }

        /// <summary>Normal baseline.</summary>
        FittingAudiogram NormalAudiogram { get; }

        /// <summary>Custom audiogram.</summary>
        FittingAudiogram CustomAudiogram { get; }

        /// <summary>
        /// Raised when the custom audiogram is replaced or edited.
        /// </summary>
        event EventHandler CustomAudiogramChanged;

        event EventHandler PatientAudiogramChanged;

        /// <summary>
        /// Callers should check this before reading the patient audiogram for a side.
        /// </summary>
        bool IsPatientAudiogramAvailable(Side side);

        void UpdatePatientAudiogram();

        bool PatientAudiogramHasAudiogramOnSide(Side side);

        bool SupportsWirelessAccessories { get; }

        string ArticulationIndexText { get; set; }

        /// <summary>
        /// Keyed by side; the text is per side, alongside ArticulationIndexText.
        /// </summary>
        Dictionary<Side, string> AIDict { get; }

        /// <summary>
        /// Settable so the recommendation manager can be supplied from outside.
        /// </summary>
        Zenrovio.Hia.Fitting.ProductSelection.Recommend.RecommendManager RecommendManager { get; set; }
    }

    /// <summary>Top level interface for the counseling tools.</summary>
    public interface ICounselingToolsView : IView<CounselingToolsModel, CounselingToolsController, CounselingToolsViewType>
    {
        /// <summary>We can send this view back to our creator.</summary>
        IView SourceView { get; set; }
        /// <summary>
        /// Whether this view takes part in the fitting.
        /// </summary>
        bool FittingParticipation { get; }
    }

    /// <summary>A GUI modal dialog view.</summary>
    public interface IDialogView : IView
    {
        /// <summary>Show this GUI dialog.</summary>
        void ShowDialog();

        /// <summary>Force this dialog to close.</summary>
        void ForceClose();
    }

    /// <summary>
    /// Provides details on the context within the fitting logic that is being accessed.
    /// This interface is both monaural and binaural aware, depending on where in the
    /// object model it is accessed.  A specific side fitting context does not have the
    /// binaural API, but the binaural fitting context does.  ISideFittingContext inherits
    /// this interface to provide further specifications.
    /// </summary>
    public interface IFittingContext
    {
        /// <summary>
        /// When false, the other members of the context should not be relied on.
        /// </summary>
        bool IsValidContext { get; }


        /// <summary>
        /// Channels and bands are counted separately, and the two counts may differ.
        /// </summary>
        int ChannelCount { get; }


        int BandCount { get; }


        /// <summary>
        /// By default the experience level is checked and the fit is monaural; both can be
        /// overridden by the flags.
        /// </summary>
        void DoBestFit(BestFitMode bestFitMode, bool skipExperienceLevelCheck = false, bool isBinaural = false);


        /// <summary>
        /// The memory index must be one this context supports; use IsMemoryAtIndexEnabled to check.
        /// </summary>
        void SetCurrentMemory(int memoryIndex);

        bool IsCurrentMemoryEnabled { get; }

        bool IsMemoryAtIndexEnabled(int memoryIndex);

        MemoryMode CurrentMemoryMode { get; set; }

        int CurrentMemoryIndex { get; }
    }

    /// <summary>Top level interface for the fitting view.</summary>
    public interface IFittingView : IView<FittingModel, FittingController, FittingViewType>, IDisposable
    {
        /// <summary>Whether the given feature is supported by the fitting.</summary>
        bool SupportsFeature(FittingFeatures feature);

        /// <summary>
        /// Returns true when the user accepts the change.
        /// </summary>
        bool PromptToAcceptAudiogramChange(Side side, Zenrovio.Inspire.OfficeSystem.ActionChangedType actionChangedType);

        bool PromptToAllowExperienceLevelChange(string message);

        void AlertToInvalidAudiogram();

        void AlertToEnvironmentChangeFailure(MemoryEnvironmentChangeFailureEventArgs eventArgs);

        /// <summary>
        /// The current voice indicator set is an older version. We prompt and get permission to replace the local set with our max.
        /// Upon getting permission, load max voice indicator set.
        /// Or dismiss dialog. 
        /// </summary>
        void ShowVoiceIndicatorsDownloadDialog(VoiceIndicatorsDownloadManager.VoiceLanguageDownloadEventArgs e);

        /// <summary>
        /// Takes a ready message, unlike AlertToEnvironmentChangeFailure, which takes event data.
        /// </summary>
        void AlertToMemoryEnvironmentChangeFailure(string message);

        /// <summary>
        /// Saving is refused while the last read was incomplete.
        /// </summary>
        void AlertToCannotSaveOnIncompleteRead();
    }

    /// <summary>
    /// Simulator view that can produce a printable version.
    /// </summary>
    public interface IHearingLossSimulatorView
    {
        void CreatePrintView();
    }

    /// <summary>
    /// Machine configuration for a desktop computer.
    /// </summary>
    public interface IMachineConfigurationData
    {
        /// <summary>
        /// Per-machine settings, persisted for the desktop.
        /// </summary>
        string ProgrammerHandle { set; get; }

        string SoundCalibrationData { get; set; }

        bool SoundTracAvailable { get; set; }

        List<Zenrovio.Inspire.Framework.Communications.IDetectedProgrammer> DetectedProgrammers { get; set; }

        /// <summary>
        /// Read-only; set by the configuration itself.
        /// </summary>
        bool FirstLaunchOfInspire { get; }

        /// <summary>
        /// When not empty this value contains the RF profile that inspire is over-riding.
        /// In addition to being an over-ride it also serves a cached value for the profile since
        /// inspire spends a lot of time asking the instrument what it is. (Ipod is taken out of the mix
        /// here.)
        /// </summary>
        string WirelessRFProfileOverride { get; set; }

        /// <summary>
        /// Used for ACCELERATE OCAL testing.
        /// </summary>
        bool DisableProgrammerManagementAndPersistence { get; set; }
    }

    /// <summary>Controller for the product services.</summary>
    public interface IProductServicesController
    {
        /// <summary>
        /// Selection controller used by the product services screen.
        /// </summary>
        SelectionController SelectionController { get; }
    }

    /// <summary>
    /// Like the counseling view, it keeps its source view so it can return to it.
    /// </summary>
    public interface IProductServicesView : IView<ProductServicesModel, ProductServicesController, ProductServicesViewType>
    {
        IView SourceView { get; set; }
        bool FittingParticipation { get; }
    }

    /// <summary>
    /// Implemented by models that can save themselves as one of the SaveType kinds.
    /// </summary>
    internal interface ISaveable
    {
        bool HasItemsToSave { get; }

        /// <summary>
        /// clone and the description are passed through unchanged from DetermineSaveParameters.
        /// </summary>
        void PerformSave(bool clone, string customDescription);

        bool IsDirty { get; }

        bool ProductChanged { get; }

        SaveType SaveType { get; }

        /// <summary>
        /// Works out the save parameters in advance, without saving anything.
        /// </summary>
        void DetermineSaveParameters(bool clone,
                                     out string customDescription,
                                     out int descriptionLength,
                                     out ActionType actionType,
                                     out bool productChangeSinceLastSave);
    }

    /// <summary>
    /// Generic over the office-system selection type passed to SetCurrentSelection.
    /// </summary>
    public interface ISelectionModel<OfficeSystemT>
    {
        ISelectionSide GetSelectionManagerSide(Side side);

        /// <summary>
        /// To be used for creating a new select from a fitting when no current selection exists.
        /// </summary>
        void SynchronizeWithSelectionManager();

        /// <summary>
        /// For when we want to fit in simulated mode and get rid of the current selection.
        /// </summary>
        void DisassociateFromSelectionManager();

        /// <summary>
        /// Whether the user must be asked before changing the selection on the given side.
        /// </summary>
        bool PromptToChangeSelectionRequired(Side side);

        /// <summary>
        /// Each side is reported as valid or invalid separately.
        /// </summary>
        void SetCurrentSelection(OfficeSystemT selection, out bool leftValid, out bool rightValid);

        IEnumerable<IOfficeSystemSelection> GetOfficeSystemSelections();

        bool OrphanSelectionsExist { get; }

        Side CurrentSide { get; }

        Side SupportedSide { get; }

        bool IsDirty { get; }
    }

    /// <summary>Top level interface for the select view.</summary>
    public interface ISelectionView : IView<SelectionModel, SelectionController, SelectionViewType>, ISelectionViewBase
    {
        void AlertToNullSelection();

        /// <summary>
        /// Returns true when the user chooses to simulate a new fitting instead.
        /// </summary>
        bool PromptToSimulateNewFittingAfterFailedDeserialization();
    }

    /// <summary>Top level interface for the select view.</summary>
    public interface ISelectionViewBase
    {
        /// <summary>
        /// Returns the user's choice; CreateNewSelection is separate from OK.
        /// </summary>
        PromptToChangeSelectionResult PromptToChangeSelection();

        void CancelCurrentInteraction();
    }

    /// <summary>
    /// One saved session entry as shown in session lists.
    /// </summary>
    public interface ISessionData
    {
        /// <summary>
        /// The underlying office-system object, typed as object.
        /// </summary>
        object OfficeSystemObject { get; }

        DateTime CreateDate { get; }

        string FullDescription { get; }

        Side Side { get; }

        /// <summary>Whether this item is swap fittable.</summary>
        bool IsSwapFittableItem { get; }
    }

    public interface ISessionDataHelper
    {
        /// <summary>
        /// Overload without connected instruments, used when swap fit is not involved.
        /// </summary>
        IEnumerable<ISessionData> GetSessionItems(FilterItem filter);

        /// <summary>
        /// Gets the sessions using the given filter. Filtering is more selective for swap fit. Only DTMF and Minus K
        /// sessions of the opposite side (which will have a hardware configuration of the current aids in use) are
        /// eligible.
        /// </summary>
        /// <param name="filter">Defines whether a given session should be included in the list returned.</param>
        /// <param name="rightAid">The currently fit hearing instrument on the right.</param>
        /// <param name="leftAid">The currently fit hearing instrument on the left.</param>
        /// <param name="isSwapFit">Indicates whether the sessions are for swap fit.</param>
        /// <returns>Returns IEnumberable of ISessionData</returns>
        IEnumerable<ISessionData> GetSessionItems(FilterItemWithConnectedInstruments filter, IAid rightAid, IAid leftAid, bool isSwapFit);
    }

    /// <summary>Associated design document: InspireApplicationFramework.doc</summary>
    public interface ISessionView : IView<SessionModel, SessionControllerBase, SessionViewType>
    {
        /// <summary>
        /// Alerts raised by the session screen while starting a fitting.
        /// </summary>
        void AlertToErrorWithInitialItem();

        void AlertToInvalidSelections(bool leftValid, bool rightValid);

        bool PromptToAddCurrentSelectionToOrder();

        void AlertToCannotStartFittingWithoutSelection();

        /// <summary>
        /// Unlike AlertToInvalidSelections, the fitting continues after this alert.
        /// </summary>
        void AlertToInvalidSelectionsButWillProceed(bool LeftValid, bool RightValid);
    }

    /// <summary>
    /// Provides details on the context within the fitting logic that is being accessed.  
    /// Here the fitting can be configured on a side-by-side basis using as many side fitting
    /// contexts as necessary.  The underlying fitting uses a single side implementation, so
    /// monaural functionality is all that is available.  Note that monaural use of the
    /// fitting functions uses the same AppController to access a monaural implementation, so
    /// if anything is needed that is only available to futuring in a binaural context,
    /// redo the model API as necessary to do conditional monaural or binaural calls.
    /// </summary>
    public interface ISideFittingContext : IFittingContext
    {
        /// <summary>How this context was initialized.</summary>
        FittingInstrumentSource ContextInitializeCondition { get; }

        /// <summary>Whether the last current read was complete or not.</summary>
        IReadCompleteState ReadCompleteState { get; }

        /// <summary>
        /// A side context covers one side only.
        /// </summary>
        Side Side { get; }

        int MemoryCount { get; }

        /// <summary>Return true if input index is a visible memory index.</summary>
        bool ContainsVisibleMemoryIndex(int idx);

        /// <summary>
        /// Visible memories may be a subset of MemoryCount.
        /// </summary>
        IEnumerable<int> GetVisibleMemoryIndices();

        /// <summary>
        /// Checks a circuit feature, not a FittingFeatures flag.
        /// </summary>
        bool ContextSupportsFeature(Zenrovio.Hia.Audiology.Definition.CircuitFeatures feature);
    }

    /// <summary>Base class for all MVC views.</summary>
    public interface IView : IDisposable
    {
        /// <summary>
        /// Untyped access; the generic IView gives the typed Model.
        /// </summary>
        object GetModel();

        Controller GetController();

        /// <summary>Determines if our type is equal to the given type.</summary>
        bool IsViewType(object type);

        /// <summary>Indicates whether this view has been disposed.</summary>
        bool IsDisposed { get; }

        /// <summary>
        /// Text describing the view.
        /// </summary>
        string GetViewDescription();
    }

    /// <summary>Abstract view factory interface.</summary>
    public interface IViewFactory
    {
        /// <summary>
        /// Each method builds the view for its controller. The selection view also takes the
        /// product services controller.
        /// </summary>
        IWelcomeView CreateWelcomeView(WelcomeController welcomeController);

        ISelectionView CreateSelectionView(SelectionController selectionController,
                                           ProductServicesController productServicesController,
                                           SelectionViewType viewType);

        IFittingView CreateFittingView(FittingController fittingController, FittingViewType viewType);

        ICommunicationsView CreateCommunicationsView(CommunicationsController communicationsController);

        ISessionView CreateSessionView(SessionControllerBase sessionController);

        ICounselingToolsView CreateCounselingToolsView(CounselingToolsController counselingToolsController, CounselingToolsViewType viewType);
        
        IProductServicesView CreateProductServicesView(ProductServicesController productServicesController,
                                                       ProductServicesViewType viewType);

        ITeleHearView CreateTeleHearView(TeleHearController teleHearController);

        IInspireOnlineView CreateInspireOnlineView(InspireOnlineController inspireOnlineController);

        ILatestNewsView CreateLatestNewsView(LatestNewsController latestNewsController);
    }

    /// <summary>Top level interface for any MVC view.</summary>
    public interface IView<TModel, TController, TViewType> : IView where TController : Controller
    {
        /// <summary>Our model.</summary>
        TModel Model { get; }

        /// <summary>Our mediator controller.</summary>
        TController Controller { get; }

        /// <summary>The type of this view.</summary>
        TViewType ViewType { get; }
    }

    /// <summary>
    /// Lets a window close itself through its owner.
    /// </summary>
    public interface IWindowOperations
    {
        void PerformClose();
    }

    /// <summary>
    /// Defines the set of memory choices that are available within the memory picker
    /// dialog.
    /// Used by the AppController to set specific types of experience on the hearing aid
    /// memories.
    /// </summary>
    public enum MemoryMode
    {
        /// <summary>
        /// Indicates when all memories are simultaneously controlled.  Individual
        /// choices are not supported, so the GUI section is disabled.
        /// </summary>
        All  = 0,


        /// <summary>
        /// Indicates that the specific memory choice is available in the
        /// memory picker dialog.
        /// </summary>
        Individual  = 1,
        // Names that Zenrovio.Inspire.Main uses.
        Counseling = 2,
        First = 3,
        Live = 4,
        Neutral = 5,
        PeakAdvanced = 6,
        SimpleUseAdvanced = 7,
    }

    /// <summary>Identifies various product services GUI screens.</summary>
    public enum ProductServicesViewType
    {
        /// <summary>Indeterminate.</summary>
        ProductServices,
    }

    /// <summary>Options returned when prompting to change selection.</summary>
    public enum PromptToChangeSelectionResult
    {
        /// <summary>
        /// OK keeps the change, Cancel aborts, and CreateNewSelection makes a new selection
        /// instead.
        /// </summary>
        OK,
        Cancel,
        CreateNewSelection,
        // Zenrovio.Inspire.Main's names for the prompt's buttons, which the selection controller takes as the members above.
        AddNewButton = CreateNewSelection,
        CancelButton = Cancel,
        OKButton = OK,
    }

    /// <summary>
    /// What a save writes.
    /// </summary>
    public enum SaveType
    {
        Order,
        Selection,
        Fitting,
        DataLogger,
        // Names that Zenrovio.Inspire.Main uses.
        Counseling,
    }

    public enum SelectionViewType
    {
        /// <summary>
        /// Screen types for selection.
        /// </summary>
        HASelect,
        HADetails,
        // Names that Zenrovio.Inspire.Main uses.
        SelectHearingAid,
        SimulateHearingAid,
        SimulateProductDetailsView,
        SimulateProductsView,
    }

    public enum SessionViewType
    {
        /// <summary>
        /// The single session screen type.
        /// </summary>
        Standard
    }

    public enum TeleHearViewType
    {
        /// <summary>
        /// Starts at 1, so default(TeleHearViewType) is 0, which is not a named member.
        /// </summary>
        Standard = 1,
    }
    /// <summary>
    /// Used to identify welcome GUI screens.
    /// </summary>
    public enum WelcomeViewType
    {
        /// <summary>Standard welcome view.</summary>
        Standard
    }
}
