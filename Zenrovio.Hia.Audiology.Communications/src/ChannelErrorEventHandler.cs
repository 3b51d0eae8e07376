namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Handler for a channel error notification
    /// </summary>
    public delegate void ChannelErrorEventHandler(object source, ChannelErrorEventArgs e);
}
