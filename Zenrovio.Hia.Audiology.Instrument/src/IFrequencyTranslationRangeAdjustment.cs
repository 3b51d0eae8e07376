/*
 * Exposes a translation range as an integer splitting frequency plus its parameter set.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IFrequencyTranslationRangeAdjustment
    {
        int SplittingFrequency { get; }
        FrequencyTranslation.RangeParamSet RangeParamSet { get; }
    }
}
