/*
 * Uses the same comparison logic as PositionComparisonToBoolConvter but returns Visibility values.
 * OnTrue and OnFalse both default to Hidden, so every input gives Hidden until OnTrue or OnFalse
 * is changed. Operation starts as Invalid, which sends every input to OnFalse until it is set.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    internal class PositionComparisonToVisibilityConvter : IValueConverter
    {
        public ComparisonConvterOperations Operation { get; set; }
        public double Reference { get; set; }
        public Visibility OnTrue { get; set; }
        public Visibility OnFalse { get; set; }

        public PositionComparisonToVisibilityConvter()
        {
            Operation = ComparisonConvterOperations.Invalid;
            Reference = 0.0;
            OnTrue = Visibility.Hidden;
            OnFalse = Visibility.Hidden;
        }

        #region IValueConverter Implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs a boxed double. A bound int, a string or null throws here.
            var asDouble = (double)value;
            // A NaN input fails every comparison except NotEqual, so NaN yields OnFalse under
            // every other operation.
            switch(Operation)
            {
                case (ComparisonConvterOperations.Equal):
                    return (asDouble == Reference) ? OnTrue : OnFalse;

                case (ComparisonConvterOperations.NotEqual):
                    return (asDouble != Reference) ? OnTrue : OnFalse;

                case (ComparisonConvterOperations.GreaterThen):
                    return (asDouble > Reference) ? OnTrue : OnFalse;

                case (ComparisonConvterOperations.GreaterThenOrEqualTo):
                    return (asDouble >= Reference) ? OnTrue : OnFalse;

                case (ComparisonConvterOperations.LessThen):
                    // Example with Reference 0: -1 gives OnTrue and 0 gives OnFalse. Under
                    // LessThenOrEqualTo, 0 would give OnTrue.
                    return (asDouble < Reference) ? OnTrue : OnFalse;

                case (ComparisonConvterOperations.LessThenOrEqualTo):
                    return (asDouble <= Reference) ? OnTrue : OnFalse;

                default:
                    return OnFalse;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IValueConverter Implementation
    }
}
