/*
 * Backs a preferences tab for target levels, input stimulus, the two corrections, experience level
 * and the set of enabled fitting formulas, reading and writing them through a
 * TargetTabUserPreferencesFacade. Initialize copies each stored value from the facade into
 * bindable properties, turning stored levels into list indices through three fixed index-to-level
 * maps. ApplyChanges runs the same mapping backwards, writes only values that differ and then
 * commits them. Formula checkbox setters go through FittingFormula_CheckedChanged, which rebuilds
 * the sorted list of enabled formulas that the default-formula index points into and refuses to
 * uncheck the current default. Property setters mark the tab dirty, and Refresh re-raises change
 * notifications for the bound values.
 */
namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Input;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using Zenrovio.Shared.Controls.WPF;

    /// <summary>
    /// TargetTabViewModel inherits TabViewModelBase
    /// </summary>
    public class TargetTabViewModel : TabViewModelBase
    {
        /// <summary>
        /// Holds the stored preferences; every value Initialize reads and every value ApplyChanges
        /// writes goes through this one instance.
        /// </summary>
        private TargetTabUserPreferencesFacade _targetTabFacade;
        /// <summary>
        /// Enabled formulas keyed by FittingFormula and ordered by FittingFormulaComparer, with
        /// FittingFormulaItem values. DefaultFormulaSelectedIndex is a position in this list, so it
        /// has to be recomputed whenever entries are added or removed.
        /// </summary>
        private SortedList _sortedSelectedFittingFormulas = new SortedList(new FittingFormulaComparer());

        private Dictionary<FittingFormula, int> _defaultFittingFormulaToPreference;

        /// <summary>
        /// Each map turns a drop-down index into the stored level for one slot, and index 0 maps to
        /// -1 in all three. Initialize searches them by value and ApplyChanges looks them up by
        /// key, so keys and values must each stay unique. For example, soft index 3 reads and
        /// writes 50.
        /// </summary>
        private Dictionary<int, int> _targetSoftIndexToPreference;
        private Dictionary<int, int> _targetModerateIndexToPreference;
        private Dictionary<int, int> _targetLoudIndexToPreference;

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetTabViewModel"/> class.
        /// </summary>
        /// <param name="parent">The parent view model.</param>
        public TargetTabViewModel(UserPreferencesViewModel parent)
            : base(parent)
        {
            // Created before Initialize runs at the end of the constructor, because Initialize
            // reads every value from it.
            this._targetTabFacade = new TargetTabUserPreferencesFacade();

            // The bound command opens the secondary preferences dialog through ExecutePreferences.
            this.PreferencesCommand = new DelegateCommand(new System.Action<object>(this.ExecutePreferences));

            // The maps must be filled before Initialize, which looks up the stored levels in them
            // by value.
            this._targetSoftIndexToPreference = new Dictionary<int, int>();
            this._targetSoftIndexToPreference.Add(0, -1);
            this._targetSoftIndexToPreference.Add(1, 40);
            this._targetSoftIndexToPreference.Add(2, 45);
            this._targetSoftIndexToPreference.Add(3, 50);
            this._targetSoftIndexToPreference.Add(4, 55);

            this._targetModerateIndexToPreference = new Dictionary<int, int>();
            this._targetModerateIndexToPreference.Add(0, -1);
            this._targetModerateIndexToPreference.Add(1, 60);
            this._targetModerateIndexToPreference.Add(2, 65);
            this._targetModerateIndexToPreference.Add(3, 70);

            // Loud has six entries, 0 through 5, while soft allows 0 through 4 and moderate 0
            // through 3, so each index property has its own valid range.
            this._targetLoudIndexToPreference = new Dictionary<int, int>();
            this._targetLoudIndexToPreference.Add(0, -1);
            this._targetLoudIndexToPreference.Add(1, 75);
            this._targetLoudIndexToPreference.Add(2, 80);
            this._targetLoudIndexToPreference.Add(3, 85);
            this._targetLoudIndexToPreference.Add(4, 90);
            this._targetLoudIndexToPreference.Add(5, 95);

            this._defaultFittingFormulaToPreference = new Dictionary<FittingFormula, int>();

            // Runs last, once the facade and the three maps exist, to load the stored values into
            // the bound properties.
            this.Initialize();
        }

        /// <summary>
        /// Apply the changes and save these changes in the user preferences
        /// </summary>
        public override bool ApplyChanges()
        {
            // Each setting is written back only when it differs from the stored value. The indexer
            // throws KeyNotFoundException if the selected index is outside the map; for example,
            // soft index 4 writes 55.
            if (this._targetTabFacade.TargetLevelSoft != this._targetSoftIndexToPreference[this.SoftTargetLevelSelectedIndex])
            {
                this._targetTabFacade.TargetLevelSoft = this._targetSoftIndexToPreference[this.SoftTargetLevelSelectedIndex];
            }

            if (this._targetTabFacade.TargetLevelMedium != this._targetModerateIndexToPreference[this.ModerateTargetLevelSelectedIndex])
            {
                this._targetTabFacade.TargetLevelMedium = this._targetModerateIndexToPreference[this.ModerateTargetLevelSelectedIndex];
            }

            if (this._targetTabFacade.TargetLevelLoud != this._targetLoudIndexToPreference[this.LoudTargetLevelSelectedIndex])
            {
                this._targetTabFacade.TargetLevelLoud = this._targetLoudIndexToPreference[this.LoudTargetLevelSelectedIndex];
            }

            // Experience levels are listed from index 0 but the stored enum value is one higher.
            // So index 0 compares to and stores BestFitExperienceLevel value 1, and index 2 stores
            // value 3; Initialize applies the opposite shift.
            if((int)this._targetTabFacade.DefaultExperienceManagerLevel != this.ExperienceLevelSelectedIndex+1)
            {
                this._targetTabFacade.DefaultExperienceManagerLevel = (BestFitExperienceLevel)(this.ExperienceLevelSelectedIndex + 1);
            }

            // The default formula is read by position from the enabled list. An empty list, or an
            // index of -1 because the stored default is not enabled, leaves the stored default
            // unchanged.
            if(this._sortedSelectedFittingFormulas.Count > 0)
            {
                if (this.DefaultFormulaSelectedIndex >= 0 && (int)this._targetTabFacade.DefaultAdultFittingFormula != (int)((FittingFormulaItem)this._sortedSelectedFittingFormulas.GetByIndex(this.DefaultFormulaSelectedIndex)).FittingFormula)
                {
                    this._targetTabFacade.DefaultAdultFittingFormula = (int)((FittingFormulaItem)this._sortedSelectedFittingFormulas.GetByIndex(this.DefaultFormulaSelectedIndex)).FittingFormula;
                }
            }

            // The stimulus index is used directly as the InputStimulus value with no offset,
            // matching the cast in Initialize.
            if((int)this._targetTabFacade.TargetInputStimulus != this.TargetInputStimulusSelectedIndex)
            {
                this._targetTabFacade.TargetInputStimulus = (InputStimulus)this.TargetInputStimulusSelectedIndex;
            }

            // Binaural and air-bone correction are kept as the selected values themselves rather
            // than as indices into a map.
            if (this._targetTabFacade.BinauralCorrection != this.BinauralCorrectionSelectedValue)
            {
                this._targetTabFacade.BinauralCorrection = this.BinauralCorrectionSelectedValue;
            }

            if (this._targetTabFacade.AirboneGapCorrection != this.AirboneGapCorrectionSelectedValue)
            {
                this._targetTabFacade.AirboneGapCorrection = this.AirboneGapCorrectionSelectedValue;
            }

            // ApplyDefaultAtBestFitSelected is stored as the facade's experience-manager enabled
            // flag.
            if(this._targetTabFacade.IsExperienceManagerEnabled != this.ApplyDefaultAtBestFitSelected)
            {
                this._targetTabFacade.IsExperienceManagerEnabled = this.ApplyDefaultAtBestFitSelected;
            }

            if(this._targetTabFacade.EnableAutoAcclimatizationAltCurveMode != this.EnableAutoAcclimatizationAltCurveMode)
            {
                this._targetTabFacade.EnableAutoAcclimatizationAltCurveMode = this.EnableAutoAcclimatizationAltCurveMode;
            }

            // Each formula checkbox is copied to its matching facade flag; the pairing is the same
            // one Initialize uses, where the same property reads the same flag.
            if(this._targetTabFacade.FittingFormulaGreener != this.eSTATSelected)
            {
                this._targetTabFacade.FittingFormulaGreener = this.eSTATSelected;
            }

            if(this._targetTabFacade.FittingFormulaNALNL1 != this.NALNL1Selected)
            {
                this._targetTabFacade.FittingFormulaNALNL1 = this.NALNL1Selected;
            }

            if (this._targetTabFacade.FittingFormulaNALNL2 != this.NALNL2Selected)
            {
                this._targetTabFacade.FittingFormulaNALNL2 = this.NALNL2Selected;
            }

            if (this._targetTabFacade.FittingFormulaDSLIO5 != this.DSLv5Selected)
            {
                this._targetTabFacade.FittingFormulaDSLIO5 = this.DSLv5Selected;
            }

            if (this._targetTabFacade.FittingFormulaPelvitix != this.MedtronicSelected)
            {
                this._targetTabFacade.FittingFormulaPelvitix = this.MedtronicSelected;
            }

            if (this._targetTabFacade.FittingFormulaNALR != this.NALRSelected)
            {
                this._targetTabFacade.FittingFormulaNALR = this.NALRSelected;
            }

            if (this._targetTabFacade.FittingFormulaBERGER != this.BERGERSelected)
            {
                this._targetTabFacade.FittingFormulaBERGER = this.BERGERSelected;
            }

            if (this._targetTabFacade.FittingFormulaIWFA != this.WFASelected)
            {
                this._targetTabFacade.FittingFormulaIWFA = this.WFASelected;
            }

            if(this._targetTabFacade.BestFitFormulaChange != this.PerformOnFFChangeSelected)
            {
                this._targetTabFacade.BestFitFormulaChange = this.PerformOnFFChangeSelected;
            }

            // Pending facade updates are committed once, after all comparisons. The method returns
            // true on every path that completes without an exception.
            UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);
            return true;
        }

        /// <summary>
        /// Initialize the screen
        /// </summary>
        public void Initialize()
        {
            // The enabled list is rebuilt from the FittingFormulaListManager default formulas
            // before any checkbox is set. SortedList.Add throws ArgumentException if two items
            // carry the same FittingFormula.
            this._sortedSelectedFittingFormulas.Clear();

            foreach (FittingFormulaItem item in FittingFormulaListManager.Instance.DefaultFittingFormulas.Values)
            {
                this._sortedSelectedFittingFormulas.Add(item.FittingFormula, item);
            }

            // Reverse lookup that takes the first index whose level equals the stored value, so a
            // stored soft level of 45 gives index 2. First throws InvalidOperationException when
            // the stored level is not one of the mapped values.
            this.SoftTargetLevelSelectedIndex = this._targetSoftIndexToPreference.Where(p => p.Value == this._targetTabFacade.TargetLevelSoft).First().Key;

            this.ModerateTargetLevelSelectedIndex = this._targetModerateIndexToPreference.Where(p => p.Value == this._targetTabFacade.TargetLevelMedium).First().Key;

            this.LoudTargetLevelSelectedIndex = this._targetLoudIndexToPreference.Where(p => p.Value == this._targetTabFacade.TargetLevelLoud).First().Key;

            // Shifts the stored experience level down by one, so stored value 1 selects index 0.
            this.ExperienceLevelSelectedIndex = (int)this._targetTabFacade.DefaultExperienceManagerLevel - 1;

            this.TargetInputStimulusSelectedIndex = (int)this._targetTabFacade.TargetInputStimulus;

            this.BinauralCorrectionSelectedValue = this._targetTabFacade.BinauralCorrection;

            this.AirboneGapCorrectionSelectedValue = this._targetTabFacade.AirboneGapCorrection;

            // Setting the default index here, before the checkbox setters below add and remove
            // list entries, gives FittingFormula_CheckedChanged a default key to follow through
            // those changes. IndexOfKey returns -1 when the stored default is not in the list.
            this.DefaultFormulaSelectedIndex = this._sortedSelectedFittingFormulas.IndexOfKey((FittingFormula)this._targetTabFacade.DefaultAdultFittingFormula);

            this.ApplyDefaultAtBestFitSelected = this._targetTabFacade.IsExperienceManagerEnabled;

            this.EnableAutoAcclimatizationAltCurveMode = this._targetTabFacade.EnableAutoAcclimatizationAltCurveMode;

            // Each of these assignments goes through FittingFormula_CheckedChanged, which adds the
            // formula to or removes it from the enabled list. After this block the list follows
            // the stored flags, not only the defaults loaded above.
            this.eSTATSelected = this._targetTabFacade.FittingFormulaGreener;

            this.MedtronicSelected = this._targetTabFacade.FittingFormulaPelvitix;

            this.NALNL1Selected = this._targetTabFacade.FittingFormulaNALNL1;

            this.NALNL2Selected = this._targetTabFacade.FittingFormulaNALNL2;

            this.DSLv5Selected = this._targetTabFacade.FittingFormulaDSLIO5;

            this.NALRSelected = this._targetTabFacade.FittingFormulaNALR;

            this.BERGERSelected = this._targetTabFacade.FittingFormulaBERGER;

            this.WFASelected = this._targetTabFacade.FittingFormulaIWFA;

            this.PerformOnFFChangeSelected = this._targetTabFacade.BestFitFormulaChange;

            // Have to call this after FittingFormula selected checkboxes and index have been initialized as it depends on them
            this.DefaultFormulaSelectedIndex = this._sortedSelectedFittingFormulas.IndexOfKey((FittingFormula)this._targetTabFacade.DefaultAdultFittingFormula);

            // redraw the screen
            this.Refresh();
        }

        /// <summary>
        /// Resets to default values
        /// </summary>
        public override void RestoreToDefaults()
        {
            // Reloads from the facade through Initialize, which rebuilds the enabled list and
            // every selection from what is currently stored.
            this.Initialize();
        }

        /// <summary>
        /// Get the display name
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public override string DisplayName
        {
            // The tab caption is looked up through UITranslator on each read.
            get { return UITranslator.GetString(InspireStringKeys.TargetTab_TargetTab); }
        }

        /// <summary>
        /// Refresh the screen
        /// </summary>
        private void Refresh()
        {
            // Re-raises notifications for the bound selections in one pass, so the view re-reads
            // them after Initialize or the secondary dialog may have changed them.
            this.RaisePropertyChanged(() => this.ApplyDefaultAtBestFitSelected);
            this.RaisePropertyChanged(() => this.EnableAutoAcclimatizationAltCurveMode);
            this.RaisePropertyChanged(() => this.eSTATSelected);
            this.RaisePropertyChanged(() => this.MedtronicSelected);
            this.RaisePropertyChanged(() => this.NALNL1Selected);
            this.RaisePropertyChanged(() => this.NALNL2Selected);
            this.RaisePropertyChanged(() => this.DSLv5Selected);
            this.RaisePropertyChanged(() => this.NALRSelected);
            this.RaisePropertyChanged(() => this.BERGERSelected);
            this.RaisePropertyChanged(() => this.WFASelected);
            this.RaisePropertyChanged(() => this.PerformOnFFChangeSelected);
            this.RaisePropertyChanged(() => this.SoftTargetLevelSelectedIndex);
            this.RaisePropertyChanged(() => this.ModerateTargetLevelSelectedIndex);
            this.RaisePropertyChanged(() => this.LoudTargetLevelSelectedIndex);
            this.RaisePropertyChanged(() => this.ExperienceLevelSelectedIndex);
            this.RaisePropertyChanged(() => this.DefaultFormulaSelectedIndex);
            this.RaisePropertyChanged(() => this.MulticurveLevelSelectedValue);
            this.RaisePropertyChanged(() => this.TargetInputStimulusSelectedIndex);
            this.RaisePropertyChanged(() => this.BinauralCorrectionSelectedValue);
            this.RaisePropertyChanged(() => this.AirboneGapCorrectionSelectedValue);
        }

        /// <summary>
        /// Executes the preferences.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecutePreferences(object parameter)
        {
            // Shows a modal dialog whose view model is given the dialog itself; ShowDialog blocks
            // until the dialog closes.
            WPFDialog dialog = new WPFDialog();
            DSLPreferencesView dslPreferencesView = new DSLPreferencesView();
            dslPreferencesView.DataContext = new DSLPreferencesViewModel(dialog);
            dialog.Content = dslPreferencesView;
            dialog.Title = UITranslator.GetString(InspireStringKeys.UserPreferences_DSLPreferences);
            dialog.ShowDialog();
            // After the dialog closes, bindings are refreshed and the tab is marked dirty,
            // whichever way the dialog was closed.
            this.Refresh();
            this.IsDirty = true;
        }

        /// <summary>
        /// Bound command, assigned once in the constructor.
        /// </summary>
        public ICommand PreferencesCommand { get; private set; }

        /// <summary>
        /// Gets or sets the "Sorted" set of fitting formulas that are currently selected, from a prior save
        /// </summary>
        public SortedList SortedSelectedFittingFormulas
        {
            get
            {
                return this._sortedSelectedFittingFormulas;
            }
            set
            {
                // Replacing the list raises its own change notification, but
                // DefaultFormulaSelectedIndex is not recomputed here.
                this._sortedSelectedFittingFormulas = value;
                this.RaisePropertyChanged(() => this.SortedSelectedFittingFormulas);
            }
        }

        /// <summary>
        /// Checked changed event of the default adult fitting formula group
        /// </summary>
        /// <param name="isChecked">if set to <c>true</c> [is checked].</param>
        /// <param name="fittingFormula">The fitting formula.</param>
        private bool FittingFormula_CheckedChanged(bool isChecked, FittingFormula fittingFormula)
        {
            // Unchecking the formula that is the current default is refused. A warning is shown
            // and true is returned, so the calling setter stores true, the checkbox stays checked,
            // and the list is left unchanged.
            if (!isChecked && this.DefaultFormulaSelectedIndex >= 0 && ((FittingFormulaItem)this._sortedSelectedFittingFormulas.GetByIndex(this.DefaultFormulaSelectedIndex)).FittingFormula == fittingFormula)
            {
                SimpleCustomWpfMessageBox.Show(string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.UserPreferenceDialog_Message_CannotDeselectDefaultFittingFormula), ((FittingFormulaItem)FittingFormulaListManager.Instance.AllFittingFormulas[fittingFormula]).ToString()), UITranslator.GetString(InspireStringKeys.CustomMessage_Title_Warning), MessageBoxButtons.OK, CustomMessageBoxIcon.Alert);
                return true;
            }

            // The default is remembered by key so its position can be found again after the list
            // changes.
            object defaultFormulaKey = this.DefaultFormulaSelectedIndex >= 0 ? this._sortedSelectedFittingFormulas.GetKey(this.DefaultFormulaSelectedIndex) : null;

            // A formula that AllFittingFormulas does not contain leaves the list as it is, but the
            // call still returns isChecked.
            if (FittingFormulaListManager.Instance.AllFittingFormulas.Contains(fittingFormula))
            {
                // The change is made on a shallow copy and the field is then pointed at it, so
                // SortedSelectedFittingFormulas returns a new instance when the notification below
                // is raised. Removing an absent key leaves a SortedList unchanged, and the
                // ContainsKey check keeps Add from throwing on a duplicate.
                SortedList selectedFittingFormulas = (SortedList)this._sortedSelectedFittingFormulas.Clone();
                if (!isChecked)
                {
                    selectedFittingFormulas.Remove(fittingFormula);
                }
                else
                {
                    if (!selectedFittingFormulas.ContainsKey(fittingFormula))
                    {
                        selectedFittingFormulas.Add(fittingFormula, FittingFormulaListManager.Instance.AllFittingFormulas[fittingFormula]);
                    }
                }
                this._sortedSelectedFittingFormulas = selectedFittingFormulas;
            }
            this.RaisePropertyChanged(() => this.SortedSelectedFittingFormulas);
            // Positions shift as entries come and go, so the default is found again by its key.
            // Example: with three enabled formulas and the default at index 1, unchecking the
            // formula at index 0 moves the default to index 0.
            if (defaultFormulaKey != null)
            {
                this.DefaultFormulaSelectedIndex = this._sortedSelectedFittingFormulas.IndexOfKey(defaultFormulaKey);
            }
            // The returned value becomes the checkbox's stored state in the calling setter.
            return isChecked;
        }

        /// <summary>
        /// Identifier for the type of UserPreferenceTab
        /// </summary>
        public override UserPreferenceTab UserPreferenceType
        {
            // Identifies this tab as the target tab.
            get { return UserPreferenceTab.Target; }
        }

        /// <summary>
        /// Each setter from here on passes the value to SetProperty and then sets IsDirty to true,
        /// so the assignments made by Initialize also mark the tab dirty.
        /// </summary>
        public bool ApplyDefaultAtBestFitSelected
        {
            get
            {
                return this._applyDefaultAtBestFitSelected;
            }
            set
            {
                this.SetProperty(ref this._applyDefaultAtBestFitSelected, value, () => this.ApplyDefaultAtBestFitSelected);
                this.IsDirty = true;
            }
        }
        private bool _applyDefaultAtBestFitSelected;

        public bool EnableAutoAcclimatizationAltCurveMode
        {
            get
            {
                return this._enableAutoAcclimatizationAltCurveMode;
            }
            set
            {
                this.SetProperty(ref this._enableAutoAcclimatizationAltCurveMode, value, () => this.EnableAutoAcclimatizationAltCurveMode);
                this.IsDirty = true;
            }
        }
        private bool _enableAutoAcclimatizationAltCurveMode;

        public bool PerformOnFFChangeSelected
        {
            get
            {
                return this._performOnFFChangeSelected;
            }
            set
            {
                this.SetProperty(ref this._performOnFFChangeSelected, value, () => this.PerformOnFFChangeSelected);
                this.IsDirty = true;
            }
        }
        private bool _performOnFFChangeSelected;

        /// <summary>
        /// Index into the soft-level map, from 0 to 4.
        /// </summary>
        public int SoftTargetLevelSelectedIndex
        {
           get
           {
               return this._softTargetLevelSelectedIndex;
           }
           set
           {
               this.SetProperty(ref this._softTargetLevelSelectedIndex, value, () => this.SoftTargetLevelSelectedIndex);
               this.IsDirty = true;
           }
        }
        private int _softTargetLevelSelectedIndex;

        /// <summary>
        /// Index into the moderate-level map, from 0 to 3.
        /// </summary>
        public int ModerateTargetLevelSelectedIndex
        {
            get
            {
                return this._moderateTargetLevelSelectedIndex;
            }
            set
            {
                this.SetProperty(ref this._moderateTargetLevelSelectedIndex, value, () => this.ModerateTargetLevelSelectedIndex);
                this.IsDirty = true;
            }
        }
        private int _moderateTargetLevelSelectedIndex;

        /// <summary>
        /// Index into the loud-level map, from 0 to 5.
        /// </summary>
        public int LoudTargetLevelSelectedIndex
        {
            get
            {
                return this._loudTargetLevelSelectedIndex;
            }
            set
            {
                this.SetProperty(ref this._loudTargetLevelSelectedIndex, value, () => this.LoudTargetLevelSelectedIndex);
                this.IsDirty = true;
            }
        }
        private int _loudTargetLevelSelectedIndex;

        public int MulticurveLevelSelectedValue
        {
            get
            {
                return this._multicurveLevelSelectedValue;
            }
            set
            {
                this.SetProperty(ref this._multicurveLevelSelectedValue, value, () => this.MulticurveLevelSelectedValue);
                this.IsDirty = true;
            }
        }
        private int _multicurveLevelSelectedValue;

        /// <summary>
        /// Used as the InputStimulus enum value itself, with no offset.
        /// </summary>
        public int TargetInputStimulusSelectedIndex
        {
            get
            {
                return this._targetInputStimulusSelectedIndex;
            }
            set
            {
                this.SetProperty(ref this._targetInputStimulusSelectedIndex, value, () => this.TargetInputStimulusSelectedIndex);
                this.IsDirty = true;
            }
        }
        private int _targetInputStimulusSelectedIndex;

        public int BinauralCorrectionSelectedValue
        {
            get
            {
                return this._binauralCorrectionSelectedValue;
            }
            set
            {
                this.SetProperty(ref this._binauralCorrectionSelectedValue, value, () => this.BinauralCorrectionSelectedValue);
                this.IsDirty = true;
            }
        }
        private int _binauralCorrectionSelectedValue;

        public int AirboneGapCorrectionSelectedValue
        {
            get
            {
                return this._airboneGapCorrectionSelectedValue;
            }
            set
            {
                this.SetProperty(ref this._airboneGapCorrectionSelectedValue, value, () => this.AirboneGapCorrectionSelectedValue);
                this.IsDirty = true;
            }
        }
        private int _airboneGapCorrectionSelectedValue;

        /// <summary>
        /// Zero-based index; the stored experience level is one greater.
        /// </summary>
        public int ExperienceLevelSelectedIndex
        {
            get
            {
                return this._experienceLevelSelectedIndex;
            }
            set            {
                this.SetProperty(ref this._experienceLevelSelectedIndex, value, () => this.ExperienceLevelSelectedIndex);
                this.IsDirty = true;
            }
        }
        private int _experienceLevelSelectedIndex;

        /// <summary>
        /// Position in the enabled-formula list, or -1 when the stored default is not enabled.
        /// ApplyChanges and FittingFormula_CheckedChanged both check for -1 before reading the list
        /// by this position.
        /// </summary>
        public int DefaultFormulaSelectedIndex
        {
            get
            {
                return this._defaultFormulaSelectedIndex;
            }
            set
            {
                this.SetProperty(ref this._defaultFormulaSelectedIndex, value, () => this.DefaultFormulaSelectedIndex);
                this.IsDirty = true;
            }
        }
        private int _defaultFormulaSelectedIndex;

        /// <summary>
        /// Formula checkbox setters store the result of FittingFormula_CheckedChanged rather than
        /// the incoming value. The two differ only when unchecking the current default is refused.
        /// </summary>
        public bool eSTATSelected
        {
            get
            {
                return this._eSTATSelected;
            }
            set
            {
                this.SetProperty(ref this._eSTATSelected, (this.FittingFormula_CheckedChanged((bool)value, FittingFormula.ESTAT)), () => this.eSTATSelected);
                this.IsDirty = true;
            }
        }
        private bool _eSTATSelected;

        public bool MedtronicSelected
        {
            get
            {
                return this._medtronicSelected;
            }
            set
            {
                this.SetProperty(ref this._medtronicSelected, (this.FittingFormula_CheckedChanged((bool)value, FittingFormula.Medtronic)), () => this.MedtronicSelected);
                this.IsDirty = true;
            }
        }
        private bool _medtronicSelected;

        /// <summary>
        /// Availability checks scan the keys of AllFittingFormulas on every read. They do not
        /// depend on whether the formula is currently enabled.
        /// </summary>
        public bool eSTATFittingFormulaSupported
        {
            get
            {
                return FittingFormulaListManager.Instance.AllFittingFormulas.Keys.Cast<FittingFormula>().Any(ff => ff == FittingFormula.ESTAT);
            }
        }

        public bool NALNL2Selected
        {
            get
            {
                return this._nalnl2Selected;
            }
            set
            {
                this.SetProperty(ref this._nalnl2Selected, (this.FittingFormula_CheckedChanged((bool)value, FittingFormula.NAL_NL2)), () => this.NALNL2Selected);
                this.IsDirty = true;
            }
        }
        private bool _nalnl2Selected;

        public bool NALNL2FittingFormulaSupported
        {
            get
            {
                return FittingFormulaListManager.Instance.AllFittingFormulas.Keys.Cast<FittingFormula>().Any(ff => ff == FittingFormula.NAL_NL2);
            }
        }

        public bool NALNL1Selected
        {
            get
            {
                return this._nalnl1Selected;
            }
            set
            {
                this.SetProperty(ref this._nalnl1Selected, (this.FittingFormula_CheckedChanged((bool)value, FittingFormula.NALNonlinear)), () => this.NALNL1Selected);
                this.IsDirty = true;
            }
        }
        private bool _nalnl1Selected;

        public bool NALNL1FittingFormulaSupported
        {
            get
            {
                return FittingFormulaListManager.Instance.AllFittingFormulas.Keys.Cast<FittingFormula>().Any(ff => ff == FittingFormula.NALNonlinear);
            }
        }

        public bool DSLv5Selected
        {
            get
            {
                return this._dslv5Selected;
            }
            set
            {
                this.SetProperty(ref this._dslv5Selected, (this.FittingFormula_CheckedChanged((bool)value, FittingFormula.Dslio5Rule)), () => this.DSLv5Selected);
                this.IsDirty = true;
            }
        }
        private bool _dslv5Selected;

        public bool DSLv5FittingFormulaSupported
        {
            get
            {
                return FittingFormulaListManager.Instance.AllFittingFormulas.Keys.Cast<FittingFormula>().Any(ff => ff == FittingFormula.Dslio5Rule);
            }
        }

        public bool NALRSelected
        {
            get
            {
                return this._nalrSelected;
            }
            set
            {
                this.SetProperty(ref this._nalrSelected, (this.FittingFormula_CheckedChanged((bool)value, FittingFormula.NAL_R)), () => this.NALRSelected);
                this.IsDirty = true;
            }
        }
        private bool _nalrSelected;

        public bool NALRFittingFormulaSupported
        {
            get
            {
                return FittingFormulaListManager.Instance.AllFittingFormulas.Keys.Cast<FittingFormula>().Any(ff => ff == FittingFormula.NAL_R);
            }
        }

        public bool BERGERSelected
        {
            get
            {
                return this._bergerSelected;
            }
            set
            {
                this.SetProperty(ref this._bergerSelected, (this.FittingFormula_CheckedChanged((bool)value, FittingFormula.Berger)), () => this.BERGERSelected);
                this.IsDirty = true;
            }
        }
        private bool _bergerSelected;

        public bool BergerFittingFormulaSupported
        {
            get
            {
                return FittingFormulaListManager.Instance.AllFittingFormulas.Keys.Cast<FittingFormula>().Any(ff => ff == FittingFormula.Berger);
            }
        }

        public bool WFASelected
        {
            get
            {
                return this._wfaSelected;
            }
            set
            {
                this.SetProperty(ref this._wfaSelected, (this.FittingFormula_CheckedChanged((bool)value, FittingFormula.IWFA)), () => this.WFASelected);
                this.IsDirty = true;
            }
        }
        private bool _wfaSelected;

        public bool WFAFittingFormulaSupported
        {
            get
            {
                return FittingFormulaListManager.Instance.AllFittingFormulas.Keys.Cast<FittingFormula>().Any(ff => ff == FittingFormula.IWFA);
            }
        }

        /// <summary>
        /// True when at least one of the four formulas in this group is available.
        /// </summary>
        public bool NonLinearFittingFormulasSupported
        {
            get
            {
                return this.eSTATFittingFormulaSupported || this.NALNL2FittingFormulaSupported || this.NALNL1FittingFormulaSupported || this.DSLv5FittingFormulaSupported;
            }
        }

        /// <summary>
        /// Same test for the three formulas of this group.
        /// </summary>
        public bool LinearFittingFormulasSupported
        {
            get
            {
                return this.NALRFittingFormulaSupported || this.BergerFittingFormulaSupported || this.WFAFittingFormulaSupported;
            }
        }

        /// <summary>
        /// False only when the UITranslator context's target audience equals one fixed string; the
        /// air-bone correction check below makes the same test.
        /// </summary>
        public bool BinauralCorrectionSupported
        {
            get
            {
                return UITranslator.Context.targetAudience != "Medtronic";
            }
        }

        public bool AirboneGapCorrectionSupported
        {
            get
            {
                return UITranslator.Context.targetAudience != "Medtronic";
            }
        }

        /// <summary>
        /// Option tables are fetched from the facade on every read. The selections bound against
        /// the level tables are indices that ApplyChanges turns into levels through the maps.
        /// </summary>
        public DataTable SoftTargetLevelDataTable
        {
            get
            {
                return this._targetTabFacade.TargetLevelSoftOptions;
            }
        }

        public DataTable ModerateTargetLevelDataTable
        {
            get
            {
                return this._targetTabFacade.TargetLevelMediumOptions;
            }
        }

        public DataTable LoudTargetLevelDataTable
        {
            get
            {
                return this._targetTabFacade.TargetLevelLoudOptions;
            }
        }

        /// <summary>
        /// Initialize and ApplyChanges treat the selected position in this list as an InputStimulus
        /// value.
        /// </summary>
        public DataTable TargetInputStimulusDataTable
        {
            get
            {
                return this._targetTabFacade.TargetInputStimulusOptions;
            }
        }

        public DataTable BinauralCorrectionDataTable
        {
            get
            {
                return this._targetTabFacade.BinauralCorrectionOptions;
            }
        }

        public DataTable AirboneGapCorrectionDataTable
        {
            get
            {
                return this._targetTabFacade.AirboneGapCorrectionOptions;
            }
        }

        /// <summary>
        /// The selected position in this list is the stored experience level minus one.
        /// </summary>
        public DataTable ExperienceLevelDataTable
        {
            get
            {
                return this._targetTabFacade.ExperienceManagerLevelOptions;
            }
        }
    }
}
