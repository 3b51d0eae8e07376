/*
 * Exposes six boolean display and input settings for the sound view as properties over
 * UserPrefManager. Each getter reads the current value with GetBoolPreference, and each setter
 * stores a pending value with SetPendingBoolPreference. The property names drop the "ForSoundView"
 * suffix of their UserPreference keys, so a rename must keep both sides matched.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class SoundViewAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {

        #region Sound Recorder tab settings
        /// <summary>
        /// Backed by UseSpeechForSoundView; the change event in SoundViewTabUserPreferencesFacade
        /// uses the same key.
        /// </summary>
        public bool UseSpeechInput
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.UseSpeechForSoundView);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.UseSpeechForSoundView, value);
            }
        }

        /// <summary>
        /// Backed by DisplayAudiometricThresholdsForSoundView; the getter and setter must use the
        /// same key or a set value is never read back.
        /// </summary>
        public bool DisplayAudiometricThresholds
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.DisplayAudiometricThresholdsForSoundView);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.DisplayAudiometricThresholdsForSoundView, value);
            }
        }

        /// <summary>
        /// The soft, average and loud target-response flags are separate keys that can each be on
        /// or off independently.
        /// </summary>
        public bool DisplaySoftTargetResponse
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.DisplaySoftTargetResponseForSoundView);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.DisplaySoftTargetResponseForSoundView, value);
            }
        }
        public bool DisplayAverageTargetResponse
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.DisplayAverageTargetResponseForSoundView);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.DisplayAverageTargetResponseForSoundView, value);
            }
        }
        public bool DisplayLoudTargetResponse
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.DisplayLoudTargetResponseForSoundView);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.DisplayLoudTargetResponseForSoundView, value);
            }
        }
        /// <summary>
        /// Backed by DisplayMaxOutputForSoundView, written as a pending value like the other five.
        /// </summary>
        public bool DisplayMaxOutput
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.DisplayMaxOutputForSoundView);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.DisplayMaxOutputForSoundView, value);
            }
        }
        #endregion


    }
}
