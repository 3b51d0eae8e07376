using System.Text;

using Zenrovio.Translation;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Static facade over one shared TranslationManager; strings resolve against the audience and
    /// locale currently set in Context.
    /// </summary>
    public class UITranslator
    {
        #region private fields

        private static TranslationManager _TranslationManager;
        /// <summary>
        /// The application identifier to be used when initializing
        /// the TranslationManager.
        /// </summary>
        public const string Software = "Inspire";

        #endregion

        #region public static methods
        /// <summary>
        /// gets the string stored for the language and audience that corresponds to the
        /// given key
        /// </summary>
        /// <param name="enumKey">key of the string to return</param>
        /// <returns>string stored with the given key</returns>
        public static string GetString(InspireStringEnums.InspireStringKeys enumKey)
        {
            // The enum member name is used as the lookup key, so renaming an enum member changes
            // which string is found.
            return TranslationManager.GetString(enumKey.ToString());
        }

        /// <summary>
        /// gets the object stored for the language and audience that corresponds to the
        /// given key
        /// </summary>
        /// <param name="enumKey">key of the string to return</param>
        /// <returns>object stored with the given key</returns>
        public static object GetObject(InspireStringEnums.InspireStringKeys enumKey)
        {
            return TranslationManager.GetObject(enumKey.ToString());
        }

        /// <summary>
        /// gets the string stored for the language and audience that corresponds to the
        /// given key
        /// </summary>
        /// <param name="key">key of the string to return</param>
        /// <returns>string stored with the given key</returns>
        public static string GetString(string key)
        {
            return TranslationManager.GetString(key);
        }

        /// <summary>
        /// gets the object stored for the language and audience that corresponds to the
        /// given key
        /// </summary>
        /// <param name="key">key of the string to return</param>
        /// <returns>object stored with the given key</returns>
        public static object GetObject(string key)
        {
            return TranslationManager.GetObject(key);
        }

        #endregion

        #region public properties

        public static ResourceContext Context
        {
            get
            {
                // Returns a new snapshot; changing its fields does not update the manager, only
                // assigning Context does.
                return new ResourceContext(TranslationManager.TargetAudience, TranslationManager.Locale);
            }
            set
            {
                // Assigning null throws NullReferenceException when value is dereferenced.
                TranslationManager.SetContext(value.targetAudience, value.locale);
            }
        }

        #endregion

        #region internal properties

        internal static TranslationManager TranslationManager
        {
            get
            {
                // The manager is created on first use with the Software id. The check is not
                // locked, so two threads arriving at once can each create a manager, and the last
                // assignment wins.
                if (_TranslationManager == null)
                {
                    _TranslationManager = new TranslationManager(Software);
                }

                return _TranslationManager;
            }
        }

        #endregion
    }
}
