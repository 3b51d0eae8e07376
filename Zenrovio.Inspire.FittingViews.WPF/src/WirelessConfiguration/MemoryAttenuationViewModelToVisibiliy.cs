/*
 * Picks one of two configurable Visibility values from a multi-binding that supplies an array of
 * adjustment view models and a memory number. It returns OnTrue when exactly two values arrive,
 * the first is that array, the second parses as an integer smaller than the array length, and the
 * element at that index has an enabled active adjustment. Otherwise it falls back to OnFalse. For
 * example, a memory number of "2" with a three-element array checks element 2.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    public class MemoryAttenuationViewModelToVisibiliy : IMultiValueConverter
    {
        public Visibility OnTrue { get; set; }
        public Visibility OnFalse { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                int memoryNumber;

                if (values[0] is BinauralOptionAdjustmentCompositeViewModel[] attenuationViewModel)
                {
                    if (Int32.TryParse(values[1]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out memoryNumber) && attenuationViewModel.Length > memoryNumber)
                    {
                        if (attenuationViewModel[memoryNumber]?.ActiveAdjustment?.IsEnabled == true)
                        {
                            return OnTrue;
                        }
                    }
                }
            }

            return OnFalse;
        }

        /// <summary>
        /// The converter only works one way, so a binding that tries to write back gets
        /// NotSupportedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
