/*
 * Multicurve output auto-center that adds nothing to its base; every calculation comes from
 * AutoCenterMultiCurveGainAndOutputBase.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterMultiCurveOutput : AutoCenterMultiCurveGainAndOutputBase
    {
        public AutoCenterMultiCurveOutput() : base()
        {
            // N/A
        }
    }
}
