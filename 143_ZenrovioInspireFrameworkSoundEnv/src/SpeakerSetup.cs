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
        FiveOneSurroundSpeakers = 6
    }
}
