/*
 * Builds an object of a settable type from the values of a multi-binding by calling the public
 * constructor whose parameter types match those values, returning UnsetValue whenever it cannot.
 * ConverterUtils is a separate set of helpers that pulls typed values out of a converter's inputs,
 * either one at a time or as a two- or three-item tuple regardless of input order.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

namespace Zenrovio.Shared.Controls.WPF
{
    public class ConstructorConverter : IMultiValueConverter
    {
        public Type Type { get; set; }

        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if(Type == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if ( value == null || value.All(x => x == null))
            {
                return DependencyProperty.UnsetValue;
            }

            // The lookup matches the runtime types of the values in their given order. Example:
            // with Type set to Thickness and four double inputs, Thickness(double, double, double,
            // double) is found and invoked.
            var constructors = Type.GetConstructor(value.Select(x => x.GetType()).ToArray());

            if (constructors == null)
            {
                return DependencyProperty.UnsetValue;
            }

            return constructors.Invoke(value);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    public static class ConverterUtils
    {
        /// <summary>
        /// Succeeds when the value is itself a T, or when it is a sequence of objects containing a
        /// T, taking the first such element. Through covariance a List&lt;string&gt; counts as
        /// IEnumerable&lt;object&gt;, but a list of value types such as List&lt;int&gt; does not.
        /// </summary>
        public static bool TryType<T>(object value, out T result)
        {
            if(value is T typedValue)
            {
                result = typedValue;

                return true;
            }

            if (value is IEnumerable<object> objects)
            {
                var values = objects.FirstOrDefault(x => x is T);

                if (values != null)
                {
                    result = (T)values;

                    return true;
                }
            }

            result = default(T);

            return false;
        }

        public static bool TryType<T1, T2>(object[] values, out Tuple<T1, T2> tuple)
        {
            tuple = null;

            // Exactly two inputs are required, and each must fill a different slot.
            if (values.Length != 2)
            {
                return false;
            }

            T1 t1 = default(T1);
            T2 t2 = default(T2);

            bool success1 = false;
            bool success2 = false;

            foreach(var value in values)
            {
                // Each value goes to the first still-empty slot it fits, trying T1 before T2, so
                // input order does not matter. The short-circuit on the success flag keeps a
                // filled slot from being overwritten by a later failed attempt. Example with int
                // and string: inputs "a", 5 put "a" in T2 and 5 in T1. A value that fits no empty
                // slot ends with false.
                if (!success1 && (success1 = TryType(value, out t1)))
                {
                    continue;
                }

                if (!success2 && (success2 = TryType(value, out t2)))
                {
                    continue;
                }

                return false;
            }

            tuple = Tuple.Create(t1, t2);

            return success1 && success2;
        }

        public static bool TryType<T1, T2, T3>(object[] values, out Tuple<T1, T2, T3> tuple)
        {
            tuple = null;

            // Uses the same slot filling as the two-type version, extended to three slots and
            // exactly three inputs.
            if (values.Length != 3)
            {
                return false;
            }

            T1 t1 = default(T1);
            T2 t2 = default(T2);
            T3 t3 = default(T3);

            bool success1 = false;
            bool success2 = false;
            bool success3 = false;

            foreach (var value in values)
            {
                if (!success1 && (success1 = TryType(value, out t1)))
                {
                    continue;
                }

                if (!success2 && (success2 = TryType(value, out t2)))
                {
                    continue;
                }

                if (!success3 && (success3 = TryType(value, out t3)))
                {
                    continue;
                }

                return false;
            }

            tuple = Tuple.Create(t1, t2, t3);

            return success1 && success2 && success3;
        }
    }
}
