namespace Zenrovio.Translation
{
    /// <summary>
    /// Reads the translation data for an audience and locale given by the caller instead of the
    /// process-wide context; lookup and fallback are those of TranslationManager.
    /// </summary>
    public class LocalResource
    {
        public string GetTranslatedText(string software, string targetAudience, string locale, string key)
        {
            return TranslationManager.Find(software, targetAudience, locale, key) as string ?? key;
        }
    }
}
