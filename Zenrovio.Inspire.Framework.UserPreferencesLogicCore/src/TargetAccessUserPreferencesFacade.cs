/*
 * Maps fitting-target, fitting-formula and experience-manager preferences onto typed properties
 * for screens and best-fit code. Scalar properties read through UserPrefManager getters and write
 * through SetPending calls on the same key. The companion Options properties read the dataset
 * stored for that key and return one named table from it as a list of choices. Enum-typed
 * properties cast the stored int in both directions. Two members depart from this pattern: the
 * experience-level options drop one row for a particular target audience, and MulticurveLevel is
 * derived from the medium target level instead of having its own key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class TargetAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        #region Properties
        public int TargetLevelSoft
        {
            get
            {
                return UserPrefManager.GetIntPreference(UserPreference.TargetLevelSoft);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.TargetLevelSoft, value);
            }
        }

        /// <summary>
        /// Returns the TargetLevel table from the dataset attached to the TargetLevelSoft key. The
        /// DataTableCollection string indexer yields null when no table has that name, so callers
        /// get null rather than an exception in that case.
        /// </summary>
        public DataTable TargetLevelSoftOptions
        {
            get
            {
                return UserPrefManager.GetDatasetPreference(UserPreference.TargetLevelSoft).Tables["TargetLevel"];
            }
        }

        public int TargetLevelMedium
        {
            get
            {
                return UserPrefManager.GetIntPreference(UserPreference.TargetLevelMedium);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.TargetLevelMedium, value);
            }
        }

        /// <summary>
        /// Uses the same table name as the soft and loud options, but each one is taken from its
        /// own key's dataset, so the three lists can differ.
        /// </summary>
        public DataTable TargetLevelMediumOptions
        {
            get
            {
                return UserPrefManager.GetDatasetPreference(UserPreference.TargetLevelMedium).Tables["TargetLevel"];
            }
        }

        public int TargetLevelLoud
        {
            get
            {
                return UserPrefManager.GetIntPreference(UserPreference.TargetLevelLoud);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.TargetLevelLoud, value);
            }
        }

        public DataTable TargetLevelLoudOptions
        {
            get
            {
                return UserPrefManager.GetDatasetPreference(UserPreference.TargetLevelLoud).Tables["TargetLevel"];
            }
        }

        public int DefaultDigitalVCRange
        {
            get
            {
                return UserPrefManager.GetIntPreference(UserPreference.DefaultDigitalVCRange);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.DefaultDigitalVCRange, value);
            }
        }

        /// <summary>
        /// Reads the VCRange table, not TargetLevel, from this key's dataset.
        /// </summary>
        public DataTable DefaultDigitalVCRangeOptions
        {
            get
            {
                return UserPrefManager.GetDatasetPreference(UserPreference.DefaultDigitalVCRange).Tables["VCRange"];
            }
        }

        /// <summary>
        /// Each read goes through GetFilteredExperienceManagerLevelOptions again, so the
        /// target-audience check is evaluated on every access.
        /// </summary>
        public DataTable ExperienceManagerLevelOptions
        {
            get
            {
                return GetFilteredExperienceManagerLevelOptions();
            }
        }

        /// <summary>
        /// Returns the experience-level options table, dropping the row whose Value is 4 when the
        /// UI target audience is "Pelvitix". The other options are returned unchanged.
        /// </summary>
        private DataTable GetFilteredExperienceManagerLevelOptions()
        {
            // The table comes straight from the dataset returned for
            // ExperienceManagerDefaultLevel. Removing a row below changes this table object, not a
            // copy made here.
            var result = UserPrefManager.GetDatasetPreference(UserPreference.ExperienceManagerDefaultLevel).Tables["ExperienceLevel"];

            // String == is an ordinal, case-sensitive comparison, so only an exact match of the
            // audience name triggers the removal.
            if (UITranslator.Context.targetAudience == "Pelvitix")
            {
                const int noneLevelValue = 4;
                // Invariant formatting keeps the filter text as "Value = 4" regardless of the
                // current culture. Select returns the matching rows, and FirstOrDefault gives null
                // when no row has that Value.
                var noneOption = result.Select(FormattableString.Invariant($"Value = {noneLevelValue}")).FirstOrDefault();
                // A missing row is not an error; the table is then returned unchanged.
                if (noneOption != null)
                {
                    // Only the first matching row is removed; any further rows with Value 4 would
                    // remain in the table.
                    result.Rows.Remove(noneOption);
                }
            }

            return result;
        }

        /// <summary>
        /// The stored int is cast to BestFitExperienceLevel without a range check, so an int with
        /// no matching enum member still comes back as an enum value. The setter stores the
        /// underlying int.
        /// </summary>
        public BestFitExperienceLevel DefaultExperienceManagerLevel
        {
            get
            {
                return (BestFitExperienceLevel)UserPrefManager.GetIntPreference(UserPreference.ExperienceManagerDefaultLevel);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.ExperienceManagerDefaultLevel, (int)value);
            }
        }

        public bool IsExperienceManagerEnabled
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.IsExperienceManagerEnabled);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.IsExperienceManagerEnabled, value);
            }
        }

        public bool EnableAutoAcclimatizationAltCurveMode
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.EnableAutoAcclimatizationAltCurveMode);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.EnableAutoAcclimatizationAltCurveMode, value);
            }
        }

        public bool IgnoreFittingFormulaConflictFlag
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.IgnoreFittingFormulaConflictFlag);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.IgnoreFittingFormulaConflictFlag, value);
            }
        }

        /// <summary>
        /// Stored under its own key, separate from IgnoreFittingFormulaConflictFlag above; in this
        /// code, setting one does not change the other.
        /// </summary>
        public bool IgnoreFittingFormulaConflictFlagUseDefault
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.IgnoreFittingFormulaConflictFlagUseDefault);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.IgnoreFittingFormulaConflictFlagUseDefault, value);
            }
        }

        /// <summary>
        /// The property name carries an extra I, but it reads and writes the FittingFormulaWFA key.
        /// </summary>
        public bool FittingFormulaIWFA
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaWFA);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.FittingFormulaWFA, value);
            }
        }
        public bool FittingFormulaDSLIO5
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaDSLIO5);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.FittingFormulaDSLIO5, value);
            }
        }
        public bool FittingFormulaGreener
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaGreener);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.FittingFormulaGreener, value);
            }
        }

        /// <summary>
        /// Backed by the FittingFormula_Pelvitix key, which has an underscore, unlike the
        /// neighbouring formula keys.
        /// </summary>
        public bool FittingFormulaPelvitix
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.FittingFormula_Pelvitix);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.FittingFormula_Pelvitix, value);
            }
        }

        public bool FittingFormulaNALNL2
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaNALNL2);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.FittingFormulaNALNL2, value);
            }
        }
        public bool FittingFormulaNALNL1
        {

            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaNALNL1);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.FittingFormulaNALNL1, value);
            }
        }
        public bool FittingFormulaNALR
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaNALR);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.FittingFormulaNALR, value);
            }
        }
        public bool FittingFormulaBERGER
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.FittingFormulaBERGER);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.FittingFormulaBERGER, value);
            }
        }

        /// <summary>
        /// Stored under the DefaultFittingFormula key. DefaultAdultFittingFormulaEnum below wraps
        /// this same int, and DefaultFittingFormulaOptions reads its choices from the same key's
        /// dataset.
        /// </summary>
        public int DefaultAdultFittingFormula
        {
            get
            {
                return UserPrefManager.GetIntPreference(UserPreference.DefaultFittingFormula);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.DefaultFittingFormula, value);
            }
        }

        public bool ModifyReserveGainWithoutPrompting
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.ModifyReserveGainWithoutPrompting);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.ModifyReserveGainWithoutPrompting, value);
            }
        }

        public DataTable DefaultFittingFormulaOptions
        {
            get
            {
                DataTable formulas = UserPrefManager.GetDatasetPreference(UserPreference.DefaultFittingFormula).Tables["FittingFormula"];
                return formulas;
            }
        }

        /// <summary>
        /// Uses the same FittingFormula table name as DefaultFittingFormulaOptions, but reads it
        /// from the HiddenFittingFormulas key's dataset, so it lists a separate set of formulas.
        /// </summary>
        public DataTable NonDefaultFittingFormulaOptions
        {
            get
            {
                return UserPrefManager.GetDatasetPreference(UserPreference.HiddenFittingFormulas).Tables["FittingFormula"];
            }
        }

        /// <summary>
        /// Has no key of its own; the value is derived from TargetLevelMedium.
        /// </summary>
        public int MulticurveLevel
        {
            get
            {
                // Multicurve target level is same as Medium target level. Sometimes it seems the user pref doesn't get
                // initialized properly so it defaults to 0 and causes issues, in which case this function will
                // return 65 (the medium target level default value).
                if (TargetLevelMedium <= 0)
                {
                    return 65; 
                }
                // TargetLevelMedium is read twice, once for the check and once here, and each read
                // calls GetIntPreference again. For example, a stored 0 or -5 gives 65, and a
                // stored 70 gives 70.
                return TargetLevelMedium;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always null, so any caller that binds these options must handle a null table.
        /// </summary>
        public DataTable MulticurveLevelOptions
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Cast from the stored int to InputStimulus without a range check, like the other enum
        /// properties. Its options come from the InputStimulus table of the same key.
        /// </summary>
        public InputStimulus TargetInputStimulus
        {
            get
            {
                return (InputStimulus)UserPrefManager.GetIntPreference(UserPreference.TargetInputStimulus);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.TargetInputStimulus, (int)value);
            }
        }

        public DataTable TargetInputStimulusOptions
        {
            get
            {
                return UserPrefManager.GetDatasetPreference(UserPreference.TargetInputStimulus).Tables["InputStimulus"];
            }
        }

        public int BinauralCorrection
        {
            get
            {
                return UserPrefManager.GetIntPreference(UserPreference.BinauralCorrection);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.BinauralCorrection, value);
            }
        }

        /// <summary>
        /// The binaural and AirboneGap options both use a table named Correction, each taken from
        /// its own key's dataset.
        /// </summary>
        public DataTable BinauralCorrectionOptions
        {
            get
            {
                return UserPrefManager.GetDatasetPreference(UserPreference.BinauralCorrection).Tables["Correction"];
            }
        }

        public int AirboneGapCorrection
        {
            get
            {
                return UserPrefManager.GetIntPreference(UserPreference.AirboneGapCorrection);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.AirboneGapCorrection, value);
            }
        }

        public DataTable AirboneGapCorrectionOptions
        {
            get
            {
                return UserPrefManager.GetDatasetPreference(UserPreference.AirboneGapCorrection).Tables["Correction"];
            }
        }

        /// <summary>
        /// The property name is shorter than its key, BestFitPerformedOnFittingFormulaChange.
        /// </summary>
        public bool BestFitFormulaChange
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.BestFitPerformedOnFittingFormulaChange);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.BestFitPerformedOnFittingFormulaChange, value);
            }
        }

        #endregion Properties

        #region Wrappers For Use By Best Fit Software

        /// <summary>
        /// Enum view of DefaultAdultFittingFormula. Both accessors go through that property, so
        /// reads and writes hit the DefaultFittingFormula key, and the setter still ends in
        /// SetPendingIntPreference. The casts are unchecked in both directions.
        /// </summary>
        public FittingFormula DefaultAdultFittingFormulaEnum
        {
            get
            {
                return (FittingFormula)this.DefaultAdultFittingFormula;
            }
            set
            {
                this.DefaultAdultFittingFormula = (int)value;
            }
        }

        /// <summary>
        /// Unlike the other member of this region, it reads its own key directly rather than
        /// wrapping another property.
        /// </summary>
        public bool IncludeMaxOutputInBestFit
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.IncludeMaxOutputInBestFit);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.IncludeMaxOutputInBestFit, value);
            }
        }
        #endregion Wrappers For Use By Best Fit Software
    }
}
