namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments
{
    /// <summary>
    /// Positions of the HIA "AudioStreamingMicrophoneEnabledPerMemory" adjustment that the mute-mic
    /// adjustment sets: its taper runs 0 to 4, and position 4 is the microphone off.
    /// </summary>
    public enum HIAAudioStreamingMicrophoneEnabledPerMemoryPositions
    {
        Mute = 4
    }
}
