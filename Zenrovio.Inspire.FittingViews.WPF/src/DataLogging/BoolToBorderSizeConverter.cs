using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;


namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{

    /// <summary>
    /// This is a converter used by the EnvironmentDataLog.xaml to set the border 
    /// thickness of all of the controls used for it.  This converter is a multi-value 
    /// converter.  It takes the currently selected Side and the Left and Right IsEnabled 
    /// values of the instrument in order to determine which side's control has focus.  
    /// </summary>
    public class BoolToBorderSizeConverter : IMultiValueConverter
    {
        public BoolToBorderSizeConverter()
        {
            // The selected side gets a border of 2 and the other gets 1. Both can be overridden
            // from XAML.
            OnTrue = new Thickness(2, 2, 2, 2);
            OnFalse = new Thickness(1, 1, 1, 1);
        }
        /// <summary>
        /// The same Side/left/right rules apply as in BoolToBorderColorConverter. Keep the two in
        /// step so that the colour and thickness agree.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 3)
            {
                return OnFalse;
            }

            Side side = (values[0] is Side) ? (Side)values[0] : Side.None;
            bool leftIsEnabled = (values[1] is bool) ? (bool)values[1] : false;
            bool rightIsEnabled = (values[2] is bool) ? (bool)values[2] : false;

            switch (side)
            {
                case Side.Binaural:
                    return leftIsEnabled || rightIsEnabled ? OnTrue : OnFalse;
                case Side.Left:
                    return leftIsEnabled ? OnTrue : OnFalse;
                case Side.Right:
                    return rightIsEnabled ? OnTrue : OnFalse;
                default:
                    return OnFalse;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        public Thickness OnTrue { get; set; }
        public Thickness OnFalse { get; set; }
    }
}
