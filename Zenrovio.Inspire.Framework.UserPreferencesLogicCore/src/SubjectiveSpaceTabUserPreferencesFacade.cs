/*
 * Offers an UpdateModelOnMouseMove setting whose property always reads false and discards writes.
 * Its change event still attaches handlers to the SubjectiveSpaceUpdateModelOnMouseMove preference
 * holder.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class SubjectiveSpaceTabUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        #region Properties

        /// <summary>
        /// Neither accessor touches UserPrefManager, so this property never reads or writes the
        /// preference the event below is tied to.
        /// </summary>
        public bool UpdateModelOnMouseMove
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        #endregion

        #region Events

        public event UserPreferenceChangedEventHandler UpdateModelOnMouseMoveChanged
        {
            add { getMyDelegate(UserPreference.SubjectiveSpaceUpdateModelOnMouseMove).m_handler += value; }
            remove { getMyDelegate(UserPreference.SubjectiveSpaceUpdateModelOnMouseMove).m_handler -= value; }
        }

        #endregion
    }
}
