/*
 * Maps a locale to the name of the Windows Installer feature that holds its audio files and back,
 * by adding or dropping a two-letter prefix. For example, "en-US" becomes "IAen-us".
 */
namespace Zenrovio.Inspire.Main.Msi_Support
{
    using System;
    using System.Globalization;

    public static class MsiSupportAdapter
    {
        private const string FEATURE_MARKER = "IA";
        
        public static string GetAudioFileFeature(string locale)
        {
            //build feature name for audio file
            return String.Format(CultureInfo.InvariantCulture, "{0}{1}", FEATURE_MARKER, locale.ToLower(CultureInfo.InvariantCulture));
        }

        public static string GetLocaleName(string audioFileFeature)
        {
            if (audioFileFeature.Length > FEATURE_MARKER.Length)
            {
                // Only the length is checked and the first two characters are dropped whatever
                // they are, so "IAen-us" gives "en-us" and "IA" alone throws.
                return audioFileFeature.Substring(FEATURE_MARKER.Length, audioFileFeature.Length - FEATURE_MARKER.Length);
            }
            throw new FormatException(string.Format(CultureInfo.InvariantCulture, "The Audio File Feature parameter: {0} is not in the correct format.  The Audio File Feature locale needs to be preceeded by {1} to be in the correct format.", audioFileFeature, FEATURE_MARKER));
        }
    }
}
