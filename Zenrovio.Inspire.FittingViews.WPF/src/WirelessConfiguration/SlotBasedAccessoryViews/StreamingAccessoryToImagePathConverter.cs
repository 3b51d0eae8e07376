/*
 * Maps a StreamingAccessory value to a pack URI string for that accessory's picture in this
 * assembly's WirelessConfiguration/Images folder, with null meaning no image. The converter works
 * in one direction only and throws from ConvertBack.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.SlotBasedAccessoryViews {
    public class StreamingAccessoryToImagePathConverter : IValueConverter {

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
            if( !( value is StreamingAccessory ) ) {
                return null;
            }
            // Each case appends a file name to this base. For example, MobileAudioLink yields
            // basePath followed by MFA.png.
            string basePath = "pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;Component/WirelessConfiguration/Images/";
            switch( (StreamingAccessory)value ) {
                // Unknown, values without a case and input that is not a StreamingAccessory all
                // return null rather than a path.
                case StreamingAccessory.Unknown:
                    return null;

                case StreamingAccessory.MobileAudioLink:
                    return basePath + "MFA.png";

                case StreamingAccessory.TeleCoilStreamer:
                    return basePath + "ParisTVStreamer.png";

                case StreamingAccessory.ZenrovioMicUltra:
                    return basePath + "MiniMic.png";

                case StreamingAccessory.ZircaRemoteControl:
                    return basePath + "Nuance.png";

                default:
                    return null;
            }
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new System.NotSupportedException();
        }
    }

}
