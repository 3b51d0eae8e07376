/*
 * Drives the preferences dialog: it builds one view model per tab, selects the starting tab, and
 * turns the OK, Apply, Cancel and Restore commands into calls on the tabs and on the shared
 * UserPreferencesManagerProxy.Manager. OK and Apply go through CommitChanges, which asks every
 * listed tab to apply its edits and marks failing tabs selected. Only when all tabs succeed does
 * it save audio files and commit pending preference updates. While the dialog is open it listens
 * to UserPreferenceChanged and raises two flags that decide which notice, if any, follows a
 * commit; closing notifies each tab and drops that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Controls.General.WPF;
using System.Windows.Input;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    public class UserPreferencesViewModel : PropertyChangedViewModel
    {
        #region Variable & Property declarations
        public const string CatPrefix = "PFS_UI_Shell_UserPreferencesXML_";

        private IWPFDialog _wpfDialog;
        /// <summary>
        /// Set by Instance_UserPreferenceChanged, reset at the start of each CommitChanges and read
        /// after its commit, so a notice reflects only changes reported in between.
        /// </summary>
        private bool _updateRequiresFittingModuleClosed = false;
        private bool _updateOccurOnNextFitting = false;

        /// <summary>
        /// Preferences whose change raises the matching flag; membership is tested with Contains.
        /// </summary>
        private UserPreference[] _preferenceChangesRequireFittingModuleClose;
        private UserPreference[] _preferenceChangesOccurOnNextFitting;

        public System.Windows.Input.ICommand RestoreToDefaultsCommand { get; private set; }
        public System.Windows.Input.ICommand OkCommand { get; private set; }
        public System.Windows.Input.ICommand CancelCommand { get; private set; }
        public System.Windows.Input.ICommand ApplyCommand { get; private set; }

        public GeneralTabViewModel GeneralTabViewModel { get; private set; }
        public TargetTabViewModel TargetTabViewModel { get; private set; }
        public AutoRealEarTabViewModel AutoRealEarTabViewModel { get; private set; }
        public InformationTabViewModel InformationTabViewModel { get; private set; }
        public AudioFilesTabViewModel AudioFilesTabViewModel { get; private set; }
        public ReportsTabViewModel ReportsTabViewModel { get; private set; }
        public WirelessTabViewModel WirelessTabViewModel { get; private set; }
        public ConfigurationTabViewModel ConfigurationTabViewModel { get; private set; }
        /// <summary>
        /// The tabs actually shown, in display order; IsDirty, ClearDirtyFlag, CommitChanges,
        /// RestoreToDefaults and CloseDialog reach only tabs in this list, so a tab that is created
        /// but not added is never applied, restored or closed.
        /// </summary>
        public List<TabViewModelBase> Tabs { get; private set; }
        #endregion

        /// <summary>
        /// The preferences dialog's view model, opened on the given tab; it closes the given dialog. No preference is
        /// known to take effect only on the next fitting or after the fitting module closes, so no such notice is shown.
        /// </summary>
        public UserPreferencesViewModel(IWPFDialog wpfDialog, UserPreferenceTab activeTab)
        {
            _wpfDialog = wpfDialog;
            _preferenceChangesRequireFittingModuleClose = new UserPreference[0];
            _preferenceChangesOccurOnNextFitting = new UserPreference[0];
            RestoreToDefaultsCommand = new DelegateCommand(ExecuteRestoreToDefaults);
            OkCommand = new DelegateCommand(ExecuteOK);
            CancelCommand = new DelegateCommand(ExecuteCancel);
            ApplyCommand = new DelegateCommand(ExecuteApply);
            // Tabs must exist before one can be selected; a requested tab that isn't listed, such
            // as Wireless when not in full mode, falls back to Tabs[0], the General tab.
            CreateChildTabs();
            (Tabs.FirstOrDefault(tab => tab.UserPreferenceType == activeTab) ?? Tabs[0]).IsSelected = true;
            // Removed again in CloseDialog; a freshly created delegate unsubscribes there because
            // delegates compare equal by target and method.
            UserPreferencesManagerProxy.Manager.UserPreferenceChanged += new UserPreferencesManager.UserPreferenceChangedEventHandler(Instance_UserPreferenceChanged);
        }

        private void CreateChildTabs()
        {
            // Order matters: GeneralTabViewModel must exist before WirelessTabViewModel, whose
            // constructor subscribes to the parent's GeneralTabViewModel.PropertyChanged.
            GeneralTabViewModel = new GeneralTabViewModel(this);
            TargetTabViewModel = new TargetTabViewModel(this);
            AutoRealEarTabViewModel = new AutoRealEarTabViewModel(this);
            InformationTabViewModel = new InformationTabViewModel(this);
            AudioFilesTabViewModel = new AudioFilesTabViewModel(this);
            ReportsTabViewModel = new ReportsTabViewModel(this);
            WirelessTabViewModel = new WirelessTabViewModel(this);
            ConfigurationTabViewModel = new ConfigurationTabViewModel(this);

            Tabs = new List<TabViewModelBase>();
            Tabs.Add(GeneralTabViewModel);
            Tabs.Add(TargetTabViewModel);
            // Example: outside full mode the list is General, Target, Information, Configuration;
            // in full mode AutoRealEar, AudioFiles and Wireless join it, and Reports too when
            // printing is supported.
            if (AppController.Instance.InspireIsInFullMode) Tabs.Add(AutoRealEarTabViewModel);
            Tabs.Add(InformationTabViewModel);
            if (AppController.Instance.InspireIsInFullMode)
            {
                Tabs.Add(AudioFilesTabViewModel);
                if (UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.Printing))
                {
                    Tabs.Add(ReportsTabViewModel);
                }
                Tabs.Add(WirelessTabViewModel);
            }
            Tabs.Add(ConfigurationTabViewModel);
        }

        #region public properties
        /// <summary>
        /// IsDirty is computed from the tabs and has no setter, so bindings see a change only when
        /// this raises the notice.
        /// </summary>
        public void OnDirtyChanged()
        {
            RaisePropertyChanged(() => IsDirty);
        }
        #endregion

        #region Tab Views Management
        #region Action Methods
        /// <summary>
        /// Asks for Yes/No confirmation; on Yes the manager is reset first, then every listed tab
        /// runs its own RestoreToDefaults.
        /// </summary>
        private void ExecuteRestoreToDefaults(object parameter)
        {
            string result = Zenrovio.Inspire.Framework.CustomMessageCore.SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.STR_INSPIRE_USER_PREFERENCES_RESTORE_TO_DEFAULTS_DIALOG_TEXT),
                                 UITranslator.GetString(InspireStringKeys.STR_INSPIRE_USER_PREFERENCES_RESTORE_TO_DEFAULTS_DIALOG_TITLE), MessageBoxButtons.YesNo, CustomMessageBoxIcon.Information);

            if (result == Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxResult.Yes)
            {
                InspireController.Instance.View.SetCursor(CursorType.Wait);
                try
                {
                    UserPreferencesManagerProxy.Manager.RestoreToDefaults();
                    Tabs.ForEach(t => t.RestoreToDefaults());
                }
                finally
                {
                    // Placed in finally so that dirty flags clear and the wait cursor returns even
                    // if a restore step throws.
                    ClearDirtyFlag();
                    InspireController.Instance.View.RestoreCursor(CursorType.Wait);
                }
            }
        }

        /// <summary>
        /// Closes only when a dialog was supplied and every tab applied successfully; otherwise it
        /// stays open with the failing tab selected.
        /// </summary>
        public void ExecuteOK(object parameter)
        {
            bool saved = CommitChanges();
            if (_wpfDialog != null && saved)
                CloseDialog();
        }

        private void ExecuteCancel(object parameter)
        {
            // Discards updates queued in the manager but not yet committed, then closes.
            UserPreferencesManagerProxy.Manager.AbandonPendingUpdates();
            CloseDialog();
        }

        private void ExecuteApply(object parameter)
        {
            // Unlike OK, Apply leaves the dialog open.
            CommitChanges();
            ClearDirtyFlag();
        }
        #endregion

        #region Helper Methods
        public bool IsDirty
        {
            get
            {
                // True as soon as one listed tab is dirty; Any stops at the first.
                return Tabs.Any(t => t.IsDirty);
            }
        }

        public void ClearDirtyFlag()
        {
            Tabs.ForEach(t => t.IsDirty = false);
        }

        /// <summary>
        /// Tabs are told first, then the event subscription is dropped, then the dialog closes; the
        /// wait cursor is restored even if a step throws.
        /// </summary>
        private void CloseDialog()
        {
            InspireController.Instance.View.SetCursor(CursorType.Wait);
            try
            {
                foreach (TabViewModelBase tab in Tabs)
                    tab.OnClosed();
                UserPreferencesManagerProxy.Manager.UserPreferenceChanged -= new UserPreferencesManager.UserPreferenceChangedEventHandler(Instance_UserPreferenceChanged);
                if(_wpfDialog != null)
                    _wpfDialog.PerformClose();
            }
            finally
            {
                InspireController.Instance.View.RestoreCursor(CursorType.Wait);
            }
        }

        /// <summary>
        /// Returns false, skipping the audio-file save and the commit below, when any tab's
        /// ApplyChanges fails; otherwise it saves, commits and shows at most one notice.
        /// </summary>
        private bool CommitChanges()
        {
            bool retVal = true;
            InspireController.Instance.View.SetCursor(CursorType.Wait);
            try
            {
                _updateRequiresFittingModuleClosed = false;
                _updateOccurOnNextFitting = false;

                // First, commit the results from each tab.
                // This doesn't actually persist the changes, yet.
                foreach (TabViewModelBase tab in Tabs)
                {
                    // Every tab runs ApplyChanges even after an earlier failure, and each failing
                    // tab is marked selected; the &= keeps retVal false once any tab fails.
                    bool success = tab.ApplyChanges();
                    if (!success) 
                        tab.IsSelected = true;
                    retVal &= success;
                }

                // If there were errors, return
                if (!retVal)
                    return false;

                // Reached only when all tabs succeeded; the close-fitting notice takes precedence,
                // so when both flags are set only it is shown.
                AudioFilesManagementManager.Instance.Save();
                // Save the UserPreference changes.
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);

                // Display any messages about impcating changes.
                if (_updateRequiresFittingModuleClosed)
                    SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.STR_INSPIRE_USER_PREFERENCES_CLOSE_FITTING_MESSAGE), String.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
                else if (_updateOccurOnNextFitting)
                    SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.STR_INSPIRE_USER_PREFERENCES_UPDATE_ON_NEXT_FITTING_MESSAGE),
                                                   UITranslator.GetString(InspireStringKeys.STR_INSPIRE_USER_PREFERENCES_UPDATE_ON_NEXT_FITTING_TITLE), MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
            }
            finally
            {
                // Runs on the early return above too, so a failed commit still restores the
                // cursor.
                InspireController.Instance.View.RestoreCursor(CursorType.Wait);
            }
            return retVal;
        }
        #endregion 

        #endregion

        #region events
        /// <summary>
        /// A preference listed in both arrays sets only the close-fitting flag, because the first
        /// match returns.
        /// </summary>
        void Instance_UserPreferenceChanged(UserPreference changedPreference)
        {
            if (_preferenceChangesRequireFittingModuleClose.Contains(changedPreference))
            {
                _updateRequiresFittingModuleClosed = true;
                return;
            }
            if (_preferenceChangesOccurOnNextFitting.Contains(changedPreference))
            {
                _updateOccurOnNextFitting = true;
                return;
            }
        }
        #endregion
    }
}
