namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
	/// Provides access to user preferences 
	/// </summary>
	public class AutoAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        #region AutoAccessUserPreferencesFacade holder class
        /// <summary>
		/// Initializes a new instance of the AutoAccessUserPreferencesFacade class.
		/// </summary>
        public AutoAccessUserPreferencesFacade() { }
        #endregion        
    }  
}
