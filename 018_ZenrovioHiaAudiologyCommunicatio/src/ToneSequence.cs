namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Tones run from 0 upward, events start at 0x40, and voice indicators start at 0x80
    /// (Memory1Event + 0x40). Each block counts up in order, so members must not be inserted inside
    /// a block.
    /// </summary>
    public enum ToneSequence
    {
        Slow,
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
        /// Event values from here on continue after 0x40, so Memory2Event is 0x41.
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
        /// Equals 0x80; the order of each voice indicator does not match its event, for example
        /// CrosStreamStartIndicator does not sit 0x40 above its event.
        /// </summary>
        Memory1VoiceIndicator = Memory1Event + 0x40,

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
        
        /// <summary>
        /// This value follows on the voice indicator numbering, not the 0x40 event block.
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

        TxLowBattWarningNFMI,
        TxLowBattShutDownNFMI,
        TxLowBattWarningVoiceIndicatorNFMI,
        TxLowBattShutDownVoiceIndicatorNFMI,
        TxPowerOffIndicatorNFMI,
        TxStandbyNFMI,
        TxStandbyEventNFMI,
        
        PersonalAssistantReadyToAssistEvent,
        PersonalAssistantCommunicationFailureEvent,

        TuningAssistantReadyToAssistEvent

    }
}
