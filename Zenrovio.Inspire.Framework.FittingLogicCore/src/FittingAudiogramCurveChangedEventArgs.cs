/*
 * Event data that adds a curve type to the side and the before and after curves of a change.
 * FittingAudiogram uses it for every PointChanged it raises. One constructor copies the side and
 * curves from an existing SidedCurvePointChangedEventArgs, and the other takes them directly.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class FittingAudiogramCurveChangedEventArgs : SidedCurvePointChangedEventArgs
    {

        public FittingAudiogramCurveChangedEventArgs(SidedCurvePointChangedEventArgs e, FittingAudiogramCurveType fittingAudiogramCurveType) :
            base(e.Side, e.PreChangeCurve, e.PostChangeCurve)
        {
            _fittingAudiogramCurveType = fittingAudiogramCurveType;
        }
        /// <summary>
        /// The parameter order differs from the base constructor: the curves come first and the
        /// side last here, while the base takes the side first.
        /// </summary>
        public FittingAudiogramCurveChangedEventArgs(AudiogramCurve preChangeCurve, AudiogramCurve postChangeCurve, Side side, FittingAudiogramCurveType fittingAudiogramCurveType) :
            base(side, preChangeCurve, postChangeCurve)
        {
            _fittingAudiogramCurveType = fittingAudiogramCurveType;
        }

        public FittingAudiogramCurveType FittingAudiogramCurveType
        {
            get { return _fittingAudiogramCurveType; }
        }

        private FittingAudiogramCurveType _fittingAudiogramCurveType;

        private WeakMulticastDelegate<EventHandler> _PointChanged;

        [WeakEvent("_PointChanged")]
        public event EventHandler PointChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _PointChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _PointChanged, value);
            }
        }

        /// <summary>
        /// Builds plain SidedCurvePointChangedEventArgs from the inherited Side and the given
        /// curves, without the curve type that this class adds.
        /// </summary>
        private void OnPointChanged(AudiogramCurve preChangeCurve, AudiogramCurve postChangeCurve)
        {
            if (_PointChanged != null)
                _PointChanged.Invoke(this, new SidedCurvePointChangedEventArgs(Side, preChangeCurve, postChangeCurve));
        }
    }
}
