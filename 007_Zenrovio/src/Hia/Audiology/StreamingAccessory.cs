namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// None and Unknown are separate values; None is zero.
    /// </summary>
    public enum StreamingAccessory
    {
        None,
        Unknown,
        MultiFunctionAccessory,
        MiniRemoteMic,
        TVStreamer,
        NuanceTableMic
    }
}
