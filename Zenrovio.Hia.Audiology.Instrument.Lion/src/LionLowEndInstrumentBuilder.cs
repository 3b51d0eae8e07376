/*
 * Sets up low-end Lion instruments on top of the Koala low-end builder, using the same factory
 * hooks as the high-end Lion builder and returning a Turing variant, null, or a conditional object
 * for each setting. The fill method runs the base fill and registers a memory environment naming
 * service. Only for AS0097Turing definitions does it then add the gesture-rotate adjustment, when
 * that key is present, plus the three noise control indicator adjustments. Unlike the high-end
 * builder it adds no machine noise, wind noise, dynamic directionality or music adaptation
 * adjustments.
 */
using System.Collections.Generic;
using System.Reflection;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Hydra;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Lion
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class LionLowEndInstrumentBuilder : KoalaLowEndInstrumentBuilder
	{
		/// <summary>
		/// A non-Tesla instrument becomes null through the as-cast and is passed on to the feature
		/// builder as null.
		/// </summary>
		protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
		{
			return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, "Lion");
		}

		/// <summary>
		/// Each call creates a fresh LionLowEndTaperLookup; this is the only factory in this class
		/// whose returned type differs from the high-end Lion builder.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new LionLowEndTaperLookup();
		}

		/// <summary>
		/// A lazy iterator that yields nothing, or one TeslaGestureRotateE2E when the instrument's
		/// Adjustments contains "GestureRotate"; the lookup happens during the foreach in the fill
		/// method.
		/// </summary>
		protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
		{
			if (ai.Adjustments.ContainsKey("GestureRotate"))
			{
				yield return new TeslaGestureRotateE2E();
			}
		}

		protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
			AudiologyInstrumentConfig audiologyInstrumentConfig,
			HIAInstrument audInst)
		{
			// The base fill comes first, so the Koala low-end adjustments are in place before the
			// Lion-specific ones are added.
			base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

			// Registration happens before the feature gate, so an instrument without AS0097Turing
			// still gets the naming service.
			var memoryEnvironmentNamingServiceAppleCategoryLogic = CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(audInst);
			audInst.ExternalServices.RegisterService<IMemoryEnvironmentNamingService>(memoryEnvironmentNamingServiceAppleCategoryLogic);

			// Returning here skips every adjustment added below, including the gesture-rotate
			// check.
			if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.AS0097Turing))
			{
				return;
			}

			foreach (var wirelessAdjustment in GetWirelessCommonAdjustments(audInst))
			{
				HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(wirelessAdjustment, audInst);
			}

			// Once the Turing gate passes, these three are always added. The frequency factory
			// returns the generic HIANoiseControlLockBeepToneFrequency, while the enabled and
			// level factories return Turing types.
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorEnabledAdjustment(audInst), audInst);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorFrequencyAdjustment(audInst), audInst);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateNoiseControlIndicatorLevelAdjustment(audInst), audInst);
		}

		protected virtual AppleCategoryLogic CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(HIAInstrument audInst)
		{
			return new AppleCategoryLogic(audInst);
		}

		protected virtual HIANoiseControlLockBeepToneEnabled CreateNoiseControlIndicatorEnabledAdjustment(IAudiologyInstrument ai)
		{
			return new HIATuringNoiseControlBeepToneEnabled();
		}

		protected virtual HIANoiseControlLockBeepToneFrequency CreateNoiseControlIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
		{
			return new HIANoiseControlLockBeepToneFrequency();
		}

		protected virtual HIABeepTonesLevelAdjustmentBase CreateNoiseControlIndicatorLevelAdjustment(IAudiologyInstrument ai)
		{
			return new HIATuringNoiseControlBeepToneLevel();
		}

		protected override HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
		{
			return new HIATuringTruLinkEnabled();
		}

		protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			return new HIATuringStandbyBeepTonesEnabledAdjustment();
		}

		/// <summary>
		/// The override-enabled, streaming microphone, auto-streaming and VC attenuation limit
		/// hooks in this class all return null, so no object is supplied for those settings.
		/// </summary>
		protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			return new TuringTruLinkStreamBoostMemoryChangeBeepToneEnabled();
		}

		protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
		{
			return new TuringTruLinkStreamBoostMemoryChangeBeepToneFrequency();
		}

		protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
		{
			return new TuringTruLinkStreamBoostMemoryChangeBeepToneLevel();
		}

		protected override HIAAutoStreamingEnabledAdjustment CreateHIAAutoStreamingEnabled(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
		{
			return new HIATuringReserveGainAdjustment();
		}

		protected override HIAVolumeControlAttenuationLimitAdjustment CreateVCAttenuationLimitAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		/// <summary>
		/// The three circuit flags go into one SupportsCircuitFeature call. A true result selects
		/// the generic DRVC step-size adjustment; a false result selects the Turing one.
		/// </summary>
		protected override HIAVolumeControlStepSizeForDRVCAdjustment CreateVolumeControlStepSizeAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsCircuitFeature(
				CircuitFeatures.Mosaic | CircuitFeatures.E2E | CircuitFeatures.Directional))
			{
				return new HIAVolumeControlStepSizeForDRVCAdjustment();
			}

			return new HIATuringVolumeControlStepSizeAdjustment();
		}

		protected override HIADTMFVolumeControlAdjustment CreateDTMFVolumeControlAdjustment(Style style)
		{
			return new HIATuringVolumeControlAdjustment(style);
		}

		/// <summary>
		/// A KIND catalog definition gets null first, whatever its device type. Other catalogs get
		/// a Turing object only when the device type is HearingAidOnly, and null for any other
		/// type. The level and enabled overrides below repeat this rule.
		/// </summary>
		protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.Catalog == Catalog.KIND)
			{
				return null;
			}
			else if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
			{
				return new HIATuringDTMFUnlockBeepToneFrequency();
			}
			return null;
		}

		protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.Catalog == Catalog.KIND)
			{
				return null;
			}
			else if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
			{
				return new HIATuringDTMFUnlockBeepToneLevel();
			}
			return null;
		}

		protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.Catalog == Catalog.KIND)
			{
				return null;
			}
			else if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
			{
				return new HIATuringDTMFUnlockBeepToneEnabled();
			}
			return null;
		}

		/// <summary>
		/// The ANCS beep-tone hooks return Turing variants unconditionally, with the same enabled,
		/// frequency and level split as the noise control hooks.
		/// </summary>
		protected override HIABeepTonesEnabledAdjustmentBase CreateANCSBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			return new HIATuringANCSBeepToneEnabled();
		}

		protected override HIABeepTonesFrequencyAdjustmentBase CreateANCSBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			return new HIATuringANCSBeepToneFrequency();
		}

		protected override HIABeepTonesLevelAdjustmentBase CreateANCSBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			return new HIATuringANCSBeepToneLevel();
		}
	}
}
