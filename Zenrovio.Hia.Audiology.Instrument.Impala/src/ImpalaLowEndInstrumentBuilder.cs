/*
 * Configures low-end Impala instruments on top of the OpalTwo6 builder. It returns null for the
 * switching-thresholds and AAD-available adjustments, uses the older AAD-parameter directionality
 * and a plain FBC sensitivity adjustment, and replaces the common wireless adjustments with a list
 * chosen from the definition's supported features.
 */
using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Impala
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class ImpalaLowEndInstrumentBuilder : OpalTwo6InstrumentBuilder
    {
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Unlike the higher tiers, which use TatraDirectionalityAdjustment, this tier keeps the
        /// directionality adjustment that works through AAD parameters.
        /// </summary>
        protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
        {
            return new HIAOldDirectionalityUsingAADParameters();
        }

        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            return GetWirelessAdjustments(ai);
        }

        protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
        {
            return new HIAFBCSensitivityAdjustment();
        }

        /// <summary>
        /// An iterator with the same rules as the entry-level builder, so the feature checks run
        /// only when the caller enumerates the result.
        /// </summary>
        private static IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessAdjustments(IAudiologyInstrument ai)
        {
            // With enhanced automatic program selection supported, the sequence is empty.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.EnhancedAutomaticProgramSelection))
            {
                yield break;
            }

            yield return new OpalRemoteControlEnabledAdjustment();
            yield return new OpalRemoteControlSpecialFeatureAdjustment();
            yield return new OpalRemoteControlTypeAdjustment();

            // Streaming adjustments need telecoil to be absent; remote microphone and mini mobile
            // each also need their own feature, so a definition with all three features and no
            // telecoil yields seven adjustments.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Telecoil))
            {
                yield return new HIAAudioStreamingEnabled();
                yield return new HIAAudioStreamingMode();

                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteMicrophone))
                {
                    yield return new HIARemoteMicEnabledAdjustment();
                }
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AppleSupported))
                {
                    yield return new HIAMiniMobileEnabledAdjustment();
                }
            }
        }
    }
}
