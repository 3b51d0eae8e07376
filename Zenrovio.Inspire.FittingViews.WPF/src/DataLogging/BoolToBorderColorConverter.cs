using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;


namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{

    /// <summary>
    /// This is a converter used by the EnvironmentDataLog.xaml to set the border color 
    /// of all of the controls used for it.  This converter is a multi-value converter.
    /// It takes the currently selected Side and the Left and Right IsEnabled values
    /// of the instrument in order to determine which side's control has focus.  
    /// </summary>
    public class BoolToBorderColorConverter : IMultiValueConverter
    {
        public BoolToBorderColorConverter()
        {
            OnTrue = new SolidColorBrush(Colors.Black);
            OnFalse = new SolidColorBrush(Colors.Black);
        }
        /// <summary>
        /// values are Side, left IsEnabled and right IsEnabled, in that order. A null array would
        /// throw on Length.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 3)
            {
                return OnFalse;
            }

            // A missing or unresolved value falls back to Side.None or false, which ends up as
            // OnFalse.
            Side side = (values[0] is Side) ? (Side)values[0] : Side.None;
            bool leftIsEnabled = (values[1] is bool) ? (bool)values[1] : false;
            bool rightIsEnabled = (values[2] is bool) ? (bool)values[2] : false;

            switch (side)
            {
                // With both sides selected, the border is highlighted if either instrument is
                // enabled.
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
        public SolidColorBrush OnTrue { get; set; }
        public SolidColorBrush OnFalse { get; set; }
    }
}
