/*
 * Adjusts the inherited content-type table, decides whether to mute before a write from two
 * per-memory adjustments, and rebuilds audiology-level state after a read. The post-read method
 * checks which content types arrived and, for each, refreshes the matching instrument-wide data or
 * memory slot. After each memory refresh it loads that memory's self-learning values. It then
 * fires a model-changed event for every memory. The DataWasReadFromAid flag on each memory's
 * self-learning object is shared state that makes the aid's self-learning values load only once
 * per memory object.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
	public class IstanbulIndriInchwormFirmwareDefinitionSupport : InnsbruckImpalaFirmwareDefinitionSupport
	{
		/// <summary>
		/// Starts from the base table and overwrites five slots, later assignments replacing
		/// whatever the base put there. Slots 39 and 76 both end up with the same virtual segment.
		/// </summary>
		protected override MemoryTypeID[][] CreateContentTypeMapping()
		{
			MemoryTypeID[][] mapping = base.CreateContentTypeMapping();
			mapping[41] = new MemoryTypeID[]
			{
				MemoryTypeID.MEM_CAL2_REMOTE
			};
			mapping[39] = new MemoryTypeID[]
			{
				MemoryTypeID.MEM_VIRTUAL03_SEG
			};
			mapping[76] = new MemoryTypeID[]
			{
				MemoryTypeID.MEM_VIRTUAL03_SEG
			};
			mapping[67] = new MemoryTypeID[]
			{
				MemoryTypeID.IDENTIFICATION_BLOCK
			};
			mapping[61] = new MemoryTypeID[]
			{
				MemoryTypeID.MEM_VIRTUAL_SyncNot
			};
			// Slot 29 is left with no memory type array instead of the inherited one.
			mapping[29] = null;
			return mapping;
		}

		/// <summary>
		/// Muting is requested only when both features are on in the same memory. For example,
		/// tinnitus on and frequency translation off gives false.
		/// </summary>
		public override bool MuteBeforeWrite(int memoryIndex)
		{
			return this.IsTinnitusEnabledInTheMemory(memoryIndex) && this.IsFrequencyTranslationEnabledInTheMemory(memoryIndex);
		}

		/// <summary>
		/// Returns true only if the memory exists, has a TinnitusEnabled adjustment, and that
		/// adjustment is enabled with a position above 0. A position of 0 counts as off even when
		/// enabled. A missing memory or adjustment yields false, not an exception.
		/// </summary>
		protected bool IsTinnitusEnabledInTheMemory(int memoryIndex)
		{
			bool result = false;
			IMemory memory = base.AudiologyInstrument.GetMemory(memoryIndex);
			if (memory != null)
			{
				IMemoryAdjustment memoryAdjustment = memory.Adjustments["TinnitusEnabled"];
				if (memoryAdjustment != null)
				{
					// The adjustment is assumed to implement both IPositionAdjustment and
					// IAdjustment. Otherwise these casts throw InvalidCastException.
					if (((IPositionAdjustment)memoryAdjustment).Position > 0 && ((IAdjustment)memoryAdjustment).Enabled)
					{
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the same rule as the tinnitus check, applied to the FrequencyTranslationEnabled
		/// adjustment.
		/// </summary>
		protected bool IsFrequencyTranslationEnabledInTheMemory(int memoryIndex)
		{
			bool result = false;
			IMemory memory = base.AudiologyInstrument.GetMemory(memoryIndex);
			if (memory != null)
			{
				IMemoryAdjustment memoryAdjustment = memory.Adjustments["FrequencyTranslationEnabled"];
				if (memoryAdjustment != null)
				{
					if (((IPositionAdjustment)memoryAdjustment).Position > 0 && ((IAdjustment)memoryAdjustment).Enabled)
					{
						result = true;
					}
				}
			}
			return result;
		}

		protected override void OnSyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes)
		{
			try
			{
				// A null instrument makes the whole method a no-op.
				if (instrument != null)
				{
					// Instrument-wide data is synced before any memory refresh, so the later
					// per-memory steps run on updated global adjustments.
					if (contentTypes.ContainsContent(InstrumentContentTypes.TatraCriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.GlobalParameters))
					{
						((HIAInstrument)instrument).SyncInstrumentAdjustmentsWithUntrustedParameters();
						// The side parameter is written as 1 for Left and 2 for any other side
						// value.
						Side side = instrument.Side;
						((HIAInstrument)instrument).SetParamValue(MemoryTypeID.MEM_VIRTUAL_SIDE, ParamIdentifier.PARAM_SIDE, (double)((side == Side.Left) ? 1 : 2));
						base.UpdateAcousticPlumbingItemOnRead(instrument);
						((AudiologyInstrumentBase)((HIAInstrument)instrument)).UpdateTwoStateOutputMode();
					}
					// Memory 0 is refreshed without a count check, unlike memories 1 to 4 below.
					if (contentTypes.ContainsContent(InstrumentContentTypes.TatraCriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.Memory1Parameters))
					{
						((HIAInstrument)instrument).RefreshMemoryFromInstrument(0);
						// Self-learning is read after the refresh, from the firmware memory that
						// matches index 0.
						this.CreateSelfLearning(instrument, 0);
					}
					// Real-ear data is loaded only when the content type was read and the
					// definition supports the feature.
					if (contentTypes.ContainsContent(InstrumentContentTypes.RealEarMeasurementData) && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedRealEarMeasurement))
					{
						instrument.Model.LoadAdvancedRealEarErrorFromEngineeringOnRead();
						instrument.Model.LoadAdvancedRealEarResponsesFromEngineeringOnRead();
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.SelfDiagnosisData) && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
					{
						// The flags are set before the refresh so it works from aid data, with the
						// captured baseline passed in.
						instrument.SelfDiagnostics.UseSessionFlag = false;
						instrument.SelfDiagnostics.UseAidDataFlag = true;
						(instrument as HIAInstrument).RefreshSelfDiagnosticAdjustments(instrument.SelfDiagnostics.BaselineCaptured);
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.UserCalibration2ParametersRAM))
					{
						instrument.Model.SaveMSGCurvesOnRead();
					}
					// Either virtual range refreshes memories 1 to 3. Each index is guarded by
					// Memories.Count, so an instrument with 2 memories refreshes only index 1
					// here.
					if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) || contentTypes.ContainsContent(InstrumentContentTypes.Memory2Parameters))
					{
						if (instrument.Memories.Count > 1)
						{
							((HIAInstrument)instrument).RefreshMemoryFromInstrument(1);
							this.CreateSelfLearning(instrument, 1);
						}
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) || contentTypes.ContainsContent(InstrumentContentTypes.Memory3Parameters))
					{
						if (instrument.Memories.Count > 2)
						{
							((HIAInstrument)instrument).RefreshMemoryFromInstrument(2);
							this.CreateSelfLearning(instrument, 2);
						}
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) || contentTypes.ContainsContent(InstrumentContentTypes.Memory4Parameters))
					{
						if (instrument.Memories.Count > 3)
						{
							((HIAInstrument)instrument).RefreshMemoryFromInstrument(3);
							this.CreateSelfLearning(instrument, 3);
						}
					}
					// Index 4 is guarded by a GetMemory null check rather than the count.
					// VirtualMemoryRange02 does not trigger it, and the memory-based E2E refresh
					// follows the self-learning load.
					if (contentTypes.ContainsContent(InstrumentContentTypes.Memory5Parameters) || contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) || contentTypes.ContainsContent(InstrumentContentTypes.AutoStreamingMemoryBank))
					{
						if (instrument.GetMemory(4) != null)
						{
							((HIAInstrument)instrument).RefreshMemoryFromInstrument(4);
							this.CreateSelfLearning(instrument, 4);
							((HIAInstrument)instrument).RefreshMemoryBasedE2E();
						}
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.Wireless_Configuration))
					{
						((HIAInstrument)instrument).RefreshRemoteControlAdjustment();
						((HIAInstrument)instrument).RefreshVolumeControlDirectionAdjustment();
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.VoiceOCLNotificationDirectory) || contentTypes.ContainsContent(InstrumentContentTypes.VoiceNotificationDirectory))
					{
						((HIAInstrument)instrument).RefreshVoiceNotificationAdjustments();
					}
					// The event fires for every memory, whether or not its content type was part
					// of this read.
					foreach (IMemory memory in instrument.Memories)
					{
						(instrument.Model.ModelAdapter as HIAModelAdapter).ManuallyFireModelChangedEvent(memory.MemoryIndex);
					}
				}
			}
			catch (Zenrovio.Hia.Engineering.EngineeringException exception)
			{
				// Only EngineeringException is caught and handed to ExceptionMapper. Other
				// exception types propagate unchanged.
				ExceptionMapper.MapAndThrowEngineeringException(exception);
			}
		}

		/// <summary>
		/// Requires a memory at memoryIndex, because a null result from GetMemory would fail on the
		/// cast and property access.
		/// </summary>
		protected void CreateSelfLearning(IAudiologyInstrument ai, int memoryIndex)
		{
			if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
			{
				SelfLearningBase selfLearningBase = (SelfLearningBase)ai.GetMemory(memoryIndex).SelfLearning;
				// After the first successful load the flag stays true, so later reads leave the
				// learned values already held in the object unchanged.
				if (!selfLearningBase.DataWasReadFromAid)
				{
					bool dataWasReadFromAid = false;
					double selfLearnedVolumeControl = 0.0;
					MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
					HIAInstrument hiaInstrument = (HIAInstrument)ai;
					selfLearnedVolumeControl = hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifier.SL_PARAM_VOLUMECONTROL, 0);
					double paramValue = hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifier.SL_PARAM_ENABLE, 0);
					// Any nonzero enable value counts as applied. For example, 1.0 gives true and
					// 0.0 gives false.
					dataWasReadFromAid = (paramValue != 0.0);
					selfLearningBase.SelfLearnedVC = selfLearnedVolumeControl;
					selfLearningBase.SelfLearningApplied = dataWasReadFromAid;
					// The flag is set even when self-learning is disabled in the aid, which marks
					// the memory as already loaded.
					selfLearningBase.DataWasReadFromAid = true;
				}
			}
		}
	}
}
