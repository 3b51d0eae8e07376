using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using Zenrovio.Hia.Engineering;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology
{
	/// <summary>
	/// Being Replaced by new Product FamilyGroup.
	/// </summary>
	[Obsolete("Use ProductFamilyGroup or Firmware instead")]
	public enum FirmwareName // NOTE: must always be sequential, starting with zero
	{
		/// <summary>
		/// Values are implicit, from 0 to 5, so inserting or reordering members changes the numbers
		/// of every later member.
		/// </summary>
		Unknown,
		Roxo,
		Tatra1,
		Tatra2,
		Morse,
		Tesla
	};

	/// <summary>
	/// These numbers are not in declaration order and are not the same as the FirmwareName
	/// ordinals, so never cast one enum to the other.
	/// </summary>
	public enum FirmwarePlatformID
	{
		Roxo = 12,
		Tatra1 = 5,
        Tatra2 = 6,
		Morse = 7,
		Tesla = 8
	}

    public enum FittingFormula
    {
        /// <summary>
        /// Values are explicit and have gaps, for example 2, 5 and 6 are unused. Existing numbers
        /// must never be reused or renumbered.
        /// </summary>
        Undefined = -1,
        Berger = 0,
        NAL_R = 1,
        Pogo2 = 3,
        Libby = 4,
        Fig6 = 7,
        DSLio = 10,
        NALNonlinear = 12,
        NALNonlinearZenrovio = 13,
        WFA = 14,
        Dslio5Rule = 15,
        Greener = 16,
        NalNonlinearNHS_NoLongerUsed = 17,
        NAL_NL2 = 18,
        NotApplicable = 19,
        Elroto = 20,
        IntelliFit = 21,
        MaxAI = 22,
        MusicZenrovio = 23,
        Medtronic = 24,
        SHA = 25,
        OtotronixSoloFit = 26,
        OtotronixQuartetFit = 27,
        ElrotoDigital_I = 28,
        ElrotoDigital_PowerRIC = 29,
        Ihafp = 30,
        Room = 31,
        Mask = 32,
        DSLv5Adult = 33,
        DSLv5Pediatrics = 34,
        Correlate2_140 = 35,
        DSL = 36,
        DSL5i = 37,
        MedToneSoft = 38,
        Proprietary = 39,
        RIE_2cc = 40,
        // A member that the fitting's option manager (Zenrovio.Hia.Fitting) names.
        BinetonsTablesHatPlus = 41,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        BiLogic3 = 42,
        DAL_30X = 43,
        DFSHO = 44,
        DSL5 = 45,
        Flat65 = 46,
        MPO = 47,
        MUSIC_IMPROVEMENT_KNEE_POINT = 48,
        MUSIC_IMPROVEMENT_KNEE_POINT_MEDBONE = 49,
        MusicFlat80 = 50,
        MusicMECOModeTarget = 51,
        MusicMECOTarget = 52,
        PrefPrescriptionFormulas = 53,
        // Members that the fitting formula list of the user preferences (Zenrovio.Inspire.Framework.UserPreferencesLogicCore) names.
        Pelvitix = 54,
        Mild = 55,
        ModBTE = 56,
        ModIte = 57,
        MildInv = 58,
        Milano = 59,
        ModBTEBETA1 = 60,
        Custom = 61,
        Kids = 62,
        Moderate = 63,
        NALV1 = 64,
        NALV2 = 65,
        Adult = 66,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        Gentle = 67,
        Linear = 68,
        MECO2 = 69,
        SpecialRationales = 70,
        PedsAAA = 71,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        NAL_NL_2_MEDBONE = 72,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
        CAM2 = 73,
        CAM_CHILD_OR_CAMEQ5_IE = 74,
        CAM_UNKNOWN = 75,
        CAMEQ5 = 76,
        PHIMAX = 77,
        IGO = 78,
        NAL_RP = 79,
        PHIMAX_ADULT = 80,
        PHIMAX_KIDS = 81,
        PHIMAX_POWER = 82,
        SKYLINE = 83,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Lybarger = 84,
        NALNL1_HI = 85,
        NALNL1_LO = 86,
        NALNL2_HI = 87,
        RenorirStandard_Ric = 88,
        SpatialHearingBestFit = 89,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        Derived_Audioscan = 90,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        CAZFULL = 91,
        CAZSEMI = 92,
        DSLMCHILD = 93,
        DSLMCHILD_64 = 94,
        DSLMFF = 95,
        DSLSFULL = 96,
        DSLSSEMI = 97,
        DSL_5_Base14 = 98,
        DSL_DELTA = 99,
        DSL_EN = 100,
        DSL_EN_MIN = 101,
        ExpertSoundV1 = 102,
        HISTORICAL_DSLMCHILD_64 = 103,
        LIBERTAN = 104,
        NAL_NR_50DB = 105,
        NAL_NR_65DB = 106,
        VAC = 107,
        // Names that Zenrovio.Inspire.Main uses.
        CPNIX = 108,
        ESTAT = 109,
        IWFA = 110,
        RachelleS = 111,
        Regularized = 112,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        NalNlPedBand1Filter = 113,
    }

    public enum FittingRangeRuleCategory
    {
        RIC_Earbud = 2,
        RIC_AP = 3, // AP = AcousticPlumbing
        BTE = 4,
        Custom = 5,
        IIC = 6
    }

    public enum CompatibilityFailureReason
    {
        None = 0,
        ProductFamily = 1,
        UserControl = 2,
        CrosTwoTransmitters = 3,
        CrosStyle = 4,
        CrosDirectionality = 5,
        CROSSCPMismatch = 6,
        FamilyGroup = 7,
        FirmwareFeaturePackage = 8,
        Generic = 9,
        IsSameCROSside = 10,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        BinauralCrosTransmitterRestriction = 11,
        Iteration2DifferentTier = 12,
        Iteration2TransmitterDifferentTier = 13,
        Iteration2ReceiverDifferentTier = 14,
        FrequencyBandMismatch = 15,
        CoreMismatch = 16
    }

    public enum ABR_nHL_eHL
    {
        nHL = 0,
        eHL = 1
    }

    public enum AcousticPlumbingConnector
    {
        Unspecified = 0,
        NoConnector = 1,
        AdultEarhook = 2,
        PediatricEarhook = 3,
        ThinTube = 4,
        OneMms = 5,
        OneAndAHalfMms = 6,
        typeCTwoAndAHalfMms = 7,
        ThreeMms = 8
    }

    public enum AcousticPlumbingIconType
    {
        Unspecified = 0,
        ClosedUnfiltered = 1,
        ClosedGreenFilter = 2,
        ClosedWhiteFilter = 3,
        OpenEar = 4,
        Occluded = 5,
        // Names that Zenrovio.Inspire.Main uses.
        Atmosphere = 6,
        Earhook = 7,
        Hearing = 8,
        None = 9,
        NotApplicable = 10,
        Occlusion = 11,
        Reality = 12,
        SealControlling = 13,
        Telephone = 14,
        Vented = 15,
        WindHairstyle = 16,
    }

    public enum Acoustic_Transform_Procedures
    {
        AVERAGE = 0,
        HA1_TIP = 1,
        HA2_TIP = 2,
        HA1_MOLD = 3,
        HA2_MOLD = 4,
        SF0 = 5,
        SF45 = 6,
        SF90 = 7,
        IRE = 8,
        ARE = 9,
        AutoREM = 10,
        ATP_RECD = 11,
        ATP_RIC_receiver_placed_at_tympanic_membrane = 12,
        ATP_Thevenin = 13,
        ATP_free_field = 14,
        CAM2A = 15,
        CustomCurve = 16,
        CustomRECDArtificialEar30dB = 17,
        CustomRECDArtificialEar50dB = 18,
        CustomRECDArtificialEar70dB = 19,
        CustomRECDRealEar = 20,
        CustomREUG = 21,
        NotSpecified = 22,
        REAG = 23,
        RealEarToHa1 = 24,
        SimulatedRealEarEar = 25,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        AdvancedREM = 26,
        AutoRealEarMeasurement = 27,
        MeasuredREM = 28,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AOARECDEstimation = 29,
        Coupler = 30,
        ManualOpen = 31,
        PlatformScaledAutoRem = 32,
        RealEarAFG = 33,
        RealEarRECD = 34,
        RealEarREM = 35,
        RealEarREUG = 36
    }

    public enum Acoustic_Transform_Type
    {
        RECD = 0,
        REDD = 1,
        REUG = 2,
        Direct_RECD = 3
    }

    public enum AdjustmentAffectingTVSMode
    {
        AudioStreamingEnabled = 0,
        AudioStreamingMode = 1,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Auto = 2,
        ChangeDoesntAffectATVS = 3,
        UserSettable = 4
    }

    public enum AdjustmentType
    {
        Absolute = 0,
        Relative = 1,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Adjustment = 2,
        Advanced = 3,
        Assistance = 4,
        AudiologyAdjustment = 5,
        AudiologyCare = 6,
        Binary = 7,
        Continuous = 8,
        Custom = 9,
        Discrete = 10,
        DiscretePosition = 11,
        GainReduction = 12,
        HardwareAdjustment = 13,
        IncludeInExportUpdateHysteresis = 14,
        IncreaseDecrease = 15,
        Input = 16,
        NonBinaural = 17,
        Normal = 18,
        Pfs = 19,
        PreviousValueIsPreserved = 20,
        Processing = 21,
        Setting = 22,
        SingleAttributeAdjustment = 23,
        SwitchSelector = 24,
        Taper = 25,
        Toneing = 26,
        Value = 27,
        VirtualVolumeControl = 28,
        WholeNumber = 29,
        WideDynamicRangeCompression = 30,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        Semi = 31,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        Level = 32,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        Fitting = 33,
        // Members that the Tatra tinnitus user control providers (Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl) name.
        Imprecise = 34,
        // Members that the Tatra auto acclimatization providers (Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization) name.
        Initial = 35,
        // Members that the Tatra tinnitus provider (Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus) names.
        External = 36,
        BuiltIn = 37,
        Hidden = 38,
        // Named by the Hydra family (Zenrovio.Hia.Audiology.Instrument.Hydra).
        DynamicRangeReserveGain = 39
    }

    public enum AidStateEnum
    {
        UninitializedHybrid = 0,
        BrandedForManufacturing = 1,
        FinalProgramShipSettings = 8,
        Programming = 9,
        // Members that the best fit (Zenrovio.Hia.Audiology.BestFit) names.
        FittedInitial = 10,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        AidStateBlank = 11,
        Assembled = 12,
        Charging = 13,
        FittingState = 14,
        HearingAidAdjusting = 15,
        Identification = 16,
        Operational = 17,
        ProgrammingInstructions = 18,
        Ready = 19,
        STATE_IN = 20,
        production = 21,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        ChargerOn = 22,
        NotConnectedOrInProductID = 23,
        PRE = 24,
        // Named by the Hydra family (Zenrovio.Hia.Audiology.Instrument.Hydra).
        Test = 25
    }

    public enum AudioStreamingEnabled
    {
        Off = 0,
        On = 1
    }

    public enum AudioStreamingMicrophoneEnabled
    {
        /// <summary>
        /// The order here is reversed from AudioStreamingEnabled: 0 means On.
        /// </summary>
        On = 0,
        Off = 1
    }

    public enum AudioStreamingMode
    {
        Automatic = 0,
        Manual = 1,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        StreamAudio = 2,
        StreamAudioAndTouchTone = 3
    }

    public enum AudiogramPointType
    {
        Normal = 0,
        NoResponse = 1,
        Estimated = 2,
        OutOfRangeHigher = 3,
        Value = 4,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
        Clip = 5,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Invalid = 6,
        MaskedNoData = 7,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Bone_Masked = 8,
        Unmasked = 9,
        // Names that Zenrovio.Inspire.Main uses.
        NR = 10,
        SoundFieldThresholds = 11,
        // The measured point, as Zenrovio.Inspire.Main's in-situ graph reads it: the same as Normal, which is what measured points get.
        Standard = Normal,
    }

    public enum AudiogramSource
    {
        Fitting = 0,
        InSitu = 1,
        Manufacturing = 2,
        // A fallback value that Zenrovio.Hia.Audiology.Instrument's fitting data area names.
        Smoked = 3,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
        RecalculatedAudiogram = 4,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Standard = 5,
        Unknown = 6,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        Ucl = 7,
        Simulated = 8,
        Measured = 9,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Atlas = 10,
        PostAdaptation = 11,
        PreAdaptation = 12
    }

    public enum AudiologyIdentityMdaAccessMode
    {
        FullAccess = 1,
        ReadOnly = 2,
        FirmwareWrite = 3,
        Instrument = 4,
        Internal = 5,
        Meta = 6,
        Normal = 7,
        Overwrite = 8,
        // The mode its callers set to write an identity's fields, which the identity's setters take as Meta.
        ReadWrite = Meta
    }

    public enum AudiologyIdentityMdaType
    {
        AudiologyIdentityMda = 0,
        FittingMda = 1,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        MFG_SETTINGS = 2,
        SHIP_SETTINGS = 3
    }

    public enum AudiologyModelCalculationType
    {
        AcousticOutput = 0,
        AcousticGain = 1,
        Back_Coupler_Gain = 2,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Difference = 3,
        Full = 4,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        DEFAULT = 5,
        INPUT_RESPONSE = 6
    }

    public enum AutoAcclimatizationDuration
    {
        TwoWeeks = 0,
        OneMonth = 1,
        TwoMonths = 2,
        ThreeMonths = 3,
        FourMonths = 4,
        FiveMonths = 5,
        SixeMonths = 6
    }

    public enum AutoAcclimatizationMode
    {
        AutoAccOff = 0,
        AutoAccOnAndNotPaused = 1,
        AutoAccOnAndPaused = 2
    }

    public enum AutoAcclimatizationProgressState
    {
        Off = 0,
        Setup = 1,
        InProgress = 2,
        Paused = 3,
        Completed = 4,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Enabled = 5,
        StepLevelChange = 6
    }

    public enum AutoAcclimatizationStartLevel
    {
        One = 0,
        Two = 1
    }

    public enum BestFitExperienceLevel
    {
        /// <summary>
        /// Each Disabled member is the negative of its matching enabled level, for example -3 is
        /// DisabledExperienced and 3 is Experienced. Invalid, at 0, separates the two sets.
        /// </summary>
        DisabledTransition = -4,
        DisabledExperienced = -3,
        DisabledFamiliar = -2,
        DisabledInexperienced = -1,
        Invalid = 0,
        Inexperienced = 1,
        Familiar = 2,
        Experienced = 3,
        Transition = 4,
        HighGain = 5,
        Disabled = -5,
        // Members that the best fit (Zenrovio.Hia.Audiology.BestFit) names.
        Standard = 6,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Adult = 7,
        No_improvement = 8,
        User5 = 9,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        New = 10,
        MoreAggressive = 11,
        Custom = 12
    }

    public enum BestFitFitting
    {
        Monaural = 0,
        Binaural = 1,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        None = 2,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        ContraLateral = 3
    }

    public enum BestFitType
    {
        Normal = 0,
        FineTuneing = 1,
        FineTuneingWithCompression = 2,
        FineTuneingWithCompressionBothWays = 3,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        SimpleOptimization = 4,
        Full = 5,
        Linear = 6,
        TwoState = 7,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        SNPro = 8
    }

    public enum BluetoothRemoteAccessory
    {
        None = 0,
        Unknown = 1,
        RemoteControl = 2,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Invalid = 3,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        RemoteMeter = 4
    }

    public enum CapSwitchMode
    {
        VCTap = 0,
        VCSweep = 1,
        MultiMemoryOnly = 2,
        Dual = 3,
        None = 4
    }

    public enum Client_Type
    {
        /// <summary>
        /// None is -1, so Pediatric takes the value 0, which is also the default value of the type.
        /// </summary>
        None = -1,
        Pediatric = 0,
        Adult = 1,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
        ADULT_EXPERIENCED = 2,
        ADULT_UNEXPERIENCED = 3,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        CLIENT_TYPE_CHILD_LT3 = 4,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Undefined = 5,
        Unknown = 6
    }

    public enum Connector
    {
        None = 0,
        Earhook = 1,
        PediatricEarhook = 2,
        ThinTube = 3,
        FourMMConn = 4,
        TwoMMConn = 5,
        OneMms = 6,
        OneAndAHalfMms = 7,
        TwoAndAHalfMms = 8,
        ThreeMms = 9,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
        CommonSoundCoupler_Tube = 10,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Unknown = 11,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        DemosTube = 12,
        ESlim = 13,
        RIC = 14,
        Standard = 15,
        // Names that Zenrovio.Inspire.Main uses.
        ThinTubing = 16,
    }

    public enum Coupler
    {
        TwoCC = 0,
        None = 1,
        DTS = 2,
        oaCoupler = 3,
        Zwislocki = 4,
        ZeroCC = 5,
        CouplerOnly = 6,
        Occluded = 7,
        Unoccluded = 8,
        BWC = 9,
        HA2 = 10,
        IEC = 11,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        CouplerGain = 12,
        RECD = 13,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        DMC = 14,
        // Members that the Roxo base (Zenrovio.Hia.Audiology.InstrumentBase.Roxo) names.
        REAR = 15,
        // The real-ear coupler, the same value as None (Zenrovio.Inspire.Framework.FittingLogicCore sets it where Zenrovio.Inspire.Main's mediator takes None).
        RealEarCanal = None,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
        ERECD = 17,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        HA1 = 18,
        ITE_REM = 19,
        Insertion = 20,
        ProvidedRECD = 21,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Acoustic_Manikin = 22,
        CC = 23,
        CPL = 24,
        Hearing_Aid = 25,
        Simulator = 26,
        // Names that Zenrovio.Inspire.Main uses.
        Dsm = 27,
        Earmold = 28,
        HearingAidTest = 29,
        ReferenceEar = 30,
        Sig = 31,
    }

    public enum CrosBiCrosMode
    {
        HearingAidOnly = 0,
        CROS = 1,
        BiCROS = 2,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Off = 3
    }

    public enum DAIAdvanced
    {
        DAIDisabled = 0,
        DAIOnly = 1,
        StaticHAPlus0DbDAI = 2,
        StaticHAPlus6dBDAI = 3,
        StaticHAPlus10dBDAI = 4,
        DynamicHAPlus6dBDAI = 5,
        DynamicHAPlus10dBDAI = 6
    }

    public enum DAIType
    {
        FM = 0,
        ELI = 1,
        CROS = 2,
        BiCROS = 3,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Auto = 4,
        None = 5,
        Off = 6,
        On = 7
    }

    /// <summary>
    /// The values are zero-based positions in frequency order, from 250 Hz at 0 to 6000 Hz at 8.
    /// </summary>
    internal enum DefaultDSLIOFrequencies
    {
        Frequency_250hz = 0,
        Frequency_500hz = 1,
        Frequency_750hz = 2,
        Frequency_1000hz = 3,
        Frequency_1500hz = 4,
        Frequency_2000hz = 5,
        Frequency_3000hz = 6,
        Frequency_4000hz = 7,
        Frequency_6000hz = 8
    }

    public enum DirectionalityMode
    {
        Omni = 0,
        Directional = 1,
        Dynamic = 2,
        AutomaticAdaptive = 3,
        Disabled = 4,
        HFDirectional = 5,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Locked = 6,
    }

    public enum E2EPhoneStreamingMicGain
    {
        PhoneStreamingMicGain0dB = 0,
        PhoneStreamingMicGainMinus3dB = 1,
        PhoneStreamingMicGainMinus6dB = 2,
        PhoneStreamingMicGainMinus9dB = 3,
        PhoneStreamingMicGainMicOff = 4
    }

    public enum E2EPhoneStreamingMode
    {
        None = 0,
        Master = 1,
        SlaveMicOn = 2,
        SlaveMicOff = 3,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        AlwaysMicMode = 4,
        Bilateral = 5,
        BinauralLeft = 6,
        BinauralRight = 7,
        NarrowFM = 8,
        NarrowInductive = 9,
        Off = 10,
        WideInductive = 11
    }

    public enum EarbudType
    {
        Unknown = 0,
        Open = 1,
        Sleeve = 2,
        Power = 3,
        Occluded = 4,
        None = 5,
        OneMm = 6,
        ThreeMm = 7,
        // Members that the best fit (Zenrovio.Hia.Audiology.BestFit) names.
        Ni = 8,
        // A fallback value that Zenrovio.Hia.Audiology.Instrument's fitting data area names.
        TFC = 9,
        // Named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        Solid = 10,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Medium = 11,
        NFMI = 12,
        Small = 13,
        XSmall = 14
    }

    public enum EarpieceType
    {
        Unknown = 0,
        Earbud = 1,
        Earmold = 2,
        CustomAP = 3,
        CustomHR = 4,
        None = 5,
        Open = 6,
        Closed = 7,
        Custom = 8,
        // Members that the best fit (Zenrovio.Hia.Audiology.BestFit) names.
        Vented = 9,
        // A fallback value that Zenrovio.Hia.Audiology.Instrument's fitting data area names.
        TFC = 10,
        // Named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        Smooth = 11,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        FullShell = 12,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        CShell = 13,
        DomeClosed = 14,
        Foam = 15,
        Semi_Custom = 16,
        Silicone = 17,
        Standard = 18,
        ThinTube = 19,
        Tube = 20,
        ZenrovioEarbud = 21
    }

    public enum ExperienceLevelGeneration2
    {
        Unknown = 0,
        Novice = 1,
        Familiar = 2,
        Experienced = 3,
        HighGain = 4,
        Migration_Option_Elroto = 5,
        MildExperience = 6,
        ModerateExperience = 7,
        HighExperience = 8,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        Modified = 9,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        Off = 10,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Balanced = 11,
        Beginner = 12,
        Comfort = 13,
        Level1 = 14,
        Level2 = 15,
        Level3 = 16,
        Level4 = 17,
        Power = 18,
        Task = 19
    }

    public enum ExperienceManagerChangeType
    {
        Overwrite = 0,
        MaintainExperienceLevel = 1,
        MaintainAll = 2,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        BestFitChanges = 3,
        NoChange = 4,
        Off = 5,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        Class1 = 6,
        Class2 = 7,
        TargetFormulaUpdateWithDirectionalityChange = 8,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        DisableChange = 9,
        UpAndDownwardSpeechSoundOmission = 10,
        VaryFrequencyResponse = 11
    }

    public enum ExperienceManagerLevel
    {
        Inexperienced = 0,
        Familiar = 1,
        Experienced = 2,
        Migration_Option_Elroto = 3,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        High = 4,
        Low = 5,
        Medium = 6,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Balanced = 7,
        Level1 = 8,
        Level2 = 9,
        Level3 = 10,
        Level4 = 11,
        Pleasantness = 12,
        Quality = 13,
        Task = 14
    }

    public enum FBCSensitivity
    {
        High = 0,
        Low = 1
    }

    [Obfuscation(Exclude = true)]
    public enum FFC_Mode
    {
        CE = 0,
        LP = 1,
        HS = 2,
        CC = 3,
        RIC = 4
    }

    public enum FallDetectionSensitivity
    {
        Less = 0,
        Normal = 1,
        More = 2
    }

    public enum FeatureID
    {
        Memory_Single = 0,
        Memory_Multi = 1,
        Directional_SingleMic = 2,
        Directional_MultiMic = 3,
        Directional_PDI = 4,
        Telecoil_Auto = 5,
        Telecoil_Programmable = 6,
        Telecoil_NonProgrammable = 7,
        Telecoil_ATR = 8,
        VolumeControl_Digital = 9,
        VolumeControl_Analog = 10,
        AdaptiveDirectionality = 11,
        AdaptiveDirectionality1 = 12,
        AdaptiveDirectionality2 = 13,
        AdaptiveNoiseReuduction = 14,
        ChronicSound = 15,
        DigitalNoiseReduction = 16,
        FullDirectionality = 17,
        Nonlinear1NoiseReduction = 18,
        Nonlinear2NoiseReduction = 19,
        NonlinearNoiseReduction = 20,
        RelaxedLoudness = 21
    }

    public enum FeatureType
    {
        Memory = 0,
        Directional = 1,
        Telecoil = 2,
        VolumeControl = 3,
        Expander = 4,
        MaximumPowerOutput = 5,
        NoiseReduction = 6
    }

    public enum Feedback
    {
        Off = 0,
        Adaptive = 1,
        Static = 2,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Auto = 3,
        On = 4
    }

    public enum FeedbackCancellationState
    {
        NeverInitialized = 0,
        InitializationAttempted = 1,
        InitializationSucceeded = 2,
        Feedback = 3,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Detect = 4,
        Off = 5,
        Whoop = 6,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
        CancellingInTransition = 7,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Active = 8,
        AlwaysFeedbackCancellation = 9,
        Inactive = 10,
        On = 11,
        // Names that Zenrovio.Inspire.Main uses.
        Disabled = 12,
        Enabled = 13,
        NotConnected = 14,
    }
}
