/*
 * Relays cloud-service notifications to local subscribers across a .NET Remoting boundary. It
 * derives from MarshalByRefObject, so a remote holder of a reference gets a proxy, and the
 * LocalWrapperFor calls run in this object's own process. Each wrapper writes one log line and
 * then raises its matching event. The wrappers and events pair one to one and match the event
 * declarations on ICloudService.
 */
using Zenrovio.Framework.Logging;
using System;
using System.Runtime.CompilerServices;

namespace Zenrovio.Inspire.Cloud.Remoting
{
    public class EventProxy : MarshalByRefObject
    {
        public event SelectedRemoteProgrammingItemChangedEvent SelectedRemoteProgrammingItemChanged;
        public event SelectedConnectedPatientChangedEvent SelectedConnectedPatientChanged;
        public event CanLaunchLoginChangedEvent CanLaunchLoginChanged;
        public event LoginStatusChangedEvent LoginStatusChanged;
        public event LaunchRemoteProgrammingRequestEvent LaunchRemoteProgrammingRequestRequested;
        public event LaunchLiveRemoteFittingEvent LaunchLiveRemoteFittingRequested;

        public void LocalWrapperForSelectedRemoteProgrammingItemChanged()
        {
            BasicLogManager.GetLogger(GetType()).Info($"CLOUDAPP IPC EVENT - SelectedRemoteProgrammingItemChanged");
            // The null-conditional invoke means that with no subscriber the call only logs.
            SelectedRemoteProgrammingItemChanged?.Invoke();
        }

        public void LocalWrapperForSelectedConnectedPatientChanged()
        {
            BasicLogManager.GetLogger(GetType()).Info($"CLOUDAPP IPC EVENT - SelectedConnectedPatientChanged");
            SelectedConnectedPatientChanged?.Invoke();
        }

        public void LocalWrapperForCanLaunchLoginChanged()
        {
            BasicLogManager.GetLogger(GetType()).Info($"CLOUDAPP IPC EVENT - CanLaunchLoginChanged");
            CanLaunchLoginChanged?.Invoke();
        }

        public void LocalWrapperForLoginStatusChanged(LoginStatusChangedEventArgs args)
        {
            // The args are read for the log line before the event is raised, so null args throw
            // here and subscribers are never notified.
            BasicLogManager.GetLogger(GetType()).Info($"CLOUDAPP IPC EVENT - LoginStatusChanged - IsNowLoggedIn: {args.IsNowLoggedIn}");
            LoginStatusChanged?.Invoke(args);
        }

        public void LocalWrapperForLaunchRemoteProgrammingRequest(LaunchRemoteProgrammingRequestEventArgs args)
        {
            BasicLogManager.GetLogger(GetType()).Info($"CLOUDAPP IPC EVENT - LaunchRemoteProgrammingRequestRequested");
            LaunchRemoteProgrammingRequestRequested?.Invoke(args);
        }

        public void LocalWrapperForLaunchLiveRemoteFitting(LaunchLiveRemoteFittingEventArgs args)
        {
            BasicLogManager.GetLogger(GetType()).Info($"CLOUDAPP IPC EVENT - LaunchLiveRemoteFittingRequested");
            LaunchLiveRemoteFittingRequested?.Invoke(args);
        }

        /// <summary>
        /// A null lease gives the object an infinite lifetime, so remoting never disconnects it on
        /// a lease timeout while its process lives.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
