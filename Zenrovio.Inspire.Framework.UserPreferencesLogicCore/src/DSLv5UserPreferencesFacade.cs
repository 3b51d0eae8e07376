using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Exposes change events for the DSL v5 User Preferences without
    /// the need to understand how they are stored and managed by the underlying
    /// Working Uncommitted Committed architecture.  To implement 
    /// this class it is required that the implementor adds event handlers
    /// for each UserPreference category that is of interest.
    /// </summary>
    public class DSLv5UserPreferencesFacade : DSLv5AccessUserPreferencesFacade
    {

        /// <summary>
        /// Handlers attach to the delegate kept for this preference key, so adding or removing here
        /// changes the same handler list the base class raises for that key.
        /// </summary>
        public event UserPreferenceChangedEventHandler TransducerTypeChanged
        {
            add { this.getMyDelegate(UserPreference.DSLv5Audiometry).m_handler += value; }
            remove { this.getMyDelegate(UserPreference.DSLv5Audiometry).m_handler -= value; }
        }

        /// <summary>
        /// Subscribes to the preference that holds whether brain-response levels are entered as
        /// nHL; the event name and the preference key differ.
        /// </summary>
        public event UserPreferenceChangedEventHandler ABR_nHL_eHLChanged
        {
            add { this.getMyDelegate(UserPreference.DSLv5UsenHL).m_handler += value; }
            remove { this.getMyDelegate(UserPreference.DSLv5UsenHL).m_handler -= value; }
        }

        /// <summary>
        /// Raised for the per-ear conversion table as a whole, not for single frequency cells.
        /// </summary>
        public event UserPreferenceChangedEventHandler nHLeHLConversionChanged
        {
            add { this.getMyDelegate(UserPreference.DSLv5nHLeHLConversion).m_handler += value; }
            remove { this.getMyDelegate(UserPreference.DSLv5nHLeHLConversion).m_handler -= value; }
        }
    };
}
