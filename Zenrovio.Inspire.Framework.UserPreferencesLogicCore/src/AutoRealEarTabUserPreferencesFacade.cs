/*
 * Adds change events matching the base facade's three AutoREM properties. Each accessor adds or
 * removes the handler on the m_handler of the object that getMyDelegate returns for the same
 * UserPreference key, so subscriptions are kept there rather than in fields here.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class AutoRealEarTabUserPreferencesFacade : AutoRealEarAccessUserPreferencesFacade
    {
        /// <summary>
        /// Uses the same key as the ScanNetworkForVerifits property, so handlers track that
        /// preference.
        /// </summary>
        public event UserPreferenceChangedEventHandler ScanNetworkForVerifitsChanged
        {
            add { getMyDelegate(UserPreference.AutoREMScanForVerifits).m_handler += value; }
            remove { getMyDelegate(UserPreference.AutoREMScanForVerifits).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler IPAddressFromChanged
        {
            add { getMyDelegate(UserPreference.AutoREMIPAddressFrom).m_handler += value; }
            remove { getMyDelegate(UserPreference.AutoREMIPAddressFrom).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler IPAddressToChanged
        {
            add { getMyDelegate(UserPreference.AutoREMIPAddressTo).m_handler += value; }
            remove { getMyDelegate(UserPreference.AutoREMIPAddressTo).m_handler -= value; }
        }
    }
}
