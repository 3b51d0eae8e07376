using System;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Conversions between electro-acoustic amplitudes and decibels.
    /// </summary>
    public static class ElectroAcousticTransformations
    {
        /// <summary>
        /// The level in dB of an amplitude (pressure, voltage, or bit value): 20·log10(amplitude).
        /// </summary>
        public static double DecibelsMagnitudeFromAmplitude(double amplitude)
        {
            return 20.0 * Math.Log10(amplitude);
        }
    }
}
