/*
 * Maps a BinauralBooleanAdjustmentCompositeViewModel to one of three settable styles, according to
 * which of its side adjustments are selected. Conversion only goes one way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF.Converters
{
    public class SelectedSideToIconStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, and a composite with neither side selected, yields null. For
            // example, left selected and right null gives LeftIconStyle, and both selected gives
            // BinauralIconStyle.
            if (value is BinauralBooleanAdjustmentCompositeViewModel)
            {
                BinauralBooleanAdjustmentCompositeViewModel binauralBooleanAdjustmentCompositeViewModel = value as BinauralBooleanAdjustmentCompositeViewModel;

                // A null adjustment counts as not selected, so the null checks keep a one-sided
                // composite from throwing.
                if (binauralBooleanAdjustmentCompositeViewModel.LeftAdjustment != null && binauralBooleanAdjustmentCompositeViewModel.LeftAdjustment.IsSelected)
                {
                    if (binauralBooleanAdjustmentCompositeViewModel.RightAdjustment != null && binauralBooleanAdjustmentCompositeViewModel.RightAdjustment.IsSelected)
                    {
                        return BinauralIconStyle;
                    }
                    else
                    {
                        return LeftIconStyle;
                    }
                }
                else if (binauralBooleanAdjustmentCompositeViewModel.RightAdjustment != null && binauralBooleanAdjustmentCompositeViewModel.RightAdjustment.IsSelected)
                {
                    return RightIconStyle;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back to the source is refused, so this converter suits only one-way
            // bindings.
            throw new NotSupportedException();
        }

        public Style LeftIconStyle { get; set; }

        public Style RightIconStyle { get; set; }

        public Style BinauralIconStyle { get; set; }
    }
}
