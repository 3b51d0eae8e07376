using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.VerifyComfort {
    /// <summary>
    /// Drives a radio button per speed: each instance holds which of the three speeds makes it
    /// true.
    /// </summary>
    public class SweepSpeedToBoolConverter : System.Windows.Data.IValueConverter {
        public bool OnSlow {get; set;}
        public bool OnMedium {get; set;}
        public bool OnFast {get; set;}


        /// <summary>
        /// Defaults mark the slow button; set exactly one flag per instance in XAML for the others.
        /// </summary>
        public SweepSpeedToBoolConverter() {
            OnSlow = true;
            OnMedium = false;        
            OnFast = false;      
        }

        #region IValueConverter Members

        /// <summary>
        /// Converts the selected sweep speed value to the bool value for one of the radio buttons
        /// </summary>
        /// <param name="value">Int value of: 0-slow, 1-Medium, 2-Fast</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Boolean value of whether these settings are satisfied.</returns>
        public object Convert( object value, Type targetType,
              object parameter, CultureInfo culture ) {
            // Throws if the value is not a boxed int, including null.
            int sweepSpeed = ( int )value;

            if (sweepSpeed == 0) {
                return OnSlow;
            }
            else if (sweepSpeed == 1) {
                return OnMedium;
            }
            else if (sweepSpeed == 2) {
                return OnFast;
            }
            else {
                // Speeds outside 0 to 2 yield UnsetValue, so the target falls back to its own
                // default.
                return DependencyProperty.UnsetValue;
            }            
        }

        /// <summary>
        /// Not used to write back; checking a button does not change the speed through this
        /// converter.
        /// </summary>
        public object ConvertBack( object value, Type targetType,
              object parameter, CultureInfo culture ) {            
            throw new NotSupportedException();
        }

        #endregion
    }
}
