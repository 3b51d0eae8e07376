using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Resources;

namespace Zenrovio.Translation
{
    /// <summary>
    /// Looks strings up in the translation data of one string set (the software given to the
    /// constructor) for the target audience and locale shared by the whole process.
    /// The data is one .resx per string set, audience and locale, named
    /// "{software}_{targetAudience}.{locale}.resx" in <see cref="ResourceDLLDirectory"/>.
    /// A key is looked up for the current audience and locale, then for the "Default" audience in
    /// that locale, then for "Default" in "en"; a key found nowhere is its own text.
    /// </summary>
    public class TranslationManager
    {
        private const string DefaultTargetAudience = "Default";
        private const string DefaultLocale = "en";

        private static readonly object _SyncRoot = new object();
        // Loaded sets by file name; a missing file is kept as null so it is not probed again.
        private static readonly Dictionary<string, ResXResourceSet> _ResourceSets = new Dictionary<string, ResXResourceSet>(StringComparer.OrdinalIgnoreCase);
        private static readonly string _ResourceDirectory = Path.GetDirectoryName(new Uri(typeof(TranslationManager).Assembly.CodeBase).LocalPath);
        private static readonly bool _PullStringsFromCATEnabled = string.Equals(ConfigurationManager.AppSettings["PullStringsFromCATEnabled"], "True", StringComparison.OrdinalIgnoreCase);
        private static string _TargetAudience = DefaultTargetAudience;
        private static string _Locale = DefaultLocale;

        private readonly string _Software;

        public TranslationManager(string software)
        {
            _Software = software;
        }

        /// <summary>
        /// Raised after SetContext changed the target audience or the locale.
        /// </summary>
        public static event EventHandler ContextChanged;

        /// <summary>
        /// Raised for every string requested through GetString while the "PullStringsFromCATEnabled"
        /// application setting is True.
        /// </summary>
        public static event EventHandler<NewStringRequestedEventArgs> NewStringRequested;

        public static string TargetAudience
        {
            get { return _TargetAudience; }
        }

        public static string Locale
        {
            get { return _Locale; }
        }

        /// <summary>
        /// True when the application setting "PullStringsFromCATEnabled" is True.
        /// </summary>
        public static bool PullStringsFromCATEnabled
        {
            get { return _PullStringsFromCATEnabled; }
        }

        /// <summary>
        /// The folder that holds the translation data: the folder of this assembly.
        /// </summary>
        public string ResourceDLLDirectory
        {
            get { return _ResourceDirectory; }
        }

        /// <summary>
        /// Sets the target audience and locale of every string set. A null argument keeps the
        /// current value.
        /// </summary>
        public static void SetContext(string targetAudience, string locale)
        {
            bool changed;
            lock (_SyncRoot)
            {
                string newTargetAudience = targetAudience ?? _TargetAudience;
                string newLocale = locale ?? _Locale;
                changed = newTargetAudience != _TargetAudience || newLocale != _Locale;
                _TargetAudience = newTargetAudience;
                _Locale = newLocale;
            }

            if (changed)
            {
                ContextChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public string GetString(string key)
        {
            string translation = Find(_Software, _TargetAudience, _Locale, key) as string ?? key;
            if (_PullStringsFromCATEnabled)
            {
                NewStringRequested?.Invoke(this, new NewStringRequestedEventArgs(translation));
            }
            return translation;
        }

        /// <summary>
        /// Returns the resource stored under the key, or null when no data holds it.
        /// </summary>
        public object GetObject(string key)
        {
            return Find(_Software, _TargetAudience, _Locale, key);
        }

        public static bool IsTargetAudienceKorea()
        {
            return TargetAudienceNames("Korea");
        }

        public static bool IsTargetAudienceJapan()
        {
            return TargetAudienceNames("Japan");
        }

        public static bool IsTargetAudienceThailand()
        {
            return TargetAudienceNames("Thailand");
        }

        public static bool IsTargetAudienceIndonesia()
        {
            return TargetAudienceNames("Indonesia");
        }

        // Audiences of a country carry its name, e.g. "Zenrovio Korea Quavilor" or "SyleDor Korea".
        private static bool TargetAudienceNames(string country)
        {
            return _TargetAudience.IndexOf(country, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        internal static object Find(string software, string targetAudience, string locale, string key)
        {
            string[,] order =
            {
                { targetAudience, locale },
                { DefaultTargetAudience, locale },
                { DefaultTargetAudience, DefaultLocale },
            };
            for (int i = 0; i < order.GetLength(0); i++)
            {
                ResXResourceSet set = GetResourceSet(software + "_" + order[i, 0] + "." + order[i, 1] + ".resx");
                object value = set?.GetObject(key);
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }

        private static ResXResourceSet GetResourceSet(string fileName)
        {
            lock (_SyncRoot)
            {
                ResXResourceSet set;
                if (!_ResourceSets.TryGetValue(fileName, out set))
                {
                    string path = Path.Combine(_ResourceDirectory, fileName);
                    set = File.Exists(path) ? new ResXResourceSet(path) : null;
                    _ResourceSets.Add(fileName, set);
                }
                return set;
            }
        }
    }
}
