/*
 * Exposes four preferences that do not appear on the preferences screen: default audio and video
 * source strings and two fine-tuning view flags. Each property reads its value through
 * UserPrefManager and writes it through a SetPending call on the same UserPreference key, so a
 * getter and its setter always address one key.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Preferences that are hidden in the UserPreference Screen.
    /// </summary>
    public class HiddenUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        public string DefaultAudioSource
        {
            get
            {
                return UserPrefManager.GetStringPreference(UserPreference.DefaultAudioSource);
            }
            // The setter does not store the value itself. It hands it to
            // SetPendingStringPreference, as the other setters in this class do with their typed
            // SetPending calls.
            set
            {
                UserPrefManager.SetPendingStringPreference(UserPreference.DefaultAudioSource, value);
            }
        }

        public string DefaultVideoSource
        {
            get
            {
                return UserPrefManager.GetStringPreference(UserPreference.DefaultVideoSource);
            }
            set
            {
                UserPrefManager.SetPendingStringPreference(UserPreference.DefaultVideoSource, value);
            }
        }

        public bool DefaultFineTuningToAdvancedView
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.DefaultFineTuningToAdvancedView);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.DefaultFineTuningToAdvancedView, value);
            }
        }

        public bool DefaultFineTuningForOpal2TablesVsSliders
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.DefaultFineTuningForOpal2TablesVsSliders);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.DefaultFineTuningForOpal2TablesVsSliders, value);
            }
        }
    }
}
