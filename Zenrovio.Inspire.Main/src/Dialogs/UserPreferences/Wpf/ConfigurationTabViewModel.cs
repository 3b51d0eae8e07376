using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument.Indicators;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;


namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
	public class ConfigurationTabViewModel : TabViewModelBase, IDataErrorInfo
	{
		#region Fields

		private const int TextToSpeechLanguageSet = 635;

		private GeneralTabUserPreferencesFacade _generalTabFacade;

		List<LanguagePair> _languageSets;

		private TargetAudienceLocalePreferences _targetAudienceLocalePrefs;

		#region Wireless Access

		private WirelessAccessUserPreferencesFacade _wirelessFacade;

		#region string fields

		string _regionSelectedValue;
		string _countrySelectedValue;
		string _targetAudienceSelectedValue;
		string _localeSelectedValue;
		string _inspireModeSelectedValue;
		string _selectedVoiceLanguage;
		private bool _enableRemoteCloudProgramming;
		#endregion

		#endregion

		#endregion


		public ConfigurationTabViewModel(UserPreferencesViewModel parent) :
			base(parent)
		{
			// the preferences in the Configuration tab are not related to logging in

			_generalTabFacade = new GeneralTabUserPreferencesFacade();

			_targetAudienceLocalePrefs = UserPreferencesManagerProxy.TargetAudienceLocalePrefs;

			_wirelessFacade = new WirelessAccessUserPreferencesFacade();

			Initialize();
		}


		public override string DisplayName
		{
			get { return UITranslator.GetString(InspireStringKeys.GENERAL_Configuration); }
		}


		public void Initialize()
		{
			// Order matters: region before country, country before audience, audience before
			// locale, because each setter refreshes the list that the next value is chosen from.
			RegionSelectedValue = _generalTabFacade.Region;

			InitializeCountry();

			TargetAudienceSelectedValue = _generalTabFacade.TargetAudience;

			// Set after the audience, because the audience setter replaces the locale with that
			// audience's default.
			LocaleSelectedValue = _generalTabFacade.Locale;

			// Written to the field, so loading the mode raises no change notification and does not
			// pass through the setter.
			_inspireModeSelectedValue = _generalTabFacade.InspireMode.ToString(CultureInfo.InvariantCulture);

			string voiceLanguage = new GeneralTabUserPreferencesFacade().VoiceLanguage;
			GetSelectedVoiceLanguageFromPreferences(voiceLanguage);

			EnableRemoteCloudProgramming = _generalTabFacade.EnableRemoteCloudProgramming;
		}


		private void InitializeCountry()
		{
			// During restore the setter runs so the audience, locale and wireless profile cascade
			// to defaults; on a normal load only the field is set, keeping the stored audience and
			// locale and the wireless profile untouched.
			if (_restoringToDefaults)
			{
				CountrySelectedValue = _generalTabFacade.Country;
				return;
			}

			_countrySelectedValue = _generalTabFacade.Country;

			// show the Country not what is in the json:
			RaisePropertyChanged(() => CountrySelectedValue);
		}


		/// <summary>
		/// Accepts either a numeric language ID or a language name; an unknown ID, an unknown name,
		/// or an empty value falls back to the default voice language.
		/// </summary>
		private void GetSelectedVoiceLanguageFromPreferences(string voiceLanguagePreference)
		{
			// _languageSets is loaded here and later read by ApplyChanges, so Initialize must have
			// run before any apply.
			_languageSets = LanguageSets.GetLanguageSetList(TextToSpeechLanguageSet);

			double languageID = 0.0;
			bool tryParse = Double.TryParse(voiceLanguagePreference, NumberStyles.Any, CultureInfo.InvariantCulture, out languageID);

			string voiceLanguage = string.Empty;
			if (tryParse)
			{
				// A parsed number with no matching ID leaves voiceLanguage empty, which sends
				// control to the default below.
				if (_languageSets.Any(X => X.ID == languageID))
				{
					voiceLanguage = _languageSets.FirstOrDefault(x => x.ID == languageID).Name;
				}
			}
			else
			{
				voiceLanguage = voiceLanguagePreference;
			}

			if (!string.IsNullOrEmpty(voiceLanguage) && VoiceLanguageOptions.Contains(voiceLanguage))
			{
				_selectedVoiceLanguage = voiceLanguage;
			}
			else
			{
				_selectedVoiceLanguage = LanguageSets.GetDefaultVoiceLanguage(TextToSpeechLanguageSet);
			}
		}

		public override bool ApplyChanges()
		{
			// normally enforced by UI, but restore to defaults does not enforce:
			if (!CheckCountry() || !CheckTargetAudience() || !CheckLocale())
			{
				return false;
			}


			bool targetAudienceOrLocaleChanged = false;
			// FirstOrDefault returns null when SelectedVoiceLanguage names no entry in
			// _languageSets, so reading ID requires that the selection came from
			// VoiceLanguageOptions.
			var voiceLanguageID = _languageSets.FirstOrDefault(x => x.Name == SelectedVoiceLanguage).ID;

			// Persist to file
			bool raisePreferencesChangedEvent = false;
			if (_generalTabFacade.Region != RegionSelectedValue)
			{
				_generalTabFacade.Region = RegionSelectedValue;
			}

			if (_generalTabFacade.Country != CountrySelectedValue)
			{
				_generalTabFacade.Country = CountrySelectedValue;
			}

			if (_generalTabFacade.TargetAudience != TargetAudienceSelectedValue)
			{
				_generalTabFacade.TargetAudience = TargetAudienceSelectedValue;
				raisePreferencesChangedEvent = true;
			}

			if (_generalTabFacade.Locale != LocaleSelectedValue)
			{
				_generalTabFacade.Locale = LocaleSelectedValue;
				raisePreferencesChangedEvent = true;
			}

			// The selected mode string is parsed with the invariant culture, matching how
			// Initialize formats InspireMode, so a round trip such as 2 to "2" to 2 compares
			// equal.
			if (_generalTabFacade.InspireMode != Int32.Parse(InspireModeSelectedValue, CultureInfo.InvariantCulture))
			{
				_generalTabFacade.InspireMode = Int32.Parse(InspireModeSelectedValue, CultureInfo.InvariantCulture);
			}

			if (_generalTabFacade.VoiceLanguage != voiceLanguageID.ToString(CultureInfo.InvariantCulture))
			{
				_generalTabFacade.VoiceLanguage = voiceLanguageID.ToString(CultureInfo.InvariantCulture);
			}

			if (_generalTabFacade.EnableRemoteCloudProgramming != EnableRemoteCloudProgramming)
			{
				// Only the target audience, locale and remote cloud programming changes force a
				// property store update after the commit; region, country, mode and voice changes
				// are persisted without it.
				_generalTabFacade.EnableRemoteCloudProgramming = EnableRemoteCloudProgramming;
				raisePreferencesChangedEvent = true;
			}

			// Commit runs before UpdateInspirePropertyStore, so the store is refreshed from values
			// that have already been saved.
			UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);

			if (raisePreferencesChangedEvent)
			{
				_generalTabFacade.UpdateInspirePropertyStore();
			}

			return true;
		}


		public override void RestoreToDefaults()
		{
			try
			{
				_restoringToDefaults = true;

				// set all the View properties to default
				Initialize();

				// Inspire Mode is not showig the default if "Restore to Defaults" is clicked
				// rather it is showing the initial value when Inspire was open. 
				// need to set it manually
				_inspireModeSelectedValue = _generalTabFacade.InspireMode.ToString(CultureInfo.InvariantCulture);
				// Notified explicitly because the field was set directly, which bypasses the
				// setter.
				RaisePropertyChanged(() => InspireModeSelectedValue);
			}
			finally
			{
				// Cleared in finally so an exception during Initialize cannot leave later country
				// loads in restore mode.
				_restoringToDefaults = false;
			}
		}


		public override UserPreferenceTab UserPreferenceType
		{
			get { return UserPreferenceTab.Configuration; }
		}


		#region Region

		/// <summary>
		/// The Region DataTable.
		/// </summary>
		public DataTable RegionDataTable
		{
			get
			{
				return _targetAudienceLocalePrefs.RegionOptions;
			}
		}

		/// <summary>
		/// The current Region.
		/// </summary>
		public string RegionSelectedValue
		{
			get
			{
				return _regionSelectedValue;
			}
			set
			{
				SetProperty(ref _regionSelectedValue, value, () => RegionSelectedValue);

				// The country list depends on the region, so both it and the country selection are
				// re-announced when the region changes.
				RaisePropertyChanged(() => CountryDataTable);
				RaisePropertyChanged(() => CountrySelectedValue);

				IsDirty = true;
			}
		}

		#endregion

		#region Country

		/// <summary>
		/// The Country DataTable.
		/// Valid Region must be selected before calling this
		/// </summary>
		public DataTable CountryDataTable
		{
			get
			{
				return _targetAudienceLocalePrefs.GetCountryOptions(_regionSelectedValue);
			}
		}

		/// <summary>
		/// The current Country.
		/// </summary>
		public string CountrySelectedValue
		{
			get
			{
				return _countrySelectedValue;
			}
			set
			{
				// Setting the country cascades: the audience list is refreshed, the wireless
				// profile is reset, and a single-entry audience list is selected automatically,
				// which in turn resets the locale.
				SetProperty(ref _countrySelectedValue, value, () => CountrySelectedValue);

				// the TargetAudience and Locale depend on Country changing:
				RaisePropertyChanged(() => TargetAudiences);
				RaisePropertyChanged(() => TargetAudienceSelectedValue);

				// this will happen whenever the user changes the Country
				// need to reset wireless profile value so that the default into the Model is 
				// Zero (Use Locale Default)
				_parent.WirelessTabViewModel.WirelessProfile = RFProfileLocales.Automatic;

				// if there is only one item in the list, default the TargetAudience to it (was the rule in inspire3)
				ObservableCollection<TargetAudienceOrLocale> audiences = this.TargetAudiences;
				if (audiences.Count == 1)
				{
					// Assigning through the property, not the field, so the locale list and
					// default locale follow the automatic choice.
					TargetAudienceSelectedValue = audiences[0].Name;
				}

				IsDirty = true;
			}
		}

		internal bool CheckCountry()
		{
			if (string.IsNullOrEmpty(CountrySelectedValue))
			{
				string msg = UITranslator.GetString(InspireStringKeys.GENERAL_Youmustselectavalidvalue) + " " + UITranslator.GetString(InspireStringKeys.GENERAL_Country);

				SimpleCustomWpfMessageBox.Show(msg, UITranslator.GetString(InspireStringKeys.Control_Country), MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
				return false;
			}

			return true;
		}


		#endregion

		#region Target Audience

		/// <summary>
		/// The TargetAudience list.
		/// Valid Country must be selected before calling this
		/// </summary>
		public ObservableCollection<TargetAudienceOrLocale> TargetAudiences
		{
			get
			{
				bool filterTargetAudiences;
				// The setting is read on every access, so each country change rebuilds a new
				// collection rather than updating a bound one.
				if (!Boolean.TryParse(SDKAppSettings.GetAppSettingFromAnywhere("FilterTargetAudiences"), out filterTargetAudiences))
				{
					// A missing or unparsable setting counts as true, so audiences are filtered by
					// country unless the setting is explicitly false.
					filterTargetAudiences = true;
				}

				// With no country selected the full audience list is returned whatever the setting
				// says.
				return new ObservableCollection<TargetAudienceOrLocale>

					(string.IsNullOrEmpty(CountrySelectedValue) || !filterTargetAudiences
						? _targetAudienceLocalePrefs.GetTargetAudienceList()
						: _targetAudienceLocalePrefs.GetTargetAudienceList(CountrySelectedValue));
			}
		}

		/// <summary>
		/// The current TargetAudience.
		/// </summary>
		public string TargetAudienceSelectedValue
		{
			get
			{
				return _targetAudienceSelectedValue;
			}
			set
			{
				SetProperty(ref _targetAudienceSelectedValue, value, () => TargetAudienceSelectedValue);

				// Locale is dependant on TargetAudience:
				RaisePropertyChanged(() => LocaleDataTable);
				// An empty audience leaves the previous locale in the field; only a non-empty
				// audience replaces it with that audience's default.
				if (!String.IsNullOrEmpty(_targetAudienceSelectedValue))
				{
					// after the data table is bound, we must set the view property: _localeSelectedValue:
					_localeSelectedValue = _targetAudienceLocalePrefs.GetDefaultLocale(_targetAudienceSelectedValue);
				}
				RaisePropertyChanged(() => LocaleSelectedValue);

				RaisePropertyChanged(() => RemoteCloudProgrammingSupported);

				IsDirty = true;
			}
		}

		internal bool CheckTargetAudience()
		{
			if (string.IsNullOrEmpty(TargetAudienceSelectedValue))
			{
				SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.GENERAL_SelectLocaleToContinue), UITranslator.GetString(InspireStringKeys.GENERAL_SelectLocale), MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
				return false;
			}

			return true;
		}


		#endregion

		#region LocaleSelectedValue

		/// <summary>
		/// The Locale list
		/// Valid TargetAudience must be selected before calling this
		/// </summary>
		public DataTable LocaleDataTable
		{
			get
			{
				return _targetAudienceLocalePrefs.GetLocaleOptions(_targetAudienceSelectedValue);
			}
		}

		/// <summary>
		/// The current Locale.
		/// </summary>
		public string LocaleSelectedValue
		{
			get
			{
				return _localeSelectedValue;
			}
			set
			{
				SetProperty(ref _localeSelectedValue, value, () => LocaleSelectedValue);

				IsDirty = true;
			}
		}


		#region Validation

		internal bool CheckLocale()
		{
			if (string.IsNullOrEmpty(LocaleSelectedValue))
			{
				SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.GENERAL_SelectRegionToContinue), UITranslator.GetString(InspireStringKeys.GENERAL_SelectRegion), MessageBoxButtons.OK, CustomMessageBoxIcon.Exclamation);
				return false;
			}
			return true;
		}

		#endregion

		#endregion

		#region Inspire Mode

		/// <summary>
		/// The inspire modes
		/// </summary>
		public DataTable InspireModeDataTable
		{
			get
			{
				return _generalTabFacade.InspireModeOptions;
			}
		}

		/// <summary>
		/// The current inspire mode.
		/// </summary>
		public string InspireModeSelectedValue
		{
			get
			{
				return _inspireModeSelectedValue;
			}
			set
			{
				SetProperty(ref _inspireModeSelectedValue, value, () => InspireModeSelectedValue);

				IsDirty = true;
			}
		}
		#endregion

		#region Default Voice Data Table
		/// <summary>
		/// The Voice Language list.
		/// </summary>
		public IEnumerable<string> VoiceLanguageOptions
		{
			get
			{
				string[] voiceLanguageOptions = LanguageSets.GetLanguageSets(TextToSpeechLanguageSet);
				// Sorted so the options appear in alphabetical order; the lookup by name in
				// ApplyChanges does not depend on this order.
				Array.Sort(voiceLanguageOptions);

				var options = voiceLanguageOptions.ToList();
				return options;
			}
		}

		/// <summary>
		/// The current selected Voice Language.
		/// </summary>
		public string SelectedVoiceLanguage
		{
			get
			{
				return _selectedVoiceLanguage;
			}
			set
			{
				SetProperty(ref _selectedVoiceLanguage, value, () => SelectedVoiceLanguage);

				IsDirty = true;
			}
		}


		#endregion

		#region Wireless Access

		/// <summary>
		/// Gets or sets a value indicating whether remote cloud programming is enabled.
		/// </summary>
		public bool EnableRemoteCloudProgramming
		{
			get { return _enableRemoteCloudProgramming; }
			set
			{
				SetProperty(ref _enableRemoteCloudProgramming, value, () => EnableRemoteCloudProgramming);
				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether remote cloud programming is supported.
		/// </summary>
		public bool RemoteCloudProgrammingSupported
		{
			get { return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.RemoteCloudProgramming); }
		}

		#endregion

		#region IDataErrorInfo Members

		public string Error
		{
			get { return string.Empty; }
		}

		public string this[string propertyName]
		{
			get
			{
				switch (propertyName)
				{
					case "CountrySelectedValue":
						if (!string.IsNullOrEmpty(CountrySelectedValue))
						{
							return string.Empty;
						}
						return UITranslator.GetString(InspireStringKeys.GENERAL_Youmustselectavalue);

					case "TargetAudienceSelectedValue":
						// Only reports a missing audience once a country exists, so errors appear
						// one step at a time.
						if (string.IsNullOrEmpty(CountrySelectedValue) || !string.IsNullOrEmpty(TargetAudienceSelectedValue))
						{
							return string.Empty;
						}
						return UITranslator.GetString(InspireStringKeys.GENERAL_SelectLocale);

					case "LocaleSelectedValue":
						// Likewise, a missing locale is reported only after both country and
						// audience are chosen.
						if (string.IsNullOrEmpty(CountrySelectedValue) || string.IsNullOrEmpty(TargetAudienceSelectedValue) || !string.IsNullOrEmpty(LocaleSelectedValue))
						{
							return string.Empty;
						}
						return UITranslator.GetString(InspireStringKeys.GENERAL_SelectRegion);

					default:
						return string.Empty;
				}
			}
		}

		#endregion
	}
}
