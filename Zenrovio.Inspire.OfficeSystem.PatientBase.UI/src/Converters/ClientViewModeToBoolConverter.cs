/*
 * Turns a ClientViewMode into a bool chosen by three settable flags, one per mode, so each
 * converter instance answers true for whichever modes it is configured for. ConvertBack reverses
 * this for a checked control, returning the mode of a set flag.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Converters
{
    public class ClientViewModeToBoolConverter : IValueConverter
    {
        public bool OnSessions { get; set; }
        public bool OnComments { get; set; }
        public bool OnProfile { get; set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing a null value throws here instead of reaching the default branch.
            var clientViewMode = (ClientViewMode)value;

            switch (clientViewMode)
            {
                case ClientViewMode.Sessions:
                    return OnSessions;
                case ClientViewMode.Comments:
                    return OnComments;
                case ClientViewMode.Profile:
                    return OnProfile;
                // Any mode other than the three listed converts to false, whatever the flags say.
                default:
                    return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A checked button returns the mode of the first flag set, checked in the order
            // Sessions, Comments, Profile; an unchecked button, or none set, leaves the binding
            // unchanged.
            if (!true.Equals(value))
            {
                // Binding.DoNothing tells WPF to leave the bound source value as it is.
                return Binding.DoNothing;
            }
            if (OnSessions)
            {
                return ClientViewMode.Sessions;
            }
            if (OnComments)
            {
                return ClientViewMode.Comments;
            }
            if (OnProfile)
            {
                return ClientViewMode.Profile;
            }
            return Binding.DoNothing;
        }
        #endregion
    }
}
