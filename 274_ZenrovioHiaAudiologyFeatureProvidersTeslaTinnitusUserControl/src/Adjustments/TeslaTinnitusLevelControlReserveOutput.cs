using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tesla.TinnitusUserControl.Adjustments
{
    /// <summary>
    /// Tinnitus level control reserve output of the Tesla families. No file holds Tesla's own
    /// settings; it takes the Tatra base's (families such as Turing override the parameter writes).
    /// </summary>
    public class TeslaTinnitusLevelControlReserveOutput : TinnitusLevelControlReserveOutput
    {
        public TeslaTinnitusLevelControlReserveOutput(TinnitusLevelControlStepSize stepSizeAdjustment)
            : base(stepSizeAdjustment)
        {
        }
    }
}
