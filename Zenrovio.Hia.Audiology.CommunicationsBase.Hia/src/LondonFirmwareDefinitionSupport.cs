/*
 * Extends the Tesla firmware definition support with this platform's content-to-memory-block map
 * and its post-read model update. CreateContentTypeMapping takes the base map, an array indexed by
 * InstrumentContentIdentifiers, and overwrites selected entries.
 * OnSyncAdjustmentsSeparateFromApplyReadTransaction runs with the set of content types that were
 * read. It syncs adjustments, refreshes each affected memory and builds its self-learning, and
 * reloads real ear, self-diagnostic, calibration, wireless and voice data. It then fires
 * ModelChanged for every memory.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Handles memory blocks that use the std head/body format.
    /// </summary>
	internal class LondonFirmwareDefinitionSupport : TeslaFirmwareDefinitionSupport
    {
        /// <summary>
        /// Creates the on demand map of content types to memories
        /// </summary>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // The base map is reused and modified in place; entries not assigned below keep their
            // base values.
            MemoryTypeID[][] map = base.CreateContentTypeMapping();

            map[(int)InstrumentContentIdentifiers.ConfiguredEquipmentInformation] = new[] {MemoryTypeID.ConfiguredEquipmentInformationBlock};
            // Both equipment information identifiers map to the same single block, so either
            // content type reads it.
            map[(int)InstrumentContentIdentifiers.ConfiguredEquipmentInformation2] = new[] { MemoryTypeID.ConfiguredEquipmentInformationBlock };
            
            map[(int)InstrumentContentIdentifiers.FrameEnvironment] = new[] { MemoryTypeID.FrameEnvironmentBlock };

            // Receiver parameters span six blocks: the onset and sustained values, each in
            // processed and regular form, plus the frequency and max power values.
            map[(int)InstrumentContentIdentifiers.ReceiverParams] = new[]
            {
                MemoryTypeID.ReceiverCharacteristicsOnsetProcessedValuesBlock,
                MemoryTypeID.ReceiverCharacteristicsOnsetRegularValuesBlock,
                MemoryTypeID.ReceiverCharacteristicsSustainedProcessedValuesBlock,
                MemoryTypeID.ReceiverCharacteristicsSustainedRegularValuesBlock,
                MemoryTypeID.ReceiverCharacteristicsFrequencyValuesBlock,
                MemoryTypeID.ReceiverCharacteristicsMaxPowerValuesBlock

            };

            //Immediate fitting
            map[(int)InstrumentContentIdentifiers.ImmediateFittingPureToneUncorrectedResponse] = null;
            // These null entries replace whatever the base map held for the two pure tone
            // identifiers, leaving no blocks mapped for them here.
            map[(int)InstrumentContentIdentifiers.ImmediateFittingPureToneOutputParameter] = null;
            
            map[(int)InstrumentContentIdentifiers.ImmediateFittingVersioning] = new[] { MemoryTypeID.ImmediateFittingVersioningBlock };
            map[(int)InstrumentContentIdentifiers.ZSG] = new[] { MemoryTypeID.ZeroSGOutputBlock };
            map[(int)InstrumentContentIdentifiers.ZSGTargetWorkspaceCurves] = new[] { MemoryTypeID.ZeroSGTargetsWorkspaceCurvesBlock };

            map[(int)InstrumentContentIdentifiers.IFPTempMemory] = new[] { MemoryTypeID.ImmediateFittingTemporaryMemoryA };

            return map;
        }
        /// <summary>
        /// Called when the sync adjustments are separated from apply reads.
        /// </summary>
        /// <param name="instrument">The curent instrument.</param>
        /// <param name="contentTypes">The read content.</param>
        protected override void OnSyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes)
        {

            // Only EngineeringException is intercepted and passed to ExceptionMapper; any other
            // exception type thrown by the refresh calls propagates unchanged.
            try
            {
                // A null instrument makes the whole method do nothing, including the ModelChanged
                // loop at the end.
                if (instrument != null)
                {
                    // CCR592985: Set the params to enable the adjustments to sync
                    if (contentTypes.ContainsContent(InstrumentContentTypes.TatraCriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.GlobalParameters))
                    {
                        ((HIAInstrument)instrument).SyncInstrumentAdjustmentsWithUntrustedParameters();

                        // ActiveChannel_0 in TatraIDBlock_A is set to 1 for a left instrument and
                        // to 2 for any other side value.
                        Side instrumentSide = instrument.Side;

                        ((HIAInstrument)instrument).SetParamValue(MemoryTypeID.TatraIDBlock_A,
                            ParamIdentifier.ActiveChannel_0,
                            (instrumentSide == Side.Left) ? 1 : 2);

                        // Acoustic plumbing and two-state output mode are updated only after the
                        // adjustment sync and channel assignment within the same branch.
                        UpdateAcousticPlumbingItemOnRead(instrument);
                        ((AudiologyInstrumentBase)((HIAInstrument)instrument)).UpdateTwoStateOutputMode();
                    }


                    // Memory index 0 is refreshed when either the critical block or
                    // Memory1Parameters was read. Throughout this method, CreateSelfLearning for
                    // an index runs right after the refresh of that same index.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.TatraCriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.Memory1Parameters))
                    {
                        ((HIAInstrument)instrument).RefreshMemoryFromInstrument(0);
                        CreateSelfLearning(instrument, 0); 
                    }

                    // Real ear data is loaded only when it was read and the definition supports
                    // RealEarMeasurement; the error values load before the responses.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.RealEarMeasurementData) && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RealEarMeasurement))
                        {
                            instrument.Model.LoadAdvancedRealEarErrorFromEngineeringOnRead();
                            instrument.Model.LoadAdvancedRealEarResponsesFromEngineeringOnRead();                  
                        }

                    if ((contentTypes.ContainsContent(InstrumentContentTypes.SelfDiagnosisData) || contentTypes.ContainsContent(InstrumentContentTypes.SelfDiagnosis2Data)) && (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics) || instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics2)))
                    {
                        // These flags are set before RefreshSelfDiagnosticAdjustments runs below
                        // with BaselineCaptured as its argument. Either self-diagnosis content
                        // type triggers this step when either self-diagnostics feature is
                        // supported.
                        instrument.SelfDiagnostics.UseSessionFlag = false;
                        instrument.SelfDiagnostics.UseAidDataFlag = true;
                        // Rowan: Have to call the overload with arguments because the sduBaselines will not be valid if L/R were not read together,

                        (instrument as HIAInstrument).RefreshSelfDiagnosticAdjustments(instrument.SelfDiagnostics.BaselineCaptured);
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.UserCalibration2ParametersRAM))
                    {
                        instrument.Model.SaveMSGCurvesOnRead();                   
                    }

                    // Virtual memory ranges cover several memories at once. VirtualMemoryRange02
                    // triggers indices 1 to 3 and VirtualMemoryRange03 triggers indices 1 to 5,
                    // each alongside its own MemoryNParameters type.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) ||
                        contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) ||
                        contentTypes.ContainsContent(InstrumentContentTypes.Memory2Parameters))
                    {
                        // Indices 1 to 3 are guarded by Memories.Count. For example, a read of
                        // VirtualMemoryRange02 on an instrument with three memories refreshes
                        // indices 1 and 2 and skips index 3, since 3 > 3 is false.
                        if (instrument.Memories.Count > 1)
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(1);
                            CreateSelfLearning(instrument, 1);                                                    
                        }
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) ||
                        contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) ||
                        contentTypes.ContainsContent(InstrumentContentTypes.Memory3Parameters))
                    {
                        if (instrument.Memories.Count > 2)
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(2);
                            CreateSelfLearning(instrument, 2);
                        }
                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) ||
                        contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) ||
                        contentTypes.ContainsContent(InstrumentContentTypes.Memory4Parameters))
                    {
                        if (instrument.Memories.Count > 3)
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(3);
                            CreateSelfLearning(instrument, 3);
                        }

                    }

                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) ||
                        contentTypes.ContainsContent(InstrumentContentTypes.Memory5Parameters))
                    {
                        // Indices 4 and 5 are guarded by GetMemory returning non-null rather than
                        // by the memory count.
                        if (instrument.GetMemory(4) != null)
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(4);
                            CreateSelfLearning(instrument, 4);                       
                        }
                    }

                    // Memory index 5 also refreshes when AutoStreamingMemoryBank was read, and it
                    // is the only memory whose refresh is followed by RefreshMemoryBasedE2E.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) ||
                        contentTypes.ContainsContent(InstrumentContentTypes.AutoStreamingMemoryBank) || 
                        contentTypes.ContainsContent(InstrumentContentTypes.Memory6Parameters))
                    {
                        if (instrument.GetMemory(5) != null) // only read the Memory 6 if present  
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(5);                        
                            CreateSelfLearning(instrument, 5);
                            ((HIAInstrument)instrument).RefreshMemoryBasedE2E();
                        }
                    }

                    // Wireless configuration content refreshes the remote control and volume
                    // control direction adjustments, in that order.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.Wireless_Configuration))
                    {
                        ((HIAInstrument)instrument).RefreshRemoteControlAdjustment();
                        ((HIAInstrument)instrument).RefreshVolumeControlDirectionAdjustment();
                    }

                    // Either voice notification directory triggers a refresh of the voice
                    // notification adjustments.
                    if(contentTypes.ContainsContent(InstrumentContentTypes.VoiceOCLNotificationDirectory) ||
                        contentTypes.ContainsContent(InstrumentContentTypes.VoiceNotificationDirectory))
                    {
                         ((HIAInstrument) instrument).RefreshVoiceNotificationAdjustments();
                    }

                    //fire the ModelChanged event for all memories to refresh the graph when device is applied
                    foreach (IMemory memory in instrument.Memories)
                    {
                        (instrument.Model.ModelAdapter as HIAModelAdapter).ManuallyFireModelChangedEvent(memory.MemoryIndex);
                    }


                }
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e)
            {
                // Steps after the one that threw are skipped, and model updates already made
                // earlier in the try are not undone here.
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }

        }
    }
}
