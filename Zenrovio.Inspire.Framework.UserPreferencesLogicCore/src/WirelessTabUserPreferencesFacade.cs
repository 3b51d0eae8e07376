using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Adds change events for the wireless preferences, each forwarding subscriptions to the shared
    /// per-preference delegate.
    /// </summary>
    public class WirelessTabUserPreferencesFacade : WirelessAccessUserPreferencesFacade
    {
        public event UserPreferenceChangedEventHandler SharcEnvironmentChanged
        {
            add
            {
                // Handlers are stored on the delegate for this preference key, so unsubscribing
                // must go through the same event to be removed.
                getMyDelegate(UserPreference.SharcEnvironment).m_handler += value;
            }
            remove
            {
                getMyDelegate(UserPreference.SharcEnvironment).m_handler -= value;
            }
        }

        /// <summary>
        /// Raised when the ignored serial number list preference changes.
        /// </summary>
        public event UserPreferenceChangedEventHandler IgnoreSerialNumberListChanged
        {
            add
            {
                this.getMyDelegate(UserPreference.IgnoreSerialNumberList).m_handler += value;
            }
            remove
            {
                this.getMyDelegate(UserPreference.IgnoreSerialNumberList).m_handler -= value;
            }
        }

        /// <summary>
        /// If set to true, the discovery toast will display at the start of each Wireless Access session.  It can be toggled off via the X-out button.
        /// </summary>
        public event UserPreferenceChangedEventHandler ShowDiscoveryToastChanged
        {
            add
            {
                this.getMyDelegate(UserPreference.ShowDiscoveryToast).m_handler += value;
            }
            remove
            {
                this.getMyDelegate(UserPreference.ShowDiscoveryToast).m_handler -= value;
            }
        }

        /// <summary>
        /// The event called when the country of sale gets changed by the user
        /// </summary>
        public event UserPreferenceChangedEventHandler RFProfileCountryChanged
        {
            add
            {
                // Bound to the CurrentRFLocale preference key, so it fires for any change to the
                // country of sale value.
                this.getMyDelegate(UserPreference.RFProfileCountry).m_handler += value;
            }
            remove
            {
                this.getMyDelegate(UserPreference.RFProfileCountry).m_handler -= value;
            }
        }
    }
}
