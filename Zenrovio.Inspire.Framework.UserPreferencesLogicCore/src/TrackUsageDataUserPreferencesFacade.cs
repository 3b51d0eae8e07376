/*
 * Exposes the usage-tracking preference, a change event for it, and a way to copy both its
 * availability and its current value into the shared application property store. TrackUsageData
 * reads and writes its key through UserPrefManager. UpdateInspirePropertyStore reads both
 * properties at the moment it is called, so the store reflects whatever the getters return then.
 */
using System;
using System.Globalization;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class TrackUsageDataUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        /// <summary>
        /// Always true, so the availability property written to the store is always "True".
        /// </summary>
        public bool IsTrackUsageDataUserPrefAvailable
        {
            get
            {
                return true;
            }
        }

        public bool TrackUsageData
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.TrackUsageData);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.TrackUsageData, value);
            }
        }

        public event UserPreferenceChangedEventHandler TrackUsageDataChanged
        {
            // Subscribers are attached to the handler held for the TrackUsageData key, obtained
            // through getMyDelegate, rather than to a field of this class.
            add { getMyDelegate(UserPreference.TrackUsageData).m_handler += value; }
            remove { getMyDelegate(UserPreference.TrackUsageData).m_handler -= value; }
        }

        public void UpdateInspirePropertyStore()
        {
            ApplicationPropertyStore inspirePropertyStore = ApplicationPropertyStore.InspirePropertiesInstance;
            // bool.ToString yields "True" or "False". Both properties are added or replaced first,
            // and the single Save call that follows writes them.
            inspirePropertyStore.AddOrUpdateProperty(new Zenrovio.Inspire.Framework.GlobalResources.ApplicationProperty("IsTrackUsageDataUserPrefAvailable", "System.Boolean", this.IsTrackUsageDataUserPrefAvailable.ToString(CultureInfo.InvariantCulture)));
            inspirePropertyStore.AddOrUpdateProperty(new Zenrovio.Inspire.Framework.GlobalResources.ApplicationProperty("TrackUsageData", "System.Boolean", this.TrackUsageData.ToString(CultureInfo.InvariantCulture)));
            inspirePropertyStore.Save();
        }
    }
}
