/*
 * Exposes one change event for each of most target and fitting-formula preferences. No handler
 * list is kept in this class: each add or remove accessor asks getMyDelegate for the object tied
 * to a preference key and edits that object's m_handler field. Subscribers are therefore reached
 * only if getMyDelegate returns the same object for a key on each call. Nothing in this class
 * raises the events, and the base-class setters only stage pending values.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Adds per-preference change events on top of the target properties. Each event stores its
    /// handlers on the delegate that getMyDelegate returns for that preference key.
    /// </summary>
    public class TargetTabUserPreferencesFacade : TargetAccessUserPreferencesFacade
    {

        #region Events
        /// <summary>
        /// Keyed on the same preference that the base-class ModifyReserveGainWithoutPrompting
        /// property reads and stages.
        /// </summary>
        public event UserPreferenceChangedEventHandler ModifyReserveGainWithoutPromptingChanged
        {
            // Delegate combination allows duplicates, so adding the same handler twice registers
            // it twice, and it then needs two removes to be gone.
            add { getMyDelegate(UserPreference.ModifyReserveGainWithoutPrompting).m_handler += value; }
            // Removing a handler that was never added leaves m_handler unchanged, with no error.
            remove { getMyDelegate(UserPreference.ModifyReserveGainWithoutPrompting).m_handler -= value; }
        }
        /// <summary>
        /// The soft, medium and loud events each use their own key. So a handler on
        /// TargetLevelSoftChanged is not reached through the TargetLevelMedium or TargetLevelLoud
        /// delegates.
        /// </summary>
        public event UserPreferenceChangedEventHandler TargetLevelSoftChanged
        {
            add { getMyDelegate(UserPreference.TargetLevelSoft).m_handler += value; }
            remove { getMyDelegate(UserPreference.TargetLevelSoft).m_handler -= value; }
        }
        /// <summary>
        /// MulticurveLevel in the base class derives its value from TargetLevelMedium. Code that
        /// tracks that derived level therefore needs this event; MulticurveLevelChanged is keyed
        /// elsewhere.
        /// </summary>
        public event UserPreferenceChangedEventHandler TargetLevelMediumChanged
        {
            add { getMyDelegate(UserPreference.TargetLevelMedium).m_handler += value; }
            remove { getMyDelegate(UserPreference.TargetLevelMedium).m_handler -= value; }
        }
        public event UserPreferenceChangedEventHandler TargetLevelLoudChanged
        {
            add { getMyDelegate(UserPreference.TargetLevelLoud).m_handler += value; }
            remove { getMyDelegate(UserPreference.TargetLevelLoud).m_handler -= value; }
        }
        /// <summary>
        /// The event name spells "Digitical" but it is tied to DefaultDigitalVCRange. Subscribers
        /// must use this name as written.
        /// </summary>
        public event UserPreferenceChangedEventHandler DefaultDigiticalVCRangeChanged
        {
            add { getMyDelegate(UserPreference.DefaultDigitalVCRange).m_handler += value; }
            remove { getMyDelegate(UserPreference.DefaultDigitalVCRange).m_handler -= value; }
        }

        /// <summary>
        /// Fires for DefaultExperienceManagerLevel, which the property
        /// DefaultExperienceManagerLevel reads and writes.
        /// </summary>
        public event UserPreferenceChangedEventHandler ExperienceLevelDefaultChanged
        {
            add { getMyDelegate(UserPreference.ExperienceManagerDefaultLevel).m_handler += value; }
            remove { getMyDelegate(UserPreference.ExperienceManagerDefaultLevel).m_handler -= value; }
        }

        /// <summary>
        /// Fires for IsExperienceManagerEnabled, even though the event name says "ExperienceLevel".
        /// </summary>
        public event UserPreferenceChangedEventHandler ExperienceLevelEnabledChanged
        {
            add { getMyDelegate(UserPreference.IsExperienceManagerEnabled).m_handler += value; }
            remove { getMyDelegate(UserPreference.IsExperienceManagerEnabled).m_handler -= value; }
        }
        /// <summary>
        /// The event name says IWFA but the key is FittingFormulaWFA, the same key the
        /// FittingFormulaIWFA property uses.
        /// </summary>
        public event UserPreferenceChangedEventHandler FittingFormulaIWFAChanged
        {
            add { getMyDelegate(UserPreference.FittingFormulaWFA).m_handler += value; }
            remove { getMyDelegate(UserPreference.FittingFormulaWFA).m_handler -= value; }
        }
        public event UserPreferenceChangedEventHandler FittingFormulaDSLIO5Changed
        {
            add { getMyDelegate(UserPreference.FittingFormulaDSLIO5).m_handler += value; }
            remove { getMyDelegate(UserPreference.FittingFormulaDSLIO5).m_handler -= value; }
        }
        /// <summary>
        /// Each formula flag has its own key here. FittingFormulaPelvitix and the two
        /// IgnoreFittingFormulaConflict flags have properties in the base class but no event in
        /// this class.
        /// </summary>
        public event UserPreferenceChangedEventHandler FittingFormulaGreenerChanged
        {
            add { getMyDelegate(UserPreference.FittingFormulaGreener).m_handler += value; }
            remove { getMyDelegate(UserPreference.FittingFormulaGreener).m_handler -= value; }
        }
        /// <summary>
        /// NAL-NL2 and NAL-NL1 are separate keys, so a handler on one does not hear changes to the
        /// other.
        /// </summary>
        public event UserPreferenceChangedEventHandler FittingFormulaNALNL2Changed
        {
            add { getMyDelegate(UserPreference.FittingFormulaNALNL2).m_handler += value; }
            remove { getMyDelegate(UserPreference.FittingFormulaNALNL2).m_handler -= value; }
        }
        public event UserPreferenceChangedEventHandler FittingFormulaNALNL1Changed
        {
            add { getMyDelegate(UserPreference.FittingFormulaNALNL1).m_handler += value; }
            remove { getMyDelegate(UserPreference.FittingFormulaNALNL1).m_handler -= value; }
        }
        public event UserPreferenceChangedEventHandler FittingFormulaNALRChanged
        {
            add { getMyDelegate(UserPreference.FittingFormulaNALR).m_handler += value; }
            remove { getMyDelegate(UserPreference.FittingFormulaNALR).m_handler -= value; }
        }
        public event UserPreferenceChangedEventHandler FittingFormulaBERGERChanged
        {
            add { getMyDelegate(UserPreference.FittingFormulaBERGER).m_handler += value; }
            remove { getMyDelegate(UserPreference.FittingFormulaBERGER).m_handler -= value; }
        }
        /// <summary>
        /// Keyed on DefaultAdultFittingFormula, so writes through either that int property or its
        /// enum wrapper stage changes to this same key.
        /// </summary>
        public event UserPreferenceChangedEventHandler DefaultFittingFormulaChanged
        {
            add { getMyDelegate(UserPreference.DefaultFittingFormula).m_handler += value; }
            remove { getMyDelegate(UserPreference.DefaultFittingFormula).m_handler -= value; }
        }
        /// <summary>
        /// Keyed on the MulticurveLevel preference, which the MulticurveLevel property above never
        /// reads or writes; that property derives its value from TargetLevelMedium.
        /// </summary>
        public event UserPreferenceChangedEventHandler MulticurveLevelChanged
        {
            // The key used is MulticurveLevelOption, a different preference from
            // TargetLevelMedium. This event does not fire for changes made through
            // TargetLevelMedium.
            add { getMyDelegate(UserPreference.MulticurveLevelOption).m_handler += value; }
            remove { getMyDelegate(UserPreference.MulticurveLevelOption).m_handler -= value; }
        }
        /// <summary>
        /// TargetInputStimulus is stored as an int, so handlers on this key see the raw stored
        /// value rather than the enum.
        /// </summary>
        public event UserPreferenceChangedEventHandler TargetInputStimulusChanged
        {
            add { getMyDelegate(UserPreference.TargetInputStimulus).m_handler += value; }
            remove { getMyDelegate(UserPreference.TargetInputStimulus).m_handler -= value; }
        }
        public event UserPreferenceChangedEventHandler BinauralCorrectionChanged
        {
            add { getMyDelegate(UserPreference.BinauralCorrection).m_handler += value; }
            remove { getMyDelegate(UserPreference.BinauralCorrection).m_handler -= value; }
        }
        public event UserPreferenceChangedEventHandler AirboneGapCorrectionChanged
        {
            add { getMyDelegate(UserPreference.AirboneGapCorrection).m_handler += value; }
            remove { getMyDelegate(UserPreference.AirboneGapCorrection).m_handler -= value; }
        }
        /// <summary>
        /// The event name follows the BestFitFormulaChange property, but the key is
        /// BestFitPerformedOnFittingFormulaChange.
        /// </summary>
        public event UserPreferenceChangedEventHandler BestFitFormulaChangeChanged
        {
            add { getMyDelegate(UserPreference.BestFitPerformedOnFittingFormulaChange).m_handler += value; }
            remove { getMyDelegate(UserPreference.BestFitPerformedOnFittingFormulaChange).m_handler -= value; }
        }
        /// <summary>
        /// Keyed on the preference behind IncludeMaxOutputInBestFit from the best-fit wrapper
        /// region of the base class.
        /// </summary>
        public event UserPreferenceChangedEventHandler IncludeMaxOutputInBestFitChanged
        {
            add { getMyDelegate(UserPreference.IncludeMaxOutputInBestFit).m_handler += value; }
            remove { getMyDelegate(UserPreference.IncludeMaxOutputInBestFit).m_handler -= value; }
        }
        #endregion Events        
    }
}
