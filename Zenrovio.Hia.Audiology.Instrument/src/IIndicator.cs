using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This interface is an abstraction of the concept of an indicator.  An indicator represents
    /// something that gives the patient some type of feedback within a prescribed ruleset.
    /// </summary>
    public interface IIndicator : IUpDownAdjustment
    {
        //Events:
        event EventHandler IndicatorAvailableChanged;
        /// <summary>
        /// Raised when the named values below change, so views can refresh.
        /// </summary>
        event EventHandler WaveFileStringChanged;
        event EventHandler LevelPerformanceStringChanged;
        event EventHandler IsVoiceChanged;
       
        /// <summary>
        /// Enable, level, frequency and alert are separate adjustments that together make up one
        /// indicator.
        /// </summary>
        IAdjustment Enable{ get; }
        IAdjustment Level{ get; }
        IAdjustment Frequency{ get; }
        IAdjustment Alert{ get; }

        /// <summary>
        /// A display string for the level performance.
        /// </summary>
        string LevelPerformanceString{ get; }
        //This is the verbal description of what this indicator should be called, not voice tone-related
        bool IsSpeechAvailable{ get; }
        /// <summary>
        /// Whether the indicator is visible.
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// ID identifies this indicator and Group is the group it belongs to.
        /// </summary>
        IndicatorID ID{ get; }
        IndicatorGroupType Group{ get; }
        /// <summary>
        /// True when the indicator speaks; IsChimes can be set, while IsVoice is read only.
        /// </summary>
        bool IsVoice{ get; }
        bool IsChimes { get; set; }
        /// <summary>
        /// Recomputed by CalculateAvailableStateAndEnabledPosition.
        /// </summary>
        bool IsIndicatorAvailable{ get; }   
        /// <summary>
        /// When true, manual edits are not to be applied.
        /// </summary>
        bool PreventManualChanges { get; }
        /// <summary>
        /// WaveFileKey looks up the cue; WaveFileString is the text shown for it.
        /// </summary>
        string WaveFileString { get; }
        string WaveFileKey { get; }

        // This is an optional alert that plays before the indicator level/frequency
        bool PlayAnAlertBeforeIndicator { get; }

        // This is an alert that plays after the indicator level/frequency
        bool PlayAnAlertAfterIndicator{ get; }

        // This is the file that is played right before the indicator level
        // and frequency when the alert is played- files are on the hearing aid
        // in EscFile.Cue[]
        string PreAlertCueFileKey{ get; }

        // This is the file that is played right after the indicator level 
        // and frequency when the alert is played- files are on the hearing aid
        // in EscFile.Cue[]
        string PostAlertCueFileKey{ get; }

        /// <summary>
        /// Write only; set it before any calculation that needs the instrument.
        /// </summary>
        IAudiologyInstrument AudiologyInstrument
        {
            set;
        }

        //Returns the default level- use only for BL/FT/VC/TLVC cues
        double DefaultLevel { get; }

        //Call to reset all values to their default, full availability states
        void Reset();

        //Call to calculate availability and enabled positions.
        void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup);
    }
}
