using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.Translation
{
    /// <summary>
    /// DeviceGuideTranslator provides translations from the Device Guide 
    /// translations storage folder
    /// </summary>
    public class DeviceGuideTranslator
    {
        private string _targetAudience;
        private string _locale;

        /// <summary>
        /// Gets the target audience this translator uses.
        /// </summary>
        public string TargetAudience
        {
            get
            {
                return _targetAudience;
            }
        }

        /// <summary>
        /// Gets the locale this translator uses.
        /// </summary>
        public string Locale
        {
            get
            {
                return _locale;
            }
        }

        /// <summary>
        /// Gets the local resource from which to query translations.
        /// </summary>
        private LocalResource _resource = new LocalResource();

        /// <summary>
        /// initializes a new instance of a DeviceGuideTranslator.
        /// </summary>
        /// <param name="targetAudience">the target audience</param>
        /// <param name="locale">the locale</param>
        public DeviceGuideTranslator(
            string targetAudience,
            string locale)
        {
            _targetAudience = targetAudience;
            _locale = locale;
        }

        /// <summary>
        /// GetString provides a Inspire string resource.
        /// </summary>
        /// <param name="enumKey">the enumerated key</param>
        /// <returns>the string resource</returns>
        public string GetString(InspireStringEnums.InspireStringKeys enumKey)
        {
            // The enum member name is the lookup key, so renaming a member changes the resource
            // that is looked up.
            return GetInspireString(enumKey.ToString());
        }

        /// <summary>
        /// GetString provides an Audiology string resource.
        /// </summary>
        /// <param name="enumKey">the enumerated key</param>
        /// <returns>the string resource</returns>
        public string GetString(InspireStringEnums.AudiologyStringKeys enumKey)
        {
            return GetAudiologyString(enumKey.ToString());
        }

        /// <summary>
        /// GerInspireString provides a Inspire string resource.
        /// </summary>
        /// <param name="key">the string key</param>
        /// <returns>the string resource</returns>
        internal string GetInspireString(string key)
        {
            // Audience and locale are fixed at construction; a new translator is needed for a
            // different language.
            return _resource.GetTranslatedText ("Inspire", _targetAudience, _locale, key);
        }

        /// <summary>
        /// GerAudiologyString provides an Audiology string resource.
        /// </summary>
        /// <param name="key">the string key</param>
        /// <returns>the string resource</returns>
        internal string GetAudiologyString(string key)
        {
            return _resource.GetTranslatedText ("Audiology", _targetAudience, _locale, key);
        }
    }
}
