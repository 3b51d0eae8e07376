/*
 * Builds the fitting-side object tree for a hearing instrument: an instrument holds memories, and
 * each memory holds channels, bands and many adjustments. CreateInstrumentAndFill makes the
 * definition and instrument, connects the engineering instrument and its MDAs, then loads creation
 * parameters while memory-block change events are suspended. CreateMemoryObjects decides how many
 * memories exist and which indices they use, and calls CreateMemoryAndFill for each one.
 * CreateMemoryAndFill builds the channels first through CreateChannelAndFill, because its last
 * steps read each channel's GSoft and GLoud adjustments. Each factory method may return null, and
 * every step tolerates a missing adjustment.
 */
using System.Globalization;
using log4net;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
	public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
	{
		/// <summary>
		/// Builds one channel of a memory at channelIndex. The lower and upper bounds come from
		/// GetChannelFrequencies for that index, while ChannelFrequencies gets the whole
		/// CrossoverFrequencies set. Each created adjustment is parented to this channel and keyed
		/// by its own Name, so a product gets only the adjustments whose factories return non-null.
		/// </summary>
		protected virtual IChannel CreateChannelAndFill(AudiologyInstrumentConfig audiologyInstrumentConfig, IMemory parentMemory, int channelIndex)
		{
			HIAChannel hiaChannel = CreateChannel(parentMemory.ParentInstrument);
			hiaChannel.SetParentMemory(parentMemory);
			GetChannelFrequencies(channelIndex, out var lowerBoundFrequency, out var upperBoundFrequency);
			hiaChannel.SetChannelIndex(channelIndex);
			hiaChannel.SetFrequencies(lowerBoundFrequency, upperBoundFrequency);
			hiaChannel.ChannelFrequencies = CrossoverFrequencies;
			// Called only after the index and the frequency bounds have been set on the channel.
			hiaChannel.RefreshDSPChannels();
			HIAMaxOutputAdjustment maxOutputAdjustment = CreateMaxOutputAdjustment();
			if (maxOutputAdjustment != null)
			{
				maxOutputAdjustment.SetParentChannel(hiaChannel);
				hiaChannel.Adjustments.Add((maxOutputAdjustment).Name, maxOutputAdjustment);
			}
			HIALowThresholdAdjustment lowThresholdAdjustment = CreateLowThreshholdAdjustment(parentMemory.ParentInstrument);
			if (lowThresholdAdjustment != null)
			{
				lowThresholdAdjustment.SetParentChannel(hiaChannel);
				hiaChannel.Adjustments.Add(lowThresholdAdjustment.Name, lowThresholdAdjustment);
			}
			HIAGSoftAdjustment gSoftAdjustment = CreateGSoftAdjustment(parentMemory.ParentInstrument.Definition);
			if (gSoftAdjustment != null)
			{
				gSoftAdjustment.SetParentChannel(hiaChannel);
				hiaChannel.Adjustments.Add(gSoftAdjustment.Name, gSoftAdjustment);
			}
			HIAGAverageAdjustment gAverageAdjustment = CreateGAverageAdjustment(parentMemory.ParentInstrument.Definition);
			if (gAverageAdjustment != null)
			{
				gAverageAdjustment.SetParentChannel(hiaChannel);
				hiaChannel.Adjustments.Add(gAverageAdjustment.Name, gAverageAdjustment);
			}
			HIAGLoudAdjustment gLoudAdjustment = CreateGLoudAdjustment(parentMemory.ParentInstrument.Definition);
			if (gLoudAdjustment != null)
			{
				gLoudAdjustment.SetParentChannel(hiaChannel);
				hiaChannel.Adjustments.Add(gLoudAdjustment.Name, gLoudAdjustment);
			}
			// The combined loud/soft adjustment needs both GSoft and GLoud, and the max-output
			// variant also needs max output. For example, a product whose GSoft factory returns
			// null gets neither combined adjustment.
			if (gSoftAdjustment != null && gLoudAdjustment != null)
			{
				LoudSoftPushableCombinedAdjustment loudSoftPushableCombinedAdjustment = new LoudSoftPushableCombinedAdjustment(gLoudAdjustment, gSoftAdjustment, hiaChannel);
				hiaChannel.MultiAdjustments.Add(loudSoftPushableCombinedAdjustment.Name, loudSoftPushableCombinedAdjustment);
				if (maxOutputAdjustment != null)
				{
					MaxOutputLoudSoftPushableCombinedAdjustment maxOutputLoudSoftPushableCombinedAdjustment = new MaxOutputLoudSoftPushableCombinedAdjustment(maxOutputAdjustment, gLoudAdjustment, gSoftAdjustment, hiaChannel);
					hiaChannel.MultiAdjustments.Add(((MultiAdjustmentBase)maxOutputLoudSoftPushableCombinedAdjustment).Name, maxOutputLoudSoftPushableCombinedAdjustment);
				}
			}
			return hiaChannel;
		}

		/// <summary>
		/// Lays out memory indices. Indices 0..memoryCount-1 are always normal visible memories,
		/// and extras exist only for four memories, or for two memories with music support. Example
		/// for four memories with custom and auto-streaming support: visible 0..3, a hidden custom
		/// memory at 4, and a visible streaming memory at 5.
		/// </summary>
		private void CreateMemoryObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
		{
			int memoryCount = hiaInstrument.NumberOfMemories(false);
			for (int i = 0; i < memoryCount; i++)
			{
				IMemory memory = CreateMemoryAndFill(audiologyInstrumentConfig, hiaInstrument, i, isCustom: false, isAutoStreaming: false, visibility: true);
				hiaInstrument.Memories.Add(memory);
			}
			// Only a four-memory instrument gets extra memories appended after the normal ones;
			// their indices start at memoryCount (4), so they never overlap the visible memories 0..3.
			if (memoryCount == 4)
			{
				// Auto-streaming memory is added as a visible fifth memory only when there is no
				// custom memory; with a custom memory the streaming memory shifts to index memoryCount +
				// 1.
				if (!hiaInstrument.Has(AudiologyFeature.SupportsCustomMemory) && hiaInstrument.Has(AudiologyFeature.SupportsAutoStreamingMemory))
				{
					IMemory autoStreamingMemory = CreateMemoryAndFill(audiologyInstrumentConfig, hiaInstrument, memoryCount, isCustom: false, isAutoStreaming: true, visibility: true);
					hiaInstrument.Memories.Add(autoStreamingMemory);
				}
				else if (hiaInstrument.Has(AudiologyFeature.SupportsCustomMemory))
				{
					// The custom memory takes index memoryCount and is kept out of Memories, so it is
					// built but not shown as a selectable memory.
					IMemory extraMemory = CreateMemoryAndFill(audiologyInstrumentConfig, hiaInstrument, memoryCount, isCustom: true, isAutoStreaming: false, visibility: false);
					hiaInstrument.NonVisibleMemories.Add(extraMemory);
					if (hiaInstrument.Has(AudiologyFeature.SupportsAutoStreamingMemory) || hiaInstrument.Has(AudiologyFeature.SupportsMusicMemory))
					{
						extraMemory = CreateMemoryAndFill(audiologyInstrumentConfig, hiaInstrument, memoryCount + 1, isCustom: false, isAutoStreaming: true, visibility: true);
						// The memory at memoryCount + 1 is marked as a Music environment in the fitting
						// MDA, also when it was created because of SupportsMusicMemory alone.
						((IFittingMdaV1)hiaInstrument.FittingMDA).SetMemoryEnvironment(memoryCount + 1, MemoryEnvironment.Music);
						hiaInstrument.Memories.Add(extraMemory);
					}
				}
				else if (hiaInstrument.Has(AudiologyFeature.SupportsMusicMemory))
				{
					// The offset is 1 when the lite product family check is true, placing the
					// hidden music memory at index 5 instead of 4.
					var offset = hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily() ? 1 : 0;
					var musicMemory = CreateMemoryAndFill(audiologyInstrumentConfig, hiaInstrument, memoryCount + offset, isCustom: false, isAutoStreaming: true, visibility: false);
					hiaInstrument.NonVisibleMemories.Add(musicMemory);
				}
				// This check runs only in the four-memory branch and only after the extra memories
				// were built. Throwing abandons the instrument when streaming is supported without
				// the auto-streaming memory feature.
				if (hiaInstrument.Has(AudiologyFeature.SupportsStreaming) && !hiaInstrument.Has(AudiologyFeature.SupportsAutoStreamingMemory))
				{
					throw new AudiologyException("We don't support products that have AutoStreaming but do not expose it.");
				}
			}
			else if (memoryCount == 2 && hiaInstrument.Has(AudiologyFeature.SupportsMusicMemory))
			{
				// A two-memory instrument with music support places its hidden music memory at
				// fixed index 4, not at memoryCount, leaving indices 2 and 3 unused.
				IMemory musicMemory = CreateMemoryAndFill(audiologyInstrumentConfig, hiaInstrument, 4, isCustom: false, isAutoStreaming: true, visibility: false);
				hiaInstrument.NonVisibleMemories.Add(musicMemory);
			}
			// Manufacturing memories are added only when the identity MDA is an
			// IAudiologyIdentityMdaV1 of at least version 1.3 with AidState Assembled. If any of
			// these fails, the method returns with just the memories above.
			if (!(hiaInstrument.IdentityMDA is IAudiologyIdentityMdaV1 audiologyIdentityMdaV) || !audiologyIdentityMdaV.IsMinimumVersion(1, 3) || audiologyIdentityMdaV.AidState != AidStateEnum.Assembled)
			{
				return;
			}
			CreateMemoriesForManufacturing(hiaInstrument);
		}

		/// <summary>
		/// Builds one memory and all of its content. Each call overwrites the shared
		/// parentHiaInstrument field, so it reflects the instrument of the latest memory built.
		/// parentInstrument must be an HIAInstrument, or the cast throws. Channels are created
		/// first, one per Definition.ChannelCount, because the GSoft/GLoud loop at the end reads
		/// them.
		/// </summary>
		protected virtual IMemory CreateMemoryAndFill(AudiologyInstrumentConfig audiologyInstrumentConfig, IAudiologyInstrument parentInstrument, int memoryIndex, bool isCustom = false, bool isAutoStreaming = false, bool visibility = true)
		{
			parentHiaInstrument = (HIAInstrument)parentInstrument;
			HIAMemory memory = CreateMemory(parentHiaInstrument);
			memory.SetParentInstrument(parentInstrument);
			memory.SetMemoryIndex(memoryIndex);
			memory.SetIsCustomMemory(isCustom);
			memory.SetIsAutoStreamingMemory(isAutoStreaming);
			memory.SetVisibility(visibility);
			// Local alias for the memory's adjustment collection, used where adjustments are
			// parented and added directly instead of through AddMemoryAdjustment.
			MemoryAdjustments adjustments = memory.Adjustments;
			for (int j = 0; j < parentInstrument.Definition.ChannelCount; j++)
			{
				memory.Channels.Add(CreateChannelAndFill(audiologyInstrumentConfig, memory, j));
			}
			// The virtual volume control is added only when the circuit supports neither Ric nor
			// UsesVirtualVolumeControl.
			if (!parentHiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.Ric) && !parentHiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.UsesVirtualVolumeControl))
			{
				AddMemoryAdjustment(CreateVirtualVolumeControlAdjustment((Style)(audiologyInstrumentConfig.StyleID)), memory);
			}
			AddMemoryAdjustment(CreateFeedBackAdjustment(parentInstrument), memory);
			// Direct audio input is offered for a RIC shell with any StyleID except 14, or for a
			// non-RIC shell without the Directional feature. In both cases the ReICBTE and
			// NickelLite family groups are excluded. Example: a RIC shell with StyleID 14 never
			// gets this adjustment.
			if (((audiologyInstrumentConfig.ShellCode == Zenrovio.Hia.Audiology.Definition.ShellCode.RIC && audiologyInstrumentConfig.StyleID != 14) || (audiologyInstrumentConfig.ShellCode != Zenrovio.Hia.Audiology.Definition.ShellCode.RIC && !parentHiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))) && audiologyInstrumentConfig.ProductFamilyGroup != ProductFamilyGroup.ReICBTE && audiologyInstrumentConfig.ProductFamilyGroup != ProductFamilyGroup.NickelLite)
			{
				HIADirectAudioInputAdjustment directAudioInputAdjustment = CreateDirectAudioInputAdjustment(parentInstrument);
				if (directAudioInputAdjustment != null)
				{
					directAudioInputAdjustment.SetParentMemory(memory);
					adjustments.Add(directAudioInputAdjustment.Name, directAudioInputAdjustment);
					EngineeringInstrument engineeringInstrument = parentHiaInstrument.EngineeringInstrument;
					// The firmware memory for this memory index is looked up through
					// GetFirmwareMemory. The enabled state is set only when that firmware memory
					// actually has a DAIMode parameter.
					if (engineeringInstrument.FirmwareData.ParamExists(CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex), ParamIdentifier.DAIMode, GroupIndex.None))
					{
						// None and Auto leave the adjustment enabled, On and Off disable it, and
						// any other value leaves its state untouched.
						switch ((DAIType)engineeringInstrument.GetDAIModeParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex), ParamIdentifier.DAIMode))
						{
							case DAIType.None:
								directAudioInputAdjustment.SetEnabledInternal(enabled: true);
								break;
							case DAIType.Auto:
								directAudioInputAdjustment.SetEnabledInternal(enabled: true);
								break;
							case DAIType.On:
								directAudioInputAdjustment.SetEnabledInternal(enabled: false);
								break;
							case DAIType.Off:
								directAudioInputAdjustment.SetEnabledInternal(enabled: false);
								break;
							default:
								break;
						}
					}
				}
			}
			AddMemoryAdjustment(CreateDirectAudioInputAdvancedAdjustment(parentInstrument.Definition), memory);
			AddMemoryAdjustment(CreateDynamicAdvantageForDAIAdvAdjustment(parentInstrument.Definition), memory);
			AddMemoryAdjustment(CreateTelephoneEnabledAdjustment(parentInstrument), memory);
			// The four circuit features map onto coil adjustments as follows. Telecoil enable
			// needs Telecoil or OpenMi, and Autocoil needs AutomaticTelecoil or OpenMi. ATR needs
			// UsesATR, OpenMi or AutomaticTelecoil, and MT plus mic attenuation need any of the
			// three coil features. Example: with only AutomaticTelecoil, all coil adjustments
			// except telecoil enable are added.
			bool supportsTelecoil = parentHiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.Telecoil);
			bool supportsAutocoil = parentHiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.AutomaticTelecoil);
			bool usesAtr = parentHiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.UsesATR);
			bool supportsOpenMi = parentHiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.OpenMi);
			if (supportsTelecoil || supportsOpenMi)
			{
				AddMemoryAdjustment(CreateTelecoilEnabledAdjustment(), memory);
			}
			if (supportsAutocoil || supportsOpenMi)
			{
				AddMemoryAdjustment(CreateAutocoilEnabledAdjustment(), memory);
			}
			if (usesAtr || supportsOpenMi || supportsAutocoil)
			{
				AddMemoryAdjustment(CreateATREnabledAdjustment(), memory);
			}
			if (supportsTelecoil || supportsAutocoil || supportsOpenMi)
			{
				AddMemoryAdjustment(CreateEnableMTAdjustment(), memory);
				AddMemoryAdjustment(CreateTelecoilMicAttenuationAdjustment(), memory);
			}
			// A fixed-directional instrument still gets the directional adjustment but not the
			// low-frequency roll-off.
			if (parentHiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional) || parentHiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.UsesDirectionalityPlus))
			{
				AddMemoryAdjustment(CreateDirectionalAdjustment(parentInstrument.Definition), memory);
				if (!parentHiaInstrument.IsFixedDirectional)
				{
					AddMemoryAdjustment(CreateDirLowFreqRollOffAdjustment(parentInstrument), memory);
				}
			}
			AddMemoryAdjustment(CreateEarToEarOverrideAdjustment(parentInstrument), memory);
			// Expansion and quiet gain reduction are both attached before the check below. When
			// both factories return non-null, the exception is thrown after both are already in
			// the memory.
			HIAExpansionAdjustment expansionAdjustment = CreateExpansionAdjustment();
			if (expansionAdjustment != null)
			{
				expansionAdjustment.SetParentMemory(memory);
				adjustments.Add(expansionAdjustment.Name, expansionAdjustment);
			}
			HIAExpansionAdjustment quietGainReduction = CreateQuietGainReduction();
			if (quietGainReduction != null)
			{
				quietGainReduction.SetParentMemory(memory);
				adjustments.Add(quietGainReduction.Name, quietGainReduction);
			}
			if (expansionAdjustment != null && quietGainReduction != null)
			{
				throw new AudiologyException("This product is trying to create both the Expansion adjustment and the QuietGainReduction adjustment.  Only one is allowed.");
			}
			AddMemoryAdjustment(CreateNoiseMgmtAdjustment(), memory);
			AddMemoryAdjustment(CreateOtherSpeechGainReduction(parentInstrument.Definition), memory);
			AddMemoryAdjustment(CreateFrequencyTranslationEnabledAdjustment(parentInstrument.Definition), memory);
			AddMemoryAdjustment(CreateFrequencyTranslationGainAdjustment(parentInstrument.Definition), memory);
			AddMemoryAdjustment(CreateFrequencyTranslationRangeAdjustment(parentInstrument.Definition), memory);
			// The frequency translation is created for memory.MemoryIndex, which SetMemoryIndex
			// assigned earlier, after the three translation adjustments are added.
			memory.OnSetFrequencyTranslation(CreateFrequencyTranslation(parentInstrument,memory.MemoryIndex));
			AddMemoryAdjustment(CreateSpatialHearingEnabledAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateNaturalEarEnabledAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateHIATieGSoftAndGAverageTogetherEnableAdjustment(parentInstrument.Definition), memory);
			AddMemoryAdjustment(CreateMusicAdaptationAdjustment(), memory);
			AddMemoryAdjustment(CreateNoiseOnlyGainReduction(parentInstrument.Definition), memory);
			AddMemoryAdjustment(CreateThresholdSpectrumTypeAdjustment(), memory);
			AddMemoryAdjustment(CreateThresholdLowFrequencyFlatAdjustment(), memory);
			AddMemoryAdjustment(CreateThresholdHighFrequencyFlatAdjustment(), memory);
			AddMemoryAdjustment(CreateHIAWindNoiseGainReductionAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateHIAMachineNoiseGainReductionAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateHIAOwnSpeechGainReductionAdjustment(), memory);
			AddMemoryAdjustment(CreateLowThreshholdPresetAdjustment(parentHiaInstrument.Definition), memory);
			AddMemoryAdjustment(CreateLowThreshholdPresetsActiveAdjustment(parentHiaInstrument.Definition), memory);
			AddMemoryAdjustment(CreateHIASingleMicNoiseReductionAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateMonauralNoiseReductionAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateBinauralNoiseReductionEnabledAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateTransientNoiseReductionAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateAudioStreamingOverrideEnabled(parentInstrument), memory);
			AddMemoryAdjustment(CreateAudioStreamingMicrophoneEnabledPerMemory(parentInstrument), memory);
			AddMemoryAdjustment(CreateDirectionalityPlusAdjustment(parentInstrument.Definition), memory);
			AddMemoryAdjustment(CreateE2EPhoneStreamingModeAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateE2EPhoneStreamingMicGainAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateHIAFBCSensitivityAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateHIAFBCMidFrequencyManagementAdjustment(parentInstrument), memory);
			AddMemoryAdjustment(CreateMusicMECOEnableAdjustment(parentInstrument.Definition), memory);
			// The CROS/BiCROS adjustment exists only when the firmware memory for this index
			// defines a LoopBackMode parameter.
			if (parentHiaInstrument.GetParamDefinition(CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex),ParamIdentifier.LoopBackMode) != null)
			{
				AddMemoryAdjustment(CreateCrosBiCrosAdjustment(parentInstrument), memory);
			}
			// Any multi-adjustment factory may return null; the band and channel loops below use
			// null checks or ?. so a missing one is skipped. The returned values are kept so that
			// bands and channels can be attached to them after creation.
			HIAOverallMaxOutputMultiAdjustment overallMaxOutputMultiAdjustment = CreateOverallMaxOutputMultiAdjustment(memory);
			AddMultiMemoryAdjustment(overallMaxOutputMultiAdjustment, memory);
			MultiAdjustmentBase overallGainMultiAdjustment = AddMultiMemoryAdjustment(CreateOverallGainMultiAdjustment(memory), memory);
			MultiAdjustmentBase lowFreqGainMultiAdjustment = AddMultiMemoryAdjustment(CreateLowFreqGainMultiAdjustment(memory), memory);
			MultiAdjustmentBase highFreqGainMultiAdjustment = AddMultiMemoryAdjustment(CreateHighFreqGainMultiAdjustment(memory), memory);
			MultiAdjustmentBase ultraLowFreqGainMultiAdjustment = AddMultiMemoryAdjustment(CreateUltraLowFreqGainMultiAdjustment(memory), memory);
			MultiAdjustmentBase loudMusicGainMultiAdjustment = AddMultiMemoryAdjustment(CreateGainForLoudMusicMultiAdjustment(memory), memory);
			MultiAdjustmentBase softMusicGainMultiAdjustment = AddMultiMemoryAdjustment(CreateGainForSoftMusicMultiAdjustment(memory), memory);
			MusicQuickFitAdjustmentBase bassMusicEqAdjustment = CreateBassMusicEqMultiAdjustment(memory);
			AddMultiMemoryAdjustment(bassMusicEqAdjustment, memory);
			MusicQuickFitAdjustmentBase midMusicEqAdjustment = CreateMidMusicEqMultiAdjustment(memory);
			AddMultiMemoryAdjustment(midMusicEqAdjustment, memory);
			MusicQuickFitAdjustmentBase trebleMusicEqAdjustment = CreateTrebleMusicEqMultiAdjustment(memory);
			AddMultiMemoryAdjustment(trebleMusicEqAdjustment, memory);
			if (overallMaxOutputMultiAdjustment != null)
			{
				// The overall max-output hook runs only when that multi-adjustment exists, after
				// all other multi-adjustments of the memory have been added.
				OnAddOverallMaxOutputMultiAdjustments(overallMaxOutputMultiAdjustment, memory);
			}
			// Creates one band per Definition.BandCount index and skips any index whose band
			// adjustment factory returns null. Each band joins the overall gain group. It also
			// joins either the low or the high group, and the ultra-low group when its index is at
			// most UltraLowFeqLastBandIndex.
			int bandCount = parentInstrument.Definition.BandCount;
			for (int i = 0; i < bandCount; i++)
			{
				HIABandAdjustment bandAdjustment = CreateBandAdjustment(i, parentInstrument.Definition);
				if (bandAdjustment != null)
				{
					Band band = CreateBand(i, bandAdjustment, memory);
					memory.Bands.Add(band);
					// The band adjustment takes its frequency from the band built around it, so
					// CreateBand must run first.
					bandAdjustment.SetFrequency(band.DisplayFrequency);
					// The quick-fit adjustment is preferred when the band has one. Otherwise the
					// plain band adjustment serves as the position adjustment.
					IPositionAdjustment positionAdjustment = band.QuickFitAdjustment ?? (IPositionAdjustment)band.Adjustment;
					// The comparison is strict, so a band whose LowFrequency equals
					// QuickFitLowHighSeparationFrequency goes into the high-frequency group.
					if (band.LowFrequency < QuickFitLowHighSeparationFrequency)
					{
						lowFreqGainMultiAdjustment?.Adjustments.Add(bandAdjustment.Name, positionAdjustment);
					}
					else
					{
						highFreqGainMultiAdjustment?.Adjustments.Add(bandAdjustment.Name, positionAdjustment);
					}
					if (band.BandIndex <= UltraLowFeqLastBandIndex)
					{
						// Unlike the other groups, the ultra-low group always receives
						// band.Adjustment, never the quick-fit adjustment.
						ultraLowFreqGainMultiAdjustment?.Adjustments.Add(bandAdjustment.Name, band.Adjustment);
					}
					overallGainMultiAdjustment?.Adjustments.Add(bandAdjustment.Name, positionAdjustment);
					bandAdjustment.SetParentMemory(memory);
					adjustments.Add(bandAdjustment.Name, bandAdjustment);
				}
			}
			// Music EQ settings are loaded only after all bands exist, one call each for the
			// "Bass", "Mid" and "Treble" controls.
			var musicEqData = new MusicQuickFitData();
			musicEqData.LoadQuickFitControlsSettings(memory, bassMusicEqAdjustment, "Bass");
			musicEqData.LoadQuickFitControlsSettings(memory, midMusicEqAdjustment, "Mid");
			musicEqData.LoadQuickFitControlsSettings(memory, trebleMusicEqAdjustment, "Treble");
			// channelIndex counts the channels in enumeration order and makes a distinct key per
			// channel. Example: GSoft of the second channel is added under its Name followed by
			// "#1". Invariant culture keeps the digits independent of the machine locale.
			var channelIndex = 0;
			foreach (var hiaChannel in memory.Channels)
			{
				var gsoftAdjustment = hiaChannel.Adjustments["GSoft"];
				var gloudAdjustment = hiaChannel.Adjustments["GLoud"];
				if (softMusicGainMultiAdjustment != null && gsoftAdjustment != null)
				{
					softMusicGainMultiAdjustment.Adjustments.Add(gsoftAdjustment.Name + "#" + channelIndex.ToString(CultureInfo.InvariantCulture), gsoftAdjustment);
				}
				if (loudMusicGainMultiAdjustment != null && gloudAdjustment != null)
				{
					loudMusicGainMultiAdjustment.Adjustments.Add(gloudAdjustment.Name + "#" + channelIndex.ToString(CultureInfo.InvariantCulture), gloudAdjustment);
				}
				channelIndex++;
			}
			// The directionality manager is set last, after every adjustment of the memory has
			// been attached.
			memory.SetDirectionalityManager(CreateDirectionalityManager(parentInstrument, memory));
			return memory;
		}

		/// <summary>
		/// Builds a complete instrument from a config, an identity MDA and the engineering
		/// instrument passed as innerInstrument. innerInstrument is dereferenced as an
		/// EngineeringInstrument right away when the definition is built.
		/// </summary>
		protected virtual IAudiologyInstrument CreateInstrumentAndFill(AudiologyInstrumentConfig audiologyInstrumentConfig, IAudiologyIdentityMda identity, object innerInstrument)
		{
			HIABuilderAdapter modelAdaptor = new HIABuilderAdapter();
			EngineeringInstrument engineeringInstrument = innerInstrument as EngineeringInstrument;
			var catalog = new AudiologyDataFactory().Create("IAudiologyGeneralData") as IAudiologyGeneralData;
			// The catalog edition comes from the product line include ID. It falls back to 0 when
			// the factory does not return an IAudiologyGeneralData or when the lookup yields null.
			var catalogEdition = (Catalog)(catalog?.GetCatalogEditionFromProductLineInclude(audiologyInstrumentConfig.ProductLineIncludeID) ?? 0);

			AudiologyInstrumentDefinition definition = new AudiologyInstrumentDefinition(audiologyInstrumentConfig, new HiaFirmwareConfiguration(engineeringInstrument.FirmwareData.FirmwareConfig), new CircuitDefinition(ValidCircuitFeatures(audiologyInstrumentConfig.CircuitFeaturePackageID)), catalogEdition);
			HIAInstrument hiaInstrument = CreateInstrumentObject(definition);
			hiaInstrument.TaperLookup = GetTaperLookup();
			hiaInstrument.Model.FrequencySetProvider = CreateFrequencySetProvider();
			hiaInstrument.InstrumentBuilder = this;
			// The engineering instrument is connected before SetConfigAndMDA runs, and the
			// instrument's FittingMDA is read only after that call.
			modelAdaptor.SetEngineeringInstrument(hiaInstrument, engineeringInstrument, GetModelAdaptor(hiaInstrument));
			SetConfigAndMDA(hiaInstrument, identity, audiologyInstrumentConfig, engineeringInstrument);
			IFittingMdaV1 fittingMda = (IFittingMdaV1)hiaInstrument.FittingMDA;
			// When a fitting MDA exists and the upgrade status is anything other than
			// NotApplicable, Renegade or Failed, parameter loading is skipped. The instrument then
			// returns with one bare memory that has no channels or adjustments.
			if (fittingMda != null && fittingMda.HAFirmwareUpgradeStatus != HAFirmwareUpgradeState.NotApplicable && fittingMda.HAFirmwareUpgradeStatus != HAFirmwareUpgradeState.Renegade && fittingMda.HAFirmwareUpgradeStatus != HAFirmwareUpgradeState.Failed)
			{
				HIAMemory memory = CreateMemory(hiaInstrument);
				memory.SetParentInstrument(hiaInstrument);
				hiaInstrument.Memories.Add(memory);
				return hiaInstrument;
			}
			hiaInstrument.Model.SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates(false);
			// Memory-block data-changed events stay suspended while creation parameters are
			// written. They are resumed right after loading.
			engineeringInstrument.SuspendMemoryBlockDataChangedEvent();
			// With m_skipLoadCreationParametersForUnitTests set, only the DFOG parameters are
			// loaded instead of the full creation parameters.
			if (!m_skipLoadCreationParametersForUnitTests)
			{
				LoadCreationParameters(engineeringInstrument, audiologyInstrumentConfig);
			}
			else
			{
				LoadDFOGParameters(engineeringInstrument, audiologyInstrumentConfig);
			}
			engineeringInstrument.ResumeMemoryBlockDataChangedEvent();
			// The vent and acoustic plumbing modeling call is repeated after parameter loading,
			// and ReflectInnerInstrument runs only after that.
			hiaInstrument.Model.SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates(false);
			ReflectInnerInstrument(audiologyInstrumentConfig, hiaInstrument, false, true);
			return hiaInstrument;
		}
	}
}
