using System;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.zenrovio.com/Zenrovio.Shared.Controls.WPF/Controls/Localization", "Zenrovio.Shared.Controls.WPF.Localization")]

namespace Zenrovio.Shared.Controls.WPF.Localization
{
    /// <summary>
    /// An element's resources (a resource dictionary) that name the translator class (TranslatableType)
    /// whose static GetString(string) the Translate markup extension calls. The last one set is the one used.
    /// </summary>
    public class LocalizationManager : ResourceDictionary
    {
        private static Type _currentTranslatableType;

        public Type TranslatableType
        {
            get { return _currentTranslatableType; }
            set { _currentTranslatableType = value; }
        }

        /// <summary>
        /// Translates a key of the form "{StringSet}_{StringKey}" (e.g. InspireStringKeys_FullOnGain_Button):
        /// the string set name is cut off and the key is handed to the translator; without a translator the
        /// key comes back as it is.
        /// </summary>
        public static string Translate(string key)
        {
            if (string.IsNullOrEmpty(key) || _currentTranslatableType == null)
            {
                return key;
            }

            int separator = key.IndexOf('_');
            string stringKey = separator >= 0 ? key.Substring(separator + 1) : key;
            var getString = _currentTranslatableType.GetMethod("GetString", new[] { typeof(string) });
            return getString != null ? (string)getString.Invoke(null, new object[] { stringKey }) : key;
        }
    }
}
