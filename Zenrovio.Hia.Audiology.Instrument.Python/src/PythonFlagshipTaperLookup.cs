/*
 * Extends the Panda flagship taper lookup with steps and display strings for the two
 * fall-detection adjustments, passing every other name to the base class. GetAdjustmentTaper fixes
 * the step count, and FillPerformanceStringList labels the steps and caches the result per name in
 * the inherited performanceStringTable.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Python
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument.Panda;

    /// <summary>
    /// Flagship taper lookup class
    /// </summary>
    public class PythonFlagshipTaperLookup : PandaFlagshipTaperLookup
    {
        /// <inheritdoc />
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Exact, case-sensitive name match.
            switch (adjustmentName)
            {
                // Two steps, 0 and 1.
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
                        // All other names use the Panda flagship taper.
                        return base.GetAdjustmentTaper(adjustmentName);
                    }
            }
        }

        /// <inheritdoc />
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // Once cached, the array is returned regardless of the taper argument.
            if (this.performanceStringTable.ContainsKey(adjustmentName))
            {
                return this.performanceStringTable[adjustmentName];
            }

            // Sized by the taper's Count; sensitivity writes indices 0 to 2 and enabled writes 0
            // and 1, so the taper needs at least that many entries, and any further slots stay
            // null.
            string[] stringList = new string[taperForThisAdjustment.Count];
            switch (adjustmentName)
            {
                // Unlike the other Python lookups, the flagship labels sensitivity with the
                // FallDetectionSensitivity string keys, applied to steps 0, 1 and 2 in order.
                case "FallDetectionSensitivity":
                    stringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultSettingFallDetectionSensitivity1735);
                    stringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultSettingFallDetectionSensitivity1714);
                    stringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultSettingFallDetectionSensitivity1734);
                    break;
                // Step 0 shows the enabled text and step 1 the disabled text.
                case "FallDetectionEnabled":
                    stringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultSettingEnabled);
                    stringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultSettingDisabled);
                    break;
                default:
                    // Other names return the base result at once, bypassing the Add below.
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }

            // Only the two fall names reach this point; for example, the first enabled call stores
            // a two-string array, and later enabled calls return it from the cache check.
            this.performanceStringTable.Add(adjustmentName, stringList);
            return this.performanceStringTable[adjustmentName];
        }
    }
}
