/*
 * Gives every tone sequence an int code and declares the interfaces that describe a generated
 * tone. Codes fall into four blocks: 0 to 16 counted from zero, an event run from 0x40, a
 * voice-indicator run from 0x80 that continues through 184, and explicit values from 185 to 430.
 * IToneGeneratorCommandData holds the shared timing in doubles, a minimum repeat count and a list
 * of IToneGeneratorFreqLevelData entries; its ToneFactory overloads return those entries.
 * IToneGenDigitalData exposes the timing as uint values together with the SSI byte stream and
 * whether that stream repeats.
 */
using System.Collections.Generic;

using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// The numbering does not match Faraday ToneSequenceCodes. Here VCBeepTone is 8, while in
    /// Faraday it is 12 and DiagPassedTone is 8, so convert between the two by name, not by casting
    /// the number.
    /// </summary>
    public enum ToneSequenceType: int
    {
        /// <summary>
        /// Slow is 0, so default(ToneSequenceType) and an uninitialized field of this type read as
        /// Slow, not as None.
        /// </summary>
        Slow = 0,
        Normal,
        Fast,
        Quick,
        LowBattWarning,
        Telecoil,
        LowBattShutDown,
        Standby,
        VCBeepTone,
        DiagPassedTone,
        DiagFailedTone,
        FollowUpReminderTone,
        CueTone,
        PowerOnTone,
        T2WakeTone,
        SpecialFeatureTone,
        /// <summary>
        /// PhoneAlertTone is 16, so codes 17 to 0x3F have no name.
        /// </summary>
        PhoneAlertTone,

        /// <summary>
        /// Event codes run on from 0x40 in sequence, so each later code depends on every member
        /// before it.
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
        /// <summary>
        /// Written without an explicit value, this still comes to 0x4C, the same as in Faraday.
        /// </summary>
        VCUseGainEvent,
        /// <summary>
        /// Memory5Event is 77 (0x4D), the first event here past VCUseGainEvent, which the existing
        /// comment ties to Faraday's 0x4C.
        /// </summary>
        Memory5Event,
        VCMaxEvent,
        VCMinEvent,
        VCDefaultEvent,
        VCIncEvent,
        VCDecEvent,
        VCIntEvent,
        PowerOnEvent,
        T2WakeEvent,
        SpecialFeatureEvent,
        PhoneAlertEvent,
        TinnitusHomeEvent,
        TinnitusMinEvent,
        TinnitusMaxEvent,
        TinnitusStepEvent,
        CrosStreamStartEvent,
        CrosStreamStopEvent,
        DTMFLock,
        BalanceHomeEvent,
        BalanceMinEvent,
        BalanceMaxEvent,
        /// <summary>
        /// BalanceStepEvent is 98 (0x62), the last event code, so the run has room for 29 more
        /// members (99 to 127) before it reaches Memory1VoiceIndicator at 0x80.
        /// </summary>
        BalanceStepEvent,


        /// <summary>
        /// Voice indicators run on from 0x80. Any member inserted before the end shifts every code
        /// after it, including the numbers noted beside the NFMI tone entries.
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
        /// <summary>
        /// This comes to 140 (0x8C), the same value Faraday gives VCUseGainVoiceIndicator.
        /// </summary>
        VCUseGainVoiceIndicator,
        Memory5VoiceIndicator,
        VCMaxVoiceIndicator,
        VCMinVoiceIndicator,
        VCDefaultVoiceIndicator,
        VCIncVoiceIndicator,
        VCDecVoiceIndicator,
        VCIntVoiceIndicator,
        /// <summary>
        /// From Memory1 through PowerOn, each voice indicator is its event plus 0x40; for example,
        /// Memory5Event 77 pairs with Memory5VoiceIndicator 141, and PowerOnEvent 84 with
        /// PowerOnVoiceIndicator 148.
        /// </summary>
        PowerOnVoiceIndicator,
        /// <summary>
        /// The +0x40 pairing stops here. CrosStreamStartIndicator is 149, while
        /// CrosStreamStartEvent is 92, and 92 + 0x40 is 156.
        /// </summary>
        CrosStreamStartIndicator,
        CrosStreamStopIndicator,
        /// <summary>
        /// The ANCS entries take 151 to 162 in declaration order, ending with ANCSEntertainment.
        /// </summary>
        ANCSIncomingCall,
        ANCSMissedCall,
        ANCSOther,
        ANCSVoicemail,
        ANCSSocial,
        ANCSSchedule,
        ANCSEmail,
        ANCSNews,
        ANCSHealthAndFitness,
        ANCSBusinessAndFinance,
        ANCSLocation,
        ANCSEntertainment,
        TruLinkStreamBoost,
        /// <summary>
        /// Memory6Event gets 164 from its place inside the run from 0x80, not from the event run at
        /// 0x40, and Memory6VoiceIndicator follows at 165, so the +0x40 pairing does not hold for
        /// Memory6.
        /// </summary>
        Memory6Event,
        Memory6VoiceIndicator,
        PowerOffIndicator,
        AccessoryStreamStartEvent,
        AccessoryVolumeMaxEvent,
        AccessoryVolumeMinEvent,
        AccessoryVolumeStepEvent,
        FallManagementAlertSentVoiceIndicator,
        FallManagementAlertReceivedVoiceIndicator,
        FallManagementAlertCancelledVoiceIndicator,
        FallManagementCommunicationFailureEvent,
        /// <summary>
        /// 175 is 0xAF, counted on in sequence from 0x80.
        /// </summary>
        TxLowBattWarningNFMI, //175
        TxLowBattShutDownNFMI, //176
        TxLowBattWarningVoiceIndicatorNFMI, //177
        TxLowBattShutDownVoiceIndicatorNFMI, //178
        TxPowerOffIndicatorNFMI, //179
        TxStandbyNFMI,//180
        TxStandbyEventNFMI, //181

        /// <summary>
        /// These continue straight on from 182.
        /// </summary>
        PersonalAssistantReadyToAssistEvent,
        PersonalAssistantCommunicationFailureEvent,
        /// <summary>
        /// TuningAssistantReadyToAssistEvent counts to 184, one below the explicit 185 on the next
        /// member. Adding a member anywhere before this point would push this to 185, and C#
        /// accepts duplicate enum values without error, so two names would then share one code.
        /// </summary>
        TuningAssistantReadyToAssistEvent,
        /// <summary>
        /// Tone types of the Roxo protocols. They run on in sequence above the last value.
        /// </summary>
        X131Hz8Bursts = 185,
        X141Hz8Bursts = 186,
        X131Hz2Bursts = 187,
        X131Hz4BurstsMute = 188,
        X131Hz10BurstsMute = 189,
        X131Hz20BurstsMute = 190,
        ContinuousX250Hz = 191,
        X250Hz1Bursts = 192,
        X250Hz2Bursts = 193,
        X250Hz3Bursts = 194,
        X250Hz4Bursts = 195,
        X250Hz6SecBursts = 196,
        X250Hz7SecBursts = 197,
        X250Hz8SecBursts = 198,
        X250Hz9SecBursts = 199,
        X250Hz10SecBursts = 200,
        X250Hz11SecBursts = 201,
        LtSpeech = 202,
        X500Hz1SecBursts = 203,
        X500Hz3SecBursts = 204,
        X1000Hz1SecBursts = 205,
        X1000Hz3SecBursts = 206,
        X2000Hz1SecBursts = 207,
        X2000Hz3SecBursts = 208,
        X3000Hz1SecBursts = 209,
        X3000Hz3SecBursts = 210,
        X4000Hz1SecBursts = 211,
        X4000Hz3SecBursts = 212,
        TONE_SEQUENCE_INTERACTION = 213,
        TONE_SEQUENCE_TEMPY_INTERACTION = 214,
        TONE_SEQUENCE_BROADBAND = 215,
        TONE_SEQUENCE_NARROWBAND = 216,
        TONE_SEQUENCE_SILENCE = 217,
        TONE_SEQUENCE_CONTROLLER_MIC_TRIGGER = 218,
        TONE_SEQUENCE_130HZ = 219,
        TONE_SEQUENCE_1KHZ_BELOW = 220,
        TONE_SEQUENCE_1KHZ_NOMINAL = 221,
        TONE_SEQUENCE_1KHZ_ABOVE = 222,
        TONE_SEQUENCE_3KHZ_BELOW = 223,
        TONE_SEQUENCE_3KHZ_NOMINAL = 224,
        TONE_SEQUENCE_3KHZ_ABOVE = 225,
        TONE_SEQUENCE_4KHZ_BELOW = 226,
        TONE_SEQUENCE_4KHZ_NOMINAL = 227,
        TONE_SEQUENCE_4KHZ_ABOVE = 228,
        TONE_SEQUENCE_8KHZ_NOMINAL = 229,
        TONE_SEQUENCE_M24dB_NARROWBAND = 230,
        TONE_SEQUENCE_M12dB_NARROWBAND = 231,
        TONE_SEQUENCE_0dB_NARROWBAND = 232,
        TONE_SEQUENCE_M12dB_BROADBAND_51_DEG = 233,
        TONE_SEQUENCE_TEMPY_ALERT = 234,
        OffToOn = 235,
        OnToOff = 236,
        EventIndicator = 237,
        Warning = 238,
        Charging = 239,
        Fail = 240,
        Fault = 241,
        Click = 242,
        Beep = 243,
        Low = 244,
        High = 245,
        Alarm = 246,
        Chirp = 247,
        Ding = 248,
        Notify = 249,
        TrainingToneA = 250,
        TrainingToneB = 251,
        TrainingToneC = 252,
        BurstMode_Frequency_0 = 253,
        BurstMode_Frequency_1 = 254,
        BurstMode_Frequency_2 = 255,
        /// <summary>
        /// BurstMode_Frequency_3 is 256, the first code that does not fit in one byte. An unchecked
        /// cast to byte wraps it to 0, which is Slow.
        /// </summary>
        BurstMode_Frequency_3 = 256,
        BurstMode_Frequency_4 = 257,
        BurstMode_Frequency_5 = 258,
        BurstMode_Frequency_6 = 259,
        BurstMode_Frequency_7 = 260,
        BurstMode_Frequency_8 = 261,
        BurstMode_Frequency_9 = 262,
        BurstMode_Frequency_10 = 263,
        BurstMode_Frequency_11 = 264,
        PendingFittingCommsComplete = 265,
        TonePagingSingle = 266,
        TonePurgePos = 267,
        TonePurgeNeg = 268,
        TonePurgeAlt = 269,
        TonePurgeRepeat = 270,
        BatterySingle = 271,
        BatteryLow = 272,
        BatteryHigh = 273,
        BatteryLowHigh = 274,
        BatteryHighLow = 275,
        TonePagingMulti = 276,
        TonePagingTrigger = 277,
        ToneRearmWarning = 278,
        ToneDefaultRestored = 279,
        ToneMicShutoff = 280,
        BatteryChanged = 281,
        EventIndicatorWarning = 282,
        ToneCapture0 = 283,
        ToneCapture1 = 284,
        ToneCapture2 = 285,
        ToneCapture3 = 286,
        ToneCapture4 = 287,
        ToneCapture5 = 288,
        ToneCapture6 = 289,
        ToneCapture7 = 290,
        ToneCapture8 = 291,
        /// <summary>
        /// WirelessPairingWarning is 292, and the next block picks up at 293 with no gap.
        /// </summary>
        WirelessPairingWarning = 292,
        // Tone sequence types that the HIA programming services (Zenrovio.Hia.Audiology.CommunicationsBase.Hia) play.
        Alternate1 = 293,
        Alternate2 = 294,
        AudiogramPresentationAllMessageFemaleChannel1and2 = 295,
        AudiogramPresentationAllMessageFemaleChannel1and2_Alt = 296,
        AudiogramPresentationAllMessageFemaleChannel2 = 297,
        AudiogramPresentationAllMessageFemaleChannel2_Alt = 298,
        AudiogramPresentationAllMessageMaleChannel1and2 = 299,
        AudiogramPresentationAllMessageMaleChannel1and2_Alt = 300,
        AudiogramPresentationAllMessageMaleChannel2 = 301,
        AudiogramPresentationAllMessageMaleChannel2_Alt = 302,
        AudiogramPresentationAllMessagesBoth = 303,
        AudiogramPresentationFemaleMessageChannel1 = 304,
        AudiogramPresentationFemaleMessageChannel1_Double = 305,
        AudiogramPresentationFemaleMessageChannel1_Triple = 306,
        AudiogramPresentationMaleMessageChannel1 = 307,
        AudiogramPresentationMaleMessageChannel1_Double = 308,
        AudiogramPresentationMaleMessageChannel1_Triple = 309,
        AudiogramPresentationMusicHighFrequencyMessageChannel1 = 310,
        AudiogramPresentationMusicMessageChannel1 = 311,
        AudiogramPresentationMusicMessageChannel1_Double = 312,
        AudiogramPresentationMusicMessageChannel2 = 313,
        AudiogramPresentationSelfChoiceAllMessageMaleChannel1and2 = 314,
        BTPairTimeout = 315,
        BatteryStatusBattery0ChirpInfinite = 316,
        BatteryStatusBattery1Chirp = 317,
        BatteryStatusBattery2Chirp = 318,
        BatteryStatusBattery3Chirp = 319,
        BatteryStatusBattery4Chirp = 320,
        BatteryStatusBattery5Chirp = 321,
        BatteryWarning1 = 322,
        BatteryWarning2 = 323,
        BatteryWarning3 = 324,
        BlueToothCommunication = 325,
        BluetoothFailNoPairing = 326,
        BluetoothFailWrongPairPartner = 327,
        BluetoothOff = 328,
        BluetoothOn = 329,
        BothTinnitusCompStop = 330,
        ButtonTone = 331,
        CarTeleCoilMessage = 332,
        CarTeleCoilRevert = 333,
        CartelxDecoderChangeBackground = 334,
        ChangeOrEndTwoCallsFactoryProgramming = 335,
        ChargerOff = 336,
        ChargerOffDetect = 337,
        ChargerOn = 338,
        ChargerOnDetect = 339,
        CompleteCalibration = 340,
        ConnectTwoCalls = 341,
        DetectionOfStorageBoxClosureSensorB = 342,
        DfdConfirmTone = 343,
        DfdTone1 = 344,
        DfdTone2 = 345,
        DfdTone3 = 346,
        DirectFitProTone = 347,
        DirectFitTone1 = 348,
        DirectFitTone2 = 349,
        DirectFitTone3 = 350,
        DisableBatteryWarningChirp1 = 351,
        DisableBatteryWarningChirp1And2 = 352,
        DisableBatteryWarningChirp1And2And3 = 353,
        DisableBatteryWarningChirp1And3 = 354,
        DisableBatteryWarningChirp2 = 355,
        DisableBatteryWarningChirp2And3 = 356,
        DisableBatteryWarningChirp3 = 357,
        Drop = 358,
        DropFromLowBattery = 359,
        DropFromSilentAuto = 360,
        DropPower = 361,
        EnteringFactoryProgramming = 362,
        EqTone = 363,
        ExitingBTPairing = 364,
        FactoryMode = 365,
        FallDetection = 366,
        FallDetectionTestBroadcastStart = 367,
        FeedbackTestTone = 368,
        HCompSplMeasurementFailure = 369,
        HCompSplMeasurementStarting = 370,
        HCompToneOff = 371,
        HCompToneOn = 372,
        HearingCompOptInConfirmation = 373,
        HearingCompOptOutConfirmation = 374,
        HearingCompSplInfo = 375,
        HoldAididentify = 376,
        LeftTinnitusCompStart = 377,
        LeftTinnitusMaskSoundInterval = 378,
        LeftTinnitusMaskSoundUpdate = 379,
        LeftTinnitusNoiseClassChanged = 380,
        ListenPauseCallHold = 381,
        ListenPauseCallHoldInSinglePair = 382,
        LowBatteryAlert = 383,
        /// <summary>
        /// None is 384, not zero, so it is not the default value of this enum.
        /// </summary>
        None = 384,
        NoneSelected = 385,
        OVMOn = 386,
        ParameterChange = 387,
        PlayCustomTones = 388,
        PlayandPauseOrAnswerCall = 389,
        PowerButton = 390,
        /// <summary>
        /// PowerOff (391), PowerOffIndicator (166) and TxPowerOffIndicatorNFMI (179) are three
        /// separate codes, so when mapping between them go by the exact name.
        /// </summary>
        PowerOff = 391,
        PowerOn = 392,
        PowerOnFactoryProgramming = 393,
        PowerOnFemaleAlert = 394,
        PowerOnMaleAlert = 395,
        PowerOnOffTransitionToBTPairing = 396,
        ProgramButtonTone = 397,
        ProgramVolumeControlButtonTone = 398,
        ProgrammedTone1 = 399,
        ProgrammedTone2 = 400,
        ProgrammedTone3 = 401,
        ProgrammedTone4 = 402,
        QuickSound = 403,
        QuietInsertiaASensor = 404,
        QuietInsertiaBSensor = 405,
        Reserved4 = 406,
        RightTinnitusCompStart = 407,
        RightTinnitusMaskSoundInterval = 408,
        RightTinnitusMaskSoundUpdate = 409,
        RightTinnitusNoiseClassChanged = 410,
        SERIndicatorTone = 411,
        SetCustomFavCacheLocation = 412,
        SingbackPresentation = 413,
        SinglePairStreamConnected = 414,
        SpeakerMismatchAlert = 415,
        SuccessPairAid = 416,
        SyncedPhoneCallFail = 417,
        SyncedPhoneCallSuccess = 418,
        TCAutoOff = 419,
        TinnitusEndOfSessionWarning = 420,
        TinnitusTherapyCompleteHighVolume = 421,
        TinnitusTherapyCompleteHighVolume_Alt = 422,
        TinnitusTherapyCompleteLowVolume = 423,
        TinnitusTherapyCompleteLowVolume_Alt = 424,
        Tone1ProfilerProTone = 425,
        Tone2ProfilerProConfirm = 426,
        VADResultMoreNoise = 427,
        VolumeControlTone = 428,
        VolumeUp = 429,
        /// <summary>
        /// WindDetectionSensorA is the highest code at 430. The explicit values from 185 to 430
        /// have no gaps, so the next free code is 431.
        /// </summary>
        WindDetectionSensorA = 430,
    }

    /// <summary>
    /// Timing is given here as unsigned integers, in contrast with the double timing on
    /// IToneGeneratorCommandData.
    /// </summary>
    public interface IToneGenDigitalData
    {
        /// <summary>
        /// These three uint values have the same names as the double timing properties of
        /// IToneGeneratorCommandData, minus the Digital prefix. This interface does not state the
        /// units.
        /// </summary>
        uint DigitalInterStimulusInterval { get; }
        uint DigitalRampDuration { get; }
        uint DigitalToneDuration { get; }
        /// <summary>
        /// The repeats output reports whether the stream repeats.
        /// </summary>
        byte[] GetSSIDataStream(out bool repeats);
    }

    /// <summary>
    /// A single frequency entry that can carry its level in more than one form: dBFS, or dB SPL
    /// together with an acoustic sensitivity.
    /// </summary>
    public interface IToneGeneratorFreqLevelData
    {
        double Frequency { get; set; }

        double LevelInDBFS { get; set; }

        double LevelInDBSPL { get; set; }

        /// <summary>
        /// Each ToneFactory overload takes a rewind argument, so every entry it returns has its own
        /// Rewind value and not one shared by the whole sequence.
        /// </summary>
        bool Rewind { get; set; }

        /// <summary>
        /// The acoustic sensitivity pairs with LevelInDBSPL.
        /// </summary>
        double AcousticSensitivity { get; set; }
    }

    /// <summary>
    /// One tone sequence is described by shared timing, a minimum repeat count and an ordered list
    /// of frequency and level entries.
    /// </summary>
    public interface IToneGeneratorCommandData
    {
        /// <summary>
        /// These three values are shared by every entry in ToneGeneratorFreqLevelData, because
        /// entries carry only frequency, level and rewind.
        /// </summary>
        double InterStimulusInterval { get; set; }
        double RampDuration { get; set; }
        double ToneDuration { get; set; }

        /// <summary>
        /// This is the minimum number of repetitions for the sequence.
        /// </summary>
        int MinSequenceCount { get; set; }
        /// <summary>
        /// The property has a setter, so callers can swap the whole list as well as edit its
        /// entries.
        /// </summary>
        List<IToneGeneratorFreqLevelData> ToneGeneratorFreqLevelData { get; set; }

        /// <summary>
        /// This overload takes no level, so the entry it returns has no level in dBFS or dB SPL
        /// taken from the arguments.
        /// </summary>
        IToneGeneratorFreqLevelData ToneFactory(double Frequency, bool rewind);

        /// <summary>
        /// Overloads take the level either in dB SPL with a sensitivity value, in dBFS, or not at
        /// all.
        /// </summary>
        IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInSpl, double acousticSensitivity, bool rewind);

        /// <summary>
        /// Two parameters come between Frequency and rewind in the SPL overload and one in this
        /// dBFS overload, so calls are told apart by argument count.
        /// </summary>
        IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInDBFS, bool rewind);
    }
}
