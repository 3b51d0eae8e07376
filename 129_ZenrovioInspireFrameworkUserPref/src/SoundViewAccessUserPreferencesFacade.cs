using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Sound view display settings; each setter stages a pending bool, and the getter returns the
    /// stored value, not any pending one.
    /// </summary>
    public class SoundViewAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {

        #region Sound Recorder tab settings
        /// <summary>
        /// Chooses whether the sound view input is speech; independent of the display flags below.
        /// </summary>
        public bool UseSpeechInput
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.SR_UseSpeechInput);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.SR_UseSpeechInput, value);
            }
        }

        /// <summary>
        /// The display flags each toggle one curve or marker and are independent; any combination,
        /// including none, can be stored.
        /// </summary>
        public bool DisplayAudiometricThresholds
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.SR_DisplayAudiometricThresholds);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.SR_DisplayAudiometricThresholds, value);
            }
        }

        public bool DisplaySoftTargetResponse
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.SR_DisplaySoftTargetResponse);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.SR_DisplaySoftTargetResponse, value);
            }
        }
        public bool DisplayAverageTargetResponse
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.SR_DisplayAverageTargetResponse);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.SR_DisplayAverageTargetResponse, value);
            }
        }
        public bool DisplayLoudTargetResponse
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.SR_DisplayLoudTargetResponse);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.SR_DisplayLoudTargetResponse, value);
            }
        }
        public bool DisplayMaxOutput
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.SR_DisplayMaxOutput);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.SR_DisplayMaxOutput, value);
            }
        }
        #endregion


    }
}
