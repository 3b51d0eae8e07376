/*
 * Converts between a DrawingMode and the bool checked state of a bound control, so each control
 * stands for the one mode named by the string converter parameter. The parameter is parsed into a
 * DrawingMode, ignoring case, on every call in either direction.
 */
using System;
using System.Windows.Data;

namespace Zenrovio.Inspire.CounselingTools
{
    public class DrawingModeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only bool or bool? targets are accepted; any other target type throws.
            if (targetType == typeof(Nullable<bool>) || targetType == typeof(bool))
            {
                DrawingMode drawingMode = (DrawingMode)value;
                string parameterString = (string)parameter;
                // Example: parameter "ellipse" with value DrawingMode.Ellipse yields true, and
                // with any other mode yields false.
                DrawingMode parameterModeValue = (DrawingMode)Enum.Parse(typeof(DrawingMode), parameterString, true);
                
                if (drawingMode == parameterModeValue)
                {
                    return true;
                }
                
                return false;
            }
            
            throw new Exception("This method converts a DrawingMode into a bool. You tried to convert to a type other than bool.");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(DrawingMode))
            {
                Nullable<bool> isChecked = (Nullable<bool>)value;
                string parameterString = (string)parameter;
                DrawingMode parameterModeValue = (DrawingMode)Enum.Parse(typeof(DrawingMode), parameterString, true);
                
                // A null value maps back to DrawingMode.None; any non-null value maps to the
                // parameter's mode.
                if (isChecked.HasValue)
                {
                    return parameterModeValue;
                }
                
                return DrawingMode.None;
            }
            
            throw new Exception("This method converts a bool into a DrawingMode. You tried to convert to a type other than DrawingMode.");
        }
    }
}
