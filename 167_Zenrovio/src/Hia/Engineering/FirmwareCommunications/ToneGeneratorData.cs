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
        VCUseGainVoiceIndicator,
        Memory5VoiceIndicator,
        VCMaxVoiceIndicator,
        VCMinVoiceIndicator,
        VCDefaultVoiceIndicator,
        VCIncVoiceIndicator,
        VCDecVoiceIndicator,
        VCIntVoiceIndicator,
        PowerOnVoiceIndicator,
        CrosStreamStartIndicator,
        CrosStreamStopIndicator,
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
        TuningAssistantReadyToAssistEvent,
    }

    public interface IToneGenDigitalData
    {
        uint DigitalInterStimulusInterval { get; }
        uint DigitalRampDuration { get; }
        uint DigitalToneDuration { get; }
        /// <summary>
        /// The repeats output reports whether the stream repeats.
        /// </summary>
        byte[] GetSSIDataStream(out bool repeats);
    }

    public interface IToneGeneratorFreqLevelData
    {
        double Frequency { get; set; }

        double LevelInDBFS { get; set; }

        double LevelInDBSPL { get; set; }

        bool Rewind { get; set; }

        /// <summary>
        /// The acoustic sensitivity pairs with LevelInDBSPL.
        /// </summary>
        double AcousticSensitivity { get; set; }
    }

    public interface IToneGeneratorCommandData
    {
        double InterStimulusInterval { get; set; }
        double RampDuration { get; set; }
        double ToneDuration { get; set; }

        /// <summary>
        /// This is the minimum number of repetitions for the sequence.
        /// </summary>
        int MinSequenceCount { get; set; }
        List<IToneGeneratorFreqLevelData> ToneGeneratorFreqLevelData { get; set; }

        IToneGeneratorFreqLevelData ToneFactory(double Frequency, bool rewind);

        /// <summary>
        /// Overloads take the level either in dB SPL with a sensitivity value, in dBFS, or not at
        /// all.
        /// </summary>
        IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInSpl, double acousticSensitivity, bool rewind);

        IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInDBFS, bool rewind);
    }
}
