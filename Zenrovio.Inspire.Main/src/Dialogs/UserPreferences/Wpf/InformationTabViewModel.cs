/*
 * Backs the information tab of the user preferences dialog. It loads the bill-to and ship-to
 * account selections, usage tracking, the on-demand link and the updater registration from
 * preference facades into bindable properties, and writes them back when ApplyChanges runs.
 * Initialize copies the stored values into the properties, and RestoreToDefaults runs it again.
 * Account lists are exposed as name-sorted copies, and every index held here refers to those
 * copies. The edit commands open an option editor and commit option lists at once, while
 * activation checks a renewal code against the selected bill-to account and then resets that
 * selection.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF.RenewalCode;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    /// <summary>
    /// View model bersion of the preferences form
    /// </summary>
    public class InformationTabViewModel : TabViewModelBase
    {
        #region Variables

        /// <summary>
        /// Facades over the stored preferences, created once in the constructor. Initialize reads
        /// them and ApplyChanges writes through them; the subset facade is only read when the
        /// option editor opens.
        /// </summary>
        private ShippingTabUserPreferencesFacade _shippingTabUserPreferencesFacade;
        private ShippingSubsetReadOnlyAccessUserPreferenceFacade _shippingSubsetFacade;
        private TrackUsageDataUserPreferencesFacade _trackUsageDataFacade;
        private OnDemandUserPreferencesFacade _onDemandFacade;

        /// <summary>
        /// Indexes into the name-sorted copies returned by BillToAccountNumberOptions and
        /// ShipToAccountNumberOptions, not into the facade tables. A value of -1 leaves no account
        /// selected.
        /// </summary>
        private int _billToAccountNumberIndex;
        private int _shipToAccountNumberIndex;
        private bool _trackUsageDataSelected = false;
        /// <summary>
        /// Updater registration state as of the last Initialize or ApplyChanges. ApplyChanges only
        /// registers or unregisters when the current selection differs from it.
        /// </summary>
        private bool _originalKeepInspireUpToDateSelected;
        private bool _keepInspireUpToDateSelected;
        private string _audiologyOnDemandLink;

        /// <summary>
        /// Code typed by the user. ExecuteActivate clears it after each attempt, and unlike the
        /// other inputs it does not mark the tab dirty.
        /// </summary>
        private string _renewalCode;
        private bool _showAcceptText;

        #endregion Variables

        #region Commands
        public System.Windows.Input.ICommand EditBillToAccountCommand { get; private set; }
        public System.Windows.Input.ICommand EditShipToAccountCommand { get; private set; }
        public System.Windows.Input.ICommand UninstallUpdaterCommand { get; private set; }
        public System.Windows.Input.ICommand ActivateCommand { get; private set; }
  
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for this instance.
        /// </summary>
        public InformationTabViewModel(UserPreferencesViewModel parent)
            : base(parent)
        {
            // The facades must exist before Initialize runs at the end of the constructor, since
            // it reads from them.
            _shippingTabUserPreferencesFacade = new ShippingTabUserPreferencesFacade();
            _trackUsageDataFacade = new TrackUsageDataUserPreferencesFacade();
            _shippingSubsetFacade = new ShippingSubsetReadOnlyAccessUserPreferenceFacade();
            
            _onDemandFacade = new OnDemandUserPreferencesFacade();

            #region Commands
            EditBillToAccountCommand = new DelegateCommand(ExecuteEditBillToAccount);
            EditShipToAccountCommand = new DelegateCommand(ExecuteEditShipToAccount);
            // Only this command has a can-execute check, which asks the updater whether it can be
            // uninstalled.
            UninstallUpdaterCommand = new DelegateCommand(ExecuteUninstallUpdaterCommand, CanExecuteUninstallUpdaterCommand);
            ActivateCommand = new DelegateCommand(ExecuteActivate);
          
            #endregion
        
            Initialize();

        }

        #endregion // Constructor

        #region abstract methods from base class



        /// <summary>
        /// Writes the tab's values back through the facades. It returns false only when an entered
        /// renewal code fails validation, and in that case nothing else is written. Order: a
        /// pending code is activated first; then the account numbers, usage tracking, on-demand
        /// link and updater registration are stored; pending updates are committed; and the
        /// property store is refreshed if usage tracking changed.
        /// </summary>
        public override bool ApplyChanges()
        {
            bool dataChanged = false;

            // Cached because ExecuteActivate below sets BillToAccountNumberIndex to -1. The cached
            // value keeps the user's bill-to choice for both the validity check and the saved
            // account number.
            int billCacheIndex = BillToAccountNumberIndex;

            // Also cached, because ExecuteActivate clears RenewalCode, so the check below still
            // knows that a code was entered.
            string activation = RenewalCode;
            if (!string.IsNullOrEmpty(RenewalCode))
            {
                ExecuteActivate(null);
            }
            
            // Validity is only judged when a code was entered and a bill-to row was selected. With
            // no code, ShowAcceptText is left as it was.
            if (!string.IsNullOrEmpty(activation) && billCacheIndex >= 0)
            {
               
                if (!IsValid)
                {
                    
                    ShowAcceptText = false;
                    // The message box only appears when this tab is not the selected one.
                    if (!IsSelected)
                        SimpleCustomWpfMessageBox.Show(InvalidMessage);
                    return false;
                }
                ShowAcceptText = true;
            }

            // Stores the selected bill-to account's first-column value when it differs from the
            // stored one, or clears the stored value when no option table exists. Example: the
            // stored value is A, the cached index is 2, and row 2 of the sorted copy holds B, so B
            // is saved. With no options and a stored value X, the stored value becomes empty. A
            // negative cached index with options present leaves the stored value untouched.
            if (_shippingTabUserPreferencesFacade.BillToAccountNumberOptions == null && _shippingTabUserPreferencesFacade.BillToAccountNumber != string.Empty ||
                _shippingTabUserPreferencesFacade.BillToAccountNumberOptions != null && billCacheIndex >= 0 && _shippingTabUserPreferencesFacade.BillToAccountNumber
                != BillToAccountNumberOptions.Rows[billCacheIndex].ItemArray[0].ToString())
            {
                // When options are null this clears the stored value; the outer condition only
                // reaches here with null options if the stored value is non-empty.
                _shippingTabUserPreferencesFacade.BillToAccountNumber = _shippingTabUserPreferencesFacade.BillToAccountNumberOptions == null
                    ? string.Empty : BillToAccountNumberOptions.Rows[billCacheIndex].ItemArray[0].ToString();
            }

            // Same rule as for bill-to, but it uses the live ShipToAccountNumberIndex, since
            // activation does not reset it.
            if (_shippingTabUserPreferencesFacade.ShipToAccountNumberOptions == null && _shippingTabUserPreferencesFacade.ShipToAccountNumber != string.Empty ||
                _shippingTabUserPreferencesFacade.ShipToAccountNumberOptions != null && ShipToAccountNumberIndex >= 0 && _shippingTabUserPreferencesFacade.ShipToAccountNumber
                != ShipToAccountNumberOptions.Rows[ShipToAccountNumberIndex].ItemArray[0].ToString())
            {
                _shippingTabUserPreferencesFacade.ShipToAccountNumber = _shippingTabUserPreferencesFacade.ShipToAccountNumberOptions == null
                    ? string.Empty : ShipToAccountNumberOptions.Rows[ShipToAccountNumberIndex].ItemArray[0].ToString();
            }
            // Only a change in usage tracking sets dataChanged. Account, link and updater changes
            // never trigger the property store update at the end.
            if (_trackUsageDataFacade.TrackUsageData != TrackUsageDataSelected)
            {
                _trackUsageDataFacade.TrackUsageData = TrackUsageDataSelected;
                dataChanged = true;
            }

            // The on-demand link is only written where that preference exists.
            if (_onDemandFacade.IsOnDemandUrlUserPrefAvailable)
            {
               if (_onDemandFacade.OnDemandUrl != AudiologyOnDemandLink)
                {
                    _onDemandFacade.OnDemandUrl = AudiologyOnDemandLink;
                }
            }

            // Register or Unregister runs only on a real change. The baseline is then moved, so a
            // second ApplyChanges without further edits does nothing here.
            if (_originalKeepInspireUpToDateSelected != KeepInspireUpToDateSelected)
            {
                if (KeepInspireUpToDateSelected)
                    UpdaterDirector.Register();
                else
                    UpdaterDirector.Unregister();
                _originalKeepInspireUpToDateSelected = KeepInspireUpToDateSelected;
            }

            // Commits all the facade writes made above in one step. The property store update
            // follows, so it runs after the commit.
            UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);

            if (dataChanged)
            {
                _trackUsageDataFacade.UpdateInspirePropertyStore();
            }

            return true;
        }

        #region properties
        public override string DisplayName
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.InspireToolsText_V1727);
            }
        }

        public override UserPreferenceTab UserPreferenceType
        {
            get { return UserPreferenceTab.Shipping; }
        }
        #endregion // Properties


        #endregion

        #region other public methods

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public void Initialize()
        {
            // preselect the ListBox's first item
            BillToAccountNumberIndex = 0;

            // The loop counts the rows of the facade table but indexes the name-sorted copy, so a
            // match refers to the sorted order; the getter builds a new sorted copy on each pass.
            // There is no break, so if several rows match, the last one wins. With no match the
            // index stays 0.
            if (_shippingTabUserPreferencesFacade.BillToAccountNumberOptions != null)
            {
                for (int i = 0; i < _shippingTabUserPreferencesFacade.BillToAccountNumberOptions.Rows.Count; i++)
                {
                    DataRow row = BillToAccountNumberOptions.Rows[i];
                    if (((string)row.ItemArray[0]).Equals(_shippingTabUserPreferencesFacade.BillToAccountNumber))
                        BillToAccountNumberIndex = i;
                }
            }

            ShipToAccountNumberIndex = 0;

            // Same matching as for bill-to, against the stored ship-to number.
            if (_shippingTabUserPreferencesFacade.ShipToAccountNumberOptions != null)
            {
                for (int i = 0; i < _shippingTabUserPreferencesFacade.ShipToAccountNumberOptions.Rows.Count; i++)
                {
                    DataRow row = ShipToAccountNumberOptions.Rows[i];
                    if (((string)row.ItemArray[0]).Equals(_shippingTabUserPreferencesFacade.ShipToAccountNumber))
                        ShipToAccountNumberIndex = i;
                }
            }

            TrackUsageDataSelected = _trackUsageDataFacade.TrackUsageData;

            AudiologyOnDemandLink = _onDemandFacade.OnDemandUrl;

            // Checked only when an updater is available and the application is registered with it.
            // The same value becomes the baseline that ApplyChanges compares against.
            KeepInspireUpToDateSelected = _originalKeepInspireUpToDateSelected = UpdaterDirector.IsUpdaterAvailable() && UpdaterDirector.IsInspireRegistered();

            // Reset so that an earlier failed activation no longer counts as invalid. Refresh then
            // tells bindings that the indexes and IsValid may have changed.
            IsValid = true;
            Refresh();
        }

        /// <summary>
        /// Restores the data to the defaults.
        /// </summary>
        public override void RestoreToDefaults()
        {
            // Notifies bindings to re-read both option lists, which produces fresh sorted copies,
            // before Initialize reselects rows in them.
            RaisePropertyChanged(() => BillToAccountNumberOptions);
            RaisePropertyChanged(() => ShipToAccountNumberOptions);
          
            // Remind me Time
            _shippingTabUserPreferencesFacade.RemindMeDateTime = DateTime.Now;

            // Reload from current manager.
            Initialize();
        }

        #region shipping view model

        /// <summary>
        /// Gets and sets the BillTo account number index
        /// </summary>
        public int BillToAccountNumberIndex
        {
            get { return _billToAccountNumberIndex; }
            set
            {
                // Unlike the other setters, this one skips SetProperty when the value is
                // unchanged. The OR means that setting a property can mark the tab dirty but never
                // clears IsDirty.
                if (_billToAccountNumberIndex != value)
                    IsDirty |= SetProperty(ref _billToAccountNumberIndex, value, () => BillToAccountNumberIndex);
            }
        }

        /// <summary>
        /// Gets and sets the ShipTo account number index
        /// </summary>
        public int ShipToAccountNumberIndex
        {
            get { return _shipToAccountNumberIndex; }
            set { IsDirty |= SetProperty(ref _shipToAccountNumberIndex, value, () => ShipToAccountNumberIndex); }
        }

        public bool TrackUsageDataSelected
        {
            get { return _trackUsageDataSelected; }
            set { IsDirty |= SetProperty(ref _trackUsageDataSelected, value, () => TrackUsageDataSelected); }
        }

        public bool TrackUsageDataAvailable
        {
            get { return _trackUsageDataFacade.IsTrackUsageDataUserPrefAvailable; }
        }

        /// <summary>
        /// Gets the displayable bill to account values
        /// </summary>
        public DataTable BillToAccountNumberOptions
        {
            get
            {
                // Null when the facade has no options, which ApplyChanges treats as the case where
                // the stored number is cleared.
                if (_shippingTabUserPreferencesFacade.BillToAccountNumberOptions == null)
                    return null;

                DataView dv = _shippingTabUserPreferencesFacade.BillToAccountNumberOptions.DefaultView;
                // The sort is set on the shared DefaultView and then copied, so indexes used by
                // this view model refer to rows in name order. Initialize and ApplyChanges
                // index this sorted copy as well.
                dv.Sort = "name ASC";
                // Each read returns a new table, so every caller in this class works on its own
                // sorted copy.
                return dv.ToTable();
            }
        }
      
        /// <summary>
        /// Gets the displayable ship to account values
        /// </summary>
        public DataTable ShipToAccountNumberOptions
        {
            get
            {
                if (_shippingTabUserPreferencesFacade.ShipToAccountNumberOptions == null)
                    return null;
                                
                DataView dv = _shippingTabUserPreferencesFacade.ShipToAccountNumberOptions.DefaultView;
                dv.Sort = "name ASC";
                return dv.ToTable();
            }
        }

        public string UpdaterApplicationName
        {
            // The translated text is a format string, and the updater application's name is passed
            // as argument 0.
            get { return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.UserPreferencesSummaryKeepSolutioUpdated_V1511), UpdaterDirector.GetUpdaterApplicationName()); }
        }

        public string UninstallUpdaterString
        {
            get { return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.InspireInformationTabViewUninstallUDownload_V1513), UpdaterDirector.GetUpdaterApplicationName()); }
        }

        public bool KeepInspireUpToDateSelected
        {
            get { return _keepInspireUpToDateSelected;}
            set { IsDirty |= SetProperty(ref _keepInspireUpToDateSelected, value, () => KeepInspireUpToDateSelected); }
        }

        public bool KeepInspireUpToDateEnabled
        {
            // True only while the updater is running.
            get { return UpdaterDirector.IsUpdaterRunning(); }
        }

        public bool IsUpdaterAllowed
        {
            get { return UpdaterDirector.IsUpdaterAllowed(); }
        }

        public bool SupportsCustomAudiologyOnDemandLink
        {
            get { return _onDemandFacade.IsOnDemandUrlUserPrefAvailable; }
        }

        public string AudiologyOnDemandLink
        {
            get { return _audiologyOnDemandLink; }
            set { IsDirty |= SetProperty(ref _audiologyOnDemandLink, value, () => AudiologyOnDemandLink); }
        }

        public bool SupportsAccountInformation
        {
            get 
            {
                // Requires full mode, and is false for one specific target audience of the
                // translator context.
                return InspireIsInFullMode && UITranslator.Context.targetAudience != "Pelvitix";
               
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Opens the bill-to option editor. When the editor is accepted with an addition or a
        /// removal, this reloads the list and selects the row whose first column equals the last
        /// added value. It falls back to row 0, for example when a value was only removed. IsDirty
        /// is set directly, because ShowShippingFieldOptions has already committed the options
        /// themselves.
        /// </summary>
        private void ExecuteEditBillToAccount(object parameter)
        {
          Tuple<string, string, System.Windows.Forms.DialogResult> t = ShowShippingFieldOptions(InspireStringEnums.InspireStringKeys.UserPreferencesSummaryShippingBillToInformation_V1603, UserPreference.ShippingTab_BillToAccountOptions);
          // Empty strings come back when the dialog made no changes, or when nothing was added or
          // removed, so there is nothing to reselect.
          if (t.Item3 != System.Windows.Forms.DialogResult.OK || (string.IsNullOrEmpty(t.Item1) && string.IsNullOrEmpty(t.Item2)))
                return;

            RaisePropertyChanged(() => BillToAccountNumberOptions);
            IsDirty = true;
            BillToAccountNumberIndex = 0;

            if (BillToAccountNumberOptions != null)
            {
                for (int i = 0; i < BillToAccountNumberOptions.Rows.Count; i++)
                {
                    DataRow row = BillToAccountNumberOptions.Rows[i];
                    if (((string)row.ItemArray[0]).Equals(t.Item1))
                    {
                        BillToAccountNumberIndex = i;
                        break;
                    }
                }
            }

            RaisePropertyChanged(() => BillToAccountNumberIndex);
        }        

        /// <summary>
        /// Shows the editable option dialog for one shipping preference, seeded with the "value"
        /// column of its locally stored options. It returns the last added and removed entries
        /// together with the dialog result. When the dialog ends with OK and changes, the confirmed
        /// options are committed immediately, independent of ApplyChanges; otherwise both strings
        /// are empty.
        /// </summary>
        private Tuple<string,string, System.Windows.Forms.DialogResult> ShowShippingFieldOptions(InspireStringEnums.InspireStringKeys preferenceKey,
            UserPreference preference)
        {
            string title = UITranslator.GetString(preferenceKey);

            ArrayList optionValues = new ArrayList();
            // get the options
            System.Data.DataTable options = _shippingSubsetFacade.GetOptions(UserPreferencesManager.PreferenceSource.Local
                , preference);

            if (options != null)
            {
                foreach (DataRow row in options.Rows)
                    optionValues.Add(row["value"].ToString());
            }

            ShippingPreferenceEditableOptionsDialog dlg = new ShippingPreferenceEditableOptionsDialog(title,optionValues);

            System.Windows.Forms.DialogResult result = dlg.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK && dlg.IsDirty)
            {
                // Each confirmed option is used as both key and value, so the options must be
                // distinct for Hashtable.Add.
                Hashtable preferenceOptions = new Hashtable();

                foreach (object o in dlg.ConfirmedPreferenceOptions)
                    preferenceOptions.Add(o, o);

                UserPreferencesManagerProxy.Manager.SetPendingOptionsPreference(preference, preferenceOptions);
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);

                Refresh();
                return new Tuple<string, string, System.Windows.Forms.DialogResult>(dlg.LastPreferenceAdded, dlg.LastPreferenceRemoved, result);
            }

            return new Tuple<string, string, System.Windows.Forms.DialogResult>(string.Empty, string.Empty,result);
            
        }

        private void ExecuteEditShipToAccount(object parameter)
        {
          Tuple<string, string, System.Windows.Forms.DialogResult> t = ShowShippingFieldOptions(InspireStringEnums.InspireStringKeys.UserPreferencesSummaryShippingShipToInformation_V1601, UserPreference.ShippingTab_ShipToAccountOptions);
          if (t.Item3 != System.Windows.Forms.DialogResult.OK || (string.IsNullOrEmpty(t.Item1) && string.IsNullOrEmpty(t.Item2)))
                return;

            RaisePropertyChanged(() => ShipToAccountNumberOptions);
            IsDirty = true;
            // When only an entry was removed, the selection falls back to row 0 without searching.
            if (string.IsNullOrEmpty(t.Item1))
            {
                ShipToAccountNumberIndex = 0;
                RaisePropertyChanged(() => ShipToAccountNumberIndex);
                return;
            }

            ShipToAccountNumberIndex = 0;
            if (ShipToAccountNumberOptions != null)
            {
                for (int i = 0; i < ShipToAccountNumberOptions.Rows.Count; i++)
                {
                    DataRow row = ShipToAccountNumberOptions.Rows[i];
                    if (((string)row.ItemArray[0]).Equals(t.Item1))
                    {
                        ShipToAccountNumberIndex = i;
                        break;
                    }
                }
            }
            RaisePropertyChanged(() => ShipToAccountNumberIndex);
        }

        private void ExecuteUninstallUpdaterCommand(object parameter)
        {
            // When the uninstall reports success, the parent's ExecuteOK runs.
            if (UpdaterDirector.UninstallUpdater())
                _parent.ExecuteOK(null); // we are done
        }

        private bool CanExecuteUninstallUpdaterCommand(object o)
        {
            return UpdaterDirector.CanUninstallUpdater();
        }
        #endregion

        #region Renewal Code
        public bool IsRenewalCodeEnabled
        {
            get
            {
                return
                    UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.RenewalCode);
            }
        }

        public string CurrentExpirationDate
        {
            get 
            {
                // Only the date part, in the current culture's short date format.
                return RenewalCodeManager.Instance.RenewalDate.Date.ToShortDateString();
            }
        }

        public string CurrentRenewalCode
        {
            get 
            {
                return RenewalCodeManager.Instance.RenewalCode;
            }

        }
        public string RenewalCode
        {
            get { return _renewalCode; }
            // Not ORed into IsDirty, so typing a code alone does not mark the tab dirty.
            set { SetProperty(ref _renewalCode, value, () => RenewalCode); }
        }

        /// <summary>
        /// Gets or sets whether we're showing the "valid" text on the form instead of the "activate now" button.
        /// </summary>
        public bool ShowAcceptText
        {
            get { return _showAcceptText; }
            set { IsDirty |= SetProperty(ref _showAcceptText, value, () => ShowAcceptText); }
        }

        public string AccountNumber
        {
            get
            {
                // Returns the first column of the selected bill-to row in the sorted list. It
                // returns empty when there are no options or the index is out of range, which
                // includes the -1 set after each activation attempt.
                if (BillToAccountNumberOptions != null && BillToAccountNumberOptions.Rows != null)
                    if (BillToAccountNumberOptions.Rows.Count > BillToAccountNumberIndex && BillToAccountNumberIndex >= 0)
                        return BillToAccountNumberOptions.Rows[BillToAccountNumberIndex].ItemArray[0].ToString();    
                return string.Empty;
            }
        }

       

        public string InvalidMessage
        {
            get
            {
               
                // InvalidCode and Expired format a translated message with the manufacturer. None
                // and any other state yield an empty string.
                switch (RenewalCodeManager.Instance.WhyInvalid)
                { 
                    case InvalidState.InvalidCode:
                        return String.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RenewalCodeInvalidRenewalCodeMessage_V1616), ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer.ToString());
                               
                    case InvalidState.Expired:
                        return String.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RenewalCodeExpiredMessageBody_V1617), ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer.ToString());
                    
                   
                    case InvalidState.None:
                        return "";

                    default:
                        return "";
                }
            }
        }

        public string InstructionsText
        {
            get
            {
               return string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RenewalInstructionsText_V1618), ManufacturerInfos.Instance.InspireManufacturerInfo.ManufacturerName);
            }
        }

       /// <summary>
       /// Plain auto-property without change notification. It is announced explicitly wherever it
       /// changes, as in ExecuteActivate and Refresh.
       /// </summary>
       public bool IsValid
        {
            get;
            set;
        }


        /// <summary>
        /// Checks the typed code against the selected bill-to account number through the renewal
        /// code manager. A valid code is stored there and shows the accept text; an invalid one
        /// hides it. Either way the typed code is cleared and the bill-to selection is set to -1,
        /// so AccountNumber reads empty afterwards.
        /// </summary>
        private void ExecuteActivate(object parameter)
        {
            // Returns early only when both the code and the account number are empty. A code with
            // no account, or an account with no code, is still checked.
            if (string.IsNullOrEmpty(RenewalCode) && string.IsNullOrEmpty(AccountNumber)) return;

            if (RenewalCodeManager.Instance.IsValidRenewalCode(RenewalCode, AccountNumber))
            {
                RenewalCodeManager.Instance.RenewalCode = RenewalCode;
                IsValid = true;
                ShowAcceptText = true;
                RenewalCode = string.Empty;
              
            }
            else
            {
                IsValid = false;
                ShowAcceptText = false;
            }

            RenewalCode = string.Empty;
            BillToAccountNumberIndex = -1;
            // IsValid has no notifying setter and InvalidMessage is computed, so both are
            // announced here.
            RaisePropertyChanged(() => IsValid);
            RaisePropertyChanged(() => InvalidMessage);
            
        }

        #endregion

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        private void Refresh()
        {
            // Lets bindings re-read the two selections and the validity flag after values were
            // reloaded or options committed.
            RaisePropertyChanged(() => BillToAccountNumberIndex);
            RaisePropertyChanged(() => ShipToAccountNumberIndex);
 
            RaisePropertyChanged(() => IsValid);

        }

        #endregion

    }
}
