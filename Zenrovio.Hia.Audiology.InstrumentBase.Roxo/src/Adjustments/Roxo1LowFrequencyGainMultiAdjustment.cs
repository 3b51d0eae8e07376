/*
 * Gain multi-adjustment named "LowFrequencyGain" that relies entirely on the base class to step
 * its contained bands.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument;

    public class Roxo1LowFrequencyGainMultiAdjustment : RoxoGainMultiAdjustmentBase
    {
        /// <summary>
        /// Passes the translated name as undo text and the translated tooltip as the tooltip.
        /// </summary>
        public Roxo1LowFrequencyGainMultiAdjustment(IMemory parentMemory) : base(parentMemory, "LowFrequencyGain", AudiologyTranslator.GetString(AudiologyStringKeys.Roxo1_LowFrequencyGainMulti_Name), AudiologyTranslator.GetString(AudiologyStringKeys.Roxo1_LowFrequencyGainMulti_ToolTip))
        {
        }
    }
}
