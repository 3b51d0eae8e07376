/*
 * Returns display strings for ThemeString keys, reading each one from ThemeDataManager.Instance
 * once and keeping it in a static cache shared by all callers. When the theme data has no value
 * for a key, GetString either throws NotSupportedException, if IsExceptionThrownOnStringNotFound
 * is set, or stores the failover value, which is an empty string. ClearStringCache empties the
 * cache, so the next GetString call for each key asks the theme data again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Manages cached folder of string theme files.
    /// </summary>
    public class StringThemeManager
    {
        #region Fields (2)

        /// <summary>
        /// Static, so this choice between throwing and failing over applies to every GetString call
        /// in the process, not to a single instance.
        /// </summary>
        private static bool _IsExceptionThrownOnStringNotFound = false;
        private static Dictionary<ThemeString, string> _StringCache = new Dictionary<ThemeString, string>();

        #endregion Fields

        #region Constructors (1)

        public StringThemeManager()
        {
        }

        #endregion Constructors

        #region Properties (1)

        public static bool IsExceptionThrownOnStringNotFound
        {
            get { return _IsExceptionThrownOnStringNotFound; }
            set { _IsExceptionThrownOnStringNotFound = value; }
        }
        #endregion Properties

        #region Methods (3)

        // Public Methods (1)

        /// <summary>
        /// Get the current theme string folder contents.
        /// </summary>
        /// <param name="themeString"></param>
        /// <returns></returns>
        public static string GetString(ThemeString themeString)
        {
            string themeStringValue;
            // A cached entry is returned without asking the theme data again, so an empty failover
            // value stored earlier stays in use until ClearStringCache runs.
            if (!_StringCache.TryGetValue(themeString, out themeStringValue))
            {
                themeStringValue = ThemeDataManager.Instance.GetThemeString(themeString);
                if (themeStringValue == null)
                {
                    string stringAssemblyPath = string.Format(CultureInfo.InvariantCulture, "{0}Theme_{1}.{2}", "Inspire", Zenrovio.Translation.TranslationManager.TargetAudience, Zenrovio.Translation.TranslationManager.Locale);
                    string debugString = string.Format(CultureInfo.InvariantCulture, "String ({0}) not found in localized or base resource: {1}", themeString.ToString(), stringAssemblyPath);

                    if (IsExceptionThrownOnStringNotFound)
                    {
                        // Nothing is cached on this path, so the same key throws again on its next
                        // lookup.
                        throw new NotSupportedException(debugString);
                    }

                    themeStringValue = GetFailoverString(themeString);
                }

                _StringCache.Add(themeString, themeStringValue);
            }

            return themeStringValue;
        }

        // Internal Methods (1)

        internal static void ClearStringCache()
        {
            _StringCache.Clear();
        }

        // Private Methods (1)

        /// <summary>
        /// Get the failover value used when a ThemeString
        /// is not found in the resources.
        /// </summary>
        private static string GetFailoverString(ThemeString themeString)
        {
            // Failover default value ...
            string result = string.Empty;

            return result;
        }

        #endregion
    }
}
