#region -- Using --

using System;
using Zenrovio.Framework;

#endregion

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Defines a type that provides access to the Hearing Instrument Communications Library and its resources.
    /// </summary>
    public sealed class CommunicationsService
    {
        #region -- Members --

        /// <summary>
        /// A weak multicast delegate, so a subscriber is not kept alive by this static event alone.
        /// </summary>
        private static WeakMulticastDelegate<CommunicationsSystemFailureHandler> _SystemFailure;
        /// <summary>
        /// Guards startup, shutdown and IsRunning so they never run against each other.
        /// </summary>
        private static object _syncRoot = new object();

        #endregion

        #region -- Constructor --

        /// <summary>
        /// Prevents this type from being instantiated.
        /// </summary>
        private CommunicationsService()
        { }

        #endregion

        #region -- Public Properties --

        /// <summary>
        /// Gets a boolean value indicating whether the communications subsystem is running.
        /// </summary>
        public static Boolean IsRunning
        {
            // Takes the same lock as startup and shutdown, so the answer is never read while one
            // of them is part way through.
            get { lock (_syncRoot) { return TaskExecutive.Instance.IsRunning; } }
        }

        #endregion

        #region -- Public Methods --

        /// <summary>
        /// Initializes the communications subsystem.
        /// </summary>
        public static void StartupCommunications()
        {
            lock (_syncRoot)
            {
                TaskExecutive.Instance.Startup();
            }
        }

        /// <summary>
        /// Shuts down the communications subsystem.
        /// </summary>
        public static void ShutdownCommunications()
        {
            lock (_syncRoot)
            {
                TaskExecutive.Instance.Shutdown();
            }
        }

        #endregion

        #region -- Public Events --

        /// <summary>
        /// Occurs when a fatal error is encountered in the communications subsystem.
        /// </summary>
        [WeakEvent("_SystemFailure")]
        public static event CommunicationsSystemFailureHandler SystemFailure
        {
            add { WeakMulticastDelegate<CommunicationsSystemFailureHandler>.Add(ref _SystemFailure, value); }
            remove { WeakMulticastDelegate<CommunicationsSystemFailureHandler>.Remove(ref _SystemFailure, value); }
        }

        #endregion

        #region -- SystemFailure Event Helpers --

        /// <summary>
        /// Raises SystemFailure with a null sender, because the service is static.
        /// </summary>
        internal static void FireSystemFailureEvent(Exception error)
        {
            // Copies the field first so that a remove on another thread between the check and the
            // call cannot leave a null.
            var tempHandler = _SystemFailure;
            if (tempHandler != null)
                tempHandler.Invoke(null, new CommunicationsSystemFailureEventArgs(error));
        }

        #endregion
    }
}
