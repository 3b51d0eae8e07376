/*
 * Gain multi-adjustment named "HighFrequencyGain" that steps every contained band through the base
 * class's shared increment and decrement logic.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument;

    public class Roxo1HighFrequencyGainMultiAdjustment : RoxoGainMultiAdjustmentBase
    {
        /// <summary>
        /// The same translated name string fills both the undo text and the tooltip.
        /// </summary>
        public Roxo1HighFrequencyGainMultiAdjustment(IMemory parentMemory) : base(parentMemory, "HighFrequencyGain", AudiologyTranslator.GetString(AudiologyStringKeys.Roxo1_HighFrequencyGainMulti_Name), AudiologyTranslator.GetString(AudiologyStringKeys.Roxo1_HighFrequencyGainMulti_Name))
        {
        }
    }
}
