/*
 * Best-fits the memories of an audiology instrument and sets up their listening environments,
 * asking BestFitServiceFactory for a product-family IBestFit on each operation. Creation-time
 * initialization either builds memory defaults from feature rules or best fits memory 0 against a
 * target, then assigns environments by memory count and pediatric group. BestFitMemory checks and
 * fits one memory. The star normal routine fits the star normal memory, refits it for each
 * best-fit group to copy settings into that group's memories, then syncs the rest. Link chains are
 * detached while fitting and restored afterwards, and an aid branded for manufacturing must go
 * through creation-time initialization before BestFitMemory will run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology.TargetMatch;

namespace Zenrovio.Hia.Audiology.BestFit
{
	/// <summary>
	/// Keeps no fitting state beyond its two events; each operation gets a fresh IBestFit from the
	/// factory using the instrument's product family ID.
	/// </summary>
	public class BestFitService
	{
		/// <summary>
		/// Decides whether a memory may be best fitted on its own. BestFitMemory passes
		/// bestFitPref.TinnitusTargetFitOnly as allowLinkedMemories and throws when this returns
		/// false.
		/// </summary>
		public static bool IsValidBestFitMemory(IAudiologyInstrument instrument, int memoryIndex, bool allowLinkedMemories = false)
		{
			// A null instrument, or an index with no memory, gives false rather than throwing.
			if (instrument == null)
			{
				return false;
			}
			IMemory memory = instrument.GetMemory(memoryIndex);
			if (memory == null)
			{
				return false;
			}
			// A memory that needs configuring for indicator playback is accepted before the
			// enabled, link and visibility checks run.
			if (memory.NeedsToBeConfiguredForIndicatorPlayback)
			{
				return true;
			}
			// A visible memory must be enabled, and one in a chain of two or more linked memories
			// is rejected unless allowLinkedMemories is true.
			if (instrument.Memories.Any((IMemory m) => m.MemoryIndex == memoryIndex))
			{
				if (memory.Enabled)
				{
					if (!allowLinkedMemories && IsMemoryIndexInLinkChain(memoryIndex, instrument.Memories.LinkedMemories))
					{
						if (instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.OneWay)
						{
							return instrument.Memories.LinkedMemories.Count == 1;
						}
						return false;
					}
					return true;
				}
				return false;
			}
			// A non-visible memory is accepted only if it is not loaded with user settings, and a
			// memory in neither list gives false.
			if (instrument.NonVisibleMemories.Any((IMemory x) => x.MemoryIndex == memoryIndex))
			{
				return !memory.IsCustomMemoryLoadedWithUserSettings;
			}
			return false;
		}

		/// <summary>
		/// A chain needs at least two members, so zero or one linked memory gives false even when
		/// the index matches. Example: links {2,3} with index 3 give true, while links {3} give
		/// false.
		/// </summary>
		private static bool IsMemoryIndexInLinkChain(int activeMemoryIndex, LinkedMemories linkedMemories)
		{
			if (linkedMemories.Count > 1)
			{
				foreach (IMemory linkedMemory in linkedMemories)
				{
					if (linkedMemory.MemoryIndex == activeMemoryIndex)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Relayed from the IBestFit that BestFitMemory creates. Handlers may change the ref flag,
		/// and that change flows back to that IBestFit.
		/// </summary>
		public event ChangingReserveGain ChangingReserveGainEvent;

		/// <summary>
		/// Raised only during BestFitMemory calls whose preferences set UseOptimizedTargetCurves,
		/// since the relay is subscribed only then.
		/// </summary>
		public event UseOptimizedTargetCurves UseOptimizedTargetCurvesEvent;

		public void BestFitFromSwapfit(IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument, BestFitPreferences bestFitPref)
		{
			// The destination instrument's product family picks the implementation, and both
			// trailing arguments are passed as zero.
			IBestFit bestFit = BestFitServiceFactory.Create(destinationInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
			bestFit.Swapfit(sourceInstrument, destinationInstrument, 0, 0);
		}

		/// <summary>
		/// Overload with no target. GetValidStarNormalTarget may still supply one.
		/// </summary>
		public void BestFitAndInitializeEnvironmentsAfterCreation(IAudiologyInstrument instrument, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogram = null)
		{
			BestFitAndInitializeEnvironmentsAfterCreation(instrument, null, bestFitPref, otherSideACAudiogram);
		}

		/// <summary>
		/// Puts a newly created instrument into its first fitted state. With no usable target,
		/// every memory is set up from defaults and feature rules. With a target, memory 0 is best
		/// fitted, the others get fixed environments, and a grouped pass may follow. Link chains
		/// are detached for the whole run and restored at the end.
		/// </summary>
		public void BestFitAndInitializeEnvironmentsAfterCreation(IAudiologyInstrument instrument, Target target, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogram = null)
		{
			// This product family gets only its matrix-specific parameters and skips everything
			// below, including link handling.
			if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.SoundGear)
			{
				SetStateOfUnauSoundGearProduct(instrument);
				return;
			}
			// When the family requires a non-acoustic best fit, the caller's target is replaced by
			// the star normal target, so a null target can still take the target branch.
			target = GetValidStarNormalTarget(instrument, target);
			// Indices rather than memory objects are saved. Clearing the chain keeps BestFitMemory
			// from rejecting memory 0 as linked, and the chain is rebuilt through GetMemory at the
			// very end.
			List<int> memoryIndicesOfLinkedMemories = new List<int>();
			foreach (IMemory linkedMemory in instrument.Memories.LinkedMemories)
			{
				memoryIndicesOfLinkedMemories.Add(linkedMemory.MemoryIndex);
			}
			instrument.Memories.LinkedMemories.Clear();
			AudiologyIdentityMdaV1 identityMda = instrument.IdentityMDA as AudiologyIdentityMdaV1;
			// An aid still branded for manufacturing (identity MDA version 1.3 or later) is taken
			// out of that mode first, because BestFitMemory throws in that state. Thresholds are
			// then refreshed for every memory.
			if (identityMda != null && identityMda.IsMinimumVersion(1, 3) && identityMda.AidState == AidStateEnum.BrandedForManufacturing)
			{
				IBestFit bestFit = BestFitServiceFactory.Create(instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
				bestFit.TakeAidOutOfManufacturingMode(instrument);
				foreach (IMemory memory in instrument.GetAllMemories())
				{
					memory.UpdateThresholds(memory.MemoryEnvironment);
				}
				// AidState is written only inside a ReadWrite window, and access is set back to
				// ReadOnly right after.
				identityMda.AccessMode = AudiologyIdentityMdaAccessMode.ReadWrite;
				identityMda.AidState = AidStateEnum.FittedInitial;
				identityMda.AccessMode = AudiologyIdentityMdaAccessMode.ReadOnly;
			}
			// Every adjustment change from here up to the post-fit DTC step shares this one
			// transaction.
			using (instrument.BeginAdjustmentChangeTransaction())
			{
				// Thresholds are refreshed for disabled memories too. Only enabled memories get
				// Directionality reset to position 0, and only when that adjustment exists and is
				// enabled.
				foreach (IMemory memory in instrument.GetAllMemories())
				{
					memory.UpdateThresholds(memory.MemoryEnvironment);
					if (!memory.Enabled)
					{
						continue;
					}
					IAdjustment adjustment = memory.Adjustments["Directionality"];
					if (adjustment != null && adjustment.Enabled)
					{
						((IPositionAdjustment)adjustment).Position = 0;
					}
				}
				// First throws InvalidOperationException when no available option is vented with
				// the Ni earbud type, so models with this feature must offer one.
				if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DtcAdditionalAdjustments))
				{
					instrument.Model.AcousticOptionWithVent = instrument.Model.AvailableAcousticOptionsWithVent.First((IAcousticOption ao) => ao.EarpieceType == EarpieceType.Vented && ao.EarbudType == EarbudType.Ni);
				}
				// hasTarget is fixed after GetValidStarNormalTarget and chooses between the two
				// branches below.
				bool hasTarget = target != null;
				PediatricGroup pediatricGroup = bestFitPref.PediatricGroup;
				// For the three pediatric groups, memory 0 is set to Normal before either branch
				// runs.
				if (pediatricGroup == PediatricGroup.Infant || pediatricGroup == PediatricGroup.ThreeToFive || pediatricGroup == PediatricGroup.SchoolAged)
				{
					IMemory firstMemory = instrument.Memories[0];
					firstMemory.MemoryEnvironment = MemoryEnvironment.Normal;
				}
				if (!hasTarget)
				{
					IBestFit bestFit = BestFitServiceFactory.Create(instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
					// Feedback cancellation is moved to position 1 before
					// LoadBestFitParametersAndReflect, and the reset loop below skips it, so that
					// value survives.
					IAdjustment feedbackCancellation = instrument.Memories[0].Adjustments["FeedbackCancellation"];
					if (feedbackCancellation != null && feedbackCancellation.Enabled)
					{
						((IPositionAdjustment)feedbackCancellation).Position = 1;
					}
					bestFit.LoadBestFitParametersAndReflect(instrument, 0);
					bestFit.ExecuteBeepToneLevelBestFitRules(instrument, target, pediatricGroup);
					// Every other adjustment of memory 0 goes to position 0, while the seven named
					// ones keep their values. Each adjustment reaching the cast must be an
					// IPositionAdjustment, or InvalidCastException is thrown.
					foreach (IAdjustment adjustment in instrument.Memories[0].Adjustments)
					{
						if (adjustment.Name != "FeedbackCancellation" && adjustment.Name != "DirectAudioInput" && adjustment.Name != "DirectAudioInputAdvanced" && adjustment.Name != "DynamicAdvantage" && adjustment.Name != "LowThresholdPresets" && adjustment.Name != "LowThresholdPresetsActive" && adjustment.Name != "E2EPhoneStreamingMicGain")
						{
							((IPositionAdjustment)adjustment).Position = 0;
						}
					}
					SetAdditionalAdjustmentsForDtcAids_PreBestFit(instrument);
					bestFit.ExecuteFeatureBasedMemoryInitialization(instrument, 0);
					foreach (IMemory baseMemory in instrument.BaseMemories)
					{
						// Each base memory, memory 0 included, gets the rules for a missing or
						// invalid audiogram.
						bestFit.ExecuteInvalidAudiogramInitialization(instrument, baseMemory.MemoryIndex);
					}
					// Memory 0 is set to maximum gain unless the instrument supports
					// DtcAdditionalAdjustments.
					if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DtcAdditionalAdjustments))
					{
						instrument.SetToMaxGain(0);
					}
					// Only the last base memory gets false as the third argument. Example: with
					// four base memories this is 3, so memories 1 and 2 pass true, memory 3 passes
					// false, and any other index above 0 passes true. The filter excludes memory
					// 0.
					int lastBaseMemoryIndex = instrument.BaseMemories.Count() - 1;
					foreach (IMemory memory in instrument.GetAllMemories().Where((IMemory m) => m.MemoryIndex > 0))
					{
						bestFit.PrepareMemoryForEnvironmentSet(instrument, memory.MemoryIndex, memory.MemoryIndex != lastBaseMemoryIndex);
					}
					SetDigitalVCRangeIfApplicable(instrument, bestFitPref);
					IAdjustment gainAdjustment = instrument.VolumeControlManager.GainAdjustment;
					// Beep tones need both a gain adjustment and the VolumeControlBeepTonesEnabled
					// adjustment. With the indicators feature, they are switched on only if an
					// enabled volume control triggers indicators. Without that feature, they are
					// always switched on.
					if (gainAdjustment != null && instrument.Adjustments["VolumeControlBeepTonesEnabled"] != null)
					{
						if (instrument.Has(AudiologyFeature.VolumeControlIndicators))
						{
							if (instrument.VolumeControlManager.IsAnyVolumeControlEnabledThatTriggersIndicators)
							{
								((IPositionAdjustment)instrument.Adjustments["VolumeControlBeepTonesEnabled"]).Position = 1;
							}
						}
						else
						{
							((IPositionAdjustment)instrument.Adjustments["VolumeControlBeepTonesEnabled"]).Position = 1;
						}
					}
					// Environments depend on the visible memory count. Counts 4, 5, 2 and 1 are
					// handled and any other count throws. The case 1 label after default only
					// prevents that throw.
					switch (instrument.Memories.Count)
					{
					case 4:
					case 5:
						// With DtcAdditionalAdjustments, memories 0 to 3 get the mic-mute
						// environments, and the break skips the fifth memory and all pediatric
						// rules.
						if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DtcAdditionalAdjustments))
						{
							instrument.Memories[0].MemoryEnvironment = MemoryEnvironment.MicMuteActive;
							instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.MicMuteActiveAndNoiseReduction;
							instrument.Memories[2].MemoryEnvironment = MemoryEnvironment.MicMuteActiveAndNoiseManagement;
							instrument.Memories[3].MemoryEnvironment = MemoryEnvironment.MicMuteActiveAndBoosted;
							break;
						}
						// A fifth memory gets the centered-music environment when the instrument
						// has that feature, and plain Music otherwise.
						if (instrument.Memories.Count == 5)
						{
							if (instrument.Has(AudiologyFeature.MpowerCenteredMusic))
							{
								instrument.Memories[4].MemoryEnvironment = MemoryEnvironment.MpowerCenteredMusic;
							}
							else
							{
								instrument.Memories[4].MemoryEnvironment = MemoryEnvironment.Music;
							}
						}
						// Computed before the product-type branch, and read only by the SchoolAged
						// case.
						bool hasSpecialMemoryConfiguration = instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PilotMemoryConfiguration) || instrument.Definition.SupportsCircuitFeature(CircuitFeatures.MCHearMemoryConfiguration) || instrument.Definition.SupportsCircuitFeature(CircuitFeatures.MPowerMemoryConfiguration) || instrument.Definition.SupportsCircuitFeature(CircuitFeatures.RadiantMemoryConfiguration);
						// One product type puts memories 1 to 3 straight into Music. Other types
						// set them to Normal through SetEnvironment with source index 0.
						if (instrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Swift)
						{
							instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.Music;
							instrument.Memories[2].MemoryEnvironment = MemoryEnvironment.Music;
							instrument.Memories[3].MemoryEnvironment = MemoryEnvironment.Music;
						}
						else
						{
							instrument.Memories[1].SetEnvironment(MemoryEnvironment.Normal, 0);
							instrument.Memories[2].SetEnvironment(MemoryEnvironment.Normal, 0);
							instrument.Memories[3].SetEnvironment(MemoryEnvironment.Normal, 0);
						}
						// Pediatric groups then override some of memories 1 to 3. Infant and
						// ThreeToFive both make memories 1 and 2 Music.
						switch (pediatricGroup)
						{
						case PediatricGroup.None:
							break;
						case PediatricGroup.Infant:
							instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.Music;
							instrument.Memories[2].MemoryEnvironment = MemoryEnvironment.Music;
							break;
						case PediatricGroup.ThreeToFive:
							instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.Music;
							instrument.Memories[2].MemoryEnvironment = MemoryEnvironment.Music;
							break;
						case PediatricGroup.SchoolAged:
							// Memory 1 becomes WithFMShort only when no special memory
							// configuration is supported, neither checked family group matches and
							// firmware is below 3.0. Otherwise it keeps the environment set above.
							// Memory 2 always becomes Music.
							if (!hasSpecialMemoryConfiguration)
							{
								ProductFamily productFamily = instrument.Definition.AudiologyInstrumentConfig.ProductFamily;
								if (!productFamily.IsHydraProductFamily() && !productFamily.IsJaguarProductFamily() && !instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Version3_0))
								{
									instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.WithFMShort;
								}
							}
							instrument.Memories[2].MemoryEnvironment = MemoryEnvironment.Music;
							break;
						// A PediatricGroup value outside the four cases throws.
						default:
							throw new AudiologyException("Unknown pediatric group: " + pediatricGroup);
						}
						break;
					case 2:
					{
						// With two memories, memory 1 passes its current environment through
						// EnsureValidMemoryEnvironment and applies the result with source index 0.
						IMemory secondMemory = instrument.Memories[1];
						MemoryEnvironment memoryEnvironment = secondMemory.MemoryEnvironment;
						memoryEnvironment = secondMemory.EnsureValidMemoryEnvironment(memoryEnvironment);
						instrument.Memories[1].SetEnvironment(memoryEnvironment, 0);
						break;
					}
					default:
						throw new Exception($"Environment initialization attempted with unsupported number of memories: {instrument.Memories.Count}");
					case 1:
						break;
					}
					// Every count that does not throw reaches these three final steps.
					InitializeNonVisibleMemories(instrument);
					bestFit.ExecuteWirelessInstrumentAdjustmentBestFitRules(instrument, bestFitPref.BestFitFitting);
					ExecuteVolumeAttenuationRulesForNullOrInvalidAudiogram(instrument);
				}
				else
				{
					// Target branch: memory 0 is best fitted first and must pass
					// IsValidBestFitMemory, or BestFitMemory throws.
					BestFitMemory(instrument, target, 0, bestFitPref, otherSideACAudiogram);
					SetAdditionalAdjustmentsForDtcAids_PreBestFit(instrument);
					IBestFit bestFit = BestFitServiceFactory.Create(instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
					// The same flag rule as in the no-target branch applies: only the last base
					// memory passes false.
					int lastBaseMemoryIndex = instrument.BaseMemories.Count() - 1;
					foreach (IMemory memory in instrument.GetAllMemories().Where((IMemory m) => m.MemoryIndex > 0))
					{
						bestFit.PrepareMemoryForEnvironmentSet(instrument, memory.MemoryIndex, memory.MemoryIndex != lastBaseMemoryIndex);
					}
					SetDigitalVCRangeIfApplicable(instrument, bestFitPref);
					// This table differs from the no-target branch. Memories 1 to 3 are not reset
					// to Normal first, most groups also put memory 3 into a telephone environment,
					// and two memories need a supported circuit feature.
					switch (instrument.Memories.Count)
					{
					case 4:
					case 5:
						if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DtcAdditionalAdjustments))
						{
							instrument.Memories[0].MemoryEnvironment = MemoryEnvironment.MicMuteActive;
							instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.MicMuteActiveAndNoiseReduction;
							instrument.Memories[2].MemoryEnvironment = MemoryEnvironment.MicMuteActiveAndNoiseManagement;
							instrument.Memories[3].MemoryEnvironment = MemoryEnvironment.MicMuteActiveAndBoosted;
							break;
						}
						if (instrument.Memories.Count == 5)
						{
							if (instrument.Has(AudiologyFeature.MpowerCenteredMusic))
							{
								instrument.Memories[4].MemoryEnvironment = MemoryEnvironment.MpowerCenteredMusic;
							}
							else
							{
								instrument.Memories[4].MemoryEnvironment = MemoryEnvironment.Music;
							}
						}
						switch (pediatricGroup)
						{
						case PediatricGroup.Infant:
							instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.Music;
							instrument.Memories[2].MemoryEnvironment = MemoryEnvironment.Music;
							SetMemory4EnvironmentForPediatrics(instrument);
							break;
						case PediatricGroup.ThreeToFive:
							instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.Music;
							instrument.Memories[2].MemoryEnvironment = MemoryEnvironment.Music;
							SetMemory4EnvironmentForPediatrics(instrument);
							break;
						case PediatricGroup.SchoolAged:
							// Matching families, or firmware 3.0 and later, give memory 1 Music
							// and the rest give WithFMShort. Unlike the no-target branch, there is
							// no special-configuration check here.
							if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsHydraProductFamily() || instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily() || instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Version3_0))
							{
								instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.Music;
							}
							else
							{
								instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.WithFMShort;
							}
							instrument.Memories[2].MemoryEnvironment = MemoryEnvironment.Music;
							SetMemory4EnvironmentForPediatrics(instrument);
							break;
						// One product type that has PilotMemoryConfiguration or advanced noise
						// gets Music on memories 1 to 3 and no telephone memory. Otherwise memory
						// 1 is Noisy, memory 2 is AdvancedNoise or RestaurantParty, and memory 3
						// gets the telephone environment.
						case PediatricGroup.None:
							if (instrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Swift && (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PilotMemoryConfiguration) || instrument.Has(AudiologyFeature.AdvancedNoiseEnvironment)))
							{
								instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.Music;
								instrument.Memories[2].MemoryEnvironment = MemoryEnvironment.Music;
								instrument.Memories[3].MemoryEnvironment = MemoryEnvironment.Music;
								break;
							}
							instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.Noisy;
							instrument.Memories[2].MemoryEnvironment = instrument.Has(AudiologyFeature.AdvancedNoiseEnvironment) ? MemoryEnvironment.AdvancedNoise : MemoryEnvironment.RestaurantParty;
							SetMemory4EnvironmentForPediatrics(instrument);
							break;
						default:
							throw new AudiologyException("Unknown pediatric group: " + pediatricGroup);
						}
						break;
					case 2:
						// Memory 1 takes its environment from the first matching circuit feature.
						// If neither feature is supported, initialization throws.
						if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PharAndTelecoils))
						{
							instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.WithTelecoilsAndPhar;
						}
						else if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.NoiseAndPSAP))
						{
							instrument.Memories[1].MemoryEnvironment = MemoryEnvironment.NoisyWithTelecoils;
						}
						else
						{
							throw new Exception("Two Memory Configuration not supported by Environment Initialization");
						}
						break;
					default:
						throw new Exception($"Environment initialization attempted with unsupported number of memories: {instrument.Memories.Count}");
					case 1:
						break;
					}
					InitializeNonVisibleMemories(instrument);
					// The beep tone rules run after the instrument adjustment rules and receive
					// null as their target.
					bestFit.ExecuteInstrumentAdjustmentBestFitRules(instrument, pediatricGroup, bestFitPref.BestFitFitting);
					bestFit.ExecuteBeepToneLevelBestFitRules(instrument, null, pediatricGroup);
				}
				// Runs for both branches while still inside the transaction, and only changes
				// anything with DtcAdditionalAdjustments.
				SetAdditionalAdjustmentsForDtcAids_PostBestFit(instrument);
			}
			// Outside the transaction, a second pass runs only when there is a target and a
			// best-fit group differs from the *Normal memory's group. That pass best fits each
			// group and sets its memories' environments.
			IEnumerable<BestFitGroup> teamsToRun = instrument.GetBestFitGroups(bestFitPref.TargetFit);
			// GetMemory must find the index that FindStarNormalMemoryIndex returns, since
			// GetBestFitGroup is called on its result directly.
			BestFitGroup starNormalBestFitGroup = instrument.GetMemory(instrument.FindStarNormalMemoryIndex()).GetBestFitGroup(bestFitPref.TargetFit);
			if (target != null && teamsToRun.Any((BestFitGroup g) => !g.Equals(starNormalBestFitGroup)))
			{
				BestFitStarNormalAndApplyEnvironmentsInternal(instrument, target, bestFitPref, false, otherSideACAudiogram);
			}
			// Links come back by index, so the restored chain holds whatever memory objects
			// GetMemory returns now.
			foreach (int memoryIndex in memoryIndicesOfLinkedMemories)
			{
				instrument.Memories.LinkedMemories.Add(instrument.GetMemory(memoryIndex));
			}
		}

		/// <summary>
		/// Applies this family's parameters for the configured matrix.
		/// </summary>
		private void SetStateOfUnauSoundGearProduct(IAudiologyInstrument instrument)
		{
			instrument.SetSoundGearSpecificParameters_BestFit(instrument.Definition.AudiologyInstrumentConfig.Matrix);
		}

		/// <summary>
		/// With DtcAdditionalAdjustments, sets volume control step size to position 0, DTMF volume
		/// control to 1 and reserve gain to 3, skipping any adjustment that is missing. Without the
		/// feature nothing changes.
		/// </summary>
		private void SetAdditionalAdjustmentsForDtcAids_PreBestFit(IAudiologyInstrument instrument)
		{
			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DtcAdditionalAdjustments))
			{
				IAdjustment volumeControlStepSize = instrument.Adjustments["VolumeControlStepSize"];
				if (volumeControlStepSize != null)
				{
					((IPositionAdjustment)volumeControlStepSize).Position = 0;
				}
				IAdjustment dtmfVolumeControl = instrument.Adjustments["DTMFVolumeControl"];
				if (dtmfVolumeControl != null)
				{
					((IPositionAdjustment)dtmfVolumeControl).Position = 1;
				}
				IAdjustment reserveGain = instrument.Adjustments["ReserveGain"];
				if (reserveGain != null)
				{
					((IPositionAdjustment)reserveGain).Position = 3;
				}
			}
		}

		/// <summary>
		/// Finishes DtcAdditionalAdjustments instruments: reassigns the long-press gesture, sets
		/// several instrument adjustments and marks the fitting MDA as auto-fitted at the current
		/// local time.
		/// </summary>
		private void SetAdditionalAdjustmentsForDtcAids_PostBestFit(IAudiologyInstrument instrument)
		{
			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DtcAdditionalAdjustments))
			{
				IGestureAdjustment holdGesture = instrument.UserControlManager.GestureAdjustments.FirstOrDefault((IGestureAdjustment g) => g.GestureType == UserControlGesture.PushButtonLongPress);
				// The gesture function is set to Disabled and then to E2EPhoneStreamingState, so
				// it ends on streaming state. The gesture's E2E adjustment then goes to position
				// 1.
				holdGesture.PositionAsUserControlFunction = UserControlFunction.Disabled;
				holdGesture.PositionAsUserControlFunction = UserControlFunction.E2EPhoneStreamingState;
				((IPositionAdjustment)holdGesture.E2EAdjustment).Position = 1;
				IAdjustment autoSleepEnabled = instrument.Adjustments["AutoSleepEnabled"];
				if (autoSleepEnabled != null)
				{
					((IPositionAdjustment)autoSleepEnabled).Position = 0;
				}
				IAdjustment cloudRemoteProgrammingEnabled = instrument.Adjustments["CloudRemoteProgrammingEnabled"];
				if (cloudRemoteProgrammingEnabled != null)
				{
					((IPositionAdjustment)cloudRemoteProgrammingEnabled).Position = 1;
				}
				// Set to 0 and then to 1, so the final position is 1.
				IAdjustment includeLastMemoryInRotation = instrument.Adjustments["IncludeLastMemoryInRotation"];
				if (includeLastMemoryInRotation != null)
				{
					((IPositionAdjustment)includeLastMemoryInRotation).Position = 0;
					((IPositionAdjustment)includeLastMemoryInRotation).Position = 1;
				}
				// The cast requires a version 6 fitting MDA, and any other type throws
				// InvalidCastException.
				IFittingMdaV6 fittingMda = (IFittingMdaV6)instrument.FittingMDA;
				fittingMda.AutoFitHasRun = true;
				fittingMda.ReceiverChangePromptOccurred = true;
				fittingMda.TouchMemoryAndVolumeControlConfigurationPromptOccurred = true;
				fittingMda.ExperienceLevelGeneration2 = ExperienceLevelGeneration2.Unknown;
				// FitTime comes from DateTime.Now, so it is local time rather than UTC.
				fittingMda.FitTime = DateTime.Now;
				fittingMda.ShouldShowExperienceManagerDialog = false;
				instrument.SetDtcSpecificParameters_BestFit();
			}
		}

		/// <summary>
		/// With the centered-music feature, the first non-visible memory is set to Normal, so
		/// NonVisibleMemories must then hold at least one memory.
		/// </summary>
		private static void InitializeNonVisibleMemories(IAudiologyInstrument instrument)
		{
			if (instrument.Has(AudiologyFeature.MpowerCenteredMusic))
			{
				instrument.NonVisibleMemories[0].MemoryEnvironment = MemoryEnvironment.Normal;
			}
		}

		/// <summary>
		/// Puts memory index 3 into the telephone environment and, when that memory has
		/// E2EPhoneStreamingMode, sets it to position 0. It is only reached with four or five
		/// visible memories.
		/// </summary>
		private void SetMemory4EnvironmentForPediatrics(IAudiologyInstrument instrument)
		{
			instrument.Memories[3].MemoryEnvironment = TelephoneEnviromentFor4MInstrument(instrument);
			if (instrument.Memories[3].Adjustments["E2EPhoneStreamingMode"] != null)
			{
				((IPositionAdjustment)instrument.Memories[3].Adjustments["E2EPhoneStreamingMode"]).Position = 0;
			}
		}

		/// <summary>
		/// The first matching circuit feature wins, in the order tested, and Telecoil is returned
		/// when none of the three match. Example: an instrument supporting both PharAndPSAP and
		/// PharOnly gets WithTelecoilsAndPhar.
		/// </summary>
		private MemoryEnvironment TelephoneEnviromentFor4MInstrument(IAudiologyInstrument instrument)
		{
			if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PharAndPSAP))
			{
				return MemoryEnvironment.WithTelecoilsAndPhar;
			}
			if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.NoiseAndPSAP))
			{
				return MemoryEnvironment.NoisyWithTelecoils;
			}
			if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PharOnly))
			{
				return MemoryEnvironment.PharWithTelecoils1;
			}
			return MemoryEnvironment.Telecoil;
		}

		/// <summary>
		/// The whole method is skipped when the instrument has
		/// ShouldNotSetDigitalVolumeControlRangeDefault.
		/// </summary>
		private static void SetDigitalVCRangeIfApplicable(IAudiologyInstrument instrument, BestFitPreferences bestFitPref)
		{
			if (!instrument.Has(AudiologyFeature.ShouldNotSetDigitalVolumeControlRangeDefault))
			{
				if (instrument.UserControlManager.DeviceHasDigitalRotaryVolumeControl)
				{
					// The preferred range is mapped to the nearest taper position, so a value
					// between two positions snaps to the closer one.
					IAdjustment digitalVCRange = instrument.Adjustments["DigitalVCRange"];
					if (digitalVCRange != null)
					{
						((IPositionAdjustment)digitalVCRange).Position = digitalVCRange.Taper.FindNearestPositionForValue(bestFitPref.DefaultDigitalVCRange);
					}
				}
				// Runs after the rotary rule and writes the same DigitalVCRange adjustment, so
				// with PilotMemoryConfiguration the 16.0 value wins even on a digital rotary
				// control.
				if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PilotMemoryConfiguration))
				{
					IAdjustment pilotDigitalVCRange = instrument.Adjustments["DigitalVCRange"];
					if (pilotDigitalVCRange != null)
					{
						((IPositionAdjustment)pilotDigitalVCRange).Position = pilotDigitalVCRange.Taper.FindNearestPositionForValue(16.0);
					}
				}
			}
		}

		/// <summary>
		/// Changes only instruments with no analog rotary volume control that have
		/// VolumeControlAttenuationLimit. The limit goes to the taper position nearest -8.0 when
		/// any volume control is enabled, and to position 0 otherwise.
		/// </summary>
		private void ExecuteVolumeAttenuationRulesForNullOrInvalidAudiogram(IAudiologyInstrument instrument)
		{
			IAdjustment attenuationLimit = instrument.Adjustments["VolumeControlAttenuationLimit"];
			if (!instrument.UserControlManager.DeviceHasAnalogRotaryVolumeControl && attenuationLimit != null)
			{
				((IPositionAdjustment)attenuationLimit).Position = (instrument.VolumeControlManager.IsAnyVolumeControlEnabled ? attenuationLimit.Taper.FindNearestPositionForValue(-8.0) : 0);
			}
		}

		/// <summary>
		/// Forwards with no other-side audiogram, and bestFitSingle keeps its default of false.
		/// </summary>
		[Obsolete("Update to use the best fit that takes in the other side's audiogram")]
		public void BestFitMemory(IAudiologyInstrument instrument, Target target, int memoryIndex, BestFitPreferences bestFitPref)
		{
			BestFitMemory(instrument, target, memoryIndex, bestFitPref, null);
		}

		/// <summary>
		/// Best fits one memory. Checks run in order: null instrument, missing memory,
		/// manufacturing state, null target, then IsValidBestFitMemory, and each throws its own
		/// exception type. The fit and the stream boost rules share an adjustment transaction and a
		/// scope that suppresses stream boost memory updates.
		/// </summary>
		public void BestFitMemory(IAudiologyInstrument instrument, Target target, int memoryIndex, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogram, bool bestFitSingle = false)
		{
			if (instrument == null)
			{
				throw new NullReferenceException("Audiology instrument is null in BestFitMemory");
			}
			if (instrument.GetMemory(memoryIndex) == null)
			{
				throw new ArgumentOutOfRangeException("memoryIndex", "The memoryIndex parameter is out of range for this instrument.");
			}
			AudiologyIdentityMdaV1 identityMda = instrument.IdentityMDA as AudiologyIdentityMdaV1;
			// BestFitAndInitializeEnvironmentsAfterCreation clears this state, and until it has,
			// every call here throws.
			if (identityMda != null && identityMda.IsMinimumVersion(1, 3) && identityMda.AidState == AidStateEnum.BrandedForManufacturing)
			{
				throw new AudiologyException("You cannot call Best Fit while the AidState is BrandedForManufacturing.  You need to call BestFitAndInitializeEnvironmentsAfterCreation first.");
			}
			if (target == null)
			{
				throw new NullReferenceException("Target is null in BestFitMemory");
			}
			if (!IsValidBestFitMemory(instrument, memoryIndex, bestFitPref.TinnitusTargetFitOnly))
			{
				throw new AudiologyException("The current memory is not valid for Best Fitting individually because it is linked or disabled.  This memory can still be Best Fitted using the BestFitStarNormalAndApplyEnvironments function.");
			}
			// A fresh IBestFit is created per call, and its events are relayed to this service's
			// events only while the fit runs.
			IBestFit bestFit = BestFitServiceFactory.Create(instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
			bestFit.ChangingReserveGainEvent += OnChangingReserveGain;
			if (bestFitPref.UseOptimizedTargetCurves)
			{
				bestFit.UseOptimizedTargetCurvesEvent += OnUseOptimizedTargetCurves;
			}
			using (instrument.BeginAdjustmentChangeTransaction())
			{
				using (instrument.BeginSuppressUpdatesToStreamBoostMemoryTransaction())
				{
					// The stream boost rules run after the fit and before either scope closes, so
					// their changes belong to the same transaction.
					bestFit.BestFitMemory(instrument, target, memoryIndex, bestFitPref, otherSideACAudiogram);
					ExecuteSpecialStreamBoostBestFitRules(instrument, memoryIndex, bestFitPref, bestFitSingle);
				}
			}
			bestFit.ChangingReserveGainEvent -= OnChangingReserveGain;
			bestFit.UseOptimizedTargetCurvesEvent -= OnUseOptimizedTargetCurves;
		}

		[Obsolete("Update to use the best fit that takes in the other side's audiogram")]
		public void BestFitStarNormal(IAudiologyInstrument instrument, Target target, BestFitPreferences bestFitPref)
		{
			BestFitStarNormal(instrument, target, bestFitPref, null);
		}

		/// <summary>
		/// Best fits only the star normal memory found by FindStarNormalMemory and leaves other
		/// memories' environments alone. A result of -1 means there is no candidate, and it throws.
		/// </summary>
		public void BestFitStarNormal(IAudiologyInstrument instrument, Target target, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogram)
		{
			target = GetValidStarNormalTarget(instrument, target);
			int starNormalMemoryIndex = FindStarNormalMemory(instrument);
			if (starNormalMemoryIndex == -1)
			{
				throw new AudiologyException("No *Normal Memory was found.");
			}
			// This transaction wraps the one inside BestFitMemory, and the return inside the using
			// still disposes it.
			using (instrument.BeginAdjustmentChangeTransaction())
			{
				BestFitMemory(instrument, target, starNormalMemoryIndex, bestFitPref, otherSideACAudiogram);
				return;
			}
		}

		/// <summary>
		/// Overload with isBinauralOperation set to false.
		/// </summary>
		public void BestFitStarNormalAndApplyEnvironments(IAudiologyInstrument instrument, Target target, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogram = null)
		{
			BestFitStarNormalAndApplyEnvironments(instrument, target, bestFitPref, false, otherSideACAudiogram);
		}

		public void BestFitStarNormalAndApplyEnvironments(IAudiologyInstrument instrument, Target target, BestFitPreferences bestFitPref, bool isBinauralOperation, AudiogramCurve otherSideACAudiogram = null)
		{
			target = GetValidStarNormalTarget(instrument, target);
			BestFitStarNormalAndApplyEnvironmentsInternal(instrument, target, bestFitPref, isBinauralOperation, otherSideACAudiogram);
		}

		/// <summary>
		/// Uses the family's formula-specific target for FittingFormula.Undefined when there is
		/// one, and the caller's target otherwise. The shared routine still passes it through
		/// GetValidStarNormalTarget before each fit.
		/// </summary>
		public void BestFitStarNormalAndApplyEnvironmentsForCompetitiveFitElroto(IAudiologyInstrument instrument, Target target, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogram = null)
		{
			target = GetValidStarNormalCompetitiveFitElrotoTarget(instrument, target);
			BestFitStarNormalAndApplyEnvironmentsInternal(instrument, target, bestFitPref, false, otherSideACAudiogram);
		}

		/// <summary>
		/// Same steps as the method above, with its own target helper.
		/// </summary>
		public void BestFitStarNormalAndApplyEnvironmentsForCompetitiveFitOticon(IAudiologyInstrument instrument, Target target, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogram = null)
		{
			target = GetValidStarNormalCompetitiveFitOticonTarget(instrument, target);
			BestFitStarNormalAndApplyEnvironmentsInternal(instrument, target, bestFitPref, false, otherSideACAudiogram);
		}

		/// <summary>
		/// Fits the star normal memory, then for each best-fit group refits it with TargetFit
		/// forced on and copies its settings into that group's memories. Finally it refits it with
		/// the caller's preferences. Link chains are detached for the run, and memories loaded with
		/// user settings are left out of threshold updates, grouping and syncing.
		/// </summary>
		private void BestFitStarNormalAndApplyEnvironmentsInternal(IAudiologyInstrument instrument, Target target, BestFitPreferences bestFitPref, bool isBinauralOperation, AudiogramCurve otherSideACAudiogram)
		{
			int memoryIndex = FindStarNormalMemory(instrument);
			if (memoryIndex == -1)
			{
				throw new AudiologyException("No *Normal Memory was found.");
			}
			using (instrument.BeginAdjustmentChangeTransaction())
			{
				IEnumerable<IMemory> allMemories = instrument.GetAllMemories();
				foreach (IMemory memory in allMemories)
				{
					if (!memory.IsCustomMemoryLoadedWithUserSettings)
					{
						memory.UpdateThresholds(memory.MemoryEnvironment);
					}
				}
				// Linked memory objects are copied before clearing, so the fits below are not
				// rejected as linked and the chain can be restored at the end.
				List<IMemory> linkedMemories = new List<IMemory>();
				int i = 0;
				for (int count = instrument.Memories.LinkedMemories.Count; i < count; i++)
				{
					linkedMemories.Add(instrument.Memories.LinkedMemories[i]);
				}
				instrument.Memories.LinkedMemories.Clear();
				// Without TargetFit, TinnitusEnabled is set to position 0 on every enabled memory
				// that has it.
				if (!bestFitPref.TargetFit)
				{
					IEnumerable<IMemory> allEnabledMemories = from x in instrument.GetAllMemories()
						where x.Enabled
						select x;
					foreach (IMemory enabledMemory in allEnabledMemories)
					{
						if (enabledMemory.Adjustments["TinnitusEnabled"] != null)
						{
							((IPositionAdjustment)enabledMemory.Adjustments["TinnitusEnabled"]).Position = 0;
						}
					}
				}
				// The target is requested again before each fit rather than reused. When a
				// non-acoustic best fit is required, every fit therefore gets the star normal
				// target that GetStarNormalTarget returns at that moment.
				target = GetValidStarNormalTarget(instrument, target);
				BestFitMemory(instrument, target, memoryIndex, bestFitPref, otherSideACAudiogram);
				// The star normal memory reapplies its own environment, with itself as the source.
				SetMemoryEnvironmentWithSourceForBestFit(instrument, memoryIndex, instrument.GetMemory(memoryIndex), bestFitPref, isBinauralOperation);
				IMemory starNormalMemory = instrument.GetMemory(instrument.FindStarNormalMemoryIndex());
				IEnumerable<BestFitGroup> bestFitGroups = instrument.GetBestFitGroups(bestFitPref.TargetFit);
				// Groups are recorded once, before any group fit, for memories other than the star
				// normal memory that are neither Music nor loaded with user settings. The loop
				// below selects memories by these recorded groups, not by groups recomputed after
				// each fit.
				Dictionary<int, BestFitGroup> memoryGroups = new Dictionary<int, BestFitGroup>();
				// The query is deferred and runs when the foreach below enumerates it.
				allMemories = from mem in instrument.GetAllMemories()
					where mem.MemoryIndex != instrument.FindStarNormalMemoryIndex() && mem.MemoryEnvironment != MemoryEnvironment.Music && !mem.IsCustomMemoryLoadedWithUserSettings
					select mem;
				foreach (IMemory otherMemory in allMemories)
				{
					memoryGroups.Add(otherMemory.MemoryIndex, otherMemory.GetBestFitGroup(bestFitPref.TargetFit));
				}
				using (IEnumerator<BestFitGroup> groupEnumerator = bestFitGroups.GetEnumerator())
				{
					while (groupEnumerator.MoveNext())
					{
						BestFitGroup group = groupEnumerator.Current;
						// The group's scope prepares the star normal memory for this group's fit
						// and is disposed before the next group starts.
						using (group.SetUpStarNormalMemoryForBestFit())
						{
							// TargetFit is forced true for this fit only and restored before
							// environments are applied, so SetEnvironment below sees the caller's
							// value.
							bool targetFit = bestFitPref.TargetFit;
							bestFitPref.TargetFit = true;
							target = GetValidStarNormalTarget(instrument, target);
							BestFitMemory(instrument, target, memoryIndex, bestFitPref, otherSideACAudiogram);
							bestFitPref.TargetFit = targetFit;
							// Re-queried after the fit. A memory is chosen when its recorded group
							// equals the current group.
							allMemories = from mem in instrument.GetAllMemories()
								where mem.MemoryIndex != instrument.FindStarNormalMemoryIndex() && mem.MemoryEnvironment != MemoryEnvironment.Music && !mem.IsCustomMemoryLoadedWithUserSettings
								select mem;
							foreach (IMemory memoryInGroup in from m in allMemories
								where memoryGroups[m.MemoryIndex].Equals(@group)
								select m)
							{
								// Each group member copies from the star normal memory, which at
								// this point holds the fit for this group.
								SetMemoryEnvironmentWithSourceForBestFit(instrument, memoryIndex, memoryInGroup, bestFitPref, isBinauralOperation);
							}
						}
					}
				}
				// A final fit with the caller's preferences, outside any group scope, leaves the
				// star normal memory in its own fitted state.
				target = GetValidStarNormalTarget(instrument, target);
				BestFitMemory(instrument, target, memoryIndex, bestFitPref, otherSideACAudiogram);
				MemoryEnvironment starNormalEnvironment = starNormalMemory.MemoryEnvironment;
				// Only a TopBottom environment is reapplied to the star normal memory itself.
				if (starNormalEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.TopBottom)
				{
					starNormalMemory.SetEnvironment(starNormalEnvironment, memoryIndex, bestFitPref.TargetFit, isBinauralOperation, bestFitPref.ApplyAutoGainAdjust);
				}
				// Links are restored as the same memory objects, before the syncing below.
				foreach (IMemory linkedMemory in linkedMemories)
				{
					instrument.Memories.LinkedMemories.Add(linkedMemory);
				}
				// Both casts below require the factory's implementation to derive from
				// BestFitBase, otherwise InvalidCastException is thrown.
				IBestFit bestFit = BestFitServiceFactory.Create(instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
				if (!bestFitPref.TargetFit)
				{
					bestFit.ExecuteWirelessInstrumentAdjustmentBestFitRules(instrument, bestFitPref.BestFitFitting);
				}
				allMemories = from x in instrument.GetAllMemories()
					where !x.IsCustomMemoryLoadedWithUserSettings
					select x;
				// For every memory except the star normal memory and those loaded with user
				// settings, self-learning is synced. When TargetFit is off, CrosBiCros rules are
				// also applied, and with partner indicators each non-Music memory gets its default
				// voice indicator.
				foreach (IMemory memoryToSync in allMemories)
				{
					if (memoryToSync.MemoryIndex == memoryIndex)
					{
						continue;
					}
					((BestFitBase)bestFit).SyncSelfLearningWithMemory(instrument, memoryToSync.MemoryIndex);
					if (!bestFitPref.TargetFit)
					{
						((BestFitBase)bestFit).ExecuteCrosBiCrosAdjustmentBestFitRules(instrument, memoryToSync.MemoryIndex);
					}
					if (instrument.Has(AudiologyFeature.PartnerIndicators) && memoryToSync.MemoryEnvironment != MemoryEnvironment.Music && !bestFitPref.TargetFit)
					{
						IndicatorID id = IndicatorIDExtensions.FromMemoryIndex(memoryToSync.MemoryIndex);
						// The null-conditional and the type pattern make this a no-op when the
						// indicator entry is null or its Frequency is not a memory voice phrase
						// adjustment.
						if (instrument.IndicatorMgr.Indicators.Keys.Contains(id) && instrument.IndicatorMgr.Indicators[id]?.Frequency is IMemoryVoicePhraseAdjustment memoryVoicePhraseAdjustment)
						{
							memoryVoicePhraseAdjustment.SetDefaultIndicatorForMemoryCurrentEnvironment();
						}
					}
				}
				return;
			}
		}

		/// <summary>
		/// Reapplies the memory's current environment from the source memory. For an auto-streaming
		/// memory on a StreamBoost instrument with a version 2 fitting MDA, it also sets
		/// FirstTargetMatchAppliedToMem6, so ApplyFirstTargetMatchToStreamBoostMemoryIfNecessary
		/// will not copy into that memory again.
		/// </summary>
		private void SetMemoryEnvironmentWithSourceForBestFit(IAudiologyInstrument instrument, int sourceMemoryIndex, IMemory memoryToSet, BestFitPreferences bestFitPref, bool isBinauralOperation)
		{
			MemoryEnvironment memoryEnvironment = memoryToSet.MemoryEnvironment;
			memoryToSet.SetEnvironment(memoryEnvironment, sourceMemoryIndex, bestFitPref.TargetFit, isBinauralOperation, bestFitPref.ApplyAutoGainAdjust);
			if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost) && memoryToSet.IsAutoStreamingMemory)
			{
				if (instrument.FittingMDA is IFittingMdaV2 fittingMda)
				{
					fittingMda.FirstTargetMatchAppliedToMem6 = true;
				}
			}
		}

		/// <summary>
		/// Instruments with StreamBoost go through the first-target-match rule. Others configure
		/// indicator playback, and only when the fitted memory is the star normal memory.
		/// </summary>
		private void ExecuteSpecialStreamBoostBestFitRules(IAudiologyInstrument instrument, int sourceMemoryIndex, BestFitPreferences bestFitPref, bool bestFitSingle)
		{
			if (instrument.Has(AudiologyFeature.StreamBoost))
			{
				ApplyFirstTargetMatchToStreamBoostMemoryIfNecessary(instrument, bestFitPref, sourceMemoryIndex);
			}
			else if (sourceMemoryIndex == instrument.FindStarNormalMemoryIndex())
			{
				instrument.ConfigureForIndicatorPlaybackIfNecessary();
			}
		}

		/// <summary>
		/// Copies the star normal fit into the auto-streaming memory at most once, tracked by
		/// FirstTargetMatchAppliedToMem6. Example: fitting memory 2 when the star normal memory is
		/// 0 does nothing and leaves the flag false. A later fit of memory 0 copies and sets it,
		/// while fitting the auto-streaming memory itself only sets it.
		/// </summary>
		private void ApplyFirstTargetMatchToStreamBoostMemoryIfNecessary(IAudiologyInstrument instrument, BestFitPreferences bestFitPref, int memoryIndex)
		{
			// Only visible memories are searched, and finding none means there is nothing to do.
			IMemory streamBoostMemory = instrument.Memories.FirstOrDefault((IMemory m) => m.IsAutoStreamingMemory);
			if (streamBoostMemory == null)
			{
				return;
			}
			IFittingMdaV2 fittingMda = instrument.FittingMDA as IFittingMdaV2;
			// Without a version 2 fitting MDA the flag cannot be tracked, so nothing is copied.
			if (fittingMda == null || fittingMda.FirstTargetMatchAppliedToMem6)
			{
				return;
			}
			int starNormalMemoryIndex = FindStarNormalMemory(instrument);
			if (memoryIndex == streamBoostMemory.MemoryIndex)
			{
				fittingMda.FirstTargetMatchAppliedToMem6 = true;
				return;
			}
			if (memoryIndex == starNormalMemoryIndex)
			{
				MemoryEnvironment memoryEnvironment = streamBoostMemory.MemoryEnvironment;
				memoryEnvironment = streamBoostMemory.EnsureValidMemoryEnvironment(memoryEnvironment);
				streamBoostMemory.SetEnvironment(memoryEnvironment, starNormalMemoryIndex, bestFitPref.TargetFit);
				fittingMda.FirstTargetMatchAppliedToMem6 = true;
			}
		}

		/// <summary>
		/// Returns the family's star normal target when a non-acoustic best fit is required and the
		/// family has one, carrying over the caller's binaural correction settings and refreshing
		/// it. Otherwise it returns the caller's target, which may be null.
		/// </summary>
		private static Target GetValidStarNormalTarget(IAudiologyInstrument instrument, Target target)
		{
			IBestFit bestFit = BestFitServiceFactory.Create(instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
			if (bestFit.IsNonAcousticBestFitRequired(instrument))
			{
				Target starNormalTarget = bestFit.GetStarNormalTarget(instrument);
				if (starNormalTarget != null)
				{
					// With no caller target, the star normal target is returned as the family
					// produced it.
					if (target != null)
					{
						starNormalTarget.BinauralCorrection = target.BinauralCorrection;
						starNormalTarget.UseBinauralCorrection = target.UseBinauralCorrection;
						starNormalTarget.Refresh();
					}
					return starNormalTarget;
				}
			}
			return target;
		}

		/// <summary>
		/// Falls back to the caller's target when the family gives no formula-specific target for
		/// FittingFormula.Undefined. No binaural settings are copied.
		/// </summary>
		private static Target GetValidStarNormalCompetitiveFitElrotoTarget(IAudiologyInstrument instrument, Target target)
		{
			IBestFit bestFit = BestFitServiceFactory.Create(instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
			Target formulaSpecificTarget = bestFit.GetFormulaSpecificTarget(instrument, FittingFormula.Undefined);
			return formulaSpecificTarget ?? target;
		}

		private static Target GetValidStarNormalCompetitiveFitOticonTarget(IAudiologyInstrument instrument, Target target)
		{
			IBestFit bestFit = BestFitServiceFactory.Create(instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
			Target formulaSpecificTarget = bestFit.GetFormulaSpecificTarget(instrument, FittingFormula.Undefined);
			return formulaSpecificTarget ?? target;
		}

		/// <summary>
		/// Delegates to TargetMatchService, which fills fullSpectrumRMS.
		/// </summary>
		public void CalculateRMSError(Curve[] responseCurves, Curve[] targetCurves, out double[] fullSpectrumRMS)
		{
			TargetMatchService.CalculateRMSError(responseCurves, targetCurves, out fullSpectrumRMS);
		}

		/// <summary>
		/// Resets the instrument to defaults: average-level weight only, normal best fit type,
		/// maximum output included and reserve gain from the grid. It then runs creation-time
		/// initialization with no target, so the no-target branch runs unless a star normal target
		/// is supplied.
		/// </summary>
		public void SetToFOGAndFactorySettings(IAudiologyInstrument ai)
		{
			BestFitPreferences bestFitPref = new BestFitPreferences
			{
				AverageTargetWeight = 1.0,
				BestFitType = BestFitType.Normal,
				DesiredReserveGain = 0,
				LoudTargetWeight = 0.0,
				SoftTargetWeight = 0.0,
				UseOptimizedTargetCurves = false,
				IncludeMaxOutput = true
			};
			// The cast requires a V1 fitting MDA; another type throws InvalidCastException. The grid is
			// kept per display style, volume control and formula.
			bestFitPref.DesiredReserveGain = ReserveGainGridManager.Instance.GetReserveGainByDisplayStyle(ai.Definition.AudiologyInstrumentConfig.Style, ai.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl), ((IFittingMdaV1)ai.FittingMDA).FittingFormula);
			BestFitAndInitializeEnvironmentsAfterCreation(ai, bestFitPref);
		}

		/// <summary>
		/// Passes the ref flag through, so a subscriber's change reaches the IBestFit that raised
		/// the event. With no subscriber the flag is left as it was.
		/// </summary>
		private void OnChangingReserveGain(ref bool bApply, IAudiologyInstrument inst)
		{
			this.ChangingReserveGainEvent?.Invoke(ref bApply, inst);
		}

		/// <summary>
		/// The same relay for optimized target curves, with the eliminated frequencies passed on
		/// unchanged.
		/// </summary>
		private void OnUseOptimizedTargetCurves(ref bool bAllow, int[] eliminatedFrequencies)
		{
			this.UseOptimizedTargetCurvesEvent?.Invoke(ref bAllow, eliminatedFrequencies);
		}

		/// <summary>
		/// Returns the index of the first visible memory in Normal, else the first in a TopBottom
		/// environment, else -1. Example: memories at indices 0 to 2 in Noisy, a TopBottom
		/// environment and Normal give 2, because Normal is searched across all memories first.
		/// </summary>
		private int FindStarNormalMemory(IAudiologyInstrument instrument)
		{
			List<int> memoryIndices = instrument.Memories.Where((IMemory m) => m.MemoryEnvironment == MemoryEnvironment.Normal).Select((IMemory m) => m.MemoryIndex).ToList();
			if (memoryIndices.Any())
			{
				return memoryIndices.First();
			}
			memoryIndices = instrument.Memories.Where((IMemory m) => m.MemoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.TopBottom).Select((IMemory m) => m.MemoryIndex).ToList();
			if (memoryIndices.Any())
			{
				return memoryIndices.First();
			}
			return -1;
		}
	}
}
