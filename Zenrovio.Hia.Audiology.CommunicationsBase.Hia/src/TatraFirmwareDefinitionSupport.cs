/*
 * Supplies Tatra firmware definition behaviour on top of HIAFirmwareDefinitionSupport: a lookup
 * table from content identifiers to memory types, measurement and data-logging parameter writes, a
 * self-learning clear and a post-read model sync. Each instance method works on the inherited
 * AudiologyInstrument, or on the instrument passed in, casting it to EngineeringInstrument,
 * HIAInstrument or AudiologyInstrumentBase and writing values through SetParamValue.
 * ClearSelfLearning clears values in the model first and only then captures a write transaction
 * limited to modified items, so that order matters. The read sync checks the
 * InstrumentContentTypes flags of a finished read and refreshes only the matching parts of the
 * model.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Linq;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// The overrides that touch the instrument cast it to a concrete type, so an instrument that is
    /// not an EngineeringInstrument, HIAInstrument or AudiologyInstrumentBase, as each method
    /// needs, throws InvalidCastException, which the EngineeringException handlers do not catch.
    /// </summary>
    public class TatraFirmwareDefinitionSupport : HIAFirmwareDefinitionSupport
    {
        /// <summary>
        /// Builds a new table instead of extending the base one; it is indexed by
        /// (int)InstrumentContentIdentifiers, and each slot holds the memory types backing that
        /// content.
        /// </summary>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // Slots not assigned below stay null, the same value FirmwareFieldUpdate gets
            // explicitly; an identifier whose int value is 125 or more would throw
            // IndexOutOfRangeException on assignment.
            var contentTypeMapping = new MemoryTypeID[125][];

            contentTypeMapping[(int)InstrumentContentIdentifiers.HardwareId] = new[] { MemoryTypeID.HardwareId };
            // The critical block contents map to the Tatra-specific memory types, while
            // Memory1Parameters to Memory4Parameters below map to the generic CriticalBlockA to
            // CriticalBlockD.
            contentTypeMapping[(int)InstrumentContentIdentifiers.CriticalBlock_A] = new[] { MemoryTypeID.TatraCriticalBlockA };
            contentTypeMapping[(int)InstrumentContentIdentifiers.FittingParameters] = new[] { MemoryTypeID.FittingParameters };
            contentTypeMapping[(int)InstrumentContentIdentifiers.TatraCriticalBlock_B] = new[] { MemoryTypeID.TatraCriticalBlockB };
            contentTypeMapping[(int)InstrumentContentIdentifiers.ExperimentalParameters] = new[] { MemoryTypeID.ExperimentalParameters };
            contentTypeMapping[(int)InstrumentContentIdentifiers.GlobalParameters] = new[] { MemoryTypeID.GlobalParameters };
            contentTypeMapping[(int)InstrumentContentIdentifiers.Memory1Parameters] = new[] { MemoryTypeID.CriticalBlockA };
            contentTypeMapping[(int)InstrumentContentIdentifiers.Memory2Parameters] = new[] { MemoryTypeID.CriticalBlockB };
            contentTypeMapping[(int)InstrumentContentIdentifiers.Memory3Parameters] = new[] { MemoryTypeID.CriticalBlockC };
            contentTypeMapping[(int)InstrumentContentIdentifiers.Memory4Parameters] = new[] { MemoryTypeID.CriticalBlockD };
            // Explicitly null: firmware field update has no memory type in this table.
            contentTypeMapping[(int)InstrumentContentIdentifiers.FirmwareFieldUpdate] = null;
            contentTypeMapping[(int)InstrumentContentIdentifiers.FirmwareLogFile] = new[] { MemoryTypeID.FirmwareLogFile };
            // Contamination and CcrContamination resolve to two different memory types,
            // ContaminationCCR here and CcrContamination further down.
            contentTypeMapping[(int)InstrumentContentIdentifiers.Contamination] = new[] { MemoryTypeID.ContaminationCCR };
            contentTypeMapping[(int)InstrumentContentIdentifiers.OperationalLogFile] = new[] { MemoryTypeID.OperationalLogFile };
            contentTypeMapping[(int)InstrumentContentIdentifiers.DataLogParameters] = new[] { MemoryTypeID.DataloggingDynamic2bandData };
            contentTypeMapping[(int)InstrumentContentIdentifiers.OperationCodeFilename] = new[] { MemoryTypeID.PartNumbers };
            contentTypeMapping[(int)InstrumentContentIdentifiers.OperationCodeVersion] = new[] { MemoryTypeID.OperationVersion };
            contentTypeMapping[(int)InstrumentContentIdentifiers.RealizedParameters] = new[] { MemoryTypeID.RealizedParameters };
            // AdjustmentParameters, SystemParameters and GlobalParameters all resolve to the one
            // GlobalParameters memory, so any of the three addresses the same data.
            contentTypeMapping[(int)InstrumentContentIdentifiers.AdjustmentParameters] = new[] { MemoryTypeID.GlobalParameters };
            contentTypeMapping[(int)InstrumentContentIdentifiers.SystemParameters] = new[] { MemoryTypeID.GlobalParameters };
            contentTypeMapping[(int)InstrumentContentIdentifiers.SelfDiagnosisData] = new[] { MemoryTypeID.SelfDiagnosisData };
            contentTypeMapping[(int)InstrumentContentIdentifiers.CcrContamination] = new[] { MemoryTypeID.CcrContamination };
            contentTypeMapping[(int)InstrumentContentIdentifiers.VoiceResponseFiles] = new[] { MemoryTypeID.VoicePackages };
            contentTypeMapping[(int)InstrumentContentIdentifiers.TrumpetContamination1] = new[] { MemoryTypeID.TrumpetContamination1 };
            contentTypeMapping[(int)InstrumentContentIdentifiers.TrumpetContamination2] = new[] { MemoryTypeID.TrumpetContamination2 };
            contentTypeMapping[(int)InstrumentContentIdentifiers.TrumpetContamination3] = new[] { MemoryTypeID.TrumpetContamination3 };
            contentTypeMapping[(int)InstrumentContentIdentifiers.TrumpetContamination4] = new[] { MemoryTypeID.TrumpetContamination4 };

            // Both voice notification directories share VoiceNotificationParameters; the read sync
            // below likewise handles either flag with one refresh.
            contentTypeMapping[(int)InstrumentContentIdentifiers.VoiceNotificationDirectory] = new[] { MemoryTypeID.VoiceNotificationParameters };
            contentTypeMapping[(int)InstrumentContentIdentifiers.VoiceOCLNotificationDirectory] = new[] { MemoryTypeID.VoiceNotificationParameters };

            contentTypeMapping[(int)InstrumentContentIdentifiers.VoiceResponseMessageFiles] = new[] { MemoryTypeID.VoiceMessageFiles };
            contentTypeMapping[(int)InstrumentContentIdentifiers.VoiceResponseToneFiles] = new[] { MemoryTypeID.VoiceToneFiles };
            contentTypeMapping[(int)InstrumentContentIdentifiers.ImpedanceThreshold] = new[] { MemoryTypeID.ImpedanceThreshold };
            contentTypeMapping[(int)InstrumentContentIdentifiers.VoiceResponseOCLFiles] = new[] { MemoryTypeID.VoiceOCLFiles };
            contentTypeMapping[(int)InstrumentContentIdentifiers.TrumpetContamination5] = new[] { MemoryTypeID.TrumpetContamination5 };
            contentTypeMapping[(int)InstrumentContentIdentifiers.DataloggingDynamicData] = new[] { MemoryTypeID.DataloggingDynamicData };
            contentTypeMapping[(int)InstrumentContentIdentifiers.TaskModesParameterG] = new[] { MemoryTypeID.TaskModesParameterG };
            contentTypeMapping[(int)InstrumentContentIdentifiers.StreamingParameters] = new[] { MemoryTypeID.StreamingParameters };
            contentTypeMapping[(int)InstrumentContentIdentifiers.ManufacturingData] = new[] { MemoryTypeID.ManufacturingData };
            contentTypeMapping[(int)InstrumentContentIdentifiers.TinnitusParameters] = new[] { MemoryTypeID.TinnitusParameters };
            // Content and memory names differ here: FeedbackData reads FeedbackCancellation and
            // MeasurementData reads MeasurementParameters.
            contentTypeMapping[(int)InstrumentContentIdentifiers.FeedbackData] = new[] { MemoryTypeID.FeedbackCancellation };
            contentTypeMapping[(int)InstrumentContentIdentifiers.MeasurementData] = new[] { MemoryTypeID.MeasurementParameters };

            // Realear measurement data
            contentTypeMapping[(int)InstrumentContentIdentifiers.AdvancedRealEarError] = new[] { MemoryTypeID.AdvancedRealEarError };
            contentTypeMapping[(int)InstrumentContentIdentifiers.AdvancedRealEarResponses] = new[] { MemoryTypeID.AdvancedRealEarResponses };

            return contentTypeMapping;
        }

        /// <summary>
        /// Puts the RealizedParameters measurement controls into a fixed state on the engineering
        /// model, then hands the same frequency and level to the base method. Fudge factor, 30 dB
        /// pre-emphasis and stimulus THD cancel are set to 0.0; blocking cap mode, mic mute and run
        /// measurement mode to 1.0. All seven writes happen before the base call, so they are
        /// already in the model when it runs.
        /// </summary>
        public override void SetFrequencyAndLevel(int Frequency, double Level)
        {
            var engInstrument = (EngineeringInstrument)AudiologyInstrument;
            engInstrument.SetParamValue(MemoryTypeID.RealizedParameters, ParamIdentifier.RealizedParameters_MeasurementControl_MeasuredFudgeFactorEnable, 0.0);
            engInstrument.SetParamValue(MemoryTypeID.RealizedParameters, ParamIdentifier.RealizedParameters_MeasurementControl_BlockingCapModeEnable, 1.0);
            // The DSP channel comes from Frequency through GetDSPChannelFromFrequency, which needs
            // the instrument to also be an AudiologyInstrumentBase.
            engInstrument.SetParamValue(MemoryTypeID.RealizedParameters, ParamIdentifier.RealizedParameters_MeasurementControl_DSPChannel, ((AudiologyInstrumentBase)AudiologyInstrument).GetDSPChannelFromFrequency(Frequency));
            engInstrument.SetParamValue(MemoryTypeID.RealizedParameters, ParamIdentifier.RealizedParameters_MeasurementControl_ThirtyDBpreemphasisEnable, 0.0);
            engInstrument.SetParamValue(MemoryTypeID.RealizedParameters, ParamIdentifier.RealizedParameters_MeasurementControl_StimulusTHDCancelEnable, 0.0);
            engInstrument.SetParamValue(MemoryTypeID.RealizedParameters, ParamIdentifier.RealizedParameters_MeasurementControl_MicMuteEnable, 1.0);
            engInstrument.SetParamValue(MemoryTypeID.RealizedParameters, ParamIdentifier.RealizedParameters_MeasurementControl_RunMeasurementMode, 1.0);
            // Frequency and Level reach the base method unchanged; this override only adds the
            // measurement-control setup.
            base.SetFrequencyAndLevel(Frequency, Level);
        }

        /// <summary>
        /// Writes the value to GlobalParamDataLogging through the SetParamValue overload that takes
        /// an extra 0 argument, and returns nothing, unlike the EEPROM variant below.
        /// </summary>
        public override void EnableDataLogInRAM(double DataLoggingValueToSet)
        {
            var engInstrument = (EngineeringInstrument)AudiologyInstrument;
            engInstrument.SetParamValue(MemoryTypeID.GlobalParameters, ParamIdentifier.GlobalParamDataLogging, 0, DataLoggingValueToSet);
        }

        /// <summary>
        /// Uses the three-argument SetParamValue overload and returns
        /// InstrumentContentTypes.GlobalParameters, naming the content that now holds the changed
        /// value.
        /// </summary>
        public override InstrumentContentTypes EnableDataLogInEEPROM(double DataLoggingValueToSet)
        {
            var engInstrument = (EngineeringInstrument)AudiologyInstrument;
            engInstrument.SetParamValue(MemoryTypeID.GlobalParameters, ParamIdentifier.GlobalParamDataLogging, DataLoggingValueToSet);
            return InstrumentContentTypes.GlobalParameters;
        }

        /// <summary>
        /// Clears memory self learn contents and adds memory self learn parameters to a new write transaction with instructions specified by the side parameter.
        /// </summary>
        /// <param name="side">side whos memory and global self learn values should be cleared</param>
        /// <param name="audiologyInstrumentHandle">Reference to a current audiology instrument handle, Optional.</param>
        /// <returns>An IInstrumentWriteTransaction object containing writes to clear memory and global self learning parameters</returns>
        public override IInstrumentWriteTransaction ClearSelfLearning(Side side, IAudiologyInstrumentHandle audiologyInstrumentHandle = null)
        {
            // If an EngineeringException is caught and the mapper call returns instead of
            // throwing, this null is what the caller receives.
            IInstrumentWriteTransaction instrumentWriteTransaction = null;

            try
            {
                var tatraInstrument = (HIAInstrument)AudiologyInstrument;

                // We will clear memory and global parameters on every passol memmory parameter applied to the instrument
                var contentTypes = InstrumentContentTypes.Memory1Parameters;
                // Memory flags grow with the memory count: 1 gives Memory1 only, 2 adds Memory2, 3
                // adds Memory3, and 4 or more adds Memory4. Memory1Parameters is set before the
                // check, so even a count of 0 keeps it.
                var memoryCount = tatraInstrument.Memories.Count;

                if (memoryCount >= 2)
                {
                    contentTypes |= InstrumentContentTypes.Memory2Parameters;

                    if (memoryCount >= 3)
                    {
                        contentTypes |= InstrumentContentTypes.Memory3Parameters;

                        if (memoryCount > 3)
                        {
                            contentTypes |= InstrumentContentTypes.Memory4Parameters;
                        }
                    }
                }
                // SelfDiagnosisData and GlobalParameters are always added to the memory flags.
                contentTypes |= InstrumentContentTypes.SelfDiagnosisData | InstrumentContentTypes.GlobalParameters;

                // Clear self learning values in the model (it will flag the items as modified). Then write only the flagged memories of and the GlobalParams.
                tatraInstrument.ClearSelfLearningParams();
                // This has to come after ClearSelfLearningParams: with ApplyModifiedOnly the write
                // relies on the modified flags that the clear sets within the chosen contents.
                var instructions = new WriteTransactionInstructions(side, contentTypes, InstrumentWriteOptions.ApplyModifiedOnly | InstrumentWriteOptions.WriteAdjustmentsOnly);
                // The optional handle, null by default, is passed on as is, together with the side
                // and flags chosen above.
                instrumentWriteTransaction = CaptureInstrumentWriteTransaction(audiologyInstrumentHandle, instructions);
            }
            catch (EngineeringException eex)
            {
                // Engineering errors are routed through ExceptionMapper rather than escaping as
                // EngineeringException.
                ExceptionMapper.MapAndThrowEngineeringException(eex);
            }

            return instrumentWriteTransaction;
        }

        /// <summary>
        /// Runs after a read to bring the model in line with the content just read. Each content
        /// group is checked on its own against contentTypes: globals and startup options, memory 1,
        /// real-ear data, self diagnostics, memories 2 to 4, and voice notifications. Every memory
        /// is then flagged through ManuallyFireModelChangedEvent, whatever was read.
        /// </summary>
        protected override void OnSyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes)
        {
            try
            {
                // A null instrument makes the whole sync a no-op.
                if (instrument != null)
                {
                    // Global parameters gets read for every read except virtual memory only.
                    // Note we don't check for InstrumentWriteOptions.ApplyModifiedOnly because if it only contains a part of a channel then it will not write the critical block.
                    if ((contentTypes.ContainsContent(InstrumentContentTypes.TatraCriticalBlock_A)|| contentTypes.ContainsContent(InstrumentContentTypes.GlobalParameters)))
                    {
                        ((HIAInstrument)instrument).SyncInstrumentAdjustmentsWithUntrustedParameters();

                        // Sets the start up options based upon the memory transferred with the read
                        var startupOption = (instrument.Side == Side.Both) ? 1.0f : 2.0f;
                        ((HIAInstrument)instrument).SetParamValue(MemoryTypeID.GlobalParameters, ParamIdentifier.GlobalParamStartupOptions, startupOption);

                        // Need to update AcousticPlumbing items since some fail to write depending on the value of GlobalParamOutputMode and GlobalParamOutput1aOutput1bMode.
                        // Could wait until we write out to change the GlobalParamOutputMode and GlobalParamOutput1aOutput1bMode, but its not as clear why.

                        UpdateAcousticPlumbingItemOnRead(instrument);

                        // Update the GlobalParamOutputMode from the GlobalParamOutput1aOutput1bMode so ADP is updated, otherwise ADP can become invalid.
                        ((HIAInstrument)instrument).UpdateTwoStateOutputMode();
                    }

                    // Memory 1 gets always read together...
                    if (contentTypes.ContainsContent(InstrumentContentTypes.TatraCriticalBlock_A) || contentTypes.ContainsContent(InstrumentContentTypes.Memory1Parameters))
                    {
                        ((HIAInstrument)instrument).RefreshMemoryFromInstrument(0);
                    }

                    // A single RealEarMeasurementData flag loads both the advanced real-ear error
                    // and the responses into the model.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.RealEarMeasurementData))
                    {
                        instrument.Model.LoadAdvancedRealEarErrorFromEngineeringOnRead();
                        instrument.Model.LoadAdvancedRealEarResponsesFromEngineeringOnRead();
                    }

                    // Self diagnostics refresh only if the data was read and the definition
                    // supports the SelfDiagnostics feature; otherwise the read data is not applied
                    // here.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.SelfDiagnosisData) && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                    {
                        // UseSessionFlag is cleared and UseAidDataFlag set before the refresh,
                        // which also receives the current BaselineCaptured value.
                        instrument.SelfDiagnostics.UseSessionFlag = false;
                        instrument.SelfDiagnostics.UseAidDataFlag = true;
                        (instrument as HIAInstrument).RefreshSelfDiagnosticAdjustments(instrument.SelfDiagnostics.BaselineCaptured);
                    }

                    // VirtualMemoryRange02 triggers this block and the next two, refreshing memory
                    // indexes 1 to 3, while each MemoryNParameters flag refreshes only its own
                    // memory. For example, with 2 memories and VirtualMemoryRange02, only index 1
                    // is refreshed.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.Memory2Parameters))
                    {
                        // The count guard skips memory indexes the instrument does not have, so a
                        // single-memory instrument never refreshes index 1.
                        if (instrument.Memories.Count > 1)
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(1);
                        }
                    }
                    // Memory 3 refresh, triggered by VirtualMemoryRange02 or Memory3Parameters.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.Memory3Parameters))
                    {
                        // Only runs when at least three memories exist.
                        if (instrument.Memories.Count > 2)
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(2);
                        }
                    }
                    // Memory 4 refresh, triggered by VirtualMemoryRange02 or Memory4Parameters.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.Memory4Parameters))
                    {
                        // Only runs when at least four memories exist.
                        if (instrument.Memories.Count > 3)
                        {
                            ((HIAInstrument)instrument).RefreshMemoryFromInstrument(3);
                        }
                    }

                    // Either voice notification directory flag leads to the same single refresh,
                    // since both contents map to the one VoiceNotificationParameters memory.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.VoiceOCLNotificationDirectory) || contentTypes.ContainsContent(InstrumentContentTypes.VoiceNotificationDirectory))
                    {
                        ((HIAInstrument)instrument).RefreshVoiceNotificationAdjustments();
                    }

                    // Manually increment which memories are flagged for rebalance.
                    for (var memory = 0; memory < instrument.Memories.Count; memory++)
                    {
                        (instrument.Model.ModelAdapter as HIAModelAdapter).ManuallyFireModelChangedEvent(memory);
                    }
                }
            }
            catch (EngineeringException eex)
            {
                // Same mapping as in ClearSelfLearning; an EngineeringException raised partway
                // through leaves any refreshes before it in place.
                ExceptionMapper.MapAndThrowEngineeringException(eex);
            }
        }
    }
}
