/*
 * Returns fixed three-point tapers for three adjustment names, matched exactly and
 * case-sensitively, and passes every other name to GorillaFlagshipTaperLookup.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Hydra
{
    public class HydraFlagshipTaperLookup : Gorilla.GorillaFlagshipTaperLookup
    {
	    public override Taper GetAdjustmentTaper(string adjustmentName)
	    {
		    if (adjustmentName == "DynDirSwitchingThresholds")
		    {
			    return new Taper(new[] { 2d, -2d, -6d });
		    }

		    if (adjustmentName == "EnvDetDirWindNoiseHighThreshold")
		    {
			    return new Taper(new[] { -4d, 0d, 4d });
		    }

		    if (adjustmentName == "EnvDetDirWindNoiseLowThreshold")
		    {
			    return new Taper(new[] { -6d, -2d, 2d });
		    }

			return base.GetAdjustmentTaper(adjustmentName);
		}
	}
}
