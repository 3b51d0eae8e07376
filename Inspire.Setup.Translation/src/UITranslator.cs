/*
 * A static front over one TranslationManager for the "InspireInstaller" software name, created on
 * first use. Enum keys are turned into their names with ToString, and string keys are passed
 * unchanged. Reading Context builds a new ResourceContext from the manager's current audience and
 * locale. Setting Context applies both values to the manager.
 */
namespace Inspire.Setup.Translation
{
    using Zenrovio.Translation;
    using InspireStringEnums;

    public class UITranslator
    {
        public const string Software = "InspireInstaller";
        private static TranslationManager _TranslationManager;

        public static string GetString(InspireInstallerStringKeys enumKey)
        {
            return TranslationManager.GetString(enumKey.ToString());
        }

        public static object GetObject(InspireInstallerStringKeys enumKey)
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

        public static ResourceContext Context
        {
            get
            {
                ResourceContext context = new ResourceContext(TranslationManager.TargetAudience, TranslationManager.Locale);
                return context;
            }
            set
            {
                // value must not be null, or reading its fields throws.
                TranslationManager.SetContext(value.targetAudience, value.locale);
            }
        }


        internal static TranslationManager TranslationManager
        {
            get
            {
                if (_TranslationManager == null)
                {
                    try
                    {
                        // If construction throws, the error is swallowed and the field stays null,
                        // so the next access tries again.
                        _TranslationManager = new TranslationManager(Software);
                    }
                    catch
                    {
                    }
                }
                return _TranslationManager;
            }
        }
    }
}
