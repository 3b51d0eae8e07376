/*
 * Configures entry-level Impala instruments on top of the OpalTwo4 builder. It returns null for
 * the switching-thresholds adjustment and a plain HIAFBCSensitivityAdjustment, and replaces the
 * common wireless adjustments with a list chosen from the definition's supported features.
 */
using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Impala
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class ImpalaEntryLevelInstrumentBuilder : OpalTwo4InstrumentBuilder
    {
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
        {
            return new HIAFBCSensitivityAdjustment();
        }

        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            return GetWirelessAdjustments(ai);
        }

        /// <summary>
        /// An iterator, so the feature checks run only when the caller enumerates the result, and
        /// again on each enumeration.
        /// </summary>
        private static IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessAdjustments(IAudiologyInstrument ai)
        {
            // With enhanced automatic program selection supported, the sequence is empty and no
            // remote-control or streaming adjustments are produced.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.EnhancedAutomaticProgramSelection))
            {
                yield break;
            }

            yield return new OpalRemoteControlEnabledAdjustment();
            yield return new OpalRemoteControlSpecialFeatureAdjustment();
            yield return new OpalRemoteControlTypeAdjustment();

            // Streaming adjustments are added only when telecoil is not supported; a definition
            // with telecoil and without enhanced selection yields just the three remote-control
            // adjustments.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Telecoil))
            {
                yield return new HIAAudioStreamingEnabled();
                yield return new HIAAudioStreamingMode();

                // Remote microphone and mini mobile adjustments each additionally need their own
                // feature, so a non-telecoil definition yields between five and seven adjustments.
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
