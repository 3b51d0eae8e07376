using System;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Manages registered applications and their properties, and drives update checks for them.
    /// </summary>
    public interface IApplicationHelper
    {
        /// <summary>
        /// Returns the assembly version of the Application.
        /// </summary>
        Version GetVersion();

        /// <summary>
        /// Adds a new Application.
        /// </summary>
        /// <param name="applicationName">name of the Application to add</param>
        void AddApplication(string applicationName);

        /// <summary>
        /// Registers an Application using the registered version of the Updater.
        /// </summary>
        /// <param name="applicationName">name of the Application to register</param>
        void RegisterApplication(string applicationName);

        /// <summary>
        /// Unregisters an Application.
        /// </summary>
        void UnregisterApplication(string applicationName);

        /// <summary>
        /// Returns true if the application is registered.
        /// </summary>
        bool IsApplicationRegistered(string applicationName);

        /// <summary>
        /// Sets an application property on the specified application.
        /// </summary>
        /// <param name="applicationName">name of the Application to set the property on</param>
        /// <param name="propertyName">name of the property</param>
        /// <param name="propertyType">full name of the type of the property</param>
        /// <param name="propertyValue">value of the property</param>
        void SetApplicationProperty(string applicationName, string propertyName, string propertyType,
            string propertyValue);

        /// <summary>
        /// Returns the value of the property that was set onto the specified application.
        /// </summary>
        /// <param name="applicationName">name of the Application</param>
        /// <param name="propertyName">the property name</param>
        string GetApplicationPropertyValue(string applicationName, string propertyName);

        /// <summary>
        /// Removes an application property, if it exists, from the specified application.
        /// </summary>
        /// <param name="applicationName">name of the Application to remove the property from</param>
        /// <param name="propertyName">name of the property</param>
        void RemoveApplicationProperty(string applicationName, string propertyName);

        /// <summary>
        /// Checks for updates to all registered applications.
        /// </summary>
        void CheckForUpdates();

        /// <summary>
        /// Removes any updates that have been downloaded but not yet installed.
        /// </summary>
        void RemovePendingUpdates();

        /// <summary>
        /// Set Inspire as closing
        /// </summary>
        void InspireClosing();
    }
}
