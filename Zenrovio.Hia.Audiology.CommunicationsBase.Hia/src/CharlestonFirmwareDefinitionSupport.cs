/*
 * Bridges firmware memory and audiology adjustments for this instrument family.
 * CreateContentTypeMapping gives a lookup from each content identifier to the firmware memory
 * types that hold it. OnSyncAdjustmentsSeparateFromApplyReadTransaction runs after a read and
 * pulls the parameters back into adjustment objects. The sync checks each group of read content
 * types on its own, so one read can trigger several refreshes. Right after each memory is
 * refreshed, it fills that memory's self-learning values through CreateSelfLearning. Engineering
 * failures during the sync are passed to ExceptionMapper.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Definition;
using selfLearning = Zenrovio.Hia.Audiology.Instrument.SelfLearningBase;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Overrides the content-to-memory mapping and the post-read sync of
    /// TatraFirmwareDefinitionSupport; the mapping is built as a new array on each call to
    /// CreateContentTypeMapping.
    /// </summary>
    public class CharlestonFirmwareDefinitionSupport : TatraFirmwareDefinitionSupport
    {
        #region Overrides of TatraFirmwareDefinitionSupport
        /// <summary>
        /// Returns a 125-slot jagged array indexed by the integer value of
        /// InstrumentContentIdentifiers, where each slot lists the memory types that carry that
        /// content. Slots never assigned here stay null, so callers must treat null as having no
        /// memory type. Every identifier used below must cast to an index under 125, or the
        /// assignment throws IndexOutOfRangeException.
        /// </summary>
        protected override Engineering.Firmware.Memory.MemoryTypeID[][] CreateContentTypeMapping()
        {
            // initialize to number of blocks
            // map the block to the list of memory type id(s)
            Engineering.Firmware.Memory.MemoryTypeID[][] retVal = new Engineering.Firmware.Memory.MemoryTypeID[125][];

            retVal[(int)InstrumentContentIdentifiers.AcousticPlumbing] = new[] { Engineering.Firmware.Memory.MemoryTypeID.AcousticPlumbing };
            retVal[(int)InstrumentContentIdentifiers.Chip_Ambient_Classifier_Config] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Ambient_Classifier_Config };
            retVal[(int)InstrumentContentIdentifiers.Chip_Attenuation_Adjust] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Attenuation_Adjust };
            retVal[(int)InstrumentContentIdentifiers.Chip_Feedback_Suppression] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Feedback_Suppression };
            retVal[(int)InstrumentContentIdentifiers.Chip_GEM] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_GEM };
            // Chip_MicLocationControl, DefaultMemory and GlobalParameters all resolve to
            // VirtualMemory_Range_02, so one memory type backs several content identifiers.
            retVal[(int)InstrumentContentIdentifiers.Chip_MicLocationControl] = new[] { Engineering.Firmware.Memory.MemoryTypeID.VirtualMemory_Range_02 };
            retVal[(int)InstrumentContentIdentifiers.NoiseReduction] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Noise_Reduction };
            retVal[(int)InstrumentContentIdentifiers.Chip_Noise_Suppressor] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Noise_Suppressor };
            retVal[(int)InstrumentContentIdentifiers.Chip_Pwr_Control_NC] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Pwr_Control_NC };
            retVal[(int)InstrumentContentIdentifiers.Chip_Sound_Capture_Config] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Sound_Capture_Config };
            // Set to null explicitly, which reads the same as an unassigned slot: this content has
            // no memory type.
            retVal[(int)InstrumentContentIdentifiers.Chip_Sound_Capture_Config_ME] = null;
            // One content identifier can map to several memory types; the tinnitus generator
            // content spans five, the base type plus four Revc variants.
            retVal[(int)InstrumentContentIdentifiers.Chip_Tinnitus_Generator] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Tinnitus_Generator, Engineering.Firmware.Memory.MemoryTypeID.Chip_Tinnitus_Generator_Revc, Engineering.Firmware.Memory.MemoryTypeID.Chip_Tinnitus_Generator_Revc_L1, Engineering.Firmware.Memory.MemoryTypeID.Chip_Tinnitus_Generator_Revc_R1, Engineering.Firmware.Memory.MemoryTypeID.Chip_Tinnitus_Generator_Revc_Sweep };
            retVal[(int)InstrumentContentIdentifiers.Chip_User_Parameter_Defaults] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_User_Parameter_Defaults };
            retVal[(int)InstrumentContentIdentifiers.Chip_Volume_Control] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Volume_Control };
            retVal[(int)InstrumentContentIdentifiers.Chip_Wind_Noise_Reduction] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Wind_Noise_Reduction };
            retVal[(int)InstrumentContentIdentifiers.CustomSoftwareOptions] = new[] { Engineering.Firmware.Memory.MemoryTypeID.CustomSoftwareOptions };
            retVal[(int)InstrumentContentIdentifiers.EarlyRevDefaults] = new[] { Engineering.Firmware.Memory.MemoryTypeID.EarlyRevDefaults };
            retVal[(int)InstrumentContentIdentifiers.Event_Log_10Bytes] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Event_Log_10Bytes };
            retVal[(int)InstrumentContentIdentifiers.DefaultMemory] = new[] { Engineering.Firmware.Memory.MemoryTypeID.VirtualMemory_Range_02 };
            retVal[(int)InstrumentContentIdentifiers.GlobalParameters] = new[] { Engineering.Firmware.Memory.MemoryTypeID.VirtualMemory_Range_02 };
            retVal[(int)InstrumentContentIdentifiers.Feedback_Safety_Ring1] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Feedback_Safety_Ring1 };
            retVal[(int)InstrumentContentIdentifiers.Feedback_Safety_Ring2] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Feedback_Safety_Ring2 };
            retVal[(int)InstrumentContentIdentifiers.Feedback_Safety_Ring3] = new[] { Engineering.Firmware.Memory.MemoryTypeID.IC_Strategy_C };
            retVal[(int)InstrumentContentIdentifiers.Feedback_Safety_Ring4] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Feedback_Safety_Ring4 };
            retVal[(int)InstrumentContentIdentifiers.Feedback_Safety_RingComprehensive] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Feedback_Safety_RingComprehensive };
            retVal[(int)InstrumentContentIdentifiers.GlobalNotification] = new[] { Engineering.Firmware.Memory.MemoryTypeID.GlobalNotification };
            retVal[(int)InstrumentContentIdentifiers.GlobalSensor] = new[] { Engineering.Firmware.Memory.MemoryTypeID.GlobalSensor };
            retVal[(int)InstrumentContentIdentifiers.HIAPlatformPINT_ModeDetectionListeningProg1] = new[] { Engineering.Firmware.Memory.MemoryTypeID.HIAPlatformPINT_ModeDetectionListeningProg1 };
            retVal[(int)InstrumentContentIdentifiers.HIAPlatformPINT_ModeDetectionListeningProg2] = new[] { Engineering.Firmware.Memory.MemoryTypeID.HIAPlatformPINT_ModeDetectionListeningProg1 };
            retVal[(int)InstrumentContentIdentifiers.HVGen_Party_Voltage_Config] = new[] { Engineering.Firmware.Memory.MemoryTypeID.HVGen_Party_Voltage_Config };
            retVal[(int)InstrumentContentIdentifiers.HVGen_Tgl_Voltage_Config] = new[] { Engineering.Firmware.Memory.MemoryTypeID.HVGen_Tgl_Voltage_Config };
            retVal[(int)InstrumentContentIdentifiers.IC_Strategy_C] = new[] { Engineering.Firmware.Memory.MemoryTypeID.IC_Strategy_C };
            retVal[(int)InstrumentContentIdentifiers.Interaction_Matrix] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Interaction_Matrix };
            retVal[(int)InstrumentContentIdentifiers.Memory1Parameters] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Memory1Parameters };
            retVal[(int)InstrumentContentIdentifiers.Memory2Parameters] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Memory2Parameters };
            retVal[(int)InstrumentContentIdentifiers.Memory3Parameters] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Memory3Parameters };
            retVal[(int)InstrumentContentIdentifiers.Memory4Parameters] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Memory4Parameters };
            retVal[(int)InstrumentContentIdentifiers.RealEarMeasurementData] = new[] { Engineering.Firmware.Memory.MemoryTypeID.RealEarMeasurementData };
            retVal[(int)InstrumentContentIdentifiers.RelativeVolume] = new[] { Engineering.Firmware.Memory.MemoryTypeID.RelativeVolume };
            retVal[(int)InstrumentContentIdentifiers.SelfDiagnosisData] = new[] { Engineering.Firmware.Memory.MemoryTypeID.SDCDataBlock };
            retVal[(int)InstrumentContentIdentifiers.SensorSettings] = new[] { Engineering.Firmware.Memory.MemoryTypeID.SensorSettings };
            retVal[(int)InstrumentContentIdentifiers.SensorSettings_2] = new[] { Engineering.Firmware.Memory.MemoryTypeID.SensorSettings_2 };
            retVal[(int)InstrumentContentIdentifiers.SystemParameters] = new[] { Engineering.Firmware.Memory.MemoryTypeID.SystemParameters };
            retVal[(int)InstrumentContentIdentifiers.CriticalBlock_A] = new[] { Engineering.Firmware.Memory.MemoryTypeID.CriticalDataA };
            // Shares Chip_Tinnitus_Generator with the tinnitus generator entry above, so both
            // content identifiers resolve to that memory type.
            retVal[(int)InstrumentContentIdentifiers.TinnitusScheduler] = new[] { Engineering.Firmware.Memory.MemoryTypeID.Chip_Tinnitus_Generator };
            retVal[(int)InstrumentContentIdentifiers.UserCalibration2ParametersRAM] = new[] { Engineering.Firmware.Memory.MemoryTypeID.UserCalibration2Parameters_RAM };
            return retVal;
        }
        
        /// <summary>
        /// Runs after a read transaction, with contentTypes holding the content that was read. A
        /// null instrument makes it a no-op; otherwise the instrument must be an HIAInstrument for
        /// the casts below. Each content check is independent, so overlapping flags can trigger
        /// several refreshes. Every call with a non-null instrument ends by firing the
        /// model-changed event once per memory, whatever was read.
        /// </summary>
        protected override void OnSyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes)
        {
            try
            {
                if (instrument != null)
                {
                    #region critical
                    // On the critical block or global parameters, adjustments are resynced first.
                    // OUTPUT_MODE_DEFAULT in VirtualMemory_Range_02 is then set to 1 for a
                    // right-side instrument and 2 for any other side, before the plumbing and
                    // two-state output mode are refreshed.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.TatraCriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.GlobalParameters))
                    {
                        // Sync instrument adjustments (we just read the critical block from the Aid so we can ignore that one)
                        ((HIAInstrument)instrument).SyncInstrumentAdjustmentsWithUntrustedParameters();

                        // critical parms should be loaded
                        Side lrcSide = instrument.Side;
                        ((HIAInstrument)instrument).SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.VirtualMemory_Range_02, ParamIdentifier.OUTPUT_MODE_DEFAULT, lrcSide == Side.Right ? 1 : 2);

                        // Runs only after the resync and the output mode default write above in
                        // this branch.
                        UpdateAcousticPlumbingItemOnRead(instrument);
                        ((HIAInstrument)instrument).UpdateTwoStateOutputMode();
                    }
                    #endregion

                    // Memory 0 is refreshed on the critical block too, and unlike memories 1 to 3
                    // there is no Memories.Count check, so index 0 is assumed to exist.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.TatraCriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.Memory1Parameters))
                    {
                        ((HIAInstrument)instrument).RefreshMemoryFromInstrument(0);
                        // Runs after the refresh of the same memory; memories 1 to 3 keep the same
                        // refresh-then-self-learning order.
                        CreateSelfLearning(instrument, 0);
                    }

                    // Advanced real-ear data loads only when the definition supports
                    // AdvancedREMGainGraph, and the error values load before the responses.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.RealEarMeasurementData) && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedREMGainGraph))
                    {
                        instrument.Model.LoadAdvancedRealEarErrorFromEngineeringOnRead();
                        instrument.Model.LoadAdvancedRealEarResponsesFromEngineeringOnRead();
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.SelfDiagnosisData) && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                    {
                        // initialize diagnostic settings...
                        instrument.SelfDiagnostics.UseSessionFlag = false;
                        // The session flag is turned off and the aid-data flag on before
                        // RefreshSelfDiagnosticAdjustments, which is told whether a baseline was
                        // captured.
                        instrument.SelfDiagnostics.UseAidDataFlag = true;

                        (instrument as HIAInstrument).RefreshSelfDiagnosticAdjustments(instrument.SelfDiagnostics.BaselineCaptured);
                    }

                    if(contentTypes.ContainsContent(InstrumentContentTypes.UserCalibration2ParametersRAM))
                    {
                        // Reading the RAM calibration block saves the curves on the model; no
                        // feature check guards this branch.
                        instrument.Model.SaveMSGCurvesOnRead();
                    }

                    // VirtualMemoryRange02 triggers memories 1, 2 and 3 together, each guarded by
                    // Memories.Count. Example: with Count 2, memory 1 refreshes here while the
                    // memory 2 and 3 blocks are skipped.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.Memory2Parameters))
                    {
                        if (instrument.Memories.Count > 1)
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(1);
                            CreateSelfLearning(instrument, 1);
                        }
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.Memory3Parameters))
                    {
                        if (instrument.Memories.Count > 2)
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(2);
                            CreateSelfLearning(instrument, 2);
                        }
                    }

                    // RefreshMemoryBasedE2E runs only inside this branch, so it needs either flag
                    // plus at least four memories.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.Memory4Parameters))
                    {
                        if (instrument.Memories.Count > 3)
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(3);
                            CreateSelfLearning(instrument, 3);
                            ((HIAInstrument)instrument).RefreshMemoryBasedE2E();
                        }
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.Wireless_Configuration))
                    {
                        // sync vc direction & remote
                        ((HIAInstrument)instrument).RefreshRemoteControlAdjustment();
                        ((HIAInstrument)instrument).RefreshVolumeControlDirectionAdjustment();
                    }

                    if(contentTypes.ContainsContent(InstrumentContentTypes.VoiceOCLNotificationDirectory) || contentTypes.ContainsContent(InstrumentContentTypes.VoiceNotificationDirectory))
                    {
                        // sync voice notifications
                        ((HIAInstrument)instrument).RefreshVoiceNotificationAdjustments();
                    }

                    // Manually tell the model adapter to update after the memories have been read from the instrument.
                    for (int i = 0; i < instrument.Memories.Count; i++)
                    {
                        (instrument.Model.ModelAdapter as HIAModelAdapter).ManuallyFireModelChangedEvent(i);
                    }
                }
            }
            catch (Engineering.EngineeringException e)
            {
                // Only EngineeringException is handed to ExceptionMapper; any other exception type
                // leaves the method unchanged.
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
        }

        /// <summary>
        /// Copies two firmware values into the self-learning object of memory memoryIndex. It does
        /// so only when the definition supports SelfLearning and that object has not already been
        /// filled from the aid.
        /// </summary>
        private void CreateSelfLearning(IAudiologyInstrument ai, int memoryIndex)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                // The direct cast throws InvalidCastException if the memory's SelfLearning is not
                // a SelfLearningBase.
                selfLearning sl = (selfLearning)ai.GetMemory(memoryIndex).SelfLearning;

                if (!sl.DataWasReadFromAid)
                {
                    bool isOn = false;
                    double vc = 0.0;

                    // The adjustment memory index is converted to its firmware memory type before
                    // the two parameter reads.
                    var firmwareMem = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
                    var ihAi = (HIAInstrument)ai;
                    // Grab the necessary firmware parameters, then set them back as adjustments.
                    vc = ihAi.GetParamValue(firmwareMem, ParamIdentifier.SL_VC_LEARNED_RATE, 0);
                    double slTimer = ihAi.GetParamValue(firmwareMem, ParamIdentifier.SL_TIMEOUT, 0);
                    // A nonzero SL_TIMEOUT means self-learning is applied: 0 gives false, and any
                    // other value, such as 30, gives true. The learned VC rate is copied as is.
                    isOn = (slTimer != 0);
                    sl.SelfLearnedVC = vc;
                    sl.SelfLearningApplied = isOn;
                    // Setting the flag makes later calls for this memory skip the firmware read
                    // while it stays true.
                    sl.DataWasReadFromAid = true;
                }
            }
        }

        #endregion
    }
}
