/*
 * Adds missing memories to an HIAInstrument and brings all of its memories back into step after
 * their adjustments are read. ReflectAllMemoryAdjustments is the entry point. For a blank aid
 * whose identity record is version 1.3 or later, it first creates the missing memories and seeds
 * them with product-catalog defaults taken from memory 0. It then reflects each memory, collects
 * the memory-synchronizing adjustments and desynchronizes them, syncs environments, names,
 * thresholds and telephone settings, and finally resynchronizes them. The remaining members are
 * virtual factories and properties that subclasses override; the defaults here build a plain
 * instance, return null, or check an instrument feature first.
 */
using log4net;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
	public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
	{
		#region Private methods

		/// <summary>
		/// Asks the named instrument-level adjustment, if the instrument has one, to recompute its
		/// position from its parameters; the trusted flag is passed through unchanged.
		/// </summary>
		private static void SyncAdjustmentPositionWithParameters(string adjustmentName, HIAInstrument hiaInstrument, bool trusted)
		{
			if (hiaInstrument.Adjustments[adjustmentName] != null)
			{
				(hiaInstrument.Adjustments[adjustmentName] as HIAAdjustmentBase).SyncPositionWithParameters(trusted);
			}
		}

		#region Manufacturing MultiMemory
		/// <summary>
		/// Copies the same catalog OCL and FOG OCL arrays into the MaxOutput adjustment of every
		/// HIAChannel in the memory; OfType skips channels of other types, and channels without
		/// MaxOutput are left alone.
		/// </summary>
		private static void FillAllMaxOutputAdjustmentsWithValues(IMemory mem, double[] defaultOCLValuesFromProductCatalog, double[] defaultFOGOCLValuesFromProductCatalog)
		{
			foreach (var chan in mem.Channels.OfType<HIAChannel>())
			{
				if (chan.Adjustments["MaxOutput"] != null)
				{
					((HIAMaxOutputAdjustment)chan.Adjustments["MaxOutput"]).SetMaxOutputValuesPerChannel(defaultOCLValuesFromProductCatalog, defaultFOGOCLValuesFromProductCatalog);
				}
			}
		}
		/// <summary>
		/// Gives one compression-threshold array to both the memory-level QuietGainReduction
		/// adjustment and each HIAChannel's LowThreshold adjustment, so both start from identical
		/// catalog values.
		/// </summary>
		private static void FillAllCompressionThresholdAdjustmentsWithValues(IMemory mem, double[] defaultCompressionValuesFromProductCatalog)
		{
			if (mem.Adjustments["QuietGainReduction"] != null)
			{
				((HIAQuietGainReductionAdjustment)mem.Adjustments["QuietGainReduction"]).SetCompressionThresholdValuesPerChannel(defaultCompressionValuesFromProductCatalog);
			}

			foreach (var chan in mem.Channels.OfType<HIAChannel>())
			{
				if (chan.Adjustments["LowThreshold"] != null)
				{
					((HIALowThresholdAdjustment)chan.Adjustments["LowThreshold"]).SetCompressionThresholdValuesPerChannel(defaultCompressionValuesFromProductCatalog);
				}
			}
		}

		/// <summary>
		/// Hands the catalog voice OCL values to the instrument-level WidebandOCLPlusEnabled
		/// adjustment; an instrument without that adjustment is not changed.
		/// </summary>
		private static void FillOclPlusAdjustmentWithValues(HIAInstrument hiaInstrument, double[] defaultVOIOCLValuesFromPC)
		{
			if (hiaInstrument.Adjustments["WidebandOCLPlusEnabled"] != null)
			{
				((HIAOCLPlusEnabledAdjustment)hiaInstrument.Adjustments["WidebandOCLPlusEnabled"]).SetMaxVoiceOclValues(defaultVOIOCLValuesFromPC);
			}
		}

		/// <summary>
		/// Adds memories until the count matches NumberOfMemories(true). Catalog defaults are read
		/// once from memory 0, channel 0, and reused for every new memory. That channel must carry
		/// MaxOutput and GLoud adjustments, because those two are read without a null check.
		/// </summary>
		private static void CreateMemoriesForManufacturing(HIAInstrument hiaInstrument)
		{
			int numberOfMemoriesTarget = hiaInstrument.NumberOfMemories(true);
			// Example: a target of 4 with 1 existing base memory gives 3 memories to add; a target
			// at or below the current count gives zero or less, so nothing is built.
			int numberOfMemoriesMissing = numberOfMemoriesTarget - hiaInstrument.BaseMemories.Count();
			if (numberOfMemoriesMissing > 0)
			{
				HIAInstrumentBuilder builder = hiaInstrument.InstrumentBuilder;
				double[] defaultCompressionThresholds = null;
				// LowThreshold on the first channel is tried first; the memory-level
				// QuietGainReduction below is used only when this yields no array.
				if (hiaInstrument.Memories[0].Channels[0].Adjustments["LowThreshold"] != null)
				{
					defaultCompressionThresholds = ((HIALowThresholdAdjustment)hiaInstrument.Memories[0].Channels[0].Adjustments["LowThreshold"]).DefaultCompressionThresholdsValuesFromProductCatalog;
				}
				//check LowLevelProcessing's QuietGainReduction if set default values. Master switch is Quietgainreduction values so use that if possible.
				if (defaultCompressionThresholds == null)
				{
					var adjustment = hiaInstrument.Memories[0].Adjustments["QuietGainReduction"];
					if (adjustment != null)
					{
						defaultCompressionThresholds = ((HIAQuietGainReductionAdjustment)adjustment).DefaultCompressionThresholdsValuesFromProductCatalog;
					}
				}

				// The OCL, FOG OCL and max-gain arrays may each be null, and each fill step below
				// is skipped on its own when its array is null.
				double[] defaultOCLs = ((HIAMaxOutputAdjustment)hiaInstrument.Memories[0].Channels[0].Adjustments["MaxOutput"]).DefaultOCLValuesFromProductCatalog;
				double[] fogOCLs = ((HIAMaxOutputAdjustment)hiaInstrument.Memories[0].Channels[0].Adjustments["MaxOutput"]).FOGOCLValuesFromProductCatalog;
				double[] defaultMaxGains = ((HIAChannelAdjustmentBase)hiaInstrument.Memories[0].Channels[0].Adjustments["GLoud"]).DefaultMaxGainValuesFromProductCatalog;

				while (numberOfMemoriesMissing > 0)
				{
					// Decrementing at the top of the loop makes it run exactly as many times as
					// memories were missing.
					numberOfMemoriesMissing--;
					//find first unused memory	
					int indexOfMemoryToAdd = System.Linq.Enumerable.Range(0, 10).First(mi => hiaInstrument.GetMemory(mi) == null);
					// Builds the memory from the instrument's configuration at the chosen index,
					// with the three flags passed as false, false, true.
					IMemory memToAdd = builder.CreateMemoryAndFill(hiaInstrument.Definition.AudiologyInstrumentConfig, hiaInstrument, indexOfMemoryToAdd, false, false, true);
					// The memory must be in the collection before the next pass, or GetMemory
					// would report the same index as free again.
					hiaInstrument.Memories.Add(memToAdd);
					if (defaultOCLs != null)
					{
						// The FOG OCL array is passed even if it is null; only the default OCL
						// array is checked.
						FillAllMaxOutputAdjustmentsWithValues(memToAdd, defaultOCLs, fogOCLs);
					}
					if (defaultMaxGains != null)
					{
						// Unlike the other two fills, this one is an instance method, called on
						// the instrument's own builder.
						builder.FillAllMaxGainAdjustmentsWithGainAtCompThresholdValues(memToAdd, defaultMaxGains);
					}
					if (defaultCompressionThresholds != null)
					{
						FillAllCompressionThresholdAdjustmentsWithValues(memToAdd, defaultCompressionThresholds); //default compression values from pc at this time, are the same for diriona, rad, and jag.
					}
				}
			}
		}

		#endregion Manufacturing MultiMemory

		/// <summary>
		/// trusted goes into each memory reflection and into the telephone sync. isTestMode skips
		/// the threshold update and the noise-reduction sync, but not the AHL offset update. Steps
		/// run in a fixed order: top-up, reflect, desynchronize, environments, names, per-memory
		/// updates, resynchronize.
		/// </summary>
		internal static void ReflectAllMemoryAdjustments(HIAInstrument hiaInstrument, bool trusted, bool isTestMode = false)
		{
			var idmda = (IAudiologyIdentityMdaV1)hiaInstrument.IdentityMDA;
			// The manufacturing top-up runs only when all three hold: an identity record exists,
			// its version is at least 1.3, and the aid state is blank.
			if (idmda != null && idmda.IsMinimumVersion(1, 3) && idmda.AidState == AidStateEnum.AidStateBlank)
			{
				CreateMemoriesForManufacturing(hiaInstrument);
			}
			foreach (var mem in hiaInstrument.GetAllMemories())
			{
				// Each memory is reflected with the third argument false, whereas the
				// single-memory overload passes true.
				HIAInstrumentBuilder.ReflectMemoryAdjustments(mem, trusted, false, isTestMode);
			}
			// Both DesynchronizeMemories and ProcessMemoriesSynchronized are called in the order
			// entries are added here. That order is the four-memory switch adjustments, then
			// DynamicVolumeControl, then the per-memory asymmetric adjustments, then every
			// MaxOutput.
			var synchronizingAdjustments = new List<IMemorySyncronizeAdjustment>();

			// Exactly four base memories are needed; any other count leaves these three
			// adjustments out of the synchronizing list.
			if (hiaInstrument.BaseMemories.Count() == 4) //apply to 3.1 or 3.6 with 4 memories.
			{
				//save these for last because they can turn off memories and everything else (override) must be synchronized in other memories before they are set
				var tempSync = hiaInstrument.Adjustments["PushAndHoldSwitchMemoriesEnabled"] as IMemorySyncronizeAdjustment;
				if (tempSync != null)
				{
					// Each of these three is added only if the instrument has it and it implements
					// the synchronizing interface; otherwise the as-cast yields null and it is
					// skipped.
					synchronizingAdjustments.Add(tempSync);
				}
				tempSync = hiaInstrument.Adjustments["IncludeLastMemoryInRotation"] as IMemorySyncronizeAdjustment;
				if (tempSync != null)
				{
					synchronizingAdjustments.Add(tempSync);
				}
				tempSync = hiaInstrument.Adjustments["RemoteControlSpecialFeature"] as IMemorySyncronizeAdjustment;
				if (tempSync != null)
				{
					synchronizingAdjustments.Add(tempSync);
				}
			}
			// DVC must be the last to be set, in order for DVCLastAdjustmentValue to be set with the right info
			// in HIADynamicVolumeControl.OnMemorySynchronized 
			var dvcAdj = hiaInstrument.Adjustments["DynamicVolumeControl"] as IMemorySyncronizeAdjustment;
			if (dvcAdj != null)
			{
				// DynamicVolumeControl goes in after the four-memory switches but before the
				// per-memory entries.
				synchronizingAdjustments.Add(dvcAdj);
			}

			//desynchronize all the new and changed adjustments, then sync, then remove sync
			var assymetricAdjustmentsToDesynchronize = new[] 
			{
				"MonauralNoiseReduction",
				"BinauralNoiseReductionEnabled",
				"QuietGainReduction",
				"TransientNoiseReduction",
				"NaturalEarEnabled"
			};

			// Each memory adds its own instances of the five names, so a four-memory aid can add
			// up to twenty entries.
			foreach (var mem in hiaInstrument.GetAllMemories())
				synchronizingAdjustments.AddRange(GetExistingMemorySynchronizeAdjustments(mem, assymetricAdjustmentsToDesynchronize));

			// The query is lazy and runs once in the loop below, flattening every channel of every
			// memory and keeping only channels that have a MaxOutput adjustment.
			var allMaxOutputA = hiaInstrument.GetAllMemories().SelectMany(mem => mem.Channels)
				.Where(chan => chan.Adjustments["MaxOutput"] != null)
				.Select(chan => chan.Adjustments["MaxOutput"]);

			foreach (var adj in allMaxOutputA)
			{
				// MaxOutput adjustments that do not implement the synchronizing interface do not
				// take part.
				var adjToSync = adj as IMemorySyncronizeAdjustment;
				if (adjToSync != null)
				{
					synchronizingAdjustments.Add(adjToSync);
				}
			}

			//perform all the control synchronization between memories and some other limited actions
			synchronizingAdjustments.ForEach(adj => adj.DesynchronizeMemories());

			//reflect memory environment
			((HIAMemory)(hiaInstrument.Memories[0])).SyncAllMemoryEnvironmentsAtOnce();

			//refresh memory names
			var memEnvNamingService = hiaInstrument.ExternalServices.GetService<IMemoryEnvironmentNamingService>();
			// The naming service is optional; if it is not registered, names are not refreshed.
			if (memEnvNamingService != null)
			{
				memEnvNamingService.RefreshMemoryNames();
			}

			// Runs only after every memory environment has been synced at once through memory 0,
			// so thresholds here are computed from the final environments.
			foreach (var mem in hiaInstrument.GetAllMemories())
			{
				if (!isTestMode)
				{
					// Thresholds are updated inside the enforcer's suppression scope, and the
					// using block closes that scope even if UpdateThresholds throws.
					var enforcer = mem.ParentInstrument.GetAdjacentChannelConstraintEnforcer();
					using (enforcer.BeginEnforcementSuppressionScope())
					{
						((HIAMemory)mem).UpdateThresholds(mem.MemoryEnvironment);
					}
				}

				// This step runs in test mode as well, after any threshold update for the same
				// memory.
				Adjustments.CommonAdjustmentFunctions.UpdateAHLThresholdOffsets(mem);

				// TelephoneEnabled sync must be last as all telephone controls must be set, before a telephone
				// fitting is attempted with (EnableForFitting), we want them all set correctly when we enable for fitting.
				if (mem.MemoryEnvironment != MemoryEnvironment.TELE && mem.Adjustments["TelephoneEnabled"] != null)
				{
					(mem.Adjustments["TelephoneEnabled"] as HIAAdjustmentBase).SyncPositionWithParameters(trusted);
				}

				if (!isTestMode)
				{
					// Only a MonauralNoiseReduction adjustment that implements the monaural
					// interface is synced; a missing one or one of another type is skipped.
					var noiseReductionAdjustment = mem.Adjustments["MonauralNoiseReduction"] as IMonauralNoiseReductionAdjustment;
					if (noiseReductionAdjustment != null)
					{
						noiseReductionAdjustment.SyncNoiseReductionModeWithExternalChanges();
					}
				}
			}

			//resynchronize because more changes have been made.
			synchronizingAdjustments.ForEach(adj => adj.ProcessMemoriesSynchronized());
		}

		/// <summary>
		/// Returns a new list of the named adjustments that exist on the memory and implement the
		/// synchronizing interface, in the order the names are given. Missing names are skipped,
		/// and an empty name list gives an empty result.
		/// </summary>
		private static IEnumerable<IMemorySyncronizeAdjustment> GetExistingMemorySynchronizeAdjustments(IMemory memory, IEnumerable<string> adjustmentNames)
		{
			var results = new List<IMemorySyncronizeAdjustment>();

			foreach (var adjustmentName in adjustmentNames)
			{
				var adj = memory.Adjustments[adjustmentName] as IMemorySyncronizeAdjustment;
				if (adj != null)
					results.Add(adj);
			}

			return results;
		}

		/// <summary>
		/// memory reflection, hardware mod check, reflect memory environment, resynchronize memory switch dependent adjustments based on last used memory.
		/// </summary>
		internal static void ReflectMemoryAdjustments(IMemory memory, bool trusted)
		{
			// Delegates to the four-argument overload with the third argument true and test mode
			// off.
			ReflectMemoryAdjustments(memory, trusted, true, false);
		}

		#endregion

		/// <summary>
		/// The factory methods from here on are virtual so a product-specific builder can supply,
		/// replace or withhold each adjustment. In these defaults, some construct a fresh instance
		/// on each call and others return null.
		/// </summary>
		protected virtual HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
		{
			return new HIAReminderBeepToneEnabled();
		}
		protected virtual HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
		{
			return new HIAReminderBeepToneLevel();
		}
		protected virtual HIAReminderBeepToneFrequency CreateReminderBeepToneFrequencyAdjustment()
		{
			// The default is null; only a subclass that overrides this supplies a reminder
			// frequency adjustment.
			return null;
		}
		protected virtual HIAReminderBeepToneAlert CreateReminderBeepToneAlert()
		{
			return null;
		}
		protected virtual HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
		{
			return null;
		}
		protected virtual HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
		{
			return new HIASelfDiagFailBeepToneLevel();
		}
        /// <summary>
        /// By default a combined self-diagnostic-fail and reminder frequency adjustment is built,
        /// while the separate fail frequency factory below returns null.
        /// </summary>
        protected virtual HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            return new HIASelfDiagFailAndReminderBeepToneFrequency();
        }
		protected virtual HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
		{
			return null;
		}
		protected virtual HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
		{
			return null;
		}
		protected virtual HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
		{
			return null;
		}
		protected virtual HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
		{
			return new HIASelfDiagPassBeepToneLevel();
		}
		protected virtual HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
		{
			return new HIASelfDiagPassBeepToneFrequency();
		}
		protected virtual HIASelfDiagPassBeepToneAlert CreateSelfDiagPassBeepToneAlert()
		{
			return null;
		}
		protected virtual HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
		{
			return new HIAReminderDateIntervalAdjustment();
		}
		protected virtual HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
		{
			return new HIAVoiceLanguageAdjustment();
		}
		protected virtual HIAFastOCL CreateFastOCLAdjustment(AudiologyInstrumentConfig config)
		{
			return new HIAFastOCL();
		}
		protected virtual HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
		{
			return new HIASelfDiagEnable();
		}
		/// <summary>
		/// Push-button and gesture factories, from here through the tap E2E variants, all return
		/// null by default; each must be overridden to produce an adjustment.
		/// </summary>
		protected virtual HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureShortPress CreateShortPressAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureShortPress CreateTxShortPressAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureShortPressE2E CreateTxShortPressE2EAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureShortPressE2E CreateShortPressE2EAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureExtendedPress CreateExtendedPressAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureExtendedPressE2E CreateExtendedPressE2EAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureExtendedPress CreateTxExtendedPressAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureExtendedPressE2E CreateTxExtendedPressE2EAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureLongPress CreateLongPressAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureLongPressE2E CreateLongPressE2EAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureTap CreateTapAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGestureTap CreateTxTapAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
        protected virtual HIAGestureTapE2E CreateTapE2EAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }
        protected virtual HIAGestureTapE2E CreateTxTapE2EAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }
		protected virtual HIAInstrumentAdjustmentBase CreatePhoneCallContextualUIEnabledAdjustment(IAudiologyInstrument ai)
		{
			// Built only when the instrument reports the ContextualUITelephone feature; otherwise
			// null.
			if (ai.Has(AudiologyFeature.ContextualUITelephone))
			{
				return new HIAPhoneCallContextualUIEnabled();
			}
			return null;
		}
		protected virtual HIAInstrumentAdjustmentBase CreateTapSensitivityAdjustment(IAudiologyInstrument ai)
		{
			// Returns null at once when the instrument lacks the TapSensitivity feature, and
			// builds the adjustment only otherwise.
			if (!ai.Has(AudiologyFeature.TapSensitivity))
			{
				return null;
			}
			return new HIATapSensitivityAdjustment();
		}
		/// <summary>
		/// The volume-control step size, reserve gain and attenuation-limit factories return null
		/// by default.
		/// </summary>
		protected virtual HIAVolumeControlStepSizeForDRVCAdjustment CreateVolumeControlStepSizeAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected virtual HIAVolumeControlAttenuationLimitAdjustment CreateVCAttenuationLimitAdjustment(IAudiologyInstrument audInst)
		{
			return null;
		}

		/// <summary>
		/// The release-timeout adjustment is always built here, while both active-state factories
		/// below return null.
		/// </summary>
		protected virtual HIAGMRReleaseTimeout CreateGMRReleaseTimeout()
		{
			return new HIAGMRReleaseTimeout();
		}
		protected virtual HIAGMRActive CreateGMRActive(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAGMRActiveE2E CreateGMRActiveE2E(IAudiologyInstrument ai)
		{
			return null;
		}


		/// <summary>
		/// Reads and writes the _ultraLowFeqLastBandIndex field directly; an override can change
		/// either accessor.
		/// </summary>
		protected virtual int UltraLowFeqLastBandIndex
		{
			get
			{
				return _ultraLowFeqLastBandIndex;
			}
			set
			{
				_ultraLowFeqLastBandIndex = value;
			}
		}

		protected virtual int QuickFitLowHighSeparationFrequency
		{
			get
			{
				// Fixed default of 1750; a subclass can override the property to use another
				// value.
				return 1750;
			}
		}

		protected virtual int QuickFitBassMidMusicEqSeparationFrequency
		{
			get
			{
				// Default of 750 for the bass/mid split, below the 2750 mid/treble split in the
				// next property, so the two keep the same order by default.
				return 750;
			}
		}

		protected virtual int QuickFitMidTrebleMusicEqSeparationFrequency
		{
			get
			{
				return 2750;
			}
		}

		/// <summary>
		/// Creates the include last memory in rotation adjustment
		/// </summary>
		/// <returns></returns>
		protected virtual HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(IAudiologyInstrument ai)
		{
			// Always built by default; ai is accepted so that overrides can decide per instrument.
			return new HIAIncludeLastMemoryInRotation();
		}

		/// <summary>
		/// Creates the include custom memory in rotation adjustment; none by default.
		/// </summary>
		/// <returns></returns>
		protected virtual HIAIncludeCustomMemoryInRotationAdjustment CreateIncludeCustomMemoryInRotationAdjustment(IAudiologyInstrument ai)
		{
			// Null by default, so custom-memory rotation appears only where a subclass provides
			// it.
			return null;
		}

		/// <summary>
		/// Creates the cloud remote programming enabled adjustment; none by default.
		/// </summary>
		/// <returns></returns>
		protected virtual HIACloudRemoteProgrammingEnabledAdjustment CreateCloudRemoteProgrammingEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected virtual HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
		{
			return new HIAPushAndHoldSwitchMemoriesEnabled();
		}

		protected virtual HIAPushAndHoldSwitchPowerOnOffEnabled CreatePushAndHoldSwitchPowerOnOffEnabledAdjustment(IAudiologyInstrument ai)
		{
            // Read once and compared many times in the condition below.
            var productFamily = ai.Definition.AudiologyInstrumentConfig.ProductFamily;
            // True only when the family belongs to the group tested by
            // IsTopazFourOrHawkProductFamily and the product type is RIC; such instruments are
            // then excluded.
            bool isRIC211319TopazOrHawkRIC = productFamily.IsTopazFourOrHawkProductFamily() && ai.Definition.AudiologyInstrumentConfig.ProductType == ProductType.RIC;
            // The direct cast requires ai to be an HIAInstrument; any other implementation throws
            // InvalidCastException.
            var hia = (HIAInstrument) ai;
			// Every check must pass: the circuit must support the push-and-hold memory and on/off
			// command, and the family must not be any of those listed. It must also not be in the
			// Jaguar, Tesla wireless or Tesla wired groups, and must not be the RIC case flagged
			// above.
			if (hia.Definition.SupportsCircuitFeature(CircuitFeatures.firmware_support_for_push_and_hold_memory_and_on_off_cmd) &&
                productFamily != ProductFamily.TopazTwoCannesMedRIC &&
                productFamily != ProductFamily.TopazTwoCannesMedHearingAids &&
                productFamily != ProductFamily.TopazTwoCannesMedMagna &&
                productFamily != ProductFamily.TopazTwoCannesMedMagnaTAP &&
                productFamily != ProductFamily.TopazTwoCannesMedIonicTAP &&
				productFamily != ProductFamily.TopazTwoCannesMedInvolveTAP &&
				productFamily != ProductFamily.TopazTwoCannesMedEnergyTAP &&
				productFamily != ProductFamily.TopazTwoCannesMedDynamoTAP &&
				productFamily != ProductFamily.TopazTwoCannesMedLatitudeTAP &&
				productFamily != ProductFamily.TopazTwoCannesMedLatitudeHounsfieldTAP &&
				productFamily != ProductFamily.TopazTwoCannesMedZest &&
                productFamily != ProductFamily.TopazThreeHighlandMedMagnaDec2017 &&
                productFamily != ProductFamily.TopazThreeHighlandMedInvigorDec2017 &&
                productFamily != ProductFamily.TopazThreeHighlandMedEnergyDec2017 &&
                productFamily != ProductFamily.TopazThreeHighlandMedLatitudeDec2017 &&
                productFamily != ProductFamily.TopazThreeHighlandMedMomentumDec2017 &&
                productFamily != ProductFamily.TopazFourCoronaHearingAid &&
                productFamily != ProductFamily.HawkElaraHearingAid &&
                productFamily != ProductFamily.TopazThreeHighlandMedZest &&
                productFamily != ProductFamily.TopazThreeHighlandMedIonicDec2017 &&
                productFamily != ProductFamily.TopazThreeHighlandMedMagnaRIC &&
                productFamily != ProductFamily.TopazThreeHighlandMedLatitudeRIC &&
                productFamily != ProductFamily.TopazThreeHighlandMedMomentumRIC &&
                productFamily != ProductFamily.TopazThreeHighlandMedIonicRIC &&
                productFamily != ProductFamily.TopazThreeHighlandMedEnergyRIC &&
                productFamily != ProductFamily.TopazThreeHighlandMedLatitudeHounsfieldJapan &&
                productFamily != ProductFamily.TopazThreeHighlandMedEnergyJapan &&
                productFamily != ProductFamily.TopazThreeHighlandMedMomentumJapan &&
                productFamily != ProductFamily.TopazThreeHighlandMedIonicJapan &&
                productFamily != ProductFamily.TopazThreeHighlandMedMagnaJapan &&
                !productFamily.IsJaguarProductFamily() &&
				!productFamily.IsTeslaBasedWirelessProductFamily() &&
				!productFamily.IsTeslaBasedWiredProductFamily() &&
                !isRIC211319TopazOrHawkRIC)
			{
				return new HIAPushAndHoldSwitchPowerOnOffEnabled();
			}
			return null;
		}

        /// <summary>
        /// Creates the Automatic Beep Tone Level Change Enabled Adjustment
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected virtual HIAAutomaticBeepTonesLevelChangeEnabledAdjustment CreateHIAAutomaticBeepTonesLevelChangeEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Always built by default, regardless of the instrument.
            return new HIAAutomaticBeepTonesLevelChangeEnabledAdjustment();
        }

        protected virtual HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Like the attack/release factory at the end, this one builds the wind-noise
            // adjustment unconditionally.
            return new HIAWindNoiseGainReductionAdjustment();
        }

        protected virtual MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            // The monaural, binaural and transient noise-reduction factories return null by
            // default. When a memory lacks these adjustments, the synchronizing lookups in
            // ReflectAllMemoryAdjustments find nothing and skip them.
            return null;
        }

        protected virtual BinauralNoiseReductionEnabledAdjustment CreateBinauralNoiseReductionEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual TransientNoiseReductionAdjustment CreateTransientNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAWindNoiseAttackReleaseAdjustment CreateHIAWindNoiseAttackReleaseAdjustment(IAudiologyInstrument ai)
        {
            // Built unconditionally by default, like the wind-noise gain-reduction adjustment
            // above.
            return new HIAWindNoiseAttackReleaseAdjustment();
        }
	}
}
