/*
 * Adds a change event for each of the six sound-view settings of the base facade. Each accessor
 * attaches or detaches the handler on the m_handler delegate that getMyDelegate returns for the
 * same UserPreference key that the matching base property uses. Handlers therefore follow the
 * preference key rather than the property name.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class SoundViewTabUserPreferencesFacade : SoundViewAccessUserPreferencesFacade
    {

        #region Sound Recorder tab settings
        /// <summary>
        /// Must use UseSpeechForSoundView, the key the UseSpeechInput property reads and writes, or
        /// subscribers would watch a different preference.
        /// </summary>
        public new event UserPreferenceChangedEventHandler UseSpeechInputChanged
        {
            add { getMyDelegate(UserPreference.UseSpeechForSoundView).m_handler += value; }
            remove { getMyDelegate(UserPreference.UseSpeechForSoundView).m_handler -= value; }
        }

        public new event UserPreferenceChangedEventHandler DisplayAudiometricThresholdsChanged
        {
            add { getMyDelegate(UserPreference.DisplayAudiometricThresholdsForSoundView).m_handler += value; }
            remove { getMyDelegate(UserPreference.DisplayAudiometricThresholdsForSoundView).m_handler -= value; }
        }

        public new event UserPreferenceChangedEventHandler DisplaySoftTargetResponseChanged
        {
            add { getMyDelegate(UserPreference.DisplaySoftTargetResponseForSoundView).m_handler += value; }
            remove { getMyDelegate(UserPreference.DisplaySoftTargetResponseForSoundView).m_handler -= value; }
        }
        public new event UserPreferenceChangedEventHandler DisplayAverageTargetResponseChanged
        {
            add { getMyDelegate(UserPreference.DisplayAverageTargetResponseForSoundView).m_handler += value; }
            remove { getMyDelegate(UserPreference.DisplayAverageTargetResponseForSoundView).m_handler -= value; }
        }
        public new event UserPreferenceChangedEventHandler DisplayLoudTargetResponseChanged
        {
            add { getMyDelegate(UserPreference.DisplayLoudTargetResponseForSoundView).m_handler += value; }
            remove { getMyDelegate(UserPreference.DisplayLoudTargetResponseForSoundView).m_handler -= value; }
        }
        /// <summary>
        /// Bound to DisplayMaxOutputForSoundView, matching the DisplayMaxOutput property.
        /// </summary>
        public new event UserPreferenceChangedEventHandler DisplayMaxOutputChanged
        {
            add { getMyDelegate(UserPreference.DisplayMaxOutputForSoundView).m_handler += value; }
            remove { getMyDelegate(UserPreference.DisplayMaxOutputForSoundView).m_handler -= value; }
        }
        #endregion


    }
}
