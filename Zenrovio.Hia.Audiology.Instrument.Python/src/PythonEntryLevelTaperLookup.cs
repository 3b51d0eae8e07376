/*
 * Extends the Panda entry-level taper lookup with steps and display strings for the two
 * fall-detection adjustments and hands every other adjustment name to the base class.
 * GetAdjustmentTaper sets how many steps each has, and FillPerformanceStringList labels those
 * steps and caches the array per name in the inherited performanceStringTable.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Python
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument.Panda;

    /// <summary>
    /// Entry level taper lookup class
    /// </summary>
    public class PythonEntryLevelTaperLookup : PandaEntryLevelTaperLookup
    {
        /// <inheritdoc />
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Names are matched exactly and case-sensitively.
            switch (adjustmentName)
            {
                // Two steps, 0 and 1, for the on/off setting.
                case "FallDetectionEnabled":
                    {
                        return new Taper(new double[] { 0, 1 });
                    }

                // Three steps, 0 to 2.
                case "FallDetectionSensitivity":
                    {
                        return new Taper(new double[] { 0, 1, 2 });
                    }
                default:
                    {
                        // Any other name gets the Panda entry-level taper unchanged.
                        return base.GetAdjustmentTaper(adjustmentName);
                    }
            }
        }

        /// <inheritdoc />
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // A cached array is returned as is, without looking at the taper passed in.
            if (this.performanceStringTable.ContainsKey(adjustmentName))
            {
                return this.performanceStringTable[adjustmentName];
            }

            // The array length follows the taper's Count, so the taper must have at least 3
            // entries for sensitivity and 2 for enabled, as GetAdjustmentTaper supplies; any extra
            // slots stay null.
            string[] stringList = new string[taperForThisAdjustment.Count];
            switch (adjustmentName)
            {
                // Steps 0, 1 and 2 receive the three translated sensitivity strings in that order.
                case "FallDetectionSensitivity":
                    stringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultSettingFallFalsepositiveRates0217);
                    stringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultSettingFallFalsepositiveRates0208);
                    stringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultSettingFallFalsepositiveRates0218);
                    break;
                // Step 0 is labelled with the enabled text and step 1 with the disabled text.
                case "FallDetectionEnabled":
                    stringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultSettingEnabled);
                    stringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultSettingDisabled);
                    break;
                default:
                    // Other names return the base result directly and are not stored by this
                    // method.
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }

            // For example, a first sensitivity call with a three-step taper builds and stores
            // three strings, and a second call returns that same array from the check above.
            this.performanceStringTable.Add(adjustmentName, stringList);
            return this.performanceStringTable[adjustmentName];
        }
    }
}
