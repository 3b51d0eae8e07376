/*
 * Adapts the Koala high-end instrument builder to Kudu by overriding its factory hooks. A Tatra
 * feature builder over Tesla instruments tagged "Kudu" is supplied, and the volume control
 * adjustment is built from the style alone. The wireless-common list and both audio-streaming
 * adjustments come back as null.
 */
using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;




namespace Zenrovio.Hia.Audiology.Instrument.Kudu
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class KuduHighEndInstrumentBuilder : KoalaHighEndInstrumentBuilder
    {
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // A non-Tesla instrument becomes null through the as cast, and the feature builder is
            // still constructed with it.
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, "Kudu");
        }

        protected override HIAPhysicalVolumeControlAdjustment CreatePhysicalVolumeControlAdjustment(Style style)
        {
            return new HIAPhysicalVolumeControlAdjustment(style);
        }

        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
        {
            // Null here is not an empty list, so code enumerating it must check for null first.
            return null;
        }

        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            return null;
        }
    }
}
