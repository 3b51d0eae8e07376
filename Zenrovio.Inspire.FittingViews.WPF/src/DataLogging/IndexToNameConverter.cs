/*
 * One-way multi-value converter that binds a pie-chart view model and an index to the name
 * returned by the view model's GetNameFromIndex, passing the converter parameter through as a
 * string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class IndexToNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Tuple<BinauralPieChartsViewModel, int> pieChartAndIndex = null;
            // If TryType fails, UnsetValue is returned so the binding uses its fallback instead of
            // failing.
            if (!ConverterUtils.TryType(values, out pieChartAndIndex))
                return System.Windows.DependencyProperty.UnsetValue;

            return pieChartAndIndex.Item1.GetNameFromIndex(pieChartAndIndex.Item2, parameter as String);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
