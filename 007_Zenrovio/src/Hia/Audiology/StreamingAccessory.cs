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
        NuanceTableMic,
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        Invalid = 6
    }
}
