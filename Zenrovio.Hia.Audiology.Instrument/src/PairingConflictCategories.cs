/*
 * Lists the fourteen kinds of setting that can conflict when instruments are paired, numbered 0 to
 * 13. They run from memories and remote control through streaming, directionality and microphone
 * settings to user control.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum PairingConflictCategories
    {
        Memories = 0,
        RemoteControl = 1,
        AudioStreaming = 2,
        PushButton = 3,
        SelfLearning = 4,
        UserControlDirection = 5,
        HearingAidMicrophoneSettingsWhileStreaming = 6,
        AutoStreamingEnabled = 7,
        RemoteMic = 8,
        MiniMobile = 9,
        Directionality = 10,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        MicrophoneSettingsPerMemory = 11,
        OptimizedStreaming = 12,
        UserControl = 13
    }
}
