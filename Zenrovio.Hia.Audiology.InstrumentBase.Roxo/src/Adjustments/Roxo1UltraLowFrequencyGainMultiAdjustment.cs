/*
 * Gain multi-adjustment named "UltraLowFrequencyGain" whose contained bands are stepped by the
 * base class; both display strings come from the translator at construction.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument;

    public class Roxo1UltraLowFrequencyGainMultiAdjustment : RoxoGainMultiAdjustmentBase
    {
        public Roxo1UltraLowFrequencyGainMultiAdjustment(IMemory parentMemory) : base(parentMemory, "UltraLowFrequencyGain", 
            AudiologyTranslator.GetString(AudiologyStringKeys.Roxo1_UltraLowFrequencyGainMulti_ToolTip),
            AudiologyTranslator.GetString(AudiologyStringKeys.Roxo1_UltraLowFrequencyGainMulti_Name))
        {
        }
    }
}
