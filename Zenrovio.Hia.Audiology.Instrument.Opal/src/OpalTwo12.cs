/*
 * Builds Opal Two 12 instruments by overriding factory hooks of the Opal 12 builder. Every
 * self-diagnostic factory here returns null. The two ear-to-ear phone streaming factories return
 * an adjustment only when the definition reports Ear2EarPhoneStreaming. The wireless common set
 * comes from GetOpalTwoCommonAdjustments, and the taper lookup is an Opal Two 12 subclass.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Opal
{
    /// <summary>
    /// OpalTwo12InstrumentBuilder
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.Instrument.Opal.Opal12InstrumentBuilder" />
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class OpalTwo12InstrumentBuilder : Opal12InstrumentBuilder
    {
        /// <summary>
        /// Null here and in every self-diagnostic factory below means this builder supplies no
        /// object for that adjustment, where the Opal8 builder returns TopazTwo, Tatra and HIA
        /// instances.
        /// </summary>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        protected override HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
        {
            return null;
        }

        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            // Opal Two no longer supports prog. mode in the field:
            return null;
        }

        protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
        {
            return null;
        }

        protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
        {
            // Opal Two no longer supports prog. mode in the field:
            return null;
        }

        protected override HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
        {
            return null;
        }

        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            // Opal Two no longer supports prog. mode in the field:
            return null;
        }

        protected override HIASelfDiagPassBeepToneAlert CreateSelfDiagPassBeepToneAlert()
        {
            // Opal Two no longer supports prog. mode in the field:
            return null;
        }

        /// <summary>
        /// Both phone streaming factories use the same feature check, so for a given definition the
        /// mode and mic gain adjustments are either both created or both null.
        /// </summary>
        protected override HIAEarToEarPhoneStreamingMode CreateE2EPhoneStreamingModeAdjustment(IAudiologyInstrument ai)
        {
            // Opal two standard only:
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2EarPhoneStreaming))
            {
                return new HIAEarToEarPhoneStreamingMode();
            }
            return null;
        }

        protected override HIAEarToEarPhoneStreamingMicGain CreateE2EPhoneStreamingMicGainAdjustment(IAudiologyInstrument ai)
        {
            // Opal two standard only:
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2EarPhoneStreaming))
            {
                return new HIAEarToEarPhoneStreamingMicGain();
            }
            return null;
        }

        /// <summary>
        /// In the Opal8 builder this hook feeds the loop that adds each returned adjustment when
        /// the definition supports WirelessConfiguration. Here it returns the Opal Two set instead
        /// of GetOpalCommonAdjustments.
        /// </summary>
        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            return OpalCommonAdjustments.GetOpalTwoCommonAdjustments(ai);
        }

        public override HIATaperLookup GetTaperLookup()
        {
            return new OpalTwo12TaperLookup();
        }
    }

    /// <summary>
    /// Gives GetTaperLookup an Opal Two 12 type while inheriting every taper unchanged from
    /// Opal12TaperLookup.
    /// </summary>
    public class OpalTwo12TaperLookup : Opal12TaperLookup
    {
    }
}
