/*
 * Maps three firmware parameter identifiers to their Dev-prefixed counterparts and hands every
 * other identifier to the base translator. The out value starts at the cast of -1, which acts as a
 * "no mapping" marker. The method returns true when the switch found a mapping; otherwise it
 * returns the base result.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using TeslaParamIdentifier = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    public class ParisTeslaParameterIdentiferTranslator : TeslaParameterIdentiferTranslator
    {
        public override bool SupportsParamIdentifierTranslation(TeslaParamIdentifier paramIdentifier,
            out TeslaParamIdentifier translatedParamIdentifier)
        {
            translatedParamIdentifier = (TeslaParamIdentifier) (-1);
            switch (paramIdentifier)
            {
                case TeslaParamIdentifier.ADRSpeechThresholdInHarshNoise:
                    translatedParamIdentifier = TeslaParamIdentifier.DevADRSpeechThresholdInHarshNoise;
                    break;
                case TeslaParamIdentifier.InternalSpeechFreq:
                    translatedParamIdentifier = TeslaParamIdentifier.DevInternalSpeechFreq;
                    break;
                case TeslaParamIdentifier.InternalNoiseFreq:
                    translatedParamIdentifier = TeslaParamIdentifier.DevInternalNoiseFreq;
                    break;
            }

            // The || short-circuits, so the base is called only when the switch matched nothing,
            // and its out assignment then replaces the marker.
            return translatedParamIdentifier != (TeslaParamIdentifier) (-1) ||
                   base.SupportsParamIdentifierTranslation(paramIdentifier, out translatedParamIdentifier);
        }
    }
}
