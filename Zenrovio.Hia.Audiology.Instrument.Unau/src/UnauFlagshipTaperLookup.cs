/*
 * Extends PenguinFlagshipTaperLookup with five-position values for the MNR and gain reduction
 * adjustments. It also gives five MonauralNoiseReduction display strings, built once and then
 * served from performanceStringTable. Its indexed tapers hold sixteen equal values per position.
 * Names not matched here are resolved by the base class.
 */
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument.Penguin;

namespace Zenrovio.Hia.Audiology.Instrument.Unau
{
	/// <summary>
	/// UnauFlagshipTaperLookup
	/// </summary>
	public class UnauFlagshipTaperLookup
		: PenguinFlagshipTaperLookup
	{
		/// <summary>
		/// GetAdjustmentTaper
		/// </summary>
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			// Matching is exact and case-sensitive. Each matching case returns a newly built
			// Taper.
			switch (adjustmentName)
			{
				case "MNR_AHL_MaxAttnAboveTk":
					// The first element is the double 0.0, so the integers become doubles.
					// Position 4, for example, yields -22.0.
					return new Taper(new[] { 0.0, -8, -10, -12, -22 });
				case "MNR_AHL_SlopeAboveTk":
					return new Taper(new[] { -0.09, -0.22656, -0.28906, -0.34286, -0.88 });
				case "MNR_GainTaylorSlope":
					// Positions 0 and 3 carry the same value, 0.032557, so those two settings
					// match for this adjustment.
					return new Taper(new[] { 0.032557, 0.026169, 0.029729, 0.032557, 0.040025 });
				case "MachineNoiseGainReduction_Evolv2":
					return new Taper(new[] { 0.0, 0.13, 0.20, 0.29, 0.37 });
				case "WindNoiseGainReduction_Evolv2":
					return new Taper(new[] { 0.0, 0.15, 0.29, 0.40, 0.54 });
				default:
					return base.GetAdjustmentTaper(adjustmentName);
			}
		}
        /// <summary>
        /// FillPerformanceStringList
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // The cache is keyed on name alone. A repeat call returns the same array instance,
            // whatever taper is passed.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The array length follows the taper's Count. It is used only for
            // MonauralNoiseReduction; for other names the base builds its own list.
            var stringArray = new string[taperForThisAdjustment.Count];

            // The taper must have at least five positions, or the assignment to index 4 throws
            // IndexOutOfRangeException. Positions 0 to 4 run from disable through low, medium-low
            // and medium-high to high.
            if (adjustmentName == "MonauralNoiseReduction")
            {
                stringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MonauralNoiseReductionDisable);
                stringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MonauralNoiseReductionLow);
                stringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MonauralNoiseReductionMediumLow);
                stringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MonauralNoiseReductionMediumHigh);
                stringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MonauralNoiseReductionHigh);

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
					// Five outer positions of sixteen identical values each. Positions 0 and 3
					// both repeat -0.076354, and position 4 repeats 1.1338.
					return new IndexedValueTaper(new[] { Enumerable.Repeat(-0.076354, 16).ToArray(), Enumerable.Repeat(-1.3071, 16).ToArray(), Enumerable.Repeat(-0.46274, 16).ToArray() , Enumerable.Repeat(-0.076354, 16).ToArray(), Enumerable.Repeat(1.1338, 16).ToArray() });
				case "MNR_GainRuleMaxAttendB": 
					// The outer order matches the SNR offset taper above. Position 1 repeats -12,
					// and position 4 repeats -26.
					return new IndexedValueTaper(new[] { Enumerable.Repeat(-16d, 16).ToArray(), Enumerable.Repeat(-12d, 16).ToArray(), Enumerable.Repeat(-14d, 16).ToArray(), Enumerable.Repeat(-16d, 16).ToArray(), Enumerable.Repeat(-26d, 16).ToArray() });
				default:
					return base.GetAdjustmentIndexedValueTaper(adjustmentName);
			}
		}
	}
}
