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
        // Names that Zenrovio.Inspire.Main uses. The calibration rings' speakers are the dialog's (stereo: the front
        // pair; 5.1: center, front and rear pairs), and Front is the center speaker that speech mapping plays;
        // LeftCenter, Side and TrueRightCenter are numbered after every other member.
        Front = Center,
        LeftCenter = 8,
        Side = 9,
        TrueLeftFront = FrontLeft,
        TrueLeftRear = RearLeft,
        TrueRightCenter = 10,
        TrueRightFront = FrontRight,
        TrueRightFrontCenter = Center,
        TrueRightRear = RearRight,
    }
}
