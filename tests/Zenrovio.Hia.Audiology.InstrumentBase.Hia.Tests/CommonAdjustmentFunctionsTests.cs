/*
 * Runs the reserve gain adjustment on an instrument whose definition reports dynamic volume
 * control but which has no reserve gain adjustment. Nothing is asserted after the call, so the
 * test passes as long as the adjustment returns without throwing.
 */
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Tests
{
    public class CommonAdjustmentFunctionsTests
    {
        [Fact]
        public void ReserveGainSyncLeavesADynamicVolumeControlInstrumentWithoutReserveGainAlone()
        {
            // A Pig instrument has dynamic volume control; built without the factory it has no
            // ReserveGain adjustment.
            var pig = new TeslaInstrument(new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.PigMidLevel, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new HiaFirmwareConfiguration(new FirmwareConfig(1, 1, 8, 1)), new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket));

            // Guards the premise: if the definition stopped reporting dynamic volume control, the
            // call below would exercise a different path.
            Assert.True(pig.Definition.SupportsAudiologyFeature(AudiologyFeature.DynamicVolumeControl));
            CommonAdjustmentFunctions.AdjustReserveGainForVolumeControlChange(pig);
        }
    }
}
