/*
 * Turns an ActionType value into a translated label for display in bindings. The value's text is
 * parsed case-insensitively and compared as an unsigned number against Audiogram and fixed codes.
 * Values that don't parse or don't match fall back to a fixed literal. Conversion works one way
 * only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Converters
{
    /// <summary>
    /// Value converter to transform the ActionType/ActionStatus bitwise enum to one of several display labels
    /// </summary>
    public class ActionCodeToDisplayConverter : IValueConverter
    {

        /// <summary>
        /// Implements Convert()
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            ActionType at;
            // TryParse also accepts numeric text, so "258" parses even if no member has that value
            // and then meets the Order check; a null value throws before parsing.
            if (Enum.TryParse(value.ToString(), true, out at))
            {
                if ((uint)at == (uint)ActionType.Audiogram)
                {
                    return PatientBaseTranslator.GetString("PatientViewer_ActionType_Audiogram");
                }
                // Each of these pairs of codes shares one label.
                if ((uint)at == 131 || (uint)at == 132)
                {
                    return PatientBaseTranslator.GetString("PatientViewer_ActionType_Fitting");
                }
                if ((uint)at == 129 || (uint)at == 130)
                {
                    return PatientBaseTranslator.GetString("PatientViewer_ActionType_Selection");
                }
                if ((uint)at == 258)
                {
                    return PatientBaseTranslator.GetString("PatientViewer_ActionType_Order");
                }
            }
            return "Action String";
        }
        /// <summary>
        /// Implements ConvertBack()
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; binding back throws.
            throw new NotImplementedException();
        }
    }
}
