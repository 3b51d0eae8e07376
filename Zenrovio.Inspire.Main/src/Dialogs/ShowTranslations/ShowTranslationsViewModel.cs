/*
 * Builds a flat list of target-audience/locale pairs from the user preferences once, at
 * construction. Selecting a pair sets the global translation context to that audience and locale.
 */
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Translation;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Inspire.Main.Dialogs.ShowTranslations
{
	public class ShowTranslationsViewModel
	{
		private TargetAudienceLocalePreferences _targetAudienceLocalePreferences;
		private List<TargetAudienceLocale> _targetAudienceLocales;
		private TargetAudienceLocale _selectedItem;

		public ShowTranslationsViewModel()
		{
			this._targetAudienceLocalePreferences = UserPreferencesManagerProxy.TargetAudienceLocalePrefs;
			this.LoadTargetAudienceData();
		}

		/// <summary>
		/// Pairs are added audience by audience, in list order. For example, two audiences with 3
		/// and 2 locales give 5 entries. The list is created on the first locale, so it stays null
		/// if no audience has any locale.
		/// </summary>
		private void LoadTargetAudienceData()
		{
			List<TargetAudienceOrLocale> targetAudienceList = this._targetAudienceLocalePreferences.GetTargetAudienceList();
			foreach (TargetAudienceOrLocale targetAudience in targetAudienceList)
			{
				List<TargetAudienceOrLocale> locales = this._targetAudienceLocalePreferences.GetLocaleList(targetAudience.Name);
				foreach (TargetAudienceOrLocale locale in locales)
				{
					if (this._targetAudienceLocales == null)
					{
						this._targetAudienceLocales = new List<TargetAudienceLocale>();
					}
					this._targetAudienceLocales.Add(new TargetAudienceLocale(targetAudience, locale));
				}
			}
		}

		public List<TargetAudienceLocale> TargetAudienceLocales
		{
			get { return this._targetAudienceLocales; }
		}

		/// <summary>
		/// SetContext is called only when a different item reference is assigned; reselecting the
		/// current item does nothing.
		/// </summary>
		public TargetAudienceLocale SelectedItem
		{
			get { return this._selectedItem; }
			set
			{
				if (this._selectedItem != value)
				{
					this._selectedItem = value;
					TranslationManager.SetContext(this._selectedItem.TargetAudience.Name, this._selectedItem.Locale.Name);
				}
			}
		}
	}
	/// <summary>
	/// Immutable pairing of an audience and a locale. DisplayText joins their descriptions as
	/// "audience / locale" for display in a list.
	/// </summary>
	public class TargetAudienceLocale
	{
		private TargetAudienceOrLocale _targetAudience;
		private TargetAudienceOrLocale _locale;

		public TargetAudienceLocale(TargetAudienceOrLocale targetAudience, TargetAudienceOrLocale locale)
		{
			this._targetAudience = targetAudience;
			this._locale = locale;
		}

		public string DisplayText
		{
			get
			{
				return string.Format(CultureInfo.CurrentCulture, "{0} / {1}", this._targetAudience.Description, this._locale.Description);
			}
		}

		public TargetAudienceOrLocale TargetAudience
		{
			get { return this._targetAudience; }
		}

		public TargetAudienceOrLocale Locale
		{
			get { return this._locale; }
		}
	}
}
