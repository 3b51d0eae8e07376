using System;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Class of adjustment name constants.
    /// </summary>
    public class AdjustmentNames
    {
        #region Constants

        /// <summary>
        /// Cloud remote programming enabled.
        /// </summary>
        public const string CloudRemoteProgrammingEnabled = "CloudRemoteProgrammingEnabled";

        /// <summary>
        /// Automatic feedback cancellation aka Feedback Detection
        /// </summary>
        public const string FeedbackCancellation = "FeedbackCancellation";

        /// <summary>
        /// Sensitivity of feedback cancellation aka Feedback Detection
        /// </summary>
        public const string FeedbackCancellationSensitivity = "FeedbackCancellationSensitivity";

        /// <summary>
        /// Adjust the algorithm used for static mid frequencies with no narrowband susceptibility 
        /// for preventing/cancelling feedback. 
        /// </summary>
        public const string FeedbackCancellationMidFrequencyManagement = "FeedbackCancellationMidFrequencyManagement";

        /// <summary>
        /// Automatically selects between gain reduction at high or low input levels. 
        /// </summary>
        public const string Expansion = "Expansion";

        /// <summary>
        /// Sets the device processing method for low input level components relative to the 
        /// Expansion kneepoint.
        /// </summary>
        public const string NoiseManagement = "NoiseManagement";

        /// <summary>
        /// Directional low frequency roll off.
        /// </summary>
        public const string LowFrequencyRollOff = "DirectionalLowFrequencyRollOff";

        /// <summary>
        /// Reduce presentation of sounds outside the primary listening direction. 
        /// </summary>
        public const string Directionality = "Directionality";

        /// <summary>
        /// Up to Oval model level, DirectionalityPlus changed processing response in sound environments 
        /// where directional microphones are operating. Processing is designed to provide speech in 
        /// background noise benefit... 
        /// </summary>
        public const string DirectionalityPlus = "DirectionalityPlus";

        /// <summary>
        /// Read only.  Determines if AAD is available for the fitting.  Taken from HardwarePlatform object
        /// </summary>
        public const string AADAvailable = "AADAvailable";

        /// <summary>
        /// The comfort to clarity slider.
        /// </summary>
        public const string Personalization = "ComfortToClarity";

        /// <summary>
        /// Enables suppression of microphone noise in silent listening environments.
        /// </summary>
        public const string WhoopManagement = "WhoopManagementEnabled";

        /// <summary>
        /// Sets the Compression Expansion transition from low input levels to higher levels 
        /// for the own talker classification. Only Own Talker is affected.
        /// </summary>
        public const string OwnSpeechGainReduction = "OwnSpeechGainReduction";

        /// <summary>
        /// Sets the Compression Expansion transition from low input levels to higher levels 
        /// for the Other Talker Classification. Only Other Speech is affected.
        /// </summary>
        public const string OtherSpeechGainReduction = "OtherSpeechGainReduction";

        /// <summary>
        /// Sets the Compression Expansion transition from low input levels to higher levels 
        /// for noise classifications (Noise, Noise with Speech, Wind and Machine noise). 
        /// Only Noise Only is affected.
        /// </summary>
        public const string NoiseOnlyGainReduction = "NoiseOnlyGainReduction";

        /// <summary>
        /// Set the default behavior, via the Compression Expansion transition from low 
        /// input levels to higher levels. Covers Quiet and all other classifications 
        /// that can be mapped to this value. This change is consistent with Oval.
        /// </summary>
        public const string QuietGainReduction = "QuietGainReduction";

        /// <summary>
        /// Sets the Compression Expansion transition from low input levels to higher levels 
        /// for wind noise. Only Wind Noise is affected.
        /// </summary>
        public const string WindNoiseGainReduction = "WindNoiseGainReduction";

        /// <summary>
        /// Sets the Compression Expansion transition from low input levels to higher levels 
        /// for machine noise. Only machine Noise is affected.
        /// </summary>
        public const string MachineNoiseGainReduction = "MachineNoiseGainReduction";

        /// <summary>
        /// When using an HD-TVCC, this parameter allows user to manage the level of 
        /// noise picked up when listening to television..
        /// </summary>
        public const string TVCCNoiseManagement = "HIATVCCNoiseManagement";

        /// <summary>
        /// Reduce noise when a low intelligibility signal is present and the device 
        /// is in an environment only able to provide a single microphone. 
        /// </summary>
        public const string SingleMicNoiseReduction = "SingleMicNoiseReduction";

        /// <summary>
        /// Reduce noise when a low intelligibility signal is present and the device 
        /// is in an environment that allows multiple microphones.
        /// </summary>
        public const string MonauralNoiseReduction = "MonauralNoiseReduction";

        /// <summary>
        /// Reduce noise when a low intelligibility signal is present and the device 
        /// is in an environment that allows multiple microphones. 
        /// Binaural comparison cues are used and must be active in both devices to work. 
        /// </summary>
        public const string BinauralNoiseReduction = "BinauralNoiseReductionEnabled";

        /// <summary>
        /// Allows user to disable Activity Sensor driven speed algorithm which provides further speech clarity, 
        /// musical sound quality and reduced gain based upon user activity.
        /// </summary>
        public const string MusicAdaptation = "MusicAdaptation";

        /// <summary>
        /// OnOff setting in Venture AGC - Transient, The transient noise reduction algorithm 
        /// improves speech in noisy environments (for example cafeterias, restaurants, 
        /// traffic noise, and noise on busy streets), allowing for easier communication.
        /// It may be offered to MRI or AGC-o.
        /// </summary>
        public const string TransientNoiseReduction = "TransientNoiseReduction";

        /// <summary>
        /// General name of the Access fitting when we're using MSL all the time instead of just DSL Classic
        /// </summary>
        public const string VoiceLanguage = "VoiceLanguage";

        /// <summary>
        /// Adjusters ending in Dynamic suggest that they are meant to be used as a dynamically changing fitting, 
        /// in the context of Advanced Clarity 
        /// </summary>
        public const string DynamicTaperSuffix = "Dynamic";

        /// <summary>
        /// Adjusters ending in _InputReferred suggest that they are meant to be used as a dynamically changing 
        /// fitting, in the context of Advanced Clarity
        /// </summary>
        public const string InputReferredTaperSuffix = "_InputReferred";

        /// <summary>
        /// Indicator that we've successfully updated the fitting and we are good to go to do fine tuning
        /// </summary>
        public const string PowerOn = "PowerOn";

        /// <summary>
        /// Timeout for turning off telephone environment mic during a call
        /// </summary>
        public const string TelephoneReleaseTimeout = "GMRReleaseTimeout";

        /// <summary>
        /// Frequency at which the patient will wear their aids before a reminder is given.
        /// This can be set on or off, or 4 hours, 8 hours, 12 hours, 16 hours, 20 hours, 24 hours,
        /// 28 hours, 32 hours, 36 hours, 40 hours, 44 hours and 48 hours.
        /// </summary>
        public const string ReminderDateIntervalAdjustment = "ReminderDateInterval";

        /// <summary>
        /// Enables the feature that the beep tones change 
        /// depending on how loud the environment is i.e. Noisy, Restaurant, Quiet, etc.
        /// </summary>
        public const string EnableAutomaticIndicatorToneLevelChange = "AutomaticBeepTonesLevelChangeEnabled";

        /// <summary>
        /// Whether or not to include the last memory  in the memory rotation when toggling through memories.
        /// </summary>
        public const string IncludeLastMemoryInRotation = "IncludeLastMemoryInRotation";

        /// <summary>
        /// Whether or not to include the custom memories in the memory rotation when toggling through memories.
        /// </summary>
        public const string IncludeCustomMemoryInRotation = "IncludeCustomMemoryInRotation";

        /// <summary>
        /// Whether or not the push and hold for switching between memories is enabled or not
        /// </summary>
        public const string EnableMemoryPushAndHold = "PushAndHoldSwitchMemoriesEnabled";

        /// <summary>
        /// Whether or not the push and hold for turning power on or off is enabled or not
        /// </summary>
        public const string EnableOnOffPushAndHold = "PushAndHoldSwitchPowerOnOffEnabled";

        /// <summary>
        /// We can set an adjustment in firmware settings to enable the telecoil triggers.
        /// </summary>
        public const string EnableMT = "EnableMT";

        /// <summary>
        /// Read-only volume control adjuster.  Indicates whether or not the beep tones are enabled.
        /// </summary>
        public const string VolumeControlBeepTonesEnabled = "VolumeControlBeepTonesEnabled";

        /// <summary>
        /// This volume control adjuster indicates the "loudness" of the beep tone.
        /// </summary>
        public const string VolumeControlBeepTonesLevel = "VolumeControlBeepTonesLevel";

        /// <summary>
        /// This volume control adjuster indicates the frequency of the beep tone.
        /// </summary>
        public const string VolumeControlBeepTonesFrequency = "VolumeControlBeepTonesFrequency";

        /// <summary>
        /// Read-only hardware platform adjuster.  Indicates the style of physical volume controls this device has.
        /// </summary>
        public const string VolumeControlIndicatorStyle = "VolumeControlIndicatorStyle";

        /// <summary>
        /// This volume control adjuster indicates the max beep tones are enabled
        /// </summary>
        public const string VCMaxBeepTonesEnabled = "VCMaxBeepTonesEnabled";

        /// <summary>
        /// This volume control adjuster indicates the Increase beep tones are enabled
        /// </summary>
        public const string VCIncreaseBeepTonesEnabled = "VCIncreaseBeepTonesEnabled";

        /// <summary>
        /// This volume control adjuster indicates the intermediate beep tones are enabled
        /// </summary>
        public const string VCIntermediateBeepTonesEnabled = "VCIntermediateBeepTonesEnabled";

        /// <summary>
        /// This volume control adjuster indicates the decrease beep tones are enabled
        /// </summary>
        public const string VCDecreaseBeepTonesEnabled = "VCDecreaseBeepTonesEnabled";

        /// <summary>
        /// This volume control adjuster indicates the min beep tones are enabled
        /// </summary>
        public const string VCMinBeepTonesEnabled = "VCMinBeepTonesEnabled";

        /// <summary>
        /// This volume control adjuster indicates the decrease beep tones frequency
        /// </summary>
        public const string VCDecreaseBeepTonesFrequency = "VCDecreaseBeepTonesFrequency";

        /// <summary>
        /// This volume control adjuster indicates the decrease beep tones level
        /// </summary>
        public const string VCDecreaseBeepTonesLevel = "VCDecreaseBeepTonesLevel";

        /// <summary>
        /// This volume control adjuster indicates the Increase beep tones frequency
        /// </summary>
        public const string VCIncreaseBeepTonesFrequency = "VCIncreaseBeepTonesFrequency";

        /// <summary>
        /// This volume control adjuster indicates the Increase beep tones level
        /// </summary>
        public const string VCIncreaseBeepTonesLevel = "VCIncreaseBeepTonesLevel";

        /// <summary>
        /// This volume control adjuster indicates the Intermediate beep tones frequency
        /// </summary>
        public const string VCIntermediateBeepTonesFrequency = "VCIntermediateBeepTonesFrequency";

        /// <summary>
        /// This volume control adjuster indicates the Intermediate beep tones level
        /// </summary>
        public const string VCIntermediateBeepTonesLevel = "VCIntermediateBeepTonesLevel";

        /// <summary>
        /// This volume control adjuster indicates the Max beep tones frequency
        /// </summary>
        public const string VCMaxBeepTonesFrequency = "VCMaxBeepTonesFrequency";

        /// <summary>
        /// This volume control adjuster indicates the Max beep tones level
        /// </summary>
        public const string VCMaxBeepTonesLevel = "VCMaxBeepTonesLevel";

        /// <summary>
        /// This volume control adjuster indicates the Min beep tones frequency
        /// </summary>
        public const string VCMinBeepTonesFrequency = "VCMinBeepTonesFrequency";

        /// <summary>
        /// This volume control adjuster indicates the Min beep tones level
        /// </summary>
        public const string VCMinBeepTonesLevel = "VCMinBeepTonesLevel";

        /// <summary>
        /// This tinnitus level control is used to determine if the indicator tone at maximum is enabled or disabled.
        /// </summary>
        public const string TinnitusMaxIndicatorTonesEnabled = "TinnitusMaxIndicatorTonesEnabled";

        /// <summary>
        /// This tinnitus level control is used to determine if the indicator tone at home is enabled or disabled.
        /// </summary>
        public const string TinnitusHomeIndicatorTonesEnabled = "TinnitusHomeIndicatorTonesEnabled";

        /// <summary>
        /// This tinnitus level control is used to determine if the indicator tone of a step is enabled or disabled.
        /// </summary>
        public const string TinnitusStepIndicatorTonesEnabled = "TinnitusStepIndicatorTonesEnabled";

        /// <summary>
        /// This tinnitus level control is used to determine if the indicator tone at minimum is enabled or disabled.
        /// </summary>
        public const string TinnitusMinIndicatorTonesEnabled = "TinnitusMinIndicatorTonesEnabled";

        /// <summary>
        /// Read-only battery adjuster.  Indicates whether or not the low battery beep tones are enabled.
        /// </summary>
        public const string LowBatteryBeepTonesEnabled = "LowBatteryBeepTonesEnabled";

        /// <summary>
        /// This battery adjuster indicates the "loudness" of the low battery beep tone.
        /// </summary>
        public const string LowBatteryBeepTonesLevel = "LowBatteryBeepTonesLevel";

        /// <summary>
        /// This battery adjuster indicates the frequency of the low battery beep tone.
        /// </summary>
        public const string LowBatteryBeepTonesFrequency = "LowBatteryBeepTonesFrequency";

        /// <summary>
        /// This battery adjuster indicates whether or not the device will shutdown due to a low battery.
        /// </summary>
        public const string LowBatteryShutdownToneEnabled = "ShutdownToneEnabled";

        /// <summary>
        /// This battery adjuster indicates the "loudness" of the shutdown tone.
        /// </summary>
        public const string LowBatteryShutdownToneLevel = "ShutdownToneLevel";

        /// <summary>
        /// This battery adjuster indicates the frequency of the shutdown beep tone.
        /// </summary>
        public const string LowBatteryShutdownToneFrequency = "ShutdownToneFrequency";

        /// <summary>
        /// Read-only memory change adjuster.  Indicates whether or not beep tones are enabled when changing memories.
        /// </summary>
        public const string MemoryChangeBeepTonesEnabled = "MemoryChangeBeepTonesEnabled";

        /// <summary>
        /// This memory change adjuster indicates the "loudness" of the beep tone.
        /// </summary>
        public const string MemoryChangeBeepTonesLevel = "MemoryChangeBeepTonesLevel";

        /// <summary>
        /// This memory change adjuster indicates the frequency of the beep tone.
        /// </summary>
        public const string MemoryChangeBeepTonesFrequency = "MemoryChangeBeepTonesFrequency";

        /// <summary>
        /// This memory change adjuster indicates the frequency of the memory 1 beep tone sent when changing to it.
        /// </summary>
        public const string Memory1ChangeIndicatorFrequency = "Memory1IndicatorFrequency";

        /// <summary>
        /// This memory change adjuster indicates the frequency of the memory 2 beep tone sent when changing to it.
        /// </summary>
        public const string Memory2ChangeIndicatorFrequency = "Memory2IndicatorFrequency";

        /// <summary>
        /// This memory change adjuster indicates the frequency of the memory 3 beep tone sent when changing to it.
        /// </summary>
        public const string Memory3ChangeIndicatorFrequency = "Memory3IndicatorFrequency";

        /// <summary>
        /// This memory change adjuster indicates the frequency of the memory 4 beep tone sent when changing to it.
        /// </summary>
        public const string Memory4ChangeIndicatorFrequency = "Memory4IndicatorFrequency";

        /// <summary>
        /// This memory change adjuster indicates the frequency of the memory 5 beep tone sent when changing to it.
        /// </summary>
        public const string Memory5ChangeIndicatorFrequency = "Memory5IndicatorFrequency";

        /// <summary>
        /// This memory change adjuster indicates the frequency of the memory 6 beep tone sent when changing to it.
        /// </summary>
        public const string Memory6ChangeIndicatorFrequency = "Memory6IndicatorFrequency";

        /// <summary>
        /// This memory change adjuster indicates whether or not the memory 1 beep tone is enabled when changing to it.
        /// </summary>
        public const string Memory1ChangeIndicatorEnabled = "Memory1IndicatorEnabled";

        /// <summary>
        /// This memory change adjuster indicates whether or not the memory 2 beep tone is enabled when changing to it.
        /// </summary>
        public const string Memory2ChangeIndicatorEnabled = "Memory2IndicatorEnabled";

        /// <summary>
        /// This memory change adjuster indicates whether or not the memory 3 beep tone is enabled when changing to it.
        /// </summary>
        public const string Memory3ChangeIndicatorEnabled = "Memory3IndicatorEnabled";

        /// <summary>
        /// This memory change adjuster indicates whether or not the memory 4 beep tone is enabled when changing to it.
        /// </summary>
        public const string Memory4ChangeIndicatorEnabled = "Memory4IndicatorEnabled";

        /// <summary>
        /// This memory change adjuster indicates whether or not the memory 5 beep tone is enabled when changing to it.
        /// </summary>
        public const string Memory5ChangeIndicatorEnabled = "Memory5IndicatorEnabled";

        /// <summary>
        /// This memory change adjuster indicates whether or not the memory 6 beep tone is enabled when changing to it.
        /// </summary>
        public const string Memory6ChangeIndicatorEnabled = "Memory6IndicatorEnabled";

        /// <summary>
        /// This memory change adjuster indicates the level of the memory 1 beep tone sent when changing to it.
        /// </summary>
        public const string Memory1ChangeIndicatorLevel = "Memory1IndicatorLevel";

        /// <summary>
        /// This memory change adjuster indicates the level of the memory 2 beep tone sent when changing to it.
        /// </summary>
        public const string Memory2ChangeIndicatorLevel = "Memory2IndicatorLevel";

        /// <summary>
        /// This memory change adjuster indicates the level of the memory 3 beep tone sent when changing to it.
        /// </summary>
        public const string Memory3ChangeIndicatorLevel = "Memory3IndicatorLevel";

        /// <summary>
        /// This memory change adjuster indicates the level of the memory 4 beep tone sent when changing to it.
        /// </summary>
        public const string Memory4ChangeIndicatorLevel = "Memory4IndicatorLevel";

        /// <summary>
        /// This memory change adjuster indicates the level of the memory 5 beep tone sent when changing to it.
        /// </summary>
        public const string Memory5ChangeIndicatorLevel = "Memory5IndicatorLevel";

        /// <summary>
        /// This memory change adjuster indicates the level of the memory 6 beep tone sent when changing to it.
        /// </summary>
        public const string Memory6ChangeIndicatorLevel = "Memory6IndicatorLevel";
        /// <summary>
        /// Whether or not to play a beep tone when we enter standby.
        /// </summary>
        public const string StandbyBeepTonesEnabled = "StandbyBeepTonesEnabled";

        /// <summary>
        /// The level of the beep tone played when we enter standby.
        /// </summary>
        public const string StandbyBeepTonesLevel = "StandbyBeepTonesLevel";

        /// <summary>
        /// The frequency of the beep tone played when we enter standby.
        /// </summary>
        public const string StandbyBeepTonesFrequency = "StandbyBeepTonesFrequency";

        /// <summary>
        /// Whether or not to play a beep tone when we start cros streaming.
        /// </summary>
        public const string CrosStreamStartBeepTonesEnabled = "CrosStreamStartBeepTonesEnabled";

        /// <summary>
        /// The level of the beep tone played when we start cros streaming.
        /// </summary>
        public const string CrosStreamStartBeepTonesLevel = "CrosStreamStartBeepTonesLevel";

        /// <summary>
        /// The frequency of the beep tone played when we start cros streaming.
        /// </summary>
        public const string CrosStreamStartBeepTonesFrequency = "CrosStreamStartBeepTonesFrequency";

        /// <summary>
        /// Whether or not to play a beep tone when we stop cros streaming.
        /// </summary>
        public const string CrosStreamStopBeepTonesEnabled = "CrosStreamStopBeepTonesEnabled";

        /// <summary>
        /// The level of the beep tone played when we stop cros streaming.
        /// </summary>
        public const string CrosStreamStopBeepTonesLevel = "CrosStreamStopBeepTonesLevel";

        /// <summary>
        /// The frequency of the beep tone played when we stop cros streaming.
        /// </summary>
        public const string CrosStreamStopBeepTonesFrequency = "CrosStreamStopBeepTonesFrequency";

        /// <summary>
        /// Whether or not to play a beep tone when we trigger noise control features.
        /// </summary>
        public const string NoiseControlBeepToneEnabled = "NoiseControlBeepToneEnabled";

        /// <summary>
        /// The level of the beep tone played when we trigger noise control features.
        /// </summary>
        public const string NoiseControlBeepToneLevel = "NoiseControlBeepToneLevel";

        /// <summary>
        /// The frequency of the beep tone played when we trigger noise control features.
        /// </summary>
        public const string NoiseControlBeepToneFrequency = "NoiseControlBeepToneFrequency";

        /// <summary>
        /// Whether or not to play a beep tone when we get the "ARMED" message for DTMF Unlock.
        /// </summary>
        public const string DTMFUnlockBeepToneEnabled = "DTMFUnlockBeepToneEnabled";

        /// <summary>
        /// The level of the beep tone played when we get the "ARMED" message for DTMF Unlock.
        /// </summary>
        public const string DTMFUnlockBeepToneLevel = "DTMFUnlockBeepToneLevel";

        /// <summary>
        /// The frequency of the beep tone played when we get the "ARMED" message for DTMF Unlock.
        /// </summary>
        public const string DTMFUnlockBeepToneFrequency = "DTMFUnlockBeepToneFrequency";

        /// <summary>
        /// Whether or not to play a beep tone when a telephone call starts and/or ends.
        /// </summary>
        public const string TelephoneBeepTonesEnabled = "TelephoneBeepTonesEnabled";

        /// <summary>
        /// The level of the beep tone played when a telephone call triggers.
        /// </summary>
        public const string TelephoneBeepTonesLevel = "TelephoneBeepTonesLevel";

        /// <summary>
        /// The frequency of the beep tone played when a telephone call triggers.
        /// </summary>
        public const string TelephoneBeepTonesFrequency = "TelephoneBeepTonesFrequency";

        /// <summary>
        /// Whether or not the self diagnostic is enabled on this device.
        /// </summary>
        public const string SelfDiagEnabled = "SelfDiagEnable";

        /// <summary>
        /// The level of the beep tone played if the self diagnostic results in pass.
        /// </summary>
        public const string SelfDiagPassBeepToneLevel = "SelfDiagPassBeepToneLevel";

        /// <summary>
        /// The frequency of the beep tone played if the self diagnostic results in pass.
        /// </summary>
        public const string SelfDiagPassBeepToneFrequency = "SelfDiagPassBeepToneFrequency";

        /// <summary>
        /// The level of the beep tone played if the self diagnostic results in fail.
        /// </summary>
        public const string SelfDiagFailBeepToneLevel = "SelfDiagFailBeepToneLevel";

        /// <summary>
        /// The frequency of the beep tone played if the self diagnostic results in fail.
        /// </summary>
        public const string SelfDiagFailAndReminderBeepTonesFrequency = "SelfDiagFailAndReminderBeepToneFrequency";

        /// <summary>
        /// Whether or not the a reminder is to play a beep tone to reminder the user to wear their devices.
        /// </summary>
        public const string ReminderBeepTonesEnabled = "ReminderBeepTonesEnabled";

        /// <summary>
        /// The level of the reminder beep tone played.
        /// </summary>
        public const string ReminderBeepTonesLevel = "ReminderBeepTonesLevel";

        /// <summary>
        /// This balance adjuster indicates whether or not the beep tone for the max position is enabled for this left device or right device.
        /// </summary>
        public const string BalanceMaxIndicatorTonesEnabled = "BalanceMaxIndicatorTonesEnabled";

        /// <summary>
        /// This balance adjuster indicates whether or not the beep tone for the home position is enabled for this left device or right device.
        /// </summary>
        public const string BalanceHomeIndicatorTonesEnabled = "BalanceHomeIndicatorTonesEnabled";

        /// <summary>
        /// This balance adjuster indicates whether or not the beep tone for a balance step is enabled for this left device or right device.
        /// </summary>
        public const string BalanceStepIndicatorTonesEnabled = "BalanceStepIndicatorTonesEnabled";

        /// <summary>
        /// This balance adjuster indicates whether or not the beep tone for the min position is enabled for this left device or right device.
        /// </summary>
        public const string BalanceMinIndicatorTonesEnabled = "BalanceMinIndicatorTonesEnabled";

        /// <summary>
        /// This accessory adjustor determines whether the stream indicator is enabled or not
        /// </summary>
        public const string AccessoryStreamIndicatorEnabled = "AccessoryStreamIndicatorEnabled";

        /// <summary>
        /// This accessory adjustor determines the stream indicator's frequency
        /// </summary>
        public const string AccessoryStreamIndicatorFrequency = "AccessoryStreamIndicatorFrequency";

        /// <summary>
        /// This accessory adjustor determines the stream indicator's level
        /// </summary>
        public const string AccessoryStreamIndicatorLevel = "AccessoryStreamIndicatorLevel";


        /// <summary>
        /// This accessory adjustor determines whether the volume max indicator is enabled or not
        /// </summary>
        public const string AccessoryVolumeMaxIndicatorEnabled = "AccessoryVolumeMaxIndicatorEnabled";

        /// <summary>
        /// This accessory adjustor determines the volume max indicator's frequency
        /// </summary>
        public const string AccessoryVolumeMaxIndicatorFrequency = "AccessoryVolumeMaxIndicatorFrequency";

        /// <summary>
        /// This accessory adjustor determines the volume max indicator's level
        /// </summary>
        public const string AccessoryVolumeMaxIndicatorLevel = "AccessoryVolumeMaxIndicatorLevel";

        /// <summary>
        /// This accessory adjustor determines whether the volume min indicator is enabled or not
        /// </summary>
        public const string AccessoryVolumeMinIndicatorEnabled = "AccessoryVolumeMinIndicatorEnabled";

        /// <summary>
        /// This accessory adjustor determines the volume min indicator's frequency
        /// </summary>
        public const string AccessoryVolumeMinIndicatorFrequency = "AccessoryVolumeMinIndicatorFrequency";

        /// <summary>
        /// This accessory adjustor determines the volume min indicator's level
        /// </summary>
        public const string AccessoryVolumeMinIndicatorLevel = "AccessoryVolumeMinIndicatorLevel";


        /// <summary>
        /// This accessory adjustor determines whether the volume step indicator is enabled or not
        /// </summary>
        public const string AccessoryVolumeStepIndicatorEnabled = "AccessoryVolumeStepIndicatorEnabled";

        /// <summary>
        /// This accessory adjustor determines the volume step indicator's frequency
        /// </summary>
        public const string AccessoryVolumeStepIndicatorFrequency = "AccessoryVolumeStepIndicatorFrequency";

        /// <summary>
        /// This accessory adjustor determines the volume step indicator's level
        /// </summary>
        public const string AccessoryVolumeStepIndicatorLevel = "AccessoryVolumeStepIndicatorLevel";


        /// <summary>
        /// This fall management adjustor determines whether the alert sent indicator is enabled or not
        /// </summary>
        public const string FallManagementAlertSentIndicatorEnabled = "FallManagementAlertSentIndicatorEnabled";

        /// <summary>
        /// This fall management adjustor determines the alert sent indicator's frequency
        /// </summary>
        public const string FallManagementAlertSentIndicatorFrequency = "FallManagementAlertSentIndicatorFrequency";

        /// <summary>
        /// This fall management adjustor determines the alert sent indicator's level
        /// </summary>
        public const string FallManagementAlertSentIndicatorLevel = "FallManagementAlertSentIndicatorLevel";

        /// <summary>
        /// This fall management adjustor determines whether the alert sent cue is enabled or not
        /// </summary>
        public const string FallManagementAlertSentCueEnabled = "FallManagementAlertSentCueEnabled";


        /// <summary>
        /// This fall management adjustor determines whether the alert received indicator is enabled or not
        /// </summary>
        public const string FallManagementAlertReceivedIndicatorEnabled = "FallManagementAlertReceivedIndicatorEnabled";

        /// <summary>
        /// This fall management adjustor determines the alert received indicator's frequency
        /// </summary>
        public const string FallManagementAlertReceivedIndicatorFrequency = "FallManagementAlertReceivedIndicatorFrequency";

        /// <summary>
        /// This fall management adjustor determines the alert received indicator's level
        /// </summary>
        public const string FallManagementAlertReceivedIndicatorLevel = "FallManagementAlertReceivedIndicatorLevel";

        /// <summary>
        /// This fall management adjustor determines whether the alert received cue is enabled or not
        /// </summary>
        public const string FallManagementAlertReceivedCueEnabled = "FallManagementAlertReceivedCueEnabled";


        /// <summary>
        /// This fall management adjustor determines whether the alert cancelled indicator is enabled or not
        /// </summary>
        public const string FallManagementAlertCancelledIndicatorEnabled = "FallManagementAlertCancelledIndicatorEnabled";

        /// <summary>
        /// This fall management adjustor determines the alert cancelled indicator's frequency
        /// </summary>
        public const string FallManagementAlertCancelledIndicatorFrequency = "FallManagementAlertCancelledIndicatorFrequency";

        /// <summary>
        /// This fall management adjustor determines the alert cancelled indicator's level
        /// </summary>
        public const string FallManagementAlertCancelledIndicatorLevel = "FallManagementAlertCancelledIndicatorLevel";

        /// <summary>
        /// This fall management adjustor determines whether the alert cancelled cue is enabled or not
        /// </summary>
        public const string FallManagementAlertCancelledCueEnabled = "FallManagementAlertCancelledCueEnabled";


        /// <summary>
        /// This fall management adjustor determines whether the communication failure indicator is enabled or not
        /// </summary>
        public const string FallManagementCommunicationFailureIndicatorEnabled = "FallManagementCommunicationFailureIndicatorEnabled";

        /// <summary>
        /// This fall management adjustor determines the communication failure indicator's frequency
        /// </summary>
        public const string FallManagementCommunicationFailureIndicatorFrequency = "FallManagementCommunicationFailureIndicatorFrequency";

        /// <summary>
        /// This fall management adjustor determines the communication failure indicator's level
        /// </summary>
        public const string FallManagementCommunicationFailureIndicatorLevel = "FallManagementCommunicationFailureIndicatorLevel";


        /// <summary>
        /// This personal assistant adjustor determines whether the ready to assist indicator is enabled or not
        /// </summary>
        public const string PersonalAssistantReadyToAssistIndicatorEnabled = "PersonalAssistantReadyToAssistIndicatorEnabled";

        /// <summary>
        /// This personal assistant adjustor determines the ready to assist indicator's frequency
        /// </summary>
        public const string PersonalAssistantReadyToAssistIndicatorFrequency = "PersonalAssistantReadyToAssistIndicatorFrequency";

        /// <summary>
        /// This personal assistant adjustor determines the ready to assist indicator's level
        /// </summary>
        public const string PersonalAssistantReadyToAssistIndicatorLevel = "PersonalAssistantReadyToAssistIndicatorLevel";


        /// <summary>
        /// This personal assistant adjustor determines whether the communication failure indicator is enabled or not
        /// </summary>
        public const string PersonalAssistantCommunicationFailureIndicatorEnabled = "PersonalAssistantCommunicationFailureIndicatorEnabled";

        /// <summary>
        /// This personal assistant adjustor determines the communication failure indicator's frequency
        /// </summary>
        public const string PersonalAssistantCommunicationFailureIndicatorFrequency = "PersonalAssistantCommunicationFailureIndicatorFrequency";

        /// <summary>
        /// This personal assistant adjustor determines the communication failure indicator's level
        /// </summary>
        public const string PersonalAssistantCommunicationFailureIndicatorLevel = "PersonalAssistantCommunicationFailureIndicatorLevel";

        /// <summary>
        /// This power off adjustor determines the Power Off indicator's level
        /// </summary>
        public const string PowerOffIndicatorLevel = "PowerOffIndicatorLevel";

        /// <summary>
        /// This power off adjustor determines whether the Power Off indicator is enabled or not
        /// </summary>
        public const string PowerOffIndicatorEnabled = "PowerOffIndicatorEnabled";

        /// <summary>
        /// This power off adjustor determines the Power Off indicator's frequency
        /// </summary>
        public const string PowerOffIndicatorFrequency = "PowerOffIndicatorFrequency";


        /// <summary>
        /// This tuning assistant adjustor determines whether the ready to assist indicator is enabled or not
        /// </summary>
        public const string TuningAssistantReadyToAssistIndicatorEnabled = "TuningAssistantReadyToAssistIndicatorEnabled";

        /// <summary>
        /// This tuning assistant adjustor determines the ready to assist indicator's frequency
        /// </summary>
        public const string TuningAssistantReadyToAssistIndicatorFrequency = "TuningAssistantReadyToAssistIndicatorFrequency";

        /// <summary>
        /// This tuning assistant adjustor determines the ready to assist indicator's level
        /// </summary>
        public const string TuningAssistantReadyToAssistIndicatorLevel = "TuningAssistantReadyToAssistIndicatorLevel";

        /// <summary>
        /// Changes the mechanism used in the device to automatically change directional characteristics
        /// </summary>
        public const string DirectionalSwitching = "DirectionalSwitching";

        /// <summary>
        /// These percentages indicate the point at which the directionality changes to narrow
        /// </summary>
        public const string DynDirSwitchingThresholds = "DynDirSwitchingThresholds";

        /// <summary>
        /// This percentage indicates the automatic transition from omni to narrow in specific conditions
        /// </summary>
        public const string DynDirTransitionStep = "DynDirTransitionStep";

        /// <summary>
        /// Compression release time
        /// </summary>
        public const string CompressionAttackRelease = "CompressionAttackRelease";

        /// <summary>
        /// Does the Compression Expansion Transition Mode screen force both memories to change together.
        /// </summary>
        public const string CompressionExpansionTransition = "CompressionExpansionTransition";

        /// <summary>
        /// Attack time and Release time link for the machine noise scene classification
        /// </summary>
        public const string MachineNoiseAttackRelease = "MachineNoiseAttackRelease";

        /// <summary>
        /// Attack time and Release time link for the Wind noise scene classification
        /// </summary>
        public const string WindNoiseAttackRelease = "WindNoiseAttackRelease";

        /// <summary>
        /// Attack time and Release time link for the Own Speech scene classification
        /// </summary>
        public const string OwnSpeechAttackRelease = "OwnSpeechAttackRelease";

        /// <summary>
        /// Attack time and Release time link for the Other Speech scene classification
        /// </summary>
        public const string OtherSpeechAttackRelease = "OtherSpeechAttackRelease";

        /// <summary>
        /// Attack time and Release time link for the Noise Only scene classification
        /// </summary>
        public const string NoiseOnlyAttackRelease = "NoiseOnlyAttackRelease";

        /// <summary>
        /// Not a specific "knob" to tweak per se, this value indicates whether or not to store active data logs in flash
        /// </summary>
        public const string DataLogEnabled = "DataLogEnabled";

        /// <summary>
        /// Physical Volume Control
        /// </summary>
        public const string PhysicalVolumeControl = "PhysicalVolumeControl";

        /// <summary>
        /// Virtual Volume Control (Digital VC in advanced mode)
        /// </summary>
        public const string VirtualVolumeControl = "VirtualVolumeControl";

        /// <summary>
        /// Digital Volume Control
        /// </summary>
        public const string DigitalVolumeControl = "DigitalVolumeControl";

        /// <summary>
        /// DTMF Volume Control
        /// </summary>
        public const string DTMFVolumeControl = "DTMFVolumeControl";

        /// <summary>
        /// Cap Switch Volume Control
        /// </summary>
        public const string CapSwitchVolumeControl = "CapSwitchVolumeControl";

        /// <summary>
        /// Dynamic Volume Control
        /// </summary>
        public const string DynamicVolumeControl = "DynamicVolumeControl";

        /// <summary>
        /// Enable Physical Volume Control
        /// </summary>
        public const string PhysicalVolumeControlEnabled = "PhysicalVolumeControlEnabled";

        /// <summary>
        /// Enable Digital Volume Control
        /// </summary>
        public const string DigitalVolumeControlEnabled = "DigitalVolumeControlEnabled";

        /// <summary>
        /// Enable DTMF Volume Control
        /// </summary>
        public const string DTMFVolumeControlEnabled = "DTMFVolumeControlEnabled";

        /// <summary>
        /// Enable Digital Balance Control
        /// </summary>
        public const string DigitalBalanceControlEnabled = "DigitalBalanceControlEnabled";

        /// <summary>
        /// Cap Switch Mode
        /// </summary>
        public const string CapSwitchMode = "CapSwitchMode";

        /// <summary>
        /// Cap Switch Sleep Mode Enabled
        /// </summary>
        public const string CapSwitchSleepModeEnabled = "CapSwitchSleepModeEnabled";

        /// <summary>
        /// VC Amplitude Range in dB from the maximum VC number ("MinAttenuation").
        /// </summary>
        public const string DigitalVCRange = "DigitalVCRange";

        /// <summary>
        /// The maximum amount of amplification that can be produced at maximum volume control. ("MaxGainOutput")
        /// </summary>
        public const string ReserveGain = "ReserveGain";

        /// <summary>
        /// VC Step Size
        /// </summary>
        public const string VCStepSize = "VolumeControlStepSize";

        /// <summary>
        /// Volume Control Attenuation Limit
        /// </summary>
        public const string VolumeControlAttenuationLimit = "VolumeControlAttenuationLimit";

        /// <summary>
        /// Tinnitus Level Control Reserve Output
        /// </summary>
        public const string TinnitusLevelControlReserveOutput = "TinnitusLevelControlReserveOutput";

        /// <summary>
        /// Tinnitus Level Control Attenuation Limit
        /// </summary>
        public const string TinnitusLevelControlAttenuationLimit = "TinnitusLevelControlAttenuationLimit";

        /// <summary>
        /// Tinnitus Modulation Rate (in Hertz)
        /// </summary>
        public const string TinnitusModulationRate = "TinnitusModulationRate";

        /// <summary>
        /// Tinnitus Level Step Size
        /// </summary>
        public const string TinnitusLevelControlStepSize = "TinnitusLevelControlStepSize";

        /// <summary>
        /// DTMF Remote programming
        /// </summary>
        public const string DTMFRemoteProgrammingEnable = "DTMFRemoteProgrammingEnable";

        /// <summary>
        /// DTMF Remote programming first key setting.
        /// </summary>
        public const string DTMFRemoteProgrammingStartSessionFirstKey = "DTMFRemoteProgrammingStartSessionFirstKey";

        /// <summary>
        /// DTMF Remote programming second key setting.
        /// </summary>
        public const string DTMFRemoteProgrammingStartSessionSecondKey = "DTMFRemoteProgrammingStartSessionSecondKey";

        /// <summary>
        /// Automatic coil switching between telecoil and omni microphones
        /// </summary>
        public const string AutocoilEnabled = "AutocoilEnabled";

        /// <summary>
        /// Telecoil volume control for the telecoil
        /// </summary>
        public const string TelecoilEnabled = "TelecoilEnabled";

        /// <summary>
        /// Fast OCL enable
        /// </summary>
        public const string FastOCLEnabled = "FastOCL";

        /// <summary>
        /// Wideband OCL+ enable
        /// </summary>
        public const string WidebandOCLPlusEnabled = "WidebandOCLPlusEnabled";

        /// <summary>
        /// Output referred OCL+ enable
        /// </summary>
        public const string OuputReferredOCLPlusEnabled = "OutputReferredOCLPlusEnabled";

        /// <summary>
        /// The amount of attenuation in the TC Microphone
        /// </summary>
        public const string TelecoilMicAttenuation = "TelecoilMicAttenuation";

        /// <summary>
        /// Max output, loud, soft and pushable combined
        /// </summary>
        public const string MaxOutputLoudSoftPushableCombined = "MaxOutputLoudSoftPushableCombined";

        /// <summary>
        /// Loud, soft and pushable gains combined per channel
        /// </summary>
        public const string ChannelLoudSoftPushableCombined = "LoudSoftPushableCombined";

        /// <summary>
        /// Gain Soft
        /// </summary>
        public const string ChannelSoft = "GSoft";

        /// <summary>
        /// Gain Loud
        /// </summary>
        public const string ChannelLoud = "GLoud";

        /// <summary>
        /// Vertex (Max Output)
        /// </summary>
        public const string ChannelMaxOutput = "MaxOutput";

        /// <summary>
        /// Band
        /// </summary>
        public const string BandPrefix = "Band";

        /// <summary>
        /// Allows the experience manager (auto UI system) to set a baseline volume control setting.
        /// </summary>
        public const string ExperienceManagerLevel = "ExperienceManagerLevel";

        /// <summary>
        /// used on the fine tuning screen to enable or disable AutoAcclimatization
        /// </summary>
        public const string AutoAcclimatization = "AutoAcclimatization";

        /// <summary>
        /// how long autoacclimatization should last
        /// </summary>
        public const string AutoAccDuration = "AutoAccDuration";

        /// <summary>
        /// Direct audio input advanced setting
        /// </summary>
        public const string DirectAudioInputAdvanced = "DirectAudioInputAdvanced";

        /// <summary>
        /// dynamic manager results in a lower gain in quite voice... 
        /// which lead to potentially improved speech comprehension in moderate/background noise levels 
        /// (based on studies of children).
        /// </summary>
        public const string DynamicAdvantage = "DynamicAdvantage";

        /// <summary>
        /// enables all E2E sync emulation parameter settings, which cascade down to all.
        /// </summary>
        public const string E2ESyncEnableAll = "E2ESyncEnableAll";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2EActiveFeedbackInterceptEnabled = "E2EActiveFeedbackInterceptEnabled";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2EDynamicDirectionalityEnabled = "E2EDynamicDirectionalityEnabled";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2EMachineNoiseEnabled = "E2EMachineNoiseEnabled";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2EMemoriesEnabled = "E2EMemoriesEnabled";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2EMuteEnabled = "E2EMuteEnabled";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string GestureLongPressE2E = "GestureLongPressE2E";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2ESelfCheckInitializationEnabled = "E2ESelfCheckInitializationEnabled";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2EVolumeControlEnabled = "E2EVolumeControlEnabled";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2ETinnitusEnabled = "E2ETinnitusVolumeControlEnabled";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2EWindNoiseManagementEnabled = "E2EWindNoiseManagementEnabled";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2EPhoneStreamingMode = "E2EPhoneStreamingMode";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2EPhoneStreamingMicGain = "E2EPhoneStreamingMicGain";

        /// <summary>
        /// Settings (presets) adjuster to specify settings to send to the device through E2E.
        /// </summary>
        public const string E2EMusicAdaptationEnabled = "E2EMusicAdaptationEnabled";

        /// <summary>
        /// Determines if this is a volume-only push button device (True) or a volume and memory push button device.
        /// </summary>
        public const string PushButtonMode = "PushButtonMode";

        /// <summary>
        /// Determines if the push button device supports both traditional push button functionality 
        /// as well as digital volume control and programmable functions.
        /// </summary>
        public const string PushButtonMixed = "PushButtonMixed";

        /// <summary>
        /// Determines whether the volume control direction in the traditional push button mode is reversed.
        /// </summary>
        public const string VolumeControlDirection = "VolumeControlDirection";

        /// <summary>
        /// Determines if this is a memory-only push button device.
        /// </summary>
        public const string PushButtonMemoryOnly = "PushButtonMemoryOnly";

        /// <summary>
        /// This adjustment is the master enable / disable for the remote control special feature.
        /// </summary>
        public const string RemoteControlEnabled = "RemoteControlEnabled";

        /// <summary>
        /// Remote Control Special Feature
        /// </summary>
        public const string RemoteControlSpecialFeature = "RemoteControlSpecialFeature";

        /// <summary>
        /// Remote Control Type
        /// </summary>
        public const string RemoteControlType = "RemoteControlType";

        /// <summary>
        /// Cell Phone Entertainment Device enabled.
        /// </summary>
        public const string CellPhoneEntertainmentDeviceEnabled = "CellPhoneEntertainmentDeviceEnabled";

        /// <summary>
        /// Remote Mic enabled.
        /// </summary>
        public const string RemoteMicEnabled = "RemoteMicEnabled";

        /// <summary>
        /// Enables / disables mini mobile accessory support.
        /// </summary>
        public const string MiniMobileEnabled = "MiniMobileEnabled";

        /// <summary>
        /// Enables / disables lightning power adapter support.
        /// </summary>
        public const string LightningAdapterEnabled = "LightningAdapterEnabled";

        /// <summary>
        /// Enables / disables the master DA streaming setting.
        /// </summary>
        public const string AudioStreamingEnabled = "AudioStreamingEnabled";

        /// <summary>
        /// Legend only (for adjustments of type Options). 
        /// The supported types of DA streaming. Can't use the LegendOnly enum type because
        /// we need to show a dropdown to the user in MOAB.
        /// </summary>
        public const string AudioStreamingMode = "AudioStreamingMode";

        /// <summary>
        /// The Audio Streaming mic gain in dB.
        /// </summary>
        public const string AudioStreamingMicrophoneAttenuation = "AudioStreamingMicrophoneEnabled";

        /// <summary>
        /// Enables / disables DA streaming mic on / off.
        /// </summary>
        public const string AudioStreamingOverrideEnabled = "AudioStreamingOverrideEnabled";

        /// <summary>
        /// Enables / disables DA streaming mic on / off per memory.
        /// </summary>
        public const string AudioStreamingMicrophoneEnabledPerMemory = "AudioStreamingMicrophoneEnabledPerMemory";

        /// <summary>
        /// The Global accessory streaming mic gain in dB.
        /// </summary>
        public const string GlobalAccessoryStreamingMicAttenuation = "AccessoryStreamingMicrophoneAttenuation";

        /// <summary>
        /// Enables / disables Tinnitus mute mic on / off.
        /// </summary>
        public const string TinnitusMuteMicEnabled = "TinnitusMuteMicEnabled";

        /// <summary>
        /// The Audio Streaming mic gain in dB for table mic streaming.
        /// </summary>
        public const string NuanceTableMicStreamingMicAttenuation = "NuanceTableMicStreamingMicrophoneAttenuation";

        /// <summary>
        /// Enables self learning for devices that have self learning enabled on build date basis.
        /// </summary>
        public const string SelfLearningEnable = "SelfLearningEnable";

        /// <summary>
        /// This enables or disables the Self Diagnostic feature. If enabled, and only if enabled, 
        /// updating the fitting will cause a Self Diagnostic to be run on the instrument and the 
        /// results saved off to its own memory location.
        /// </summary>
        public const string SelfDiagEnable = "SelfDiagEnable";

        /// <summary>
        /// The master enable for the Frequency Translation feature. 
        /// Must include the advanced feature "Frequency Translation".
        /// </summary>
        public const string FrequencyTranslationEnabled = "FrequencyTranslationEnabled";

        /// <summary>
        /// The range of frequency translation. This translation is like "transposing" sounds in a 
        /// certain frequency range into a grouping of lower frequencies without a change in harmonics. 
        /// If you have a pushable version of this, it must adjust in octaves or half octaves.
        /// </summary>
        public const string FrequencyTranslationRange = "FrequencyTranslationRange";

        /// <summary>
        /// The "loudness" of the output aka "gain" ...Not to be confused with "summit gain".
        /// </summary>
        public const string FrequencyTranslationGain = "FrequencyTranslationGain";

        /// <summary>
        /// The master enable for the Spatial Hearing feature. 
        /// Must include the advanced feature "Spatial Hearing".
        /// </summary>
        public const string SpatialHearingEnabled = "SpatialHearingEnabled";

        /// <summary>
        /// The master enable for the Natural Ear feature. 
        /// Must include the advanced feature "Natural Ear".
        /// </summary>
        public const string NaturalEarEnabled = "NaturalEarEnabled";

        /// <summary>
        /// Locks the GSoft coupler difference to be identical in all bands when enabled.
        /// </summary>
        public const string TieGSoftAndGAvgTogether = "TieGSoftAndGAvgTogether";

        /// <summary>
        /// Will try to negotiate an audio source (like sony walkman or an ipod) over a cros, or will try to 
        /// stream from a phone over bluetooth, or a combination of the two.
        /// </summary>
        public const string AutoStreamingEnabled = "AutoStreamingEnabled";

        /// <summary>
        /// Per side balance control.
        /// </summary>
        public const string BalanceControl = "BalanceControl";

        /// <summary>
        /// Global selection for cros.bicros mode.
        /// </summary>
        public const string CrosBiCrosMode = "CrosBiCrosMode";

        /// <summary>
        /// Short press gesture enabled.
        /// </summary>
        public const string GestureShortPress = "GestureShortPress";

        /// <summary>
        /// Short press gesture action for non-behind (E2E) devices.
        /// </summary>
        public const string GestureShortPressE2E = "GestureShortPressE2E";

        /// <summary>
        /// Short press gesture action on transmitting aid.
        /// </summary>
        public const string GestureTxShortPress = "GestureTxShortPress";

        /// <summary>
        /// Extended press gesture action.
        /// </summary>
        public const string GestureExtendedPress = "GestureExtendedPress";

        /// <summary>
        /// Extended press gesture action for non-behind (E2E) devices.
        /// </summary>
        public const string GestureExtendedPressE2E = "GestureExtendedPressE2E";

        /// <summary>
        /// Extended press gesture action on transmitting aid.
        /// </summary>
        public const string GestureTxExtendedPress = "GestureTxExtendedPress";

        /// <summary>
        /// Short press gesture action on non-behind (E2E) Transmitting aid.
        /// </summary>
        public const string GestureTxShortPressE2E = "GestureTxShortPressE2E";

        /// <summary>
        /// Extended press gesture action on non-behind (E2E) transmitting aid.
        /// </summary>
        public const string GestureTxExtendedPressE2E = "GestureTxExtendedPressE2E";

        /// <summary>
        /// Rotate gesture action.
        /// </summary>
        public const string GestureRotate = "GestureRotate";

        /// <summary>
        /// Capacative touch sweep gesture action.
        /// </summary>
        public const string GestureCapacativeSweep = "GestureCapacativeSweep";

        /// <summary>
        /// Capacative touch gesture action.
        /// </summary>
        public const string GestureCapacativeTouch = "GestureCapacativeTouch";

        /// <summary>
        /// Long press gesture action.
        /// </summary>
        public const string GestureLongPress = "GestureLongPress";

        /// <summary>
        /// Tap gesture action.
        /// </summary>
        public const string GestureTap = "GestureTap";

        /// <summary>
        /// Tap gesture action for transmitter aid.
        /// </summary>
        public const string GestureTxTap = "GestureTxTap";

        /// <summary>
        /// Tap gesture action for non-behind (E2E) Transmitting.
        /// </summary>
        public const string GestureTxTapE2E = "GestureTxTapE2E";

        /// <summary>
        /// Tap gesture Sensitivity.
        /// </summary>
        public const string TapSensitivity = "TapSensitivity";

        /// <summary>
        /// GMR active E2E.
        /// </summary>
        public const string GMRActiveE2E = "GMRActiveE2E";

        /// <summary>
        /// Truelink is supported on this device only because of the date the firmware was built.
        /// </summary>
        public const string TruLinkEnabled = "TruLinkEnabled";

        /// <summary>
        /// Resets the volume on a memory change if it is enabled (no longer a feature-based enablement).
        /// </summary>
        public const string VolumeResetOnMemoryChangeEnabled = "VolumeResetOnMemoryChangeEnabled";

        /// <summary>
        /// Tinnitus enabled.
        /// </summary>
        public const string TinnitusEnabled = "TinnitusEnabled";

        /// <summary>
        /// Indicates that we have internal phone call detection to trigger the contextual UI call event.
        /// </summary>
        public const string PhoneCallContextualUIEnabled = "PhoneCallContextualUIEnabled";

        /// <summary>
        /// Indicates that fall management / detection is enabled.
        /// </summary>
        public const string FallDetectionEnabled = "FallDetectionEnabled";

        /// <summary>
        /// Fall Detection Sensitivity Level.
        /// </summary>
        public const string FallDetectionSensitivity = "FallDetectionSensitivity";

        /// <summary>
        /// Indicates that fall management sleep management is enabled.
        /// </summary>
        public const string AutoSleepEnabled = "AutoSleepEnabled";

        /// <summary>
        /// Shape of stimulus, for tinnitus products
        /// </summary>
        public const string TinnitusStimulusShape = "TinnitusStimulusShape";

        #endregion
    }
}
