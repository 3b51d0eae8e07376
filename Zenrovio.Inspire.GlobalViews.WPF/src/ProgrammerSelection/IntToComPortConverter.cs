/*
 * A one-way binding converter that shows a translated unknown-port text in place of the port value
 * 255.
 */
using System;
using System.Text;
using System.Windows.Data;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    public class IntToComPortConverter : IValueConverter
    {
        #region Constructors

        public IntToComPortConverter()
        {
        }

        #endregion

        #region Public Methods

        #region IValueConverter

        /// <summary>
        /// Maps the integer 255 or the string "255" to the unknown-port text. Any other
        /// value is returned as it is.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The static Equals compares type as well as value, so only a boxed int or the string
            // "255" match. A boxed byte or long holding 255 is passed through unchanged.
            if (Equals(value, 255) || Equals(value, "255"))
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DetectedProgrammersPanel_UnknownComPort);
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a two-way binding that writes back through this converter throws.
            throw new NotSupportedException();
        }
        #endregion

        #endregion

    }
}
