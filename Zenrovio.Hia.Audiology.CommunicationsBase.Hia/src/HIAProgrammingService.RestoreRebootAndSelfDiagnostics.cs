namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.ComponentModel;

    using log4net;
    using Zenrovio.Framework;
    using Zenrovio.Framework.Collections;
    using Zenrovio.Framework.Logging;

    using Zenrovio.Hia.HardwareProgrammer;
    using Zenrovio.Hia.Engineering;
    using Zenrovio.Hia.Engineering.Data;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Data;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.FirmwareCommunications;
    using Zenrovio.Hia.Engineering.InstrumentCommunications;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.BestFit;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

    using Zenrovio.Hia.Engineering.Instrument;
    using Zenrovio.Translation;
    using System.Diagnostics.CodeAnalysis;
    using InstrumentException = Zenrovio.Hia.Audiology.Communications.InstrumentException;

    /// <summary>
    /// HIAP interface for programming an audiology aid
    /// </summary>
    public partial class HIAProgrammingService : IProgrammingService, IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        #region IProgrammingService Members

        /// <summary>
        /// Downloads firmware/hybrid memdef_A into the aid to overrite hw memdef_B
        /// </summary>
        /// <param name="firmwareInfo">The firmware informatio.</param>
        /// <param name="sideProgrammer">Side of hearing aid.</param>
        /// <param name="audiologyHandle">IAudiologyInstrumentHandle representing the aid the sdk connected to</param>
        /// <param name="config">FirmwareConfigType.ConfigA or FirmwareConfigType.ConfigB to explicitly set the id or .ConfigAny for sdk to decide.</param>
        /// <returns>The IFirmwareDefinitionHandle for the device.activity
        /// <para>Audiologists are responsible for Disposing this Handle</para></returns>
        public IFirmwareDefinitionHandle DownloadFirmwareAndHybridLabImage(FirmwareInfo firmwareInfo, Side sideProgrammer, IAudiologyInstrumentHandle audiologyHandle, FirmwareConfigType config)
        {
            // Stays null until detection after the flash write succeeds. If an
            // EngineeringException is caught and the mapper returns without throwing, the method
            // returns null instead of a handle.
            IAudiologyInstrumentHandle readHandle = null;
            // The direct cast throws InvalidCastException for any handle type other than
            // HiaAudiologyInstrumentHandle. That check runs before the preconditions are tested.
            var nonPublicHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;

            //Verify sdk will be able to complete device restart
            DownloadFirmwarePreConditions(sideProgrammer, firmwareInfo, nonPublicHandle);

            // Only EngineeringException is mapped here. AudiologyException and ArgumentException
            // from the checks below reach the caller unchanged.
            try
            {
                // Aid controls are switched off before any parameter is read or image block
                // written. Nothing in this method switches them back on, on success or on failure.
                EnableAidControls(audiologyHandle, false);

                //Save hybrid settings in memory for restore
                var paramsToSaveAndRestore = SaveFirmwareDownloadParameters(
                        nonPublicHandle,
                        FirmwareDefinitionBuilder.FirmwareConfigFromFirmwareVersion(
                            firmwareInfo.FirmwareGroup,
                            firmwareInfo.FirmwareVersion.Major,
                            firmwareInfo.FirmwareVersion.Minor,
                            firmwareInfo.FirmwareVersion.Build,
                            0),
                            true);

                //Check for Tatra6 style global hybrid lab data
                var memoryBlocks = EngineeringInstrument.GetHybridLabFirmwareMemoryBlocks(firmwareInfo, config == FirmwareConfigType.ConfigA);
                // An empty or missing image set fails here, before anything has been written to
                // the aid. The firmware definition on the handle is also still unchanged at this
                // point.
                if (memoryBlocks == null || memoryBlocks.Count() == 0)
                {
                    var err = string.Format(CultureInfo.InvariantCulture, "No hybrid lab firmware images found for version: {0}.{1}.{2}.", firmwareInfo.FirmwareVersion.Major, firmwareInfo.FirmwareVersion.Minor, firmwareInfo.FirmwareVersion.Build);
                    throw new AudiologyException(err);
                }
                else
                {
                    // Any block that targets the hybrid parameter EEPROM rejects the whole image.
                    // This keeps the saved hybrid parameters from being overwritten by the image
                    // itself, before they are restored below.
                    var unsupportedMemoryBlocks = memoryBlocks.Where(m => m.MemoryType == MemoryTypeID.EEPROM_HybridParameters);
                    if (unsupportedMemoryBlocks.Count() > 0)
                    {
                        // The second argument is the ArgumentException parameter name, so it
                        // carries the memory type name rather than a message.
                        throw new ArgumentException("Invalid memory type contained in firmware image", MemoryTypeID.EEPROM_HybridParameters.ToString());
                    }
                }

                // The handle's firmware definition is replaced before the write, so the flash
                // write uses the target version's layout. If the write then fails, the handle is
                // left describing firmware the aid may not be running.
                nonPublicHandle.FirmwareDefinition = FirmwareDefinitionBuilder.FirmwareVersionToFirmwareDefinition(
                firmwareInfo.FirmwareVersion.Major,
                firmwareInfo.FirmwareVersion.Minor,
                firmwareInfo.FirmwareVersion.Build,
                firmwareInfo.FirmwareGroup);

                //Download new firmware
                _instrumentProgrammer.WriteFlashImage(nonPublicHandle.EngineeringHandle, nonPublicHandle.FirmwareDefinition, memoryBlocks.ToArray());

                //Download should invoke the detection logic, but since that will reset the values we must write them back
                readHandle = this.Detect(sideProgrammer, null);
                // Identification must come before EnablePrivateParameters and the restore. The
                // newly detected handle needs firmware data for the built-in definition before its
                // private parameters can be reached.
                this.IdentifyEngineering(ref readHandle, FirmwareDefinitionType.FirmwareDefinition);
                // Private parameters are off on a freshly identified handle. Without this step,
                // calibration parameters marked private could not be found or written during the
                // restore.
                FirmwareDataBuilder.EnablePrivateParameters((readHandle as HiaAudiologyInstrumentHandle).FirmwareData);

                //Restore hybrid parameter values
                RestoreSavedParamValues(readHandle as HiaAudiologyInstrumentHandle, paramsToSaveAndRestore);
            }
            catch (EngineeringException ex)
            {
                // Re-raises the engineering error as the matching audiology exception type.
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }

            // A plain cast. The result is valid only if the handle returned by detection also
            // implements IFirmwareDefinitionHandle.
            return (IFirmwareDefinitionHandle)readHandle;
        }

        /// <summary>
        /// Rejects the request before any state on the aid or handle is changed. Only the Left and
        /// Right programmer channels can be re-detected after the restart.
        /// </summary>
        protected void DownloadFirmwarePreConditions(Side sideProgrammer, FirmwareInfo firmwareInfo, HiaAudiologyInstrumentHandle aidOnWireState)
        {
            //Must match the aid state so we can detect the aid and remember its current state.
            if ((sideProgrammer != Side.Left) && (sideProgrammer != Side.Right))
            {
                // Side.None and any other value end here. Detection after the download needs a
                // concrete channel.
                throw new ArgumentException("The programmer side must set to left or right");
            }

            // The compatibility check compares the image against the config currently on the aid,
            // not the target config.
            PlatformMustBeCompatible(firmwareInfo, aidOnWireState.FirmwareData.FirmwareConfig, sideProgrammer);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "No UT method.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "No UT method.")]
        protected FirmwareRestoreParameters HybridDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig)
        {
            // The platform-specific service is chosen from the aid's current engineering config,
            // not from dlFwConfig. The old firmware's layout therefore decides which parameters
            // are saved.
            IFirmwareProgrammingService fwProgrammingService = GetFirmwareProgrammingService(aidOnWireState.EngineeringHandle.FirmwareConfig.PlatformID, aidOnWireState.EngineeringHandle.FirmwareConfig.FirmwareID);
            return fwProgrammingService.HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "No UT method.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "No UT method.")]
        protected FirmwareRestoreParameters FirmwareDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig)
        {
            // Starts from the hybrid set, so a firmware download always saves at least what a
            // hybrid-only download saves.
            FirmwareRestoreParameters restoreParams = HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);
            // The virtual 300 block is added on top of the hybrid set and is read through the
            // aid's current firmware definition.
            restoreParams.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.EEPROM_Virtual300);
            IFirmwareProgrammingService fwProgrammingService = GetFirmwareProgrammingService(aidOnWireState.EngineeringHandle.FirmwareConfig.PlatformID, aidOnWireState.EngineeringHandle.FirmwareConfig.FirmwareID);
            // Platform-specific firmware blocks are merged into the same container. How duplicate
            // memory types merge depends on CopyTo.
            fwProgrammingService.FirmwareDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig).CopyTo(restoreParams);

            return restoreParams;
        }

        /// <summary>
        /// This has been labeled "public" temporarily to support test harness activities.
        /// </summary>
        /// <param name="aidOnWireState">AudHandle for existing aid on the wire.</param>
        /// <param name="hybridOnly">Hybrid Only, or Firmware and Hybrid</param>
        /// <returns>Container of paramsToRestore..memblock/paramvalue pairs</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "No UT method.")]
        public List<SavedMemParameters> SaveFirmwareDownloadParameters(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig, bool hybridOnly)
        {
            // Must run before the flash write. It is the only time the old values can be read from
            // the aid.
            m_log.Debug("********** AudSDK - BEGIN - Saving Firmware Download Parameters");

            List<SavedMemParameters> savedMemParameters = new List<SavedMemParameters>();
            // Without private parameters enabled, protected calibration values would not be part
            // of the values that get saved.
            FirmwareDataBuilder.EnablePrivateParameters(aidOnWireState.FirmwareData);

            // hybridOnly=true saves only hybrid blocks. false also saves firmware-level blocks
            // such as the virtual 300 EEPROM.
            FirmwareRestoreParameters paramsToSaveAndRestore = hybridOnly ? HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig) : FirmwareDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);
            foreach (MemoryTypeID memoryType in paramsToSaveAndRestore.Keys)
            {
                // Reads the block from the aid into the handle's firmware definition. This
                // refreshes the values that the restore list later draws on. A checksum failure
                // here aborts the save before anything is written.
                _instrumentProgrammer.Read(aidOnWireState.EngineeringHandle, aidOnWireState.FirmwareDefinition, memoryType, ChecksumOnRead);  // populate handle with all params in this memory type

                SavedMemParameters tempMemParams = new SavedMemParameters();
                tempMemParams.MemBlock = memoryType;
                // Keeps the list of parameters to restore for this block, not a copy of their
                // values. The values themselves are read later through GetValue.
                tempMemParams.ParamValues = paramsToSaveAndRestore[memoryType];
                savedMemParameters.Add(tempMemParams);
            }

            m_log.Debug("********** AudSDK - END - Saving Firmware Download Parameters");
            // The result has one entry per memory type, in the container's key order. An empty
            // container gives an empty list, and nothing is restored later.
            return savedMemParameters;
        }

        /// <summary>
        /// Wrapper around _instrumentProgrammer.WriteFlashImage() and associated methods.
        /// Combined into one method so that exception, and any other handling, only happens in one place.
        /// </summary>
        /// <param name="sideProgrammer"></param>
        /// <param name="aidOnWireState"></param>
        /// <param name="paramBeforeFirmwareDl">parameters from the aid prior to download that should remain after download is complete</param>
        /// <param name="memoryBlocks">collection of memory blocks taht are to be downloaded into the hearing aid</param>
        /// <returns></returns>
        protected IAudiologyInstrumentHandle DoDownloadAndRestoreCalibration(Side sideProgrammer, HiaAudiologyInstrumentHandle aidOnWireState, List<SavedMemParameters> paramBeforeFirmwareDl, IEnumerable<MemoryBlockDefinition> memoryBlocks)
        {
            // The caller must have saved the parameters with SaveFirmwareDownloadParameters
            // beforehand. After this write the old values cannot be read back from the aid.
            _instrumentProgrammer.WriteFlashImage(aidOnWireState.EngineeringHandle, aidOnWireState.FirmwareDefinition, memoryBlocks.ToArray());

            //Download should invoke the detection logic
            IAudiologyInstrumentHandle readHandle = Detect(sideProgrammer, null);

            //Restore id and cal values read before hybrid dl
            IdentifyEngineering(ref readHandle, FirmwareDefinitionType.FirmwareDefinition);
            // A direct "as" cast. If detection returns another handle type, the restore fails with
            // a NullReferenceException.
            RestoreSavedParamValues(readHandle as HiaAudiologyInstrumentHandle, paramBeforeFirmwareDl);

            //Re-identify to avoid audiology detection problems on new handle
            IdentifyEngineering(ref readHandle, FirmwareDefinitionType.FirmwareDefinition);
            // The returned handle is identified twice: once before the restore so writes can use
            // its layout, and once after.
            return readHandle;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "No UT method.")]
        public void RestoreSavedParamValues(HiaAudiologyInstrumentHandle hiaInstrumentHandle, List<SavedMemParameters> paramsToRestore)
        {
            m_log.Debug("********** AudSDK - BEGIN - Restore saved Firmware Download Parameters");
            // The handle is newly identified, so private parameters are off again and must be
            // enabled before the calibration values are written back.
            FirmwareDataBuilder.EnablePrivateParameters(hiaInstrumentHandle.FirmwareData); // Enable private param to addd calibration adjustment.

            // Blocks are restored in the order they were saved. Each block is read, changed and
            // written on its own.
            foreach (SavedMemParameters tempMemParams in paramsToRestore)
            {
                RestoreParamSettings(hiaInstrumentHandle, tempMemParams);
            }
            m_log.Debug("********** AudSDK - END - Restore saved Firmware Download Parameters");
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "No UT method.")]
        protected void RestoreParamSettings(HiaAudiologyInstrumentHandle hiaInstrumentHandle, SavedMemParameters paramsToRestore)
        {
            // Each block is read fresh from the aid and set to defaults before the saved values
            // are applied. Parameters that are not in the saved list end up at their default
            // values, not at whatever the new image left in them.
            m_log.Debug("********** AudSDK - BEGIN - Restoring saved Firmware Download Parameters - " + paramsToRestore.MemBlock);

            // refresh the param values from the AID
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, hiaInstrumentHandle.FirmwareData, paramsToRestore.MemBlock, ChecksumOnRead);

            //Set all the current stored values to default and update the new values based on restoration data
            hiaInstrumentHandle.FirmwareData.ParameterValues.SetParametersToDefault(paramsToRestore.MemBlock);  // set all param values to default
            // The collection uses the new firmware layout. Parameters that no longer exist give
            // null and are skipped.
            IParameterCollection paramCollection = hiaInstrumentHandle.FirmwareData.GetParameterCollection(paramsToRestore.MemBlock);

            foreach (RestoreParameter tmpRestoreParam in paramsToRestore.ParamValues)
            {
                // The lookup uses the key and value pair of ParamInformation. A renamed parameter
                // is not found, and it stays at its default.
                IParamDefinition tmpParamDef = paramCollection.FindParameter(tmpRestoreParam.ParamInformation.Key, tmpRestoreParam.ParamInformation.Value);

                // Read-only parameters keep the value that came with the new image.
                if ((tmpParamDef != null) && (!tmpParamDef.ReadOnly))      // only restore values that are writeable
                {
                    try
                    {
                        // The saved value is resolved against the new firmware data. Failures in
                        // the conversion or the set are handled by the catch below.
                        double tmpParamValue = tmpRestoreParam.GetValue(hiaInstrumentHandle.FirmwareData);
                        // The channel is passed as an int, converted from the definition's
                        // Channel.
                        hiaInstrumentHandle.FirmwareData.ParameterValues.SetParamValue(paramsToRestore.MemBlock, tmpParamDef.ParameterIdentifier, (int)tmpParamDef.Channel, tmpParamValue);
                    }
                    catch (Exception)
                    {
                        // The failure is only logged at debug level. The parameter stays at its
                        // default, and the other parameters and the block write still go ahead.
                        BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "");
                        // ignore exception..used for new params that do not exist in old FW. Those will be default
                        // Need to update column2 _ParameterName in the MemoryID class to point to older name
                        // so it will be associated with old param value for restoring if originally missed.
                    }
                }
            }

            // The whole block is written back even if every value in it fell back to its default.
            _instrumentProgrammer.Write(hiaInstrumentHandle.EngineeringHandle, hiaInstrumentHandle.FirmwareData, paramsToRestore.MemBlock, true, true, true);

            m_log.Debug("********** AudSDK - END - Restoring saved Firmware Download Parameters - " + paramsToRestore.MemBlock);
        }

        /// <summary>
        /// Reports if the supplied FirmwareDefinition supports the feature defined by the supplied definition feature constant.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="supportedFeature"></param>
        /// <returns>true - feature supported by the supplied FirmwareDefinition.  false otherwise.</returns>
        public bool AidSupportsFWDefinitionFeature(IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionSupportedFeatures supportedFeature)
        {
            // Stays false only if the platform service does not report support. Lookup failures
            // come out as exceptions, not as false.
            bool fwDefinitionSupportsFeature = false;
            InstrumentHandle handleToCheck = null;
            HiaAudiologyInstrumentHandle nonPublicHandle = null;

            // A non-HIA handle throws InvalidCastException here.
            nonPublicHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            handleToCheck = nonPublicHandle.EngineeringHandle;

            // The feature check goes to the service for the aid's current platform and firmware
            // ID.
            IFirmwareProgrammingService fwProgrammingService = GetFirmwareProgrammingService(handleToCheck.FirmwareConfig.PlatformID, handleToCheck.FirmwareConfig.FirmwareID);
            fwDefinitionSupportsFeature = fwProgrammingService.AidSupportsFWDefinitionFeature(audiologyHandle, supportedFeature);

            return fwDefinitionSupportsFeature;
        }

        /// <summary>
        /// Perform HIA firmware 1.7.2 specific emergency corrections that cannot be done via self-describing parameter dependencies for some reason.
        /// </summary>
        /// <param name="audiologyHandle">handle to the current device</param>
        /// <remarks>
        /// Currently provided to fix issues with firmware 1.7.2 and the Alto 700 T release.
        /// </remarks>
        public void ApplyEmergencyCorrections(IAudiologyInstrumentHandle audiologyHandle)
        {
            // The direct cast fails for any non-HIA handle.
            HiaAudiologyInstrumentHandle engHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;

            HIAInstrument.ApplyEmergencyCorrections(engHandle.FirmwareDefinition);
        }

        /// <summary>
        /// Get time constant(s) utilized by sound calibration tool.
        /// </summary>
        /// <param name="audiologyInstrument">Audiology instrument</param>
        /// <param name="powerTimeConstantParameterValue">Time constant value that is read by audiology instrument</param>
        /// <param name="powerLimitParameterValue">Power limit value that is read by audiology instrument</param>
        public void GetSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument, out double powerTimeConstantParameterValue, out double powerLimitParameterValue)
        {
            // -1.0 tells the caller nothing was read, which happens when the instrument is null.
            // Otherwise the platform service supplies both values.
            powerTimeConstantParameterValue = -1.0;
            powerLimitParameterValue = -1.0;

            if (audiologyInstrument != null)
            {
                // The cast assumes an HIA firmware configuration. Any other configuration throws
                // InvalidCastException.
                FirmwareConfig fwConfig = ((HiaFirmwareConfiguration)audiologyInstrument.FirmwareConfig).FirmwareConfig;

                IFirmwareProgrammingService fwProgrammingService = GetFirmwareProgrammingService(fwConfig.PlatformID, fwConfig.FirmwareID);
                fwProgrammingService.GetSoundCalibrationInputLevelTimeConstants(audiologyInstrument, out powerTimeConstantParameterValue, out powerLimitParameterValue);
            }
        }

        /// <summary>
        /// Restore time constant(s) utilized by sound calibration tool.
        /// </summary>
        /// <param name="audiologyInstrument">Audiology instrument</param>
        /// <param name="powerTimeConstantParameterValue">Time constant value to be restored</param>
        /// <param name="powerLimitParameterValue">Power limit value to be restored</param>
        public void RestoreSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument, double powerTimeConstantParameterValue, double powerLimitParameterValue)
        {
            // A null instrument is a silent no-op, so there is nothing to restore.
            if (audiologyInstrument == null) return;

            FirmwareConfig fwConfig = ((HiaFirmwareConfiguration)audiologyInstrument.FirmwareConfig).FirmwareConfig;
            IFirmwareProgrammingService fwProgrammingService = GetFirmwareProgrammingService(fwConfig.PlatformID, fwConfig.FirmwareID);
            fwProgrammingService.RestoreSoundCalibrationInputLevelTimeConstants(audiologyInstrument, powerTimeConstantParameterValue, powerLimitParameterValue);
        }

        /// <summary>
        /// Get and set time constant(s) utilized by subjective weighted advanced noise manager cut timing.
        /// </summary>
        /// <param name="memoryIndex">Memory index</param>
        /// <param name="audiologyInstrument">Audiology instrument</param>
        /// <returns>Original(current) time constant values</returns>
        public List<object> SetSubjectiveSpaceTimeConstants(int memoryIndex, IAudiologyInstrument audiologyInstrument)
        {
            // With a null instrument nothing is changed and null is returned. Callers must not
            // pass that null to the restore as if it held time constants.
            if (audiologyInstrument == null) return null;
            
            FirmwareConfig fwConfig = ((HiaFirmwareConfiguration)audiologyInstrument.FirmwareConfig).FirmwareConfig;
            IFirmwareProgrammingService fwProgrammingService = GetFirmwareProgrammingService(fwConfig.PlatformID, fwConfig.FirmwareID);
            // The returned list holds the values from before the change. It has to be passed back
            // unchanged to RestoreSubjectiveSpaceTimeConstants.
            return fwProgrammingService.SetSubjectiveSpaceTimeConstants(memoryIndex, audiologyInstrument);           
        }

        /// <summary>
        /// Restore time constant(s) utilized by subjective weighted advanced noise manager cut timing
        /// </summary>
        /// <param name="audiologyInstrument">Audiology instrument</param>
        /// <param name="timeConstants">Original time constant(s) that are to be restored</param>
        public void RestoreSubjectiveSpaceTimeConstants(IAudiologyInstrument audiologyInstrument, List<object> timeConstants)
        {
            // A null instrument is skipped without error.
            if (audiologyInstrument != null)
            {
                FirmwareConfig fwConfig = ((HiaFirmwareConfiguration)audiologyInstrument.FirmwareConfig).FirmwareConfig;
                IFirmwareProgrammingService fwProgrammingService = GetFirmwareProgrammingService(fwConfig.PlatformID, fwConfig.FirmwareID);
                fwProgrammingService.RestoreSubjectiveSpaceTimeConstants(audiologyInstrument, timeConstants);
            }
        }

        /// <summary>
        /// Set time conostant(s) utilized by sound calibration tool.
        /// </summary>
        /// <param name="audiologyInstrument">Audiology instrument</param>
        /// <param name="timeConstants">Time constant value. In this context, if the timeConstants.PowerLimit is null, 
        /// calibration tool will not modify the power limit value.</param>
        public void SetSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument, SoundCalibrationInputLevelTimeConstants timeConstants)
        {
            // A null instrument returns early, so the check below is always true.
            if (audiologyInstrument == null) return;

            if (audiologyInstrument != null)
            {
                FirmwareConfig fwConfig = ((HiaFirmwareConfiguration)audiologyInstrument.FirmwareConfig).FirmwareConfig;

                IFirmwareProgrammingService fwProgrammingService = GetFirmwareProgrammingService(fwConfig.PlatformID, fwConfig.FirmwareID);
                fwProgrammingService.SetSoundCalibrationInputLevelTimeConstants(audiologyInstrument, timeConstants);
            }
        }

        /// <summary>
        /// Reboot hearing aid
        /// </summary>
        /// <param name="iAudiologyInstrumentHandle">AudioLogyInstrumentHandle (this should correctly cast into an HiaAudiologyInstrumentHandle)</param>
        public void RebootHearingInstrument(IAudiologyInstrumentHandle iAudiologyInstrumentHandle)
        {
            // The cast fails for any handle that is not an HIA handle.
            HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)iAudiologyInstrumentHandle;
            IFirmwareCommands firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(hiaAudiologyInstrumentHandle.EngineeringHandle);
            // On firmware without a reboot command this method does nothing and reports nothing.
            if (firmwareCommands.IsCommandSupported(FirmwareCommand.RebootInstrument))
            {
                // Fetches the command set a second time for the same engineering handle.
                _instrumentProgrammer.GetFirmwareCommands(hiaAudiologyInstrumentHandle.EngineeringHandle).RebootInstrument();
            }
        }

        /// <summary>
        /// Reboot the aid and wait for it to be not busy before returning.
        /// </summary>
        /// <param name="iAudiologyInstrumentHandle"></param>
        public void RebootHearingInstrumentAndWaitForNotBusy(IAudiologyInstrumentHandle iAudiologyInstrumentHandle)
        {
            // For wired aids, we don't need to know the side or wireless address of the aid to reboot.
            RebootHearingInstrumentAndWaitForNotBusy(iAudiologyInstrumentHandle, Side.None, string.Empty);
        }

        /// <summary>
        /// Reboot the aid and wait for it to be not busy before returning.
        /// </summary>
        /// <param name="iAudiologyInstrumentHandle">The current handle</param>
        /// <param name="side"></param>
        /// <param name="ai">The audiology instrument that supplies the wireless identifier for the aid</param>
        public void RebootHearingInstrumentAndWaitForNotBusy(IAudiologyInstrumentHandle iAudiologyInstrumentHandle, Side side, IAudiologyInstrument ai)
        {
            // Stays empty for wired programmers, which need no address.
            string instrumentAddress = string.Empty;
            if (IsProgrammerWireless())
            {
                // BLE programmers get the address from the channel for the given side, so ai may
                // be null on that path.
                if (Programmer is IBLEWirelessProgrammer)
                {
                    instrumentAddress = GetWirelessProtocolAddressFromChannel(side);
                }
                else
                {
                    // Other wireless programmers need the instrument's address. A null ai is an
                    // error only on this path.
                    if (ai != null) instrumentAddress = ai.InstrumentAddress.ToString();
                    else throw new InstrumentException("AudiologyInstrument is required to reboot wireless aid with this method.");
                }
            }

            // Security defaults to true on this path.
            RebootHearingInstrumentAndWaitForNotBusy(iAudiologyInstrumentHandle, side, instrumentAddress);
        }

        /// <summary>
        /// Reboot the aid and wait for it to be not busy before returning.
        /// </summary>
        /// <param name="iAudiologyInstrumentHandle">The current handle</param>
        /// <param name="side"></param>
        /// <param name="wirelessAddress">The wireless identifier for the aid</param>
        /// <param name="needsSecurity"></param>
        public void RebootHearingInstrumentAndWaitForNotBusy(IAudiologyInstrumentHandle iAudiologyInstrumentHandle, Side side, string wirelessAddress, bool needsSecurity = true)
        {
            // The cast fails for any non-HIA handle.
            HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)iAudiologyInstrumentHandle;
            IFirmwareCommands firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(hiaAudiologyInstrumentHandle.EngineeringHandle);
            // If reboot is not supported, the method returns at once without waiting.
            if (firmwareCommands.IsCommandSupported(FirmwareCommand.RebootInstrument))
            {
                // The wireless address appears in the info log.
                m_log.Info(string.Format(CultureInfo.InvariantCulture, "HIAProgrammingService::RebootHearingInstrumentAndWaitForNotBusy - REBOOT, {0}, {1}, Secure={2}", side.ToString(), wirelessAddress, needsSecurity));
                // Any side other than Right maps to the Left channel. desiredChannel is not passed
                // to the reboot call.
                ProgrammerChannel desiredChannel = (side == Side.Right) ? ProgrammerChannel.Right : ProgrammerChannel.Left;

                // Blocks until the aid is no longer busy. Any timeout behaviour depends on the
                // firmware commands.
                _instrumentProgrammer.GetFirmwareCommands(hiaAudiologyInstrumentHandle.EngineeringHandle).RebootInstrumentAndWaitForNotBusy(wirelessAddress, needsSecurity);
            }
        }

        /// <summary>
        /// Power off hearing instrument.
        /// </summary>
        /// <param name="iAudiologyInstrumentHandle"></param>
        /// <returns></returns>
        public bool PowerOffInstrument(IAudiologyInstrumentHandle iAudiologyInstrumentHandle)
        {
            // The cast fails for any non-HIA handle.
            var hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)iAudiologyInstrumentHandle;
            IFirmwareCommands firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(hiaAudiologyInstrumentHandle.EngineeringHandle);
            // Returns false without contacting the aid when power-off is not supported.
            if (firmwareCommands.IsCommandSupported(FirmwareCommand.PowerOff))
            {
                _instrumentProgrammer.GetFirmwareCommands(hiaAudiologyInstrumentHandle.EngineeringHandle).PowerOff();
                // True means the command was sent. It does not confirm the aid has actually
                // powered off.
                return true;
            }

            return false;
        }

        /// <summary>
        /// If true, checksum of memory segment will be verified when read
        /// </summary>
        public bool ChecksumOnRead
        {
            // Read on every block read during the firmware save and restore.
            get
            {
                return _ChecksumOnRead;
            }
            set
            {
                _ChecksumOnRead = value;
            }
        }

        /// <summary>
        /// Gets the programmer serial number
        /// </summary>
        /// <returns></returns>
        public string GetProgrammerSerialNumber()
        {
            // The empty default is returned only if the exception mapper does not throw.
            string pgrmSerialNumber = string.Empty;
            try
            {
                // Errors from the programmer are mapped to audiology exceptions.
                pgrmSerialNumber = _programmer.GetSerialNumber();
            }
            catch (EngineeringException engException)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engException);
            }
            return pgrmSerialNumber;
        }

        /// <summary>
        /// Gets the programmer firmware version
        /// </summary>
        /// <returns></returns>
        public string GetProgrammerFirmwareVersion()
        {
            // The empty default is returned only if the mapper does not throw.
            string fwVersion = string.Empty;
            try
            {
                fwVersion = _programmer.GetFirmwareVersion();
            }
            catch (EngineeringException engException)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engException);
            }
            return fwVersion;
        }

        /// <summary>
        /// Gets the programmer hardware version
        /// </summary>
        /// <returns></returns>
        public string GetProgrammerHardwareVersion()
        {
            // The empty default is returned only if the mapper does not throw.
            string hwVersion = string.Empty;
            try
            {
                hwVersion = _programmer.GetHardwareVersion();
            }
            catch (EngineeringException engException)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engException);
            }
            return hwVersion;
        }

        /// <summary>
        /// Get programmer versioning information
        /// </summary>
        /// <returns>Dictionary containing entries for each piece of available firmware on the Programmer</returns>
        public Dictionary<string, Version> GetProgrammerVersionInfo()
        {
            // Stays null if the mapper returns without throwing.
            Dictionary<string, Version> versions = null;
            try
            {
                versions = _programmer.GetProgrammerVersionInfo();
            }
            catch (EngineeringException engException)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engException);
            }
            return versions;
        }

        /// <summary>
        /// Initiate self diagnosis to check basline.
        /// </summary>
        /// <param name="side">The side on which self diagnosis to check baseline to be made.</param>
        /// <param name="audiologyHandle">Instance of IAudiologyInstrumentHandle for live device.</param>
        /// <returns>Command execution time which is expected for baseline.</returns>
        public TimeSpan InitiateSelfDiagnosticsBaseline(Side side, IAudiologyInstrumentHandle audiologyHandle)
        {
            // Zero is returned only if the mapper does not throw.
            TimeSpan executionDuration = new TimeSpan(0);
            try
            {
                HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle device = hiaAudiologyInstrumentHandle.EngineeringHandle;
                IFirmwareCommands firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(device);
                // If the command is unsupported, the method throws instead of returning zero.
                if (firmwareCommands.IsCommandSupported(FirmwareCommand.SelfDiagnosticsInit))
                {
                    _instrumentProgrammer.GetFirmwareCommands(device).InitializeSelfDiagnostics();
                    // The duration is the firmware's expected run time. The caller waits this long
                    // before checking the result.
                    executionDuration = _instrumentProgrammer.GetFirmwareCommands(device).CommandExecutionDuration(FirmwareCommand.SelfDiagnosticsInit);
                }
                else
                {
                    m_log.Info("InitiateSelfDiagnosticsBaseline:: Self Diagnostics Baseline operation is not supported by this device.");
                    // SelfDiagnosticsException is not an EngineeringException, so it passes
                    // straight through the catch below.
                    throw new SelfDiagnosticsException(side, "Self Diagnostics Baseline operation is not supported by this device.");
                }
            }
            catch (EngineeringException engException)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engException);
            }
            return executionDuration;
        }

        /// <summary>
        /// Initiate self diagnosis to check remaining time for battery life.
        /// </summary>
        /// <param name="side">The side on which self diagnosis to check remaining battery life to be made.</param>
        /// <param name="audiologyHandle">Instance of IAudiologyInstrumentHandle for live device.</param>
        /// <returns>Command execution time which is expected for remaining time for battery life.</returns>
        public TimeSpan InitiateSelfDiagnosticsTest(Side side, IAudiologyInstrumentHandle audiologyHandle)
        {
            // Zero is returned only if the mapper does not throw.
            TimeSpan executionDuration = new TimeSpan(0);
            try
            {
                HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle device = hiaAudiologyInstrumentHandle.EngineeringHandle;
                IFirmwareCommands firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(device);
                // If the command is unsupported, the method throws instead of returning zero.
                if (firmwareCommands.IsCommandSupported(FirmwareCommand.SelfDiagnosticsTest))
                {
                    _instrumentProgrammer.GetFirmwareCommands(device).TestSelfDiagnostics();
                    // The expected run time of the test, taken from the firmware.
                    executionDuration = _instrumentProgrammer.GetFirmwareCommands(device).CommandExecutionDuration(FirmwareCommand.SelfDiagnosticsTest);
                }
                else
                {
                    m_log.Info("InitiateSelfDiagnosticsTest:: Self Diagnostics Test operation is not supported by this device.");
                    // This exception is not an EngineeringException, so the catch below does not
                    // map it.
                    throw new SelfDiagnosticsException(side, "Self Diagnostics Test operation is not supported by this device.");
                }
            }
            catch (EngineeringException engException)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engException);
            }
            return executionDuration;
        }

        /// <summary>
        /// Cancel on-going self diagnostic operation for the specified hearing device.
        /// </summary>
        /// <param name="audiologyHandle">Instance of IAudiologyInstrumentHandle for live device.</param>
        public void CancelSelfDiagnostics(IAudiologyInstrumentHandle audiologyHandle)
        {
            // The abort is sent without first checking whether the command is supported.
            try
            {
                HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle device = hiaAudiologyInstrumentHandle.EngineeringHandle;
                // Cancelling self diagnostics goes through the FBC initialization abort command.
                _instrumentProgrammer.GetFirmwareCommands(device).AbortFBCInitialization();
            }
            catch (EngineeringException engException)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engException);
            }
        }

        /// <summary>
        /// Verify self diagnosis baseline result.
        /// </summary>
        /// <param name="side">The side on which self diagnosis to check remaining battery life was made.</param>
        /// <param name="audiologyInstrument">IAudiologyInstrument to receive baseline result.</param>
        public void VerifyBaseLineResult(Side side, IAudiologyInstrument audiologyInstrument)
        {
            // RogueStudy aids keep the self-check flags in the set-independent block. Other aids
            // keep them in the calibration block.
            MemoryTypeID memBlockId;
            ParamIdentifier paramIdInitable, paramIdFwcNoiseBalance, paramIdFwcSignalBalance;
            if (audiologyInstrument.Has(AudiologyFeature.RogueStudy))
            {
                memBlockId = MemoryTypeID.EEPROM_SetIndependentParameters;
                paramIdInitable = ParamIdentifier.INDEPENDENT_SELF_CHECK_INITIALIZED;
                paramIdFwcNoiseBalance = ParamIdentifier.INDEPENDENT_SELF_CHECK_FWC_NOISE_BALANCE;
                paramIdFwcSignalBalance = ParamIdentifier.INDEPENDENT_SELF_CHECK_FWC_SIGNAL_BALANCE;
            }
            else
            {
                memBlockId = MemoryTypeID.EEPROM_CalibrationParameters;
                paramIdInitable = ParamIdentifier.CALIB_INITIALIZABLE;
                paramIdFwcNoiseBalance = ParamIdentifier.CALIB_FWC_NOISE_BALANCE;
                paramIdFwcSignalBalance = ParamIdentifier.CALIB_FWC_SIGNAL_BALANCE;
            }
            // These are flag values compared for exact equality as doubles, so each stored value
            // must be exactly 0 or 1.
            double passedBaseline = 0.0;   //  0 = passed
            double completeBaseline = 1.0;   //  1 = completed
            double badRatioBaseline = 1.0;   //  1 = bad ratio
            // EngineeringException is mapped. The self-diagnostics exceptions thrown inside pass
            // through unchanged.
            try
            {
                // The double cast requires an HIAInstrument that is also an EngineeringInstrument.
                EngineeringInstrument engInstrument = (EngineeringInstrument)((HIAInstrument)audiologyInstrument);
                // Channel 0 is read for each flag.
                double successfulBaseline = engInstrument.GetInstrumentParameter(memBlockId, paramIdInitable, 0);
                double badNoise = engInstrument.GetInstrumentParameter(memBlockId, paramIdFwcNoiseBalance, 0);
                // The method returns normally only when initialization reads 1 and the noise
                // balance reads 0. Any other combination throws.
                if (!((successfulBaseline == completeBaseline) && (badNoise == passedBaseline)))
                {
                    double isBadRatio = engInstrument.GetInstrumentParameter(memBlockId, paramIdFwcSignalBalance, 0);
                    // A signal-balance value of 1 in this case is reported as too much noise. Any
                    // other value is reported as a general failure.
                    if (isBadRatio == badRatioBaseline)
                    {
                        throw new SelfDiagnosticsTooMuchNoiseException(side, "Self Diagnostics Baseline operation failed as a result of too much noise.", null);
                    }
                    throw new SelfDiagnosticsException(side, "Self Diagnostics Baseline operations failed.");
                }
            }
            catch (EngineeringException engException)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engException);
            }
        }

        /// <summary>
        /// To clear self diagnosis data
        /// </summary>
        /// <param name="side">The side on which self diagnosis to clear data to be made.</param>
        /// <param name="audiologyInstrument">IAudiologyInstrument to clear self diagnosis data.</param>
        public void ClearSelfDiagnosisData(Side side, IAudiologyInstrument audiologyInstrument)
        {
            ((HIAInstrument)audiologyInstrument).ClearSelfCheckData();
        }

        /// <summary>
        /// To Sync adjustments after self diagnosis clear 
        /// </summary>
        /// <param name="audiologyInstrument">IAudiologyInstrument to refresh suggestion.</param>
        public void SyncAdjustmentsAfterSelfDiagnosticsClear(IAudiologyInstrument audiologyInstrument)
        {
            // The session flag is cleared before the adjustments are refreshed, so the refresh
            // does not use session data.
            audiologyInstrument.SelfDiagnostics.UseSessionFlag = false;
            ((HIAInstrument)audiologyInstrument).RefreshSelfDiagnosticAdjustments(false);
        }
        #endregion
    }
}
