using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    /// <summary>
    /// The sound calibration scene: plays the calibration events from each speaker position
    /// through the common sound environment members; it adds none of its own.
    /// </summary>
    public interface ISoundCalibrationEnvironment : ISoundEnvironmentBase
    {
    }
}
