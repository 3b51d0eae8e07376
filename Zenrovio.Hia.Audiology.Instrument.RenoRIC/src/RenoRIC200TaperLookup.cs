/*
 * Maps adjustment names to two-point tapers and sends unlisted names to the Roxo1TaperLookup base.
 * It also builds label lists: for NoiseManagement and Expansion it stores a translated
 * basic/strongest pair under the name, and every other name goes to the base.
 */
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC
{
	public class RenoRIC200TaperLookup : Roxo1TaperLookup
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
				default:
					return base.GetAdjustmentTaper(adjustmentName);
			}
		}

	public override String[] FillPerformanceStringList(String adjustmentName, Taper taperForThisAdjustment)
		{
			// A name already in performanceStringTable returns its stored array, so the
			// translation and Add below run at most once per name for a given table.
			if (performanceStringTable.ContainsKey(adjustmentName))
				return performanceStringTable[adjustmentName];

			// The array is sized from the taper, but only slots 0 and 1 are filled. A taper with
			// fewer than two points makes the index-1 write throw IndexOutOfRangeException, and
			// any extra slots stay null.
			String[] stringReferenceNames = new string[taperForThisAdjustment.Count];
			switch (adjustmentName)
			{
				case "NoiseManagement":
					stringReferenceNames[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIA_ADJUSTMENT_ENVIRONMENTADJUST_BASIC);
					stringReferenceNames[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIA_ADJUSTMENT_ENVIRONMENTADJUST_STRONGEST);
					performanceStringTable.Add(adjustmentName, stringReferenceNames);
					return performanceStringTable[adjustmentName];
				case "Expansion":
					stringReferenceNames[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIA_ADJUSTMENT_ENVIRONMENTADJUST_BASIC);
					stringReferenceNames[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIA_ADJUSTMENT_ENVIRONMENTADJUST_STRONGEST);
					performanceStringTable.Add(adjustmentName, stringReferenceNames);
					return performanceStringTable[adjustmentName];
				default:
					return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
			}
		}
		#endregion
	}
}
