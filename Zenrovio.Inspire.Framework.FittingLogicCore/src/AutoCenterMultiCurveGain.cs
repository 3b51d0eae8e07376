/*
 * Multicurve gain auto-center that inherits all calculation from its base and only reports a y
 * axis floor of -20.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterMultiCurveGain : AutoCenterMultiCurveGainAndOutputBase
    {
        public AutoCenterMultiCurveGain() : base()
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
    }
}
