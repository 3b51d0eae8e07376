/*
 * Repeats the RenoRIC200 taper entries and adds one wind-noise taper of two equal points, 0.16667
 * each. It gives NoiseManagement, Expansion and both wind-noise names the same basic/strongest
 * label pair, stored per name in performanceStringTable.
 */
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC
{
	public class RenoRIC400TaperLookup : Roxo1TaperLookup
	{
		#region -- Overrides --

		public override Taper GetAdjustmentTaper(String adjustmentName)
		{
			switch (adjustmentName)
			{
				case "NoiseManagement":
					return new Taper(new double[] { 0, -10 });
				case "ExpansionRIC":
					return new Taper(new double[] { 1, 0.3 });
				case "FastOCL_FAST":
					return new Taper(new double[] { 0.2, 0.05 });
				case "FastOCL_SLOW":
					return new Taper(new double[] { 0.75, 0.05});
				// Both names fall through to one case, so they always get identical tapers.
				case "WindNoiseGainReduction_SolleNia":
				case "WindNoiseGainReduction":
					return new Taper(new double[] { 0.16667, 0.16667 });
				default:
					return base.GetAdjustmentTaper(adjustmentName);
			}
		}

	public override String[] FillPerformanceStringList(String adjustmentName, Taper taperForThisAdjustment)
		{
			if (performanceStringTable.ContainsKey(adjustmentName))
				return performanceStringTable[adjustmentName];

			String[] stringReferenceNames = new string[taperForThisAdjustment.Count];
			// The caching and labelling match the RenoRIC200 lookup but sit in one branch. The
			// names are compared case-sensitively, and a matching name needs a taper of at least
			// two points, or the index-1 write throws IndexOutOfRangeException.
			if (adjustmentName == "NoiseManagement" || adjustmentName == "Expansion" || 
				adjustmentName == "WindNoiseGainReduction_SolleNia" || adjustmentName == "WindNoiseGainReduction")
			{
				stringReferenceNames[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIA_ADJUSTMENT_ENVIRONMENTADJUST_BASIC);
				stringReferenceNames[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIA_ADJUSTMENT_ENVIRONMENTADJUST_STRONGEST);
				performanceStringTable.Add(adjustmentName, stringReferenceNames);
				return performanceStringTable[adjustmentName];
			}
			else
			{
				return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
			}
		}
		#endregion
	}
}
