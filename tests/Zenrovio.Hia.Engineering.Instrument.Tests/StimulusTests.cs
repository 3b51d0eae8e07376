/*
 * Builds each stimulus type from a per-band value function, limited to one high band. Each test
 * reads that band back and expects the function's value. The 16-band set uses 2.5 kHz, and the
 * other band sets use the last value of their enumeration. The double 16-band stimulus is also
 * summed with a default-constructed one, and that sum still reads 3.0.
 */
using System.Linq;
using Xunit;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;

namespace Zenrovio.Hia.Engineering.Instrument.Tests
{
    public class StimulusTests
    {
        [Fact]
        public void StimuliBuiltForHighBandsOnly_HoldTheValuesAtThoseBands()
        {
            var high16 = new[] { Broadband16._2_5KHz };
            var high80 = new[] { Enumerator<Broadband80>.Values.Last() };
            var high10K = new[] { Enumerator<Broadband16To10KHz>.Values.Last() };

            var single = new Broadband16Stimulus(band => 3f, high16);
            // Adding a default-constructed stimulus must leave the band's 3.0 unchanged.
            var dual = new Broadband16StimulusDouble(band => 3.0, high16) + new Broadband16StimulusDouble();
            var wide = new Broadband80Stimulus(band => 3f, high80);
            var upTo10K = new Broadband16To10KHzStimulus(band => 3f, high10K);
            var upTo10KDouble = new Broadband16To10KHzStimulusDouble(band => 3.0, high10K);

            Assert.Equal(3f, single[(int)Broadband16._2_5KHz]);
            Assert.Equal(3.0, dual[(int)Broadband16._2_5KHz]);
            Assert.Equal(3f, wide[(int)high80[0]]);
            Assert.Equal(3f, upTo10K[(int)high10K[0]]);
            Assert.Equal(3.0, upTo10KDouble[(int)high10K[0]]);
        }
    }
}
