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

        TuningAssistantReadyToAssistEvent,
        // Tone sequences that the HIA programming services (022) play.
        ALDSCOPYTone = 185,
        ALDSDelayTone = 186,
        ALDSHybridBeep = 187,
        ALDSLeakageTone = 188,
        ALDSStableTone = 189,
        ALDSTransientTone = 190,
        AccessoryManagementConnectedTone = 191,
        AccessoryManagementDisconnectedTone = 192,
        AccessoryManagementPlayToggleTone = 193,
        AccessoryManagementReconnectedTone = 194,
        AccessoryManagementReconnectedTone_MRIE = 195,
        AudiogramPresentationAllMessageFemaleChannel1and2 = 196,
        AudiogramPresentationAllMessageFemaleChannel1and2_Alt = 197,
        AudiogramPresentationAllMessageMaleChannel1and2 = 198,
        AudiogramPresentationAllMessageMaleChannel1and2_Alt = 199,
        AudiogramPresentationAllMessagesBoth = 200,
        AudiogramPresentationFemaleMessageChannel1 = 201,
        AudiogramPresentationMaleMessageChannel1 = 202,
        AudiogramPresentationMusicMessageChannel1 = 203,
        AudiogramPresentationMusicMessageChannel2 = 204,
        AuxiliaryTone1 = 205,
        AuxiliaryTone2 = 206,
        BTPairTimeout = 207,
        BatteryWarning1 = 208,
        BatteryWarning2 = 209,
        BatteryWarning3 = 210,
        BlueToothCommunication = 211,
        BluetoothFailNoPairing = 212,
        BluetoothFailWrongPairPartner = 213,
        BluetoothOff = 214,
        BluetoothOn = 215,
        BothTinnitusCompStop = 216,
        ButtonTone = 217,
        CarTeleCoilAlert = 218,
        CarTeleCoilMessage = 219,
        CarTeleCoilRevert = 220,
        CartelxDecoderChangeBackground = 221,
        ChangeCompleteTone = 222,
        ChangeCompleteVoice = 223,
        ChangeFailedTone = 224,
        ChangeFailedVoice = 225,
        ChargerOff = 226,
        ChargerOn = 227,
        CoilModeTaggingTone = 228,
        ConnectTwoCalls = 229,
        DemoMemoryTone = 230,
        DetectionOfStorageBoxClosureSensorB = 231,
        Drop = 232,
        DropFromLowBattery = 233,
        DropFromSilentAuto = 234,
        EqTone = 235,
        ExitingBTPairing = 236,
        FactoryMode = 237,
        FallDetection = 238,
        FallDetectionTestBroadcastStart = 239,
        FeatureChangeTone = 240,
        FeedbackTestTone = 241,
        HCompSplMeasurementFailure = 242,
        HCompSplMeasurementStarting = 243,
        HCompToneOff = 244,
        HCompToneOn = 245,
        HearingCompOptInConfirmation = 246,
        HearingCompOptOutConfirmation = 247,
        HearingCompSplInfo = 248,
        HoldAididentify = 249,
        LeftTinnitusCompStart = 250,
        LeftTinnitusCompStop = 251,
        LeftTinnitusMaskSoundInterval = 252,
        LeftTinnitusNoiseClassChanged = 253,
        ListenPauseCallHold = 254,
        ListenPauseCallHoldInSinglePair = 255,
        LowBatteryAlert = 256,
        LowLevelTone_VolumeControlTonePresetDemo = 257,
        OVMOn = 258,
        OwnVoiceOne = 259,
        OwnVoiceTwo = 260,
        ParameterChange = 261,
        PlayADEAllHighTone = 262,
        PlayADERingingTone = 263,
        PlayTTinnitus1 = 264,
        PlayTTinnitus2 = 265,
        PlayToneSequenceNormal = 266,
        PlayToneSequenceNormalTherapy = 267,
        PlayandPauseOrAnswerCall = 268,
        PowerButton = 269,
        PowerOff = 270,
        PowerOn = 271,
        PowerOnFemaleAlert = 272,
        PowerOnMaleAlert = 273,
        PowerOnOffTransitionToBTPairing = 274,
        ProgramButtonTone = 275,
        ProgrammedTone1 = 276,
        ProgrammedTone2 = 277,
        ProgrammedTone3 = 278,
        ProgrammedTone4 = 279,
        QuickSound = 280,
        QuietInsertiaASensor = 281,
        QuietInsertiaBSensor = 282,
        RightTinnitusCompStart = 283,
        RightTinnitusCompStop = 284,
        RightTinnitusMaskSoundInterval = 285,
        RightTinnitusNoiseClassChanged = 286,
        SERIndicatorTone = 287,
        SSI_Notification_Activity_Activity_Cue = 288,
        SSI_Notification_Battery_Activity = 289,
        SSI_Notification_Conversation_Activity_Cue = 290,
        SSI_Notification_Distance_Activity_Cue = 291,
        SSI_Notification_In_Car_Activity = 292,
        SSI_Notification_In_Phone_Activity = 293,
        SSI_Notification_In_Restaurant_Activity = 294,
        SSI_Notification_Quiet_Activity_Cue = 295,
        SSI_Notification_Response_Activity = 296,
        SSI_Notification_Start_Activity = 297,
        SSI_Notification_Tap_Detected = 298,
        SSI_Notification_Using_Hearing_Device_Activity_Cue = 299,
        SSI_Notification_Windy_Activity = 300,
        SingbackPresentation = 301,
        SinglePairStreamConnected = 302,
        SpeakerMismatchAlert = 303,
        StreamStopTone = 304,
        StreamingBeepSequence = 305,
        SuccessPairAid = 306,
        SyncedPhoneCallFail = 307,
        SyncedPhoneCallSuccess = 308,
        TCAutoOff = 309,
        TinnitusEndOfSessionWarning = 310,
        TinnitusHomeIndicatorTones = 311,
        TinnitusIntermediateBeepTones = 312,
        TinnitusLimitTones = 313,
        TinnitusMaskSoundUpdate = 314,
        TinnitusMaxBeepTones = 315,
        TinnitusMaxIndicatorTones = 316,
        TinnitusMinBeepTones = 317,
        TinnitusMinIndicatorTones = 318,
        TinnitusStepIndicatorTones = 319,
        TinnitusTherapyCompleteHighVolume = 320,
        TinnitusTherapyCompleteLowVolume = 321,
        VCTones_VolumeControlAdjustNoise = 322,
        VCTones_VolumeControlSensorClickingInSession = 323,
        VCTones_VolumeControlSensorIncreaseComplete = 324,
        VCTones_VolumeControlSensorIncreaseComplete2 = 325,
        VCTones_VolumeControlSensorIntermediate = 326,
        VCTones_VolumeControlSensorMin = 327,
        VolumeControlIntermediateBeepTones = 328,
        VolumeControlLimitTones = 329,
        VolumeControlLowLevel = 330,
        VolumeControlMaxBeepTones = 331,
        VolumeControlMinBeepTones = 332,
        VolumeUp = 333,
        WCSigDelay = 334,
        WCSignal = 335,
        WCTest = 336,
        WOSigDelay = 337,
        WOSignal = 338,
        WOTest = 339,
        WindDetectionSensorA = 340,
    }
}
