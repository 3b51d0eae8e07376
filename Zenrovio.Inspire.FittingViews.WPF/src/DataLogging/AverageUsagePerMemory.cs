/*
 * Wraps the left and right usage values of one memory for display. It labels them with the
 * one-based memory number, keeps the zero-based index for internal use and carries a
 * change-notifying enabled flag.
 */
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class AverageUsagePerMemory : DataLoggingMeasuredValueMapping
    {
        private bool _isEnabled = true;

        public AverageUsagePerMemory(int memoryIndex, double? leftMeasurement, double? rightMeasurement, IMeasurementFormatter formatter)
            : base((memoryIndex + 1).ToString(CultureInfo.InvariantCulture), leftMeasurement, rightMeasurement, formatter)
        {
            MemoryIndex = memoryIndex;
        }

        internal int MemoryIndex { get; private set; }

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
    }
}
