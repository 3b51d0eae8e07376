/*
 * Builds the adjustment set for OpalTwo8 instruments on top of Opal8InstrumentBuilder. It adds a
 * dynamic directionality toggle where it is supported and returns null from every self-diagnostic
 * beep tone factory. It creates the ear-to-ear override and phone streaming adjustments only when
 * the instrument definition supports the matching audiology feature. It also swaps in the OpalTwo
 * common wireless adjustments and the OpalTwo8 taper lookup.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Collections.Generic;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Opal
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class OpalTwo8InstrumentBuilder : Opal8InstrumentBuilder
	{


		protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
		{
			// The base adjustments are added first. The directionality toggle then needs both the
			// DualMic circuit feature and the OpalCustomerE2EDynamicDirectionalityToggle audiology
			// feature.
			base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
			if (audInst.Definition.SupportsCircuitFeature(CircuitFeatures.DualMic)
				&& audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.OpalCustomerE2EDynamicDirectionalityToggle))
			{
				// The toggle is skipped only when the product family ID is 0x345 and the catalog
				// is ReceiverInTheEarB14 together; either condition alone still gets the
				// adjustment.
				if (audInst.Definition.AudiologyInstrumentConfig.ProductFamilyID != 0x345 || audInst.Definition.Catalog != Catalog.ReceiverInTheEarB14)
				{
					HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new OpalE2EDynamicDirectionalityEnabledAdjustment(audInst), audInst);
				}
			}
		}


		/// <summary>
		/// Each self-diagnostic factory in this builder returns null instead of creating an
		/// adjustment object.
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
			return null;
		}


		protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
		{
			return null;
		}


		protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
		{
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
			return null;
		}


		protected override HIASelfDiagPassBeepToneAlert CreateSelfDiagPassBeepToneAlert()
		{
			return null;
		}


        /// <summary>
        /// The override adjustment is created only when the definition supports
        /// OpalTwo8OverrideEarToEar; otherwise null is returned.
        /// </summary>
        protected override HIAOverrideEarToEarAdjustment CreateEarToEarOverrideAdjustment(IAudiologyInstrument ai)
        {
            return (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.OpalTwo8OverrideEarToEar)
                ? new HIAOverrideEarToEarAdjustment(ai)
                : null);
        }
        /// <summary>
        /// The mode and mic gain adjustments both depend on Ear2EarPhoneStreaming, so they are
        /// created or omitted together.
        /// </summary>
        protected override HIAEarToEarPhoneStreamingMode CreateE2EPhoneStreamingModeAdjustment(IAudiologyInstrument ai)
        {
            return (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2EarPhoneStreaming)
                ? new HIAEarToEarPhoneStreamingMode()
                : null);
        }

        protected override HIAEarToEarPhoneStreamingMicGain CreateE2EPhoneStreamingMicGainAdjustment(IAudiologyInstrument ai)
        {
            return (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2EarPhoneStreaming)
                ? new HIAEarToEarPhoneStreamingMicGain()
                : null);
        }

		protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
		{
			return OpalCommonAdjustments.GetOpalTwoCommonAdjustments(ai);
		}


        /// <summary>
        /// Returns a new OpalTwo8TaperLookup on every call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new OpalTwo8TaperLookup();
        }
    }
}
