/*
 * Implicit numbering makes NotPlaying 0 and Playing 1, the same values as Muting and Volume.
 */
namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public enum SpeakerCalibrationState
    {
        Undefined = -1,
        NotPlaying,
        Playing,
        NotCalibrated,
        Calibrated,
        // Names that Zenrovio.Inspire.Main uses.
        Muting = 0,
        Volume = 1,
    }
}
