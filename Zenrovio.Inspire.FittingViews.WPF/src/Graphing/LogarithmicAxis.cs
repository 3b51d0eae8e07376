using System;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Logarithmic Conversion class, provides simple methods to convert between floating point values
    /// and pixels.
    /// </summary>
    public class LogarithmicAxis : AxisBase
    {
        /// <summary>
        /// The minimum coordinate value, in log mode.
        /// </summary>
        private double _logMin;

        /// <summary>
        /// The maximum coordinate value, in log mode.
        /// </summary>
        private double _logMax;

        /// <summary>
        /// Private pixel to graph ratio.
        /// </summary>
        private double _pix2graphRatio;

        /// <summary>
        /// Private graph to pixel ratio.
        /// </summary>
        private double _graph2pixRatio;

        /// <summary>
        /// Only constructed once, members reflect the lowest and highest values
        /// of this range, in standard coordinates.
        /// </summary>
        private double _rangeLow;

        /// <summary>
        /// Only constructed once, members reflect the lowest and highest values
        /// of this range, in standard coordinates.
        /// </summary>
        private double _rangeHigh;

        /// <summary>
        /// Calculate ratios for quick conversions to and from logarithmically scaled graphs.
        /// </summary>
        protected override void CalcRatios()
        {
            // A zero bound has no logarithm and an empty range would divide by zero, so the
            // previous ratios are left in place. Before the first valid call, they stay at 0.
            if (_lengthInPix == 0 || _min == 0 || _max == 0 || _max == _min)
            {
                return;
            }

            _logMin = Math.Log10(_min);
            _logMax = Math.Log10(_max);

            // Example: min 100, max 10000, 400 pixels. The logs are 2 and 4, giving 200 pixels per
            // decade, so 1000 maps to 200 pixels.
            _pix2graphRatio = _lengthInPix / (_logMax - _logMin);
            _graph2pixRatio = 1.0 / _pix2graphRatio;

            // Low and high are ordered here so the range test in ToPix works whichever bound is
            // larger.
            _rangeLow = Math.Min(_min, _max);
            _rangeHigh = Math.Max(_min, _max);

            /**Logs are inherently tricky.  We're not currently going to support the
             * use of flipped axes(axes in which left = max and right = min).  The reason
             * for this is because the mathematical rules of logs are different between
             * flipped and non-flipped logs, and until we really have a reason to support
             * all the complexity invloved, we'll simply ignore it.
             */
            if (_rangeLow <= 0)
            {
                // Any non-positive bound throws here, after the ratios and logs are already
                // overwritten. A negative bound reaches this check because Log10 does not throw;
                // it returns NaN.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Converts a value into a pixel value.
        /// </summary>
        /// <param name="position">Some value between Min and Max that we want in pixels.</param>
        /// <returns>Position in pixels.</returns>
        public override double ToPix(double position)
        {
            // Values inside the range use the log mapping. Values outside it are pinned to an axis
            // end, which also keeps zero and negative values away from Log10.
            if (position >= _rangeLow && position <= _rangeHigh)
            {
                return ((_pix2graphRatio) * (Math.Log10(position) - _logMin));
            }
            else if (position < _rangeLow)
            {
                // Below the range maps to the end that holds the smaller bound: 0 on a normal
                // axis, full length on a flipped one.
                return _min < _max ? 0 : _lengthInPix;
            }
            else
            {
                return _min < _max ? _lengthInPix : 0;
            }
        }

        /// <summary>
        /// Converts a number of pixels to a unit between Min and Max.
        /// </summary>
        /// <param name="positionInPix">Some pixel value between 0 and length that we want to get back in the original axis.</param>
        /// <returns>Value between Min and Max.</returns>
        public override double FromPix(double positionInPix)
        {
            // Pixels outside 0 to length clamp to the bounds instead of extrapolating.
            if (positionInPix < 0)
            {
                return _min;
            }
            else if (positionInPix > _lengthInPix)
            {
                return _max;
            }

            // Example: 200 pixels times 0.005 plus log 2 gives 3, and 10 to the 3 is 1000.
            return Math.Pow(10.0, ((positionInPix) * _graph2pixRatio) + _logMin);
        }
    }
}
