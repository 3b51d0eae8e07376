/*
 * Serves Audiology strings, objects, audience and locale through static calls that all route to
 * one TranslationManager, built for "Audiology" on first use. Callers need no setup, and enum keys
 * resolve by member name.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology
{
    public class AudiologyTranslator
    {
        private static readonly object _TranslationManager_Lock = new object();
        private static TranslationManager _TranslationManager;

        public static string GetString(InspireStringEnums.AudiologyStringKeys enumKey)
        {
            // ToString yields the member name, so renaming an enum member changes which key is
            // looked up.
            return TranslationManager.GetString(enumKey.ToString());
        }

        public static object GetObject(InspireStringEnums.AudiologyStringKeys enumKey)
        {
            return TranslationManager.GetObject(enumKey.ToString());
        }

        public static string GetString(string key)
        {
            return TranslationManager.GetString(key);
        }

        public static object GetObject(string key)
        {
            return TranslationManager.GetObject(key);
        }

        public static string TargetAudience()
        {
            return TranslationManager.TargetAudience;
        }

        public static string Locale()
        {
            return TranslationManager.Locale;
        }

        private static TranslationManager TranslationManager
        {
          get
          {
              // Locking the whole check-and-create keeps concurrent first calls from building
              // separate managers; every later read also takes the lock.
              lock (_TranslationManager_Lock)
              {
                  if (_TranslationManager == null)
                  {
                      _TranslationManager = new TranslationManager("Audiology");
                  }
                  return _TranslationManager;
              }

          }
        }

    }
}
