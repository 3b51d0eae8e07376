using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Holds a measurement value and formatted string representation.
    /// </summary>
    public class FormattedMeasurement
    {
        /// <summary>
        /// Creates a FormattedMeasurement object.
        /// </summary>
        /// <param name="measurement">The measurement value.</param>
        /// <param name="formattedMeasurement">A string containing the formatted measurement.</param>
        public FormattedMeasurement(double measurement, string formattedMeasurement)
        {
            // Without explicit text, the value is formatted in the invariant culture, so 1.5 is
            // always "1.5" whatever the UI culture.
            Measurement = measurement;
            Formatted = formattedMeasurement;
        }
        /// <summary>
        /// Creates a FormattedMeasurement object.
        /// </summary>
        /// <param name="measurement">The measurement value.</param>
        public FormattedMeasurement(double measurement) : this(measurement, measurement.ToString(CultureInfo.InvariantCulture))
        {
        }

        /// <summary>
        /// The measurement value.
        /// </summary>
        public double Measurement { get; set; }

        /// <summary>
        /// A string containing the formatted measurement.
        /// </summary>
        public string Formatted { get; set; }
    }
}
