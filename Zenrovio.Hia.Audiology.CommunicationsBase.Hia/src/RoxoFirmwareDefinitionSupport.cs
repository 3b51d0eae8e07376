/*
 * Supplies the Roxo-specific pieces of the HIA firmware definition support: a lookup from
 * content-type index to memory type IDs, data-logging control, and the resync that runs after a
 * read. After a read, OnSyncAdjustmentsSeparateFromApplyReadTransaction checks which content types
 * were read. For each matching group it brings instrument adjustments back in line with the
 * parameters just read, then fires model-changed events so dependent views are rebuilt. Per-memory
 * work goes through SyncMemoryAdjustments, which pairs the parameter sync with the event for that
 * memory. Any EngineeringException raised during the resync is passed to ExceptionMapper.
 */
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
	public class RoxoFirmwareDefinitionSupport : HIAFirmwareDefinitionSupport
	{
		protected override MemoryTypeID[][] CreateContentTypeMapping()
		{
			// The array has 125 slots, but only indices 1 to 38 and 50 to 52 are filled, each with
			// a one-element array; index 0, 39 to 49 and 53 to 124 stay null, so callers must
			// allow a null lookup. Assignment order does not matter because each index is written
			// once.
			MemoryTypeID[][] mapping = new MemoryTypeID[125][];
			mapping[1] = new MemoryTypeID[1]
			{
				(MemoryTypeID)524
			};
			mapping[50] = new MemoryTypeID[1]
			{
				(MemoryTypeID)25
			};
			mapping[2] = new MemoryTypeID[1]
			{
				(MemoryTypeID)523
			};
			mapping[51] = new MemoryTypeID[1]
			{
				(MemoryTypeID)24
			};
			mapping[3] = new MemoryTypeID[1]
			{
				(MemoryTypeID)522
			};
			mapping[4] = new MemoryTypeID[1]
			{
				(MemoryTypeID)503
			};
			mapping[5] = new MemoryTypeID[1]
			{
				(MemoryTypeID)505
			};
			mapping[6] = new MemoryTypeID[1]
			{
				(MemoryTypeID)506
			};
			mapping[7] = new MemoryTypeID[1]
			{
				(MemoryTypeID)507
			};
			mapping[8] = new MemoryTypeID[1]
			{
				(MemoryTypeID)508
			};
			mapping[9] = new MemoryTypeID[1]
			{
				(MemoryTypeID)532
			};
			mapping[11] = new MemoryTypeID[1]
			{
				(MemoryTypeID)11
			};
			mapping[10] = new MemoryTypeID[1]
			{
				(MemoryTypeID)501
			};
			mapping[12] = new MemoryTypeID[1]
			{
				(MemoryTypeID)44
			};
			mapping[13] = new MemoryTypeID[1]
			{
				(MemoryTypeID)560
			};
			mapping[14] = new MemoryTypeID[1]
			{
				(MemoryTypeID)550
			};
			mapping[15] = new MemoryTypeID[1]
			{
				(MemoryTypeID)570
			};
			mapping[16] = new MemoryTypeID[1]
			{
				(MemoryTypeID)537
			};
			mapping[17] = new MemoryTypeID[1]
			{
				(MemoryTypeID)526
			};
			mapping[18] = new MemoryTypeID[1]
			{
				(MemoryTypeID)584
			};
			mapping[19] = new MemoryTypeID[1]
			{
				(MemoryTypeID)585
			};
			mapping[20] = new MemoryTypeID[1]
			{
				(MemoryTypeID)539
			};
			mapping[22] = new MemoryTypeID[1]
			{
				(MemoryTypeID)574
			};
			mapping[21] = new MemoryTypeID[1]
			{
				(MemoryTypeID)535
			};
			mapping[23] = new MemoryTypeID[1]
			{
				(MemoryTypeID)534
			};
			mapping[24] = new MemoryTypeID[1]
			{
				(MemoryTypeID)513
			};
			mapping[25] = new MemoryTypeID[1]
			{
				(MemoryTypeID)47
			};
			mapping[26] = new MemoryTypeID[1]
			{
				(MemoryTypeID)583
			};
			mapping[28] = new MemoryTypeID[1]
			{
				(MemoryTypeID)40
			};
			mapping[27] = new MemoryTypeID[1]
			{
				(MemoryTypeID)53
			};
			mapping[29] = new MemoryTypeID[1]
			{
				(MemoryTypeID)55
			};
			mapping[30] = new MemoryTypeID[1]
			{
				(MemoryTypeID)590
			};
			mapping[31] = new MemoryTypeID[1]
			{
				(MemoryTypeID)594
			};
			mapping[32] = new MemoryTypeID[1]
			{
				(MemoryTypeID)62
			};
			mapping[33] = new MemoryTypeID[1]
			{
				(MemoryTypeID)63
			};
			mapping[34] = new MemoryTypeID[1]
			{
				(MemoryTypeID)610
			};
			mapping[35] = new MemoryTypeID[1]
			{
				(MemoryTypeID)559
			};
			mapping[36] = new MemoryTypeID[1]
			{
				(MemoryTypeID)76
			};
			mapping[37] = new MemoryTypeID[1]
			{
				(MemoryTypeID)78
			};
			mapping[38] = new MemoryTypeID[1]
			{
				(MemoryTypeID)77
			};
			mapping[52] = new MemoryTypeID[1]
			{
				(MemoryTypeID)83
			};
			return mapping;
		}

		/// <summary>
		/// Empty override, so calling it has no effect for this family; data logging is only set
		/// through the EEPROM method below.
		/// </summary>
		public override void EnableDataLogInRAM(double DataLoggingValueToSet)
		{
		}

		public override InstrumentContentTypes EnableDataLogInEEPROM(double DataLoggingValueToSet)
		{
			// The double cast throws InvalidCastException unless AudiologyInstrument is an
			// HIAInstrument that is also an EngineeringInstrument.
			EngineeringInstrument engineeringInstrument = (EngineeringInstrument)(HIAInstrument)AudiologyInstrument;
			// The same value goes to index 0 and index 1 of parameter 551 in memory type 11, so
			// both entries always match after this call.
			engineeringInstrument.SetParamValue((MemoryTypeID)11, (ParamIdentifier)551, 0, DataLoggingValueToSet);
			engineeringInstrument.SetParamValue((MemoryTypeID)11, (ParamIdentifier)551, 1, DataLoggingValueToSet);
			// Returns the content type that holds the changed values, so the caller knows what
			// this change touched.
			return InstrumentContentTypes.DataLogControlParameters;
		}

		public override IInstrumentWriteTransaction ClearSelfLearning(Side side, IAudiologyInstrumentHandle audiologyInstrumentHandle = null)
		{
			// Always throws, whatever side or handle is passed, so callers must not offer this
			// operation for these instruments.
			throw new AudiologyException("Cannot use Self Learning for Roxo based instruments.");
		}

		protected override void OnSyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes)
		{
			// Only EngineeringException is caught; other exception types pass to the caller
			// unchanged.
			try
			{
				if (instrument != null)
				{
					// A CriticalBlock_A read counts both as a global read and as a Memory 1 read,
					// so it triggers this block and the next one. Global sync runs first, so the
					// plumbing and event updates see synced values.
					if (contentTypes.ContainsContent(InstrumentContentTypes.CriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.GlobalParameters))
					{
						((HIAInstrument)instrument).SyncInstrumentAdjustmentsWithUntrustedParameters();
						UpdateAcousticPlumbingItemOnRead(instrument);
						UpdateAllPerformanceStrings(instrument);
						((HIAInstrument)instrument).UpdateTwoStateOutputMode();
					}
					// Memory index 0 is Memory 1, so it needs no Count guard, unlike memories 2 to
					// 4 below.
					if (contentTypes.ContainsContent(InstrumentContentTypes.CriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.Memory1Parameters))
					{
						SyncMemoryAdjustments(instrument, 0);
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.RealEarMeasurementData))
					{
						// The RECD curve is loaded first, so the events fired next for every
						// memory reflect the new measurement.
						instrument.Model.LoadRECDMeasuredCurveFromEngineering();
						UpdateAllPerformanceStrings(instrument);
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.SelfDiagnosisData) || contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange01))
					{
						if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
						{
							// Both flags are set before the refresh, which then works from data
							// read from the aid and not from session data.
							instrument.SelfDiagnostics.UseSessionFlag = false;
							instrument.SelfDiagnostics.UseAidDataFlag = true;
							(instrument as HIAInstrument).RefreshSelfDiagnosticAdjustments(instrument.SelfDiagnostics.BaselineCaptured);
						}
					}
					// The Count guard skips memories the instrument lacks; with two memories,
					// Memory3 and Memory4 content is ignored.
					if (contentTypes.ContainsContent(InstrumentContentTypes.Memory2Parameters) && instrument.Memories.Count > 1)
					{
						SyncMemoryAdjustments(instrument, 1);
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.Memory3Parameters) && instrument.Memories.Count > 2)
					{
						SyncMemoryAdjustments(instrument, 2);
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.Memory4Parameters) && instrument.Memories.Count > 3)
					{
						SyncMemoryAdjustments(instrument, 3);
					}
					if (contentTypes.ContainsContent(InstrumentContentTypes.VoiceOCLNotificationDirectory) || contentTypes.ContainsContent(InstrumentContentTypes.VoiceNotificationDirectory))
					{
						((HIAInstrument)instrument).RefreshVoiceNotificationAdjustments();
					}
				}
			}
			catch (EngineeringException exception)
			{
				// Turns the engineering error into the mapped exception and throws it, so this
				// method never returns normally after a caught failure.
				ExceptionMapper.MapAndThrowEngineeringException(exception);
			}
		}

		/// <summary>
		/// Syncs one memory's adjustments and then fires its event, so listeners never see the
		/// event before the sync.
		/// </summary>
		private static void SyncMemoryAdjustments(IAudiologyInstrument instrument, int memoryIndex)
		{
			((HIAInstrument)instrument).SyncAdjustmentsWithUntrustedParametersPerMemory(memoryIndex);
			UpdateMemoryPerformanceStrings(instrument, memoryIndex);
		}

		private static void UpdateAllPerformanceStrings(IAudiologyInstrument instrument)
		{
			// Fires one event per memory, from 0 to Count minus 1; with no memories, nothing is
			// fired.
			for (int i = 0; i < instrument.Memories.Count; i++)
			{
				UpdateMemoryPerformanceStrings(instrument, i);
			}
		}

		/// <summary>
		/// Needs the model adapter to be an HIAModelAdapter; any other adapter type makes the
		/// as-cast yield null, and the call then throws.
		/// </summary>
		private static void UpdateMemoryPerformanceStrings(IAudiologyInstrument instrument, int memoryIndex)
		{
			(instrument.Model.ModelAdapter as HIAModelAdapter).ManuallyFireModelChangedEvent(memoryIndex);
		}
	}
}
