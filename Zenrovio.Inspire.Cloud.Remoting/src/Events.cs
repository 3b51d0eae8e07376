/*
 * Declares the handler signatures used by ICloudService and EventProxy. The three change
 * notifications take no arguments, so they carry no data about what changed.
 */
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.Cloud.Remoting
{
    public delegate void SelectedRemoteProgrammingItemChangedEvent();
    public delegate void SelectedConnectedPatientChangedEvent();
    public delegate void CanLaunchLoginChangedEvent();
    public delegate void LoginStatusChangedEvent(LoginStatusChangedEventArgs args);
    public delegate void LaunchRemoteProgrammingRequestEvent(LaunchRemoteProgrammingRequestEventArgs args);
    public delegate void LaunchLiveRemoteFittingEvent(LaunchLiveRemoteFittingEventArgs args);
}
