using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization; 

namespace Inspire.Setup.Setup_Log_Files
{
    /// <summary>
    /// Maps bool to Visibility; the view uses one instance with defaults and one with OnTrue and
    /// OnFalse swapped, so one flag shows either the mail button or the manual-send message, never
    /// both.
    /// </summary>
    public class BooleanToVisibilityConverter : IValueConverter, IMultiValueConverter
    {
        public BooleanToVisibilityConverter()
        {
            OnTrue = Visibility.Visible;
            OnFalse = Visibility.Collapsed;
            OnNull = Visibility.Collapsed;
            UseLogicalAndInMultiConverter = true;
        }
 
        /// <summary>
        /// Control what value is exported when the value converter gets a true value.
        /// </summary>
        public Visibility OnTrue { get; set; }
 
        /// <summary>
        /// Control what value is exported when the value converter gets a false value.
        /// </summary>
        public Visibility OnFalse { get; set; }
 
        /// <summary>
        /// Control what value is exported when the converter receives a Null or unrecognized value, such as a string.
        /// </summary>
        public Visibility OnNull { get; set; }
 
        /// <summary>
        /// Controls whether the multi conveter should do a logical AND of all of the values passed in, or if it should do a logical OR.
        /// </summary>
        public bool UseLogicalAndInMultiConverter { get; set; }

        #region IValueConverter Members

        /// <summary>
        /// Anything that is not a bool, including a plain null reference or a string, falls through
        /// as false and yields OnFalse, not OnNull.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool boolValue = false;
            if (value is bool)
                boolValue = (bool)value;
            else if (value is bool?)
            {
                bool? nullableBool = (bool?)value;
                if (!nullableBool.HasValue)
                    return OnNull;
                boolValue = nullableBool.Value;
            }
            return boolValue ? OnTrue : OnFalse;
        }
 
        
        /// <summary>
        /// Only a Visibility equal to OnTrue maps back to true; Hidden, when OnTrue is Visible,
        /// gives false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((value is Visibility) && (((Visibility)value) == OnTrue));
        }

        #endregion

        #region IMultiValueConverter Members

        /// <summary>
        /// Values that are neither bool nor null are ignored rather than counted, so they do not
        /// change the AND or OR result.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool outputValue = UseLogicalAndInMultiConverter ? true : false;
            int foundNullCount = 0;
            foreach (object value in values)
            {
                if (value is bool)
                {
                    if (UseLogicalAndInMultiConverter)
                        outputValue &= (bool)value;
                    else
                        outputValue |= (bool)value;
                }
                else if (value == null || value is bool?)
                {
                    bool? nullableBool = (bool?)value;
                    if (!nullableBool.HasValue)
                        foundNullCount++;
                    else
                    {
                        if (UseLogicalAndInMultiConverter)
                            outputValue &= nullableBool.Value;
                        else
                            outputValue |= nullableBool.Value;
                    }
                }
            }
            // OnNull is returned only when every value counts as null; an empty array also returns
            // OnNull, since zero equals zero.
            if (foundNullCount == values.Length)
                return OnNull;
            return outputValue ? OnTrue : OnFalse;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
