/*
 * Computes the set of audiology features an instrument definition exposes. ForDefinition applies
 * the feature maps yielded by RulesHierarchy in order: each map's true entries are added and its
 * false entries are removed, so a later map overrides an earlier one. PostProcessing then adjusts
 * the set by catalog, product family, tier, style, firmware and translation target audience. Its
 * blocks run in a fixed order, and some later blocks read what earlier ones left in the set, so
 * reordering them can change the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology.Definition
{
	/// <summary>
	/// Product feature set for a given <see cref="AudiologyInstrumentDefinition"/>.
	/// </summary>
	public static partial class ProductFeatures
	{
		/// <summary>
		/// Gets the list of ProductFeatures for the specified definition.
		/// Starting from the bottom of the hierarchy of specificity we look at each configuration in reverse order
		/// to determine if its corresponding product feature should be included or removed.
		/// </summary>
		/// <param name="definition">Audiology instrument definition</param>
		/// <returns>ProductFeatures</returns>
		public static IEnumerable<AudiologyFeature> ForDefinition(AudiologyInstrumentDefinition definition)
		{
			// A set keeps each feature at most once however many rules enable it, and the result
			// starts empty before any rule runs.
			HashSet<AudiologyFeature> result = new HashSet<AudiologyFeature>();

			// Rules are applied in the order RulesHierarchy yields them, and each one receives the
			// same definition, so precedence comes from position in that sequence.
			foreach (Func<AudiologyInstrumentDefinition, Dictionary<AudiologyFeature, bool>> rule in RulesHierarchy(definition))
			{
				Dictionary<AudiologyFeature, bool> featureMap = rule(definition);
				// True entries are unioned in first. For example, if an earlier map gave Tinnitus
				// true and this map gives it false, Tinnitus is added earlier and removed on the
				// next line.
				result.UnionWith(featureMap.Where(c => c.Value).Select(c => c.Key));
				// Only false entries for features already in the set are removed; a false entry
				// for a feature never added leaves the set unchanged.
				result.ExceptWith(featureMap.Where(c => !c.Value && result.Contains(c.Key)).Select(c => c.Key));
			}

			// Post-processing runs after every rule has been folded in, so its additions and
			// removals override all rule maps.
			PostProcessing(result, definition);
			return result;
		}

		private static void PostProcessing(HashSet<AudiologyFeature> result, AudiologyInstrumentDefinition definition)
		{
			// The data-logging-only variant is added only when full SpeechInNoise did not survive
			// the rules and the firmware reports the Orela 2.5 feature flag.
			if (!result.Contains(AudiologyFeature.SpeechInNoise) && definition.FirmwareConfig.SupportsOrela2_5Features)
			{
				if (definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.AliasInstrument
						&& definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.AliasPDIInstrument
						&& definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.AvanteInstrument
						&& definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.AvantePDIInstrument
						&& definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.CatenaInstrument
						&& definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.CatenaPDIInstrument)
				{
					result.Add(AudiologyFeature.SpeechInNoiseForDataLoggingOnly);
				}
			}

			// For the KIND catalog, families fall into exactly one of three branches:
			// Tesla/Turing/Faraday/Hopper, Indri/Inchworm, or everything else. The Unicorn/Urial
			// check below then applies on top of whichever branch ran.
			if (definition.Catalog == Catalog.KIND)
			{
				if (definition.AudiologyInstrumentConfig.ProductFamily.IsTeslaBasedWirelessProductFamily()
						|| definition.AudiologyInstrumentConfig.ProductFamily.IsTuringOrFaradayProductFamily()
						|| definition.AudiologyInstrumentConfig.ProductFamily.IsTeslaBasedWiredProductFamily()
						|| definition.AudiologyInstrumentConfig.ProductFamily.IsHopper())
				{
					if (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.EntryLevel)
					{
						// Entry-level families in this group lose ear-to-ear, wireless and
						// streaming features unless they are 2.4 GHz wireless families.
						if (!definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily())
						{
							result.Remove(AudiologyFeature.Ear2EarCommunication);
							result.Remove(AudiologyFeature.WirelessConfiguration);
							result.Remove(AudiologyFeature.RemoteMicCapable);
							result.Remove(AudiologyFeature.MiniMobileCapable);
							result.Remove(AudiologyFeature.AutoStreaming);
							result.Remove(AudiologyFeature.ExposeAutoStreamingMemory);
						}
					}

                    // This check does not depend on tier. Any family in this group that is not
                    // Paris-or-newer wired loses both DTMF features.
                    if (!definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewerWired())
                    {
                        result.Remove(AudiologyFeature.DTMFRemoteProgramming);
                        result.Remove(AudiologyFeature.DTMFVolumeControl);
                    }
                }
				else if (definition.AudiologyInstrumentConfig.ProductFamily.IsIndriProductFamily()
						|| definition.AudiologyInstrumentConfig.ProductFamily.IsInchwormProductFamily())
				{
					// Indri and Inchworm families in KIND lose binaural, wireless, streaming and
					// DTMF features, plus the advanced processing features listed below, whatever
					// their tier.
					result.Remove(AudiologyFeature.BinauralProcessing);
					result.Remove(AudiologyFeature.WirelessConfiguration);
					result.Remove(AudiologyFeature.RemoteMicCapable);
					result.Remove(AudiologyFeature.MiniMobileCapable);
					result.Remove(AudiologyFeature.AutoStreaming);
					result.Remove(AudiologyFeature.ExposeAutoStreamingMemory);
					result.Remove(AudiologyFeature.DTMFRemoteProgramming);
					result.Remove(AudiologyFeature.DTMFVolumeControl);

                    // Tinnitus is removed only for the RIC312 style. Other styles keep whatever
                    // the rules decided.
                    if (definition.AudiologyInstrumentConfig.Style == Style.RIC312)
					{
                        result.Remove(AudiologyFeature.Tinnitus);
                    }

					result.Remove(AudiologyFeature.AutoAcclimatization);
					result.Remove(AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct);
					result.Remove(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus);
					result.Remove(AudiologyFeature.SoundView);
					result.Remove(AudiologyFeature.VerifyLoudness);
					result.Remove(AudiologyFeature.SelfLearning);
				}
				else
				{
					// Entry-level families other than TopazThree4PDI swap single-mic noise
					// reduction for the machine-noise substitute and lose wireless configuration.
					if (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.EntryLevel)
					{
						if (definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.TopazThree4PDIInstrument)
						{
							result.Add(AudiologyFeature.SubstitutesMachineNoiseForSMNR);
							result.Remove(AudiologyFeature.SingleMicNoiseReduction);
							result.Remove(AudiologyFeature.WirelessConfiguration);
						}
					}

					// TopazThree4PDI is limited to omni and static directionality at any tier.
					if (definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.TopazThree4PDIInstrument)
					{
						result.Add(AudiologyFeature.OmniAndStaticDirectionalOnly);
					}
				}

                if (definition.AudiologyInstrumentConfig.ProductFamily.IsUnicornProductFamily()
                    || definition.AudiologyInstrumentConfig.ProductFamily.IsUrialProductFamily())
				{
                    // Only the Low tier gains binaural noise reduction. Other tiers of these
                    // families keep whatever the earlier steps left.
                    if (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Low)
					{
						result.Add(AudiologyFeature.BinauralNoiseReduction);
                    }
                }
			}

			// The audience strings are compared ordinally, so case or spacing must match exactly
			// for either Canadian audience to apply.
			if (TranslationManager.TargetAudience.Equals("Zenrovio Canada General", StringComparison.Ordinal)
					|| TranslationManager.TargetAudience.Equals("Zenrovio Canada French", StringComparison.Ordinal))
			{
				if (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.EntryLevel
						|| definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Low)
				{
					// The TopazThree family is included only for the RIC10 style. The other listed
					// families are included in every style.
					if (definition.AudiologyInstrumentConfig.ProductFamily.IsTopazFourProductFamily()
							|| definition.AudiologyInstrumentConfig.ProductFamily.IsImpalaProductFamily()
							|| definition.AudiologyInstrumentConfig.ProductFamily.IsIbexProductFamily()
							|| definition.AudiologyInstrumentConfig.ProductFamily.IsOpalTwoProductFamily()
							|| definition.AudiologyInstrumentConfig.ProductFamily.IsGorillaProductFamily()
							|| definition.AudiologyInstrumentConfig.ProductFamily.IsGeckoProductFamily()
							|| (definition.AudiologyInstrumentConfig.ProductFamily.IsTopazThreeProductFamily()
							&& definition.AudiologyInstrumentConfig.Style == Style.RIC10))
					{
						result.Remove(AudiologyFeature.FrequencyTranslation);
					}
				}
			}

			if (TranslationManager.TargetAudience.Equals("Zenrovio Australia", StringComparison.Ordinal))
			{
				if (definition.AudiologyInstrumentConfig.ProductFamily.IsIndriProductFamily()
						|| definition.AudiologyInstrumentConfig.ProductFamily.IsInchwormProductFamily())
				{
					// This block depends on WirelessConfiguration still being present. For a
					// KIND-catalog Indri entry-level device it was already removed above, so
					// nothing here happens.
					if (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.EntryLevel
							&& result.Contains(AudiologyFeature.WirelessConfiguration))
					{
						// Streaming accessories are hidden and the streaming and remote-mic
						// features are removed together, keeping the UI consistent.
						result.Add(AudiologyFeature.HideStreamingAccessories);
						result.Remove(AudiologyFeature.AutoStreaming);
						result.Remove(AudiologyFeature.ExposeAutoStreamingMemory);

						// Despite the fact that remote microphone functions correctly, we hide these controls
						// when remote functionality is hidden.
						result.Remove(AudiologyFeature.RemoteMicCapable);
						result.Remove(AudiologyFeature.MiniMobileCapable);
					}
				}
			}

			// For Korea, remote-mic features are always removed. HideAccessoriesScreen is either
			// removed or added, so the accessories screen outcome ignores what the rules set.
			if (TranslationManager.IsTargetAudienceKorea())
			{
				result.Remove(AudiologyFeature.RemoteMicCapable);
				result.Remove(AudiologyFeature.MiniMobileCapable);

				if (definition.AudiologyInstrumentConfig.ProductFamily.IsTeslaBasedWirelessProductFamily()
						|| definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily())
				{
					result.Remove(AudiologyFeature.HideAccessoriesScreen);
				}
				else
				{
					result.Add(AudiologyFeature.HideAccessoriesScreen);
				}

				if (definition.AudiologyInstrumentConfig.ProductFamily.IsInchwormOrLeechProductFamily()
						|| definition.AudiologyInstrumentConfig.ProductFamily.IsIndriProductFamily())
				{
					result.Remove(AudiologyFeature.ExposeAutoStreamingMemory);

					// This should be allowed, but the tools/firmware are not in a state to allow it correctly.
					result.Remove(AudiologyFeature.AutoStreaming);
				}
			}

			// For Indonesia, Thailand and Japan, the accessories screen is only added as hidden,
			// never removed, so 2.4 GHz families keep whatever earlier steps left.
			if (TranslationManager.IsTargetAudienceIndonesia()
				|| TranslationManager.IsTargetAudienceThailand()
				|| TranslationManager.IsTargetAudienceJapan())
			{
				if (!definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily())
				{
					result.Add(AudiologyFeature.HideAccessoriesScreen);
				}
			}

			// Only the TopazFour4EcoPDI family with this style ID is limited to omni and static
			// directionality.
			if (definition.AudiologyInstrumentConfig.StyleID == 15)
			{
				if (definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.TopazFour4EcoPDIInstrument)
				{
					result.Add(AudiologyFeature.OmniAndStaticDirectionalOnly);
				}
			}

			// The dialog check reads the set after all the removals above. For example, a KIND
			// device that lost DTMFVolumeControl and WirelessConfiguration qualifies only through
			// a circuit volume-control feature or Bluetooth configuration.
			if (CheckForUserControlDialog(result, definition))
			{
				result.Add(AudiologyFeature.UserControlDialog);
			}
			// For this catalog, only BTE13 devices in the Indri low-end family are limited to omni
			// and static directionality.
			if (definition.Catalog == Catalog.AudioSyncProAkustik)
			{
				if (definition.AudiologyInstrumentConfig.Style == Style.BTE13)
				{
					if (definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.IndriLowEndInstrument)
					{
						result.Add(AudiologyFeature.OmniAndStaticDirectionalOnly);
					}
				}
			}
			// The Horex catalog drops MiniMobileCapable regardless of family or style.
			if (definition.Catalog == Catalog.Horex)
			{
				result.Remove(AudiologyFeature.MiniMobileCapable);
			}
			// MiracleEar devices lose fall management and the voice assistant at every tier.
			if (definition.Catalog == Catalog.MiracleEar)
			{
				result.Remove(AudiologyFeature.FallManagement);
				result.Remove(AudiologyFeature.PersonalVoiceAssistant);

				// TuningAssistant is removed for every tier up to and including High, so it
				// survives only above High.
				if (definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsLessThanOrEqualTo(ProductTier.High))
				{
					result.Remove(AudiologyFeature.TuningAssistant);
				}
			}		
		}//PostProcessing()

		/// <summary>
		/// This is a check for the device to include the user control dialog or not.
		/// </summary>
		private static bool CheckForUserControlDialog(HashSet<AudiologyFeature> result, AudiologyInstrumentDefinition definition)
		{
			// First check if the instrument has the firmware configured
			return definition.AudiologyInstrumentConfig.Firmware != Firmware.DEFAULT
					// Second, if the firmware supports circuit and wireless features this option
					// should be available.
					&& (definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl)
					|| definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl)
					|| definition.SupportsCircuitFeature(CircuitFeatures.CapSwitchVolumeControl)
					|| definition.SupportsCircuitFeature(CircuitFeatures.TouchVolumeControl)
					|| definition.SupportsCircuitFeature(CircuitFeatures.TouchVCviaSingleCap)
					|| definition.SupportsCircuitFeature(CircuitFeatures.TouchVCviaDualCap)
					|| definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch)
					|| result.Contains(AudiologyFeature.DTMFVolumeControl)
					|| result.Contains(AudiologyFeature.WirelessConfiguration)
					|| result.Contains(AudiologyFeature.BluetoothWirelessConfiguration));
		}
	}
}
