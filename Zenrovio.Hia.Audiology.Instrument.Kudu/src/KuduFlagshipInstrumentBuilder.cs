/*
 * Adapts the Koala flagship instrument builder to Kudu by overriding its factory hooks. Features
 * come from a Tatra builder for Tesla instruments tagged "Kudu", and the volume control adjustment
 * depends only on the style. The wireless-common list and both audio-streaming adjustments are
 * returned as null.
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
    public class KuduFlagshipInstrumentBuilder : KoalaFlagshipInstrumentBuilder
    {
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // The as cast gives null for any instrument that is not a TeslaInstrument, and that
            // null is passed on as the builder's instrument.
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, "Kudu");
        }

        protected override HIAPhysicalVolumeControlAdjustment CreatePhysicalVolumeControlAdjustment(Style style)
        {
            return new HIAPhysicalVolumeControlAdjustment(style);
        }

        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
        {
            // Returns null, not an empty sequence, so enumerating the result without a null check
            // would throw.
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
