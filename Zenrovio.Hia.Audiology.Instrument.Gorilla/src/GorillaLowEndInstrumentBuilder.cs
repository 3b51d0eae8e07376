/*
 * Configures the low-end Gorilla tier by overriding factory methods of OpalTwo6InstrumentBuilder,
 * each returning the adjustment object, or null, that the tier uses. Feedback sensitivity and
 * fail-beep adjustments are new default objects regardless of instrument, while AAD availability
 * and switching thresholds are null. Directionality plus depends on the BFIC feature of the
 * definition. The wireless set comes from a lazy iterator that reads the definition's feature
 * flags only when enumerated. Every call creates new objects, so no state is shared between calls.
 */
using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Gorilla
{
    [Obfuscation(ApplyToMembers = false, Exclude = true)]
    public class GorillaLowEndInstrumentBuilder : OpalTwo6InstrumentBuilder
    {
        /// <summary>
        /// The instrument argument is ignored; every call returns a new default instance.
        /// </summary>
        protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
        {
            return new HIAFBCSensitivityAdjustment();
        }

        /// <summary>
        /// Fail-beep frequency, level and enabled each get a new default object, none of them
        /// configured here.
        /// </summary>
        protected override HIAGenericFailBeepToneFrequency CreateHIAGenericFailBeepToneFrequency()
        {
            return new HIAGenericFailBeepToneFrequency();
        }

        protected override HIAGenericFailBeepToneLevel CreateHIAGenericFailBeepToneLevel()
        {
            return new HIAGenericFailBeepToneLevel();
        }

        protected override HIAGenericFailBeepToneEnabled CreateHIAGenericFailBeepToneEnabled()
        {
            return new HIAGenericFailBeepToneEnabled();
        }

        /// <summary>
        /// Returns null for every instrument, so this tier supplies no AAD availability object.
        /// </summary>
        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Null when BFIC is unsupported, which removes the adjustment.
        /// </summary>
        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(AudiologyInstrumentDefinition definition)
        {
            if (definition.SupportsAudiologyFeature(AudiologyFeature.HIAFeatureForBFIC))
            {
                return new HIADirectionalityPlusAdjustmentNewParam();
            }
            return null;
        }

        /// <summary>
        /// The low tier has no switching-threshold adjustment.
        /// </summary>
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Replaces the inherited wireless set with the legacy set below.
        /// </summary>
        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            return GetWirelessAdjustments(ai);
        }

        public override HIATaperLookup GetTaperLookup()
        {
            // A new lookup object is created on each call.
            return new GorillaLowEndTaperLookup();
        }

        /// <summary>
        /// Empty when next-generation wireless is declared; the streaming pair appears only with the
        /// streaming feature.
        /// </summary>
        static IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessAdjustments(IAudiologyInstrument ai)
        {
            // The check is negated, so the remote-control trio is yielded only when
            // next-generation wireless is absent. With that feature there are zero items; without
            // it and without streaming there are three; with streaming there are five.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HIAFeatureForNextGenWireless))
            {
                yield return new OpalRemoteControlEnabledAdjustment();
                yield return new OpalRemoteControlSpecialFeatureAdjustment();
                yield return new OpalRemoteControlTypeAdjustment();
                // This check runs only after the first three items have been handed to the caller.
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsStreaming))
                {
                    yield return new HIAAudioStreamingEnabled();
                    yield return new HIAAudioStreamingMode();
                }
            }
        }
    }
}
