using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tesla.TinnitusUserControl.Adjustments
{
    /// <summary>
    /// Tinnitus level control step size of the Tesla families. It takes the Tatra base's
    /// settings (families such as Turing override the parameter writes).
    /// </summary>
    public class TeslaTinnitusLevelControlStepSize : TinnitusLevelControlStepSize
    {
        public TeslaTinnitusLevelControlStepSize(ITaperLookup<TinnitusLevelControlStepSize> taperLookup)
            : base(taperLookup)
        {
        }
    }
}
