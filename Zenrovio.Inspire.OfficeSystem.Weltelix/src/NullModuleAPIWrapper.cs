using Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Wrapper class for an empty (null) module api class. Used when GAES is not installed so as to similate a null Gaes module.
    /// </summary>
    public class NullModuleAPIWrapper : IModuleAPI
    {

        /// <summary>
        /// Represents the standalone audiogram module's name.
        /// </summary>
        public const string STANDALONE_AUDIOGRAM_MODULE_NAME = "Zenrovio.Inspire.AudiogramModule.noahaud";

        #region IModuleAPI Members

        /// <summary>
        /// Gets the current patient information.
        /// </summary>
        /// <value>
        /// The current patient information.
        /// </value>
        public IPatient CurrentPatient
        {
            get
            {
                // Every member of this class returns null, false or -1, or does nothing. Callers
                // must handle those values.
                return null;
            }
        }

        /// <summary>
        /// Gets the current session.
        /// </summary>
        /// <value>
        /// The current session.
        /// </value>
        public ISession CurrentSession
        {
            get
            {
                // Returns null, so any code that reads CurrentSession through this wrapper must
                // check for null before dereferencing.
                return null;
            }
        }

        /// <summary>
        /// Gets the current functions session.
        /// </summary>
        /// <value>
        /// The current functions session.
        /// </value>
        public IGaesFunctionsSession CurrentFunctionsSession
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the data interface.
        /// </summary>
        /// <value>
        /// The IGaesFunctions interface.
        /// </value>
        public IGaesFunctions Data
        {
            get
            {
                // No data interface exists without the hub, so data calls through this wrapper get
                // null.
                return null;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Sets the EventActionAddedEventHandler
        /// </summary>
        /// <value>
        /// The event action added.
        /// </value>
        public global::Gaes.GaesHub.IGaesService.Service.EventActionAddedEventHandler EventActionAdded
        {
            // Handler assignments are accepted and dropped, so the events never fire in standalone
            // mode.
            set { }
        }

        /// <summary>
        /// Sets the EventActionUpdatedEventHandler
        /// </summary>
        /// <value>
        /// The event action added.
        /// </value>
        public global::Gaes.GaesHub.IGaesService.Service.EventActionUpdatedEventHandler EventActionUpdated
        {
            set { }
        }

        #endregion


        /// <summary>
        /// Creates an empty object action to store.
        /// </summary>
        public IAction CreateEmptyAction()
        {
            // Callers creating an action without the hub receive null and must not dereference it.
            return null;
        }

        /// <summary>
        /// Creates the native Gaes empty action to store.
        /// </summary>
        /// <returns></returns>
        public global::Gaes.GaesHub.IGaesService.Action CreateEmptyNativeGaesAction()
        {
            return null;
        }

        /// <summary>
        /// Gets the language LCID.
        /// </summary>
        /// <returns>Always -1 in the NullModuleAPIWrapper implementation.</returns>
        public int GetLanguageLCID()
        {
            // -1 means no hub language. It is not a valid LCID.
            return -1;
        }

        /// <summary>
        /// Gets the launch action.
        /// </summary>
        public IAction GetLaunchAction()
        {
            // No launch action exists, so the initialization code skips the starting item and
            // order lookup.
            return null;
        }

        /// <summary>
        /// Gets the state of the proxy.
        /// </summary>
        /// <returns>Always returns null in the NullModuleAPIWrapper implementation.</returns>
        public string GetProxyState()
        {
            return null;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns null, unlike object.ToString(), which normally returns a non-null string.
            return null;
        }
        #endregion

        #region IModuleAPI Members

        #endregion

        #region IModuleAPI Members

        /// <summary>
        /// Registers the application into system.
        /// </summary>
        /// <returns>Always returns false in the NullModuleAPIWrapper implementation.</returns>
        public bool RegisterApplicationIntoSystem()
        {
            // Registration always fails, so RegisterWithGaes leaves IsConnectedToGaes false.
            return false;
        }

        /// <summary>
        /// Registers the application into system.
        /// </summary>
        /// <returns>Always returns false in the NullModuleAPIWrapper implementation.</returns>
        public bool RegisterApplicationIntoGaesHub()
        {
            // Always false, so an attempt to connect through this wrapper never marks Inspire as
            // connected.
            return false;
        }

        /// <summary>
        /// Uns the register.
        /// </summary>
        public void UnRegister()
        {
        }

        /// <summary>
        /// Determines whether this instance is set.
        /// </summary>
        /// <returns>Always returns false in the NullModuleAPIWrapper implementation.</returns>
        public bool IsSet()
        {
            // The wrapper itself reports unset, which lets callers tell it apart from a live hub
            // wrapper.
            return false;
        }




        #endregion IModuleAPI Members
    }
}
