/*
 * Builds the entry-level Gorilla instrument on the OpalTwo4 builder by replacing a set of factory
 * methods. The feedback-sensitivity and fail-beep adjustments are plain new instances, and the AAD
 * and dynamic-directionality factories return null. The directionality-plus adjustment depends on
 * the BFIC feature. The common wireless list is replaced by a feature-gated sequence, and tapers
 * come from the entry-level taper lookup.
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
    public class GorillaEntryLevelInstrumentBuilder : OpalTwo4InstrumentBuilder
    {
        protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
        {
            return new HIAFBCSensitivityAdjustment();
        }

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
        /// Returns null without consulting ai.
        /// </summary>
        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Only definitions that declare HIAFeatureForBFIC get the NewParam variant; all others get
        /// null.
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
        /// Returns null here, unlike the other Gorilla builders shown, even though the entry-level
        /// taper lookup still defines a taper for this adjustment's name.
        /// </summary>
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            return GetWirelessAdjustments(ai);
        }

        public override HIATaperLookup GetTaperLookup()
        {
            return new GorillaEntryLevelTaperLookup();
        }

        /// <summary>
        /// This is an iterator, so the feature checks run when the sequence is enumerated, not when
        /// the method is called. With HIAFeatureForNextGenWireless declared it yields nothing.
        /// Otherwise it yields three remote-control adjustments, plus two streaming ones when
        /// SupportsStreaming is declared, giving 3 or 5 items in this order.
        /// </summary>
        static IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessAdjustments(IAudiologyInstrument ai)
        {
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HIAFeatureForNextGenWireless))
            {
                yield return new OpalRemoteControlEnabledAdjustment();
                yield return new OpalRemoteControlSpecialFeatureAdjustment();
                yield return new OpalRemoteControlTypeAdjustment();
                // The streaming adjustments are added only when the audio streaming feature is
                // declared.
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsStreaming))
                {
                    yield return new HIAAudioStreamingEnabled();
                    yield return new HIAAudioStreamingMode();
                }
            }
        }
    }
}
