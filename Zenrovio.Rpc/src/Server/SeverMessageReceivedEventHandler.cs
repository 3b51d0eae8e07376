namespace Zenrovio.Rpc.Server
{
    /// <summary>
    /// Handles the dispatcher's MessageReceived event for requests addressed to "Server".
    /// </summary>
    public delegate void SeverMessageReceivedEventHandler(object sender, ServerMessageReceivedEventArgs e);
}
