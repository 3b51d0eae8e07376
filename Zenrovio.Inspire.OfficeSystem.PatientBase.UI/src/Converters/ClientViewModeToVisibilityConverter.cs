/*
 * Maps a ClientViewMode to a Visibility taken from three settable properties, one per mode, for
 * one-way use only, since ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Converters
{
    public class ClientViewModeToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Each mode defaults to Collapsed, so an instance that sets only OnProfile to Visible
        /// shows its element in Profile mode alone.
        /// </summary>
        public Visibility OnSessions { get; set; } = Visibility.Collapsed;
        public Visibility OnComments { get; set; } = Visibility.Collapsed;
        public Visibility OnProfile { get; set; } = Visibility.Collapsed;

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value throws when unboxed here.
            var clientViewMode = (UI.PatientBrowser.ClientViewMode)value;

            switch (clientViewMode)
            {
                case UI.PatientBrowser.ClientViewMode.Sessions:
                    return OnSessions;
                case UI.PatientBrowser.ClientViewMode.Comments:
                    return OnComments;
                case UI.PatientBrowser.ClientViewMode.Profile:
                    return OnProfile;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A binding in TwoWay or OneWayToSource mode that uses this converter reaches this
            // throw.
            throw new NotSupportedException();
        }

        #endregion
    }
}
