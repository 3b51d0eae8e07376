/*
 * Holds the one key for the pink noise calibration tone.
 */
using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public class SoundCalibrationSoundTypes
    {
        public const String PinkNoiseCalibrationTone = "PinkNoiseCalibrationTone";
    }
}
