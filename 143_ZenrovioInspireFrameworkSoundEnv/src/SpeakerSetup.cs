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
        // Other-version names that 063 uses; no file gives their meaning or values.
        FiveOne = 7,
        NoSpeakers = 8,
        None = 9,
        SixSpeaker = 10,
        Stereo = 11,
        TwoSpeaker = 12,
    }
}
