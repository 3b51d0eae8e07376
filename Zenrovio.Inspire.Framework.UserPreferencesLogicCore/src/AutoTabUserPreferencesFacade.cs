namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Provides access to user preferences on the AutoFit tab
    /// </summary>
	public class AutoTabUserPreferencesFacade : AutoAccessUserPreferencesFacade
    {
        /// <summary>
        /// Initializes a new instance of the AutoTabUserPreferencesFacade class.
        /// </summary>
        public AutoTabUserPreferencesFacade() : base() { }
                      
    }
}
