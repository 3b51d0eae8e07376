/*
 * Compares a bound double with Reference using the comparison that Operation selects, and returns
 * OnTrue or OnFalse, which default to true and false. Operation starts as Invalid, so until it is
 * set every input falls through to the default branch and yields OnFalse.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    internal class PositionComparisonToBoolConvter : IValueConverter
    {
        public ComparisonConvterOperations Operation { get; set; }
        public double Reference { get; set; }
        public bool OnTrue { get; set; }
        public bool OnFalse { get; set; }

        public PositionComparisonToBoolConvter()
        {
            Operation = ComparisonConvterOperations.Invalid;
            Reference = 0.0;
            OnTrue = true;
            OnFalse = false;
        }

        #region IValueConverter Implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double. Unboxing a boxed int, a string or null throws
            // here, before Operation is looked at.
            var asDouble = (double)value;
            // A NaN input fails every comparison except NotEqual, so NaN yields OnFalse under
            // every other operation.
            switch (Operation)
            {
                case (ComparisonConvterOperations.Equal):
                    // This is exact floating-point equality: 0.1 + 0.2 tested against a Reference
                    // of 0.3 is not equal.
                    return (asDouble == Reference) ? OnTrue : OnFalse;

                case (ComparisonConvterOperations.NotEqual):
                    return (asDouble != Reference) ? OnTrue : OnFalse;

                case (ComparisonConvterOperations.GreaterThen):
                    // Example with Reference 10: a value of 12.5 gives OnTrue. A value of 10 gives
                    // OnFalse here but OnTrue under GreaterThenOrEqualTo.
                    return (asDouble > Reference) ? OnTrue : OnFalse;

                case (ComparisonConvterOperations.GreaterThenOrEqualTo):
                    return (asDouble >= Reference) ? OnTrue : OnFalse;

                case (ComparisonConvterOperations.LessThen):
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
