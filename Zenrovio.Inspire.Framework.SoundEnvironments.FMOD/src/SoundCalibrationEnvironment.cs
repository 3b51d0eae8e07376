/*
 * Calibration environment that loads the InspireDesigner/SoundCalibration event group through the
 * base class without a locale.
 */
namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    internal class SoundCalibrationEnvironment : SoundEnvironmentBase, ISoundCalibrationEnvironment
    {
        public SoundCalibrationEnvironment() : base(SoundEnvironment.SoundCalibration, "InspireDesigner/SoundCalibration") { }
    }
}
