/*
 * Checks that the gesture tap tables map user control functions to firmware codes, and that this
 * lookup's own tables win over the base tables while other names fall through to them.
 */
using Xunit;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Tests
{
    public class TeslaTaperLookupTests
    {
        private readonly TeslaTaperLookup lookup = new TeslaTaperLookup();

        [Fact]
        public void TheGestureTapMapsItsFunctionsToFirmwareCodesAndTheE2EVariantMovesTheAtrCodes()
        {
            // Each taper is indexed by UserControlFunction, so every assertion reads the code that
            // one function is given.
            var tap = (UserControlTaper)lookup.GetAdjustmentTaper("GestureTapParameter");
            var txTap = (UserControlTaper)lookup.GetAdjustmentTaper("GestureTxTapParameter");
            var e2eTap = (UserControlTaper)lookup.GetAdjustmentTaper("GestureTapParameterWithE2E");

            Assert.Equal(35, tap[UserControlFunction._MuteTx]);
            Assert.Equal(64, tap[UserControlFunction._VolumeIncrementWithE2E]);
            Assert.Equal(82, tap[UserControlFunction._EnterATRWithE2E]);
            Assert.Equal(81, tap[UserControlFunction._LeaveATRWithE2E]);
            Assert.Equal(0, tap[UserControlFunction.Mute]);
            // The Tx tap name must give a taper equal to the plain tap taper.
            Assert.Equal(tap, txTap);

            // The E2E variant moves volume increment from 64 to 65, clears enter ATR from 82 to 0
            // and moves leave ATR from 81 to 88.
            Assert.Equal(65, e2eTap[UserControlFunction._VolumeIncrementWithE2E]);
            Assert.Equal(0, e2eTap[UserControlFunction._EnterATRWithE2E]);
            Assert.Equal(88, e2eTap[UserControlFunction._LeaveATRWithE2E]);
        }

        [Fact]
        public void TeslaTablesOverrideTheHiaTablesAndOtherNamesFallThroughToThem()
        {
            // Exact arrays fix each table's length: five entries, six and four. Editing either
            // lookup's table for these names breaks this test.
            Assert.Equal(new[] { 1, 0.77, 0.77, 0.55, 0.55 }, lookup.GetAdjustmentTaper("Expansion"));
            Assert.Equal(new[] { 0.0, 1, 2, 3, 4, 5 }, lookup.GetAdjustmentTaper("ExperienceManagerLevel_Generation2"));
            Assert.Equal(new[] { 0.0, 1, 2, 3 }, lookup.GetAdjustmentTaper("ExperienceManagerLevel"));
        }
    }
}
