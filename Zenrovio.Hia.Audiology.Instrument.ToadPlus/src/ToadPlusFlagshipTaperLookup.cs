/*
 * Gives four custom MNR_AHL adjustments their own five-entry tapers; every other adjustment name,
 * and all performance strings, fall through unchanged to the ShrimpPlus lookup.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.ShrimpPlus;

namespace Zenrovio.Hia.Audiology.Instrument.ToadPlus
{
	public class ToadPlusFlagshipTaperLookup : ShrimpPlusFlagshipTaperLookup
	{
		// Adjusments
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			// Matching is exact and case-sensitive, and a null name reaches the base.
			switch (adjustmentName)
			{
				case "MNR_AHL_MaxAttnBelowTk_Ch0_Custom":
					return new Taper(new double[] { 0, 0.0, -1.5, -1.5, -3 });

				// Channel 1 runs one entry ahead of channel 0 and ends at -6 rather than -3; slope
				// tapers shift the same way.
				case "MNR_AHL_MaxAttnBelowTk_Ch1_Custom":
					return new Taper(new double[] { 0, -1.5, -1.5, -3, -6 });

				case "MNR_AHL_SlopeBelowTk_Ch0_Custom":
					return new Taper(new double[] { 0, 0.0, 0.29688, 0.29688, 0.60156 }); 

				case "MNR_AHL_SlopeBelowTk_Ch1_Custom":
					return new Taper(new double[] { 0, 0.29688, 0.29688, 0.60156, 1.2 }); 
			}

			return base.GetAdjustmentTaper(adjustmentName);
		}

		// Measurements
		public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
		{
			return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
		}
	}
}
