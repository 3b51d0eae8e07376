/*
 * Turns a CROS/BiCROS device type into a Visibility for binding. Each of the three outcomes is a
 * settable property, so XAML can change which role hides or shows an element. The binding is
 * one-way only: ConvertBack always throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public class CrosTypeToVisibilityConverter : IValueConverter
    {
        public Visibility OnTransmitter { get; set; }
        public Visibility OnReceiver { get; set; }
        public Visibility OnHearingAidOnly { get; set; }

        /// <summary>
        /// With these defaults a bound element is hidden only for a transmitter and visible for a
        /// receiver or a plain hearing aid.
        /// </summary>
        public CrosTypeToVisibilityConverter()
        {
            OnTransmitter = Visibility.Hidden;
            OnReceiver = Visibility.Visible;
            OnHearingAidOnly = Visibility.Visible;
        }

        /// <summary>
        /// Unknown and any value not listed fall through to OnHearingAidOnly, so only Receiver and
        /// Transmitter get their own result. Unboxing throws if the bound value is null or is not a
        /// CrosBiCrosDeviceType.
        /// </summary>
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            CrosBiCrosDeviceType crosType = (CrosBiCrosDeviceType)value;
            if (crosType == CrosBiCrosDeviceType.Unknown)
            {
                return OnHearingAidOnly;
            }
            if (crosType == CrosBiCrosDeviceType.Receiver)
            {
                return OnReceiver;
            }
            if (crosType == CrosBiCrosDeviceType.Transmitter)
            {
                return OnTransmitter;
            }
            return OnHearingAidOnly;
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
