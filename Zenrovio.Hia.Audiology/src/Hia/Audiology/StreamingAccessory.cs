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
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Invalid = 6,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AudioHub = 7,
        MobileAudioLink = 8,
        MultiFunctionRemote = 9,
        SimpleMic = 10,
        TVBox = 11,
        TeleCoilStreamer = 12,
        Thread = 13,
        ZenrovioMicUltra = 14,
        ZircaRemoteControl = 15
    }
}
