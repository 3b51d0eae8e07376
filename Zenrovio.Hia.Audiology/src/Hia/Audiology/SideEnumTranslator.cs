using System;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology;
using System.Globalization;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// A helper class used to caclulate localized strings in a thread-savy matter because these strings are so frequently accessed.
    /// </summary>
    public static class SideEnumTranslator
    {
        private static readonly object _TranslatedSideDictionary_Lock  = new object();
        private static readonly Dictionary<Side, string> _TranslatedSideDictionary;

        /// <summary>
        /// Returns a translated value for a Master Inspire enumeration.
        /// </summary>
        /// <param name="side">Represents a <see cref="Side"/> for which to retrieve the translated string.</param>
        /// <returns></returns>
        public static string GetTranslatedAudiologySide(Side side)
        {
            lock (_TranslatedSideDictionary_Lock)
            {
                // Throws KeyNotFoundException for any Side value not filled in by the static
                // constructor.
                return _TranslatedSideDictionary[side];
            }
        }

        /// <summary>
        /// Returns a translated value for a Master Inspire enumeration converted to upper case.
        /// </summary>
        /// <param name="side">Represents a <see cref="Side"/> for which to retrieve the translated string converted to upper case.</param>
        /// <returns></returns>
        public static string GetTranslatedAudiologySideToUpper(Side side)
        {
            lock (_TranslatedSideDictionary_Lock)
            {
                // The casing follows the current culture of the calling thread, so the result can
                // differ between threads.
                return _TranslatedSideDictionary[side].ToUpper(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Returns a translated value for a Master Inspire enumeration converted to lower case.
        /// </summary>
        /// <param name="side">Represents a <see cref="Side"/> for which to retrieve the translated string converted to lower case.</param>
        /// <returns></returns>
        public static string GetTranslatedAudiologySideToLower(Side side)
        {
            lock (_TranslatedSideDictionary_Lock)
            {
                return _TranslatedSideDictionary[side].ToLower(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// The translated labels are fetched once per process; a later language change is not
        /// reflected.
        /// </summary>
        static SideEnumTranslator()
        {
            lock (_TranslatedSideDictionary_Lock)
            {
                _TranslatedSideDictionary = new Dictionary<Side, string>();
                _TranslatedSideDictionary[Side.Binaural] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AHA_Audiology_String_SideBinaural);
                _TranslatedSideDictionary[Side.Left] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AHA_Audiology_String_SideLeft);
                // None and Undefined map to empty strings, so callers get text for every side that
                // has an entry.
                _TranslatedSideDictionary[Side.None] = string.Empty;
                _TranslatedSideDictionary[Side.Right] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AHA_Audiology_String_SideRight);
                _TranslatedSideDictionary[Side.Undefined] = string.Empty;
            }
        }
    }
}
