/*
 * Adapts the inherited mid-level builder to this platform. It supplies its own taper lookup, a
 * quiet gain reduction adjustment with MNR support and the platform's remote control special
 * feature adjustment. It returns null for other-speech gain reduction, noise-only gain reduction
 * and single-mic noise reduction.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Narwhal;
using Zenrovio.Hia.Audiology.Instrument.Penguin.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Instrument.Penguin
{
    /// <summary>
    /// Builds instruments for the Penguin platform
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PenguinMidLevelInstrumentBuilder : NarwhalMidLevelInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new PenguinMidLevelTaperLookup();
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new TeslaQuietGainReductionWithMnrSupportAdjustment();
        }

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
            // Monaural noise reduction is built only when the instrument's definition reports
            // support for that feature. Otherwise null is returned, just as for the disabled
            // adjustments above.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
            {
                return null;
            }

            return new MonauralNoiseReductionAdjustment(ai);
        }

        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
        {
            // Every base entry named RemoteControlSpecialFeature is dropped, so only the
            // replacement added next remains. ToList gives a list that can be appended to.
            var baseClassList = base.GetWirelessCommonAdjustments(definition, ai)
                .Where(adj => adj.Name != "RemoteControlSpecialFeature").ToList();
            // The replacement is added even when the base list had no such entry, and it always
            // ends up last.
            baseClassList.Add(new PenguinRemoteControlSpecialFeatureAdjustment());
            return baseClassList;
        }

    }
}
