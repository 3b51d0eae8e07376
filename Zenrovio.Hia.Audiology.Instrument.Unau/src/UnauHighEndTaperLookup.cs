/*
 * Overrides PenguinHighEndTaperLookup with three-position values. It gives plain tapers for five
 * MNR and gain reduction names, three cached MonauralNoiseReduction display strings, and indexed
 * tapers of sixteen equal values per position. Other names defer to the base class.
 */
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument.Penguin;

namespace Zenrovio.Hia.Audiology.Instrument.Unau
{
	/// <summary>
	/// UnauHighEndTaperLookup
	/// </summary>
	public class UnauHighEndTaperLookup
		: PenguinHighEndTaperLookup
	{
		/// <summary>
		/// GetAdjustmentTaper
		/// </summary>
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			switch (adjustmentName)
			{
				case "MNR_AHL_MaxAttnAboveTk":
					// 0.0 makes the array double[], so -8 and -10 become -8.0 and -10.0. Position
					// 2 yields -10.0.
					return new Taper(new[] { 0.0, -8, -10 });
				case "MNR_AHL_SlopeAboveTk":
					return new Taper(new[] { -0.09, -0.22656, -0.28906 });
				case "MNR_GainTaylorSlope":
					return new Taper(new[] { 0.032557, 0.026169, 0.029729 });
				case "MachineNoiseGainReduction_Evolv2":
					return new Taper(new[] { 0.0, 0.13, 0.20 });
				case "WindNoiseGainReduction_Evolv2":
					return new Taper(new[] { 0.0, 0.15, 0.29 });
				default:
					return base.GetAdjustmentTaper(adjustmentName);
			}
		}
        /// <summary>
        /// FillPerformanceStringList
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // Keyed on name only, so the first list built for a name is returned for every later
            // call.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The array is sized by the taper's Count before the name test. It is only filled for
            // MonauralNoiseReduction.
            var stringArray = new string[taperForThisAdjustment.Count];

            // The taper needs at least three positions, or writing index 2 throws
            // IndexOutOfRangeException. Labels run from disable through low to medium-low.
            if (adjustmentName == "MonauralNoiseReduction")
            {
                stringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MonauralNoiseReductionDisable);
                stringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MonauralNoiseReductionLow);
                stringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MonauralNoiseReductionMediumLow);
                 
                // ContainsKey returned false above, so Add does not meet a duplicate key on this
                // path.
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
					// Three outer positions with sixteen identical values each: -0.076354, -1.3071
					// and -0.46274 in turn.
					return new IndexedValueTaper(new[] { Enumerable.Repeat(-0.076354, 16).ToArray(), Enumerable.Repeat(-1.3071, 16).ToArray(), Enumerable.Repeat(-0.46274, 16).ToArray() });
				case "MNR_GainRuleMaxAttendB":
					// Position 2, for example, is sixteen copies of -14.0.
					return new IndexedValueTaper(new[] { Enumerable.Repeat(-16d, 16).ToArray(), Enumerable.Repeat(-12d, 16).ToArray(), Enumerable.Repeat(-14d, 16).ToArray() });
				default:
					return base.GetAdjustmentIndexedValueTaper(adjustmentName);
			}
		}
	}
}
