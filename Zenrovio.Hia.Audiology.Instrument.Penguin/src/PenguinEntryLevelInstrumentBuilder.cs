/*
 * Builds the adjustment set for an entry-level Penguin instrument by specializing the Narwhal
 * entry-level builder. It swaps in a Penguin taper lookup and a quiet gain reduction that carries
 * MNR support. It returns null for three noise-related adjustments and builds monaural noise
 * reduction only when the definition supports it. It also replaces the inherited remote-control
 * wireless adjustment with a Penguin one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Narwhal;
using Zenrovio.Hia.Audiology.Instrument.Penguin.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Penguin
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PenguinEntryLevelInstrumentBuilder : NarwhalEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Builds a fresh lookup object on every call rather than reusing one.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new PenguinEntryLevelTaperLookup();
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new TeslaQuietGainReductionWithMnrSupportAdjustment();
        }

        /// <summary>
        /// Returns null whatever the definition, so this builder supplies no other-speech gain
        /// reduction; the two overrides below do the same for their adjustments.
        /// </summary>
        protected override HIAOtherSpeechGainReductionAdjustment CreateOtherSpeechGainReduction(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        protected override HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            // The check reads the definition's feature support, so an unsupported definition
            // yields null instead of an adjustment object.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
            {
                return null;
            }
            return new MonauralNoiseReductionAdjustment(ai);
        }

        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
        {
            // Drops every base adjustment whose Name is exactly "RemoteControlSpecialFeature"
            // (case-sensitive), then copies the rest into a list so the replacement can be
            // appended.
            var adjustments = base
                .GetWirelessCommonAdjustments(definition, ai)
                .Where(adj => adj.Name != "RemoteControlSpecialFeature")
                .ToList();
            // The replacement goes at the end of the list, not into the slot of the removed entry.
            adjustments.Add(new PenguinRemoteControlSpecialFeatureAdjustment());
            return adjustments;
        }
    }
}
