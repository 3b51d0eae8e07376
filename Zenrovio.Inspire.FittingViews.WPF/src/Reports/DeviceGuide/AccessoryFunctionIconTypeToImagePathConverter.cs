/*
 * Turns an AccessoryFunctionIconType into a pack URI string for a PNG in the assembly's
 * "Images/MFA Icons" folder, so a WPF binding can show the matching icon. Convert checks the input
 * type, GetFileNameFromImageType maps the enum to a file name, and the fixed folder URI is put in
 * front of it. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    public class AccessoryFunctionIconTypeToImagePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or any non-enum value yields null, not a path string, so the binding
            // target gets no source.
            if (!(value is AccessoryFunctionIconType))
            {
                return null;
            }

            // Starting from the empty string means that if anything inside the try throws, the
            // caller gets "" rather than null.
            var path = string.Empty;
            try
            {
                // For example, Loop maps to "Loop.png", which gives ".../MFA Icons/Loop.png".
                var imageFileName = GetFileNameFromImageType((AccessoryFunctionIconType)value);

                path = @"pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/Reports/DeviceGuide/Images/MFA Icons/" + imageFileName;
            }
            catch (Exception)
            {
            }

            return path;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way, so a TwoWay binding that writes back through it throws
            // here.
            throw new NotSupportedException();
        }

        private static string GetFileNameFromImageType(AccessoryFunctionIconType type)
        {
            switch (type)
            {
                case AccessoryFunctionIconType.Bluetooth:
                    return "Bluetooth.png";
                case AccessoryFunctionIconType.DirectAudioInput:
                    return "DAI.png";
                case AccessoryFunctionIconType.LineIn:
                    return "Line-In.png";
                case AccessoryFunctionIconType.Loop:
                    return "Loop.png";
                case AccessoryFunctionIconType.Microphone:
                    return "Microphone.png";
                // An enum value with no case gets an empty file name, so Convert returns the bare
                // folder URI with no file at its end.
                default:
                    return string.Empty;
            }
        }
    }
}
