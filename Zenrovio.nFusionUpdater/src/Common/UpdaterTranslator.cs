/*
 * Static access to translated strings for the "Updater" context, with keys given as strings or as
 * UpdaterStringKeys names. The TranslationManager is created on first use and then shared by all
 * calls. Setting Locale passes the new locale to SetContext with a null first argument.
 */
using Zenrovio.Translation;
using InspireStringEnums;

namespace Zenrovio.nFusionUpdater.Common
{
    public class UpdaterTranslator
    {
        public static string GetString(UpdaterStringKeys enumKey)
        {
            return TranslationManager.GetString(enumKey.ToString());
        }

        public static string GetString(string key)
        {
            return TranslationManager.GetString(key);
        }

        public static string Locale
        {
            get => TranslationManager.Locale;
            set => TranslationManager.SetContext(null, value);
        }
        
        private static TranslationManager TranslationManager
        {
            get
            {
                translationManager ??= new TranslationManager("Updater");

                return translationManager;
            }
        }

        private static TranslationManager translationManager;
    }
}
