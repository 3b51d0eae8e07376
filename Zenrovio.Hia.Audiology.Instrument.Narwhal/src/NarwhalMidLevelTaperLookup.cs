/*
 * Maps adjustment names to Narwhal mid-level tapers and to the translated labels for each taper
 * step. It adds a two-step spatial hearing switch and a five-step tone frequency taper. Names it
 * does not list fall through to the Koala mid-level lookup. GetAdjustmentTaper fixes how many
 * steps each setting has, and both FillPerformanceStringList overloads build labels in that same
 * step order. The first overload keeps the spatial hearing and tone labels in the inherited
 * performanceStringTable for reuse.
 */
using Zenrovio.Hia.Audiology.Instrument.Koala;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Narwhal
{
	public class NarwhalMidLevelTaperLookup : KoalaMidLevelTaperLookup
	{
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			switch (adjustmentName)
			{
				case "SpatialHearingEnabled":
					// Position 0 is 0 and position 1 is 1, matching the DISABLED and ENABLED
					// labels built for this name below.
					return new Taper(new double[] {0, 1});
				case "VolumeControlBeepTonesFrequency":
				case "VCMaxBeepTonesFrequency":
				case "VCMinBeepTonesFrequency":
				case "VCIncreaseBeepTonesFrequency":
				case "VCDecreaseBeepTonesFrequency":
				case "TinnitusHomeIndicatorTonesFrequency":
				case "TinnitusMinIndicatorTonesFrequency":
				case "TinnitusMaxIndicatorTonesFrequency":
				case "TinnitusStepIndicatorTonesFrequency":
				case "BalanceHomeIndicatorTonesFrequency":
				case "BalanceMinIndicatorTonesFrequency":
				case "BalanceMaxIndicatorTonesFrequency":
				case "BalanceStepIndicatorTonesFrequency":
				case "Memory1IndicatorFrequency":
				case "Memory2IndicatorFrequency":
				case "Memory3IndicatorFrequency":
				case "Memory4IndicatorFrequency":
				case "PowerOnBeepTonesFrequency":
					// The taper is ordered from high to low, from 2793.80 at position 0 down to
					// 523.24 at position 4. A new Taper is built per call.
					var adjustmentTaper = new Taper(new[] { 2793.80, 2093.00, 1396.90, 1046.50, 523.24 });
					return adjustmentTaper;
				default:
					return base.GetAdjustmentTaper(adjustmentName);
			}
		}

		public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
		{
			// Once a name has been stored, this early return skips the switch, so any labels added
			// below are built only once per table.
			if (performanceStringTable.ContainsKey(adjustmentName))
			{
				return performanceStringTable[adjustmentName];
			}

			// The array length follows the given taper. Each branch writes fixed indexes, so the
			// taper must be at least as long as the labels that branch writes.
			var stringList = new string[taperForThisAdjustment.Count];

			switch (adjustmentName)
			{
				case "SpatialHearingEnabled":
					stringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.DISABLED);
					stringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.ENABLED);
					performanceStringTable.Add(adjustmentName, stringList);
					// Returning the stored entry, rather than the local array, gives every caller
					// the same array object.
					return performanceStringTable[adjustmentName];
				// PowerOnBeepTonesFrequency has a tone taper above but is missing from this list,
				// so its labels come from the base lookup.
				case "VolumeControlBeepTonesFrequency":
				case "VCMaxBeepTonesFrequency":
				case "VCMinBeepTonesFrequency":
				case "VCIncreaseBeepTonesFrequency":
				case "VCDecreaseBeepTonesFrequency":
				case "TinnitusHomeIndicatorTonesFrequency":
				case "TinnitusMinIndicatorTonesFrequency":
				case "TinnitusMaxIndicatorTonesFrequency":
				case "TinnitusStepIndicatorTonesFrequency":
				case "BalanceHomeIndicatorTonesFrequency":
				case "BalanceMinIndicatorTonesFrequency":
				case "BalanceMaxIndicatorTonesFrequency":
				case "BalanceStepIndicatorTonesFrequency":
				case "Memory1IndicatorFrequency":
				case "Memory2IndicatorFrequency":
				case "Memory3IndicatorFrequency":
				case "Memory4IndicatorFrequency":
					stringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.HIGH__2793_8__HZ);
					stringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.MID_HIGH__2093_0__HZ);
					stringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.MID_LOW__1396_9__HZ);
					stringList[3] = AudiologyTranslator.GetString(AudiologyStringKeys.LOW__1046_5__HZ);
					stringList[4] = AudiologyTranslator.GetString(AudiologyStringKeys.LOWEST__523_2__HZ);

					performanceStringTable.Add(adjustmentName, stringList);
					return performanceStringTable[adjustmentName];
				// This array is returned without being stored, so each call builds it again. It
				// writes indexes 0 to 2 and needs a three-entry taper.
				case "RemoteControlType":
					stringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.JET_REMOTE_BUTTONS);
					stringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.LEGACY_REMOTE_BUTTONS);
					stringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.SWITCH_BETWEEN_TWO);
					return stringList;
				default:
					return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
			}
		}

		public override string[] FillPerformanceStringList(string adjustmentName, string[] list, Taper taperForThisAdjustment)
		{
			var newList = new string[taperForThisAdjustment.Count];
			// Only power-on and memory indicator names take the merged path. All other names use
			// the base overload.
			if ((adjustmentName == "PowerOnBeepTonesFrequency") 
				|| (adjustmentName == "Memory1IndicatorFrequency")
				|| (adjustmentName == "Memory2IndicatorFrequency")
				|| (adjustmentName == "Memory3IndicatorFrequency")
				|| (adjustmentName == "Memory4IndicatorFrequency"))
			{
				newList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.HIGH__2793_8__HZ);
				newList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.MID_HIGH__2093_0__HZ);
				newList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.MID_LOW__1396_9__HZ);
				newList[3] = AudiologyTranslator.GetString(AudiologyStringKeys.LOW__1046_5__HZ);
				newList[4] = AudiologyTranslator.GetString(AudiologyStringKeys.LOWEST__523_2__HZ);
				int oldListIndex = 0;
				// Aligns list with the end of the taper: i starts at taper count minus list
				// length. For example, a five-entry taper with a three-entry list puts list[0] to
				// list[2] at positions 2 to 4, and keeps HIGH and MID_HIGH at positions 0 and 1. A
				// list longer than the taper would start i below zero, so callers must keep it
				// within the taper's length.
				for (var i = taperForThisAdjustment.Count - list.Length; i < taperForThisAdjustment.Count; i++)
				{
					newList[i] = list[oldListIndex];
					oldListIndex++;
				}
				
				return newList;
			}
			else
			{
				return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
			}
		}
	}
}
