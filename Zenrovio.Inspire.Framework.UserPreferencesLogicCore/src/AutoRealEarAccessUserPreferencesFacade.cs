/*
 * Exposes three AutoREM user preferences as typed properties, each bound to one UserPreference
 * key. Getters read through UserPrefManager, and setters pass the value to its SetPending methods
 * instead of a direct set.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
	public class AutoRealEarAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade
	{
        public bool ScanNetworkForVerifits
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.AutoREMScanForVerifits); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.AutoREMScanForVerifits, value); }
        }

        /// <summary>
        /// IPAddressFrom and IPAddressTo are stored as plain strings, and nothing here checks their
        /// format or whether From comes before To.
        /// </summary>
        public string IPAddressFrom
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.AutoREMIPAddressFrom); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.AutoREMIPAddressFrom, value); }
        }

        public string IPAddressTo
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.AutoREMIPAddressTo); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.AutoREMIPAddressTo, value); }
        }
	}
}
