/*
 * Provides five tier variants of the Quail instrument: low end, entry level, mid level, high end
 * and flagship. Each variant is a builder derived from the matching Pig builder, paired with a
 * taper lookup derived from the matching Pig lookup. The builders swap in Hopper instrument and
 * memory objects and Hopper monaural noise reduction. They return null for the BNR enabled
 * adjustment and for the three DTMF unlock beep tone adjustments. Each lookup replaces two MNR Ch1
 * tapers with its own step table, throws ArgumentException for BNR names, and passes every other
 * name to its Pig base. These classes add no fields of their own.
 */
using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Dormerex.Audiology.InstrumentBase.Hopper;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Quail
{
	/// <summary>
	/// Entry-level builder: keeps the Pig entry-level construction and overrides only the factory
	/// hooks below, so anything not overridden here comes from PigEntryLevelInstrumentBuilder.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class QuailEntryLevelInstrumentBuilder : PigEntryLevelInstrumentBuilder
	{
		/// <summary>
		/// The instrument object is a HopperInstrument built from the given definition, not the Pig
		/// tier's own instrument type.
		/// </summary>
		protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
		{
			return new HopperInstrument(definition);
		}

		/// <summary>
		/// The instrument argument is ignored; every call returns a fresh, parameterless
		/// HopperMemory.
		/// </summary>
		protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
		{
			return new HopperMemory();
		}

		/// <summary>
		/// Returns a new lookup on each call, so callers do not share one lookup instance; the
		/// lookup type must stay the entry-level one so tapers match this tier.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new QuailEntryLevelTaperLookup();
		}

		/// <summary>
		/// Reads ai.Definition, so ai must not be null; the adjustment exists only when the
		/// definition reports MonauralNoiseReduction support, otherwise the hook yields null.
		/// </summary>
		protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
			{
				return null;
			}
			return new HopperMonauralNoiseReductionAdjustment(ai);
		}

		/// <summary>
		/// Takes no instrument, so the same adjustment type is produced whatever the definition
		/// says about MNR support.
		/// </summary>
		protected override HIAExpansionAdjustment CreateQuietGainReduction()
		{
			return new TeslaQuietGainReductionWithMnrSupportAdjustment();
		}

		/// <summary>
		/// Always null: this tier has no BNR enabled adjustment, matching the lookup below, which
		/// throws for BNR taper names.
		/// </summary>
		protected override BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		/// <summary>
		/// This hook and the next two return null, so none of the three DTMF unlock beep tone
		/// adjustments is created for this tier.
		/// </summary>
		protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
	}

	/// <summary>
	/// Entry-level tapers: overrides two MNR Ch1 tables, blocks BNR names, and delegates the rest
	/// to PigEntryLevelTaperLookup.
	/// </summary>
	public class QuailEntryLevelTaperLookup : PigEntryLevelTaperLookup
	{
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			// The switch uses exact, case-sensitive string matching, so a name that differs only
			// in case skips these cases and goes to the base lookup.
			switch (adjustmentName)
			{
			// Two steps, 0 and -2. For each index, the slope table below holds -0.2 times this
			// value, so index 1 pairs -2 with 0.4.
			case "MNR_AHL_MaxAttnBelowTk_Ch1":
				return new Taper(new double[]
				{
					0.0,
					-2.0
				});
			case "MNR_AHL_SlopeBelowTk_Ch1":
				return new Taper(new double[]
				{
					0.0,
					0.4
				});
			// Every name in this group throws before the base lookup is consulted, so the Pig
			// tapers for these names can never be reached through this class.
			case "BNREnabled":
			case "BNR_AHL_MaxAttnAboveTk":
			case "BNR_AHL_SlopeAboveTk":
			case "BNR_GainTaylorSlope":
			case "BNR_AHL_MaxAttnBelowTk_Ch0":
			case "BNR_AHL_MaxAttnBelowTk_Ch1":
			case "BNR_AHL_SlopeBelowTk_Ch0":
			case "BNR_AHL_SlopeBelowTk_Ch1":
			case "BNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
			case "BNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
			case "BNR_AHL_SlopeBelowTk_Ch0_telecoil":
			case "BNR_AHL_SlopeBelowTk_Ch1_telecoil":
			case "BNR_AHL_MaxAttnBelowTk_Ch0_music":
			case "BNR_AHL_MaxAttnBelowTk_Ch1_music":
			case "BNR_AHL_SlopeBelowTk_Ch0_music":
			case "BNR_AHL_SlopeBelowTk_Ch1_music":
				// The second ArgumentException argument is the parameter name, so the rejected
				// adjustment name appears as ParamName rather than in the message text.
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			default:
				// All names not matched above, including MNR names other than the two Ch1 tapers,
				// resolve through the Pig entry-level lookup.
				return base.GetAdjustmentTaper(adjustmentName);
			}
		}

		/// <summary>
		/// The inherited performanceStringTable is checked first, so an entry there is returned
		/// even for a name the BNR check below would reject.
		/// </summary>
		public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
		{
			if (performanceStringTable.ContainsKey(adjustmentName))
			{
				return performanceStringTable[adjustmentName];
			}
			_ = new string[taperForThisAdjustment.Count];
			// The name compared here, BinauralNoiseReductionEnabled, is a different string from
			// BNREnabled in the taper switch; each method rejects only its own spelling.
			if (adjustmentName == "BinauralNoiseReductionEnabled")
			{
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			}
			return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
		}

		/// <summary>
		/// Only these two indexed-value names are refused; every other indexed taper comes from the
		/// Pig entry-level lookup unchanged.
		/// </summary>
		public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
		{
			if (adjustmentName == "BNR_SNROffsetdB" || adjustmentName == "BNR_GainRuleMaxAttendB")
			{
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			}
			return base.GetAdjustmentIndexedValueTaper(adjustmentName);
		}
	}

	/// <summary>
	/// Flagship builder: it has the same hooks as the entry-level builder but derives from
	/// PigFlagshipInstrumentBuilder and supplies the flagship lookup.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class QuailFlagshipInstrumentBuilder : PigFlagshipInstrumentBuilder
	{
		protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
		{
			return new HopperInstrument(definition);
		}

		protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
		{
			return new HopperMemory();
		}

		/// <summary>
		/// A new QuailFlagshipTaperLookup on every call; its five-step MNR tables are the longest
		/// in this file.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new QuailFlagshipTaperLookup();
		}

		/// <summary>
		/// Null unless the definition supports MonauralNoiseReduction; ai and its Definition must
		/// be non-null for the check to run.
		/// </summary>
		protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
			{
				return null;
			}
			return new HopperMonauralNoiseReductionAdjustment(ai);
		}

		protected override HIAExpansionAdjustment CreateQuietGainReduction()
		{
			return new TeslaQuietGainReductionWithMnrSupportAdjustment();
		}

		/// <summary>
		/// BNR enabled and the DTMF unlock beep tone hooks below all return null for the flagship
		/// tier as well.
		/// </summary>
		protected override BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
	}

	/// <summary>
	/// Flagship tapers: the BNR rejection lists match the other tiers exactly; only the MNR Ch1
	/// step tables differ.
	/// </summary>
	public class QuailFlagshipTaperLookup : PigFlagshipTaperLookup
	{
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			switch (adjustmentName)
			{
			// Five entries, with -4 repeated at indexes 2 and 3, so two adjacent steps give the
			// same value. Index 4 gives -6, and the slope table has 1.2 there (-0.2 × -6).
			case "MNR_AHL_MaxAttnBelowTk_Ch1":
				return new Taper(new double[]
				{
					0.0,
					-2.0,
					-4.0,
					-4.0,
					-6.0
				});
			// It keeps the same five-entry length as the attenuation table, with 0.8 repeated at
			// indexes 2 and 3 to mirror the repeated -4.
			case "MNR_AHL_SlopeBelowTk_Ch1":
				return new Taper(new double[]
				{
					0.0,
					0.4,
					0.8,
					0.8,
					1.2
				});
			// Any of these sixteen names throws ArgumentException instead of returning a taper.
			case "BNREnabled":
			case "BNR_AHL_MaxAttnAboveTk":
			case "BNR_AHL_SlopeAboveTk":
			case "BNR_GainTaylorSlope":
			case "BNR_AHL_MaxAttnBelowTk_Ch0":
			case "BNR_AHL_MaxAttnBelowTk_Ch1":
			case "BNR_AHL_SlopeBelowTk_Ch0":
			case "BNR_AHL_SlopeBelowTk_Ch1":
			case "BNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
			case "BNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
			case "BNR_AHL_SlopeBelowTk_Ch0_telecoil":
			case "BNR_AHL_SlopeBelowTk_Ch1_telecoil":
			case "BNR_AHL_MaxAttnBelowTk_Ch0_music":
			case "BNR_AHL_MaxAttnBelowTk_Ch1_music":
			case "BNR_AHL_SlopeBelowTk_Ch0_music":
			case "BNR_AHL_SlopeBelowTk_Ch1_music":
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			default:
				return base.GetAdjustmentTaper(adjustmentName);
			}
		}

		/// <summary>
		/// It checks the table first, then the BNR name, and only then the Pig flagship base; this
		/// order matches every other tier.
		/// </summary>
		public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
		{
			if (performanceStringTable.ContainsKey(adjustmentName))
			{
				return performanceStringTable[adjustmentName];
			}
			_ = new string[taperForThisAdjustment.Count];
			if (adjustmentName == "BinauralNoiseReductionEnabled")
			{
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			}
			return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
		}

		/// <summary>
		/// BNR_SNROffsetdB and BNR_GainRuleMaxAttendB throw; other names reach
		/// PigFlagshipTaperLookup.
		/// </summary>
		public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
		{
			if (adjustmentName == "BNR_SNROffsetdB" || adjustmentName == "BNR_GainRuleMaxAttendB")
			{
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			}
			return base.GetAdjustmentIndexedValueTaper(adjustmentName);
		}
	}

	/// <summary>
	/// High-end builder: it derives from PigHighEndInstrumentBuilder and overrides the same hooks
	/// with the same Hopper types.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class QuailHighEndInstrumentBuilder : PigHighEndInstrumentBuilder
	{
		protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
		{
			return new HopperInstrument(definition);
		}

		protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
		{
			return new HopperMemory();
		}

		/// <summary>
		/// Pairs this builder with QuailHighEndTaperLookup, whose MNR tables have three steps.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new QuailHighEndTaperLookup();
		}

		/// <summary>
		/// Same feature gate as the other tiers: null when the definition lacks
		/// MonauralNoiseReduction.
		/// </summary>
		protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
			{
				return null;
			}
			return new HopperMonauralNoiseReductionAdjustment(ai);
		}

		protected override HIAExpansionAdjustment CreateQuietGainReduction()
		{
			return new TeslaQuietGainReductionWithMnrSupportAdjustment();
		}

		/// <summary>
		/// No BNR enabled adjustment and no DTMF unlock beep tone adjustments are created for this
		/// tier.
		/// </summary>
		protected override BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
	}

	/// <summary>
	/// High-end tapers override the MNR Ch1 pair and reject BNR names before falling back to
	/// PigHighEndTaperLookup.
	/// </summary>
	public class QuailHighEndTaperLookup : PigHighEndTaperLookup
	{
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			switch (adjustmentName)
			{
			// Three steps, 0, -2 and -4, with slopes 0, 0.4 and 0.8; index 2 gives -4 with 0.8.
			case "MNR_AHL_MaxAttnBelowTk_Ch1":
				return new Taper(new double[]
				{
					0.0,
					-2.0,
					-4.0
				});
			case "MNR_AHL_SlopeBelowTk_Ch1":
				return new Taper(new double[]
				{
					0.0,
					0.4,
					0.8
				});
			case "BNREnabled":
			case "BNR_AHL_MaxAttnAboveTk":
			case "BNR_AHL_SlopeAboveTk":
			case "BNR_GainTaylorSlope":
			case "BNR_AHL_MaxAttnBelowTk_Ch0":
			case "BNR_AHL_MaxAttnBelowTk_Ch1":
			case "BNR_AHL_SlopeBelowTk_Ch0":
			case "BNR_AHL_SlopeBelowTk_Ch1":
			case "BNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
			case "BNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
			case "BNR_AHL_SlopeBelowTk_Ch0_telecoil":
			case "BNR_AHL_SlopeBelowTk_Ch1_telecoil":
			case "BNR_AHL_MaxAttnBelowTk_Ch0_music":
			case "BNR_AHL_MaxAttnBelowTk_Ch1_music":
			case "BNR_AHL_SlopeBelowTk_Ch0_music":
			case "BNR_AHL_SlopeBelowTk_Ch1_music":
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			default:
				return base.GetAdjustmentTaper(adjustmentName);
			}
		}

		/// <summary>
		/// A performance-string table hit returns early; otherwise BinauralNoiseReductionEnabled
		/// throws and anything else goes to the base.
		/// </summary>
		public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
		{
			if (performanceStringTable.ContainsKey(adjustmentName))
			{
				return performanceStringTable[adjustmentName];
			}
			_ = new string[taperForThisAdjustment.Count];
			if (adjustmentName == "BinauralNoiseReductionEnabled")
			{
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			}
			return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
		}

		/// <summary>
		/// Rejects the same two BNR indexed-value names as the other tiers.
		/// </summary>
		public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
		{
			if (adjustmentName == "BNR_SNROffsetdB" || adjustmentName == "BNR_GainRuleMaxAttendB")
			{
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			}
			return base.GetAdjustmentIndexedValueTaper(adjustmentName);
		}
	}

	/// <summary>
	/// Low-end builder: it derives from PigLowEndInstrumentBuilder with the same Hopper instrument,
	/// memory and MNR overrides.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class QuailLowEndInstrumentBuilder : PigLowEndInstrumentBuilder
	{
		protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
		{
			return new HopperInstrument(definition);
		}

		protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
		{
			return new HopperMemory();
		}

		/// <summary>
		/// Returns a fresh QuailLowEndTaperLookup per call.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new QuailLowEndTaperLookup();
		}

		/// <summary>
		/// ai.Definition decides whether the Hopper MNR adjustment is built or null is returned.
		/// </summary>
		protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
			{
				return null;
			}
			return new HopperMonauralNoiseReductionAdjustment(ai);
		}

		protected override HIAExpansionAdjustment CreateQuietGainReduction()
		{
			return new TeslaQuietGainReductionWithMnrSupportAdjustment();
		}

		/// <summary>
		/// This hook and the three DTMF hooks below return null unconditionally.
		/// </summary>
		protected override BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
	}

	/// <summary>
	/// Low-end tapers: the MNR tables equal the entry-level ones, two steps each.
	/// </summary>
	public class QuailLowEndTaperLookup : PigLowEndTaperLookup
	{
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			switch (adjustmentName)
			{
			// Values 0 and -2, the same as entry level; changing one tier does not affect the
			// other, because each class holds its own array.
			case "MNR_AHL_MaxAttnBelowTk_Ch1":
				return new Taper(new double[]
				{
					0.0,
					-2.0
				});
			case "MNR_AHL_SlopeBelowTk_Ch1":
				return new Taper(new double[]
				{
					0.0,
					0.4
				});
			case "BNREnabled":
			case "BNR_AHL_MaxAttnAboveTk":
			case "BNR_AHL_SlopeAboveTk":
			case "BNR_GainTaylorSlope":
			case "BNR_AHL_MaxAttnBelowTk_Ch0":
			case "BNR_AHL_MaxAttnBelowTk_Ch1":
			case "BNR_AHL_SlopeBelowTk_Ch0":
			case "BNR_AHL_SlopeBelowTk_Ch1":
			case "BNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
			case "BNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
			case "BNR_AHL_SlopeBelowTk_Ch0_telecoil":
			case "BNR_AHL_SlopeBelowTk_Ch1_telecoil":
			case "BNR_AHL_MaxAttnBelowTk_Ch0_music":
			case "BNR_AHL_MaxAttnBelowTk_Ch1_music":
			case "BNR_AHL_SlopeBelowTk_Ch0_music":
			case "BNR_AHL_SlopeBelowTk_Ch1_music":
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			default:
				return base.GetAdjustmentTaper(adjustmentName);
			}
		}

		/// <summary>
		/// Same order as the other tiers: table lookup, BNR name check, then PigLowEndTaperLookup.
		/// </summary>
		public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
		{
			if (performanceStringTable.ContainsKey(adjustmentName))
			{
				return performanceStringTable[adjustmentName];
			}
			_ = new string[taperForThisAdjustment.Count];
			if (adjustmentName == "BinauralNoiseReductionEnabled")
			{
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			}
			return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
		}

		/// <summary>
		/// Throws for the two BNR indexed names and otherwise delegates.
		/// </summary>
		public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
		{
			if (adjustmentName == "BNR_SNROffsetdB" || adjustmentName == "BNR_GainRuleMaxAttendB")
			{
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			}
			return base.GetAdjustmentIndexedValueTaper(adjustmentName);
		}
	}

	/// <summary>
	/// Mid-level builder: it derives from PigMidLevelInstrumentBuilder and repeats the Hopper and
	/// null-returning overrides.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class QuailMidLevelInstrumentBuilder : PigMidLevelInstrumentBuilder
	{
		protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
		{
			return new HopperInstrument(definition);
		}

		protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
		{
			return new HopperMemory();
		}

		/// <summary>
		/// Supplies QuailMidLevelTaperLookup, which has a two-step MNR table that skips straight to
		/// -4.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new QuailMidLevelTaperLookup();
		}

		/// <summary>
		/// The MNR adjustment is built only for definitions supporting MonauralNoiseReduction.
		/// </summary>
		protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
		{
			if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
			{
				return null;
			}
			return new HopperMonauralNoiseReductionAdjustment(ai);
		}

		protected override HIAExpansionAdjustment CreateQuietGainReduction()
		{
			return new TeslaQuietGainReductionWithMnrSupportAdjustment();
		}

		/// <summary>
		/// BNR enabled and the DTMF unlock beep tone adjustments are not created for mid level.
		/// </summary>
		protected override BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
	}

	/// <summary>
	/// Mid-level tapers override the MNR Ch1 pair, block BNR names, and delegate everything else to
	/// PigMidLevelTaperLookup.
	/// </summary>
	public class QuailMidLevelTaperLookup : PigMidLevelTaperLookup
	{
		public override Taper GetAdjustmentTaper(string adjustmentName)
		{
			switch (adjustmentName)
			{
			// Two steps but a larger second step than low or entry level: index 1 is -4, not -2.
			case "MNR_AHL_MaxAttnBelowTk_Ch1":
				return new Taper(new double[]
				{
					0.0,
					-4.0
				});
			// Index 1 slope is 0.8, which is -0.2 × -4, so the pairing holds here too.
			case "MNR_AHL_SlopeBelowTk_Ch1":
				return new Taper(new double[]
				{
					0.0,
					0.8
				});
			case "BNREnabled":
			case "BNR_AHL_MaxAttnAboveTk":
			case "BNR_AHL_SlopeAboveTk":
			case "BNR_GainTaylorSlope":
			case "BNR_AHL_MaxAttnBelowTk_Ch0":
			case "BNR_AHL_MaxAttnBelowTk_Ch1":
			case "BNR_AHL_SlopeBelowTk_Ch0":
			case "BNR_AHL_SlopeBelowTk_Ch1":
			case "BNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
			case "BNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
			case "BNR_AHL_SlopeBelowTk_Ch0_telecoil":
			case "BNR_AHL_SlopeBelowTk_Ch1_telecoil":
			case "BNR_AHL_MaxAttnBelowTk_Ch0_music":
			case "BNR_AHL_MaxAttnBelowTk_Ch1_music":
			case "BNR_AHL_SlopeBelowTk_Ch0_music":
			case "BNR_AHL_SlopeBelowTk_Ch1_music":
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			default:
				return base.GetAdjustmentTaper(adjustmentName);
			}
		}

		/// <summary>
		/// The performance-string table wins first; BinauralNoiseReductionEnabled is refused next;
		/// the base handles the rest.
		/// </summary>
		public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
		{
			if (performanceStringTable.ContainsKey(adjustmentName))
			{
				return performanceStringTable[adjustmentName];
			}
			_ = new string[taperForThisAdjustment.Count];
			if (adjustmentName == "BinauralNoiseReductionEnabled")
			{
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			}
			return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
		}

		/// <summary>
		/// The last tier also rejects only BNR_SNROffsetdB and BNR_GainRuleMaxAttendB among indexed
		/// tapers.
		/// </summary>
		public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
		{
			if (adjustmentName == "BNR_SNROffsetdB" || adjustmentName == "BNR_GainRuleMaxAttendB")
			{
				throw new ArgumentException("BNR is not supported for this device", adjustmentName);
			}
			return base.GetAdjustmentIndexedValueTaper(adjustmentName);
		}
	}
}
