using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// View Model to select the Target Audience and Locale
    /// </summary>
    public class TargetAudienceAndLocaleViewModel : INotifyPropertyChanged
    {
        private string _state;
        private bool _hasLastStepOnly;
        private string _selectedRegion;
        private string _selectedCountry;
        private TargetAudienceOrLocale _SelectedTargetAudience;
        private TargetAudienceOrLocale _SelectedLocale;
        private string _billToNumber;
        private string _shipToNumber;
        private DelegateCommand _selectRegionCommand;
        private DelegateCommand _selectCountryCommand;
        private DelegateCommand _backCommand;
        private DelegateCommand _okCommand;
        private readonly Action _okAction;
        private DelegateCommand _navigateToChooseYourRegionCommand;
        private DelegateCommand _navigateToChooseYourCountryCommand;
        private DelegateCommand showInfoPopupCommand;
        private bool showInfoPopup;

        /// <summary>
        /// Initializes a new instance of <see cref="TargetAudienceAndLocaleViewModel"/> class.
        /// </summary>
        public TargetAudienceAndLocaleViewModel(Action okAction)
        {
            _okAction = okAction;
            _selectRegionCommand = new DelegateCommand(ExecuteSelectRegion);
            _selectCountryCommand = new DelegateCommand(ExecuteSelectCountry);
            _backCommand = new DelegateCommand(ExecuteBack, CanExecuteBack);
            _okCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);
            _navigateToChooseYourRegionCommand = new DelegateCommand(ExecuteNavigateToChooseYourRegion);
            _navigateToChooseYourCountryCommand = new DelegateCommand(ExecuteNavigateToChooseYourCountry);

            // Fills TargetAudiences and Locales before any property is read; with no country
            // selected yet, the list comes from the overload without a country.
            RefreshTargetAudiences();

            // Starts on the region step, then skips steps that offer only one choice. For example,
            // one region with one country goes straight to the last step.
            State = "ChooseYourRegionStep";
            Regions = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetRegionList();
            if (Regions.Count == 1)
            {
                // Setting the region loads Countries, which the check below depends on.
                SelectedRegion = Regions[0];
                if (Countries.Count == 1)
                {
                    SelectedCountry = Countries[0];
                    State = "ChooseYourTargetAudienceLocaleStep";
                    // Marks that region and country were both chosen automatically, so only the
                    // final page has anything to choose.
                    HasLastStepOnly = true;
                }
                else
                {
                    State = "ChooseYourCountryStep";
                }
            }
        }

        /// <summary>
        /// Gets the current state of the view model
        /// </summary>
        public string State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    OnPropertyChanged("State");
                    // Back is disabled only on the region step, so its availability must be
                    // re-evaluated on every step change.
                    _backCommand.FireCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets whether the only single page must be shown
        /// </summary>
        public bool HasLastStepOnly
        {
            get { return _hasLastStepOnly; }
            set
            {
                if (_hasLastStepOnly != value)
                {
                    _hasLastStepOnly = value;
                    OnPropertyChanged("HasLastStepOnly");
                }
            }
        }

        /// <summary>
        /// List of regions
        /// </summary>
        public List<string> Regions { get; private set; }

        /// <summary>
        /// Selected region
        /// </summary>
        public string SelectedRegion
        {
            get { return _selectedRegion; }
            set
            {
                if (_selectedRegion != value)
                {
                    _selectedRegion = value;
                    // Countries is refreshed before either notification, so bindings see the new
                    // list when they react to SelectedRegion.
                    Countries = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCountryList(_selectedRegion);
                    OnPropertyChanged("SelectedRegion");
                    OnPropertyChanged("Countries");
                }
            }
        }

        /// <summary>
        /// List of countries from selected region
        /// </summary>
        public List<string> Countries { get; private set; }

        /// <summary>
        /// Selected country
        /// </summary>
        public string SelectedCountry
        {
            get { return _selectedCountry; }
            set
            {
                if (_selectedCountry != value)
                {
                    _selectedCountry = value;
                    // Changing the country rebuilds both audience and locale lists, which drops
                    // any earlier choice from the view.
                    RefreshTargetAudiences();
                    OnPropertyChanged("SelectedCountry");
                }
            }
        }

        /// <summary>
        /// List of target audiences
        /// </summary>
        public ObservableCollection<TargetAudienceOrLocale> TargetAudiences { get; private set; }

        private void RefreshTargetAudiences()
        {
            // An empty or null country falls back to the full audience list rather than a
            // per-country one.
            List<TargetAudienceOrLocale> targetAudiences = string.IsNullOrEmpty(SelectedCountry) ? UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetTargetAudienceList() : UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetTargetAudienceList(SelectedCountry);
            // New collection instances replace the old ones, so bindings must be told through the
            // change notification and not through collection events.
            TargetAudiences = new ObservableCollection<TargetAudienceOrLocale>();
            OnPropertyChanged("TargetAudiences");

            // Locales is recreated here so RefreshLocales can always call Clear on it without a
            // null check.
            Locales = new ObservableCollection<TargetAudienceOrLocale>();
            OnPropertyChanged("Locales");

            foreach (TargetAudienceOrLocale targetAudience in targetAudiences)
            {
                TargetAudiences.Add(targetAudience);
            }
            if (TargetAudiences.Count == 1)
            {
                // A single audience is picked automatically, which in turn fills locales and may
                // auto-pick a locale too.
                SelectedTargetAudience = TargetAudiences[0];
            }
        }

        /// <summary>
        /// Selected target audience
        /// </summary>
        public TargetAudienceOrLocale SelectedTargetAudience
        {
            get { return _SelectedTargetAudience; }
            set
            {
                if (_SelectedTargetAudience != value)
                {
                    _SelectedTargetAudience = value;
                    // Locales follow the audience; a null audience leaves the locale list empty.
                    RefreshLocales(_SelectedTargetAudience);
                    OnPropertyChanged("SelectedTargetAudience");
                    // OK requires both an audience and a locale, so it is re-evaluated whenever
                    // either changes.
                    _okCommand.FireCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// List of locales
        /// </summary>
        public ObservableCollection<TargetAudienceOrLocale> Locales { get; private set; }

        private void RefreshLocales(TargetAudienceOrLocale targetAudience)
        {
            // The locale list is emptied and SelectedLocale is cleared; it is set again only when
            // exactly one new locale is found.
            Locales.Clear();
            SelectedLocale = null;
            if (targetAudience == null)
                return;
            foreach (TargetAudienceOrLocale locale in UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetLocaleList(targetAudience.Name))
            {
                Locales.Add(locale);
            }
            if (Locales.Count == 1)
            {
                SelectedLocale = Locales[0];
            }
        }

        /// <summary>
        /// Selected locale
        /// </summary>
        public TargetAudienceOrLocale SelectedLocale
        {
            get { return _SelectedLocale; }
            set
            {
                if (_SelectedLocale != value)
                {
                    _SelectedLocale = value;
                    OnPropertyChanged("SelectedLocale");
                    _okCommand.FireCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the bill to account number of the client
        /// </summary>
        public string BillToNumber
        {
            get { return _billToNumber; }
            set
            {
                if (_billToNumber != value)
                {
                    _billToNumber = value;
                    OnPropertyChanged("BillToNumber");
                }
            }
        }

        /// <summary>
        /// Gets ability to use BillToNumber
        /// </summary>
        public bool BillToNumberAvailable
        {
            // Evaluated on every read; no change notification is raised for it.
            get { return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.InspireSetupBillingNumber); }
        }

        /// <summary>
        /// Gets or sets the ship to account number of the client
        /// </summary>
        public string ShipToNumber
        {
            get { return _shipToNumber; }
            set
            {
                if (_shipToNumber != value)
                {
                    _shipToNumber = value;
                    OnPropertyChanged("ShipToNumber");
                }
            }
        }

        /// <summary>
        /// Gets ability to use ShipToNumber
        /// </summary>
        public bool ShipToNumberAvailable
        {
            get { return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.InspireSetupAccountNumber); }
        }

        /// <summary>
        /// Command to select region
        /// </summary>
        public ICommand SelectRegionCommand { get { return _selectRegionCommand; } }
        private void ExecuteSelectRegion(object o)
        {
            // The command parameter must be a string region name; any other type throws here.
            SelectedRegion = (string)o;
            State = "ChooseYourCountryStep";
        }

        /// <summary>
        /// Command to select country
        /// </summary>
        public ICommand SelectCountryCommand { get { return _selectCountryCommand; } }
        private void ExecuteSelectCountry(object o)
        {
            SelectedCountry = (string)o;
            State = "ChooseYourTargetAudienceLocaleStep";
        }

        /// <summary>
        /// Command to go back a step
        /// </summary>
        public ICommand BackCommand { get { return _backCommand; } }
        private bool CanExecuteBack(object o)
        {
            //return true if not on first step where back is not allowed
            return State != "ChooseYourRegionStep";
        }
        private void ExecuteBack(object o)
        {
            // The region step has no branch, so Back does nothing there, matching CanExecuteBack.
            if (State == "ChooseYourCountryStep")
                ExecuteNavigateToChooseYourRegion(o);
            else if (State == "ChooseYourTargetAudienceLocaleStep")
                ExecuteNavigateToChooseYourCountry(o);
        }

        /// <summary>
        /// Command to confirm the selected target audience and locale
        /// </summary>
        public ICommand OkCommand { get { return _okCommand; } }
        private bool CanExecuteOk(object o)
        {
            // Both selections are required; the bill-to and ship-to numbers are optional.
            return SelectedTargetAudience != null && SelectedLocale != null;
        }
        private void ExecuteOk(object o)
        {
            // The caller's action decides what happens on confirmation; this view model does not
            // store the selection itself.
            _okAction();
        }

        /// <summary>
        /// Command to navigate to ChooseYourRegionStep
        /// </summary>
        public ICommand NavigateToChooseYourRegionCommand { get { return _navigateToChooseYourRegionCommand; } }
        private void ExecuteNavigateToChooseYourRegion(object o)
        {
            // The country is cleared before the region, so the audience list is rebuilt unfiltered
            // before the country list changes.
            SelectedCountry = null;
            SelectedRegion = null;
            State = "ChooseYourRegionStep";
        }

        /// <summary>
        /// Command to navigate to ChooseYourCountryStep
        /// </summary>
        public ICommand NavigateToChooseYourCountryCommand { get { return _navigateToChooseYourCountryCommand; } }
        private void ExecuteNavigateToChooseYourCountry(object o)
        {
            // Clearing the country keeps the region and its country list, but resets the audience
            // and locale lists to the unfiltered set.
            SelectedCountry = null;
            State = "ChooseYourCountryStep";
        }

        /// <summary>
        /// Command to show the informational popup
        /// </summary>
        public DelegateCommand ShowInfoPopupCommand
        {
            get
            {
                if (showInfoPopupCommand == null)
                    showInfoPopupCommand = new DelegateCommand(_ => ShowInfoPopup = true);

                return showInfoPopupCommand;
            }
        }

        /// <summary>
        /// Gets or sets whether the popup should show or not
        /// </summary>
        public bool ShowInfoPopup
        {
            get { return showInfoPopup; }
            set
            {
                if (showInfoPopup != value)
                {
                    showInfoPopup = value;
                    OnPropertyChanged("ShowInfoPopup");
                }
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised whenever a property on this view model changes..
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises an indication that the named property has changed..
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion //INotifyPropertyChanged Members
    }
}
