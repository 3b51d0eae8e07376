/*
 * Gain-view auto-center that reads the soft and loud responses from a ModelGainCurves object and
 * supplies no max-output curve. It reports a y axis floor of -20 and a ceiling of 90.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterGain : AutoCenterGainAndOutputBase
    {
        /// <summary>
        /// With TargetMode.Output, a target already in Output mode is measured without a mode
        /// switch.
        /// </summary>
        public AutoCenterGain() : base(TargetMode.Output)
        {
            // N/A
        }

        public override int YAxisFloor
        {
            get
            {
                return -20;
            }
        }

        public override int YAxisCeiling
        {
            get
            {
                return 90;
            }
        }

        /// <summary>
        /// displayCurves must be a ModelGainCurves; otherwise the as cast yields null and reading
        /// SoftCurve throws.
        /// </summary>
        protected override Curve GetSoftCurve(IModelCurves displayCurves)
        {
            return (displayCurves as ModelGainCurves).SoftCurve;
        }

        protected override Curve GetLoudCurve(IModelCurves displayCurves)
        {
            return (displayCurves as ModelGainCurves).LoudCurve;
        }

        /// <summary>
        /// Null makes the base store 0 as the max-output bound.
        /// </summary>
        protected override Curve GetMaxCurve(IModelCurves displayCurves)
        {
            return null;
        }
    }
}
