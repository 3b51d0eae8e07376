/*
 * Publishes one change event per DSL preference, each backed by the weak handler list that
 * CommonDelegateUserPreferencesFacade keeps for that preference. Adding or removing a handler
 * calls getMyDelegate, which on first use for a preference adds it to UserPreferencesToMonitor and
 * creates its entry. The base class's OnMonitoredPreferencesChanged then invokes the handlers of
 * each monitored preference that changed. Handlers are held weakly, and each facade instance keeps
 * its own table, so a subscriber hears only changes handled by the instance it subscribed to.
 */
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.UserPreferences;


namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
	/// Provides access to user preferences on the DSLio tab
	/// </summary>
	public class DSLioTabUserPreferencesFacade : DSLioAccessUserPreferencesFacade
    {
        /// <summary>
        /// Initializes a new instance of the DSLioTabUserPreferencesFacade class.
        /// </summary>
        public DSLioTabUserPreferencesFacade() : base() { }
                      
               
        #region DSLio user preferences
        
        /// <summary>
        /// BirthDate event
        /// </summary>
        public event UserPreferenceChangedEventHandler BirthDateChanged
        {
            add
            {
                // The first subscription to BirthDateChanged is what makes this instance watch the
                // BirthDate preference at all.
                getMyDelegate(UserPreference.BirthDate).m_handler += value;
            }
            remove
            {
                // Removing also goes through getMyDelegate, so a remove before any add still
                // creates the entry and starts monitoring. Entries are never dropped once created,
                // even after the last handler leaves.
                getMyDelegate(UserPreference.BirthDate).m_handler -= value;
            }
        }

        /// <summary>
		/// TransducerType event
		/// </summary>
		public event UserPreferenceChangedEventHandler TransducerTypeChanged
        {
            add
            {
                // TransducerTypeChanged fires for the same preference key that the TransducerType
                // property reads and writes.
                getMyDelegate(UserPreference.TransducerType).m_handler += value;
            }
            remove
            {
                getMyDelegate(UserPreference.TransducerType).m_handler -= value;
            }
        }

        /// <summary>
		/// HLtoSPLConversion event
		/// </summary>
		public event UserPreferenceChangedEventHandler HLtoSPLConversionChanged
        {
            add
            {
                getMyDelegate(UserPreference.HLtoSPLConversion).m_handler += value;
            }
            remove
            {
                getMyDelegate(UserPreference.HLtoSPLConversion).m_handler -= value;
            }
        }
        
        /// <summary>
        /// RearEarTo2ccCoupler event
        /// </summary>
        public event UserPreferenceChangedEventHandler RearEarTo2ccCouplerConversionChanged
        {
            add
            {
                getMyDelegate(UserPreference.RearEarTo2ccCouplerConversion).m_handler += value;
            }
            remove
            {
                getMyDelegate(UserPreference.RearEarTo2ccCouplerConversion).m_handler -= value;
            }
        }

        /// <summary>
        /// MaximumOutput event
        /// </summary>
        public event UserPreferenceChangedEventHandler MaximumOutputChanged
        {
            add
            {
                getMyDelegate(UserPreference.MaximumOutput).m_handler += value;
            }
            remove
            {
                getMyDelegate(UserPreference.MaximumOutput).m_handler -= value;
            }
        }

        /// <summary>
        /// SpeechSpectrum event
        /// </summary>
        public event UserPreferenceChangedEventHandler SpeechSpectrumChanged
        {
            add
            {
                getMyDelegate(UserPreference.SpeechSpectrum).m_handler += value;
            }
            remove
            {
                getMyDelegate(UserPreference.SpeechSpectrum).m_handler -= value;
            }
        }
                
        /// <summary>
        /// HearingAidCircuit event
        /// </summary>
        public event UserPreferenceChangedEventHandler HearingAidCircuitChanged
        {
            add
            {
                // HearingAidCircuitChanged watches UserPreference.HearingAidCircuit, the key
                // behind the DSLPrescriptionType property of the base class.
                getMyDelegate(UserPreference.HearingAidCircuit).m_handler += value;
            }
            remove
            {
                getMyDelegate(UserPreference.HearingAidCircuit).m_handler -= value;
            }
        }
        #endregion
              
    }
}
