/*
 * Two-way value converter between a MaxStableGainDirectionalityMode and a bool, for one configured
 * mode. Convert returns OnMatchValue only when the value is that mode. ConvertBack writes the mode
 * back only on true.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// This converter returns OnMatchValue when CurrentDirectionalityMode equals DesiredDirectionality, else returns OnNonMatchValue.
    ///  This converter can also be used in reverse.
    /// </summary>
    public class DirectionalityToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not the enum type, null included, gives OnNonMatchValue.
            return (value is MaxStableGainDirectionalityMode
                && (MaxStableGainDirectionalityMode)value == DesiredDirectionality)
                ? OnMatchValue
                : OnNonMatchValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The enum's zero value, which is returned when the incoming value is not a bool.
            MaxStableGainDirectionalityMode returnValue = new MaxStableGainDirectionalityMode();
            if (value is bool)
            {
                if ((bool)value)
                {
                    returnValue = DesiredDirectionality;
                }
                else
                {
                    // On false the source is left unchanged rather than reset. This lets several
                    // converters, each with a different DesiredDirectionality, share one source.
                    return Binding.DoNothing;
                }
            }
            return returnValue;
        }

        public MaxStableGainDirectionalityMode DesiredDirectionality
        {
            get;
            set;
        }

        /// <summary>
        /// Both result properties default to false, so a converter with neither set returns false
        /// in every case.
        /// </summary>
        public bool OnMatchValue
        {
            get;
            set;
        }

        public bool OnNonMatchValue
        {
            get;
            set;
        }
    }
}
