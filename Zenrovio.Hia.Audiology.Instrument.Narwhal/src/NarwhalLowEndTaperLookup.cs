/*
 * Maps adjustment names to Narwhal low-end tapers, the ordered sets of values a setting can take,
 * and to the translated labels shown for each taper step. A fixed set of beep and indicator tone
 * frequency names is handled here, and every other name goes to the Koala low-end lookup.
 * GetAdjustmentTaper supplies a five-step frequency taper, and both FillPerformanceStringList
 * overloads build label arrays whose positions match that taper. The first overload stores tone
 * labels in the inherited performanceStringTable, so later calls reuse them.
 */
using Zenrovio.Hia.Audiology.Instrument.Koala;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Narwhal
{
	public class NarwhalLowEndTaperLookup : KoalaLowEndTaperLookup
	{
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			switch (adjustmentName)
			{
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
					// Values run from highest to lowest: position 0 is 2793.80 and position 4 is
					// 523.24. Both label builders below use the same order, HIGH first and LOWEST
					// last.
					var adjustmentTaper = new Taper(new[] { 2793.80, 2093.00, 1396.90, 1046.50, 523.24 });
					return adjustmentTaper;
				default:
					return base.GetAdjustmentTaper(adjustmentName);
			}
		}

		public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
		{
			// A stored array is returned as is, so a name keeps the labels built on its first
			// call.
			if (performanceStringTable.ContainsKey(adjustmentName))
			{
				return performanceStringTable[adjustmentName];
			}

			// The array is sized by the taper, but the tone branch writes indexes 0 to 4, so it
			// needs a taper of at least five entries, like the one GetAdjustmentTaper returns.
			var stringList = new string[taperForThisAdjustment.Count];

			switch (adjustmentName)
			{
				// PowerOnBeepTonesFrequency is not listed here, so its labels come from the base
				// lookup even though its taper is set above.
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
				// Unlike the tone labels, this array is not stored in the table and is rebuilt on
				// every call. It needs a taper of at least three entries.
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
			// Only these five names get the merged list. Every other name, including the volume,
			// tinnitus and balance tones, goes to the base overload.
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
				// Copies the caller's list into the tail of newList, so its last entry lands on
				// the last taper position. For example, with a five-entry taper and a two-entry
				// list, i runs from 3 to 4: positions 0 to 2 keep the fixed labels, and positions
				// 3 and 4 take list[0] and list[1]. An empty list leaves all five fixed labels.
				// The list must be no longer than the taper.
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
