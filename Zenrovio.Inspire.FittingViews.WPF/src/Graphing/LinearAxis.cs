namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Linear Conversion class, provides simple methods to convert between
    /// floating point values and pixels.
    /// </summary>
    public class LinearAxis : AxisBase
    {
        /// <summary>
        /// Private pixel to graph ratio.
        /// </summary>
        private double _pix2graphRatio;

        /// <summary>
        /// Private graph to pixel ratio.
        /// </summary>
        private double _graph2pixRatio;

        /// <summary>
        /// Calculates conversion ratios.
        /// </summary>
        protected override void CalcRatios()
        {
            // A zero length or a zero-width range would divide by zero, so both ratios become 0
            // and every ToPix result collapses to 0.
            if (_lengthInPix == 0 || _max == _min)
            {
                _pix2graphRatio = _graph2pixRatio = 0;
                return;
            }

            // Example: min 0, max 100, 500 pixels gives 5 pixels per unit, so 20 maps to 100
            // pixels. A max below min gives a negative ratio, which flips the axis.
            _pix2graphRatio = _lengthInPix / (_max - _min);
            _graph2pixRatio = 1.0 / _pix2graphRatio;
        }

        /// <summary>
        /// Converts a value into a pixel value.
        /// </summary>
        /// <param name="position">Some value between Min and Max that we want in pixels.</param>
        /// <returns>Position in pixels.</returns>
        public override double ToPix(double position)
        {
            return _pix2graphRatio * (position - _min);
        }

        /// <summary>
        /// Converts a number of pixels to a unit between Min and Max.
        /// </summary>
        /// <param name="positionInPix">Some pixel value between 0 and length that we want to get back in the original axis.</param>
        /// <returns>Value between Min and Max.</returns>
        public override double FromPix(double positionInPix)
        {
            // The inverse of ToPix: with the example above, 100 pixels times 0.2 plus min 0 gives
            // 20.
            return positionInPix * _graph2pixRatio + _min;
        }
    }
}
