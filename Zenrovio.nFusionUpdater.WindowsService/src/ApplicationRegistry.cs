using Zenrovio.nFusionUpdater.Common;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    /// <summary>
    /// Zenrovio.nFusionUpdater.WindowsService.ApplicationRegistry
    /// </summary>
    /// <remarks>
    /// Local implementation of Zenrovio.nFusionUpdater.Common.IApplicationRegistry.
    /// </remarks>
    class ApplicationRegistry : IApplicationRegistry
    {
        /// <summary>
        /// Backing store for every registry operation; its contents are written to disk through
        /// store.Save().
        /// </summary>
        private RegisteredApplicationStore store;

        /// <summary>
        /// Guards store for every interface method, so a change and its save happen as one step
        /// under the lock.
        /// </summary>
        private object syncRoot = new object();

        #region Constructor 

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">The store's file name.</param>
        /// <remarks>
        /// Loads the store from the file name data.
        /// </remarks>
        internal ApplicationRegistry(string fileName)
        {
            // The store is loaded from Configuration.ApplicationRegistryLocation, so the file name
            // passed in does not choose the file.
            store = RegisteredApplicationStore.Load(Configuration.ApplicationRegistryLocation);
        }
        #endregion

        #region Private (not thread-safe) methods

        /// <summary>
        /// Adds the application.
        /// </summary>
        /// <param name="applicationName">The applicationName of the application to add.</param>
        /// <remarks>
        /// If the applicationName is in the registry, does nothing.
        /// </remarks>
        /// <returns>true iff the registry was changed.</returns>
        private bool Add(string applicationName) 
        {
            // Whether the registry changed comes from the store, so callers save only when this
            // returns true.
            return store.AddApplication(applicationName);
		}


        /// <summary>
        /// Registers (and adds, if necessary) the application registry.
        /// </summary>
        /// <param name="applicationName">The application to register.</param>
        /// <returns>true iff the registry was changed.</returns>
		private bool Register(string applicationName)
		{
            // The store decides whether registering changed anything; a true result makes the
            // caller save.
            return store.RegisterApplication(applicationName);
        }


		/// <summary>
		/// Unregisters (and adds, if necessary) the application registry.
		/// </summary>
		/// <param name="applicationName">The application to unregister.</param>
		/// <returns>true iff the registry was changed.</returns>
		private bool Unregister(string applicationName)
		{
            bool result = false;
            // An unknown name is not an error here: nothing changes and false is returned, so
            // nothing is saved.
            RegisteredApplication registeredApplication = store[applicationName];
            if (registeredApplication != null)
            {
                // The entry and its properties stay in the store; only the flag changes, so
                // GetAllApplications still lists it.
                registeredApplication.Registered = false;
                // This is true even if the application was already unregistered, so a repeat call
                // still saves.
                result = true;
            }
            return result;
		}


        /// <summary>
        /// Determines whether the application is registered.
        /// </summary>
        /// <param name="applicationName">The application to validate.</param>
        /// <returns>true iff the application is registered.</returns>
        private bool IsRegistered(string applicationName)
        {
            RegisteredApplication registeredApplication = store[applicationName];
            // An unknown name counts as not registered rather than throwing.
            return registeredApplication != null && registeredApplication.Registered;
        }


		/// <summary>
		/// Gets the application property value.
		/// </summary>
		/// <param name="applicationName">The application to find.</param>
		/// <param name="propertyName">The name of the property to find.</param>
        /// <returns>null if the property is not there, the value if it is.</returns>
		private string GetApplicationProperty(string applicationName, string propertyName)
		{
			string result = null;
            // Lookup is by the application entry alone; an entry that is present but unregistered
            // still returns its properties.
            RegisteredApplication registeredApplication = store[applicationName];
            if (registeredApplication != null)
            {
                ApplicationProperty applicationProperty = registeredApplication[propertyName];
                if (applicationProperty != null)
                {
                    // A missing property gives null, unlike a missing application, which throws
                    // below.
                    result = applicationProperty.Value;
                }
            }
            else
            {
                throw new ApplicationNotRegisteredException(string.Format(CultureInfo.InvariantCulture, "Application {0} not registered.", applicationName));
            }
            return result;
		}

        /// <summary>
        /// Sets the application property.
        /// </summary>
        /// <param name="applicationName">The application to use.</param>
        /// <param name="property">The property to set.</param>
        /// <returns>true if the value was changed.</returns>
		private bool SetApplicationProperty(string applicationName, ApplicationProperty property)
        {
            bool result = false;
            RegisteredApplication registeredApplication = store[applicationName];
            if (registeredApplication != null)
            {
                // Properties are matched by name, so a name holds at most one property when added
                // only through this method.
                ApplicationProperty applicationProperty = registeredApplication[property.Name];
                if (applicationProperty != null)
                {
                    // Only TypeName and Value are copied onto the existing object, so the caller's
                    // instance is not stored in this case.
                    applicationProperty.TypeName = property.TypeName;
                    applicationProperty.Value = property.Value;
                }
                else
                {
                    // A new name stores the caller's object itself, so later changes to it affect
                    // the registry.
                    registeredApplication.Properties.Add(property);
                }
                // This reports a change even when the values were equal, so every successful set
                // is saved.
                result = true;
            }
            else
            {
                throw new ApplicationNotRegisteredException(string.Format(CultureInfo.InvariantCulture, "Application {0} not registered.", applicationName));
            }
            return result;
        }


        /// <summary>
        /// Removes the application property.
        /// </summary>
        /// <param name="applicationName">The application to use.</param>
        /// <param name="propertyName">The name of the property to remove.</param>
        /// <returns>true iff the application was removed.</returns>
		private bool RemoveApplicationProperty(string applicationName, string propertyName) 
        {
            bool result = false;
            RegisteredApplication registeredApplication = store[applicationName];
            if (registeredApplication != null)
            {
                ApplicationProperty applicationProperty = registeredApplication[propertyName];
                if (applicationProperty != null)
                {
                    // Removing a property that is not present returns false, so no save happens.
                    registeredApplication.Properties.Remove(applicationProperty);
                    result = true;
                }
            }
            else
            {
                throw new ApplicationNotRegisteredException(string.Format(CultureInfo.InvariantCulture, "Application {0} not registered.", applicationName));
            }
            return result;
		}


        /// <summary>
        /// Gets the properties for a given application.
        /// </summary>
        /// <param name="applicationName">The name of the application to get.</param>
        /// <returns></returns>
        /// <exception cref="ApplicationNotRegisteredException">If the application is not registered.</exception>
        internal ApplicationProperty[] GetApplicationProperties(string applicationName)
        {
            ApplicationProperty[] result = null;
            // This internal method takes the lock itself, unlike the other internal helpers in
            // this region.
            lock (syncRoot)
            {
                RegisteredApplication application = store[applicationName];
                if (application != null)
                {
                    // The array is a snapshot of the list; the property objects in it are the
                    // stored ones.
                    result = application.Properties.ToArray();
                }
                else
                {
                    throw new ApplicationNotRegisteredException(string.Format(CultureInfo.InvariantCulture, "Application {0} not registered.", applicationName));
                }
            }
            return result;
        }


        /// <summary>
        /// Gets the registered applications.
        /// </summary>
        /// <returns></returns>
        internal RegisteredApplication[] GetRegisteredApplications()
        {
            // Only entries with Registered set are returned; entries marked unregistered are
            // filtered out.
            return store.RegisteredApplications.Where(app => app.Registered).ToArray();
        }


        /// <summary>
        /// Gets all the applications.
        /// </summary>
        /// <returns></returns>
        internal RegisteredApplication[] GetAllApplications()
        {
            // Unregistered entries are included, since Unregister keeps them in the store.
            return store.RegisteredApplications.ToArray();
        }
        
        #endregion Private (not thread-safe) methods

        #region IApplicationRegistry methods
        void IApplicationRegistry.Add(string applicationName)
        {
            lock (syncRoot)
            {
                bool needsSave = Add(applicationName);
                if (needsSave)
                {
                    // Saving inside the lock keeps a concurrent change from being written halfway.
                    store.Save();
                }
            }
        }


        void IApplicationRegistry.Register(string applicationName)
        {
            lock (syncRoot)
            {
                bool needsSave = Register(applicationName);
                if (needsSave)
                {
                    store.Save();
                }
            }
        }


        void IApplicationRegistry.Register(string applicationName, params ApplicationProperty[] properties)
        {
            lock (syncRoot)
            {
                // The application is registered first, so that SetApplicationProperty finds it and
                // does not throw.
                bool needsSave = Register(applicationName);
                if (properties != null)
                {
                    foreach (ApplicationProperty property in properties)
                    {
                        // Using |= keeps a true result from earlier steps; one change is enough to
                        // save once at the end.
                        needsSave |= SetApplicationProperty(applicationName, property);
                    }
                }
                if (needsSave)
                {
                    store.Save();
                }
            }
        }


        void IApplicationRegistry.Unregister(string applicationName)
        {
            lock (syncRoot)
            {
                bool needsSave = Unregister(applicationName);
                if (needsSave)
                {
                    store.Save();
                }
            }
        }


        bool IApplicationRegistry.IsRegistered(string applicationName)
        {
            lock (syncRoot)
            {
                return IsRegistered(applicationName);
            }
        }


        string IApplicationRegistry.GetApplicationProperty(string applicationName, string propertyName)
        {
            lock (syncRoot)
            {
                return GetApplicationProperty(applicationName, propertyName);
            }
        }


        void IApplicationRegistry.SetApplicationProperty(string applicationName, ApplicationProperty property)
        {
            lock (syncRoot)
            {
                bool needsSave = SetApplicationProperty(applicationName, property);
                if (needsSave)
                {
                    store.Save();
                }
            }
        }


        void IApplicationRegistry.SetApplicationProperties(string applicationName, params ApplicationProperty[] properties)
        {
            lock (syncRoot)
            {
                bool needsSave = false;
                if (properties != null)
                {
                    foreach (ApplicationProperty property in properties)
                    {
                        // If the application is missing, the first property throws before anything
                        // is saved.
                        needsSave |= SetApplicationProperty(applicationName, property);
                    }
                }
                if (needsSave)
                {
                    store.Save();
                }
            }
        }


        void IApplicationRegistry.RemoveApplicationProperty(string applicationName, string propertyName)
        {
            lock (syncRoot)
            {
                // An unknown application throws here; a missing property only skips the save.
                bool needsSave = RemoveApplicationProperty(applicationName, propertyName);
                if (needsSave)
                {
                    store.Save();
                }
            }
        }
        #endregion
    }
}
