using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Handles converting a list box item into an Automation ID that is unique to the item, but reusable.
    /// <para>Items are contained but dependent on values found in a BinauralPieCharts view model.</para>
    /// </summary>
    public class ListBoxItemToAutomationConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any failure in building the ID (wrong value types, a null model, an index past the
            // legend list) lands in the catch, so binding never throws and the item still gets an
            // ID.
            try
            {
                // values[0] is expected to be the pie chart view model and values[1] the item's
                // index in the list box; the binding must supply them in this order.
                BinauralPieChartsViewModel model = values[0] as BinauralPieChartsViewModel;
                int index = (int)values[1];
                // The list box index is used as the position in LegendViewModels, so both must
                // come from the same mappings in the same order.
                LegendViewModelItem legend = model.LegendViewModels.ElementAt(index);

                string leftValue = legend.LeftValue;
                string rightValue = legend.RightValue;

                // The ID is built from the legend values, not the index, so it stays the same for
                // the same data when the item moves. For example, left "40%" and right "35%" give
                // "SoundClassItem_40%_35%".
                StringBuilder builder = new StringBuilder("SoundClassItem");
                // A null side is left out entirely, so a one-sided item gets a shorter ID rather
                // than an empty segment.
                if (leftValue != null)
                {
                    builder.Append($"_{leftValue}");
                }

                if (rightValue != null)
                {
                    builder.Append($"_{rightValue}");
                }

                return builder.ToString();
            }
            catch
            {
                // The fallback uses the raw index, so it is unique within the list but shifts if
                // the items are reordered.
                return $"SoundClassItem_{values[1]}";
            }
        }

        /// <summary>
        /// Converts back.
        /// <para>This method is not implemented.</para>
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <exception cref="System.NotSupportedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // IDs are only read by automation and never mapped back to the item.
            throw new NotSupportedException();
        }
    }
}
