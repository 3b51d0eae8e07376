using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// Factory methods for copy-fitting aspects that keep selected settings on the destination
	/// instrument instead of taking them from the source fitting. Each returns
	/// CopyFittingMementoAspect.Empty, or an aspect gated by OnlyIf, when the feature or parameter
	/// is absent.
	/// </summary>
	public static class TatraCopyFittingExceptions
	{
		public static CopyFittingMementoAspect GetAspectToMaintainWirelessConfiguration( TatraInstrument instrument )
		{
			if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl))
			{
				return CopyFittingMementoAspect.Empty;
			}
			// Every wireless memory parameter is kept except those starting with
			// "WI_RemoteControl_Address". The address is handled by
			// GetAspectToMaintainRemoteControlAddress, which picks the source or destination value
			// from the interlinked switches.
			CopyFittingMementoAspect[] mementos = ((IEnumerable<IParamDefinition>)instrument.FirmwareData.GetParameterCollection(MemoryTypeID.WirelessMemory).ParameterDefinitionList).Where((Func<IParamDefinition, bool>)((IParamDefinition param) => !param.ParameterName.StartsWith("WI_RemoteControl_Address"))).Select((Func<IParamDefinition, CommonMemoryAccessMemento>)((IParamDefinition param) => new CommonMemoryAccessMemento(instrument, MemoryTypeID.WirelessMemory, param.ParameterIdentifier, (int?)param.Channel))).ToArray();
			// The OnlyIf repeats the early feature check so the condition is evaluated again when
			// the aspect runs. Cleanup refreshes the remote-control adjustment after the kept
			// values are written back.
			return new CompositeCopyFittingAspect(mementos).OnlyIf(() => instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl)).WithCleanup(instrument.RefreshRemoteControlAdjustment);
		}

		public static CopyFittingMementoAspect GetAspectToMaintainBlueToothWirelessConfiguration( TatraInstrument instrument )
		{
			if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BlueToothAddressMemoryDataInWireless))
			{
				return CopyFittingMementoAspect.Empty;
			}
			// The Bluetooth memory type is resolved through the instrument, so the parameter
			// collection and the mementos use the same mapped ID.
			MemoryTypeID blueToothWirelessMemory = instrument.GetMemoryType(MemoryTypeID.BlueToothWirelessMemory);
			// Only identity and name parameters are kept, matched by name prefix. A prefix match
			// also catches any channel or indexed variants that share the prefix.
			CopyFittingMementoAspect[] mementos = ((IEnumerable<IParamDefinition>)instrument.FirmwareData.GetParameterCollection(blueToothWirelessMemory).ParameterDefinitionList).Where((Func<IParamDefinition, bool>)((IParamDefinition param) => param.ParameterName.StartsWith("Device_Name") || param.ParameterName.StartsWith("HA_ID") || param.ParameterName.StartsWith("Other_HA_ID") || param.ParameterName.StartsWith("Memory5_Name") || param.ParameterName.StartsWith("Memory6_Name"))).Select((Func<IParamDefinition, CommonMemoryAccessMemento>)((IParamDefinition param) => new CommonMemoryAccessMemento(instrument, blueToothWirelessMemory, param.ParameterIdentifier, (int?)param.Channel))).ToArray();
			return new CompositeCopyFittingAspect(mementos).OnlyIf(() => instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BlueToothAddressMemoryDataInWireless));
		}

		/// <summary>
		/// In Uc 73 the switches CPEDEnable(1|0), RemoteControlEnable(1|0) and LightningAdapterEnable(1|0) are interlinked.
		/// CPED or Remote Control will send OSE in the startup pattern depending on which device is plugged in
		/// When copy of settings from a UC75 instruments to UC73, verify the CPEDEnable, RemoteControlEnable/LightningAdapterEnable
		/// adjustment settings on the destination instrument (instrument) are same as that of source instrument (aiSource)
		/// and if not, change the adjustment setting to appropriate.
		/// If CPEDEnable and RemoteControlEnable are not avaiable in either source or destination instrument then maintain CPEDEnabl and 
		/// RemoteControlEnable positions in the destination instrument same as before the copy operation.
		/// 
		/// There could also be a situation where the LightningAdapterEnable is true without CPEDEnable or RemoteControlEnable depending on which
		/// device is plugged in. Steps have been taken to handle this situation
		/// 
		/// WI_RemoteControl_Address and MFG_RemoteControl_Address parameters could only be 1, 2 or 4. Copy operation
		/// should not end up in a situation where these parameter could take on any other value including NA (18).
		/// Maintain these parameter values (WI_RemoteControl_Address and MFG_RemoteControl_Address)
		/// in the destination instrument same as before the copy operation..
		/// </summary>
		public static CopyFittingMementoAspect GetAspectToMaintainRemoteControlAddress(TatraInstrument aiDest, TatraInstrument aiSource)
		{
			// -1 marks "adjustment not present" for each switch position. ExecuteLogicInUC73_299
			// relies on this sentinel to skip switches missing on the source.
			int destCPEDAdjPos = aiDest.Adjustments["CellPhoneEntertainmentDeviceEnabled"] != null ? ((IPositionAdjustment)aiDest.Adjustments["CellPhoneEntertainmentDeviceEnabled"]).Position : -1;
			int sourceCPEDAdjPos = aiSource.Adjustments["CellPhoneEntertainmentDeviceEnabled"] != null ? ((IPositionAdjustment)aiSource.Adjustments["CellPhoneEntertainmentDeviceEnabled"]).Position : -1;
			int destRCAdjPos = aiDest.Adjustments["RemoteControlEnabled"] != null ? ((IPositionAdjustment)aiDest.Adjustments["RemoteControlEnabled"]).Position : -1;
			int sourceRCAdjPos = aiSource.Adjustments["RemoteControlEnabled"] != null ? ((IPositionAdjustment)aiSource.Adjustments["RemoteControlEnabled"]).Position : -1;
			int destLAAdjPos = aiDest.Adjustments["LightningAdapterEnabled"] != null ? ((IPositionAdjustment)aiDest.Adjustments["LightningAdapterEnabled"]).Position : -1;
			int sourceLAAdjPos = aiSource.Adjustments["LightningAdapterEnabled"] != null ? ((IPositionAdjustment)aiSource.Adjustments["LightningAdapterEnabled"]).Position : -1;

			// The addresses are captured now, before the copy overwrites the destination, so the
			// restore delegate can still see the pre-copy destination values.
			int destRCAddress = aiDest.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl) ? aiDest.InstrumentRemoteControlFeature.RemoteControlAddress : -1;
			int sourceRCAddress = aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl) ? aiSource.InstrumentRemoteControlFeature.RemoteControlAddress : -1;

			// Capture does nothing here because all state was taken when the aspect was built.
			// Only the restore delegate acts.
			return new DelegatingCopyFittingAspect(delegate
			{
			}, delegate
			{
				TatraCopyFittingExceptions.HandleRemoteControlRestoreBehavior(aiDest,
					delegate()
					{
						TatraCopyFittingExceptions.ExecuteLogicInUC73_299(aiDest, destCPEDAdjPos, sourceCPEDAdjPos, destRCAdjPos, sourceRCAdjPos, destLAAdjPos, sourceLAAdjPos, destRCAddress, sourceRCAddress);
					});
			}).OnlyIf(() => aiDest.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl));
		}

		/// <summary>
		/// The order matters: the switch and address logic runs first, and the remote-control
		/// adjustment is refreshed afterwards so it reflects the values just written.
		/// </summary>
		private static void HandleRemoteControlRestoreBehavior(TatraInstrument instrument, Action executeApplicableLogic)
		{
			executeApplicableLogic();
			instrument.RefreshRemoteControlAdjustment();
		}

		/// <summary>
		/// If all three destination switches were 0, the first switch present on the source is
		/// copied with the source address. Otherwise the first destination switch that is 1 is
		/// rewritten with the pre-copy destination address. If no branch matches, nothing is
		/// changed.
		/// </summary>
		private static void ExecuteLogicInUC73_299(TatraInstrument aiDest, int destCPEDAdjPos, int sourceCPEDAdjPos, int destRCAdjPos, int sourceRCAdjPos, int destLAAdjPos, int sourceLAAdjPos, int destRCAddress, int sourceRCAddress)
		{
			//If either CPED or Remote or Lightning Adapter is the primary interlinked device in the source instrument then 
			//set CPEDEnable or RemoteControlEnable or LightningAdapterEnable to 1 in the destination instrument.
			if (destCPEDAdjPos == 0 && destRCAdjPos == 0 && destLAAdjPos == 0)
			{
				//CPED is the primary interlinked device in the source instrument
				if (sourceCPEDAdjPos != -1)
				{
					((IPositionAdjustment)aiDest.Adjustments["CellPhoneEntertainmentDeviceEnabled"]).Position = sourceCPEDAdjPos;
					// The source address is only assigned when the source supports
					// RemoteControlEnabledAdv. Otherwise sourceRCAddress is -1 and that value is
					// what gets written.
					aiDest.InstrumentRemoteControlFeature.RemoteControlAddress = sourceRCAddress;
				}
				//Remote is the primary interlinked device in the source instrument
				else if (sourceRCAdjPos != -1)
				{
					((IPositionAdjustment)aiDest.Adjustments["RemoteControlEnabled"]).Position = sourceRCAdjPos;
					aiDest.InstrumentRemoteControlFeature.RemoteControlAddress = sourceRCAddress;
				}
				//Lightning Adapter is the primary interlinked device in the source instrument
				else if (sourceLAAdjPos != -1)
				{
					((IPositionAdjustment)aiDest.Adjustments["LightningAdapterEnabled"]).Position = sourceLAAdjPos;
					aiDest.InstrumentRemoteControlFeature.RemoteControlAddress = sourceRCAddress;
				}
			}
			else
			{
				//CPED is the primary interlinked device in the destination instrument
				if (destCPEDAdjPos == 1)
				{
					((IPositionAdjustment)aiDest.Adjustments["CellPhoneEntertainmentDeviceEnabled"]).Position = destCPEDAdjPos;
					aiDest.InstrumentRemoteControlFeature.RemoteControlAddress = destRCAddress;
				}
				//Remote is the primary interlinked device in the destination instrument
				else if (destRCAdjPos == 1)
				{
					((IPositionAdjustment)aiDest.Adjustments["RemoteControlEnabled"]).Position = destRCAdjPos;
					aiDest.InstrumentRemoteControlFeature.RemoteControlAddress = destRCAddress;
				}
				//Lightning Adapter is the primary interlinked device in the destination instrument
				else if (destLAAdjPos == 1)
				{
					((IPositionAdjustment)aiDest.Adjustments["LightningAdapterEnabled"]).Position = destLAAdjPos;
					aiDest.InstrumentRemoteControlFeature.RemoteControlAddress = destRCAddress;
				}
			}
		}

		public static CopyFittingMementoAspect GetAspectToMaintainMECOTimeConstants(TatraInstrument instrument)
		{
			// These parameters are kept for every memory, so 7 parameters times N memories gives
			// 7N mementos. For example, 4 memories produce 28.
			List<ParamIdentifier> ecParams = new List<ParamIdentifier>() { ParamIdentifier.EC_MECO_Compressor_Attack_Adj, ParamIdentifier.EC_MECO_Compressor_Release_Adj, ParamIdentifier.EC_MECO_Limiter_Attack_Adj, ParamIdentifier.EC_MECO_Limiter_Release_Adj, ParamIdentifier.EC_MECO_Noah_Sound_Type_Mode, ParamIdentifier.MECO_Signal_Timeout, ParamIdentifier.EC_MECO_Enable_Adj };
			List<CommonMemoryAccessMemento> mementos = new List<CommonMemoryAccessMemento>();

			foreach (IMemory memory in instrument.GetAllMemories())
			{
				// Each memory index is mapped to its firmware memory and then to the
				// instrument-specific memory type before the parameters are addressed.
				MemoryTypeID firmwareMemory = instrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex));
				foreach (ParamIdentifier param in ecParams)
				{
					// A null channel is passed, unlike the per-parameter channels used in the
					// wireless aspects.
					mementos.Add(new CommonMemoryAccessMemento(instrument, firmwareMemory, param, null));
				}
			}
			CopyFittingMementoAspect[] aspects = mementos.ToArray();
			CompositeCopyFittingAspect compositeAspect = new CompositeCopyFittingAspect(aspects);
			// The whole set applies only when the firmware configuration supports Evanston
			// features.
			return compositeAspect.OnlyIf(() => instrument.Definition.FirmwareConfig.SupportsEvanstonFeatures);
		}

		public static CopyFittingMementoAspect GetAspectToMaintainAADAvailable(TatraInstrument instrument)
		{
			// The value is computed at capture time from both instruments and written back to the
			// destination at restore.
			return new DelegatingCopyFittingAspect<double>((Func<IAudiologyInstrument, double>)delegate(IAudiologyInstrument sourceInstrument)
			{
				return GetAutomaticAdaptiveDirectionalityAvailableValue(instrument, sourceInstrument);
			}, (Action<double>)delegate(double value)
			{
				instrument.SetParamValue(MemoryTypeID.Env, ParamIdentifier.AutomaticAdaptiveDirectionalityAvailable, value);
			}).WithCleanup((Action)delegate
			{
				// After the parameter is written, the AADAvailable adjustment position is resynced
				// from the parameters if that adjustment exists.
				if (instrument.Adjustments["AADAvailable"] != null)
				{
					(instrument.Adjustments["AADAvailable"] as HIAAdjustmentBase).SyncPositionWithParameters(false);
				}
			}).OnlyIf(() => instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionality) && instrument.GetParamDefinition(memoryTypeID: MemoryTypeID.Env, paramID: ParamIdentifier.AutomaticAdaptiveDirectionalityAvailable, channelIndex: 0) != null);
		}

		/// <summary>
		/// If the destination and source values differ, 1 is returned. For example, 0 on the
		/// destination and 1 on the source gives 1. Equal values keep the destination's own value.
		/// </summary>
		private static double GetAutomaticAdaptiveDirectionalityAvailableValue(TatraInstrument destinationInstrument, IAudiologyInstrument sourceInstrument)
		{
			// The cast to HIAInstrument assumes the source is an HIAInstrument. Any other type
			// throws InvalidCastException.
			if(destinationInstrument.GetParamValue(memoryTypeID: MemoryTypeID.Env, paramID: ParamIdentifier.AutomaticAdaptiveDirectionalityAvailable, channelIndex: 0) != ((HIAInstrument)sourceInstrument).GetParamValue(memoryTypeID: MemoryTypeID.Env, paramID: ParamIdentifier.AutomaticAdaptiveDirectionalityAvailable, channelIndex: 0))
			{
				return 1;
			}

			return destinationInstrument.GetParamValue(memoryTypeID: MemoryTypeID.Env, paramID: ParamIdentifier.AutomaticAdaptiveDirectionalityAvailable, channelIndex: 0);
		}

		public static CopyFittingMementoAspect GetAspectToMaintainDataLogEnableSetting(TatraInstrument instrument)
		{
			CopyFittingMementoAspect memento = CopyFittingMementoAspect.Empty;
			EngineeringInstrument engineeringInstrument = (EngineeringInstrument)instrument;
			// SelfTest is checked before Env, so if the parameter exists in both, the SelfTest
			// copy is kept. If it exists in neither, Empty is used.
			if (engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.SelfTest, ParamIdentifier.DataLogEnable, 0))
			{
				memento = new CommonMemoryAccessMemento(instrument, MemoryTypeID.SelfTest, ParamIdentifier.DataLogEnable, 0);
			}
			else if (engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.Env, ParamIdentifier.DataLogEnable, 0))
			{
				memento = new CommonMemoryAccessMemento(instrument, MemoryTypeID.Env, ParamIdentifier.DataLogEnable, 0);
			}

			// The aspect is skipped when the instrument has Agc2DynamicAdjustments.
			return memento.OnlyIf(() => !instrument.Has(AudiologyFeature.Agc2DynamicAdjustments));
		}

		/// <summary>
		/// Keeps this aid's DTMF remote programming switch and session start keys (the global
		/// parameters behind the DTMFRemoteProgramming adjustments); parameters the firmware does not
		/// define are left out. The cleanup re-syncs the adjustments with the restored values.
		/// </summary>
		public static CopyFittingMementoAspect GetAspectToMaintainDTMFRemoteProgrammingData(TatraInstrument instrument)
		{
			var parameters = new List<ParamIdentifier>()
			{
				ParamIdentifier.P_DTMF_FUNC_EN,
				ParamIdentifier.DTMFRemoteProgrammingStartSessionFirstKey,
				ParamIdentifier.DTMFRemoteProgrammingStartSessionSecondKey
			};

			CopyFittingMementoAspect[] mementos = parameters
				.Where(param => instrument.GetParamDefinition(MemoryTypeID.Global, param, 0) != null)
				.Select(param => new CommonMemoryAccessMemento(instrument, MemoryTypeID.Global, param, 0))
				.ToArray();

			return new CompositeCopyFittingAspect(mementos).WithCleanup(instrument.SyncInstrumentAdjustmentsWithUntrustedParameters);
		}

		public static CopyFittingMementoAspect GetAspectToMaintainAidM2IntGPIOIndexSetting(TatraInstrument instrument)
		{
			if (((EngineeringInstrument)instrument).FirmwareData.ParamExists(MemoryTypeID.SelfTest, ParamIdentifier.Aid_M2_Int_GPIO_Index, 0))
			{
				return new CommonMemoryAccessMemento(instrument, MemoryTypeID.SelfTest, ParamIdentifier.Aid_M2_Int_GPIO_Index, 0);
			}
			return CopyFittingMementoAspect.Empty;
		}

		public static CopyFittingMementoAspect GetAspectToSyncDAIModeAsNeeded(TatraInstrument instrument)
		{
			// The closure variable carries the source from capture into restore. It stays null if
			// capture never ran.
			IAudiologyInstrument sourceInstrument = null;
			return new DelegatingCopyFittingAspect(delegate (IAudiologyInstrument i) {sourceInstrument = i;}, 
				delegate()
				{
					// DAI modes are resynced only in forced-compatibility copies on instruments
					// that send the telephone advanced capability to non-acoustic steps.
					if (CopyFittingAspects.ForcedCompatibilityAspect.IsForcedCompatibilitySituation(sourceInstrument, instrument)
					    && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SendTelephoneAdvCapToNonAcousticSteps))
					{
						SynchDAIModeForAllTelephonicMemories(instrument);
					}
				});
		}

		private static void SynchDAIModeForAllTelephonicMemories(TatraInstrument instrument)
		{
			foreach (IMemory memory in instrument.Memories)
			{
				HIADirectAudioInputAdvanced daiAdj = memory.Adjustments["DirectAudioInputAdvanced"] as HIADirectAudioInputAdvanced;
				HIADynamicAdvantageForDAIAdvancedAdjustment dynAdv = memory.Adjustments["DynamicAdvantage"] as HIADynamicAdvantageForDAIAdvancedAdjustment;
				// Memories lacking either adjustment, or having a different adjustment type, are
				// skipped.
				if (daiAdj == null || dynAdv == null) { continue; }

				if (CommonAdjustmentFunctions.IsTelephoneMemoryEnvironment(memory.MemoryEnvironment))
				{
					// In telephone memories the position is set to 0 before the adjustment is
					// disabled.
					daiAdj.Position = 0;
					daiAdj.SetEnabledToCallInternalMethod(false);
				}
				else if (memory.MemoryEnvironment == MemoryEnvironment.AdvancedTelecoil)
				{
					// Advanced telecoil disables both DAI and dynamic advantage but leaves the DAI
					// position unchanged.
					daiAdj.SetEnabledToCallInternalMethod(false);
					dynAdv.SetEnabledToCallInternalMethod(false);
				}
				else
				{
					// Every other environment has DAI enabled again, which undoes any earlier
					// disabling.
					daiAdj.SetEnabledToCallInternalMethod(true);
				}
			}
		}
	}
}
