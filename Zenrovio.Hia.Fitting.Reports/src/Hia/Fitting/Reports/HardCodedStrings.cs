/*
 * Gathers string constants in one static class: a dash, an audience name, and instrument
 * adjustment names, most of them in Enabled, Frequency and Level sets per indicator tone. Because
 * they are const, each value is copied into the code that uses it when that code is compiled.
 * Another assembly therefore sees a changed value only after it is rebuilt.
 */
namespace Zenrovio.Hia.Fitting.Reports
{
    /// <summary>
    /// Names the report data looks up by text: instrument adjustment names, the dash shown for a
    /// feature that is off, and the target audience the unaided real-ear label depends on. Each
    /// adjustment name is the adjustment's own key, and the audience is its own name.
    /// </summary>
    public static class HardCodedStrings
    {
        /// <summary>
        /// A single hyphen-minus character, not an en dash or minus sign, so text compared with it
        /// must hold that exact character.
        /// </summary>
        public const string DashString = "-";
        public const string AudienceVelradex = "AudienceVelradex";
        /// <summary>
        /// From here the names run in ordinal alphabetical order, which keeps each tone's Enabled,
        /// Frequency and Level names together. A new name slotted in by that order stays next to
        /// its set.
        /// </summary>
        public const string DTMFUnlockBeepToneEnabled = "DTMFUnlockBeepToneEnabled";
        public const string DTMFUnlockBeepToneFrequency = "DTMFUnlockBeepToneFrequency";
        public const string DTMFUnlockBeepToneLevel = "DTMFUnlockBeepToneLevel";
        /// <summary>
        /// The five E2E switches carry only an Enabled name, with no Frequency or Level partners.
        /// </summary>
        public const string E2EDynamicDirectionalityEnabled = "E2EDynamicDirectionalityEnabled";
        public const string E2EMachineNoiseEnabled = "E2EMachineNoiseEnabled";
        public const string E2EMusicAdaptationEnabled = "E2EMusicAdaptationEnabled";
        public const string E2ESelfCheckInitializationEnabled = "E2ESelfCheckInitializationEnabled";
        public const string E2EWindNoiseManagementEnabled = "E2EWindNoiseManagementEnabled";
        /// <summary>
        /// Stands alone with no Enabled, Frequency or Level ending, as
        /// MediumDurationPushAndHoldAdjustment and VolumeControlStepSize do.
        /// </summary>
        public const string GestureLongPress = "GestureLongPress";
        public const string LowBatteryBeepTonesEnabled = "LowBatteryBeepTonesEnabled";
        public const string LowBatteryBeepTonesFrequency = "LowBatteryBeepTonesFrequency";
        public const string LowBatteryBeepTonesLevel = "LowBatteryBeepTonesLevel";
        public const string MediumDurationPushAndHoldAdjustment = "MediumDurationPushAndHoldAdjustment";
        public const string MediumPushAndHoldEnabled = "MediumPushAndHoldEnabled";
        public const string MemoryChangeBeepTonesEnabled = "MemoryChangeBeepTonesEnabled";
        public const string MemoryChangeBeepTonesFrequency = "MemoryChangeBeepTonesFrequency";
        public const string MemoryChangeBeepTonesLevel = "MemoryChangeBeepTonesLevel";
        public const string PhoneAlertIndicatorToneEnabled = "PhoneAlertIndicatorToneEnabled";
        public const string PhoneAlertIndicatorToneFrequency = "PhoneAlertIndicatorToneFrequency";
        public const string PhoneAlertIndicatorToneLevel = "PhoneAlertIndicatorToneLevel";
        public const string PowerOnBeepTonesEnabled = "PowerOnBeepTonesEnabled";
        public const string PowerOnBeepTonesFrequency = "PowerOnBeepTonesFrequency";
        public const string PowerOnBeepTonesLevel = "PowerOnBeepTonesLevel";
        public const string PushAndHoldSwitchPowerOnOffEnabled = "PushAndHoldSwitchPowerOnOffEnabled";
        /// <summary>
        /// The reminder set mixes spellings: its frequency name has BeepTone, while its enabled and
        /// level names have BeepTones. Each value must be kept exactly as it stands.
        /// </summary>
        public const string ReminderBeepToneFrequency = "ReminderBeepToneFrequency";
        public const string ReminderBeepTonesEnabled = "ReminderBeepTonesEnabled";
        public const string ReminderBeepTonesLevel = "ReminderBeepTonesLevel";
        /// <summary>
        /// SelfDiagEnable and SelfLearningEnable end in Enable rather than Enabled, unlike the tone
        /// switches.
        /// </summary>
        public const string SelfDiagEnable = "SelfDiagEnable";
        /// <summary>
        /// A frequency name with no Enabled or Level partner of its own, sitting beside the
        /// separate fail and pass sets.
        /// </summary>
        public const string SelfDiagFailAndReminderBeepToneFrequency = "SelfDiagFailAndReminderBeepToneFrequency";
        /// <summary>
        /// The fail and pass sets, like the reminder set, use BeepTone for frequency and level but
        /// BeepTones for enabled.
        /// </summary>
        public const string SelfDiagFailBeepToneFrequency = "SelfDiagFailBeepToneFrequency";
        public const string SelfDiagFailBeepToneLevel = "SelfDiagFailBeepToneLevel";
        public const string SelfDiagFailBeepTonesEnabled = "SelfDiagFailBeepTonesEnabled";
        public const string SelfDiagPassBeepToneFrequency = "SelfDiagPassBeepToneFrequency";
        public const string SelfDiagPassBeepToneLevel = "SelfDiagPassBeepToneLevel";
        public const string SelfDiagPassBeepTonesEnabled = "SelfDiagPassBeepTonesEnabled";
        public const string SelfLearningEnable = "SelfLearningEnable";
        public const string ShutdownToneEnabled = "ShutdownToneEnabled";
        public const string ShutdownToneFrequency = "ShutdownToneFrequency";
        public const string ShutdownToneLevel = "ShutdownToneLevel";
        /// <summary>
        /// Like DTMFUnlockBeepTone, PhoneAlertIndicatorTone and ShutdownTone, this set uses the
        /// singular Tone in all three names.
        /// </summary>
        public const string SpecialFeatureBeepToneEnabled = "SpecialFeatureBeepToneEnabled";
        public const string SpecialFeatureBeepToneFrequency = "SpecialFeatureBeepToneFrequency";
        public const string SpecialFeatureBeepToneLevel = "SpecialFeatureBeepToneLevel";
        public const string StandbyBeepTonesEnabled = "StandbyBeepTonesEnabled";
        public const string StandbyBeepTonesFrequency = "StandbyBeepTonesFrequency";
        public const string StandbyBeepTonesLevel = "StandbyBeepTonesLevel";
        public const string TelephoneBeepTonesEnabled = "TelephoneBeepTonesEnabled";
        public const string TelephoneBeepTonesFrequency = "TelephoneBeepTonesFrequency";
        public const string TelephoneBeepTonesLevel = "TelephoneBeepTonesLevel";
        /// <summary>
        /// Six volume control tone sets follow: VCDecrease, VCIncrease, VCIntermediate, VCMax,
        /// VCMin and VolumeControl, each with Enabled, Frequency and Level names.
        /// </summary>
        public const string VCDecreaseBeepTonesEnabled = "VCDecreaseBeepTonesEnabled";
        public const string VCDecreaseBeepTonesFrequency = "VCDecreaseBeepTonesFrequency";
        public const string VCDecreaseBeepTonesLevel = "VCDecreaseBeepTonesLevel";
        public const string VCIncreaseBeepTonesEnabled = "VCIncreaseBeepTonesEnabled";
        public const string VCIncreaseBeepTonesFrequency = "VCIncreaseBeepTonesFrequency";
        public const string VCIncreaseBeepTonesLevel = "VCIncreaseBeepTonesLevel";
        public const string VCIntermediateBeepTonesEnabled = "VCIntermediateBeepTonesEnabled";
        public const string VCIntermediateBeepTonesFrequency = "VCIntermediateBeepTonesFrequency";
        public const string VCIntermediateBeepTonesLevel = "VCIntermediateBeepTonesLevel";
        public const string VCMaxBeepTonesEnabled = "VCMaxBeepTonesEnabled";
        public const string VCMaxBeepTonesFrequency = "VCMaxBeepTonesFrequency";
        public const string VCMaxBeepTonesLevel = "VCMaxBeepTonesLevel";
        public const string VCMinBeepTonesEnabled = "VCMinBeepTonesEnabled";
        public const string VCMinBeepTonesFrequency = "VCMinBeepTonesFrequency";
        public const string VCMinBeepTonesLevel = "VCMinBeepTonesLevel";
        public const string VolumeControlBeepTonesEnabled = "VolumeControlBeepTonesEnabled";
        public const string VolumeControlBeepTonesFrequency = "VolumeControlBeepTonesFrequency";
        public const string VolumeControlBeepTonesLevel = "VolumeControlBeepTonesLevel";
        /// <summary>
        /// Shares the VolumeControl prefix with the tone set above it but has no Enabled, Frequency
        /// or Level partners.
        /// </summary>
        public const string VolumeControlStepSize = "VolumeControlStepSize";
    }
}
