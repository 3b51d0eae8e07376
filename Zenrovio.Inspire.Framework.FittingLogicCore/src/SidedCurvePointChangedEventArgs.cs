/*
 * Event data carrying a side, passed to the SideEventArgs base, and the curves before and after a
 * change. Both curves are kept as the given references; FittingCurve passes a clone before and its
 * live curve after.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class SidedCurvePointChangedEventArgs : SideEventArgs
    {
        private AudiogramCurve _preChangeCurve;
        private AudiogramCurve _postChangeCurve;

        public SidedCurvePointChangedEventArgs(Side side, AudiogramCurve preChangeCurve, AudiogramCurve postChangeCurve) :
            base(side)
        {
            _preChangeCurve = preChangeCurve;
            _postChangeCurve = postChangeCurve;
        }

        public AudiogramCurve PreChangeCurve
        {
            get { return _preChangeCurve; }
        }

        public AudiogramCurve PostChangeCurve
        {
            get { return _postChangeCurve; }
        }
    }
}
