namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    /// <summary>
    /// Each value equals the total speaker count, and 5.1 counts the bass, giving 6.
    /// </summary>
    public enum SpeakerSetup
    {
        Undefined = -1,
        NoSpeaker,
        DesktopStereoSpeakers = 2,
        FiveOneSurroundSpeakers = 6,
        // Names that Zenrovio.Inspire.Main uses for the speaker count that the sound card reports (FiveOne and
        // SixSpeaker are 5.1, Stereo and TwoSpeaker the desktop pair).
        FiveOne = FiveOneSurroundSpeakers,
        NoSpeakers = NoSpeaker,
        None = 9,
        SixSpeaker = FiveOneSurroundSpeakers,
        Stereo = DesktopStereoSpeakers,
        TwoSpeaker = DesktopStereoSpeakers,
    }
}
