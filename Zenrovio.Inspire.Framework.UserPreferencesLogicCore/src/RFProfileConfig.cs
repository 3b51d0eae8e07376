/*
 * Loads an XML catalog of RF profiles from the configuration folder into a DataSet on first use
 * and answers lookups against it for the current locale. RFLocale finds the locale in one of two
 * ways. It takes the wireless provider's explicit setting, or, when that setting is Automatic, it
 * matches the general provider's Region and Country against the Locale table. RFProfile and
 * AccessoriesEnabled then select the Profile row whose Country equals that locale's name. Default
 * builds one shared instance over the two concrete facades on first read, while the public
 * constructor lets callers supply other providers.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class RFProfileConfig
    {
        /// <summary>
        /// Shared instance, created on the first read of Default and returned unchanged afterwards.
        /// </summary>
        private static RFProfileConfig _Default;


        /// <summary>
        /// Supplies the Region and Country that RFLocale matches against the Locale table when the
        /// RF locale is Automatic.
        /// </summary>
        private readonly ITargetAudienceLocaleProvider _GeneralPreferencesFacade;

        /// <summary>
        /// Supplies CurrentRFLocale, which decides whether the locale is taken as set or looked up.
        /// </summary>
        private readonly ICurrentRFProfileProvider _WirelessPreferencesFacade;

        /// <summary>
        /// Per-instance cache of the parsed catalog, null until RFProfileDataSet is first read.
        /// </summary>
        private DataSet m_rfProfileDataSet;


        public RFProfileConfig(ITargetAudienceLocaleProvider taProvider, ICurrentRFProfileProvider rfProvider)
        {
            _GeneralPreferencesFacade = taProvider;
            _WirelessPreferencesFacade = rfProvider;
        }

        public static RFProfileConfig Default
        {
            get
            {
                if (_Default == null)
                {
                    _Default = new RFProfileConfig(new GeneralAccessUserPreferencesFacade(),
                        new WirelessAccessUserPreferencesFacade());
                }
                return _Default;
            }
        }

        /// <summary>
        /// Rebuilt on every access from AppSettings.ConfigPath and "RFProfiles.xml". It throws
        /// FileNotFoundException, with the full path as the message, instead of returning a path to
        /// a missing file.
        /// </summary>
        private string RFProfilesFileName
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                string path = AppSettings.ConfigPath;
                string FullPath = System.IO.Path.Combine(path, "RFProfiles.xml");
                if (!File.Exists(FullPath))
                {
                    throw new FileNotFoundException(FullPath);
                }
                return FullPath;
            }
        }

        /// <summary>
        /// Reading RFProfilesFileName throws first when the file is absent, so the check below only
        /// matters if the file disappears between the two checks. InferSchema builds the tables and
        /// columns from the XML content itself, which makes every inferred column string-typed.
        /// </summary>
        public DataSet RFProfileDataSet
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                if (m_rfProfileDataSet == null)
                {
                    string CatalogFile = RFProfilesFileName;
                    if (System.IO.File.Exists(CatalogFile))
                    {
                        m_rfProfileDataSet = new DataSet();
                        m_rfProfileDataSet.ReadXml(CatalogFile, XmlReadMode.InferSchema);
                    }
                }
                return m_rfProfileDataSet;
            }
        }


        /// <summary>
        /// Returns the RFProfile column of the first Profile row for the current locale. When no
        /// row matches, Rows[0] throws IndexOutOfRangeException.
        /// </summary>
        public string RFProfile
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                // The enum is formatted by its member name with the invariant culture, so the
                // Country column must hold exactly that name.
                string expression = string.Format(CultureInfo.InvariantCulture, "Country = '{0}'", RFLocale);
                DataRow[] Rows = RFProfileDataSet.Tables["Profile"].Select(expression);

                return Rows[0]["RFProfile"].ToString();
            }
        }

        public bool AccessoriesEnabled
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                string expression = string.Format(CultureInfo.InvariantCulture, "Country = '{0}'", RFLocale);
                DataRow[] Rows = RFProfileDataSet.Tables["Profile"].Select(expression);
                // Inferred columns are strings, so only the exact text "True" enables accessories;
                // "true", "1" or an empty cell all give false.
                if (Rows[0]["ShowAccessories"].ToString() != "True")
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Resolves the locale that RFProfile and AccessoriesEnabled filter on. Every path ends in
        /// Enum.Parse, so the result is always a declared member name or numeric value of
        /// RFProfileLocales.
        /// </summary>
        private RFProfileLocales RFLocale
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                string strLocale = string.Empty;

                // Automatic means the locale is not chosen directly but derived from the user's
                // region and country.
                if (_WirelessPreferencesFacade.CurrentRFLocale == RFProfileLocales.Automatic)
                {
                    string localeSearch = string.Format(CultureInfo.InvariantCulture, "Region = '{0}' AND Country = '{1}'",
                        _GeneralPreferencesFacade.Region, _GeneralPreferencesFacade.Country);
                    DataRow[] Rows = RFProfileDataSet.Tables["Locale"].Select(localeSearch);
                    // Fails with a general Exception naming the catalog file when the pair is
                    // absent, instead of guessing a locale.
                    if (Rows.Length == 0)
                    {
                        throw new Exception(string.Format(CultureInfo.InvariantCulture,
                            "RFProfile file, \"{0}\", does NOT contain an entry for current Region and Country", RFProfilesFileName));
                    }

                    strLocale = Rows[0]["RFLocale"].ToString();
                }
                else
                {
                    // An explicit choice is turned back into its name so the same Parse call below
                    // handles both branches.
                    strLocale = _WirelessPreferencesFacade.CurrentRFLocale.ToString();
                }

                // Enum.Parse is case-sensitive here and throws ArgumentException when the Locale
                // table holds text that is not a member of RFProfileLocales.
                return (RFProfileLocales)Enum.Parse(typeof(RFProfileLocales), strLocale);
            }
        }
    }
}
