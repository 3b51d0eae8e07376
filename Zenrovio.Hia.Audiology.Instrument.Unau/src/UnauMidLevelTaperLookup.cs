/*
 * Overrides PenguinMidLevelTaperLookup with two-position values. It gives plain tapers for five
 * MNR and gain reduction names, cached disable and enable labels for MonauralNoiseReduction, and
 * indexed tapers holding sixteen equal values per position. Every other name is answered by the
 * base class.
 */
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument.Penguin;

namespace Zenrovio.Hia.Audiology.Instrument.Unau
{
	/// <summary>
	/// UnauMidLevelTaperLookup
	/// </summary>
	public class UnauMidLevelTaperLookup
		: PenguinMidLevelTaperLookup
	{
		/// <summary>
		/// GetAdjustmentTaper
		/// </summary>
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			switch (adjustmentName)
			{
				case "MNR_AHL_MaxAttnAboveTk":
					// Because 0.0 is a double, -8 is stored as -8.0. Position 0 yields 0.0 and
					// position 1 yields -8.0.
					return new Taper(new[] {0.0, -8});
				case "MNR_AHL_SlopeAboveTk":
					return new Taper(new[] {-0.09, -0.22656});
				case "MNR_GainTaylorSlope":
					return new Taper(new[] {0.032557, 0.026169});
				case "MachineNoiseGainReduction_Evolv2":
					return new Taper(new[] {0.0, 0.13}); 
				case "WindNoiseGainReduction_Evolv2":
					return new Taper(new[] {0.0, 0.15});
				default:
					return base.GetAdjustmentTaper(adjustmentName);
			}
		}
        /// <summary>
        /// FillPerformanceStringList
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // The name is the only cache key, so a second call returns the first array even with a
            // different taper.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The array length comes from the taper's Count, and the array is filled only for
            // MonauralNoiseReduction.
            var stringArray = new string[taperForThisAdjustment.Count];

            // Requires at least two taper positions; with fewer, the index 1 assignment throws
            // IndexOutOfRangeException.
            if (adjustmentName == "MonauralNoiseReduction")
            {
                stringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MonauralNoiseReductionDisable);
                stringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MonauralNoiseReductionEnable);
                performanceStringTable.Add(adjustmentName, stringArray);
                return performanceStringTable[adjustmentName];
            } 
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
		/// <summary>
		/// GetAdjustmentIndexedValueTaper
		/// </summary>
		public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
		{
			switch (adjustmentName)
			{
				case "MNR_SNROffsetdB":
					// Two outer positions, each sixteen copies of one value: -0.076354, then
					// -1.3071.
					return new IndexedValueTaper(new[] { Enumerable.Repeat(-0.076354, 16).ToArray(), Enumerable.Repeat(-1.3071, 16).ToArray()});
				case "MNR_GainRuleMaxAttendB":
					// Position 0 is sixteen copies of -16.0, and position 1 is sixteen copies of
					// -12.0.
					return new IndexedValueTaper(new[] { Enumerable.Repeat(-16d, 16).ToArray(), Enumerable.Repeat(-12d, 16).ToArray()});
				default:
					return base.GetAdjustmentIndexedValueTaper(adjustmentName);
			}
		}
	}
}
