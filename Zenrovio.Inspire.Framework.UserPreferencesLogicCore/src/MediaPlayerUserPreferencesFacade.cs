/*
 * Offers media player display options and change events for them. The properties ignore stored
 * preferences, while the events subscribe through getMyDelegate to the DisplayMediaPlayerWaveform
 * and DisplayMediaPlayerPicture preferences.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Provides access to user preferences for media player
    /// </summary>
    public class MediaPlayerUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        /// <summary>
        /// Initializes a new instance of the MediaPlayerUserPreferencesFacade class.
        /// </summary>
        public MediaPlayerUserPreferencesFacade() { }

        #region MediaPlayer User Preferences

        /// <summary>
        /// Always reads false, and the setter discards its value, so setting it neither stores
        /// anything nor raises DisplayMediaPlayerWaveformChanged.
        /// </summary>
        public bool DisplayMediaPlayerWaveform
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Like DisplayMediaPlayerWaveform, this returns a constant false and ignores assigned
        /// values.
        /// </summary>
        public bool DisplayMediaPlayerPicture
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// MediaPlayerWaveformChanged event
        /// </summary>
        public event UserPreferenceChangedEventHandler DisplayMediaPlayerWaveformChanged
        {
            add
            {
                // Handlers are called when the stored DisplayMediaPlayerWaveform preference
                // changes, even though the property above never reads that preference.
                getMyDelegate(UserPreference.DisplayMediaPlayerWaveform).m_handler += value;
            }
            remove
            {
                getMyDelegate(UserPreference.DisplayMediaPlayerWaveform).m_handler -= value;
            }
        }

        /// <summary>
        /// MediaPlayerPictureChanged event
        /// </summary>
        public event UserPreferenceChangedEventHandler DisplayMediaPlayerPictureChanged
        {
            add
            {
                getMyDelegate(UserPreference.DisplayMediaPlayerPicture).m_handler += value;
            }
            remove
            {
                getMyDelegate(UserPreference.DisplayMediaPlayerPicture).m_handler -= value;
            }
        }

        #endregion
    }
}
