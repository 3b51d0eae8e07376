namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Defines the common interface for coordinate and pixel conversions.
    /// </summary>
    public abstract class AxisBase : IAxis
    {
        /// <summary>
        /// Sets min, max, and pixel information.
        /// </summary>
        /// <param name="min">Min.</param>
        /// <param name="max">Max.</param>
        /// <param name="lengthInPix">Length in pixels.</param>
        public void SetAxisData(double min, double max, double lengthInPix)
        {
            // The three values must be stored before CalcRatios runs, because the derived classes
            // read these fields to build their ratios.
            _min = min;
            _max = max;
            _lengthInPix = lengthInPix;
            // Every change of range or length recomputes the ratios, so ToPix and FromPix always
            // match the last SetAxisData call.
            CalcRatios();
        }

        /// <summary>
        /// Conversion from axis to pixels.
        /// </summary>
        /// <param name="position">Value along the axis.</param>
        /// <returns>Value in pixels.</returns>
        public abstract double ToPix(double position);

        /// <summary>
        /// Conversion from pixels to axis.
        /// </summary>
        /// <param name="positionInPix">Value along the pixel axis.</param>
        /// <returns>Value in axis coordinates.</returns>
        public abstract double FromPix(double positionInPix);

        /// <summary>
        /// Implemented by the deriving class.  Pre-calculates all necessary ratios
        /// for conversions.
        /// </summary>
        protected abstract void CalcRatios();

        /// <summary>
        /// Common min for all conversions.
        /// </summary>
        protected double _min;

        /// <summary>
        /// Common max for all conversions.
        /// </summary>
        protected double _max;

        /// <summary>
        /// Common pixel length for all conversions.
        /// </summary>
        protected double _lengthInPix;

        /// <summary>
        /// Gets the minimum value of the axis coordinates.
        /// </summary>
        public virtual double Min
        {
            get { return _min; }
        }

        /// <summary>
        /// Gets the maximum value of the axis coordinates.
        /// </summary>
        public virtual double Max
        {
            get { return _max; }
        }
    }
}
