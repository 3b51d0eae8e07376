using System;
using System.Windows;
using Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// IModuleAPI interface
    /// </summary>
    public interface IModuleAPI
    {
        #region Properties

        /// <summary>
        /// Gets the current patient gets gathered too often.
        /// </summary>
        /// <value>
        /// The current patient.
        /// </value>
        IPatient CurrentPatient { get; }

        /// <summary>
        /// Gets the current session.
        /// </summary>
        /// <value>
        /// The current session.
        /// </value>
        ISession CurrentSession { get; }

        /// <summary>
        /// Gets the current functions session.
        /// </summary>
        /// <value>
        /// The current functions session.
        /// </value>
        IGaesFunctionsSession CurrentFunctionsSession { get; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        global::Gaes.GaesHub.IGaesService.IGaesFunctions Data { get; }

        /// <summary>
        /// Sets the event action added.
        /// </summary>
        /// <value>
        /// The event action added.
        /// </value>
        Service.EventActionAddedEventHandler EventActionAdded { set; }

        /// <summary>
        /// Sets the event action updated.
        /// </summary>
        /// <value>
        /// The event action added.
        /// </value>
        Service.EventActionUpdatedEventHandler EventActionUpdated { set; }

        #endregion
        #region Methods

        /// <summary>
        /// Creates the this instance.
        /// </summary>
        /// <returns></returns>
        IAction CreateEmptyAction();

        /// <summary>
        /// Creates the native Gaes empty action to store.
        /// </summary>
        /// <returns></returns>
        global::Gaes.GaesHub.IGaesService.Action CreateEmptyNativeGaesAction();

        /// <summary>
        /// Gets the language LCID.
        /// </summary>
        /// <returns>Creates the language lcid </returns>
        int GetLanguageLCID();

        /// <summary>
        /// Gets the launch action.
        /// </summary>
        /// <returns>
        /// The action that launched this module
        /// </returns>
        IAction GetLaunchAction();

        /// <summary>
        /// Gets the state of the proxy.
        /// </summary>
        /// <returns>The state of the proxy</returns>
        string GetProxyState();

        /// <summary>
        /// Redeclared so that implementers must supply their own ToString. The null wrapper returns
        /// null from it.
        /// </summary>
        string ToString();

        /// <summary>
        /// Registers the application into system.
        /// </summary>
        /// <returns>True if successful, False otherwise</returns>
        bool RegisterApplicationIntoSystem();

        /// <summary>
        /// Registers the application into a stand alone Gaes Hub.
        /// </summary>
        /// <returns>True if successful, False otherwise</returns>
        bool RegisterApplicationIntoGaesHub();

        /// <summary>
        /// Uns the register.
        /// </summary>
        void UnRegister();

        /// <summary>
        /// Determines whether [is set].
        /// </summary>
        /// <returns>True if set, False otherwise</returns>
        bool IsSet();

        #endregion
    }
}
