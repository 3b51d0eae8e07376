using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tesla.TinnitusUserControl.Adjustments
{
    /// <summary>
    /// Tinnitus level control reserve output of the Tesla families. It takes the Tatra base's
    /// settings (families such as Turing override the parameter writes).
    /// </summary>
    public class TeslaTinnitusLevelControlReserveOutput : TinnitusLevelControlReserveOutput
    {
        public TeslaTinnitusLevelControlReserveOutput(TinnitusLevelControlStepSize stepSizeAdjustment)
            : base(stepSizeAdjustment)
        {
        }
    }
}
