/*
 * Checks two edge cases of the Tatra FFT: a length that is not a power of two, and normalization
 * of an all-zero spectrum. A bad length has to surface as a false return from ProcessBlock, not as
 * an exception. Normalizing silence has to succeed and give zeros in every packed slot.
 */
using Xunit;
using Zenrovio.Hia.Engineering.Firmware.Tatra;
using FFT = Zenrovio.Hia.Engineering.Instrument.Tatra.FFT;

namespace Zenrovio.Hia.Engineering.Instrument.Tests
{
    public class TatraFftTests
    {
        [Fact]
        public void A_length_that_is_not_a_power_of_two_fails_the_transform_instead_of_throwing()
        {
            // 6 is not a power of two, so ProcessBlock must return false.
            var fft = new FFT(6);

            var realOut = new Vecfun(6);
            var imagOut = new Vecfun(6);
            Assert.False(fft.ProcessBlock(false, new Vecfun(6), new Vecfun(6), ref realOut, ref imagOut));
        }

        [Fact]
        public void Normalizing_a_silent_spectrum_keeps_the_dc_bin_finite()
        {
            // Packed layout of an 8-point spectrum against the 5 magnitudes of bins 0 to 4.
            var output = new Vecfun(8);

            // Both the spectrum and the magnitudes are all zero. The call must still succeed
            // without producing a non-finite DC value.
            Assert.True(new FFT(8).Normalize(new Vecfun(8), new Vecfun(5), 1e-6f, ref output));

            Assert.All(output.array, value => Assert.Equal(0f, value));
        }
    }
}
