/*
 * Represents one memory slot in data logging. It passes a one-based label, the left and right
 * measurements and a formatter to the base mapping, keeps the zero-based index, and adds an
 * enabled flag and left and right attenuation values. Each setter raises a property-changed
 * notification only when the stored value actually changes, and RefreshAttenuation updates both
 * sides through those setters.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class AverageInputLevelsPerMemory : DataLoggingMeasuredValueMapping
    {
        /// <summary>
        /// A memoryIndex of 0 yields the label "1", and 2 yields "3"; invariant culture keeps the
        /// text free of locale formatting.
        /// </summary>
        public AverageInputLevelsPerMemory(int memoryIndex, double? leftMeasurement, double? rightMeasurement, IMeasurementFormatter formatter)
            : base((memoryIndex + 1).ToString(System.Globalization.CultureInfo.InvariantCulture), leftMeasurement, rightMeasurement, formatter)
        {
            MemoryIndex = memoryIndex;
        }

        /// <summary>
        /// Stays zero-based, one less than the label given to the base.
        /// </summary>
        internal int MemoryIndex { get; private set; }

        /// <summary>
        /// Unlike the usage and time classes, this starts disabled until it is set.
        /// </summary>
        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged(() => IsEnabled);
                }
            }
        }

        private int _leftAttenuation;
        public int LeftAttenuation
        {
            get
            {
                return _leftAttenuation;
            }
            set
            {
                if (_leftAttenuation != value)
                {
                    _leftAttenuation = value;
                    RaisePropertyChanged(() => LeftAttenuation);
                }
            }
        }

        private int _rightAttenuation;
        public int RightAttenuation
        {
            get
            {
                return _rightAttenuation;
            }
            set
            {
                if (_rightAttenuation != value)
                {
                    _rightAttenuation = value;
                    RaisePropertyChanged(() => RightAttenuation);
                }
            }
        }

        /// <summary>
        /// Each value raises a change only when it differs from the current one.
        /// </summary>
        public void RefreshAttenuation(int leftAttenuation, int rightAttenuation)
        {
            // Left is set before right, so a listener on LeftAttenuation can still read the old
            // right value.
            LeftAttenuation = leftAttenuation;
            RightAttenuation = rightAttenuation;
        }
    }
}
