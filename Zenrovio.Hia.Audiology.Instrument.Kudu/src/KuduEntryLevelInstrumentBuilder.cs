/*
 * Adapts the Koala entry-level instrument builder to Kudu by overriding its factory hooks. It
 * supplies a Tatra feature builder for Tesla instruments tagged "Kudu" and builds the physical
 * volume control adjustment from the style alone. The wireless-common and both audio-streaming
 * hooks return null. The three DTMF unlock beep-tone adjustments are created for every catalog
 * except electronic hearing protection.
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
    public class KuduEntryLevelInstrumentBuilder : KoalaEntryLevelInstrumentBuilder
    {
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // The as cast yields null for an instrument that is not a TeslaInstrument, so the
            // feature builder then receives null rather than this method throwing.
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, "Kudu");
        }

        protected override HIAPhysicalVolumeControlAdjustment CreatePhysicalVolumeControlAdjustment(Style style)
        {
            return new HIAPhysicalVolumeControlAdjustment(style);
        }

        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
        {
            // Returns null rather than an empty sequence, so enumerating the result without a null
            // check would throw.
            return null;
        }

        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // No streaming override adjustment is produced here, and none for
            // microphone-per-memory below.
            return null;
        }

        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // An instrument whose Definition.Catalog is ElectronicHearingProtection gets null, and
            // any other catalog gets a new frequency adjustment; a null ai or Definition throws
            // here.
            if (ai.Definition.Catalog == Catalog.ElectronicHearingProtection)
            { return null; }
            else
            { return new HIADTMFUnlockBeepToneFrequency(); }
        }        
        
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            // Same catalog rule as the frequency adjustment above, applied to the beep-tone level.
            if (ai.Definition.Catalog == Catalog.ElectronicHearingProtection)
            { return null; }
            else
            { return new HIADTMFUnlockBeepToneLevel(); }
        }        
        
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Same catalog rule again, so all three DTMF beep-tone adjustments are either all
            // present or all null.
            if (ai.Definition.Catalog == Catalog.ElectronicHearingProtection)
            { return null; }
            else
            { return new HIADTMFUnlockBeepToneEnabled(); }
        }
    }
}
