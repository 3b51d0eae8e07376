/*
 * Supplies NightHawk tapers and display labels for indicator and beep-tone frequency adjustments,
 * matched by exact adjustment name; any other name is handed to the Lion flagship lookup.
 * GetAdjustmentTaper gives twenty names the same five-value descending taper. The two
 * FillPerformanceStringList overloads give some of those names five localized labels, one per
 * taper index. The taper-only overload stores each array it builds in the inherited
 * performanceStringTable and returns the stored array on later calls. The overload that also takes
 * a list builds a fresh array every time and lets the list overwrite the trailing labels.
 */
using System.Text;
using Zenrovio.Hia.Audiology.Instrument.Lion;

namespace Zenrovio.Hia.Audiology.Instrument.NightHawk
{
    public class NightHawkFlagshipTaperLookup : LionFlagshipTaperLookup
    {

        #region Taper overrides
        /// <summary>
        /// Names are compared with string ==, which is ordinal and case-sensitive, so a null or
        /// differently cased name matches no branch and goes to the base lookup. Every branch
        /// builds a new Taper from a new array, so callers of this method never share a taper
        /// instance.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // All twenty names here get the same five values in descending order, with index 0 at
            // 2793.8 and index 4 at 523.24. The label branches below write exactly indices 0 to 4
            // against this order.
            if (adjustmentName == "VolumeControlBeepTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            // Each name has its own literal copy of the array, so a change meant for a whole group
            // must be made in every branch of that group, and checked against the label branches
            // below.
            if (adjustmentName == "VCMaxBeepTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "VCMinBeepTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "VCIntermediateBeepTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            // The tinnitus home, min, max and step names also have branches in the taper-only
            // label overload, which gives them the same five labels by index as the volume-control
            // names.
            if (adjustmentName == "TinnitusHomeIndicatorTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "TinnitusMinIndicatorTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "TinnitusMaxIndicatorTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "TinnitusStepIndicatorTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            // The balance names likewise have matching branches in the taper-only label overload;
            // a new name added here with this taper needs a label branch too, or its labels come
            // from the base lookup.
            if (adjustmentName == "BalanceHomeIndicatorTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "BalanceMinIndicatorTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "BalanceMaxIndicatorTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "BalanceStepIndicatorTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            // Memory1 to Memory4 appear in both FillPerformanceStringList overloads, so the label
            // set they get depends on which overload the caller uses.
            if (adjustmentName == "Memory1IndicatorFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "Memory2IndicatorFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "Memory3IndicatorFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "Memory4IndicatorFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            // PowerOnBeepTonesFrequency has a taper here but no branch in the taper-only label
            // overload, so that overload passes it to the base; it gets NightHawk labels only
            // through the overload that takes a list.
            if (adjustmentName == "PowerOnBeepTonesFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            // The accessory volume names are labelled only by the taper-only overload; the list
            // overload has no branch for them.
            if (adjustmentName == "AccessoryVolumeMaxIndicatorFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "AccessoryVolumeMinIndicatorFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }
            if (adjustmentName == "AccessoryVolumeStepIndicatorFrequency")
            {
                return new Taper((new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }));
            }

            // Any other name gets the Lion flagship taper.
            return base.GetAdjustmentTaper(adjustmentName);
        }

        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // The shared table is checked before the taper is looked at, so a name already stored
            // returns the stored array even if a different taper is passed. The array returned is
            // the one held in the table, so every caller for that name gets the same instance, and
            // writes to it change later results.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // Allocated before the name checks and sized from the taper, so the taper must not be
            // null for a name not yet in the table. For a name with no branch here, this array
            // goes unused and the base builds its own.
            string[] performanceStringArray = new string[taperForThisAdjustment.Count];

            if (adjustmentName == "VolumeControlBeepTonesFrequency")
            {
                // Labels fill indices 0 through 4 in step with the descending taper, so index 0
                // pairs with 2793.8 and index 4 with 523.24. Writing index 4 requires the taper's
                // Count to be at least five; the tapers GetAdjustmentTaper gives these names have
                // five values.
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                // The array is stored before it is returned, so the next call with this name takes
                // the early return above; because that check runs first, Add is not reached twice
                // for the same name through this method.
                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            // Each remaining branch repeats the volume-control branch exactly, with the same five
            // label keys in the same index order.
            if (adjustmentName == "VCMaxBeepTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "VCMinBeepTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "VCIntermediateBeepTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            // The tinnitus names reuse the same five keys, so they show identical labels at each
            // index; giving tinnitus its own labels would mean changing the keys in all four
            // tinnitus branches.
            if (adjustmentName == "TinnitusHomeIndicatorTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "TinnitusMinIndicatorTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "TinnitusMaxIndicatorTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "TinnitusStepIndicatorTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            // The balance names follow the same pattern, and like every branch here their arrays
            // are built once and then served from the table.
            if (adjustmentName == "BalanceHomeIndicatorTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "BalanceMinIndicatorTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "BalanceMaxIndicatorTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "BalanceStepIndicatorTonesFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            // Memory names stored here are served from the table on later calls of this overload.
            // The list overload below never reads the table and always rebuilds its own array for
            // them.
            if (adjustmentName == "Memory1IndicatorFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "Memory2IndicatorFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "Memory3IndicatorFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "Memory4IndicatorFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            // The accessory volume names are handled only in this overload; the list overload
            // passes them to the base.
            if (adjustmentName == "AccessoryVolumeMaxIndicatorFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "AccessoryVolumeMinIndicatorFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }
            if (adjustmentName == "AccessoryVolumeStepIndicatorFrequency")
            {
                performanceStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringArray[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringArray[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringArray[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringArray[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                performanceStringTable.Add(adjustmentName, performanceStringArray);
                return performanceStringTable[adjustmentName];
            }

            // Names with no branch, PowerOnBeepTonesFrequency among them, go to the base, and the
            // array allocated above is dropped.
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }

        /// <summary>
        /// Unlike the taper-only overload, this one neither reads nor fills the shared table, so it
        /// builds and returns a new array on every call.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, string[] list, Taper taperForThisAdjustment)
        {
            // Sized from the taper, not from the list, so for the matched names the result has one
            // slot per taper entry; for other names this array is discarded.
            string[] performanceStringList = new string[taperForThisAdjustment.Count];

            if (adjustmentName == "PowerOnBeepTonesFrequency" ||
                adjustmentName == "Memory1IndicatorFrequency" ||
                adjustmentName == "Memory2IndicatorFrequency" ||
                adjustmentName == "Memory3IndicatorFrequency" ||
                adjustmentName == "Memory4IndicatorFrequency")
            {
                // Default labels fill all five slots first and the list then overwrites the tail,
                // so any slot the list does not reach keeps its default.
                performanceStringList[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637757);
                performanceStringList[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637756);
                performanceStringList[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637755);
                performanceStringList[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637754);
                performanceStringList[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Strings_Same_1637753);

                // i walks the list from its start while k walks the result from Count minus the
                // list length up to the end, aligning the list with the last slots. For Count 5
                // and a list of two, k runs 3 and 4, so slot 3 gets list[0], slot 4 gets list[1],
                // and slots 0 to 2 keep their defaults. An empty list leaves all five defaults,
                // and a list longer than Count would start k below zero, so callers must pass at
                // most Count entries.
                int i = 0;
                for (int k = taperForThisAdjustment.Count - list.Length; k < taperForThisAdjustment.Count; k++)
                {
                    performanceStringList[k] = list[i];
                    i++;
                }
                return performanceStringList;
            }

            // Every other name, including the volume-control, tinnitus, balance and accessory
            // frequency names, is labelled by the base overload that takes a list.
            return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
        }
        #endregion

    }
}
