/*
 * Combines several bool bindings into one bool with AND or OR, where bit i of InvertParameters
 * negates value i before it is combined. Any non-bool value, null included, makes the result
 * false. ConvertBack reverses only the two outcomes that fix every input, and throws for every
 * other case or when the value or any target type is not bool.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class MultiBoolToBoolConverter : IMultiValueConverter
    {
        #region Attributes
        public enum Operations
        {
            AND,
            OR
        };

        public MultiBoolToBoolConverter()
        {
            this.InvertParameters = 0;
            this.Operation = Operations.OR;
        }

        public Operations Operation { get; set; }
        /// <summary>
        /// Bit mask over value positions: 0 inverts nothing, and 5 (binary 101) inverts the first
        /// and third values.
        /// </summary>
        public uint InvertParameters { get; set; }
        #endregion
        #region Public Methods
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Any(binding => !(binding is bool)))
            {
                return false;
            }

            // The start value is the identity of the operation, so an empty array gives true for
            // AND and false for OR.
            bool ret = (this.Operation == Operations.AND) ? true : false;

            for (int i = 0; i < values.Length; i++)
            {
                if (this.Operation == Operations.AND)
                {
                    // Example: InvertParameters 2 with values true, true under AND gives true &
                    // !true, which is false.
                    ret &= ((this.InvertParameters & (uint)Math.Pow(2, i)) != 0) ? !(bool)values[i] : (bool)values[i];
                }
                if (this.Operation == Operations.OR)
                {
                    ret |= ((this.InvertParameters & (uint)Math.Pow(2, i)) != 0) ? !(bool)values[i] : (bool)values[i];
                }
            }
            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is bool))
            {
                throw new System.InvalidOperationException("MultiBoolToBoolConverter can only ConvertBack a bool");
            }
            if (targetTypes.Any(t => !t.Equals(typeof(bool))))
            {
                throw new System.InvalidOperationException("MultiBoolToBoolConverter can only ConvertBack to bools");
            }

            bool combinedValue = (bool)value;

            // Only the unambiguous cases can be reversed. AND being true means all inputs were
            // true after inversion, and OR being false means all were false after inversion.
            if (combinedValue && this.Operation == Operations.AND)
            {
                // The inversion mask is applied here, so inverted inputs get the negated value
                // back.
                return targetTypes.Select((t, i) => (object)((this.InvertParameters & (uint)Math.Pow(2, i)) == 0)).ToArray();
            }
            if (!combinedValue && this.Operation == Operations.OR)
            {
                // Example: OR with InvertParameters 1 and two targets returns true, false, which
                // combines forward to !true | false, that is false again.
                return targetTypes.Select((t, i) => (object)((this.InvertParameters & (uint)Math.Pow(2, i)) != 0)).ToArray();
            }
            throw new System.InvalidOperationException("MultiBoolToBoolConverter cannot convert back this scenario");
        }
        #endregion
    }
}
