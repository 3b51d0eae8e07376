/*
 * Splits the bound values into a leading group and a remainder, runs the group through a
 * converter, and returns one array holding the converted result followed by the untouched
 * remainder. The group size is every value by default, one when SingleValueConverter is set, or
 * NumberOfArguments when given, which takes precedence over both. SingleValueConverter and
 * Converter are dependency properties, while NumberOfArguments is a plain property.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class MultiBindingArgumentGrouper : DependencyObject, IMultiValueConverter
    {
        public static DependencyProperty SingleValueConverterProperty =
            DependencyProperty.Register("SingleValueConverter", typeof(IValueConverter), typeof(MultiBindingArgumentGrouper));

        public IValueConverter SingleValueConverter
        {
            get { return (IValueConverter)GetValue(SingleValueConverterProperty); }
            set { SetValue(SingleValueConverterProperty, value); }
        }

        public static DependencyProperty ConverterProperty =
            DependencyProperty.Register("Converter", typeof(IMultiValueConverter), typeof(MultiBindingArgumentGrouper));

        public IMultiValueConverter Converter
        {
            get { return (IMultiValueConverter)GetValue(ConverterProperty); }
            set { SetValue(ConverterProperty, value); }
        }

        public int? NumberOfArguments { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null) return DependencyProperty.UnsetValue;

            var valuesTaken = GetValuesSubset(values);

            if (this.SingleValueConverter != null)
            {
                // Setting SingleValueConverter overwrites Converter on every call, so a Converter
                // assigned alongside it is replaced.
                this.Converter = new ConverterApplicator();
                valuesTaken = valuesTaken
                    .Concat(new[] { this.SingleValueConverter })
                    .ToArray();
            }

            if (this.Converter != null)
            {
                var remaining = this.GetValuesRemainder(values);

                // Example: five values with NumberOfArguments 2 pass the first two to Converter,
                // and the result is that output followed by values three to five.
                var res = this.Converter.Convert(valuesTaken, targetType, parameter, culture);
                var newList = new System.Collections.Generic.List<object>() { res };
                newList.AddRange(remaining);
                return newList.ToArray();
            }

            // With no converter at all, only the taken group is returned and the remainder is
            // dropped.
            return valuesTaken;
        }

        private object[] GetValuesSubset(object[] values)
        {
            int valuesToTake = values.Length;
            if (this.SingleValueConverter != null) valuesToTake = 1;
            if (this.NumberOfArguments.HasValue) valuesToTake = this.NumberOfArguments.Value;

            // Clamped to the array length; a negative NumberOfArguments makes Take yield nothing,
            // so the remainder becomes the whole array.
            return values.Take(Math.Min(valuesToTake, values.Length)).ToArray();
        }

        private object[] GetValuesRemainder(object[] values)
        {
            return values.Skip(this.GetValuesSubset(values).Length).ToArray();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
