/*
 * Backs the general tab of the user preferences dialog. It loads display, fitting,
 * volume-control-range, lock-code and rendering settings from two facades into bindable
 * properties, and writes back only the values that differ. The constructor must fill the range map
 * before calling Initialize, because Initialize looks values up in it. Every bound setter marks
 * the tab dirty. ApplyChanges first runs CheckEntries on the four lock-code digits and returns
 * false without writing anything if that check fails. Otherwise it copies the changed values to
 * the facades and commits the pending updates. RestoreToDefaults reruns Initialize with a
 * restoring flag set and reapplies the render mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Globalization;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Interop;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    public class GeneralTabViewModel : TabViewModelBase
    {
        #region Private data member and constructor

        /// <summary>
        /// Source for most settings; only the volume control range and reserve-gain prompting go
        /// through _targetTabFacade.
        /// </summary>
        private GeneralTabUserPreferencesFacade _generalTabFacade;
        private TargetTabUserPreferencesFacade _targetTabFacade;
        /// <summary>
        /// Maps a combo box index to the stored digital volume control range value. Initialize
        /// searches it in reverse, by value; ApplyChanges looks it up forward, by index.
        /// </summary>
        private Dictionary<int, int> _digitalVCRangeIndexToPreference;
        /// <summary>
        /// Kept as an invariant-culture string to match the bound selected value. ApplyChanges
        /// parses it back with Int32.Parse, so it must stay numeric.
        /// </summary>
        private string _defaultGraphicalViewSelectedValue;
        private int _digitalVCRangeSelectedIndex;
        private bool _enableOneWayMemoryLinking;
        private bool _displayThresholdSelected;
        private bool _displayShadingSelected;
        private bool _displayMaxOutputLineSelected;
        private bool _automaticFirstFitSelected;
        private bool _automaticallyMuteSelected;
        private bool _displayLRRLSelected;
        private bool _displayDownUpSelected;
        private bool _displaySprinklerIncreaseSelected;
        private bool _modifyReserveGainSelected;
        private bool _saveFastData;
        private bool _applyAutoGainAdjust;
        private bool _enableHardwareAcceleration;
        /// <summary>
        /// One character per digit box; Initialize fills them right to left from the stored code,
        /// and ApplyChanges joins them left to right.
        /// </summary>
        private string _lockCode1;
        private string _lockCode2;
        private string _lockCode3;
        private string _lockCode4;

        /// <summary>
        /// Opens the reserve gain dialog through ExecuteReserveGain.
        /// </summary>
        public System.Windows.Input.ICommand ReserveGainCommand { get; private set; }

        public GeneralTabViewModel(UserPreferencesViewModel parent)
            : base(parent)
        {
            _generalTabFacade = new GeneralTabUserPreferencesFacade();
            _targetTabFacade = new TargetTabUserPreferencesFacade();
            ReserveGainCommand = new Zenrovio.Shared.Controls.WPF.DelegateCommand(ExecuteReserveGain);
            // Fixed table: index 0 is 8, 1 is 12, 2 is 20 and 3 is 40. Combo entries and stored
            // values must line up with these four pairs.
            _digitalVCRangeIndexToPreference = new Dictionary<int, int>();
            _digitalVCRangeIndexToPreference.Add(0, 8);
            _digitalVCRangeIndexToPreference.Add(1, 12);
            _digitalVCRangeIndexToPreference.Add(2, 20);
            _digitalVCRangeIndexToPreference.Add(3, 40);

            // Runs last, after both facades and the range map exist, since Initialize reads all
            // three.
            Initialize();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Return the display name for the tab.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalStringGeneralTitle);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initializes the user interface with default values.
        /// </summary>
        public void Initialize()
        {
            // Written to the field directly, so no change notification and no dirty flag come from
            // this line; RestoreToDefaults raises the notification itself.
            _defaultGraphicalViewSelectedValue =
                _generalTabFacade.DefaultGraphicalView.ToString(CultureInfo.InvariantCulture);
            // These setters always set IsDirty to true, so loading values here leaves the tab
            // dirty.
            DisplayThresholdSelected = _generalTabFacade.DisplayThresholdsOnSplGraph;
            DisplayShadingSelected = _generalTabFacade.DisplayShadingOnSplGraph;
            DisplayMaxOutputLineSelected = _generalTabFacade.DisplayMaxOutputCurve;
            AutomaticFirstFitSelected = _generalTabFacade.AutomaticFirstFit;
            AutomaticallyMuteSelected = _generalTabFacade.MuteDevicesAutomatically;
            DisplayLRRLSelected = _generalTabFacade.DisplayLRRL;
            DisplayDownUpSelected = _generalTabFacade.DisplayDownUp;
            DisplaySprinklerIncreaseSelected = _generalTabFacade.DisplaySprinklerIncrease;
            // Reverse lookup of the stored range. Example: a stored range of 20 selects index 2.
            // First throws InvalidOperationException if the stored value is none of 8, 12, 20 or
            // 40.
            DigitalVCRangeSelectedIndex =
                _digitalVCRangeIndexToPreference.Where(
                    p => p.Value == _targetTabFacade.DefaultDigitalVCRange).First().Key;
            ModifyReserveGainSelected = _targetTabFacade.ModifyReserveGainWithoutPrompting;
            EnableOneWayMemoryLinking = _generalTabFacade.EnableOneWayMemoryLinking;
            SaveFastData = _generalTabFacade.SaveFastData;
            ApplyAutoGainAdjust = _generalTabFacade.ApplyAutoGainAdjust;
            EnableHardwareAcceleration = _generalTabFacade.EnableHardwareAcceleration;
            // Only the last four characters of the stored code are used, one per box.
            string lockCode = _generalTabFacade.HearingAidLockCode;
            // A null code, an empty code, or one shorter than four characters leaves all four
            // boxes empty.
            bool lockCodeValid = !string.IsNullOrEmpty(lockCode) && !(lockCode.Length < 4);
            // Example: "12345" gives LockCode1 "2", LockCode2 "3", LockCode3 "4" and LockCode4
            // "5"; the leading "1" is dropped.
            LockCode4 = lockCodeValid ? lockCode.Substring(lockCode.Length - 1, 1) : string.Empty;
            LockCode3 = lockCodeValid ? lockCode.Substring(lockCode.Length - 2, 1) : string.Empty;
            LockCode2 = lockCodeValid ? lockCode.Substring(lockCode.Length - 3, 1) : string.Empty;
            LockCode1 = lockCodeValid ? lockCode.Substring(lockCode.Length - 4, 1) : string.Empty;
        }

        /// <summary>
        /// Apply changes.
        /// </summary>
        /// <returns>True if there are no errors; otherwise, false.</returns>
        public override bool ApplyChanges()
        {
            // A failed lock-code check stops the method before any facade is written; CheckEntries
            // has already shown its message by then.
            if (!CheckEntries())
            {
                return false;
            }

            //only modify the value if it has changed
            if (_generalTabFacade.DefaultGraphicalView != Int32.Parse(DefaultGraphicalViewSelectedValue, CultureInfo.InvariantCulture))
            {
                // Int32.Parse throws a FormatException if the selected value is not an integer
                // string.
                _generalTabFacade.DefaultGraphicalView = Int32.Parse(DefaultGraphicalViewSelectedValue, CultureInfo.InvariantCulture);
            }

            if (_generalTabFacade.DisplayThresholdsOnSplGraph != DisplayThresholdSelected)
            {
                _generalTabFacade.DisplayThresholdsOnSplGraph = DisplayThresholdSelected;
            }

            if (_generalTabFacade.DisplayShadingOnSplGraph != DisplayShadingSelected)
            {
                _generalTabFacade.DisplayShadingOnSplGraph = DisplayShadingSelected;
            }

            if (_generalTabFacade.DisplayMaxOutputCurve != DisplayMaxOutputLineSelected)
            {
                _generalTabFacade.DisplayMaxOutputCurve = DisplayMaxOutputLineSelected;
            }

            if (_generalTabFacade.AutomaticFirstFit != AutomaticFirstFitSelected)
            {
                _generalTabFacade.AutomaticFirstFit = AutomaticFirstFitSelected;
            }

            if (_generalTabFacade.MuteDevicesAutomatically != AutomaticallyMuteSelected)
            {
                _generalTabFacade.MuteDevicesAutomatically = AutomaticallyMuteSelected;
            }

            if (_generalTabFacade.DisplayLRRL != DisplayLRRLSelected)
            {
                _generalTabFacade.DisplayLRRL = DisplayLRRLSelected;
            }

            if (_generalTabFacade.DisplayDownUp != DisplayDownUpSelected)
            {
                _generalTabFacade.DisplayDownUp = DisplayDownUpSelected;
            }

            if (_generalTabFacade.DisplaySprinklerIncrease != DisplaySprinklerIncreaseSelected)
            {
                _generalTabFacade.DisplaySprinklerIncrease = DisplaySprinklerIncreaseSelected;
            }

            // Example: "1", "2", "3", "4" join to "1234". Four empty boxes join to an empty
            // string, which is how a removed lock code is stored.
            if (_generalTabFacade.HearingAidLockCode != LockCode1 + LockCode2 + LockCode3 + LockCode4)
            {
                _generalTabFacade.HearingAidLockCode = LockCode1 + LockCode2 + LockCode3 + LockCode4;
            }

            // Converts the selected combo index back to a range value. Example: index 3 stores 40.
            // An index outside 0 to 3 throws KeyNotFoundException.
            if (_targetTabFacade.DefaultDigitalVCRange != 
                _digitalVCRangeIndexToPreference[DigitalVCRangeSelectedIndex])
            {
                _targetTabFacade.DefaultDigitalVCRange = 
                    _digitalVCRangeIndexToPreference[DigitalVCRangeSelectedIndex];
            }
            
            if (_targetTabFacade.ModifyReserveGainWithoutPrompting != ModifyReserveGainSelected)
            {
                _targetTabFacade.ModifyReserveGainWithoutPrompting = ModifyReserveGainSelected;
            }

            if (_generalTabFacade.EnableOneWayMemoryLinking != EnableOneWayMemoryLinking)
            {
                _generalTabFacade.EnableOneWayMemoryLinking = EnableOneWayMemoryLinking;
            }

            if (_generalTabFacade.SaveFastData != SaveFastData)
            {
                _generalTabFacade.SaveFastData = SaveFastData;
            }

            if (_generalTabFacade.ApplyAutoGainAdjust != ApplyAutoGainAdjust)
            {
                _generalTabFacade.ApplyAutoGainAdjust = ApplyAutoGainAdjust;
            }

            // The render mode is reapplied only when this setting changed, so the process-wide
            // rendering switch is not touched on unrelated applies.
            if (_generalTabFacade.EnableHardwareAcceleration != EnableHardwareAcceleration)
            {
                _generalTabFacade.EnableHardwareAcceleration = EnableHardwareAcceleration;
                // Must come after the assignment above, because it reads the field that the
                // property holds.
                this.UpdateHardwareAcceleration();
            }

            // Every facade change above becomes pending first; this single call commits them all
            // together at the end.
            UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);

            return true;
        }

        /// <summary>
        /// Restore user preferences to defaults.
        /// </summary>
        public override void RestoreToDefaults()
        {
            try
            {
                // Set before Initialize and cleared in the finally block, so it is reset even if
                // Initialize throws.
                _restoringToDefaults = true;
                Initialize();

                _defaultGraphicalViewSelectedValue =
                    _generalTabFacade.DefaultGraphicalView.ToString(CultureInfo.InvariantCulture);

                // Needed because Initialize and the line above assign the field directly, which
                // would leave the combo box showing its old selection.
                RaisePropertyChanged(() => DefaultGraphicalViewSelectedValue);
                // Unlike ApplyChanges, this applies the render mode unconditionally, using
                // whatever value Initialize loaded.
                this.UpdateHardwareAcceleration();
            }
            finally
            {
                _restoringToDefaults = false;
            }
        }

        private void UpdateHardwareAcceleration()
        {
            // ProcessRenderMode is process-wide in WPF: true allows hardware rendering, false
            // forces software rendering for every window in the process.
            System.Windows.Media.RenderOptions.ProcessRenderMode = _enableHardwareAcceleration ? System.Windows.Interop.RenderMode.Default : System.Windows.Interop.RenderMode.SoftwareOnly;
        }

        #endregion

        #region Private methods and properties

        /// <summary>
        /// Returns true if the lock code feature is supported.
        /// </summary>
        public bool LockCodeSupported
        {
            get
            {
                // All three conditions must hold: full mode, the locale setting, and a target
                // audience other than the one compared here. If any fails, CheckEntries accepts
                // without looking at the digits.
                return AppController.Instance.InspireIsInFullMode && LocaleSettingConfig.Default.LockCodeEnabled &&
                       UITranslator.Context.targetAudience != "Pelvitix";
            }
        }

        /// <summary>
        /// Checks the lock code entries
        /// </summary>
        /// <returns>bool - false if the lockcode is incorrecty</returns>
        internal bool CheckEntries()
        {
            if (!LockCodeSupported)
            {
                return true;
            }

            var lockCode1Empty = string.IsNullOrEmpty(LockCode1);
            var lockCode2Empty = string.IsNullOrEmpty(LockCode2);
            var lockCode3Empty = string.IsNullOrEmpty(LockCode3);
            var lockCode4Empty = string.IsNullOrEmpty(LockCode4);
            // Complete means all four boxes have text; removal means all four are empty. Any mix
            // of filled and empty boxes matches neither.
            bool success = !lockCode1Empty && !lockCode2Empty && !lockCode3Empty && !lockCode4Empty;
            bool removal = lockCode1Empty && lockCode2Empty && lockCode3Empty && lockCode4Empty;
            if (success || removal)
            {
                if (success)
                {
                    // Uses non-short-circuit & so all four digits are converted. Convert.ToInt32
                    // throws on non-numeric text, so each box must hold a digit. Example:
                    // "0","0","0","0" gives true, while "0","0","0","1" gives false.
                    bool allZeros =
                        (Convert.ToInt32(LockCode1, CultureInfo.InvariantCulture) == 0) &
                        (Convert.ToInt32(LockCode2, CultureInfo.InvariantCulture) == 0) &
                        (Convert.ToInt32(LockCode3, CultureInfo.InvariantCulture) == 0) &
                        (Convert.ToInt32(LockCode4, CultureInfo.InvariantCulture) == 0);
                    // An all-zero code is rejected: the boxes are cleared, a warning is shown, and
                    // false is returned, so ApplyChanges saves nothing.
                    if (allZeros)
                    {
                        LockCode1 = string.Empty;
                        LockCode2 = string.Empty;
                        LockCode3 = string.Empty;
                        LockCode4 = string.Empty;
                        var messageText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalStringLockCodeNullMessageText)
                        + Environment.NewLine
                        + UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalStringLockCodeDoubleClickToRemove);
                        SimpleCustomWpfMessageBox.Show(messageText,
                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalStringLockCodeMessageTitle),
                            MessageBoxButtons.OK,
                            CustomMessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            else
            {
                // A partial entry such as "1","2","","" is cleared and warned about; the final
                // return then yields false, because neither condition holds.
                LockCode1 = string.Empty;
                LockCode2 = string.Empty;
                LockCode3 = string.Empty;
                LockCode4 = string.Empty;
                var messageText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalStringLockCodeNullMessageText)
                + Environment.NewLine
                + UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalStringLockCodeMessageText);
                SimpleCustomWpfMessageBox.Show(messageText,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalStringLockCodeMessageTitle),
                    MessageBoxButtons.OK,
                    CustomMessageBoxIcon.Warning);
            }
            // True for a complete non-zero code or for four empty boxes; false for a partial
            // entry. All-zero codes have already returned false above.
            return success || removal;
        }

        #endregion

        #region Bound properties

        #region DefaultGraphicalView

        /// <summary>
        /// Gets a data table containing the graphical view options.
        /// </summary>
        public DataTable DefaultGraphicalViewDataTable
        {
            get { return _generalTabFacade.DefaultGraphicalViewOptions; }
        }

        /// <summary>
        /// Gets/sets the selected graphical view key.
        /// </summary>
        public string DefaultGraphicalViewSelectedValue
        {
            get { return _defaultGraphicalViewSelectedValue; }
            set
            {
                // Unlike SaveFastData and the properties below it, this marks the tab dirty on
                // every set, even when the value does not change.
                SetProperty(ref _defaultGraphicalViewSelectedValue, value, () => DefaultGraphicalViewSelectedValue);
                IsDirty = true;
            }
        }

        #endregion

        #region DefaultDigitalVCRange
        /// <summary>
        /// Returns a sampling of digital volume control range options.
        /// </summary>
        public DataTable DigitalVCRangeDataTable
        {
            get { return _targetTabFacade.DefaultDigitalVCRangeOptions; }
        }

        /// <summary>
        /// Gets/sets the selected default digital volume control range of the
        /// Combo box, which corresponds to a database value.
        /// </summary>
        public int DigitalVCRangeSelectedIndex
        {
            get { return _digitalVCRangeSelectedIndex; }
            set
            {
                // Holds the combo index, not the range itself; ApplyChanges translates it through
                // _digitalVCRangeIndexToPreference.
                SetProperty(ref _digitalVCRangeSelectedIndex, value, () => DigitalVCRangeSelectedIndex);
                IsDirty = true;
            }
        }
        #endregion

        #region EnableOneWayMemoryLinking

        /// <summary>
        /// Gets/sets a value indicating whether one-way memory linking
        /// should be enabled.
        /// </summary>
        public bool EnableOneWayMemoryLinking
        {
            get { return _enableOneWayMemoryLinking; }
            set
            {
                SetProperty(ref _enableOneWayMemoryLinking, value, () => EnableOneWayMemoryLinking);
                IsDirty = true;
            }
        }

        #endregion

        #region DisplayThresholds

        /// <summary>
        /// Gets/sets a value indicating whether to display thresholds as selected
        /// for the SPL Graph.
        /// </summary>
        public bool DisplayThresholdSelected
        {
            get { return _displayThresholdSelected; }
            set
            {
                SetProperty(ref _displayThresholdSelected, value, () => DisplayThresholdSelected);
                IsDirty = true;
            }
        }

        #endregion

        #region DisplayShading

        /// <summary>
        /// Gets/sets a value indicating whether display shading was selected
        /// for the SPL graph.
        /// </summary>
        public bool DisplayShadingSelected
        {
            get { return _displayShadingSelected; }
            set
            {
                SetProperty(ref _displayShadingSelected, value, () => DisplayShadingSelected);
                IsDirty = true;
            }
        }

        #endregion

        #region DisplayMaxOutputLine

        /// <summary>
        /// Gets/sets a value indicating whether maximum output line was selected
        /// for the SPL graph.
        /// </summary>
        public bool DisplayMaxOutputLineSelected
        {
            get { return _displayMaxOutputLineSelected; }
            set 
            {
                SetProperty(ref _displayMaxOutputLineSelected, value, () => DisplayMaxOutputLineSelected);
                IsDirty = true;
            }
        }

        #endregion

        #region AutomaticFirstFitSelected

        /// <summary>
        /// Gets/sets a value indicating whether automatic first fit was selected.
        /// </summary>
        public bool AutomaticFirstFitSelected
        {
            get { return _automaticFirstFitSelected; }
            set
            {
                SetProperty(ref _automaticFirstFitSelected, value, () => AutomaticFirstFitSelected);
                IsDirty = true;
            }
        }

        #endregion

        #region AutomaticallyMuteSelected

        /// <summary>
        /// Gets/sets a value indicating whether devices should automatically mute.
        /// </summary>
        public bool AutomaticallyMuteSelected
        {
            get { return _automaticallyMuteSelected; }
            set
            {
                SetProperty(ref _automaticallyMuteSelected, value, () => AutomaticallyMuteSelected);
                IsDirty = true;
            }
        }

        #endregion

        #region DisplayLRRLSelected

        /// <summary>
        /// Gets/sets a value indicating whether LR-RL line should display.
        /// </summary>
        public bool DisplayLRRLSelected
        {
            get { return _displayLRRLSelected; }
            set
            {
                SetProperty(ref _displayLRRLSelected, value, () => DisplayLRRLSelected);
                IsDirty = true;
            }
        }

        #endregion

        #region DisplayDownUpSelected

        /// <summary>
        /// Gets/sets a value indicating whether RE-LE line should display.
        /// </summary>
        public bool DisplayDownUpSelected
        {
            get { return _displayDownUpSelected; }
            set
            {
                SetProperty(ref _displayDownUpSelected, value, () => DisplayDownUpSelected);
                IsDirty = true;
            }
        }

        #endregion

        #region DisplaySprinklerINcreaseSelected

        /// <summary>
        /// Gets/sets a value indicating whether Sprinkler Increase line should display.
        /// </summary>
        public bool DisplaySprinklerIncreaseSelected
        {
            get { return _displaySprinklerIncreaseSelected; }
            set
            {
                SetProperty(ref _displaySprinklerIncreaseSelected, value, () => DisplaySprinklerIncreaseSelected);
                IsDirty = true;
            }
        }

        #endregion

        #region ModifyReserveGainSelected

        /// <summary>
        /// Gets/sets a value indicating whether reserve gain is modified without prompting.
        /// </summary>
        public bool ModifyReserveGainSelected
        {
            get { return _modifyReserveGainSelected; }
            set
            {
                SetProperty(ref _modifyReserveGainSelected, value, () => ModifyReserveGainSelected);
                IsDirty = true;
            }
        }

        #endregion

        #region SaveFastData

        /// <summary>
        /// Gets/sets a value indicating whether save fast data is selected.
        /// </summary>
        public bool SaveFastData
        {
            get { return _saveFastData; }
            // IsDirty is raised only when SetProperty returns true; the compound OR never clears
            // an existing dirty state.
            set { IsDirty |= SetProperty(ref _saveFastData, value); }
        }

        #endregion

        #region ApplyAutoGainAdjust

        /// <summary>
        /// Gets/sets a value indicating whether apply auto gain adjust is selected.
        /// </summary>
        public bool ApplyAutoGainAdjust
        {
            get { return _applyAutoGainAdjust; }
            set { IsDirty |= SetProperty(ref _applyAutoGainAdjust, value); }
        }

        #endregion

        #region Hardware Acceleration Selected

        /// <summary>
        /// Gets/sets a value indicating whether hardware acceleration is enabled.
        /// </summary>
        public bool EnableHardwareAcceleration
        {
            get { return _enableHardwareAcceleration; }
            // The new value is held here until ApplyChanges or RestoreToDefaults calls
            // UpdateHardwareAcceleration.
            set { IsDirty |= SetProperty(ref _enableHardwareAcceleration, value); }
        }

        #endregion

        #region ManufacturerSupportsAutoPath

        /// <summary>
        /// Gets a value indicating whether the manufacturer supports AutoPath.
        /// </summary>
        public bool ManufacturerSupportsAutoPath
        {
            get
            {
                // A case-insensitive match on the theme string: "True" or "TRUE" gives true, and
                // any other text gives false.
                return (StringThemeManager.GetString(ThemeString.SupportsAutoPath)).ToLower(CultureInfo.InvariantCulture) == "true";
            }
        }

        #endregion

        #region ManufacturerSupportsMaxOutput

        /// <summary>
        /// Gets a value indicating whether the manufacturer supports reserve gain 
        /// and max output.
        /// </summary>
        public bool ManufacturerSupportsMaxOutput
        {
            get
            {
                return (StringThemeManager.GetString(ThemeString.SupportsMaxOutput)).ToLower(CultureInfo.InvariantCulture) == "true";
            }
        }

        #endregion

        #region ManufacturerSupportsReserveGainDialog

        /// <summary>
        /// Gets a value indicating whether the manufacturer supports reserve gain
        /// dialog.
        /// </summary>
        public bool ManufacturerSupportsReserveGainDialog
        {
            // Uses the same target-audience comparison as LockCodeSupported, so both features
            // switch off for the same audience value.
            get { return UITranslator.Context.targetAudience != "Pelvitix"; }
        }

        #endregion

        #region LockCode

        /// <summary>
        /// Gets/sets the first digit of the lock code.
        /// </summary>
        public string LockCode1
        {
            get { return _lockCode1; }
            set
            {
                // Each box holds a single digit string or is empty; CheckEntries relies on this
                // when it converts each box to an integer.
                SetProperty(ref _lockCode1, value, () => LockCode1);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Gets/sets the second digit of the lock code.
        /// </summary>
        public string LockCode2
        {
            get { return _lockCode2; }
            set
            {
                SetProperty(ref _lockCode2, value, () => LockCode2);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Gets/sets the third digit of the lock code.
        /// </summary>
        public string LockCode3
        {
            get { return _lockCode3; }
            set
            {
                SetProperty(ref _lockCode3, value, () => LockCode3);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Gets/sets the fourth digit of the lock code.
        /// </summary>
        public string LockCode4
        {
            get { return _lockCode4; }
            set
            {
                SetProperty(ref _lockCode4, value, () => LockCode4);
                IsDirty = true;
            }
        }

        #endregion

        #region OfficeSystemSupportsFastData

        /// <summary>
        /// Gets a boolean indicating whether the office system supports
        /// saving Fast Data features.
        /// </summary>
        public bool OfficeSystemSupportsFastData
        {
            get { return OfficeSystemManager.CurrentRoot.SupportsFastData; }
        }

        #endregion

        #endregion

        #region Button Commands

        /// <summary>
        /// Executes the ReserveGain command.
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteReserveGain(object parameter)
        {
            ReserveGainDialog dlg = new ReserveGainDialog();
            // ShowDialog is modal, so the lines below run only after the dialog closes.
            dlg.ShowDialog();

            // Notifies the bindings for both settings after the dialog closes, and marks the tab
            // dirty even if nothing was changed in the dialog.
            RaisePropertyChanged(() => ModifyReserveGainSelected);
            RaisePropertyChanged(() => DigitalVCRangeSelectedIndex);
            IsDirty = true;
        }

        #endregion
    }
}
