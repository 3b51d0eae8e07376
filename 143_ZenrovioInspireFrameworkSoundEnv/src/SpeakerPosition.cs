namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    /// <summary>
    /// Undefined is 0, so an unset field defaults to it.
    /// </summary>
    public enum SpeakerPosition
    {
        Undefined = 0,
        Center,
        FrontRight,
        RearRight,
        RearLeft,
        FrontLeft,
        StereoRight,
        StereoLeft
    }
}
