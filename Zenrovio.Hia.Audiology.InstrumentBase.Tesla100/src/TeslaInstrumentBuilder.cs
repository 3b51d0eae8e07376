/*
 * Builds the object model of one hearing-instrument family by overriding the factory hooks of its
 * base builder. Each hook reads the instrument definition's audiology or circuit features, its
 * CROS/BiCROS device type or its catalog, then returns a family-specific adjustment, channel,
 * memory or indicator object, or null where a gating feature is absent. The
 * InformativeMemoryChimes feature switches most beep-tone adjustments and indicators to chime
 * variants. AddIndicatorManagers finds adjustments by key name, so it only yields indicators for
 * adjustments already in the instrument's collections. Most factories pass through
 * CreateAdjustmentIfSupportedByCrosDeviceType, which drops adjustments the device type does not
 * list and records their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
	/// <summary>
	/// Abstract, so it is only used through a derived builder. Its overrides take one of three
	/// forms: they return a family-specific subtype, they fall back to the base implementation in
	/// the branch where no family type applies, or they return null when a gating feature is
	/// missing. Several hooks added here are virtual, so a derived builder can change a single
	/// adjustment without copying the feature checks around it.
	/// </summary>
	public abstract class TeslaInstrumentBuilder : TatraInstrumentBuilder
	{
		/// <summary>
		/// Runs the base registration first and then adds this family's indicators to the
		/// instrument's indicator manager. Every indicator depends on a lookup by key in the
		/// adjustment collections, so it only appears if an earlier step created the matching
		/// adjustment. The order is: VC increase/decrease, then tinnitus, then balance, then the
		/// per-memory chime indicators, and the power-off indicator last.
		/// </summary>
		protected override void AddIndicatorManagers(HIAInstrument audInst)
		{
			base.AddIndicatorManagers(audInst);

			// The increase and decrease indicators are built only when the VC step-indicator
			// feature is off. When that feature is on, AddVCStepIndicatorToIndicatorManager builds
			// the intermediate step indicator instead, so within this class the two kinds never
			// coexist.
			if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.VCStepIndicatorEnabled))
			{
				// The key is looked up in the main adjustment collection first. If the main
				// collection has no entry, the separate IncreasePlusDecreaseVCIndicatorAdjustments
				// collection is used. The level and frequency used below come from whichever
				// collection was picked, so all three values share one source.
				InstrumentAdjustments increaseAdjustments = (audInst.Adjustments["VCIncreaseBeepTonesEnabled"] != null) ? audInst.Adjustments : audInst.IncreasePlusDecreaseVCIndicatorAdjustments;

				// After the fallback, a null here means neither collection has the enabled key,
				// and no increase indicator is created or saved.
				if (increaseAdjustments["VCIncreaseBeepTonesEnabled"] != null)
				{
					// Enabled, level and frequency are passed in that order, and the fourth
					// constructor argument is null. The decrease indicator below follows the same
					// pattern.
					var indicatorIncrease = new TeslaGen2VolumeControlIncreaseIndicator(increaseAdjustments["VCIncreaseBeepTonesEnabled"], increaseAdjustments["VCIncreaseBeepTonesLevel"], increaseAdjustments["VCIncreaseBeepTonesFrequency"], null);
					// The indicator is saved through SaveVcIncreaseAndDecreaseIndicators whenever
					// it was built, including when its adjustments came only from the fallback
					// collection.
					SaveVcIncreaseAndDecreaseIndicators(audInst, IndicatorID.VCIncrease, indicatorIncrease);
					// The indicator is registered in the manager only when the key is in the main
					// collection. When the key exists only in the fallback collection, the
					// indicator is saved but stays out of IndicatorMgr.Indicators.
					if (audInst.Adjustments["VCIncreaseBeepTonesEnabled"] != null)
						audInst.IndicatorMgr.Indicators.Add(IndicatorID.VCIncrease, indicatorIncrease);
				}

				// This mirrors the increase case with the decrease keys. The decrease side chooses
				// its collection on its own, so increase and decrease can read from different
				// collections.
				InstrumentAdjustments decreaseAdjustments = (audInst.Adjustments["VCDecreaseBeepTonesEnabled"] != null) ? audInst.Adjustments : audInst.IncreasePlusDecreaseVCIndicatorAdjustments;

				if (decreaseAdjustments["VCDecreaseBeepTonesEnabled"] != null)
				{
					var indicatorDecrease = new TeslaGen2VolumeControlDecreaseIndicator(decreaseAdjustments["VCDecreaseBeepTonesEnabled"], decreaseAdjustments["VCDecreaseBeepTonesLevel"], decreaseAdjustments["VCDecreaseBeepTonesFrequency"], null);
					SaveVcIncreaseAndDecreaseIndicators(audInst, IndicatorID.VCDecrease, indicatorDecrease);
					// As on the increase side, the indicator is only registered when the decrease
					// key is in the main collection.
					if (audInst.Adjustments["VCDecreaseBeepTonesEnabled"] != null)
						audInst.IndicatorMgr.Indicators.Add(IndicatorID.VCDecrease, indicatorDecrease);
				}
			}
			// Each tinnitus and balance indicator is gated only on its Enabled key. Its Level and
			// Frequency entries are read from the same main collection without a check of their
			// own, and the fourth argument is null for all eight.
			if (audInst.Adjustments["TinnitusHomeIndicatorTonesEnabled"] != null)
			{
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.TinnitusHome, new TinnitusHomeIndicator(audInst.Adjustments["TinnitusHomeIndicatorTonesEnabled"], audInst.Adjustments["TinnitusHomeIndicatorTonesLevel"], audInst.Adjustments["TinnitusHomeIndicatorTonesFrequency"], null));
			}
			// The tinnitus minimum indicator is gated on its own key, independently of the home
			// indicator above.
			if (audInst.Adjustments["TinnitusMinIndicatorTonesEnabled"] != null)
			{
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.TinnitusMin, new TinnitusMinIndicator(audInst.Adjustments["TinnitusMinIndicatorTonesEnabled"], audInst.Adjustments["TinnitusMinIndicatorTonesLevel"], audInst.Adjustments["TinnitusMinIndicatorTonesFrequency"], null));
			}
			if (audInst.Adjustments["TinnitusMaxIndicatorTonesEnabled"] != null)
			{
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.TinnitusMax, new TinnitusMaxIndicator(audInst.Adjustments["TinnitusMaxIndicatorTonesEnabled"], audInst.Adjustments["TinnitusMaxIndicatorTonesLevel"], audInst.Adjustments["TinnitusMaxIndicatorTonesFrequency"], null));
			}
			// The step indicator completes the four tinnitus indicators: home, min, max and step.
			if (audInst.Adjustments["TinnitusStepIndicatorTonesEnabled"] != null)
			{
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.TinnitusStep, new TinnitusStepIndicator(audInst.Adjustments["TinnitusStepIndicatorTonesEnabled"], audInst.Adjustments["TinnitusStepIndicatorTonesLevel"], audInst.Adjustments["TinnitusStepIndicatorTonesFrequency"], null));
			}
			// The balance indicators have no feature check here. They exist only if
			// AddBalanceIndicatorToneAdjustments produced matching adjustments that passed the
			// device-type filter.
			if (audInst.Adjustments["BalanceHomeIndicatorTonesEnabled"] != null)
			{
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.BalanceHome, new BalanceHomeIndicator(audInst.Adjustments["BalanceHomeIndicatorTonesEnabled"], audInst.Adjustments["BalanceHomeIndicatorTonesLevel"], audInst.Adjustments["BalanceHomeIndicatorTonesFrequency"], null));
			}
			if (audInst.Adjustments["BalanceMinIndicatorTonesEnabled"] != null)
			{
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.BalanceMin, new BalanceMinIndicator(audInst.Adjustments["BalanceMinIndicatorTonesEnabled"], audInst.Adjustments["BalanceMinIndicatorTonesLevel"], audInst.Adjustments["BalanceMinIndicatorTonesFrequency"], null));
			}
			if (audInst.Adjustments["BalanceMaxIndicatorTonesEnabled"] != null)
			{
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.BalanceMax, new BalanceMaxIndicator(audInst.Adjustments["BalanceMaxIndicatorTonesEnabled"], audInst.Adjustments["BalanceMaxIndicatorTonesLevel"], audInst.Adjustments["BalanceMaxIndicatorTonesFrequency"], null));
			}
			if (audInst.Adjustments["BalanceStepIndicatorTonesEnabled"] != null)
			{
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.BalanceStep, new BalanceStepIndicator(audInst.Adjustments["BalanceStepIndicatorTonesEnabled"], audInst.Adjustments["BalanceStepIndicatorTonesLevel"], audInst.Adjustments["BalanceStepIndicatorTonesFrequency"], null));
			}
			// The per-memory chime indicators are only considered under InformativeMemoryChimes,
			// which is the same flag AddInformativeMemoryIndicators checks before creating one set
			// of memory-indicator adjustments per base memory.
			if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				// Memory1 is added whenever the feature is on, without checking its Enabled key.
				// Memories 2 to 6 are added only when their Enabled key is found. For example, if
				// the Memory2 and Memory3 keys exist but Memory4 to Memory6 do not, indicators are
				// registered for memories 1, 2 and 3.
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.Memory1, new MemoryIndicator(IndicatorID.Memory1, audInst.Adjustments["Memory1IndicatorEnabled"], audInst.Adjustments["Memory1IndicatorLevel"], audInst.Adjustments["Memory1IndicatorFrequency"], audInst.Adjustments["Memory1IndicatorCueEnabled"]));
				if (audInst.Adjustments["Memory2IndicatorEnabled"] != null)
				{
					audInst.IndicatorMgr.Indicators.Add(IndicatorID.Memory2, new MemoryIndicator(IndicatorID.Memory2, audInst.Adjustments["Memory2IndicatorEnabled"], audInst.Adjustments["Memory2IndicatorLevel"], audInst.Adjustments["Memory2IndicatorFrequency"], audInst.Adjustments["Memory2IndicatorCueEnabled"]));
				}
				if (audInst.Adjustments["Memory3IndicatorEnabled"] != null)
				{
					audInst.IndicatorMgr.Indicators.Add(IndicatorID.Memory3, new MemoryIndicator(IndicatorID.Memory3, audInst.Adjustments["Memory3IndicatorEnabled"], audInst.Adjustments["Memory3IndicatorLevel"], audInst.Adjustments["Memory3IndicatorFrequency"], audInst.Adjustments["Memory3IndicatorCueEnabled"]));
				}
				if (audInst.Adjustments["Memory4IndicatorEnabled"] != null)
				{
					audInst.IndicatorMgr.Indicators.Add(IndicatorID.Memory4, new MemoryIndicator(IndicatorID.Memory4, audInst.Adjustments["Memory4IndicatorEnabled"], audInst.Adjustments["Memory4IndicatorLevel"], audInst.Adjustments["Memory4IndicatorFrequency"], audInst.Adjustments["Memory4IndicatorCueEnabled"]));
				}
				// Memories 5 and 6 pass null as the last constructor argument. Memories 1 to 4
				// pass their CueEnabled adjustment there.
				if (audInst.Adjustments["Memory5IndicatorEnabled"] != null)
				{
					audInst.IndicatorMgr.Indicators.Add(IndicatorID.Memory5, new MemoryIndicator(IndicatorID.Memory5, audInst.Adjustments["Memory5IndicatorEnabled"], audInst.Adjustments["Memory5IndicatorLevel"], audInst.Adjustments["Memory5IndicatorFrequency"], null));
				}
				if (audInst.Adjustments["Memory6IndicatorEnabled"] != null)
				{
					audInst.IndicatorMgr.Indicators.Add(IndicatorID.Memory6, new MemoryIndicator(IndicatorID.Memory6, audInst.Adjustments["Memory6IndicatorEnabled"], audInst.Adjustments["Memory6IndicatorLevel"], audInst.Adjustments["Memory6IndicatorFrequency"], null));
				}
			}
			// The power-off indicator is added last. It goes through a virtual hook, so a derived
			// builder can change or drop it without overriding this whole method.
			AddPowerOffIndicatorToIndicatorManager(audInst);
		}

		/// <summary>
		/// Does nothing when the power-on enabled key is absent, and in that case the base
		/// implementation is not called either. With chimes it registers the family power-on
		/// indicator; otherwise it delegates to the base.
		/// </summary>
		protected override void AddPowerOnIndicatorToIndicatorManager(IAudiologyInstrument audInst)
		{
			if (audInst.Adjustments["PowerOnBeepTonesEnabled"] != null)
			{
				if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
				{
					audInst.IndicatorMgr.Indicators.Add(IndicatorID.PowerOn, new TeslaPowerOnIndicator(audInst.Adjustments["PowerOnBeepTonesEnabled"], audInst.Adjustments["PowerOnBeepTonesLevel"], audInst.Adjustments["PowerOnBeepTonesFrequency"], null));
					// After the indicator is added, it is read back from the manager by ID so that
					// IsChimes can be set. This depends on the Add call just above it having
					// stored the entry under PowerOn.
					audInst.IndicatorMgr.Indicators[IndicatorID.PowerOn].IsChimes = true;
				}
				else
				{
					base.AddPowerOnIndicatorToIndicatorManager(audInst);
				}
			}
		}

		/// <summary>
		/// Follows the same gate as power-on. The chime variant gets the LowBatteryBeepTonesAlert
		/// adjustment as its fourth argument instead of null. Without chimes, the base
		/// implementation handles registration.
		/// </summary>
		protected override void AddLowBatteryIndicatorToIndicatorManager(IAudiologyInstrument audInst)
		{
			if (audInst.Adjustments["LowBatteryBeepTonesEnabled"] != null)
			{
				if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
				{
					audInst.IndicatorMgr.Indicators.Add(IndicatorID.LowBattery, new TeslaLowBatteryIndicator(audInst.Adjustments["LowBatteryBeepTonesEnabled"], audInst.Adjustments["LowBatteryBeepTonesLevel"], audInst.Adjustments["LowBatteryBeepTonesFrequency"], audInst.Adjustments["LowBatteryBeepTonesAlert"]));
				}
				else
				{
					base.AddLowBatteryIndicatorToIndicatorManager(audInst);
				}
			}
		}

		/// <summary>
		/// Gated only on its enabled key and not on InformativeMemoryChimes. Whenever the indicator
		/// is registered, it is marked as chimes.
		/// </summary>
		protected virtual void AddPowerOffIndicatorToIndicatorManager(IAudiologyInstrument audInst)
		{
			if (audInst.Adjustments["PowerOffIndicatorEnabled"] != null)
			{
				// The enabled, level and frequency adjustments are passed in that order with a
				// null fourth argument, and the entry is then read back by PowerOff to set
				// IsChimes.
				audInst.IndicatorMgr.Indicators.Add(IndicatorID.PowerOff, new PowerOffIndicator(audInst.Adjustments["PowerOffIndicatorEnabled"], audInst.Adjustments["PowerOffIndicatorLevel"], audInst.Adjustments["PowerOffIndicatorFrequency"], null));
				audInst.IndicatorMgr.Indicators[IndicatorID.PowerOff].IsChimes = true;
			}
		}

		/// <summary>
		/// Registers the VC home indicator under VCProgrammed. Only the concrete class depends on
		/// InformativeMemoryChimes. Nothing is registered when the enabled key is missing.
		/// </summary>
		protected override void AddVCHomeIndicatorToIndicatorManager(IAudiologyInstrument ai)
		{
			if (ai.Adjustments["VolumeControlBeepTonesEnabled"] != null)
			{
				if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
				{
					ai.IndicatorMgr.Indicators.Add(IndicatorID.VCProgrammed, new TeslaGen2VolumeControlHomeIndicator(ai.Adjustments["VolumeControlBeepTonesEnabled"], ai.Adjustments["VolumeControlBeepTonesLevel"], ai.Adjustments["VolumeControlBeepTonesFrequency"], null));
				}
				else
				{
					ai.IndicatorMgr.Indicators.Add(IndicatorID.VCProgrammed, new TeslaVolumeControlHomeIndicator(ai.Adjustments["VolumeControlBeepTonesEnabled"], ai.Adjustments["VolumeControlBeepTonesLevel"], ai.Adjustments["VolumeControlBeepTonesFrequency"], null));
				}
			}
		}

		/// <summary>
		/// The VC max indicator works like the home indicator: the key gates everything, and the
		/// chimes flag picks the Gen2 class or the plain class.
		/// </summary>
		protected override void AddVCMaxIndicatorToIndicatorManager(IAudiologyInstrument ai)
		{
			if (ai.Adjustments["VCMaxBeepTonesEnabled"] != null)
			{
				if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
				{
					ai.IndicatorMgr.Indicators.Add(IndicatorID.VCMax, new TeslaGen2VolumeControlMaxIndicator(ai.Adjustments["VCMaxBeepTonesEnabled"], ai.Adjustments["VCMaxBeepTonesLevel"], ai.Adjustments["VCMaxBeepTonesFrequency"], null));
				}
				else
				{
					ai.IndicatorMgr.Indicators.Add(IndicatorID.VCMax, new TeslaVolumeControlMaxIndicator(ai.Adjustments["VCMaxBeepTonesEnabled"], ai.Adjustments["VCMaxBeepTonesLevel"], ai.Adjustments["VCMaxBeepTonesFrequency"], null));
				}
			}
		}

		/// <summary>
		/// The volume reset on memory change is gated on AutomaticVolumeControl, not on a feature
		/// with a matching name. Without that feature it returns null.
		/// </summary>
		protected override HIAVolumeResetOnMemoryChangeEnabled CreateVolumeResetOnMemoryChangeEnabled(IAudiologyInstrument ai)
		{
			return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticVolumeControl) ? new HIAVolumeResetOnMemoryChangeEnabled() : null;
		}

		/// <summary>
		/// Returns the dynamic volume control adjustment only when the definition supports
		/// DynamicVolumeControl, and null otherwise.
		/// </summary>
		protected override HIADynamicVolumeControl CreateDynamicVolumeControlAdjustment(IAudiologyInstrument ai)
		{
			return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DynamicVolumeControl) ? new HIADynamicVolumeControl() : null;
		}

		/// <summary>
		/// This check goes through ProductFeatures.ForDefinition(...).Contains, not through
		/// SupportsAudiologyFeature like its neighbours, so the answer comes from the product
		/// feature set of the definition.
		/// </summary>
		protected override HIASpatialHearingEnabledAdjustment CreateSpatialHearingEnabledAdjustment(IAudiologyInstrument ai)
		{
			return ProductFeatures.ForDefinition(ai.Definition).Contains(AudiologyFeature.SpatialHearing) ? new HIASpatialHearingEnabledAdjustment() : null;
		}

		protected override HIANaturalEarEnabledAdjustment CreateNaturalEarEnabledAdjustment(IAudiologyInstrument ai)
		{
			// Returns the natural-ear adjustment when the definition supports NaturalEar, and null
			// otherwise.
			return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NaturalEar) ? new HIANaturalEarEnabledAdjustment() : null;
		}


		/// <summary>
		/// The VC min indicator uses the same key gate and chimes switch as the VC home and max
		/// indicators.
		/// </summary>
		protected override void AddVCMinIndicatorToIndicatorManager(IAudiologyInstrument ai)
		{
			if (ai.Adjustments["VCMinBeepTonesEnabled"] != null)
			{
				if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
				{
					ai.IndicatorMgr.Indicators.Add(IndicatorID.VCMin, new TeslaGen2VolumeControlMinIndicator(ai.Adjustments["VCMinBeepTonesEnabled"], ai.Adjustments["VCMinBeepTonesLevel"], ai.Adjustments["VCMinBeepTonesFrequency"], null));
				}
				else
				{
					ai.IndicatorMgr.Indicators.Add(IndicatorID.VCMin, new TeslaVolumeControlMinIndicator(ai.Adjustments["VCMinBeepTonesEnabled"], ai.Adjustments["VCMinBeepTonesLevel"], ai.Adjustments["VCMinBeepTonesFrequency"], null));
				}
			}
		}

		/// <summary>
		/// Runs only when the VC step-indicator feature is on, which is the opposite condition from
		/// the increase/decrease block in AddIndicatorManagers. Each instrument therefore gets
		/// either the step indicator or the increase/decrease pair.
		/// </summary>
		protected override void AddVCStepIndicatorToIndicatorManager(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.VCStepIndicatorEnabled))
			{
				// Uses the same fallback as the increase/decrease path. The intermediate keys are
				// looked up in the main collection first and then in
				// IncreasePlusDecreaseVCIndicatorAdjustments.
				InstrumentAdjustments adjustments = ai.Adjustments["VCIntermediateBeepTonesEnabled"] != null ? ai.Adjustments : ai.IncreasePlusDecreaseVCIndicatorAdjustments;

				if (adjustments["VCIntermediateBeepTonesEnabled"] != null)
				{
					var indicator = new TeslaVolumeControlStepIndicator(adjustments["VCIntermediateBeepTonesEnabled"], adjustments["VCIntermediateBeepTonesLevel"], adjustments["VCIntermediateBeepTonesFrequency"], null);
					SaveVcIncreaseAndDecreaseIndicators(ai, IndicatorID.VCIntermediate, indicator);
					// The indicator is always saved when it was built, but it is registered in the
					// manager only when the main collection holds the intermediate key.
					if (ai.Adjustments["VCIntermediateBeepTonesEnabled"] != null)
						ai.IndicatorMgr.Indicators.Add(IndicatorID.VCIntermediate, indicator);
				}
			}
		}

		/// <summary>
		/// The instrument object created here is the TeslaInstrument for the given definition.
		/// </summary>
		protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
		{
			return new TeslaInstrument(definition);
		}

		/// <summary>
		/// With DirectionalAdaptiveWindNoiseRedux the Gen2 directionality adjustment is returned.
		/// Otherwise the Tatra one is returned, so this method never returns null.
		/// </summary>
		protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
		{
			if (definition.SupportsAudiologyFeature(AudiologyFeature.DirectionalAdaptiveWindNoiseRedux))
			{
				return new TeslaGen2DirectionalityAdjustment();
			}
			return new TatraDirectionalityAdjustment();
		}

		/// <summary>
		/// This checks the feature through the instrument's Has method, not
		/// Definition.SupportsAudiologyFeature. The same feature also picks the directionality
		/// adjustment and directionality manager, so the memory, adjustment and manager generation
		/// follow one flag.
		/// </summary>
		protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
		{
			if (ai.Has(AudiologyFeature.DirectionalAdaptiveWindNoiseRedux))
			{
				return new TeslaGen2Memory();
			}
			else
			{
				return new TeslaMemory();
			}
		}

		/// <summary>
		/// Public, unlike the other hooks, and it builds a new adaptor for the given instrument on
		/// each call.
		/// </summary>
		public override HIAModelAdapter GetModelAdaptor(HIAInstrument ai)
		{
			return new TeslaModelAdaptor(ai);
		}

		/// <summary>
		/// The channel is created from the definition alone. CreateChannelAndFill later sets its
		/// frequency range group.
		/// </summary>
		protected override HIAChannel CreateChannel(IAudiologyInstrument ai)
		{
			return new TeslaChannel(ai.Definition);
		}

		/// <summary>
		/// Both GMR factories pass through the device-type filter, so a device type missing from an
		/// adjustment's supported list yields null and its name is recorded as unsupported.
		/// </summary>
		protected override HIAGMRActive CreateGMRActive(IAudiologyInstrument ai)
		{
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIAGMRActive>(ai);
		}

		protected override HIAGMRActiveE2E CreateGMRActiveE2E(IAudiologyInstrument ai)
		{
			return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaGMRActiveE2E>(ai);
		}
		/// <summary>
		/// With RelaxedBaseMemory the family experience-manager level is returned. Otherwise the
		/// base factory decides.
		/// </summary>
		protected override HIAExperienceManagerLevelAdjustment CreateExperienceManagerLevel(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RelaxedBaseMemory))
			{
				return new TeslaExperienceManagerLevelAdjustment();
			}
			else
			{
				return base.CreateExperienceManagerLevel(ai);
			}
		}

		/// <summary>
		/// The twelve tinnitus factories (home, min, max and step, each with enabled, frequency and
		/// level) share one pattern. With chimes they create the Indicator-named subtype, and
		/// without chimes the ToneS-named base type. Both go through the device-type filter. Each
		/// is virtual so a derived builder can replace it. AddTinnitusIndicatorTonesAdjustments
		/// calls all twelve, and only when TinnitusBasicAT is supported.
		/// </summary>
		protected virtual TinnitusHomeIndicatorTonesEnabledAdjustment CreateTinnitusHomeIndicatorTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusHomeIndicatorEnabledAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusHomeIndicatorTonesEnabledAdjustment>(ai);
			}
		}

		/// <summary>
		/// Home frequency uses the same chimes switch as the enabled factory above it.
		/// </summary>
		protected virtual TinnitusHomeIndicatorTonesFrequencyAdjustment CreateTinnitusHomeIndicatorTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusHomeIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusHomeIndicatorTonesFrequencyAdjustment>(ai);
			}
		}

		/// <summary>
		/// Home level. AddTinnitusIndicatorTonesAdjustments adds level adjustments with an extra
		/// true flag.
		/// </summary>
		protected virtual TinnitusHomeIndicatorTonesLevelAdjustment CreateTinnitusHomeIndicatorTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusHomeIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusHomeIndicatorTonesLevelAdjustment>(ai);
			}
		}

		/// <summary>
		/// Tinnitus max enabled.
		/// </summary>
		protected virtual TinnitusMaxIndicatorTonesEnabledAdjustment CreateTinnitusMaxIndicatorTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMaxIndicatorEnabledAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMaxIndicatorTonesEnabledAdjustment>(ai);
			}
		}

		protected virtual TinnitusMaxIndicatorTonesFrequencyAdjustment CreateTinnitusMaxIndicatorTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMaxIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMaxIndicatorTonesFrequencyAdjustment>(ai);
			}
		}

		protected virtual TinnitusMaxIndicatorTonesLevelAdjustment CreateTinnitusMaxIndicatorTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMaxIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMaxIndicatorTonesLevelAdjustment>(ai);
			}
		}

		/// <summary>
		/// Tinnitus min enabled, with the same chimes switch and device-type filter.
		/// </summary>
		protected virtual TinnitusMinIndicatorTonesEnabledAdjustment CreateTinnitusMinIndicatorTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMinIndicatorEnabledAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMinIndicatorTonesEnabledAdjustment>(ai);
			}
		}

		protected virtual TinnitusMinIndicatorTonesFrequencyAdjustment CreateTinnitusMinIndicatorTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMinIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMinIndicatorTonesFrequencyAdjustment>(ai);
			}
		}

		protected virtual TinnitusMinIndicatorTonesLevelAdjustment CreateTinnitusMinIndicatorTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMinIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusMinIndicatorTonesLevelAdjustment>(ai);
			}
		}

		/// <summary>
		/// Tinnitus step enabled. The step trio is the last one
		/// AddTinnitusIndicatorTonesAdjustments adds.
		/// </summary>
		protected virtual TinnitusStepIndicatorTonesEnabledAdjustment CreateTinnitusStepIndicatorTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusStepIndicatorEnabledAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusStepIndicatorTonesEnabledAdjustment>(ai);
			}
		}

		protected virtual TinnitusStepIndicatorTonesFrequencyAdjustment CreateTinnitusStepIndicatorTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusStepIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusStepIndicatorTonesFrequencyAdjustment>(ai);
			}
		}

		protected virtual TinnitusStepIndicatorTonesLevelAdjustment CreateTinnitusStepIndicatorTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusStepIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TinnitusStepIndicatorTonesLevelAdjustment>(ai);
			}
		}

		/// <summary>
		/// Created only when the definition has VolumeControlIndicatorStyle. It is not routed
		/// through the device-type filter.
		/// </summary>
		protected override HIAVolumeControlIndicatorStyle CreateVolumeControlIndicatorStyleAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.VolumeControlIndicatorStyle))
			{
				return new HIAVolumeControlIndicatorStyle();
			}
			return null;
		}

		/// <summary>
		/// The six CROS stream start/stop factories first return null without BalanceControl. Only
		/// after that does InformativeMemoryChimes choose between the Indicator type and the
		/// BeepTones type, and both branches are device-type filtered. Without BalanceControl no
		/// name is recorded as unsupported, because the filter is never reached.
		/// </summary>
		protected override HIACrosStreamStartBeepTonesEnabled CreateCrosStreamStartBeepTonesEnabledAdjustment(IAudiologyInstrument instrument)
		{
			if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BalanceControl))
				return null;

			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<CrosStreamStartIndicatorEnabledAdjustment>(instrument);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIACrosStreamStartBeepTonesEnabled>(instrument);
			}
		}

		/// <summary>
		/// Stream start frequency is gated the same way as stream start enabled.
		/// </summary>
		protected override HIACrosStreamStartBeepTonesFrequency CreateCrosStreamStartBeepTonesFrequencyAdjustment(IAudiologyInstrument instrument)
		{
			if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BalanceControl))
				return null;

			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<CrosStreamStartIndicatorFrequencyAdjustment>(instrument);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIACrosStreamStartBeepTonesFrequency>(instrument);
			}
		}

		protected override HIACrosStreamStartBeepTonesLevel CreateCrosStreamStartBeepTonesLevelAdjustment(IAudiologyInstrument instrument)
		{
			if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BalanceControl))
				return null;

			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<CrosStreamStartIndicatorLevelAdjustment>(instrument);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIACrosStreamStartBeepTonesLevel>(instrument);
			}
		}

		/// <summary>
		/// Stream stop enabled follows the stream start pattern.
		/// </summary>
		protected override HIACrosStreamStopBeepTonesEnabled CreateCrosStreamStopBeepTonesEnabledAdjustment(IAudiologyInstrument instrument)
		{
			if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BalanceControl))
				return null;

			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<CrosStreamStopIndicatorEnabledAdjustment>(instrument);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIACrosStreamStopBeepTonesEnabled>(instrument);
			}
		}

		protected override HIACrosStreamStopBeepTonesFrequency CreateCrosStreamStopBeepTonesFrequencyAdjustment(IAudiologyInstrument instrument)
		{
			if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BalanceControl))
				return null;

			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<CrosStreamStopIndicatorFrequencyAdjustment>(instrument);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIACrosStreamStopBeepTonesFrequency>(instrument);
			}
		}

		protected override HIACrosStreamStopBeepTonesLevel CreateCrosStreamStopBeepTonesLevelAdjustment(IAudiologyInstrument instrument)
		{
			if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BalanceControl))
				return null;

			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<CrosStreamStopIndicatorLevelAdjustment>(instrument);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIACrosStreamStopBeepTonesLevel>(instrument);
			}
		}

		/// <summary>
		/// The power-on adjustment has no feature gate. Only the device-type filter decides whether
		/// it is returned.
		/// </summary>
		protected override HIAPowerOnAdjustment CreatePowerOnAdjustment(IAudiologyInstrument instrument)
		{
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIAPowerOnAdjustment>(instrument);
		}

		/// <summary>
		/// Balance control is gated on the feature first and on the device type second, so a
		/// missing feature returns null without recording the adjustment as unsupported.
		/// </summary>
		protected override HIABalanceControlAdjustment CreateBalanceControlAdjustment(IAudiologyInstrument ai)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.BalanceControl))
			{
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIABalanceControlAdjustment>(ai);
		}

		/// <summary>
		/// The CROS/BiCROS adjustment is gated on BalanceControl as well, not on a CROS-named
		/// feature.
		/// </summary>
		protected override HIACrosBiCrosAdjustment CreateCrosBiCrosAdjustment(IAudiologyInstrument instrument)
		{
			if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BalanceControl))
			{
				return null;
			}

			return CreateAdjustmentIfSupportedByCrosDeviceType<HIACrosBiCrosAdjustment>(instrument);
		}


		/// <summary>
		/// The twelve balance factories follow the tinnitus pattern: the chimes flag picks the
		/// Indicator-named or ToneS-named type, and the device-type filter is applied.
		/// AddBalanceIndicatorToneAdjustments calls all of them without a feature check, so the
		/// device-type filter is the only gate they have.
		/// </summary>
		protected virtual BalanceHomeIndicatorTonesEnabledAdjustment CreateBalanceHomeIndicatorTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceHomeIndicatorEnabledAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceHomeIndicatorTonesEnabledAdjustment>(ai);
			}
		}

		protected virtual BalanceHomeIndicatorTonesFrequencyAdjustment CreateBalanceHomeIndicatorTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceHomeIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceHomeIndicatorTonesFrequencyAdjustment>(ai);
			}
		}

		protected virtual BalanceHomeIndicatorTonesLevelAdjustment CreateBalanceHomeIndicatorTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceHomeIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceHomeIndicatorTonesLevelAdjustment>(ai);
			}
		}

		/// <summary>
		/// Balance max enabled.
		/// </summary>
		protected virtual BalanceMaxIndicatorTonesEnabledAdjustment CreateBalanceMaxIndicatorTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMaxIndicatorEnabledAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMaxIndicatorTonesEnabledAdjustment>(ai);
			}
		}

		protected virtual BalanceMaxIndicatorTonesFrequencyAdjustment CreateBalanceMaxIndicatorTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMaxIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMaxIndicatorTonesFrequencyAdjustment>(ai);
			}
		}

		protected virtual BalanceMaxIndicatorTonesLevelAdjustment CreateBalanceMaxIndicatorTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMaxIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMaxIndicatorTonesLevelAdjustment>(ai);
			}
		}

		/// <summary>
		/// Balance min enabled.
		/// </summary>
		protected virtual BalanceMinIndicatorTonesEnabledAdjustment CreateBalanceMinIndicatorTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMinIndicatorEnabledAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMinIndicatorTonesEnabledAdjustment>(ai);
			}
		}

		protected virtual BalanceMinIndicatorTonesFrequencyAdjustment CreateBalanceMinIndicatorTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMinIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMinIndicatorTonesFrequencyAdjustment>(ai);
			}
		}

		protected virtual BalanceMinIndicatorTonesLevelAdjustment CreateBalanceMinIndicatorTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMinIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceMinIndicatorTonesLevelAdjustment>(ai);
			}
		}

		/// <summary>
		/// Balance step enabled. Level factories in this group are added with the extra true flag.
		/// </summary>
		protected virtual BalanceStepIndicatorTonesEnabledAdjustment CreateBalanceStepIndicatorTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceStepIndicatorEnabledAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceStepIndicatorTonesEnabledAdjustment>(ai);
			}
		}

		protected virtual BalanceStepIndicatorTonesFrequencyAdjustment CreateBalanceStepIndicatorTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceStepIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceStepIndicatorTonesFrequencyAdjustment>(ai);
			}
		}

		protected virtual BalanceStepIndicatorTonesLevelAdjustment CreateBalanceStepIndicatorTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceStepIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<BalanceStepIndicatorTonesLevelAdjustment>(ai);
			}
		}

		/// <summary>
		/// Creates an object in both branches without the device-type filter, so whenever the base
		/// adds this adjustment it is non-null. The chimes branch returns the Indicator-named
		/// subtype.
		/// </summary>
		protected override HIALowBatteryBeepTonesEnabledAdjustment CreateLowBatteryBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return new LowBatteryIndicatorEnabledAdjustment();
			}
			else
			{
				return new TeslaLowBatteryBeepTonesEnabledAdjustment();
			}
		}

		/// <summary>
		/// With chimes the indicator frequency type is returned. Otherwise the base factory
		/// decides, and it may differ from the family-specific enabled type above.
		/// </summary>
		protected override HIALowBatteryBeepTonesFrequency CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return new LowBatteryIndicatorFrequencyAdjustment();
			}
			else
			{
				return base.CreateLowBatteryBeepTonesFrequency(ai);
			}
		}

		protected override HIALowBatteryBeepTonesLevel CreateLowBatteryBeepTonesLevel(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return new LowBatteryIndicatorLevelAdjustment();
			}
			else
			{
				return base.CreateLowBatteryBeepTonesLevel(ai);
			}
		}

		/// <summary>
		/// The three power-off factories check PowerOffIndicatorEnabled through Has and return null
		/// without it. They do not apply the device-type filter.
		/// </summary>
		protected override PowerOffIndicatorEnabledAdjustment CreatePowerOffBeepTonesEnabled(IAudiologyInstrument ai)
		{
			return ai.Has(AudiologyFeature.PowerOffIndicatorEnabled) ? new PowerOffIndicatorEnabledAdjustment() : null;
		}


		protected override PowerOffIndicatorFrequencyAdjustment CreatePowerOffBeepTonesFrequency(IAudiologyInstrument ai)
		{
			return ai.Has(AudiologyFeature.PowerOffIndicatorEnabled) ? new PowerOffIndicatorFrequencyAdjustment() : null;
		}

		protected override PowerOffIndicatorLevelAdjustment CreatePowerOffBeepTonesLevel(IAudiologyInstrument ai)
		{
			return ai.Has(AudiologyFeature.PowerOffIndicatorEnabled) ? new PowerOffIndicatorLevelAdjustment() : null;
		}

		/// <summary>
		/// The short-press gesture depends on two circuit features. The rocker circuit takes
		/// precedence. The opposing-volume-controls circuit is used only when the rocker circuit is
		/// absent. With neither, the result is null.
		/// </summary>
		protected override HIAGestureShortPress CreateShortPressAdjustment(IAudiologyInstrument ai)
		{
			HIAGestureShortPress adjustment = null;

			bool toneControlAudibleFeedbackSupported = ai.Definition.SupportsCircuitFeature(CircuitFeatures.SwitchOnOpposingVolumeControls);
			bool rockerAudibleFeedbackSupported = ai.Definition.SupportsCircuitFeature(CircuitFeatures.Circuit_M1);

			if (rockerAudibleFeedbackSupported)
			{
				// The rocker variant gets an information provider that carries whether
				// UserControlAudibleFeedback is available. The plain variant below takes no
				// arguments.
				adjustment = new TeslaGestureRockerShortPress(new GestureRockerShortPressInformationProvider(UserControlGesture.RockerShortPress, ai.Has(AudiologyFeature.UserControlAudibleFeedback)));
			}
			else if (toneControlAudibleFeedbackSupported)
			{
				adjustment = new TeslaGestureShortPress();
			}

			return adjustment;
		}

		/// <summary>
		/// The extended-press gesture uses the same precedence as the short press: rocker first,
		/// then opposing volume controls, then null.
		/// </summary>
		protected override HIAGestureExtendedPress CreateExtendedPressAdjustment(IAudiologyInstrument ai)
		{
			HIAGestureExtendedPress adjustment = null;

			bool toneControlAudibleFeedbackSupported = ai.Definition.SupportsCircuitFeature(CircuitFeatures.SwitchOnOpposingVolumeControls);
			bool rockerAudibleFeedbackSupported = ai.Definition.SupportsCircuitFeature(CircuitFeatures.Circuit_M1);

			if (rockerAudibleFeedbackSupported)
			{
				adjustment = new TeslaGestureRockerExtendedPress(new GestureRockerExtendedPressInformationProvider(UserControlGesture.RockerExtendedPress, ai.Has(AudiologyFeature.UserControlAudibleFeedback)));
			}
			else if (toneControlAudibleFeedbackSupported)
			{
				adjustment = new TeslaGestureExtendedPress();
			}
			return adjustment;
		}

		/// <summary>
		/// Long press, long-press E2E and capacitive sweep gestures are not created by this
		/// builder.
		/// </summary>
		protected override HIAGestureLongPress CreateLongPressAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIAGestureLongPressE2E CreateLongPressE2EAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIAGestureCapacativeSweep CreateGestureCapacativeSweep(IAudiologyInstrument ai)
		{
			return null;
		}

		/// <summary>
		/// The quick-fit low/high split is 1875. This equals the Low/Mid boundary in
		/// DetermineLowMidHighFrequencyRangeGroup and the lower edge of crossover band 6.
		/// </summary>
		protected override int QuickFitLowHighSeparationFrequency
		{
			get { return 1875; }
		}

		/// <summary>
		/// The base creates and fills the channel, and the result is cast to TatraChannel so that a
		/// frequency range group can be assigned from the product family and the channel's model
		/// centre frequency.
		/// </summary>
		protected override IChannel CreateChannelAndFill(AudiologyInstrumentConfig audiologyInstrumentConfig, IMemory parentMemory, int channelIndex)
		{
			var channel = base.CreateChannelAndFill(audiologyInstrumentConfig, parentMemory, channelIndex) as TatraChannel;
			channel.SetFrequencyRangeGroupType(DetermineFrequencyRangeGroup(audiologyInstrumentConfig.ProductFamily, channel));
			return channel;
		}

		/// <summary>
		/// Product families that match the 16, 12 or 8 checks get four groups, including UltraHigh.
		/// Families that match the 6 or 4 checks get three. Any other family throws
		/// ArgumentException, which stops the channel fill.
		/// </summary>
		private FrequencyRangeGroupType DetermineFrequencyRangeGroup(ProductFamily productFamily, TatraChannel channel)
		{
			if (productFamily.IsTopazBased16Instrument() || productFamily.IsTopazBased12Instrument() || productFamily.IsTopazBased8Instrument())
			{
				return DetermineLowMidHighUltraFrequencyRangeGroup(channel);
			}
			if (productFamily.IsTopazBased6Instrument() || productFamily.IsTopazBased4Instrument())
			{
				return DetermineLowMidHighFrequencyRangeGroup(channel);
			}
			throw new ArgumentException("Unknown Tatra-based Product Family: " + productFamily);
		}

		/// <summary>
		/// Two thresholds split three groups, and each upper bound is exclusive. For example, a
		/// centre of 1875 is Mid, 3124 is Mid, and 3125 is High.
		/// </summary>
		private FrequencyRangeGroupType DetermineLowMidHighFrequencyRangeGroup(TatraChannel channel)
		{
			// relationship here is:
			// (channel.ModelCenterFrequency >= 1875 AND channel.ModelCenterFrequency < 3125) => FrequencyRangeGroupType.MidFrequency
			// (channel.ModelCenterFrequency < 1875) => FrequencyRangeGroupType.LowFrequency 
			// (channel.ModelCenterFrequency >= 3125) => FrequencyRangeGroupType.HighFrequency 
			if (channel.ModelCenterFrequency < 1875)
			{
				return FrequencyRangeGroupType.LowFrequency;
			}
			if (channel.ModelCenterFrequency < 3125)
			{
				return FrequencyRangeGroupType.MidFrequency;
			}
			return FrequencyRangeGroupType.HighFrequency;
		}

		/// <summary>
		/// Four groups with exclusive upper bounds at 1250, 3125 and 5313, all of which are band
		/// edges in CrossoverFrequencies. For example, 1400 is Mid here but Low in the three-group
		/// split, and 5313 is UltraHigh.
		/// </summary>
		private FrequencyRangeGroupType DetermineLowMidHighUltraFrequencyRangeGroup(TatraChannel channel)
		{
			if (channel.ModelCenterFrequency < 1250)
			{
				return FrequencyRangeGroupType.LowFrequency;
			}
			if (channel.ModelCenterFrequency < 3125)
			{
				return FrequencyRangeGroupType.MidFrequency;
			}
			if (channel.ModelCenterFrequency < 5313)
			{
				return FrequencyRangeGroupType.HighFrequency;
			}
			return FrequencyRangeGroupType.UltraHighFrequency;
		}

		/// <summary>
		/// Builds a new array of 24 bands on each access. Bands 0 to 16 are about 312 or 313 wide
		/// and run from 0 to 5313. Bands 17 to 23 are 625 wide and reach 9688. Each band starts
		/// where the previous one ends, and the last column counts up from 0.
		/// </summary>
		protected override HIAChannelFrequency[] CrossoverFrequencies
		{
			get
			{
				return new HIAChannelFrequency[]
				{
					new HIAChannelFrequency(0, 313,     0),
					new HIAChannelFrequency(313, 625,   1),
					new HIAChannelFrequency(625, 938,   2),
					new HIAChannelFrequency(938, 1250,  3),
					new HIAChannelFrequency(1250, 1563, 4),
					new HIAChannelFrequency(1563, 1875, 5),
					new HIAChannelFrequency(1875, 2188, 6),
					new HIAChannelFrequency(2188, 2500, 7),
					new HIAChannelFrequency(2500, 2813, 8),
					new HIAChannelFrequency(2813, 3125, 9),
					new HIAChannelFrequency(3125, 3438, 10),
					new HIAChannelFrequency(3438, 3750, 11),
					new HIAChannelFrequency(3750, 4063, 12),
					new HIAChannelFrequency(4063, 4375, 13),
					new HIAChannelFrequency(4375, 4688, 14),
					new HIAChannelFrequency(4688, 5000, 15),
					new HIAChannelFrequency(5000, 5313, 16),
					new HIAChannelFrequency(5313, 5938, 17),
					new HIAChannelFrequency(5938, 6563, 18),
					new HIAChannelFrequency(6563, 7188, 19),
					new HIAChannelFrequency(7188, 7813, 20),
					new HIAChannelFrequency(7813, 8438, 21),
					new HIAChannelFrequency(8438, 9063, 22),
					new HIAChannelFrequency(9063, 9688, 23)
				};
			}
		}

		/// <summary>
		/// The Gen2 band adjustment is chosen by DynamicVolumeControl, which is the same feature
		/// that gates CreateDynamicVolumeControlAdjustment.
		/// </summary>
		protected override HIABandAdjustment CreateBandAdjustment(int bandNumber, AudiologyInstrumentDefinition definition)
		{
			if (definition.SupportsAudiologyFeature(AudiologyFeature.DynamicVolumeControl))
			{
				return new TeslaGen2BandAdjustment(bandNumber);
			}
			else
			{
				return new TeslaBandAdjustment(bandNumber);
			}
		}

		/// <summary>
		/// The soft, average and loud gain adjustments and the max output adjustment are always the
		/// family types, whatever the definition says.
		/// </summary>
		protected override HIAGSoftAdjustment CreateGSoftAdjustment(AudiologyInstrumentDefinition definition)
		{
			return new TeslaGSoftAdjustment();
		}

		protected override HIAGAverageAdjustment CreateGAverageAdjustment(AudiologyInstrumentDefinition definition)
		{
			return new TeslaGAverageAdjustment();
		}

		protected override HIAGLoudAdjustment CreateGLoudAdjustment(AudiologyInstrumentDefinition definition)
		{
			return new TeslaGLoudAdjustment();
		}

		protected override HIAMaxOutputAdjustment CreateMaxOutputAdjustment()
		{
			return new TeslaMaxOutputAdjustment();
		}

		/// <summary>
		/// Returns null, so the base builder gets no adjustment for tying soft and average gain.
		/// </summary>
		protected override HIAMemoryAdjustmentBase CreateHIATieGSoftAndGAverageTogetherEnableAdjustment(AudiologyInstrumentDefinition definition)
		{
			return null;
		}

		/// <summary>
		/// The feedback-canceller sensitivity adjustment is returned only for device types it
		/// lists.
		/// </summary>
		protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
		{
			return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaFBCSensitivityAdjustment>(ai);
		}

		/// <summary>
		/// Push-and-hold power switching is not created.
		/// </summary>
		protected override HIAPushAndHoldSwitchPowerOnOffEnabled CreatePushAndHoldSwitchPowerOnOffEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		/// <summary>
		/// Every attack/release and transition factory from here to CreateHIAExpansionAttackRelease
		/// returns null, whatever features the instrument has.
		/// </summary>
		protected override HIAWindNoiseAttackReleaseAdjustment CreateHIAWindNoiseAttackReleaseAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIAOwnSpeechAttackReleaseAdjustment CreateHIAOwnSpeechAttackReleaseAdjustment()
		{
			return null;
		}

		protected override HIAOtherSpeechAttackReleaseAdjustment CreateHIAOtherSpeechAttackReleaseAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIACompressionAttackRelease CreateHIACompressionAttackRelease(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIAMachineNoiseAttackRelease CreateHIAMachineNoiseAttackRelease(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
		{
			return null;
		}

		/// <summary>
		/// The base factory serves as the creation function, so the base's object is what gets
		/// filtered by device type. If the base returns null, the result is null and no name is
		/// recorded.
		/// </summary>
		protected override HIADTMFRemoteProgrammingEnable CreateDTMFRemoteProgrammingEnableAdjustment(IAudiologyInstrument ai)
		{
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIADTMFRemoteProgrammingEnable>(ai, instr => base.CreateDTMFRemoteProgrammingEnableAdjustment(instr));
		}

		
		/// <summary>
		/// Cloud remote programming is checked with Has and is not device-type filtered.
		/// </summary>
		protected override HIACloudRemoteProgrammingEnabledAdjustment CreateCloudRemoteProgrammingEnabledAdjustment(IAudiologyInstrument ai)
		{
			return ai.Has(AudiologyFeature.CloudRemoteProgrammingEnable) ? new HIACloudRemoteProgrammingEnabledAdjustment() : null;
		}

		/// <summary>
		/// Both E2E phone-streaming adjustments need EarToEarReplaceWirelessStreamingAccessory
		/// first, and then device-type support.
		/// </summary>
		protected override HIAEarToEarPhoneStreamingMode CreateE2EPhoneStreamingModeAdjustment(IAudiologyInstrument ai)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.EarToEarReplaceWirelessStreamingAccessory))
			{
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIAEarToEarPhoneStreamingMode>(ai);
		}

		protected override HIAEarToEarPhoneStreamingMicGain CreateE2EPhoneStreamingMicGainAdjustment(IAudiologyInstrument ai)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.EarToEarReplaceWirelessStreamingAccessory))
			{
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIAEarToEarPhoneStreamingMicGain>(ai);
		}

		/// <summary>
		/// The telecoil mic attenuation adjustment is always created, and DigitalVCRange below
		/// never is.
		/// </summary>
		protected override HIATelecoilMicAttenuationAdjustment CreateTelecoilMicAttenuationAdjustment()
		{
			return new HIATelecoilMicAttenuationAdjustment();
		}

		protected override HIADigitalVCRange CreateDigitalVCRangeAdjustment()
		{
			return null;
		}

		/// <summary>
		/// The result depends on whether a DigitalVolumeControl entry is already in the adjustments
		/// when this runs. With that entry the DRVC step size is returned, and without it the
		/// family step size, which is cast to the declared return type.
		/// </summary>
		protected override HIAVolumeControlStepSizeForDRVCAdjustment CreateVolumeControlStepSizeAdjustment(IAudiologyInstrument ai)
		{
			return ai.Adjustments.ContainsKey("DigitalVolumeControl")
				? new HIAVolumeControlStepSizeForDRVCAdjustment()
				: (HIAVolumeControlStepSizeForDRVCAdjustment)new TeslaVolumeControlStepSizeAdjustment();
		}

		/// <summary>
		/// Returns the family DTMF volume-control adjustment only with DTMFVolumeControl, without
		/// device-type filtering.
		/// </summary>
		protected override HIADTMFVolumeControlEnabledAdjustment CreateDTMFVolumeControlAdjustmentEnable(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DTMFVolumeControl))
			{
				return new TeslaHIADTMFVolumeControlEnabledAdjustment();
			}
			return null;
		}

		/// <summary>
		/// Like the step-size factory, this depends on whether DigitalVolumeControl is already in
		/// the adjustments at call time, and it picks the DRVC reserve gain or the plain one.
		/// </summary>
		protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
		{
			return ai.Adjustments.ContainsKey("DigitalVolumeControl") ? new HIAReserveGainForDRVCAdjustment() : new HIAReserveGainAdjustment();
		}

		/// <summary>
		/// With chimes the Gen2 VC attenuation limit is returned. Otherwise the HIA one is
		/// returned, so the result is never null.
		/// </summary>
		protected override HIAVolumeControlAttenuationLimitAdjustment CreateVCAttenuationLimitAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return new TeslaGen2VolumeControlAttenuationLimitAdjustment();
			}
			return new HIAVolumeControlAttenuationLimitAdjustment();
		}

		/// <summary>
		/// Needs AutoStreaming and device-type support. The object it creates is the global-enabled
		/// subtype of the declared return type.
		/// </summary>
		protected override HIAAutoStreamingEnabledAdjustment CreateHIAAutoStreamingEnabled(IAudiologyInstrument ai)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoStreaming))
			{
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIAAutoStreamingGlobalEnabledAdjustment>(ai);
		}

		/// <summary>
		/// With chimes, the intermediate VC enabled adjustment also needs VCStepIndicatorEnabled
		/// and otherwise returns null. Without chimes it is created regardless of that feature and
		/// only device-type filtered. The frequency and level factories below follow the same rule.
		/// </summary>
		protected override HIAVCIntermediateBeepTonesEnabledAdjustment CreateVCIntermediateBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				if (ai.Has(AudiologyFeature.VCStepIndicatorEnabled))
				{
					return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeStepIndicatorEnabledAdjustment>(ai);
				}
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIAVCIntermediateBeepTonesEnabledAdjustment>(ai);
		}

		/// <summary>
		/// Same gating as the enabled factory above: with chimes and the step feature the volume
		/// step frequency type is returned, and with chimes but no step feature the result is null.
		/// </summary>
		protected override HIAVCIntermediateBeepTonesFrequencyAdjustment CreateVCIntermediateBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				if (ai.Has(AudiologyFeature.VCStepIndicatorEnabled))
				{
					return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeStepIndicatorFrequencyAdjustment>(ai);
				}
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIAVCIntermediateBeepTonesFrequencyAdjustment>(ai);
		}

		protected override HIAVCIntermediateBeepTonesLevelAdjustment CreateVCIntermediateBeepTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				if (ai.Has(AudiologyFeature.VCStepIndicatorEnabled))
				{
					return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeStepIndicatorLevelAdjustment>(ai);
				}
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIAVCIntermediateBeepTonesLevelAdjustment>(ai);
		}

		/// <summary>
		/// The six VC increase/decrease factories need VolumeControlIndicatorStyle on the
		/// instrument and require that the circuit lacks RightHandWidget. Only then is the Gen2
		/// type created and device-type filtered. These adjustments feed the increase/decrease
		/// indicators built in AddIndicatorManagers.
		/// </summary>
		protected override HIAVCIncreaseBeepTonesFrequencyAdjustment CreateVCIncreaseBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Has(AudiologyFeature.VolumeControlIndicatorStyle)
				&& !ai.Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.RightHandWidget))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaGen2VCIncreaseBeepTonesFrequencyAdjustment>(ai);
			}
			return null;
		}

		protected override HIAVCIncreaseBeepTonesLevelAdjustment CreateVCIncreaseBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Has(AudiologyFeature.VolumeControlIndicatorStyle)
				&& !ai.Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.RightHandWidget))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaGen2VCIncreaseBeepTonesLevelAdjustment>(ai);
			}
			return null;
		}

		protected override HIAVCIncreaseBeepTonesEnabledAdjustment CreateVCIncreaseBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Has(AudiologyFeature.VolumeControlIndicatorStyle)
				&& !ai.Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.RightHandWidget))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaGen2VCIncreaseBeepTonesEnabledAdjustment>(ai);
			}
			return null;
		}

		/// <summary>
		/// Decrease frequency uses the same two-part gate as the increase factories.
		/// </summary>
		protected override HIAVCDecreaseBeepTonesFrequencyAdjustment CreateVCDecreaseBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Has(AudiologyFeature.VolumeControlIndicatorStyle)
				&& !ai.Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.RightHandWidget))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaGen2VCDecreaseBeepTonesFrequencyAdjustment>(ai);
			}
			return null;
		}

		protected override HIAVCDecreaseBeepTonesLevelAdjustment CreateVCDecreaseBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Has(AudiologyFeature.VolumeControlIndicatorStyle)
				&& !ai.Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.RightHandWidget))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaGen2VCDecreaseBeepTonesLevelAdjustment>(ai);
			}
			return null;
		}

		protected override HIAVCDecreaseBeepTonesEnabledAdjustment CreateVCDecreaseBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Has(AudiologyFeature.VolumeControlIndicatorStyle) 
				&& !ai.Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.RightHandWidget))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaGen2VCDecreaseBeepTonesEnabledAdjustment>(ai);
			}
			return null;
		}

		/// <summary>
		/// All eight self-diagnostic pass/fail beep factories return null.
		/// </summary>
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
		/// Without DirectionalAdaptiveWindNoiseRedux the base manager is used. With it, the Gen2
		/// manager is built from the given memory alone.
		/// </summary>
		protected override HIADirectionalityManager CreateDirectionalityManager(IAudiologyInstrument ai, IMemory memory)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DirectionalAdaptiveWindNoiseRedux))
			{
				return base.CreateDirectionalityManager(ai, memory);
			}

			return new TeslaGen2DirectionalityManager(memory);
		}

		/// <summary>
		/// The GMR release timeout and digital rotate gesture are always the family types, without
		/// feature or device-type checks.
		/// </summary>
		protected override HIAGMRReleaseTimeout CreateGMRReleaseTimeout()
		{
			return new TeslaGMRReleaseTimeout();
		}

		protected override HIAGestureRotate CreateDigitalRotateAdjustment(IAudiologyInstrument ai)
		{
			return new TeslaGestureDigitalRotate();
		}

		/// <summary>
		/// Feedback cancellation and the telephone-enabled adjustment depend only on device-type
		/// support.
		/// </summary>
		protected override HIAFeedbackCancellationAdjustment CreateFeedBackAdjustment(IAudiologyInstrument ai)
		{
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIAFeedbackCancellationAdjustment>(ai);
		}

		protected override HIATelephoneEnabledAdjustment CreateTelephoneEnabledAdjustment(IAudiologyInstrument ai)
		{
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIATelephoneEnabledAdjustment>(ai);
		}

		/// <summary>
		/// Frequency translation range is created only when the definition supports
		/// FrequencyTranslation.
		/// </summary>
		protected override HIAFrequencyTranslationRangeAdjustment CreateFrequencyTranslationRangeAdjustment(AudiologyInstrumentDefinition definition)
		{
			return definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation) ? new TeslaFrequencyTranslationRangeAdjustment() : null;
		}

		/// <summary>
		/// With CellPhoneEntertainmentDevice the returned object is the Opal-namespace enabled
		/// adjustment. Otherwise the result is null.
		/// </summary>
		protected override HIACellPhoneEntertainmentDeviceEnabledAdjustment CreateCpedEnabledAdjustment(IAudiologyInstrument ai)
		{
			return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.CellPhoneEntertainmentDevice) ? new OpalCellPhoneEntertainmentDeviceEnabledAdjustment() : null;
		}

		/// <summary>
		/// The phone alert enabled adjustment needs CellPhoneEntertainmentDevice first. Chimes then
		/// picks the Indicator type. The frequency and level factories further down do not check
		/// CellPhoneEntertainmentDevice.
		/// </summary>
		protected override HIAPhoneAlertIndicatorToneEnabled CreatePhoneAlertIndicatorToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.CellPhoneEntertainmentDevice))
			{
				if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
				{
					return CreateAdjustmentIfSupportedByCrosDeviceType<CellPhoneIndicatorEnabledAdjustment>(ai);
				}
				else
				{
					return CreateAdjustmentIfSupportedByCrosDeviceType<HIAPhoneAlertIndicatorToneEnabled>(ai);
				}
			}

			return null;
		}

		/// <summary>
		/// With chimes there is no memory-change alert, because per-memory cues come from
		/// MemoryIndicatorCueEnabledAdjustment. Without chimes an alert is always created, without
		/// device-type filtering.
		/// </summary>
		protected override HIAMemoryChangeBeepTonesAlert CreateMemoryChangeBeepToneAlert(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return null;
			}
			return new HIAMemoryChangeBeepTonesAlert();
		}

		/// <summary>
		/// Chimes chooses the cell phone indicator frequency type or the HIA phone alert type, and
		/// both are device-type filtered.
		/// </summary>
		protected override HIAPhoneAlertIndicatorToneFrequency CreatePhoneAlertIndicatorToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<CellPhoneIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIAPhoneAlertIndicatorToneFrequency>(ai);
			}
		}

		protected override HIAPhoneAlertIndicatorToneLevel CreatePhoneAlertIndicatorToneLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<CellPhoneIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIAPhoneAlertIndicatorToneLevel>(ai);
			}
		}

		/// <summary>
		/// With chimes, the memory-change beep frequency, level and enabled factories all return
		/// null. The per-memory indicator adjustments replace them. Without chimes the Tatra types
		/// are used.
		/// </summary>
		protected override HIAMemoryChangeBeepTonesFrequency CreateMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TatraMemoryChangeBeepTonesFrequency>(ai);
		}

		/// <summary>
		/// With chimes, the three telephone beep factories return null. Otherwise they defer to the
		/// base.
		/// </summary>
		protected override HIATelephoneBeepTonesLevelAdjustment CreateHIATelephoneBeepTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return null;
			}
			return base.CreateHIATelephoneBeepTonesLevelAdjustment(ai);
		}

		protected override HIAInstrumentAdjustmentBase CreateHIATelephoneBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return null;
			}
			return base.CreateHIATelephoneBeepTonesEnabledAdjustment(ai);
		}

		protected override HIATelephoneBeepTonesFrequencyAdjustment CreateHIATelephoneBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return null;
			}
			return base.CreateHIATelephoneBeepTonesFrequencyAdjustment(ai);
		}

		/// <summary>
		/// The four per-memory factories ignore the instrument argument and key each new adjustment
		/// only by the memory index. AddInformativeMemoryIndicators calls them once per base
		/// memory.
		/// </summary>
		protected MemoryIndicatorFrequencyAdjustment CreateMemoryIndicatorFrequency(IAudiologyInstrument ai, int memoryIndex)
		{
			return new MemoryIndicatorFrequencyAdjustment(memoryIndex);
		}

		protected MemoryIndicatorEnabledAdjustment CreateMemoryIndicatorEnabled(IAudiologyInstrument ai, int memoryIndex)
		{
			return new MemoryIndicatorEnabledAdjustment(memoryIndex);
		}

		protected MemoryIndicatorLevelAdjustment CreateMemoryIndicatorLevel(IAudiologyInstrument ai, int memoryIndex)
		{
			return new MemoryIndicatorLevelAdjustment(memoryIndex);
		}

		protected MemoryIndicatorCueEnabledAdjustment CreateMemoryIndicatorCue(IAudiologyInstrument ai, int memoryIndex)
		{
			return new MemoryIndicatorCueEnabledAdjustment(memoryIndex);
		}

		/// <summary>
		/// The multi-memory beep enabled adjustment is left out under chimes, matching the
		/// memory-change frequency and level factories.
		/// </summary>
		protected override HIAInstrumentAdjustmentBase CreateMultiMemBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TatraMemoryChangeBeepTonesEnabled>(ai);
		}

		protected override HIAMemoryChangeBeepTonesLevel CreateMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TatraMemoryChangeBeepTonesLevel>(ai);
		}

		/// <summary>
		/// The power-on alert is left out under chimes. The power-on enabled, frequency and level
		/// adjustments are still created, just as chime types.
		/// </summary>
		protected override HIAPowerOnBeepTonesAlert CreatePowerOnBeepToneAlert(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return null;
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<HIAPowerOnBeepTonesAlert>(ai);
		}

		/// <summary>
		/// Chimes chooses the power-on indicator type or the beep type. The indicator pass reads
		/// the result under the PowerOnBeepTonesEnabled key.
		/// </summary>
		protected override HIAPowerOnBeepTonesEnabledAdjustment CreatePowerOnBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<PowerOnIndicatorEnabledAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIAPowerOnBeepTonesEnabledAdjustment>(ai);
			}
		}

		protected override HIAPowerOnBeepTonesFrequencyAdjustment CreatePowerOnBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<PowerOnIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIAPowerOnBeepTonesFrequencyAdjustment>(ai);
			}
		}

		protected override HIAPowerOnBeepTonesLevelAdjustment CreatePowerOnBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<PowerOnIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIAPowerOnBeepTonesLevelAdjustment>(ai);
			}
		}

		/// <summary>
		/// The special-feature enabled, frequency and level factories use the chime Indicator types
		/// when the flag is set. The level uses the HIA unlock-beep type otherwise.
		/// </summary>
		protected override HIASpecialFeatureBeepToneEnabled CreateSpecialFeatureBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<SpecialFeatureIndicatorEnabledAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIASpecialFeatureBeepToneEnabled>(ai);
			}
		}

		protected override HIASpecialFeatureBeepToneFrequency CreateSpecialFeatureBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<SpecialFeatureIndicatorFrequencyAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIASpecialFeatureBeepToneFrequency>(ai);
			}
		}

		protected override HIASpecialFeatureUnlockBeepToneLevel CreateSpecialFeatureUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<SpecialFeatureIndicatorLevelAdjustment>(ai);
			}
			else
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIASpecialFeatureUnlockBeepToneLevel>(ai);
			}
		}

		/// <summary>
		/// The VC max, min and home factories return Indicator types under chimes. Without chimes,
		/// the enabled and level factories use the TopazTwo types and the frequency factories use
		/// Tesla types. All of them are device-type filtered.
		/// </summary>
		protected override HIAVCMaxBeepTonesEnabledAdjustment CreateVCMaxBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeMaxIndicatorEnabledAdjustment>(ai);
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TopazTwoVCMaxBeepTonesEnabledAdjustment>(ai);
		}

		protected override HIAVCMaxBeepTonesLevelAdjustment CreateVCMaxBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeMaxIndicatorLevelAdjustment>(ai);
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TopazTwoVCMaxBeepTonesLevelAdjustment>(ai);
		}

		protected override HIAVCMinBeepTonesEnabledAdjustment CreateVCMinBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeMinIndicatorEnabledAdjustment>(ai);
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TopazTwoVCMinBeepTonesEnabledAdjustment>(ai);
		}

		protected override HIAVCMinBeepTonesLevelAdjustment CreateVCMinBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeMinIndicatorLevelAdjustment>(ai);
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TopazTwoVCMinBeepTonesLevelAdjustment>(ai);
		}

		protected override HIAVolumeControlBeepTonesEnabledAdjustment CreateVCBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeHomeIndicatorEnabledAdjustment>(ai);
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TopazTwoVolumeControlBeepTonesEnabledAdjustment>(ai);
		}

		protected override HIAVolumeControlBeepTonesLevelAdjustment CreateVCBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeHomeIndicatorLevelAdjustment>(ai);
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TopazTwoVolumeControlBeepTonesLevelAdjustment>(ai);
		}

		/// <summary>
		/// Under chimes, VC max, min and home frequency use their Indicator types. Otherwise they
		/// use the Tesla frequency types rather than the TopazTwo ones used for enabled and level.
		/// </summary>
		protected override HIAVCMaxBeepTonesFrequencyAdjustment CreateVCMaxBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeMaxIndicatorFrequencyAdjustment>(ai);
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaVCMaxBeepTonesFrequencyAdjustment>(ai);
		}

		protected override HIAVCMinBeepTonesFrequencyAdjustment CreateVCMinBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeMinIndicatorFrequencyAdjustment>(ai);
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaVCMinBeepTonesFrequencyAdjustment>(ai);
		}

		protected override HIAVolumeControlBeepTonesFrequencyAdjustment CreateVCBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<VolumeHomeIndicatorFrequencyAdjustment>(ai);
			}
			return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaVolumeControlBeepTonesFrequencyAdjustment>(ai);
		}

		/// <summary>
		/// The three DTMF unlock factories return null for the catalog checked first. For any other
		/// catalog they exist only on HearingAidOnly devices. The device type is compared directly,
		/// not through the filter, so no name is ever recorded as unsupported here.
		/// </summary>
		protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if(ai.Definition.Catalog == Catalog.OurentaRic) return null;

			if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
			{
				if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
				{
					return new DTMFUnlockIndicatorFrequencyAdjustment();
				}
				else
				{
					return new HIADTMFUnlockBeepToneFrequency();
				}
			}
			return null;
		}

		/// <summary>
		/// DTMF unlock level uses the same catalog, device-type and chimes checks as the frequency
		/// factory above.
		/// </summary>
		protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.Catalog == Catalog.OurentaRic) return null;

			if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
			{
				if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
				{
					return new DTMFUnlockIndicatorLevelAdjustment();
				}
				else
				{
					return new HIADTMFUnlockBeepToneLevel();
				}
			}
			return null;
		}

		protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.Catalog == Catalog.OurentaRic) return null;

			if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
			{
				if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
				{
					return new DTMFUnlockIndicatorEnabledAdjustment();
				}
				else
				{
					return new HIADTMFUnlockBeepToneEnabled();
				}
			}
			return null;
		}

		/// <summary>
		/// The low battery alert is always created. Under chimes it becomes the cue-enabled type,
		/// which the chime low-battery indicator receives as its fourth argument.
		/// </summary>
		protected override HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return new LowBatteryCueEnabledAdjustment();
			}
			else
			{
				return new HIALowBatteryBeepTonesAlert();
			}
		}

		/// <summary>
		/// Under chimes, the three standby factories return the mute indicator types. Otherwise
		/// they defer to the base.
		/// </summary>
		protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return new MuteIndicatorEnabledAdjustment();
			}
			else
			{
				return base.CreateHIAStandbyBeepTonesEnabledAdjustment(ai);
			}
		}

		protected override HIAStandbyBeepTonesFrequencyAdjustment CreateHIAStandbyBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return new MuteIndicatorFrequencyAdjustment();
			}
			else
			{
				return base.CreateHIAStandbyBeepTonesFrequencyAdjustment(ai);
			}
		}

		protected override HIAStandbyBeepTonesLevelAdjustment CreateHIAStandbyBeepTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return new MuteIndicatorLevelAdjustment();
			}
			else
			{
				return base.CreateHIAStandbyBeepTonesLevelAdjustment(ai);
			}
		}

		/// <summary>
		/// Remote mic and mini mobile each need their feature through Has, and then device-type
		/// support.
		/// </summary>
		protected override HIARemoteMicEnabledAdjustment CreateRemoteMicEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Has(AudiologyFeature.RemoteMicrophone))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIARemoteMicEnabledAdjustment>(ai);
			}
			return null;
		}

		protected override HIAMiniMobileEnabledAdjustment CreateMiniMobileEnabledAdjustment(IAudiologyInstrument ai)
		{
			if (ai.Has(AudiologyFeature.MiniMobileCapable))
			{
				return CreateAdjustmentIfSupportedByCrosDeviceType<HIAMiniMobileEnabledAdjustment>(ai);
			}
			return null;
		}

		/// <summary>
		/// Not an override, and not virtual. Fill calls it only when the definition supports
		/// LightningAdapter.
		/// </summary>
		protected HIALightningAdapterEnabledAdjustment CreateLightningAdapterEnabledAdjustment(IAudiologyInstrument ai)
		{
			return new TeslaLightningAdapterEnabledAdjustment();
		}

		/// <summary>
		/// Default gain and OCL values come from the shared helper, which is given the two
		/// parameter identifiers this family uses for gain and occluded canal loudness.
		/// </summary>
		protected override Dictionary<string, double[]> GetDefaultGainAndOCLFromPC(HIAInstrument hiaInstrument, bool loadParameters, AudiologyInstrumentConfig audiologyInstrumentConfig, EngineeringInstrument engineeringInstrument)
		{
			return CommonAdjustmentFunctions.GetOCLAndGainValuesFromPC(hiaInstrument, loadParameters, audiologyInstrumentConfig, engineeringInstrument,
																		  ParamIdentifier.BiometricSoundSceaperGain, ParamIdentifier.OccludedCanalLoudnessGain);
		}

		/// <summary>
		/// Default compression thresholds are read through the shared helper. It is given this
		/// family's threshold parameter, the TK2 name, no memory environment, the base modelled
		/// memory type and index 0.
		/// </summary>
		protected override double[] GetDefaultCompressionThresholdFromPC(HIAInstrument hiaInstrument, bool loadParameters, AudiologyInstrumentConfig audiologyInstrumentConfig, EngineeringInstrument engineeringInstrument)
		{
			return CommonAdjustmentFunctions.GetThresholdValues(hiaInstrument, loadParameters, audiologyInstrumentConfig, engineeringInstrument,
																ParamIdentifierAcoustic.BiometricSoundSceaperCompressionThreshold, "TK2", MemoryEnvironment.None, MemoryTypeID.BaseMemoryModelled, 0);
		}

		/// <summary>
		/// Checks two system parameters against the instrument's own minimum and maximum for them.
		/// Either one out of range throws AudiologyException, with the current value in the
		/// message. Both bounds are inclusive, so a value equal to the minimum or the maximum
		/// passes.
		/// </summary>
		protected override void CheckParameters(HIAInstrument hiaInstrument)
		{

			EngineeringInstrument engInstr = hiaInstrument.EngineeringInstrument;
			// The logical System memory type is mapped to the engineering memory type that the
			// parameter reads and range lookups below use.
			Engineering.Firmware.Memory.MemoryTypeID memType = hiaInstrument.GetMemoryType(MemoryTypeID.System);

			if ((engInstr.GetParamValue(memType, ParamIdentifier.FBCIStimulusScalarLevel, 0) < hiaInstrument.GetMinValue(memType, ParamIdentifier.FBCIStimulusScalarLevel, 0))
				||
				(engInstr.GetParamValue(memType, ParamIdentifier.FBCIStimulusScalarLevel, 0) > hiaInstrument.GetMaxValue(memType, ParamIdentifier.FBCIStimulusScalarLevel, 0)))
				throw new AudiologyException("This instrument is starting in an invalid state.  FBCI Stimulus Scalar Level = " + engInstr.GetParamValue(memType, ParamIdentifier.FBCIStimulusScalarLevel, 0));

			// The number of memories is checked the same way as the stimulus scalar level. One
			// below the minimum or one above the maximum throws.
			if ((engInstr.GetParamValue(memType, ParamIdentifier.NumberOfMemories, 0) < hiaInstrument.GetMinValue(memType, ParamIdentifier.NumberOfMemories, 0))
				||
				(engInstr.GetParamValue(memType, ParamIdentifier.NumberOfMemories, 0) > hiaInstrument.GetMaxValue(memType, ParamIdentifier.NumberOfMemories, 0)))
				throw new AudiologyException("This instrument is starting in an invalid state.  Number of Memories = " + engInstr.GetParamValue(memType, ParamIdentifier.NumberOfMemories, 0));
		}

		/// <summary>
		/// Adds this family's adjustments before the base fills its own. The tinnitus set is added
		/// only with TinnitusBasicAT. The balance set is added unconditionally and is left to the
		/// device-type filter. The memory indicators decide for themselves through their own chimes
		/// check. The Lightning adjustment is added only with its feature.
		/// </summary>
		protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
		{
			// Do not add chime features/adjustments if Tinnitus not supported. 
			if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusBasicAT))
			{
				AddTinnitusIndicatorTonesAdjustments(audInst);
			}
			AddBalanceIndicatorToneAdjustments(audInst);
			AddInformativeMemoryIndicators(audInst);

			if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.LightningAdapter))
			{
				HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateLightningAdapterEnabledAdjustment(audInst), audInst);
			}

			// The base fill runs last, after every family-specific adjustment above has been
			// added.
			base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
		}

		/// <summary>
		/// Only applies to CROS/BiCROS devices. HearingAidOnly devices skip it entirely. The
		/// balance table is eleven steps from -5 to 5, reversed for a Receiver so that index 0
		/// holds 5 and index 10 holds -5.
		/// </summary>
		protected override void SetParametersForWhichNoAdjustmentWasCreated(HIAInstrument hiaInstrument)
		{
			if (hiaInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly)
			{
				var expectedTable = new[] { -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5 };
				if (hiaInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
				{
					expectedTable = Enumerable.Reverse(expectedTable).ToArray();
				}

				// GetParamDefinition on the last dimension makes sure FW release actually has this parameter, actually balanceTableLength
				if (hiaInstrument.GetParamDefinition(MemoryTypeID.PublicSystem, ParamIdentifier.BalanceControlTable, expectedTable.Length - 1) != null)
				{
					// Each of the eleven entries is written by index through SetParamValue, with
					// its last argument false.
					for (int i = 0; i < expectedTable.Length; i++)
					{
						hiaInstrument.SetParamValue(MemoryTypeID.PublicSystem, ParamIdentifier.BalanceControlTable, i, expectedTable[i], false);
					}
				}
				else
				{
					// When the last index has no parameter definition, nothing is written and only
					// an error is logged. Instrument construction continues.
					HIAInstrumentBuilder.m_log.Error("EEPROM_SystemPublic:BalanceControlTable parameter missing. Using an old Tesla development firmware before 4.0.3.1?");
				}
			}
		}

		/// <summary>
		/// Without InformativeMemoryChimes this returns at once. Otherwise it adds four adjustments
		/// (enabled, frequency, level, cue) for each base memory, keyed by that memory's index.
		/// Memory indicators in AddIndicatorManagers look these up by name.
		/// </summary>
		private void AddInformativeMemoryIndicators(HIAInstrument ai)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeMemoryChimes))
			{
				return;
			}
			foreach (IMemory memory in ai.BaseMemories)
			{
				HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateMemoryIndicatorEnabled(ai, memory.MemoryIndex), ai);
				HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateMemoryIndicatorFrequency(ai, memory.MemoryIndex), ai);
				HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateMemoryIndicatorLevel(ai, memory.MemoryIndex), ai);
				HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateMemoryIndicatorCue(ai, memory.MemoryIndex), ai);
			}
		}

		/// <summary>
		/// Adds the home, min, max and step trios in that order. Each level adjustment goes in with
		/// an extra true flag that the enabled and frequency adjustments do not get. Each factory
		/// may return null through the device-type filter.
		/// </summary>
		private void AddTinnitusIndicatorTonesAdjustments(HIAInstrument ai)
		{
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusHomeIndicatorTonesEnabledAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusHomeIndicatorTonesFrequencyAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusHomeIndicatorTonesLevelAdjustment(ai), ai, true);

			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusMinIndicatorTonesEnabledAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusMinIndicatorTonesFrequencyAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusMinIndicatorTonesLevelAdjustment(ai), ai, true);

			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusMaxIndicatorTonesEnabledAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusMaxIndicatorTonesFrequencyAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusMaxIndicatorTonesLevelAdjustment(ai), ai, true);

			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusStepIndicatorTonesEnabledAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusStepIndicatorTonesFrequencyAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTinnitusStepIndicatorTonesLevelAdjustment(ai), ai, true);
		}

		/// <summary>
		/// Adds the balance trios in the order home, min, max, step. This is the only place the
		/// balance factories are called, so overriding one of them changes what this method adds.
		/// </summary>
		private void AddBalanceIndicatorToneAdjustments(HIAInstrument ai)
		{
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceHomeIndicatorTonesEnabledAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceHomeIndicatorTonesFrequencyAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceHomeIndicatorTonesLevelAdjustment(ai), ai, true);

			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceMinIndicatorTonesEnabledAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceMinIndicatorTonesFrequencyAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceMinIndicatorTonesLevelAdjustment(ai), ai, true);

			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceMaxIndicatorTonesEnabledAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceMaxIndicatorTonesFrequencyAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceMaxIndicatorTonesLevelAdjustment(ai), ai, true);

			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceStepIndicatorTonesEnabledAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceStepIndicatorTonesFrequencyAdjustment(ai), ai);
			HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateBalanceStepIndicatorTonesLevelAdjustment(ai), ai, true);
		}

		/// <summary>
		/// Builds the adjustment through the given function and keeps it only if it is non-null and
		/// its SupportedCrosDeviceTypes is non-null and contains the instrument's device type. For
		/// example, a list holding only Receiver on a HearingAidOnly device returns null and
		/// records the adjustment's name.
		/// </summary>
		public static T CreateAdjustmentIfSupportedByCrosDeviceType<T>(IAudiologyInstrument ai, Func<IAudiologyInstrument, T> createAdjustment) where T : class, ICrosBiCrosAdjustment
		{
			var adjustment = createAdjustment(ai);

			bool supported = adjustment != null && adjustment.SupportedCrosDeviceTypes != null && adjustment.SupportedCrosDeviceTypes.Contains(ai.CrosBiCrosDeviceType);

			// A null from the factory is not recorded. A rejected adjustment's name is added to
			// the unsupported keys only once, even when several factories reject the same name.
			if (!supported && adjustment != null && !ai.HasUnsupportedAdjustmentKey(((IAdjustment)adjustment).Name))
			{
				ai.AddUnsupportedAdjustmentKey(((IAdjustment)adjustment).Name);
			}
			// Because T is a class, default(T) is null, so a rejected adjustment comes back as
			// null, just as a feature-gated factory's does.
			return supported
				? adjustment
				: default(T);
		}

		/// <summary>
		/// Convenience overload for types with a parameterless constructor. It creates a new T and
		/// applies the same device-type filter and name recording.
		/// </summary>
		public static T CreateAdjustmentIfSupportedByCrosDeviceType<T>(IAudiologyInstrument ai)
			where T : class, ICrosBiCrosAdjustment, new()
		{
			return CreateAdjustmentIfSupportedByCrosDeviceType(ai, instr => new T());
		}
	}
}
