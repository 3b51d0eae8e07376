using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;


namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// This is a converter used by the EnvironmentDataLog.xaml to change the style
    /// of the environment percentage TextBox.  This converter is a 
    /// multi-value converter. It takes the currently selected Side and the Left 
    /// and Right IsEnabled values of the instrument in order to determine which 
    /// side's control has focus.  
    /// </summary>
    public class BoolToStyleConverter : IMultiValueConverter
    {
        /// <summary>
        /// This returns null (the default style) unless both sides are selected and exactly one
        /// instrument is enabled.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 3)
            {
                return null;
            }

            Side side = (values[0] is Side) ? (Side)values[0] : Side.None;
            bool leftIsEnabled = (values[1] is bool) ? (bool)values[1] : false;
            bool rightIsEnabled = (values[2] is bool) ? (bool)values[2] : false;

            // A single selected side, or both sides enabled, gets no special style. Only a
            // one-sided binaural fitting gets OnLeft or OnRight.
            if (side == Side.Binaural)
            {
                if (leftIsEnabled && (!rightIsEnabled))
                {
                    return OnLeft;
                }
                if (rightIsEnabled && (!leftIsEnabled))
                {
                    return OnRight;
                }
            }
            return null;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        public Style OnRight { get; set; }
        public Style OnLeft { get; set; }
    }
}
