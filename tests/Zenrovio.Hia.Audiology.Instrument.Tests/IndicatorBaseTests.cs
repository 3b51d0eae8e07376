using Xunit;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Tests
{
    // The program's indicators read their enable, level and frequency adjustments and their instrument's indicator
    // manager, which only an instrument built by the factory has; the availability event is the indicator's own.
    public class IndicatorBaseTests
    {
        [Fact]
        public void AvailabilityEventIsRaisedOnlyWhenTheStateChanges()
        {
            var indicator = new LowBatteryIndicator(null, null, null, null);
            int raised = 0;
            indicator.IndicatorAvailableChanged += (s, e) => raised++;

            indicator.SetIndicatorAvailable(true);
            indicator.SetIndicatorAvailable(false);
            indicator.SetIndicatorAvailable(false);

            Assert.Equal(1, raised);
            Assert.False(indicator.IsIndicatorAvailable);
        }
    }
}
