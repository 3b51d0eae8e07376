/*
 * Implements the instrument-state, data-log, feedback-canceller, calibration, memory-activation
 * and tone operations of HIAProgrammingService on top of an instrument programmer and per-firmware
 * programming services. Most methods cast the audiology handle to HiaAudiologyInstrumentHandle and
 * take its EngineeringHandle. They then either send a firmware command through
 * _instrumentProgrammer or look up an IFirmwareProgrammingService by the handle's platform and
 * firmware IDs and forward the call unchanged. A few methods read or write instrument parameters
 * directly on the HIAInstrument model, then capture and write a transaction. Many methods pass
 * EngineeringException to ExceptionMapper, and ActivateMemory also records each programmer
 * channel's active memory environment in the shared memoryEnvironments store.
 */
using System;
using System.Globalization;
using System.Text;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Translation;
using log4net;
using InstrumentHandleNullException = Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public partial class HIAProgrammingService : IProgrammingService, IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        /// <summary>
        /// Returns previous value of lastStatusFlag associated with the instrument
        /// </summary>
        /// <param name="audiologyHandle">AudiologyHandle </param>
        public bool GetLastUIEnableState(IAudiologyInstrumentHandle audiologyHandle)
        {
            // Reads the programmer-enable flag through ReadLastStatusFlag, not ReadStatusFlag as
            // GetDSPEnabledState does. A handle that is not a HiaAudiologyInstrumentHandle fails
            // at the cast with InvalidCastException, which this catch does not handle.
            try
            {
                bool retVal = false;
                HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle handle = KObject.EngineeringHandle;
                retVal = _instrumentProgrammer.GetFirmwareCommands(handle).ReadLastStatusFlag(FirmwareStatusFlag.STATUS_FLAG_PROGRAMMER_ENABLE);

                return retVal;
            }
            catch (Engineering.EngineeringException e)
            {
                // The mapper is expected to rethrow as an audiology exception; the return below is
                // reached only if it returns without throwing.
                ExceptionMapper.MapAndThrowEngineeringException(e);
                return false;
            }
        }

        /// <summary>
        /// Returns current DSP state (if applicable)
        /// </summary>
        /// <param name="audiologyHandle">Handle to device</param>
        public bool GetDSPEnabledState(IAudiologyInstrumentHandle audiologyHandle)
        {
            try
            {
                bool retVal = false;
                HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle handle = KObject.EngineeringHandle;
                // DSPEnabled is read through ReadStatusFlag on the same firmware-commands object
                // that GetLastUIEnableState uses for its flag.
                retVal = _instrumentProgrammer.GetFirmwareCommands(handle).ReadStatusFlag(FirmwareStatusFlag.DSPEnabled);

                return retVal;
            }
            catch (Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
                return false;
            }
        }

        /// <summary>
        /// Sets current DSP state
        /// </summary>
        /// <param name="audiologyHandle">Audiology application instrument handle.</param>
        /// <param name="DSPEnabledState">Enable/Disable DSP state.</param>
        public void SetDSPEnabledState(IAudiologyInstrumentHandle audiologyHandle,
            bool DSPEnabledState)
        {
            try
            {
                HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle handle = KObject.EngineeringHandle;
                // Start and stop are issued on the protocol object that FirmwareProtocols holds
                // for this engineering handle, not on the firmware commands used by the two read
                // methods above.
                IFirmwareProtocol firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[handle];

                // True maps to StartDSP and false to StopDSP; nothing is read back here, so a
                // caller that needs the resulting state calls GetDSPEnabledState afterwards.
                if (DSPEnabledState)
                    firmwareProtocol.StartDSP();
                else
                    firmwareProtocol.StopDSP();
            }
            catch (Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
        }


        ///<summary>
        /// Enables/disables data logging while awake
        ///</summary>
        public void EnableDataLogInRAM(bool dataLoggingOn, IAudiologyInstrumentHandle audiologyHandle, IInstrumentWriteTransaction writeTranscation)
        {
            // There is no try block here, so an EngineeringException raised by the firmware
            // service reaches the caller unmapped, unlike in ClearDataLog below.
            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            // A null handle casts to null and is caught by this check; a non-null handle of
            // another type throws InvalidCastException at the cast before reaching it.
            if (KObject == null)
            {
                throw new InstrumentHandleNullException("invalid Audiology handle for HIAProgrammingService.EnableDataLogInRAM");
            }
            InstrumentHandle engHandle = KObject.EngineeringHandle;
            if (engHandle == null)
            {
                throw new InstrumentHandleNullException("invalid instrument handle for HIAProgrammingService.EnableDataLogInRAM");
            }

            // The firmware-specific service is chosen by the PlatformID and FirmwareID pair in the
            // handle's firmware config, and the write transaction is passed on untouched for it to
            // fill or send.
            IFirmwareProgrammingService service = GetFirmwareProgrammingService(engHandle.FirmwareConfig.PlatformID, engHandle.FirmwareConfig.FirmwareID);
            service.EnableDataLogInRAM(dataLoggingOn, audiologyHandle, writeTranscation);
        }

        /// <summary>
        /// Clears the hearing aid log.
        /// </summary>
        public void ClearDataLog(Side side, IAudiologyInstrumentHandle audiologyHandle, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument)
        {
            try
            {
                HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
                if (KObject == null)
                {
                    throw new InstrumentHandleNullException("invalid Audiology handle for HIAProgrammingService.ClearDataLog");
                }
                InstrumentHandle engHandle = KObject.EngineeringHandle;
                if (engHandle == null)
                {
                    throw new InstrumentHandleNullException("invalid instrument handle for HIAProgrammingService.ClearDataLog");
                }

                // Same platform and firmware dispatch as EnableDataLogInRAM, but inside a try, so
                // engineering failures from the service are mapped before they leave this method.
                IFirmwareProgrammingService service = GetFirmwareProgrammingService(engHandle.FirmwareConfig.PlatformID, engHandle.FirmwareConfig.FirmwareID);
                service.ClearDataLog(side, audiologyHandle, audiologyInstrument);
            }
            catch (Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
        }


        /// <summary>
        /// Sets the CrosBiCrosDeviceType.
        /// </summary>
        /// <param name="side">Side</param>
        /// <param name="audiologyHandle">Audiology instrument handle</param>
        /// <param name="audiologyInstrument">Audiology instrument</param>
        /// <param name="crosBiCrosDeviceType">CrosBiCrosDeviceType</param>
        public void SetCrosBiCrosDeviceType(Side side, IAudiologyInstrumentHandle audiologyHandle,
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument,
            CrosBiCrosDeviceType crosBiCrosDeviceType)
        {
            try
            {
                HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
                if (KObject == null)
                {
                    throw new InstrumentHandleNullException("invalid Audiology handle for HIAProgrammingService.SetCrosBiCrosDeviceType");
                }
                InstrumentHandle engHandle = KObject.EngineeringHandle;
                if (engHandle == null)
                {
                    throw new InstrumentHandleNullException("invalid instrument handle for HIAProgrammingService.SetCrosBiCrosDeviceType");
                }

                // Platform and firmware IDs are copied out first only to select the service; the
                // original audiology handle, not the engineering handle, is what the service
                // receives.
                int platform = engHandle.FirmwareConfig.PlatformID;
                int firmware = engHandle.FirmwareConfig.FirmwareID;
                IFirmwareProgrammingService service = GetFirmwareProgrammingService(platform, firmware);
                service.SetCrosBiCrosDeviceType(side, audiologyHandle, audiologyInstrument, crosBiCrosDeviceType);
            }
            catch (Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
        }

        /// <summary>
        /// Returns AFIReinitializationNeeded only when the feedback-canceller initialisation never
        /// completed, an attempt was recorded, and the fitting data does not mark the AFI state
        /// valid; every other case gives NoCorrectionsNeeded.
        /// </summary>
        public AFIStateCorrectionStatus GetAFIState(IAudiologyInstrument audiologyInstrument)
        {
            AFIStateCorrectionStatus correctionStatus = AFIStateCorrectionStatus.NoCorrectionsNeeded;

            // A null instrument is logged and returns the default NoCorrectionsNeeded without
            // reading any parameter.
            if (null == audiologyInstrument)
            {
                m_log.Debug("HIAProgrammingService.GetAFIState: audiologyInstrument is null. Exiting.");
                return correctionStatus;
            }

            // Cast once as Engineering Instrument for ParamValues
            Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument HIAInstrument = (Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)audiologyInstrument;

            // All four values come from the CUSTMEMTYPE_ALGCODE_USER area of the instrument model,
            // so they reflect whatever was last read into or set on the model, not a fresh device
            // read.
            double FBCInitializationComplete = HIAInstrument.GetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGCODE_USER,
                             ParamIdentifier.FBC_INZ_COMPLETE);
            double FBCInFieldBulkDelayComplete = HIAInstrument.GetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGCODE_USER,
                             ParamIdentifier.CUST_FBC_INITIALIZATION_COMPLETE);
            double FeedbackCancellerAutoDelayEnable = HIAInstrument.GetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGCODE_USER,
                             ParamIdentifier.FEEDBACK_CANCELLER_AUTO_DELAY_ENABLE);
            double FBCInitAttempted = HIAInstrument.GetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGCODE_USER,
                             ParamIdentifier.CUST_FBC_INIT_ATTEMPTED);

            // When FittingMDA is null the cast yields null and AFIStateIsValid stays false, which
            // lets the reinitialisation case below apply.
            IFittingMdaV1 FittingMda = (IFittingMdaV1)audiologyInstrument.FittingMDA;
            bool AFIStateIsValid = false;

            if (FittingMda != null)
            {
                AFIStateIsValid = FittingMda.AFIStateIsValid;
            }

            // log updated state to see value of each item before final state is evaluated
            m_log.Debug("HIAProgrammingService.GetAFIState: FBCInitializationComplete = " + FBCInitializationComplete.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Debug("HIAProgrammingService.GetAFIState: FBCInFieldBulkDelayComplete = " + FBCInFieldBulkDelayComplete.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Debug("HIAProgrammingService.GetAFIState: FeedbackCancellerAutoDelayEnable = " + FeedbackCancellerAutoDelayEnable.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Debug("HIAProgrammingService.GetAFIState: FBCInitAttempted = " + FBCInitAttempted.ToString(System.Globalization.CultureInfo.InvariantCulture));
            m_log.Debug("HIAProgrammingService.GetAFIState: AFIStateIsValid = " + AFIStateIsValid.ToString());

            // Example: FBC_INZ_COMPLETE 0, CUST_FBC_INIT_ATTEMPTED 1 and AFIStateIsValid false
            // give AFIReinitializationNeeded. If the attempt flag is 0, or the completion flag is
            // 1, or AFIStateIsValid is true, the status stays NoCorrectionsNeeded. The comparisons
            // are exact equality on doubles.
            if ((FBCInitializationComplete == 0)
                && (FBCInitAttempted == 1)
                && AFIStateIsValid == false)
            {
                correctionStatus = AFIStateCorrectionStatus.AFIReinitializationNeeded;
            }
            m_log.Debug("HIAProgrammingService.GetAFIState: correctionStatus = " + correctionStatus.ToString());
            return correctionStatus;
        }

        /// <summary>
        /// There is no null check: a null instrument casts to null and the first GetParamValue call
        /// throws NullReferenceException.
        /// </summary>
        public bool IsFBCInitializationConfigurationNeeded(IAudiologyInstrument audiologyInstrument)
        {
            // Cast once as Engineering Instrument for ParamValues
            Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument HIAInstrument = (Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)audiologyInstrument;

            // Example: values 0 and 0 return true; 1 and 0, or 0 and 1, return false.
            double FBCInitializationComplete = HIAInstrument.GetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGCODE_USER,
                             ParamIdentifier.FBC_INZ_COMPLETE);
            double FBCInFieldBulkDelayComplete = HIAInstrument.GetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGCODE_USER,
                             ParamIdentifier.CUST_FBC_INITIALIZATION_COMPLETE);

            // Only return true if both completion values are 0.  If either are set to 1, the
            // instrument must not have hit their programmed filter delays in firmware.
            return FBCInitializationComplete == 0 && FBCInFieldBulkDelayComplete == 0;
        }

        /// <summary>
        /// Sets CalFBCFilterDelay to 27
        /// </summary>
        public void SetCalFBCFilterDelay(Side side, Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle audiologyHandle,
                                Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument)
        {
            // The read covers the whole UserCalibrationParameters content type for the given side,
            // and it is labelled with the programmer's handle as a string.
            ReadTransactionInstructions RTInstruction = new ReadTransactionInstructions(side,
                _instrumentProgrammer.Programmer.Handle.ToString(), InstrumentContentTypes.UserCalibrationParameters, false);
            // Applying the read before the change loads the device's current calibration values
            // into the instrument model, so the write captured below carries those values plus
            // only the new filter delay.
            IInstrumentReadTransaction READTRANSACTION = ReadAndCreateTransaction(audiologyHandle, RTInstruction);
            ((HiaAudiologyInstrumentHandle)audiologyHandle).FirmwareDefinitionSupport.ApplyReadTransaction(audiologyHandle,
                    audiologyInstrument, READTRANSACTION, false);
            (audiologyInstrument as HIAInstrument).SetParamValue(
                MemoryTypeID.CUSTMEMTYPE_ACOUSTICIF,
                ParamIdentifier.CAL_FBC_FILTER_DELAY,
                0, 27, false);
            // VolatileAndNonVolatile asks for the captured calibration content to be written to
            // both the running and the stored memory of the instrument.
            WriteTransactionInstructions WTInstruction = new WriteTransactionInstructions(side,
                InstrumentContentTypes.UserCalibrationParameters, InstrumentWriteOptions.VolatileAndNonVolatile);
            IInstrumentWriteTransaction WRITETRANSACTION;
            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            WRITETRANSACTION = KObject.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(audiologyHandle, WTInstruction);
            // The transaction is captured from the model after SetParamValue, so the value 27 is
            // part of what WriteTransaction sends.
            WriteTransaction(audiologyHandle, WRITETRANSACTION);
        }

        /// <summary>
        ///  Validates the REM 2cc data.
        /// </summary>
        /// <param name="side">Side</param>
        /// <param name="audiologyInstrument">Audiology instrument</param>
        public void ValidateREM2ccData(Side side, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument)
        {
            // Validation is skipped entirely during a firmware upgrade or for an instrument not
            // processed because of a factory reset; the FittingMDA cast here assumes FittingMDA is
            // non-null.
            if (((IFittingMdaV1)audiologyInstrument.FittingMDA).HAFirmwareUpgradeInProgress == true ||
                audiologyInstrument.NotProcessedDueToFactoryReset)
            {
                return;
            }
            
            // The instrument must be an HIAInstrument that is also an EngineeringInstrument;
            // either cast throws InvalidCastException otherwise.
            Engineering.Instrument.EngineeringInstrument engineeringInstrument =
                (Engineering.Instrument.EngineeringInstrument)(Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)audiologyInstrument;
            IREMDataManager reference2CCDataManager = engineeringInstrument.FirmwareData.REMDataManager;
            // Without a REM data manager nothing is checked and the method returns without error.
            if (reference2CCDataManager != null)
            {
                // The reference 2cc values are rebuilt from the CUSTMEMTYPE_CAL_DATA parameter
                // collection and current parameter values, so the checks below see the calibration
                // data now held in the model.
                reference2CCDataManager.InitFromCalData(
                    engineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.CUSTMEMTYPE_CAL_DATA),
                    MemoryTypeID.CUSTMEMTYPE_CAL_DATA, engineeringInstrument.ParamValues);
                string sideString = "";
                // The side label only prefixes the error text: Binaural gets the left-and-right
                // label, Right gets the right label, and Left gets no prefix.
                if (side == Side.Binaural) //Both
                {
                    sideString = AudiologyTranslator.GetString(
                        InspireStringEnums.AudiologyStringKeys.Audiology_LeftandRightSidesReference2ccData) + " ";
                }
                else if (side == Side.Right) //Right or binaural
                {
                    sideString = AudiologyTranslator.GetString(
                        InspireStringEnums.AudiologyStringKeys.Audiology_RightSideReference2ccData) + " ";
                }
                // If no reference 2cc data is available at all, the else branch throws
                // REM2ccReferenceDataInvalidException with the not-available message.
                if (reference2CCDataManager.Reference2ccAvailable)
                {
                    int REMSum = 0;
                    //Sum all values to determine if they are non-zero
                    for (int j = 0; j < reference2CCDataManager.Reference2cc.Length; j++)
                    {
                        // Each entry is converted to int before it is added, and the total is
                        // compared with zero below.
                        REMSum += (int)reference2CCDataManager.Reference2cc[j];
                    }
                    //Reference 2cc data values exist and are set to zero
                    if (reference2CCDataManager.Reference2cc.Length != 0 && REMSum == 0)
                    {
                        throw new Zenrovio.Hia.Audiology.Communications.REM2ccReferenceDataInvalidException(sideString + AudiologyTranslator.GetString(
                            InspireStringEnums.AudiologyStringKeys.Audiology_ValuesAreEqualToZero), null);
                    }

                }
                else
                {
                    //Reference 2cc data values do not exist in passed in data
                    throw new Zenrovio.Hia.Audiology.Communications.REM2ccReferenceDataInvalidException(sideString + AudiologyTranslator.GetString(
                        InspireStringEnums.AudiologyStringKeys.Audiology_IsNotAvailable), null);
                }
            }
        }



        /// <summary>
        /// Activates the given memory 
        /// </summary>
        /// <param name="audiologyHandle">The handle of the inst to activate the memory on.</param>
        /// <param name="audiologyInstrument">The audiology instrument.</param>
        /// <param name="memoryIndex">The memory to activate</param>
        public void ActivateMemory(IAudiologyInstrumentHandle audiologyHandle,
                                Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument,
                                int memoryIndex)
        {
            // There is no null check, so a null handle fails with NullReferenceException on
            // EngineeringHandle rather than an audiology exception.
            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle handle = KObject.EngineeringHandle;

            try
            {
                // The log shows the memory one-based: memoryIndex 0 is logged as "Activating
                // memory 1".
                m_log.Debug("Activating memory " + (memoryIndex + 1));

                IFirmwareProgrammingService service = GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);

                // The order matters to the firmware service: its before hook runs, then the preset
                // is activated on the device, then its after hook runs; if ActivatePreset throws,
                // the after hook and the environment update are skipped.
                service.OnBeforeMemoryActivated(audiologyHandle, audiologyInstrument, memoryIndex);
                _instrumentProgrammer.GetFirmwareCommands(handle).ActivatePreset(memoryIndex);
                service.OnAfterMemoryActivated(audiologyHandle, audiologyInstrument, memoryIndex);
                Zenrovio.Hia.Audiology.Instrument.IMemory audMemory = audiologyInstrument.GetMemory(memoryIndex); 
                if (audMemory != null)
                {
                    // The active memory's environment is stored per programmer channel, replacing
                    // any earlier entry for that channel. If GetMemory returns null, the previous
                    // entry is left in place.
                    memoryEnvironments[handle.ProgrammerChannel] = audMemory.MemoryEnvironment;
                }
               
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e) { ExceptionMapper.MapAndThrowEngineeringException(e); }

        }

        /// <summary>
        /// Waits for instrument not busy
        /// </summary>
        /// <param name="audiologyHandle">Audiology handle</param>
        public void WaitForInstrumentNotBusy(IAudiologyInstrumentHandle audiologyHandle)
        {
            try
            {
                HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
                Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle handle = KObject.EngineeringHandle;
                // By the TimeSpan(days, hours, minutes, seconds[, milliseconds]) constructors, the
                // first span is 5 seconds and the second 500 milliseconds.
                _instrumentProgrammer.GetFirmwareCommands(handle).WaitForNotBusy(new TimeSpan(0, 0, 0, 5), new TimeSpan(0, 0, 0, 0, 500));
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e) { ExceptionMapper.MapAndThrowEngineeringException(e); }
        }

        /// <summary>
        /// Checks if the command passed in is supported by the instrument
        /// </summary>
        /// <param name="audiologyHandle">Instrument Handle</param>
        /// <param name="command">Command</param>
        /// <returns></returns>
        public bool IsCommandSupported(IAudiologyInstrumentHandle audiologyHandle, string command)
        {
            FirmwareCommand cmd;
            try
            {
                // Enum.Parse ignores case here, and it also accepts a numeric string, which parses
                // to that value even if no named member matches. Null, empty or unknown names
                // throw and make the method return false.
                cmd = (FirmwareCommand)System.Enum.Parse(typeof(FirmwareCommand), command, true);
            }
            catch
            {
                return false;
            }
            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle handle = KObject.EngineeringHandle;
            Zenrovio.Hia.Engineering.FirmwareCommunications.IFirmwareCommands commands = _instrumentProgrammer.GetFirmwareCommands(handle);
            // The answer comes from the firmware commands for this handle, so the same command
            // name can be supported on one instrument and not on another.
            if (commands.IsCommandSupported(cmd))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Generates the tone for the programmed instrument
        /// </summary>
        /// <param name="turnOn">True - generated, False - not generated</param>
        public void GenerateTone(IAudiologyInstrumentHandle audiologyHandle, bool turnOn, IAudiologyInstrument aiOverride = null)
        {
            // A null handle only logs at Info level, and the tone state on the device is left as
            // it was.
            if (null != audiologyHandle)
            {
                HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle handle = KObject.EngineeringHandle;
                IFirmwareProgrammingService service = GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);
                // aiOverride is forwarded unchanged; WirelessPresentTone uses it to pass its own
                // instrument through this path.
                service.GenerateTone(audiologyHandle, turnOn, aiOverride);
            }
            else
            {
                m_log.Info("HIAProgrammingService::GenerateTone: NULL handle encountered - No tone started/stopped");
            }
        }

        /// <summary>
        /// Wireless tone for x12 platform
        /// </summary>
        /// <param name="audiologyHandle">Audiology Handle</param>
        /// <param name="audiologyInstrument">Audiology Instrument</param>
        /// <param name="turnOn">True to turn tone on, False to turn it off</param>
        /// <param name="frequency">Frequency</param>
        /// <param name="level">Level</param>
        public void WirelessPresentTone(IAudiologyInstrumentHandle audiologyHandle,
            IAudiologyInstrument audiologyInstrument, bool turnOn, int frequency, double level)
        {
            // A null handle or instrument returns silently, with no log and no tone change.
            if (audiologyHandle == null || audiologyInstrument == null)
            {
                return;
            }
            
            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            HIAInstrument HiaInstrument = (HIAInstrument)audiologyInstrument;
            InstrumentHandle handle = KObject.EngineeringHandle;
            
            // Instruments at Firmware_2 or later whose custom algorithm control memory defines
            // INS_WIRELESS_TONE_GEN_FREQ take the service path. Frequency and level are stored on
            // the firmware definition support, and the tone is switched through GenerateTone, so
            // the sine-generator code below is not used.
            if (HiaInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Firmware_2) &&
                HiaInstrument.GetParamDefinition(MemoryTypeID.CUSTMEMTYPE_CUSTOM_ALGORITHMCONTROLMEMORY, ParamIdentifier.INS_WIRELESS_TONE_GEN_FREQ) != null)
            {
                KObject.FirmwareDefinitionSupport.SetFrequencyAndLevel(frequency, level);
                // KObject and the cast instrument are passed back through this class's
                // GenerateTone, which dispatches to the firmware-specific service with the
                // instrument as override.
                GenerateTone(KObject, turnOn, HiaInstrument);
                return;
            }

            // Set frequency and other parameters in algorithm control area before turning on
            if (turnOn)
            {
                // For any firmware other than Firmware.Zero, the routing and enable parameters are
                // set before the frequency. The DSP channel is derived from the requested
                // frequency by the instrument.
                if (audiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Zero)
                {
                    // Set additional parameters when turning on tone
                    HiaInstrument.SetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGORITHMCONTROLMEMORY, ParamIdentifier.INS_AUTO_TEST_TONE_ENABLE, 0);
                    HiaInstrument.SetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGORITHMCONTROLMEMORY, ParamIdentifier.INS_TONE_GEN_ATTENUATION_ENABLE, 1);
                    HiaInstrument.SetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGORITHMCONTROLMEMORY, ParamIdentifier.INS_TONE_GEN_OUTPUT_DSP_CHANNEL,
                                                HiaInstrument.GetDSPChannelFromFrequency(frequency));
                    HiaInstrument.SetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGORITHMCONTROLMEMORY, ParamIdentifier.INS_TONE_GEN_OUTPUT_END_OF_SEQUENCE, 0);
                    HiaInstrument.SetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGORITHMCONTROLMEMORY, ParamIdentifier.INS_TONE_GEN_OUTPUT_INPUT_SEL_MIC2, 0);
                    HiaInstrument.SetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGORITHMCONTROLMEMORY, ParamIdentifier.INS_TONE_GEN_OUTPUT_OUTPUT_SEL_RECEIVER, 1);
                    HiaInstrument.SetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGORITHMCONTROLMEMORY, ParamIdentifier.INS_TONE_GEN_OUTPUT_TONE_GEN_ENABLE, 1);
                }

                // Set frequency and gain for different platform priorto generate tone
                HiaInstrument.SetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGORITHMCONTROLMEMORY, ParamIdentifier.INS_TONEGEN_FREQUENCY, frequency);
                // Frequency and gain are set on every turn-on regardless of firmware; the gain
                // call uses the overload with an index of 0 and a trailing true.
                HiaInstrument.SetParamValue(MemoryTypeID.CUSTMEMTYPE_ALGORITHMCONTROLMEMORY, Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.INS_SIGNAL_GEN_GAIN, 0, level, true);

                // get areaA write transaction
                WriteTransactionInstructions writeTransactionInst = new WriteTransactionInstructions(Side.Left,
                    InstrumentContentTypes.AlgorithmControlArea_A, InstrumentWriteOptions.Volatile | InstrumentWriteOptions.LastVolatile);

                // The write covers algorithm control area A with volatile options only, so these
                // tone settings are not kept in the instrument's stored memory. The side is fixed
                // to Left in the instructions.
                InstrumentWriteTransaction wt = (InstrumentWriteTransaction)KObject.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(audiologyHandle, writeTransactionInst);
                // This write is outside the try block below, so an EngineeringException from it
                // reaches the caller unmapped.
                _instrumentProgrammer.Write(handle, wt.MemoryWriteTransaction, true, true);
            }

            try
            {
                // Runs for both turn-on and turn-off; on turn-off no parameters are written first,
                // and only the sine generator is disabled.
                _instrumentProgrammer.GetFirmwareCommands(handle).EnableSineGenerator(turnOn);
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e) { ExceptionMapper.MapAndThrowEngineeringException(e); }
        }

        /// <summary>
        /// Generates the ToneSequence
        /// </summary>
        /// <param name="audiologyHandle">The audiology handle</param>
        /// <param name="ai">The audiology instrument</param>
        /// <param name="toneSequence">The standard tone sequence</param>
        public void GenerateToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle,
            IAudiologyInstrument ai, ToneSequence toneSequence)
        {
            InstrumentHandle handle = null;
            HiaAudiologyInstrumentHandle KObject = null;

            // There is no null check, so a null handle throws NullReferenceException at
            // EngineeringHandle before any service is chosen.
            KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            handle = KObject.EngineeringHandle;
            IFirmwareProgrammingService service = GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);
            service.GenerateToneSequence(side, audiologyHandle, ai, toneSequence);
        }

        /// <summary>
        /// Generates the tone Sequence for each memory for the demo
        /// </summary>
        /// <param name="audiologyHandle">The audiology instrument handle</param>
        /// <param name="ai">The audiology Instrument</param>
        /// <param name="memoryToneIndex">The memory tone index</param>
        public void GenerateDemoMemoryToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle,
            IAudiologyInstrument ai, int memoryToneIndex)
        {
            InstrumentHandle handle = null;
            HiaAudiologyInstrumentHandle KObject = null;

            // Same dispatch as GenerateToneSequence; memoryToneIndex is passed as given, with no
            // range check here.
            KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            handle = KObject.EngineeringHandle;
            IFirmwareProgrammingService service = GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);
            service.GenerateDemoMemoryToneSequence(side, audiologyHandle, ai, memoryToneIndex);
        }

        #region custom tones

        /// <summary>
        /// Generates the custom tone.
        /// </summary>
        /// <param name="audiologyHandle">The audiology instrument handle.</param>
        /// <param name="toneDuration">Duration of the tone.</param>
        /// <param name="rampDuration">Duration of the ramp.</param>
        /// <param name="frequency">The frequency.</param>
        /// <param name="level">The level.</param>
        /// <param name="interStimulusTime">The inter stimulus time.</param>
        /// <param name="minSeqCount">The min seq count.</param>
        /// <param name="pulsed">if set to <c>true</c> [pulsed].</param>
        [Obsolete("Tone duration and ramp duration are deprecated and not available in newer devices. "
        + "Use the version of the method that does not contain those parameters (which is hard-coded to "
        + "192 ms and 32 ms respectively).")]
        public void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle,
            double toneDuration, double rampDuration, int frequency,
            double level, double interStimulusTime, int minSeqCount, bool pulsed)
        {
            // A null handle returns silently. Otherwise the duration and ramp values are forwarded
            // to the firmware service, which decides how to handle them.
            if (audiologyHandle == null)
            {
                return;
            }
             
            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle handle = KObject.EngineeringHandle;
            IFirmwareProgrammingService service = GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);
            service.GenerateCustomTone(audiologyHandle, toneDuration, rampDuration, frequency, level, interStimulusTime, minSeqCount, pulsed);
        }

        /// <summary>
        /// Generates the custom tone.
        /// </summary>
        /// <param name="audiologyHandle">The audiology instrument handle.</param>
        /// <param name="frequency">The frequency.</param>
        /// <param name="level">The level.</param>
        /// <param name="interStimulusTime">The inter stimulus time.</param>
        /// <param name="minSeqCount">The minimum sequence count.</param>
        /// <param name="pulsed">If set to <c>true</c> pulsed.</param>
        public void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, int frequency,
            double level, double interStimulusTime, int minSeqCount, bool pulsed)
        {
            // A null handle returns silently; there is no duration or ramp argument in this
            // overload.
            if (audiologyHandle == null)
            {
                return;
            }

            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle handle = KObject.EngineeringHandle;
            IFirmwareProgrammingService service = GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);
            service.GenerateCustomTone(audiologyHandle, frequency, level, interStimulusTime, minSeqCount, pulsed);
        }

        /// <summary>
        /// Generates the custom tone sequence without an ending sequence
        /// </summary>
        /// <param name="audiologyHandle">The audiology instrument handle.</param>
        /// <param name="customtone">The custom tone.</param>
        public void GenerateCustomToneSequence(IAudiologyInstrumentHandle audiologyHandle, CustomToneSequence customtone)
        {
            // A null handle returns silently; the sequence object is forwarded unchanged.
            if (audiologyHandle == null)
            {
                return;
            }

            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle handle = KObject.EngineeringHandle;
            IFirmwareProgrammingService service = GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);
            service.GenerateCustomToneSequence(audiologyHandle, customtone);
        }

        /// <summary>
        /// Stops the custom tone
        /// </summary>
        /// <param name="audiologyHandle">The audiology instrument handle.</param>
        public void StopCustomTone(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            // Unlike the generate methods, this has no null guard, so a null handle throws
            // NullReferenceException at EngineeringHandle.
            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle handle = KObject.EngineeringHandle;
            IFirmwareProgrammingService service = GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);
            service.StopCustomTone(side, audiologyHandle, audiologyInstrument);
        }

        #endregion

        /// <summary>
        /// Commons the program.
        /// </summary>
        /// <param name="audiologyHandle">The audiology instrument handle.</param>
        /// <param name="volatileAndNonVolatile">if set to <c>true</c> [volatile and non volatile].</param>
        private void ProgramCommon(IAudiologyInstrumentHandle audiologyHandle, bool volatileAndNonVolatile)
        {
            // Writes the handle's whole firmware definition to the instrument, then refreshes the
            // active state. The only difference between the two branches is the flag passed to
            // Write, which volatileAndNonVolatile selects.
            try
            {
                //Set the handle
                HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle objInstrumentHandle = KObject.EngineeringHandle;

                //Make sure we have an InstrumentHandle
                if (objInstrumentHandle == null)
                {
                    // A null engineering handle is reported as ArgumentException; this and the
                    // AudiologyException below are not EngineeringException, so the catch does not
                    // map them.
                    throw new ArgumentException("Invalid argument:  expected InnerHandle to be type:  InstrumentHandle");
                }

                if (KObject.FirmwareData == null)
                {
                    throw new AudiologyException("invalid firmwareDefinition for HIAProgrammingService_Program");
                }

                //Write the values dynamically to the instrument
                if (volatileAndNonVolatile)
                {
                    // RefreshActive runs only after Write returns, so if the write throws, no
                    // refresh is sent.
                    _instrumentProgrammer.Write(objInstrumentHandle, KObject.FirmwareDefinition, true);
                }
                else
                {
                    _instrumentProgrammer.Write(objInstrumentHandle, KObject.FirmwareDefinition, false);
                }
                //Refresh the active instrument
                _instrumentProgrammer.GetFirmwareCommands(objInstrumentHandle).RefreshActive();
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException ex)
            { ExceptionMapper.MapAndThrowEngineeringException(ex); }
        }


        /// <summary>
        /// Captures the instrument write transaction.
        /// </summary>
        /// <param name="instrumentHandle">The instrument handle.</param>
        /// <param name="transactionInstructions">The write transaction instructions.</param>
        /// <returns></returns>
        public IInstrumentWriteTransaction CaptureInstrumentWriteTransaction(IAudiologyInstrumentHandle instrumentHandle,
            WriteTransactionInstructions transactionInstructions)
        {
            // A null handle casts to null and is reported as InvalidOperationException; a handle
            // of another type throws InvalidCastException at the cast instead.
            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)instrumentHandle;
            if (KObject == null)
            {
                throw new InvalidOperationException("invalid instrumentHandle for HIAProgrammingService_CaptureInstrumentWriteTransaction");
            }

            // A handle without firmware data is rejected before capture; otherwise the handle's
            // firmware definition support builds the transaction, and nothing is written to the
            // device here.
            if (KObject.FirmwareData == null)
            {
                throw new InvalidOperationException("invalid firmwareDefinition for HIAProgrammingService_CaptureInstrumentWriteTransaction");
            }

            return KObject.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(instrumentHandle, transactionInstructions);
        }

        /// <summary>
        /// The count comes from the platform and firmware service, which receives the concrete
        /// handle rather than the interface. A null handle throws NullReferenceException at
        /// EngineeringHandle.
        /// </summary>
        public int GetBLEPairCount(IAudiologyInstrumentHandle instrumentHandle, IAudiologyInstrument ai) 
        {
            HiaAudiologyInstrumentHandle KObject = (HiaAudiologyInstrumentHandle)instrumentHandle;
            InstrumentHandle handle = KObject.EngineeringHandle;
            IFirmwareProgrammingService service = GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);
            return service.GetBLEPairCount(KObject, ai);
        }
    }
}
