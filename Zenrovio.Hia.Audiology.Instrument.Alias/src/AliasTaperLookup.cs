/*
 * Extends the Roxo1 taper lookup with Alias-specific values and display labels for three
 * crossover-frequency adjustments, and passes every other adjustment name to the base class. Label
 * arrays are built once per name and kept in performanceStringTable, so later calls for the same
 * name return the stored array.
 */
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;

namespace Zenrovio.Hia.Audiology.Instrument.Alias;

[SuppressMessage("ReSharper", "UseStringInterpolation")]
public class AliasTaperLookup : Roxo1TaperLookup
{
    public override Taper GetAdjustmentTaper(string adjustmentName)
    {
        var taper = new double[] { };

        // Each crossover taper holds three descending values taken from the channel edges set in
        // AliasInstrumentBuilder; CrossoverFrequency0, for example, offers 1750, 1250 and 750.
        switch (adjustmentName)
        {
            case "CrossoverFrequency0":
                taper = new double[] { 1750, 1250, 750 };
                return new Taper(taper);
            case "CrossoverFrequency1":
                taper = new double[] { 2750, 1750, 1250 };
                return new Taper(taper);
            case "CrossoverFrequency2":
                taper = new double[] { 3750, 2750, 2250 };
                return new Taper(taper);
            default:
                return base.GetAdjustmentTaper(adjustmentName);
        }
    }

    public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
    {
        // A stored entry is returned as is, so the taper passed on a later call for that name, and
        // its Count, are ignored.
        if (performanceStringTable.ContainsKey(adjustmentName))
        {
            return performanceStringTable[adjustmentName];
        }

        // The array is sized from the taper, but the three crossover cases write indexes 0 to 2,
        // so their tapers must have at least three entries; the tapers above have exactly three.
        var performanceStrings = new string[taperForThisAdjustment.Count];
        switch (adjustmentName)
        {
            case "CrossoverFrequency0":
                performanceStrings[0] =
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Channel2Channel3CrossFrequency);
                performanceStrings[1] =
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys
                        .DefaultChannel2Channel3CrossFrequency);
                performanceStrings[2] =
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys
                        .Channel0Channel1CrossFrequency);
                // Storing the labels before returning means the translator is called only on the
                // first request for this name, and the ContainsKey check above means Add runs only
                // for a name not yet stored.
                performanceStringTable.Add(adjustmentName, performanceStrings);
                break;
            case "CrossoverFrequency1":
                performanceStrings[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys
                    .Channel3Channel4CrossFrequency);
                performanceStrings[1] =
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys
                        .Channel2Channel3CrossFrequency);
                performanceStrings[2] =
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys
                        .DefaultChannel2Channel3CrossFrequency);
                performanceStringTable.Add(adjustmentName, performanceStrings);
                break;
            case "CrossoverFrequency2":
                performanceStrings[0] =
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys
                        .Channel5Channel6CrossFrequency);
                performanceStrings[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys
                    .Channel3Channel4CrossFrequency);
                performanceStrings[2] =
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys
                        .Channel4Channel5CrossFrequency);
                performanceStringTable.Add(adjustmentName, performanceStrings);
                break;
            default:
                // Names other than the three crossovers return the base result directly, and this
                // method stores nothing for them.
                return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }

        return performanceStringTable[adjustmentName];
    }
}
