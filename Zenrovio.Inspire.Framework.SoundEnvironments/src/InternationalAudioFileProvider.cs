/*
 * Reports the supported audio file locales, finds which are installed, and tracks the current one.
 * The constructor fills a static list of eight locale keys, so all instances share that list.
 * Every installed-locale read scans the configuration folder again, and each check below builds on
 * that scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public class InternationalAudioFileProvider
    {
        private string _locale;
        /// <summary>
        /// Null until the first constructor runs, so the static SupportedAudioFileLocaleKeys needs
        /// an instance to exist first.
        /// </summary>
        private static List<string> _masterAudioFileLocaleKeys;
        private string _currentAudioFileLocaleKey;

        public InternationalAudioFileProvider(string locale)
        {
            _masterAudioFileLocaleKeys = new List<string>();
            _masterAudioFileLocaleKeys.Add("de");
            _masterAudioFileLocaleKeys.Add("en");
            _masterAudioFileLocaleKeys.Add("es");
            _masterAudioFileLocaleKeys.Add("fr");
            _masterAudioFileLocaleKeys.Add("it");
            _masterAudioFileLocaleKeys.Add("ja");
            _masterAudioFileLocaleKeys.Add("ko");
            _masterAudioFileLocaleKeys.Add("pt");

            _locale = locale;
            // The constructor accepts the locale without checking it; only the setter checks that
            // it is installed.
            _currentAudioFileLocaleKey = locale;
        }

        public static string[] SupportedAudioFileLocaleKeys
        {
            // Returns a copy, so callers cannot change the master list through it.
            get { return _masterAudioFileLocaleKeys.ToArray(); }
        }

        public List<string> InstalledAudioFileLocaleKeys
        {
            get
            {
                List<string> temp = new List<string>();
                string path = PathHelpers.GetExecutingPath();
                // "en" is always listed, even when no file exists for it.
                temp.Add("en");
                String[] filePaths = Directory.GetFiles(path, "STRestaurant.*.fsb", SearchOption.TopDirectoryOnly);
                foreach (string p in filePaths)
                {
                    // For example, <path>\STRestaurant.fr.fsb loses its folder prefix and ".fsb"
                    // suffix, which leaves "fr".
                    string theLocale = p.Replace(path + "\\STRestaurant.", String.Empty).Replace(".fsb", String.Empty);
                    temp.Add(theLocale);
                }
                return temp;
            }
        }

        public List<string> AllAudioFileLocaleKeys
        {
            // Returns the shared static list itself, so changes made through it reach every
            // instance.
            get { return _masterAudioFileLocaleKeys; }
        }

        public List<string> TranslatedAudioFileLocales
        {
            get
            {
                List<string> translatedLocales = new List<string>();
                foreach (var item in InstalledAudioFileLocaleKeys)
                {
                    translatedLocales.Add(GetTranslatedAudioFileLocale(item));
                }
                return translatedLocales;
            }
        }

        public string GetTranslatedAudioFileLocale(string localeKey)
        {
            return GlobalResources.UITranslator.GetString("TranslatedAudioFileLocale_" + localeKey);
        }

        public List<string> NotInstalledAudioFileLocaleKeys
        {
            get
            {
                var installed = InstalledAudioFileLocaleKeys;
                var notInstalled = new List<string>();
                // Master keys minus installed ones. If only STRestaurant.fr.fsb exists, the
                // installed list is en and fr, which leaves de, es, it, ja, ko and pt.
                foreach (var item in _masterAudioFileLocaleKeys)
                {
                    if (!installed.Contains(item))
                    {
                        notInstalled.Add(item);
                    }
                }
                return notInstalled;
            }
        }

        public bool AreAllAudioFileLocalesInstalled
        {
            get { return ((NotInstalledAudioFileLocaleKeys.Count == 0)); }
        }

        public bool IsAudioFileLocaleInstalled(string localeKey)
        {
            return InstalledAudioFileLocaleKeys.Contains(localeKey);
        }

        public string CurrentAudioFileLocaleKey
        {
            get
            {
                return _currentAudioFileLocaleKey;
            }
            set
            {
                // Rescans the folder. If the locale is not installed, the current key stays the
                // same and a general Exception is thrown.
                if (IsAudioFileLocaleInstalled(value))
                {
                    _currentAudioFileLocaleKey = value;
                }
                else
                {
                    throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Audio File Locale {0} is not installed", value));
                }
            }
        }
    }
}
