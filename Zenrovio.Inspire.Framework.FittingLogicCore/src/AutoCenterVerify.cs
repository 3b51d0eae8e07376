/*
 * Verify-view auto-center: the fifty curve of a VerifyLoudnessCurves object serves as the soft
 * response, the ninety curve as the loud response, and its max curve as max output.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterVerify : AutoCenterGainAndOutputBase
    {
        /// <summary>
        /// FlexSPL targets are measured as is; any other mode is switched to Output while measured.
        /// </summary>
        public AutoCenterVerify() : base(TargetMode.FlexSPL)
        {
            // N/A
        }

        protected override Curve GetSoftCurve(IModelCurves displayCurves)
        {
            return (displayCurves as VerifyLoudnessCurves).FiftyCurve;
        }

        protected override Curve GetLoudCurve(IModelCurves displayCurves)
        {
            return (displayCurves as VerifyLoudnessCurves).NinetyCurve;
        }

        protected override Curve GetMaxCurve(IModelCurves displayCurves)
        {
            return (displayCurves as VerifyLoudnessCurves).MaxCurve;
        }
    }
}
