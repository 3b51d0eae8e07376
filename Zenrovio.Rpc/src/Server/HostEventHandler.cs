namespace Zenrovio.Rpc.Server
{
    /// <summary>
    /// Handles the dispatcher's HostConnected, HostDisconnected and HostTimeout events.
    /// </summary>
    public delegate void HostEventHandler(object sender, HostEventArgs e);
}
