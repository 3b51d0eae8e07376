/*
 * Sound scenes and modes with explicit values from -1 to 15. Every value is distinct, so an int
 * maps back to exactly one name.
 */
namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public enum SoundEnvironment
    {
        Undefined = -1,
        Restaurant = 0,
        Home = 1,
        Automobile = 2,
        Theater = 3,
        Outdoors = 4,
        SoundCalibration = 5,
        HearingLossSimulator = 6,
        SpeechMapping = 7,
        // Names that Zenrovio.Inspire.Main uses.
        CounselingMusicSettingOnly = 8,
        Demo = 9,
        MediaPlayer = 10,
        None = 11,
        NotSet = 12,
        Sample = 13,
        Tinnitus = 14,
        Verify = 15,
    }
}
