namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// This class can be used when a memory is disabled and the time spent per memory should not be displayed.
    /// Another case of use is in the Dashboard.SessionComparison.Times view where we have two bars for each memory.
    /// </summary>
    public class AverageTimeSpentPerMemory : IndexedDataLoggingMeasuredValueMapping
    {
        /// <summary>
        /// Holds a value indicating whether a memory is enabled or disabled.
        /// </summary>
        private bool _IsEnabled = true;

        /// <summary>Initializes a new instance of the <see cref="AverageTimeSpentPerMemory"/> class.</summary>
        /// <param name="memoryIndex">Always use the same index, in this case the memory number.</param>
        /// <param name="leftMeasurement">The measurement for the left side for this memory.</param>
        /// <param name="rightMeasurement">The measurement for the right side for this memory.</param>
        /// <param name="formatter">The provider of hour formatting.</param>
        public AverageTimeSpentPerMemory(int memoryIndex, double? leftMeasurement, double? rightMeasurement, IMeasurementFormatter formatter)
            : base(memoryIndex, memoryIndex, leftMeasurement, rightMeasurement, formatter)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="AverageTimeSpentPerMemory"/> class.</summary>
        /// <param name="memoryIndex">Always use the same index, in this case the memory number.</param>
        /// <param name="leftFormattedMeasurement">The measurement and the formatted measurement for the left side for this memory.</param>
        /// <param name="rightFormattedMeasurement">The measurement and the formatted measurement for the right side for this memory.</param>        
        public AverageTimeSpentPerMemory(int memoryIndex, FormattedMeasurement leftFormattedMeasurement, FormattedMeasurement rightFormattedMeasurement) : base(memoryIndex, memoryIndex, leftFormattedMeasurement, rightFormattedMeasurement)
        {
        }

        /// <summary>Gets a value indicating whether [is enabled].</summary>
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }

            // Only code in this assembly may toggle this; a change is raised only when the value
            // actually differs.
            internal set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    RaisePropertyChanged(() => IsEnabled);
                }
            }
        }
    }
}
