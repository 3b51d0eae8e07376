/*
 * Maps each VoiceIndicator to the names of two adjustments: one that switches its beep tone on or
 * off and one that sets its frequency. The constructor fills the dictionary with nine entries
 * built from the private name constants. Each entry is an IndicatorAdjustment struct whose two
 * names are fixed when it is created. Callers look up an indicator and read EnabledAdjustment and
 * FrequencyAdjustment to find the adjustments to act on.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    /// <summary>
    /// Each new instance is filled by its constructor, so the nine entries exist as soon as it is
    /// created; as a plain Dictionary, it still lets callers add, remove or overwrite entries
    /// afterwards.
    /// </summary>
    public class IndicatorAdjustments : Dictionary<VoiceIndicator, IndicatorAdjustment>
    {

        #region constants

        public const string VoiceLanguage = "VoiceLanguage";

        // for volume control indicators
        private const string VolumeControlBeepTonesEnabled = "VolumeControlBeepTonesEnabled";
        private const string VolumeControlBeepTonesFrequency = "VolumeControlBeepTonesFrequency";

        // for low battery indicators
        private const string LowBatteryBeepTonesEnabled = "LowBatteryBeepTonesEnabled";
        private const string LowBatteryBeepTonesFrequency = "LowBatteryBeepTonesFrequency";
            
        // for shutdown indicator
        private const string LowBatteryShutdownToneEnabled = "ShutdownToneEnabled";
        private const string LowBatteryShutdownToneFrequency = "ShutdownToneFrequency";


        // for memory change indicators
        private const string MemoryChangeBeepTonesEnabled = "MemoryChangeBeepTonesEnabled";
        private const string MemoryChangeBeepTonesFrequency = "MemoryChangeBeepTonesFrequency";

        // for standby indicators
        private const string StandbyBeepTonesEnabled = "StandbyBeepTonesEnabled";
        private const string StandbyBeepTonesFrequency = "StandbyBeepTonesFrequency";

        // for telephone indicators
        private const string TelephoneBeepTonesEnabled = "TelephoneBeepTonesEnabled";
        private const string TelephoneBeepTonesFrequency = "TelephoneBeepTonesFrequency";


        // for self diag pass beep
        private const string SelfDiagPassBeepToneEnabled = "SelfDiagEnable";
        private const string SelfDiagPassBeepToneFrequency = "SelfDiagPassBeepToneFrequency";

        // self diag failure and reminder
        private const string SelfDiagFailAndReminderEnabled = "SelfDiagEnable"; // this is the same as SelfDiagPassBeepToneEnabled above
        private const string SelfDiagFailAndReminderBeepTonesFrequency = "SelfDiagFailAndReminderBeepToneFrequency";

        // for the reminder
        private const string ReminderBeepTonesEnabled = "ReminderBeepTonesEnabled";

        #endregion

        public IndicatorAdjustments()
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each VoiceIndicator
            // may appear only once in this list.
            Add(VoiceIndicator.MemoryChange, new IndicatorAdjustment(MemoryChangeBeepTonesEnabled, MemoryChangeBeepTonesFrequency));
            Add(VoiceIndicator.Telephone, new IndicatorAdjustment(TelephoneBeepTonesEnabled, TelephoneBeepTonesFrequency));
            Add(VoiceIndicator.Standby, new IndicatorAdjustment(StandbyBeepTonesEnabled, StandbyBeepTonesFrequency));
            Add(VoiceIndicator.Shutdown, new IndicatorAdjustment(LowBatteryShutdownToneEnabled, LowBatteryShutdownToneFrequency));
            // SelfCheckPass and SelfCheckFail resolve to the same enabled name, so one adjustment
            // switches both tones together.
            Add(VoiceIndicator.SelfCheckPass, new IndicatorAdjustment(SelfDiagPassBeepToneEnabled, SelfDiagPassBeepToneFrequency));
            Add(VoiceIndicator.SelfCheckFail, new IndicatorAdjustment(SelfDiagFailAndReminderEnabled, SelfDiagFailAndReminderBeepTonesFrequency));
            Add(VoiceIndicator.VolumeControl, new IndicatorAdjustment(VolumeControlBeepTonesEnabled, VolumeControlBeepTonesFrequency));
            Add(VoiceIndicator.LowBattery, new IndicatorAdjustment(LowBatteryBeepTonesEnabled, LowBatteryBeepTonesFrequency));
            // Reminder has its own enabled name but reuses the self-diag fail frequency name, so
            // the reminder and self-check failure tones share one frequency adjustment.
            Add(VoiceIndicator.Reminder, new IndicatorAdjustment(ReminderBeepTonesEnabled, SelfDiagFailAndReminderBeepTonesFrequency));
        }
    }

    /// <summary>
    /// Only the two-argument constructor sets the names, so default(IndicatorAdjustment) has both
    /// as null; with no setters, a value never changes after construction.
    /// </summary>
    public struct IndicatorAdjustment
    {
        private string _enabledAdjustment;
        private string _frequencyAdjustment;

        public string EnabledAdjustment { get { return _enabledAdjustment; } }
        public string FrequencyAdjustment { get { return _frequencyAdjustment; } }

        public IndicatorAdjustment(string enabledAdjustment, string frequencyAdjustment)
        {
            _enabledAdjustment = enabledAdjustment;
            _frequencyAdjustment = frequencyAdjustment;
        }
    }
}
