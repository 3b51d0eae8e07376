/*
 * Converts levels between hearing loss and sound pressure level for insert earphones by adding or
 * subtracting a frequency-dependent offset. Both conversion methods read one shared offset curve
 * and interpolate it at the requested frequency, so converting one way and back at the same
 * frequency returns the starting level.
 */
namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// http://en.wikipedia.org/wiki/Sound_pressure_level#Sound_pressure_levels_in_air
    /// </summary>
    public class AudiometerHearingLossToSoundPressureLevelConverter
    {
        /// <summary>
        /// Shared offset table; it stays null until the property getter first runs.
        /// </summary>
        private static Curve _hearingLossToSoundPressureLevel;

        public static Curve HearingLossToSoundPressureLevelForInsertEarphones
        {
            get
            {
                if (_hearingLossToSoundPressureLevel == null)
                {
                    // The two arrays are paired by position, so both must keep the same length and
                    // order.
                    _hearingLossToSoundPressureLevel =
                    new Curve(
                        new int[]
                        {
                            125,160,200,250,315,
                            400,500,630,750,800,
                            1000,1250,1500,1600,2000,
                            2500,3000,3150,4000,5000,
                            6000,6300,8000
                        },
                        new double[]
                        {
                            28,24.5,21.5,17.5,15.5,
                            13,9.5,7.5,6,5.5,
                            5.5,8.5,9.5,9.5,11.5,
                            13.5,13,13,15,18.5,
                            16,16,15.5
                        }
                     );
                }
                return _hearingLossToSoundPressureLevel;
            }
        }

        public static double FromHearingLossToSoundPressureLevelForInsertEarphones(int frequency, double hearingLossLevel)
        {
            var insertEarphoneOffset = HearingLossToSoundPressureLevelForInsertEarphones.InterpolateToFrequency(frequency);
            // The table holds 5.5 at 1000 Hz, so 40 dB hearing loss becomes 45.5 there.
            return hearingLossLevel + insertEarphoneOffset;
        }

        public static double FromSoundPressureLevelForInsertEarphonesToHearingLoss(int frequency, double splLevel)
        {
            var insertEarphoneOffset = HearingLossToSoundPressureLevelForInsertEarphones.InterpolateToFrequency(frequency);
            // Inverse of the method above: at 1000 Hz, 45.5 becomes 40.
            return splLevel - insertEarphoneOffset;
        }
    }
}
