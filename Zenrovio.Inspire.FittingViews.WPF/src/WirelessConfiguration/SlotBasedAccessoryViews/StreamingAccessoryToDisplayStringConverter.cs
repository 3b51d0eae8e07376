/*
 * Turns a StreamingAccessory value into the text shown for an accessory slot, mostly through
 * UITranslator lookups by string key. The converter works in one direction only: ConvertBack
 * throws NotSupportedException, so bindings that use it must not write back.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.SlotBasedAccessoryViews {
    public class StreamingAccessoryToDisplayStringConverter : IValueConverter {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture ) {
            // Null, values of other types and non-enum input return an empty string instead of
            // failing at the cast below.
            if( !( value is StreamingAccessory ) ) {
                return string.Empty;
            }
            switch( (StreamingAccessory)value ) {
                // Unknown maps to the literal text Unpaired, not to a UITranslator key. Enum
                // values without a case fall to the empty string in default.
                case StreamingAccessory.Unknown:
                    return "Unpaired";

                case StreamingAccessory.MobileAudioLink:
                    return UITranslator.GetString( InspireStringEnums.InspireStringKeys.MobileAudioLink );

                case StreamingAccessory.TeleCoilStreamer:
                    return UITranslator.GetString( InspireStringEnums.InspireStringKeys.ParisOneZeroOhRightAngle );

                case StreamingAccessory.ZenrovioMicUltra:
                    return UITranslator.GetString( InspireStringEnums.InspireStringKeys.MiniMic2 );

                case StreamingAccessory.ZircaRemoteControl:
                    return UITranslator.GetString( InspireStringEnums.InspireStringKeys.NuanceRemoteControl );

                default:
                    return string.Empty;
            }
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture ) {
            throw new NotSupportedException();
        }
    }
}
