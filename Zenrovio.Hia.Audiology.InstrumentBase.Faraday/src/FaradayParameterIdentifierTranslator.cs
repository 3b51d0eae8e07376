/*
 * Translates four fall-detection parameter identifiers from their FD names to FALL names and
 * passes every other identifier to the Paris/Tesla translator. The value -1 cast to
 * ParamIdentifier marks that no local mapping was found. Only in that case is the base asked, and
 * its answer and output value are returned.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday
{
    public class FaradayParameterIdentifierTranslator : ParisTeslaParameterIdentiferTranslator
    {
        public override bool SupportsParamIdentifierTranslation(ParamIdentifier paramIdentifier, out ParamIdentifier translatedParamIdentifier)
        {
            // For example, FD_INCOMING_MOTION_THRESH returns true with FALL_MOTION_THRESHOLD.
            // FD_OUTGOING_MOTION_THRESH has no case here, so the base translator answers for it.
            translatedParamIdentifier = ((ParamIdentifier)(-1));

            switch (paramIdentifier)
            {
                case Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FD_TEMP_AVERAGE_OUT_THRESH_ABS:
                    translatedParamIdentifier = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FALL_TEMPERATURE_THRESHOLD;
                    break;
                case Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FD_TEMP_MAX_TIME_INTERVAL_SECONDS:
                    translatedParamIdentifier = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FALL_TEMPERATURE_MAX_TIME_INTERVAL_SECONDS;
                    break;
                case Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FD_TEMP_MIN_WINDOW_DURATION_SECONDS:
                    translatedParamIdentifier = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FALL_TEMPERATURE_MIN_WINDOW_DURATION_SECONDS;
                    break;
                case Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FD_INCOMING_MOTION_THRESH:
                    translatedParamIdentifier = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FALL_MOTION_THRESHOLD;
                    break;
            }
            return translatedParamIdentifier != ((ParamIdentifier)(-1)) || base.SupportsParamIdentifierTranslation(paramIdentifier, out translatedParamIdentifier);
        }
    }
}
