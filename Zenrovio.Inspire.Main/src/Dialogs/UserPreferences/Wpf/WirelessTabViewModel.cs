/*
 * Backs the wireless tab. It loads the ignored serial numbers and RF profile from
 * WirelessTabUserPreferencesFacade and the toast patient-name setting from
 * GeneralTabUserPreferencesFacade. The add and remove commands and the property setters edit these
 * values and mark the tab dirty, and ApplyChanges writes back only the values that differ, then
 * commits pending updates. ActiveWirelessProfileText resolves the Automatic profile from the
 * Configuration tab's region and country, and it is re-raised when the General tab reports a
 * region or country change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.WaveForm;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    using ICommand = System.Windows.Input.ICommand;
    public class WirelessTabViewModel : TabViewModelBase
    {
        #region variables
        private WirelessTabUserPreferencesFacade _wirelessTabUserPreferencesFacade;
        private GeneralTabUserPreferencesFacade _generalTabUserPreferencesFacade;
        private string _serialNumber;
        private string _ignoreSerialNumberSelected;
        private bool _showPatientNamesInToastSelected;
        private RFProfileLocales _wirelessProfile;
        #endregion

        #region public properties
        public ICommand AddSerialNumberCommand { get; private set; }
        public ICommand RemoveSerialNumberCommand { get; private set; }
        #endregion

        /// <summary>
        /// The facades must exist before Initialize reads them, and the parent's
        /// GeneralTabViewModel must already be built because its PropertyChanged is subscribed
        /// here.
        /// </summary>
        public WirelessTabViewModel(UserPreferencesViewModel parent)
            : base(parent)
        {
            _wirelessTabUserPreferencesFacade = new WirelessTabUserPreferencesFacade();
            _generalTabUserPreferencesFacade = new GeneralTabUserPreferencesFacade();
            AddSerialNumberCommand = new DelegateCommand(ExecuteAddSerialNumber);
            RemoveSerialNumberCommand = new DelegateCommand(ExecuteRemoveSerialNumber);
            Initialize();
            _parent.GeneralTabViewModel.PropertyChanged += new PropertyChangedEventHandler(GeneralTabViewModel_PropertyChanged);
        }

        private void GeneralTabViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as literal strings, so renaming either property in the
            // General tab silently stops these refreshes.
            if (e.PropertyName == "RegionSelectedValue" || e.PropertyName == "CountrySelectedValue")
            {
                RaisePropertyChanged(() => ActiveWirelessProfileText);
            }
        }

        public override bool ApplyChanges()
        {
            // The != operator on arrays compares references, not contents; the add and remove
            // commands always build a new array, so any edit made through them is written back.
            if (_wirelessTabUserPreferencesFacade.IgnoreSerialNumberList != IgnoreSerialNumberList)
            {
                _wirelessTabUserPreferencesFacade.IgnoreSerialNumberList = IgnoreSerialNumberList;
            }
            if(_wirelessTabUserPreferencesFacade.CurrentRFLocale != WirelessProfile)
            {
                _wirelessTabUserPreferencesFacade.CurrentRFLocale = WirelessProfile;
            }
            // Saving Show Patient name in toast notification
            if (_generalTabUserPreferencesFacade.ShowPatientNamesInToast != ShowPatientNamesInToastSelected)
            {
                _generalTabUserPreferencesFacade.ShowPatientNamesInToast = ShowPatientNamesInToastSelected;
            }

            // Commits at once rather than leaving it to the parent, so whatever is pending in the
            // manager at this point is committed even if a later tab's ApplyChanges fails; this
            // method always reports success.
            UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);
            return true;
        }

        #region Action Methods
        /// <summary>
        /// The WirelessProfile and ShowPatientNamesInToastSelected setters set IsDirty to true, so
        /// loading values through them marks the tab dirty.
        /// </summary>
        public void Initialize()
        {
            IgnoreSerialNumberList = _wirelessTabUserPreferencesFacade.IgnoreSerialNumberList;
            WirelessProfile = _wirelessTabUserPreferencesFacade.CurrentRFLocale;
            ShowPatientNamesInToastSelected = _generalTabUserPreferencesFacade.ShowPatientNamesInToast;
            // An empty property name tells WPF bindings that every property changed; this is
            // needed because IgnoreSerialNumberList raises no notice of its own.
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// The parent resets the manager before calling this, so this simply reloads whatever the
        /// facades report afterwards.
        /// </summary>
        public override void RestoreToDefaults()
        {
            Initialize();
        }

        /// <summary>
        /// IgnoreSerialNumberList must not be null, because the ArrayList constructor throws on
        /// null; a serial number already in the list (exact, case-sensitive match) leaves both the
        /// list and the dirty flag untouched.
        /// </summary>
        private void ExecuteAddSerialNumber(object parameter)
        {
            ArrayList serialNumbers = new ArrayList(IgnoreSerialNumberList);
            if (serialNumbers.Contains(SerialNumber))
            {
                return;
            }

            serialNumbers.Add(SerialNumber);
            // Cast followed by ToArray yields a fresh array, which ApplyChanges detects as a
            // change by reference.
            IgnoreSerialNumberList = serialNumbers.Cast<string>().ToArray();

            //Clear the text box
            SerialNumber = string.Empty;
            OnPropertyChanged(string.Empty);
            IsDirty = true;
        }

        private void ExecuteRemoveSerialNumber(object parameter)
        {
            ArrayList serialNumbers = new ArrayList(IgnoreSerialNumberList);
            // Remove drops only the first equal entry and does nothing if the selection matches
            // none, yet the list is still replaced and the tab marked dirty.
            serialNumbers.Remove(IgnoreSerialNumberSelected);
            IgnoreSerialNumberList = serialNumbers.Cast<string>().ToArray();

            //Clear the Display listbox
            IgnoreSerialNumberSelected = string.Empty;
            OnPropertyChanged(string.Empty);
            IsDirty = true;
        }
        #endregion

        #region public properties
        public override string DisplayName
        {
            get { return UITranslator.GetString(InspireStringKeys.STR_INSPIRE_USER_PREFERENCES_WIRELESS_TAB); }
        }

        public override UserPreferenceTab UserPreferenceType
        {
            get
            {
                return UserPreferenceTab.Wireless;
            }
        }

        public string[] IgnoreSerialNumberList
        {
            get;
            set;
        }

        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                SetProperty(ref _serialNumber, value, () => SerialNumber);                
            }
        }       
       
        public string IgnoreSerialNumberSelected
        {
            get
            {
                return _ignoreSerialNumberSelected;
            }
            set
            {
                SetProperty(ref _ignoreSerialNumberSelected, value, () => IgnoreSerialNumberSelected);
            }
        }
        
        public bool ShowPatientNamesInToastSelected
        {
            get
            {
                return _showPatientNamesInToastSelected;
            }
            set
            {
                SetProperty(ref _showPatientNamesInToastSelected, value, () => ShowPatientNamesInToastSelected);
                IsDirty = true;
            }
        }

        public bool IsWirelessProfileSupported
        {
            get
            {
                return UITranslator.Context.targetAudience != "Pelvitix";
            }
        }

        public KeyValuePair<RFProfileLocales, string>[] WirelessProfiles
        {
            get
            {
                // Pairs of locale and display text, the shape that
                // RFProfileLocalesArrayToStringArrayConverter expects.
                return _wirelessTabUserPreferencesFacade.RFProfileList;
            }
        }

        public RFProfileLocales WirelessProfile
        {
            get
            {
                return _wirelessProfile;
            }
            set
            {
                SetProperty(ref _wirelessProfile, value, () => WirelessProfile);
                IsDirty = true;
                RaisePropertyChanged(() => ActiveWirelessProfileText);
            }
        }

        /// <summary>
        /// Empty unless the profile is Automatic and the Locale table has a row for the region and
        /// country. When both hold, the first matching row's RFLocale text is parsed into an
        /// RFProfileLocales value, mapped to its display text and formatted together with the
        /// country. Enum.Parse throws on text it can't parse.
        /// </summary>
        public string ActiveWirelessProfileText
        {
            get
            {
                string activeWirelessProfileString = string.Empty;
                if (WirelessProfile == RFProfileLocales.Automatic)
                {
                    // Builds a DataTable filter expression; for example, region Europe and country
                    // Côte d'Ivoire give Region = 'Europe' AND Country = 'Côte d''Ivoire'.
                    string wirelessProfileQueryString = string.Format(CultureInfo.InvariantCulture, "Region = '{0}' AND Country = '{1}'", EscapeFilterValue(_parent.ConfigurationTabViewModel.RegionSelectedValue), EscapeFilterValue(_parent.ConfigurationTabViewModel.CountrySelectedValue));
                    System.Data.DataRow[] activeWirelessProfile = RFProfileConfig.Default.RFProfileDataSet.Tables["Locale"].Select(wirelessProfileQueryString);
                    if (activeWirelessProfile.Length > 0)
                        activeWirelessProfileString = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.STR_INSPIRE_USER_PREFERENCES_WIRELESS_A_PROFILE_WILL_BE_USED), _wirelessTabUserPreferencesFacade.ProfileToStringMap[(RFProfileLocales)Enum.Parse(typeof(RFProfileLocales), activeWirelessProfile.First()["RFLocale"].ToString())], _parent.ConfigurationTabViewModel.CountrySelectedValue);
                }
                return activeWirelessProfileString;
            }
        }
        

        public bool CanAddSerialNumber
        {
            get
            {
                // False when the list is null; it is still true at 11 entries, so one more add is
                // allowed and reaches 12, after which it turns false.
                return (IgnoreSerialNumberList != null) && (IgnoreSerialNumberList.Length < 12);
            }
        }
        #endregion

        private static string EscapeFilterValue(object value)
        {
            // Convert.ToString turns null into an empty string, and doubling single quotes is how
            // DataTable filter strings embed a quote inside a literal.
            return System.Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''");
        }
    }
}
