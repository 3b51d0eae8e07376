/*
 * Time constant for sound calibration input levels, either Slow at zero or Fast.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public enum SoundCalibrationInputLevelTimeConstants
    {
        Slow = 0,
        Fast
    }
}
