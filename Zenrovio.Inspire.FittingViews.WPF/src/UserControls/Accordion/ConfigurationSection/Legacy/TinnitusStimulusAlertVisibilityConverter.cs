using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// This converter is used to hide the stimulus alerts for tinnitus when not needed.  
    /// </summary>
    public class TinnitusStimulusAlertVisibilityConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
                // Each of the five slots counts as false unless it is a bool; fewer than five
                // values throws.
                bool forceShow = (values[0] is bool) ? (bool)values[0] : false; 
                bool algParameter1 = (values[1] is bool) ? (bool)values[1] : false;
                bool algParameter2 = (values[2] is bool) ? (bool)values[2] : false;
                bool algParameter3 = (values[3] is bool) ? (bool)values[3] : false;
                bool systemIsReady = (values[4] is bool) ? (bool)values[4] : false;

            if (forceShow == true)
            {
                // The force-show flag shows the alert, and it takes priority over every other
                // input.
                return Visibility.Visible; //Super User or Service Level Access
            }

            // Parameter 1 alone is enough. Otherwise parameters 2 and 3 must both be set and the
            // system must be ready.
            if (algParameter1 == true || (algParameter2 == true && algParameter3 == true && systemIsReady == true))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Hidden;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
