using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// A class that holds a label, left and right values for an item, and a left and right formatted value and an index.
    /// The label is used to determine when the left and right values should be visible.
    /// </summary>
    public class IndexedDataLoggingMeasuredValueMapping : DataLoggingMeasuredValueMapping
    {
        /// <summary>
        /// Creates a new IndexedDataLoggingMeasuredValueMapping instance.
        /// </summary>
        /// <param name="externalIndex">The index as the user sees it.</param>
        /// <param name="internalIndex">The index used to get data from the Datalog object.</param>
        /// <param name="leftMeasurement">The nullable left measurement value.</param>
        /// <param name="rightMeasurement">The nullable right measurement value.</param>
        /// <param name="formatter">The formatter used to create formatted measurement properties.</param>
        public IndexedDataLoggingMeasuredValueMapping(int externalIndex, int internalIndex, double? leftMeasurement, double? rightMeasurement, IMeasurementFormatter formatter)
            : base((externalIndex + 1).ToString(CultureInfo.InvariantCulture), leftMeasurement, rightMeasurement, formatter)
        {
            ExternalIndex = externalIndex;
            InternalIndex = internalIndex;
        }

        /// <summary>
        /// Constructor that takes FormattedMeasurement instances.
        /// </summary>
        /// <param name="externalIndex">The index as the user sees it.</param>
        /// <param name="internalIndex">The index used to get data from the Datalog object.</param>
        /// <param name="leftFormattedMeasurement">A formatted measurement instance containing the nullable left measurement value and a formatted string.</param>
        /// <param name="rightFormattedMeasurement">A formatted measurement instance containing the nullable left measurement value and a formatted string.</param>
        public IndexedDataLoggingMeasuredValueMapping(int externalIndex, int internalIndex, FormattedMeasurement leftFormattedMeasurement, FormattedMeasurement rightFormattedMeasurement) :
            base((externalIndex + 1).ToString(CultureInfo.InvariantCulture), leftFormattedMeasurement, rightFormattedMeasurement)
        {
            ExternalIndex = externalIndex;
            InternalIndex = internalIndex;
        }

        /// <summary>
        /// The memory number the user sees.
        /// </summary>
        public int ExternalIndex { get; private set; }

        /// <summary>
        /// The memory number.
        /// </summary>
        public int InternalIndex { get; private set; }
    }
}
