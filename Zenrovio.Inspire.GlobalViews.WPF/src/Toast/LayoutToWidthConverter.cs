/*
 * Picks a text column width for the toast from four booleans passed by a multi-binding. The inputs
 * are, in order: has patient, show names, show serial and show firmware. It returns one of three
 * fixed widths and supports only one-way binding.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public class LayoutToWidthConverter : IMultiValueConverter
    {
        private readonly Double _defaultTextWidth = 140;
        private readonly Double _expandedTextWidth = 210;
        private readonly Double _maximizedTextWidth = 400;   

        /// <summary>
        /// Any number of values other than four gives the default width of 140. Example: with a
        /// patient, names shown, serial shown and firmware hidden, the result is 140. With firmware
        /// shown instead, it is 400. Without a patient, serial-only still gives 140 and every other
        /// case gives 210. The casts throw if a value is not a boxed bool.
        /// </summary>
        public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if (values.Length != 4)
                return _defaultTextWidth;
            Boolean hasPatient = (Boolean)values[ 0 ];
            Boolean showNames = (Boolean)values[ 1 ];
            Boolean showSerial = (Boolean)values[ 2 ];
            Boolean showFirmware = (Boolean)values[ 3 ];
            if (hasPatient)
            {
                if (showNames == false)
                {
                    return _defaultTextWidth;
                }
                else
                {
                    if (showSerial && !showFirmware)
                    {
                        return _defaultTextWidth;
                    }
                    else
                    {
                        return _maximizedTextWidth;
                    }
                }
            }
            else
            {
                if (showSerial && !showFirmware)
                {
                    return _defaultTextWidth;
                }
                else
                {
                    return _expandedTextWidth;
                }
            }
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
