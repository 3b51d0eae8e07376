/*
 * Holds one frequency row of real-time capture data for grid display: an average, minimum and
 * maximum value for the input side and for the output side, each read and written through plain
 * properties.
 */
namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class DisplayableRegionRow
    {
        #region Class variables
        private int _frequency;
        /// <summary>
        /// Fields of the side a capture does not fill keep their default of 0, so a grid shows
        /// zeros there rather than blanks.
        /// </summary>
        private double _input;
        private double _output;
        private double _inputMinimum;
        private double _inputMaximum;
        private double _outputMinimum;
        private double _outputMaximum;
        #endregion

        #region Constructors
        /// <summary>
        /// Empty constructor so a row can be created first and then filled field by field.
        /// </summary>
        public DisplayableRegionRow()
        {
        }
        #endregion
        #region Properties
        public int Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }
        public double Input
        {
            get { return _input; }
            set { _input = value; }
        }
        public double Output
        {
            get { return _output; }
            set { _output = value; }
        }
        public double InputMinimum
        {
            get { return _inputMinimum; }
            set { _inputMinimum = value; }
        }
        public double InputMaximum
        {
            get { return _inputMaximum; }
            set { _inputMaximum = value; }
        }
        public double OutputMinimum
        {
            get { return _outputMinimum; }
            set { _outputMinimum = value; }
        }
        public double OutputMaximum
        {
            get { return _outputMaximum; }
            set { _outputMaximum = value; }
        }
        #endregion
    }
}
