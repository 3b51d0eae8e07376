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
        StereoLeft,
        // Other-version names that 063 uses; no file gives their meaning or values.
        Front = 1,
        LeftCenter = 2,
        Side = 3,
        TrueLeftFront = 4,
        TrueLeftRear = 5,
        TrueRightCenter = 6,
        TrueRightFront = 7,
        TrueRightFrontCenter = 8,
        TrueRightRear = 9,
    }
}
