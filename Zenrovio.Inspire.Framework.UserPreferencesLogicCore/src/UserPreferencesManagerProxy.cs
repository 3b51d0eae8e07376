/*
 * Holds the process-wide preferences manager and the target-audience locale preferences, each
 * created on first access. Both are built from UserPreferenceServices if it has been assigned, and
 * otherwise from a new default UserPreferenceServices. The services must therefore be assigned
 * before first access; assigning them later does not affect objects already created.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public static class UserPreferencesManagerProxy
    {
        #region Services

        public static IUserPreferenceServices UserPreferenceServices { get; set; }

        #endregion Services

        #region Manager

        static UserPreferencesManager _Manager;
        public static UserPreferencesManager Manager
        {
            get
            {
                if (_Manager == null)
                {
                    _Manager = new UserPreferencesManager(UserPreferenceServices ?? new UserPreferenceServices());
                }
                return _Manager;
            }
        }

        #endregion Manager

        #region Suppor

        static TargetAudienceLocalePreferences _TargetAudienceLocalePrefs;
        public static TargetAudienceLocalePreferences TargetAudienceLocalePrefs
        {
            get
            {
                if (_TargetAudienceLocalePrefs == null)
                {
                	_TargetAudienceLocalePrefs = new TargetAudienceLocalePreferences(UserPreferenceServices ?? new UserPreferenceServices());
                }
                return _TargetAudienceLocalePrefs;
            }
        }
        #endregion Suppor
    }
}
