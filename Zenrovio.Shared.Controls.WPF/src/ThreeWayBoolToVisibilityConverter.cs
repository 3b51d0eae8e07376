/*
 * Combines three bound bools into a Visibility as p1 Operation1 (p2 Operation2 p3), after
 * inverting any parameter whose flag is set. The second and third values are joined first, then
 * the first value is joined with that result. Defaults are OR for both operations, with Visible
 * for true and Hidden for false.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Converts bool visibility 
    /// </summary>
    public class ThreeWayBoolToVisibilityConverter : IMultiValueConverter
    {
        public ThreeWayBoolToVisibilityConverter()
        {
            OnTrue = Visibility.Visible;
            OnFalse = Visibility.Hidden;

            InvertParameter1 = false;
            InvertParameter2 = false;
            InvertParameter3 = false;

            Operation1 = Operations.OR;
            Operation2 = Operations.OR;
        }

        public Visibility OnTrue { get; set; }
        public Visibility OnFalse { get; set; }

        public Operations Operation1 { get; set; }
        public Operations Operation2 { get; set; }

        public bool InvertParameter1 { get; set; }
        public bool InvertParameter2 { get; set; }
        public bool InvertParameter3 { get; set; }


        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than three values, or any of the first three not a bool, gives OnFalse rather
            // than UnsetValue; values after the third are ignored.
            if (values == null || values.Length < 3)
                return this.OnFalse;

            if (!(values[0] is bool))
                return this.OnFalse;

            if (!(values[1] is bool))
                return this.OnFalse;

            if (!(values[2] is bool))
                return this.OnFalse;


            bool bParam1 = (bool)values[0];
            bool bParam2 = (bool)values[1];
            bool bParam3 = (bool)values[2];


            if (InvertParameter1)
                bParam1 = !bParam1;

            if (InvertParameter2)
                bParam2 = !bParam2;

            if (InvertParameter3)
                bParam3 = !bParam3;


            // Example with Operation2 AND and Operation1 OR: p1 false, p2 true, p3 false gives
            // bResult2 false, then bResult1 false, so OnFalse.
            bool bResult2 = false;
            switch (this.Operation2)
            {
                case Operations.AND: bResult2 = bParam2 && bParam3; break;
                case Operations.OR: bResult2 = bParam2 || bParam3; break;
                case Operations.ExclusiveOR: bResult2 = (bParam2 ^ bParam3); break;
            }

            bool bResult1 = false;
            switch (this.Operation1)
            {
                case Operations.AND: bResult1 = bParam1 && bResult2; break;
                case Operations.OR: bResult1 = bParam1 || bResult2; break;
                case Operations.ExclusiveOR: bResult1 = (bParam1 ^ bResult2); break;
            }


            return bResult1 ? this.OnTrue : this.OnFalse;
        }


        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// An operation value outside these three matches no case and leaves that step's result
        /// false.
        /// </summary>
        public enum Operations
        {
            AND = 0,
            OR = 1,
            ExclusiveOR = 2,
        };
    }
}
