/*
 * Builds the language choice for a custom print dialog, but only for the manufacturers listed
 * below; for any other it returns null. It goes through every target audience in the user
 * preferences and each locale listed for that audience. A locale is kept only if it is in the
 * allowed set below and has not been added yet, and each kept locale gets a translated display
 * name. The entry whose locale matches the general-tab locale preference becomes the default. Each
 * item reports its audience and locale as a comma-joined tracking string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.UserPreferences; 
using System.Globalization;


namespace Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog
{
    internal static class DeviceGuideLanguageOptionFactory
    {
        /// <summary>
        /// The current manufacturer must match one of these names exactly, because the default
        /// HashSet comparer is case-sensitive.
        /// </summary>
        private static HashSet<string> _availableManufacturers =
            new HashSet<string>(new[] { "Zenrovio",
                                       "Audibel", 
                                       "NuEar", 
                                       "SyleDor" });

        /// <summary>
        /// Allowed locale codes, also matched case-sensitively, so "zh-CN" would not match "zh-cn".
        /// Every code here has its own case in GetWrittenLaguageText.
        /// </summary>
        private static HashSet<string> _availableLocales = new HashSet<string>(
            new[] {"en", "es", "bg", "zh-cn", "zh-tw", "da", "cs", "nl", "fi", "fr", "de", "el", "hu", "id", "it",
                "ja", "ko", "no","pl", "pt", "ru", "sv", "th", "tr" });

        internal static ListReportOption<LanguageListItem> BuildPrintLanguageReportOption()
        {

            // Callers must be ready for null, which means no print-language option is shown for
            // this manufacturer.
            if (!_availableManufacturers.Contains(PFSVersionManager.Instance.Manufacturer))
                return null;

            var sourceCollection = new ObservableCollection<KeyValuePair<LanguageListItem, string>>();

            var tarLocalePrefs = Zenrovio.Inspire.Framework.UserPreferencesLogicCore.UserPreferencesManagerProxy.TargetAudienceLocalePrefs;
            foreach (TargetAudienceOrLocale targetAudience in tarLocalePrefs.GetTargetAudienceList())
            {
                foreach (TargetAudienceOrLocale locale in tarLocalePrefs.GetLocaleList(targetAudience.Name))
                {
                    // The repeat check scans the whole list, so the first audience that lists a
                    // locale wins. For example, if audiences A and B both list "fr", only one
                    // French item is added, with TargetAudience A.
                    if (_availableLocales.Contains(locale.Name) &&
                        sourceCollection.All(x => x.Key.Locale != locale.Name))
                    {
                        var lItem = new LanguageListItem
                        {
                            TargetAudience = targetAudience.Name,
                            Locale = locale.Name,
                            Text = GetWrittenLaguageText(locale.Name)
                        };

                        // The pair's value is the same translated text, so the list shows the
                        // language name.
                        sourceCollection.Add(new KeyValuePair<LanguageListItem, string>(lItem, lItem.Text));
                    }
                }
            }

            var generalTabFacade = new GeneralTabUserPreferencesFacade();
            // If no entry matches the preference, FirstOrDefault returns a default pair. Its Key
            // is then an empty LanguageListItem struct with null fields, not null itself.
            var defaultValue = sourceCollection.FirstOrDefault(x => x.Key.Locale == generalTabFacade.Locale);
            return new ListReportOption<LanguageListItem>(
                        UITranslator.GetString(InspireStringKeys.UI_PRINT_LANGUAGE),
                        true, true, sourceCollection, defaultValue.Key, "Print Language");
        }

        /// <summary>
        /// Turns a locale code into its translated language name. An unrecognised code, including
        /// any with different letter case, returns an empty string.
        /// </summary>
        private static string GetWrittenLaguageText(string localeCode)
        {
            switch (localeCode)
            {
                case "en":
                    return UITranslator.GetString(InspireStringKeys.ENGLISH);

                case "es":
                    return UITranslator.GetString(InspireStringKeys.SPANISH);

                case "bg":
                    return UITranslator.GetString(InspireStringKeys.BULGARIAN);

                case "zh-cn":
                    return UITranslator.GetString(InspireStringKeys.CHINA_CHINESE);

                case "zh-tw":
                    return UITranslator.GetString(InspireStringKeys.TAIWAN_CHINESE);

                case "cs":
                    return UITranslator.GetString(InspireStringKeys.CZECH);

                case "nl":
                    return UITranslator.GetString(InspireStringKeys.DUTCH);

                case "fi":
                    return UITranslator.GetString(InspireStringKeys.FINNISH);

                case "fr":
                    return UITranslator.GetString(InspireStringKeys.FRENCH);
                case "da":
                    return UITranslator.GetString(InspireStringKeys.DANISH);

                case "de":
                    return UITranslator.GetString(InspireStringKeys.GERMAN);

                case "el":
                    return UITranslator.GetString(InspireStringKeys.GREEK);

                case "hu":
                    return UITranslator.GetString(InspireStringKeys.HUNGARIAN);

                case "id":
                    return UITranslator.GetString(InspireStringKeys.INDONESIAN);

                case "it":
                    return UITranslator.GetString(InspireStringKeys.ITALIAN);

                case "ja":
                    return UITranslator.GetString(InspireStringKeys.JAPANESE);

                case "ko":
                    return UITranslator.GetString(InspireStringKeys.KOREAN);

                case "no":
                    return UITranslator.GetString(InspireStringKeys.NORWEGIAN);
                case "pl":
                    return UITranslator.GetString(InspireStringKeys.POLISH);

                case "pt":
                    return UITranslator.GetString(InspireStringKeys.PORTUGUESE);

                case "ru":
                    return UITranslator.GetString(InspireStringKeys.RUSSIAN);

                case "sv":
                    return UITranslator.GetString(InspireStringKeys.SWEDISH);

                case "th":
                    return UITranslator.GetString(InspireStringKeys.THAI);

                case "tr":
                    return UITranslator.GetString(InspireStringKeys.TURKISH);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Because this is a value type, items are copied when passed around, and a default instance
    /// has all three fields null.
    /// </summary>
    public struct LanguageListItem : IDataTrackingStringReporter
    {
        public string TargetAudience;
        public string Locale;
        public string Text;

        public string DataTrackingString
        {
            // The invariant culture keeps the format the same on every machine. For example,
            // TargetAudience "A" with Locale "fr" gives "A,fr", and null fields format as empty,
            // giving ",".
            get { return string.Format(CultureInfo.InvariantCulture, "{0},{1}", TargetAudience, Locale); }
        }
    }
}
