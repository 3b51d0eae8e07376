using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {

    /// <summary>
    /// TaskConfigureFBCInitialization Class
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskConfigureFBCInitialization : CommunicationAgent.Task {
        /// <summary>
        /// Captured only for PediatricGroup Group1 or Group2; stays null otherwise and is then
        /// skipped on the comm thread.
        /// </summary>
        private IInstrumentWriteTransaction _writeTransactionFBCFiltersData;
        /// <summary>
        /// Stays null when no configuration is needed or a firmware upgrade is in progress, so the
        /// comm thread then writes nothing.
        /// </summary>
        private IInstrumentWriteTransaction _writeTransactionUserCalibrationData;

        /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">commAgent</param>
        /// <param name="side">The side of this task</param>
        public TaskConfigureFBCInitialization(System.AsyncCallback userCallback, object stateObject,
            CommunicationAgent commAgent, Side side) : base(userCallback, stateObject, commAgent, side) {
            
        }

        /// <summary>
        ///     Set to true if this task requires the ability to make write commands to the instrument.
        /// </summary>
        /// <remarks>This is for communication diagnostic purpose only. A diag tracking system would need to know</remarks>
        public override bool IsWriteTask {
            get { return false; }
        }

        /// <summary>
        ///     Returns true if this task should abort if detection of a write failure occurs. Write failure detection
        ///     comes from a dynamically linked library linked at runtime, and it's not always available (depending on configuration).
        /// </summary>
        public override bool AbortOnWriteFailure {
            get { return false; }
        }

       
        /// <summary>
        ///     PreProcessOnMainThread - Do pre-processing work that must be done on the same thread as the
        ///     programming jig.
        /// 
        ///     Purpose: The write transaction must be captured only for versions of firmware that use these  HAAudiogram 
        ///     parameter sets for user calibration data.
        /// 
        /// </summary>
        internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument) {
            base.PreProcessOnMainThread(rightInstrument, leftInstrument);

            // Values are set and captured for a single instrument, the left when present, matching
            // the handle chosen on the comm thread.
            var instrument = leftInstrument ?? rightInstrument;
            var hiaInstrument = (HIAInstrument) instrument.AudiologyInstrument;
            IFittingMdaV1 fittingMda = (IFittingMdaV1)instrument.AudiologyInstrument.FittingMDA;

            // Runs for Group1 fittings regardless of firmware, and for other groups only when the
            // firmware definition says the configuration is needed.
            if (fittingMda.PediatricGroup == PediatricGroup.Group1 ||
                instrument.FirmwareDefinitionSupport.IsFBCInitializationConfigurationNeeded()) {
                // Nothing is set or captured while a firmware upgrade is in progress.
                if (fittingMda.HAFirmwareUpgradeInProgress == false) {
                    MemoryTypeID fbcDataMemory = (MemoryTypeID)(-1);
                    InstrumentContentTypes contentTypeMask = InstrumentContentTypes.None;
                    // Each firmware family keeps these values in a different memory block and
                    // content type; an unlisted firmware throws rather than writing to a guessed
                    // location.
                    switch (instrument.AudiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware) {
                        case Firmware.S1:
                            //S1 writes these zero gain modification to volatile and nextupupdate fields
                            fbcDataMemory = MemoryTypeID.HAUserCalibrationData;
                            contentTypeMask = InstrumentContentTypes.UserCalibration2Parameters |
                                              InstrumentContentTypes.GlobalParameters;
                            break;
                        case Firmware.S2:
                            //S2 writes these zero gain modification to both volatileandnextupdate fields        
                                fbcDataMemory = MemoryTypeID.HAUserCalibrationData_Volatile;
                                contentTypeMask = InstrumentContentTypes.UserCalibration2ParametersRAM |
                                                  InstrumentContentTypes.GlobalParameters;
                                break;
                        case Firmware.S3:
                        case Firmware.S4:
                        case Firmware.S5:
                                //S3 - these parameters only writes to vollatile RAM (nextupdate handled dynamically by Rx).
                                fbcDataMemory = MemoryTypeID.HAUserCalibrationData_RAM;
                                contentTypeMask = InstrumentContentTypes.UserCalibration2ParametersRAM |
                                                  InstrumentContentTypes.GlobalParameters;
                                break;
                        default:
                            throw new FBCInitializationException("ConfigureFBCInitialization: Invalid Firmware type encountered -> " + instrument.AudiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware, null);
                    }
                    hiaInstrument.SetParamValue(fbcDataMemory,
                        ParamIdentifier.ReceiverAdaptationInitMinGain_dB, 0 /*ignored for non-array*/,
                        0);
                    // 11 * 256 = 2816, the 11 dB value scaled by 256 as the parameter stores it.
                    hiaInstrument.SetParamValue(fbcDataMemory,
                        ParamIdentifier.RemodedingInitMaxGain_dB, 0 /*ignored for non-array*/,
                        11 * 256);
                    hiaInstrument.SetParamValue(fbcDataMemory,
                        ParamIdentifier.ManualResetInitMinGain_dB, 0 /*ignored for non-array*/,
                                0);
                    hiaInstrument.SetParamValue(fbcDataMemory,
                        ParamIdentifier.DecrementalMinGain_dB, 0 /*minAid*/,
                                0);
                    // Group0 sets FeedbackResponseConfig to 1 and every other group sets it to 0,
                    // so a value left from an earlier fitting is always overwritten.
                    if (fittingMda.PediatricGroup == PediatricGroup.NewBorn) {
                        hiaInstrument.SetParamValue(MemoryTypeID.UserCalibrationData,
                            ParamIdentifier.FeedbackResponseConfig, 0 /*ignored for non-array*/,
                                    1 /*1 = Materntity Ward*/);
                    } else {
                        hiaInstrument.SetParamValue(MemoryTypeID.UserCalibrationData,
                            ParamIdentifier.FeedbackResponseConfig, 0 /*ignored for non-array*/,
                                    0 /*0 = NOt maternity Ward*/);
                    }

                    // capture write transactions
                    var wTOptions =
                        new WriteTransactionInstructions(Side, contentTypeMask,
                            InstrumentWriteOptions.VolatileAndNonVolatile);
                    // Must follow all the SetParamValue calls above, since the capture takes the
                    // values currently held in memory.
                    _writeTransactionUserCalibrationData =
                        instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(
                            instrument.HiaAudiologyInstrumentHandle, wTOptions);

                    
                    if ((fittingMda.PediatricGroup == PediatricGroup.Group1) || 
                        (fittingMda.PediatricGroup == PediatricGroup.Group2)) {
                        //Zero the DynamicFilter1 (if it's available)
                        var paraColl5 =
                            ((EngineeringInstrument) hiaInstrument).FirmwareData.GetParameterCollection(
                                MemoryTypeID.DynamicFilter1_volatile);
                        // The static filters are reset and the switch config set only when the
                        // firmware has a DynamicFilter1_volatile collection.
                        if (paraColl5 != null) {
                            hiaInstrument.ResetFBCStaticFilters();
                            hiaInstrument.SetParamValue(MemoryTypeID.DynamicFilter1_volatile,
                                ParamIdentifier.FeedbackSwitchConfig, 0, 27);
                        }

                        // ForceAll is included here so the filter data is written even if the
                        // values look unchanged.
                        wTOptions = new WriteTransactionInstructions(Side, InstrumentContentTypes.UserCalibrationParameters,
                            InstrumentWriteOptions.Volatile | InstrumentWriteOptions.NonVolatile |
                            InstrumentWriteOptions.ForceAll);
                        _writeTransactionFBCFiltersData =
                            instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(
                                instrument.HiaAudiologyInstrumentHandle, wTOptions);
                    }
                }
            }
        }

        /// <summary>
        ///     ConfigureFBCInitialization - Write the captured transactions to the left instrument, or to the
        ///     right instrument if there is no left one.
        /// </summary>
        /// <param name="programmingService">the programming service to use</param>
        /// <param name="rightInstrumentHandle">a right instrument handle</param>
        /// <param name="leftInstrumentHandle">a left instrument handle</param>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {

            IAudiologyInstrumentHandle instrumentHandle = leftInstrumentHandle ?? rightInstrumentHandle;
            
            // The filter transaction is written before the user calibration transaction.
            if (_writeTransactionFBCFiltersData != null) {
                    programmingService.WriteTransaction(instrumentHandle, _writeTransactionFBCFiltersData);
            }
            if (_writeTransactionUserCalibrationData != null) {
                    programmingService.WriteTransaction(instrumentHandle, _writeTransactionUserCalibrationData);
            }
        }
    }
}
