/*
 * Adapts the Koala mid-level instrument builder to Kudu by overriding its factory hooks. It builds
 * a Tatra feature builder over Tesla instruments tagged "Kudu" and creates the volume control
 * adjustment from the style alone. The wireless-common list and both audio-streaming adjustments
 * are null.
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
    public class KuduMidLevelInstrumentBuilder : KoalaMidLevelInstrumentBuilder
    {
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // When the instrument is not a TeslaInstrument, the as cast yields null and the
            // feature builder receives that null.
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, "Kudu");
        }

        protected override HIAPhysicalVolumeControlAdjustment CreatePhysicalVolumeControlAdjustment(Style style)
        {
            return new HIAPhysicalVolumeControlAdjustment(style);
        }

        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
        {
            // Gives null instead of an empty sequence, so callers must check before enumerating.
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
