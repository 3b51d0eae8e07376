/*
 * Output-view auto-center that reads soft, loud and max curves from a ModelOutputCurves object, so
 * a max-output bound is computed instead of being set to 0.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterOutput : AutoCenterGainAndOutputBase
    {
        /// <summary>
        /// With FlexSPL, a target already in FlexSPL mode is measured as is, and any other mode is
        /// switched to Output while measured.
        /// </summary>
        public AutoCenterOutput() : base(TargetMode.FlexSPL)
        {
            // N/A
        }

        protected override Curve GetSoftCurve(IModelCurves displayCurves)
        {
            return (displayCurves as ModelOutputCurves).SoftCurve;
        }

        protected override Curve GetLoudCurve(IModelCurves displayCurves)
        {
            return (displayCurves as ModelOutputCurves).LoudCurve;
        }

        protected override Curve GetMaxCurve(IModelCurves displayCurves)
        {
            return (displayCurves as ModelOutputCurves).MaxCurve;
        }
    }
}
