/*
 * Checks two lookups in Corrections: which real ear mode each RECD type maps to, and how a hearing
 * level becomes SPL when the RETSPL data or the input value is missing.
 */
using Xunit;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.Tests
{
    public class CorrectionsInstrumentTests
    {
        [Fact]
        public void CouplerMeasuredRecdsAreCustomCurves()
        {
            Assert.Equal(RealEarMode.Custom, Corrections.GetRealEarMode(Recd_Type.IRE));
            Assert.Equal(RealEarMode.Custom, Corrections.GetRealEarMode(Recd_Type.HA2_EarMold));
            Assert.Equal(RealEarMode.Average, Corrections.GetRealEarMode(Recd_Type.Average));
            Assert.Equal(RealEarMode.AdvancedMeasured, Corrections.GetRealEarMode(Recd_Type.ARE));
            Assert.Equal(RealEarMode.AutoREM, Corrections.GetRealEarMode(Recd_Type.AutoREM));
            // An undefined RECD value maps to None here instead of throwing; the acoustic
            // transform lookup throws for the same value.
            Assert.Equal(RealEarMode.None, Corrections.GetRealEarMode((Recd_Type)1));
        }

        [Fact]
        public void HearingLevelsWithoutRetsplOrValueStayMissing()
        {
            Assert.Equal(Constants.NO_DATA, Corrections.FromHLToSPL(1000, Constants.NO_DATA));
            // 1234 Hz is not in the table, so even a valid 40 dB hearing level gives no SPL.
            Assert.Equal(Constants.NO_DATA, Corrections.FromHLToSPL(1234, 40));
            // The RETSPL table holds no published values, so a known frequency is missing too.
            Assert.Equal(Constants.NO_DATA, Corrections.FromHLToSPL(1000, 40));
        }
    }
}
