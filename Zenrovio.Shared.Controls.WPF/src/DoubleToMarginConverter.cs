/*
 * Turns a double into a Thickness by adding it to BaseMargin on one chosen side, or on all four
 * sides for All.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class DoubleToMarginConverter : IValueConverter
    {
        public enum MarginParameter
        {
            All,
            Left,
            Right,
            Top,
            Bottom
        }

        public Thickness BaseMargin { get; set; }
        public MarginParameter SpecificMargin { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed double is added. Any other value, including an int, returns BaseMargin
            // unchanged.
            if (value is double i)
            {
                // For example, BaseMargin (4,2,4,2) with Top and a value of 10 gives (4,12,4,2);
                // with All it gives (14,12,14,12).
                switch (SpecificMargin)
                {
                    case MarginParameter.Left:
                        return new Thickness(BaseMargin.Left + i, BaseMargin.Top, BaseMargin.Right, BaseMargin.Bottom);
                    case MarginParameter.Top:
                        return new Thickness(BaseMargin.Left, BaseMargin.Top + i, BaseMargin.Right, BaseMargin.Bottom);
                    case MarginParameter.Right:
                        return new Thickness(BaseMargin.Left, BaseMargin.Top, BaseMargin.Right + i, BaseMargin.Bottom);
                    case MarginParameter.Bottom:
                        return new Thickness(BaseMargin.Left, BaseMargin.Top, BaseMargin.Right, BaseMargin.Bottom + i);
                    // All lands here, as would any value outside the named cases.
                    default:
                        return new Thickness(BaseMargin.Left + i, BaseMargin.Top + i, BaseMargin.Right + i, BaseMargin.Bottom + i);
                }
            }

            return BaseMargin;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
