namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// A class that notifies the UI when the DatalogViewModel has updated.
    /// </summary>
    public class DataLoggingGainAdaptation : DataLoggingMeasuredValueMapping
    {
        /// <summary>
        /// Creates a new instance of the DataLoggingGainAdaptation class.
        /// </summary>
        /// <param name="label">A label for the value.</param>
        /// <param name="frequency">The frequency of interest.</param>
        /// <param name="leftMeasurement">The nullable left measurement value.</param>
        /// <param name="rightMeasurement">The nullable right measurement value.</param>
        public DataLoggingGainAdaptation(string label, int frequency, double? leftMeasurement, double? rightMeasurement, int minimum, int maximum) : base(label, leftMeasurement, rightMeasurement)
        {
            Frequency = frequency;
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <summary>
        /// Frequency of this DataLoggingGainAdaptation
        /// </summary>
        public int Frequency { get; internal set; }

        /// <summary>
        /// Minimum of this DataLoggingGainAdaptation
        /// </summary>
        public int Minimum { get; internal set; }

        /// <summary>
        /// Maximum of this DataLoggingGainAdaptation
        /// </summary>
        public int Maximum { get; internal set; }

        /// <summary>
        /// Refreshes Bindings to views.
        /// </summary>
        public void RefreshBindings()
        {
            // A null property name tells WPF bindings that every property of this object changed,
            // so all of them are re-read.
            OnPropertyChanged(null);
        }
    }
}
