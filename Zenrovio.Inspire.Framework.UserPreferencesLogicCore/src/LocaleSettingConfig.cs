using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// This will parse all necessary information out of the LocalSettings.xml file and make the 
    /// content easily available to the rest of the applications. It will be the bridge that will 
    /// enable the locale and manufacturer preferences that users may select in User Preferences to 
    /// retrieve the correct settings information and assign it to the application.
    /// </summary>
    public class LocaleSettingConfig
    {
        /// <summary>
        /// The default
        /// </summary>
        private static LocaleSettingConfig _Default;
        /// <summary>
        /// The general preferences facade
        /// </summary>
        private readonly ITargetAudienceLocaleProvider _GeneralPreferencesFacade;

        /// <summary>
        /// The _locale setting XDoc
        /// </summary>
        private XDocument _LocaleSettingsXDoc;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocaleSettingConfig"/> class.
        /// </summary>
        /// <param name="taProvider">The ta provider.</param>
        public LocaleSettingConfig(ITargetAudienceLocaleProvider taProvider)
        {
            _GeneralPreferencesFacade = taProvider;
        }

        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>The default.</value>
        public static LocaleSettingConfig Default
        {
            get
            {
                // The instance is created on first access and then reused, always wired to a new
                // GeneralAccessUserPreferencesFacade for target audience and locale.
                return _Default ?? (_Default = new LocaleSettingConfig(new GeneralAccessUserPreferencesFacade()));
            }
        }

        /// <summary>
        /// Gets the name of the locale setting file.
        /// </summary>
        /// <value>The name of the locale setting file.</value>
        /// <exception cref="System.IO.FileNotFoundException">LocaleSettings.xml doesn''t exist.</exception>
        private string LocaleSettingsFileName
        {
            get
            {
                // Throws FileNotFoundException when LocaleSettings.xml is absent from the config
                // folder, so callers never receive a path to a missing file.
                var localeSettingsPath = AppSettings.ConfigPath;
                var localeFileWithPath = Path.Combine(localeSettingsPath, "LocaleSettings.xml");

                if (!File.Exists(localeFileWithPath))
                {
                    throw new FileNotFoundException(localeFileWithPath);
                }

                return localeFileWithPath;
            }
        }

        /// <summary>
        /// Gets the locale setting XDoc.
        /// </summary>
        /// <value>The locale setting XDoc.</value>
        private XDocument LocaleSettingsXDoc
        {
            get
            {
                // The XML is loaded once and cached. Edits to the file after the first read are
                // not seen by this instance.
                if (_LocaleSettingsXDoc == null)
                {
                    var localeFileWithPath = LocaleSettingsFileName;
                    if (File.Exists(localeFileWithPath))
                    {
                        _LocaleSettingsXDoc = XDocument.Load(localeFileWithPath);
                    }
                }

                return _LocaleSettingsXDoc;
            }
        }

        /// <summary>
        /// Gets the manufacturer name from the LocaleSettings.xml file by using the
        /// Catalog ID. Note that the Catalog ID, removed from the InspireAPI is a
        /// generated number by the InspireAPI. It isn't assigned until the .dat file
        /// is loaded into the InspireAPI.
        /// </summary>
        /// <param name="catalogID">The catalog ID.</param>
        /// <returns></returns>
        public List<string> GetManufacturerNameByCatalogID(int catalogID)
        {
            // CatalogID is compared as text in the invariant culture, e.g. catalogID 12 matches
            // CatalogID="12" but not "012". Locale nodes without the attribute are skipped.
            var localeNodes = LocaleSettingsXDoc.Descendants("Locale")
                                    .Select(localeNode => new { localeNode, catalogAttribute = localeNode.Attribute("CatalogID") })
                                    .Where(r => r.catalogAttribute != null && r.catalogAttribute.Value == catalogID.ToString(CultureInfo.InvariantCulture))
                                    .Select(r => r.localeNode);

            // Several Locale nodes can share a catalog, so Distinct removes repeated manufacturer
            // names. An empty list comes back when nothing matches.
            List<string> manufacturerNames = localeNodes.Select(localeNode => localeNode.Attribute("Manufacturer"))
                    .Where(xAttribute => xAttribute != null).Select(xAttribute => xAttribute.Value).Distinct().ToList();

            return manufacturerNames;
        }

        /// <summary>
        /// Gets a value indicating whether [lock code enabled].
        /// </summary>
        /// <value><c>true</c> if [lock code enabled]; otherwise, <c>false</c>.</value>
        public bool LockCodeEnabled
        {
            get
            {
                // A target audience of "Default" is matched against TA="Zenrovio". Both TA and
                // Locale attributes must be present and equal the current values.
                var locales = LocaleSettingsXDoc.Descendants("Locale")
                .Select(locale => new { locale, taAttribute = locale.Attribute("TA") })
                .Select(r => new { r, localeAttribute = r.locale.Attribute("Locale") })
                .Where(r => r.r.taAttribute != null && r.localeAttribute != null &&
                r.r.taAttribute.Value == (_GeneralPreferencesFacade.TargetAudience == "Default" ? "Zenrovio" : _GeneralPreferencesFacade.TargetAudience) &&
                r.localeAttribute.Value == _GeneralPreferencesFacade.Locale)
                .Select(r => r.r.locale);

                // Only the first matching Locale node decides the result. Later matches are never
                // examined.
                foreach (var localeNode in locales)
                {
                    if (localeNode.HasElements)
                    {
                        var lockCode = localeNode.Element("LockCodeValue");
                        if (lockCode != null)
                        {
                            bool isEnabled;
                            // bool.TryParse ignores case, so "True" and "false" both parse. Any
                            // other text, a missing LockCodeValue element or no match at all gives
                            // false.
                            if (bool.TryParse(lockCode.Value, out isEnabled))
                            {
                                return isEnabled;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return false;
            }
        }
    }
}
