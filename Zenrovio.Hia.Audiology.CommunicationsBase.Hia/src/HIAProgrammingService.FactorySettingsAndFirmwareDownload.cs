/*
 * Provides the instrument-facing services of the programming service: reading an aid by content
 * type, reading and overwriting brand time, choosing extra content types, finding the default
 * acoustic plumbing item, restoring factory settings, switching aid controls, wireless and GATT
 * values, reading reboot status, resetting the programmer and downloading firmware. Most device
 * calls cast the IAudiologyInstrumentHandle to HiaAudiologyInstrumentHandle and reach the firmware
 * through _instrumentProgrammer using its EngineeringHandle. Each firmware download runs the same
 * sequence: check preconditions, turn the aid controls off, save parameters, fetch and check
 * memory blocks, set the handle's FirmwareDefinition, then call DoDownloadAndRestoreCalibration.
 * Engineering exceptions raised inside the try blocks go to ExceptionMapper, and other exception
 * types pass through unchanged.
 */
namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia {
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Engineering.Data;
    using Zenrovio.Hia.Engineering.Instrument;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Adjustments = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

    /// <summary>
    /// Tailor defines a set of services that are meant to be called from
    /// our application override type classes.
    /// </summary>
    public partial class HIAProgrammingService : IProgrammingService, IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        /// <summary>
        /// Reads the hearing aid from an inspire 512K device.
        /// </summary>
        /// <param name="content">type of instrument content to be returned, rx+ access requires security</param>
        /// <param name="side">side to be read.</param>
        /// <param name="audiologyHandle">audiology handle.</param>
        /// <param name="ai">audiology instrument.</param>
        /// <param name="updateEEPromState">true if the EEProm algorithm determines that the instrument
        /// has been programmed.</param>
        public void ReadByInstrumentContentType(InstrumentContentTypes content, Side side,
            IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, bool updateEEPromState, bool syncAdjustments)
        {
            // The instructions combine the side, the programmer handle rendered as a string, the
            // requested content flags and the EEProm update flag.
            var readTransactionInstuctions = new ReadTransactionInstructions(side, _instrumentProgrammer.Programmer.Handle.ToString(), content, updateEEPromState);
            // The device read finishes before the optional adjustment sync below starts, so the
            // sync never runs ahead of the read.
            var transaction = ReadAndCreateTransaction(audiologyHandle, readTransactionInstuctions);
            // The sync runs only when the caller asks for it, and ai must then be an HIAInstrument
            // or the cast throws InvalidCastException.
            if (syncAdjustments)
            {
                ((HIAInstrument)ai).SyncAdjustmentsWithUntrustedParameters();
            }
        }
        
        /// <summary>
        /// This method handles the content extension type that can be applied to
        /// a Topaz version aid.
        /// this is a pass through. setting is applied in Inspire repo
        /// </summary>
        public InstrumentContentTypes InstrumentContentTypesTopaz(HIAInstrument ai)
        {
            // Starts from None so the result can be built up with |=; an aid with no firmware gets
            // None back.
            InstrumentContentTypes instrumentContentTypes = InstrumentContentTypes.None;

            // Any configured firmware other than None adds MicAndRecvrCalibExtensionData; the
            // firmware value is not inspected further.
            if (ai.Definition.AudiologyInstrumentConfig.Firmware != Definition.Firmware.None)
            {
                instrumentContentTypes |= InstrumentContentTypes.MicAndRecvrCalibExtensionData;
            }

            return instrumentContentTypes;
        }

        /// <summary>
        /// Gets the brand time.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>
        /// DateTime
        /// </returns>
        public DateTime GetBrandTimeOfAidOnWire(IAudiologyInstrument ai)
        {
            // A direct cast, so an IdentityMDA that does not implement IAudiologyIdentityMdaV1
            // throws InvalidCastException instead of returning a value.
            return ((IAudiologyIdentityMdaV1)ai.IdentityMDA).BrandTime;
        }

        /// <summary>
        /// Updates the brand time.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <param name="brandTime">The brand time.</param>
        public void UpdateBrandTime(IAudiologyInstrument ai, DateTime brandTime)
        {
            // The `as` cast gives null for an identity that is not IAudiologyIdentityMdaV1, and
            // the assignment on the next line then throws NullReferenceException.
            IAudiologyIdentityMdaV1 identMda = ai.IdentityMDA as IAudiologyIdentityMdaV1;
            // BrandTime is written while the access mode is Overwrite, and the mode is set back to
            // Normal right after the write.
            identMda.AccessMode = AudiologyIdentityMdaAccessMode.Overwrite;
            identMda.BrandTime = brandTime;
            identMda.AccessMode = AudiologyIdentityMdaAccessMode.Normal;
        }

        /// <summary>
        /// This method handles the content extension type that can be applied to
        /// a Topaz version aid.        
        /// this is a pass through. setting is applied in Inspire repo
        /// </summary>
        public InstrumentContentTypes InstrumentContentTypes512KInstrument(Engineering.Instrument.EngineeringInstrument ei)
        { 
            // FollowUpTimeData is returned only for the exact pair PlatformID 12 and
            // PlatformVersion 2. For example, 12 with version 3, or 11 with version 2, both give
            // None.
            if (ei.FirmwareData.FirmwareConfig.PlatformID == 12 && ei.FirmwareData.FirmwareConfig.PlatformVersion == 2)
            {
                return InstrumentContentTypes.FollowUpTimeData;
            }
            else
            {
                return InstrumentContentTypes.None;
            }
        }
        /// <summary>
        /// Gets the index of the default acoustic plumbing item based on the model
        /// and the firmware support configuration.
        /// </summary>
        public int GetDefaultAcousticPlumbingItemID(Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig instrumentConfig, Zenrovio.Hia.Audiology.Definition.IFirmwareConfiguration firmwareConfig)
        {
            // USB accessories return -1 at once, before any model data is created or queried.
            if (instrumentConfig.ProductType == Zenrovio.Hia.Audiology.Definition.ProductType.USBAccessory)
            {
                return -1;
            }
            
            // Model data is made by name through the factory; the `as` cast yields null if the
            // factory returns some other type.
            IModelFactoryData instrumentModelData = new Zenrovio.Hia.Engineering.Data.EngineeringDataFactory().
                Create("IModelFactoryData") as Zenrovio.Hia.Engineering.Data.IModelFactoryData;

            // firmwareConfig must be a HiaFirmwareConfiguration, because the engineering
            // FirmwareConfig is read from that concrete type.
            Zenrovio.Hia.Engineering.Firmware.FirmwareConfig firmwareConfiguration = ((Zenrovio.Hia.Audiology.InstrumentBase.Hia.HiaFirmwareConfiguration)firmwareConfig).FirmwareConfig;

            // The firmware support string filters the plumbing items, so the same model can have
            // different defaults under different firmware configurations.
            string firmwareSupportConfigs = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.GetFWConfigString(firmwareConfiguration);

            // The audiology config is converted only to obtain the EngineeringInstrumentId used in
            // the lookup.
            EngineeringInstrumentConfigManufacturableAcousticModel engInstConfig = new Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIABuilderAdapter().ConvertAudiologyInstrumentConfigToEngineeringInstrumentConfig(instrumentConfig);

            // The first item flagged IsFittingDefault, in enumeration order, decides the result.
            // For items [A not default, B default, C default] the method returns B's MdaIndex.
            foreach (var acousticPlumbingItem in instrumentModelData.GetAvailableAcousticPlumbingItems(engInstConfig.EngineeringInstrumentId, firmwareSupportConfigs))
            {
                if (acousticPlumbingItem.IsFittingDefault)
                {
                    return (int)acousticPlumbingItem.MdaIndex;
                }
            }

            // -1 is also the result for an empty list or a list with no default, which is the same
            // value USB accessories get.
            return -1;
        }

        /// <summary>
        /// Instance entry point that delegates unchanged to the static version, so both paths share
        /// one implementation.
        /// </summary>
        public void UpdateParamsForFactorySettings(IAudiologyInstrument ai, RestoreFactorySettingsProcessType processType, bool matrixChanged, Definition.Matrix newMatrix)
        {
            UpdateParamsForFactorySettings_Static(ai, processType, matrixChanged, newMatrix);
        }

        /// <summary>
        /// Restores factory settings in place on ai. A throwaway instrument is built from ai's
        /// identifying config, and then memory blocks are copied, branding, creation and ship
        /// parameters are loaded, and baselines are reset. When the matrix changed, modeled data,
        /// the manufacturing ID and per-channel limits are also taken from the throwaway
        /// instrument. ai must be an HIAInstrument that can also be cast to EngineeringInstrument.
        /// </summary>
        public static void UpdateParamsForFactorySettings_Static(IAudiologyInstrument ai, RestoreFactorySettingsProcessType processType, bool matrixChanged, Definition.Matrix newMatrix)
        {
            HIAInstrument instrument = (HIAInstrument)ai;
            // Both casts refer to the same object, so changes made through
            // engineeringInstrumentCurrent change ai.
            EngineeringInstrument engineeringInstrumentCurrent = (EngineeringInstrument)instrument;

            var firmwareDataWritable = engineeringInstrumentCurrent.FirmwareData;
            // Private parameters are enabled on the live firmware data before any copy or
            // parameter load below touches it.
            Zenrovio.Hia.Engineering.Firmware.Data.FirmwareDataBuilder.EnablePrivateParameters(firmwareDataWritable);

            //create a dummy hia instrument so that we may pull the cloned factory settings
            Definition.AudiologyInstrumentConfig config = new Definition.AudiologyInstrumentConfig();
            // Only these six identifying fields and the matrix are copied into the new config;
            // every other config field keeps its default value.
            config.ProductLineIncludeID = ai.Definition.AudiologyInstrumentConfig.ProductLineIncludeID;
            config.StyleID = ai.Definition.AudiologyInstrumentConfig.StyleID;
            config.FitDepthID = ai.Definition.AudiologyInstrumentConfig.FitDepthID;
            config.ProductFamilyID = ai.Definition.AudiologyInstrumentConfig.ProductFamilyID;
            config.DesignGroupID = ai.Definition.AudiologyInstrumentConfig.DesignGroupID;
            config.CircuitFeaturePackageID = ai.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;


            // A changed matrix uses newMatrix. Otherwise a new Matrix object is built from the
            // current output, gain and slope values, so the dummy config holds its own Matrix
            // instance rather than ai's.
            if (matrixChanged)
            {
                config.Matrix = newMatrix;
            }
            else
            {
                config.Matrix = new Definition.Matrix(ai.Definition.AudiologyInstrumentConfig.Matrix.Output,
                    ai.Definition.AudiologyInstrumentConfig.Matrix.Gain, ai.Definition.AudiologyInstrumentConfig.Matrix.Slope);
            }

            // The dummy instrument exists only as a source of factory data for the copies and
            // loads below; ai is not passed to it.
            IAudiologyInstrument dummyAi = AudiologyInstrumentBuilder.CreateInstrument(config, null, true);

            // The dummy is viewed through the same two casts as ai so its engineering model data
            // can be read.
            var engineeringInstrumentDummy = (EngineeringInstrument)(HIAInstrument)dummyAi;

            // OCL and gain modeled sets are always copied when the matrix changed. FOGOCL and
            // FMOCL sets are copied only when the dummy has them, so otherwise ai keeps its
            // existing sets.
            if (matrixChanged)
            {
                var __AIdummyInstrumentActiveMemorysOCLModeledData = engineeringInstrumentDummy.Model.ModelData.GetValueSet(Zenrovio.Hia.Engineering.ModelDataComponent.OCLInstance);
                var __AIdummyInstrumentActiveMemorysGainModeledData = engineeringInstrumentDummy.Model.ModelData.GetValueSet(Zenrovio.Hia.Engineering.ModelDataComponent.GainInstance);


                engineeringInstrumentCurrent.Model.ModelData.SetValueSet(Zenrovio.Hia.Engineering.ModelDataComponent.OCLInstance, __AIdummyInstrumentActiveMemorysOCLModeledData);
                engineeringInstrumentCurrent.Model.ModelData.SetValueSet(Zenrovio.Hia.Engineering.ModelDataComponent.GainInstance, __AIdummyInstrumentActiveMemorysGainModeledData);

                if (engineeringInstrumentDummy.Model.ModelData.Contains(Zenrovio.Hia.Engineering.ModelDataComponent.FOGOCLInstance))
                {
                    var __AIdummyInstrumentFOGOCLModeledData = engineeringInstrumentDummy.Model.ModelData.GetValueSet(Zenrovio.Hia.Engineering.ModelDataComponent.FOGOCLInstance);
                    engineeringInstrumentCurrent.Model.ModelData.SetValueSet(Zenrovio.Hia.Engineering.ModelDataComponent.FOGOCLInstance, __AIdummyInstrumentFOGOCLModeledData);
                }
                if (engineeringInstrumentDummy.Model.ModelData.Contains(Zenrovio.Hia.Engineering.ModelDataComponent.FMOCLInstance))
                {
                    var __AIdummyInstrumentFEOCLModeledData = engineeringInstrumentDummy.Model.ModelData.GetValueSet(Zenrovio.Hia.Engineering.ModelDataComponent.FMOCLInstance);
                    engineeringInstrumentCurrent.Model.ModelData.SetValueSet(Zenrovio.Hia.Engineering.ModelDataComponent.FMOCLInstance, __AIdummyInstrumentFEOCLModeledData);

                }
            }

            // Memory copies apply only to aids with firmware. SharedWorking is preferred over
            // SharedFactory, and if neither has a parameter collection nothing is copied.
            if (ai.Definition.AudiologyInstrumentConfig.Firmware!= Definition.Firmware.None)
            {
                if (firmwareDataWritable.GetParameterCollection(Engineering.Firmware.Memory.MemoryTypeID.EEPROM_SharedWorking) != null)
                {
                    //Copy the shared memory into the factory test memory (index 11 is reset to ship settings).
                    firmwareDataWritable.MemoryBlockCollection.Copy(Engineering.Firmware.Memory.MemoryTypeID.EEPROM_SharedWorking,
                        Engineering.Firmware.Memory.MemoryTypeID.EEPROM_Working11);
                }
                else if (firmwareDataWritable.GetParameterCollection(Engineering.Firmware.Memory.MemoryTypeID.EEPROM_SharedFactory)
                    != null)
                {
                    //Copy the shared memory into the factory test memory (index 11 is reset to ship settings).
                    firmwareDataWritable.MemoryBlockCollection.Copy(Engineering.Firmware.Memory.MemoryTypeID.EEPROM_SharedFactory,
                        Engineering.Firmware.Memory.MemoryTypeID.EEPROM_Factory11);
                }
            }

            // Branding parameters are loaded before the creation and ship settings that follow.
            HIAInstrumentBuilder.LoadBrandingParameters(instrument, false);

            // Device restores load creation parameters. Any other process type takes the GMR
            // branch, and only when ai has no GMRActiveInactive adjustment.
            if (processType == RestoreFactorySettingsProcessType.Device)
            {

                //write creation params for memory 11
                //this places ship settings and factory test memory as well
                //load here for device 
                HIAInstrumentBuilder.LoadCreationParameters(engineeringInstrumentCurrent, config);
            }
            else if (ai.Adjustments["GMRActiveInactive"] == null)
            {
                // for model there are no GMR memories, but pervasive logic changes GMR to disabled, below is to treat it as normal
                Engineering.Firmware.Memory.MemoryTypeID[] gmrMemories = new[]
                {
                    Engineering.Firmware.Memory.MemoryTypeID.EEPROM_SharedGMR,
                    Engineering.Firmware.Memory.MemoryTypeID.EEPROM_Working11GMR
                };

                // A memory is touched only if it defines GMRActiveState at index 0, and only an
                // ActivatedSuspended value is changed to NotActivated. Every other state is left
                // as it is.
                foreach (var memory in gmrMemories)
                {
                    if (engineeringInstrumentCurrent.FirmwareData.GetParamDefinition(memory,
                        Engineering.Firmware.ParamIdentifier.GMRActiveState, 0) != null)
                    {
                        var gmrActiveStateValue = engineeringInstrumentCurrent.GetParamValue(memory, Engineering.Firmware.ParamIdentifier.GMRActiveState);
                        if (gmrActiveStateValue == (double)HIAGMRActiveState.ActivatedSuspended)
                        {
                            engineeringInstrumentCurrent.SetParamValue(memory, Engineering.Firmware.ParamIdentifier.GMRActiveState,
                                (double)HIAGMRActiveState.NotActivated);
                        }
                    }
                }
            }

            // Ship settings load on every path, after the branch above, and baseline levels are
            // reset only once they are in place.
            HIAInstrumentBuilder.LoadShipSettingParameters(engineeringInstrumentCurrent, config);
            instrument.Model.ResetBaselineLevelsAndReapplyOpenEar();

            // This block runs only for a changed matrix, because only then does the dummy's
            // identity and limits differ from ai's.
            if (matrixChanged)
            {
                //copy the manufacturing id from the new ai into the start settings manufacturing id
                int manufacturingID = ((engineeringInstrumentDummy.EngineeringInstrumentIdentity as Engineering.Instrument.ManufacturableEngineeringIdentityMdaV1).EngineeringInstrumentID);
                // The current access mode is saved, raised to FullAccess for the ID write, and
                // restored afterwards, so the caller's mode is unchanged on normal completion.
                var previous = engineeringInstrumentCurrent.EngineeringInstrumentIdentity.AccessMode;

                engineeringInstrumentCurrent.EngineeringInstrumentIdentity.AccessMode =
                                                     Engineering.Instrument.EngineeringIdentityMdaAccessMode.FullAccess;

                (engineeringInstrumentCurrent.EngineeringInstrumentIdentity as Engineering.Instrument.ManufacturableEngineeringIdentityMdaV1).
                    EngineeringInstrumentID = manufacturingID;
                engineeringInstrumentCurrent.EngineeringInstrumentIdentity.AccessMode = previous;

                if (ai.Definition.AudiologyInstrumentConfig.Firmware != Definition.Firmware.None)
                {
                    if (matrixChanged)
                    {
                        // These parameter and memory IDs are resolved on the current instrument
                        // and passed to the value calculations below.
                        var localInputLevelID =
                            instrument.GetParamID(Engineering.Firmware.ParamIdentifier.LocalInputLevel);
                        var rmsTimeInputID =
                            instrument.GetParamID(Engineering.Firmware.ParamIdentifier.AGCInputTimeConstant);
                        var prefMemoryParamID =  instrument.GetParamID(
                                Engineering.Firmware.ParamIdentifier.UserPrefInMemory);

                        var prefMemoryMemID  = instrument.GetMemoryType(Engineering.Firmware.Memory.MemoryTypeID.EEPROM_UserPrefFactory);
                        var upActMaxOutputWideVoiceOutputParamId = instrument.GetParamID(Engineering.Instrument.ParamIdentifierAcoustic.UpActMaxOutputWide_VoiceOutput);

                        var hiaInstrument = ((HIAInstrument)ai);

                        // Only the "gain" and "ocl" entries of the first dictionary and the "ocl"
                        // entry of the FOG dictionary are read later; a missing key throws
                        // KeyNotFoundException.
                        Dictionary<string, double[]> hiaOCLGainValues = Adjustments.CommonAdjustmentFunctions.GetOCLAndGainValuesFromPC(hiaInstrument, false, config, engineeringInstrumentCurrent, localInputLevelID, rmsTimeInputID);
                        Dictionary<string, double[]> hiaFOGOCLGainValues = Adjustments.CommonAdjustmentFunctions.GetFOGOCLAndGainValuesFromPC(hiaInstrument, false, config, engineeringInstrumentCurrent, localInputLevelID, rmsTimeInputID, false);

                        // Preference memory values feed only the WidebandOCLPlusEnabled adjustment
                        // at the end.
                        double[] hiaPrefMemValues = Adjustments.CommonAdjustmentFunctions.GetChannelParameterValues(hiaInstrument, false, config, engineeringInstrumentCurrent,
                            prefMemoryMemID,
                            prefMemoryParamID);

                        // Thresholds are computed for the Quiet environment from ProcessingFactory
                        // memory at index 0. The parameter ID is passed both as a value and as its
                        // string form.
                        var compressionThresholdValues = Adjustments.CommonAdjustmentFunctions.GetThresholdValues(hiaInstrument, false, config,
                        engineeringInstrumentCurrent, upActMaxOutputWideVoiceOutputParamId,
                        upActMaxOutputWideVoiceOutputParamId.ToString(), MemoryEnvironment.Quiet, Engineering.Firmware.Memory.MemoryTypeID.EEPROM_ProcessingFactory
                        , 0);
                        // Every memory gets the same threshold array on its QuietGainReduction
                        // adjustment. Every channel gets the same gain and OCL arrays, and each
                        // adjustment splits them per channel itself.
                        foreach (var memory in ai.GetAllMemories())
                        {
                            Adjustments.HIAQuietGainReductionAdjustment hiaQuietGainRedReductionAdjustment =  memory.Adjustments["QuietGainReduction"] as Adjustments.HIAQuietGainReductionAdjustment;
                            hiaQuietGainRedReductionAdjustment.SetCompressionThresholdValuesPerChannel(compressionThresholdValues);
                            foreach (var channel in memory.Channels)
                            {
                                Adjustments.HIAChannelAdjustmentBase hiaGLoudAdjustment;
                                hiaGLoudAdjustment = (Adjustments.HIAChannelAdjustmentBase)channel.Adjustments["GLoud"];
                                hiaGLoudAdjustment.SetMaxGainValuesPerChannel(hiaOCLGainValues["gain"]);

                                Adjustments.HIAMaxOutputAdjustment hiaMaxOutputAdjustment = (Adjustments.HIAMaxOutputAdjustment)channel.Adjustments["MaxOutput"];
                                hiaMaxOutputAdjustment.SetMaxOutputValuesPerChannel(hiaOCLGainValues["ocl"], hiaFOGOCLGainValues["ocl"]);


                                // LowThreshold is optional per channel, so it is checked with
                                // ContainsKey before use. GLoud and MaxOutput are used unchecked.
                                if (channel.Adjustments.ContainsKey("LowThreshold"))
                                {

                                    Adjustments.HIALowThresholdAdjustment hiaLTAdjustment = channel.Adjustments["LowThreshold"] as Adjustments.HIALowThresholdAdjustment;
                                    hiaLTAdjustment.SetCompressionThresholdValuesPerChannel(compressionThresholdValues);
                                }

                            }
                        }
                        // The wideband OCL-plus adjustment is optional and is updated only when
                        // present.
                        if (ai.Adjustments["WidebandOCLPlusEnabled"] != null)
                        {
                            ((Adjustments.HIAOCLPlusEnabledAdjustment)ai.Adjustments["WidebandOCLPlusEnabled"]).SetMaxVoiceOclValues(hiaPrefMemValues);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the instrment to FOG and FA
        /// </summary>
        public void SetToFOGAndFactoryEnvironments(IAudiologyInstrument ai)
        {
            // A new BestFitService is created on each call, so no state is shared between calls.
            BestFit.BestFitService bestFitService = new BestFit.BestFitService();
            bestFitService.SetToFOGAndFactorySettings(ai);
        }

        /// <summary>
        /// Enables the aid controls.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="enable"></param>
        public void EnableAidControls(Communications.IAudiologyInstrumentHandle audiologyHandle, bool enable)
        {
            // Forwards with currentMemory 0xFF, which is used only if the enable path reaches
            // ReinitializeFirmware.
            EnableAidControls(audiologyHandle, enable, 0xFF);
        }

        /// <summary>
        /// Enables the aid controls.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="enable"></param>
        public void EnableAidControls(Communications.IAudiologyInstrumentHandle audiologyHandle, bool enable, byte currentMemory)
        {
            // The direct cast throws InvalidCastException for other handle types, while a null
            // handle passes the cast and is caught by the check below.
            HiaAudiologyInstrumentHandle hiaHandle =
                        (HiaAudiologyInstrumentHandle)audiologyHandle;

            if (hiaHandle == null)
            {
                throw new System.ArgumentNullException("audiologyHandle");
            }

            try
            {
                var fwCommands = _instrumentProgrammer.GetFirmwareCommands(hiaHandle.EngineeringHandle);
                // Enabling prefers ReinitializeFirmware(currentMemory) when GoToNextMemory is
                // supported. Disabling, or enabling without that command, falls through to
                // EnableUserInterface. If neither command is supported, the call does nothing.
                if (enable && fwCommands.IsCommandSupported(Engineering.FirmwareCommunications.FirmwareCommand.GoToNextMemory))
                {
                    fwCommands.ReinitializeFirmware(currentMemory);
                }
                else if (fwCommands.IsCommandSupported(Engineering.FirmwareCommunications.FirmwareCommand.EnableUserInterface))
                {
                    fwCommands.EnableUserInterface(enable);
                }

            }
            catch (Engineering.EngineeringException engEx)
            {
                // Only EngineeringException is handed to the mapper; any other exception type
                // leaves the method unchanged.
                ExceptionMapper.MapAndThrowEngineeringException(engEx);
            }
        }

        /// <summary>
        /// Enables wireless.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="enable"></param>
        public void EnableWireless(Communications.IAudiologyInstrumentHandle audiologyHandle, bool enable)
        {
            // Handles are validated the same way as in EnableAidControls: the cast rejects other
            // handle types, and the check below rejects null.
            HiaAudiologyInstrumentHandle hiaHandle =
                        (HiaAudiologyInstrumentHandle)audiologyHandle;

            if (hiaHandle == null)
            {
                throw new System.ArgumentNullException("audiologyHandle");
            }

            try
            {
                var fwCommands = _instrumentProgrammer.GetFirmwareCommands(hiaHandle.EngineeringHandle);
                // Unlike EnableAidControls, no command-support check is made before the wireless
                // call.
                fwCommands.EnableWireless(enable);
            }
            catch (Engineering.EngineeringException engEx)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engEx);
            }
        }

        /// <summary>
        /// Updates the GATT HA volume control.
        /// </summary>
        /// <param name="audiologyInstrumentHandle">The audiology instrument handle.</param>
        /// <param name="level">The volume level.</param>
        public void UpdateGATT_HAVolumeControlLevel(IAudiologyInstrumentHandle audiologyInstrumentHandle, int level)
        {
            try
            {
                // There is no null check here, so a null handle throws NullReferenceException on
                // EngineeringHandle, and that exception is not mapped.
                var hiaHandle = (HiaAudiologyInstrumentHandle)audiologyInstrumentHandle;

                // A protocol that does not implement IWriteDataCommands leads to a silent return
                // with nothing written and no error.
                Engineering.FirmwareCommunications.IWriteDataCommands writeDataFunctions = hiaHandle.EngineeringHandle.FirmwareProtocol as Engineering.FirmwareCommunications.IWriteDataCommands;

                if (writeDataFunctions == null)
                {
                    return;
                }

                // The third argument is -1 here, while the MemoryEnable write below puts the
                // memory index in that position.
                Engineering.Firmware.DataReadWriteTransaction writeTransaction = new Engineering.Firmware.DataReadWriteTransaction(Engineering.Firmware.DataReadWriteType.HAVolumeControl, level, -1);
                writeDataFunctions.WriteData(writeTransaction, hiaHandle.EngineeringHandle.ProgrammerChannel);
            }
            catch (Engineering.EngineeringException engineeringException)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engineeringException);
            }
        }

        /// <summary>
        /// Updates the GATT memory enable.
        /// </summary>
        /// <param name="audiologyInstrumentHandle">The audiology instrument handle.</param>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public void UpdateGATT_MemoryEnable(IAudiologyInstrumentHandle audiologyInstrumentHandle, bool enable, int memoryIndex)
        {
            try
            {
                var hiaHandle = (HiaAudiologyInstrumentHandle)audiologyInstrumentHandle;

                Engineering.FirmwareCommunications.IWriteDataCommands writeDataFunctions = hiaHandle.EngineeringHandle.FirmwareProtocol as Engineering.FirmwareCommunications.IWriteDataCommands;

                if (writeDataFunctions == null)
                {
                    return;
                }

                // The flag is sent as an integer: true becomes 1 and false becomes 0.
                int enableAsInt = (enable == true ? 1 : 0);
                Engineering.Firmware.DataReadWriteTransaction writeTransaction = new Engineering.Firmware.DataReadWriteTransaction(Engineering.Firmware.DataReadWriteType.MemoryEnable, enableAsInt, memoryIndex);

                writeDataFunctions.WriteData(writeTransaction, hiaHandle.EngineeringHandle.ProgrammerChannel);
            }
            catch (Engineering.EngineeringException engineeringException)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engineeringException);
            }
        }

        /// <summary>
        /// Gets the reboot status.
        /// </summary>
        /// <param name="audiologyHandle">The instrument handle.</param>
        public bool GetRebootStatus(IAudiologyInstrumentHandle audiologyHandle)
        {
            // The default false is returned only if the mapper call in the catch returns without
            // throwing.
            bool bstatus = false;

            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;

            if (hiaHandle == null)
            {
                throw new System.ArgumentNullException("audiologyHandle");
            }

            try
            {
                var channelID = hiaHandle.EngineeringHandle.ProgrammerChannel;
                // The protocol is looked up by engineering handle and queried for the LeadInOut
                // status on that handle's programmer channel.
                bstatus = _instrumentProgrammer.FirmwareProtocols[hiaHandle.EngineeringHandle].GetStatus(channelID, Zenrovio.Hia.HardwareProgrammer.InstrumentStatus.LeadInOut);
            }
            catch (Engineering.EngineeringException engEx)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engEx);
            }

            return bstatus;
        }

        /// <summary>
        /// Gets the type of the programmer.
        /// </summary>
        /// <returns>The type of programmer if available, unknown otherwise</returns>
        [System.Obsolete("GetProgrammerType() is deprecated, please use ProgrammerHandleParser.ParseHandle(handle).ProgrammerType instead")]
        public ProgrammerType GetProgrammerType()
        {
            // Undefined is returned when no programmer is held; otherwise the type is derived from
            // the held programmer.
            ProgrammerType programmerType = ProgrammerType.Undefined;

            if (this._programmer != null)
            {
                programmerType = GetAudiologyProgrammerType(_programmer);
            }

            return programmerType;
        }

        /// <summary>
        /// Resets the programmer.
        /// </summary>
        public void ResetProgrammer()
        {
            // The programmer is closed only if it is marked open, and the flag is cleared with it.
            // The reference is then dropped.
            if (this._programmer != null)
            {
                if (this._programmerOpen == true)
                {
                    this._programmer.Close();
                    this._programmerOpen = false;
                }

                this._programmer = null;
            }

            // Open runs on every reset, even when no programmer existed, and it cannot be
            // cancelled because CancellationToken.None is passed.
            this.Open(System.Threading.CancellationToken.None);
        }

        public int[] PerformWirelessEnvironmentDiagnostics()
        {
            // The held programmer is called directly, so this needs an open programmer; with none
            // held, it throws NullReferenceException.
            return this._programmer.PerformWirelessEnvironmentDiagnostics();
        }
        /// <summary>
        /// called by communications.
        /// Download a firmware program to an instrument device.
        /// </summary>
        /// <param name="firmwareInfo">Structure containing the firmware version information tha we are going to download.</param>
        /// <param name="audiologyHandle">Handling information for this instrument, returned by the programmer when communication is started.</param>
        /// <returns>a handle specific to the newly  loaded firmware</returns>
        [Obsolete("The overload specifying the FirmwareConfigType should be used instead", false)]
        public IAudiologyInstrumentHandle DownloadFirmware(
            Zenrovio.Hia.Audiology.Instrument.FirmwareInfo firmwareInfo,
            Side sideProgrammer,
            IAudiologyInstrumentHandle audiologyHandle)
        {
            // The legacy overload defaults to Production and returns the result of the config
            // overload through its IAudiologyInstrumentHandle return type.
            FirmwareConfigType config;
            config = FirmwareConfigType.Production;
            return DownloadFirmware(firmwareInfo, sideProgrammer, audiologyHandle, config);
        }
        /// <summary>
        /// called by communications.
        /// Download a firmware program to an instrument device.
        /// </summary>
        /// <param name="firmwareInfo">Structure containing the firmware version information tha we are going to download.</param>
        /// <param name="audiologyHandle">Handling information for this instrument, returned by the programmer when communication is started.</param>
        /// <param name="config">indicates if this firmware should be downloaded for include (full) support or release (production).
        /// include support includes private parameters and extended Si tables. release supports targeted models that are limited by the I2C platform or deemed not appropriate for submission.</param>
        /// <returns>a handle specific to the newly  loaded firmware</returns>
        public IFirmwareDefinitionHandle DownloadFirmware(
            Zenrovio.Hia.Audiology.Instrument.FirmwareInfo firmwareInfo,
            Side sideProgrammer,
            IAudiologyInstrumentHandle audiologyHandle, FirmwareConfigType config)
        {
            IAudiologyInstrumentHandle result = null;

            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            // Preconditions are checked outside the try, so any exception they throw is not passed
            // to the mapper.
            DownloadFirmwarePreConditions(sideProgrammer, firmwareInfo, hiaHandle);

            try
            {
                // Aid controls are turned off first, through the 0xFF overload with enable false,
                // before parameters are saved or blocks are written. The parameters saved next are
                // built from the target firmware group and version with a trailing 0, and they are
                // handed to the restore step.
                EnableAidControls(audiologyHandle, false);

                //download versions of firmware
                var savedMemParameters = SaveFirmwareDownloadParameters(hiaHandle, Engineering.Firmware.FirmwareDefinitionBuilder.FirmwareConfigFromFirmwareVersion(firmwareInfo.FirmwareGroup,
                    firmwareInfo.FirmwareVersion.Major, firmwareInfo.FirmwareVersion.Minor, firmwareInfo.FirmwareVersion.Build, 0), false);

                IEnumerable<Engineering.Firmware.Memory.MemoryBlockDefinition> firmwareMemoryBlocks;
                // The boolean passed is true only for FirmwareConfigType.Production; any other
                // config requests the full image.
                firmwareMemoryBlocks = Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument.GetFirmwareMemoryBlocks((Engineering.FirmwareVersion)firmwareInfo,
                    (config == FirmwareConfigType.Production));

                // A null or empty block list throws AudiologyException carrying the version. It is
                // not an EngineeringException, so it is not mapped.
                if (firmwareMemoryBlocks == null || firmwareMemoryBlocks.Count() == 0)
                {
                    var errorMsg = string.Format(
                        CultureInfo.InvariantCulture,
                        "No firmware program found for version: {0}.{1}.{2}.",
                        firmwareInfo.FirmwareVersion.Major,
                        firmwareInfo.FirmwareVersion.Minor,
                        firmwareInfo.FirmwareVersion.Build);

                    throw new AudiologyException(errorMsg);
                }

                // Check that the program doesn't write to the shadow memories.

                var results = from memoryBlockDefinitions
                                  in firmwareMemoryBlocks
                              where memoryBlockDefinitions.MemoryType == Engineering.Firmware.Memory.MemoryTypeID.EEPROMShadow_I2cMapping
                              select memoryBlockDefinitions;

                // A single block aimed at EEPROMShadow_I2cMapping rejects the whole image before
                // the handle's FirmwareDefinition is changed.
                if (results.Count() > 0)
                {
                    throw new ArgumentException("Invalid memory type contained in firmware image", "EEPROM_HybridParameters");
                }

                // The firmware definition is set on the handle before the download call, so it is
                // already in place when DoDownloadAndRestoreCalibration receives the handle.
                hiaHandle.FirmwareDefinition = Engineering.Firmware.FirmwareDefinitionBuilder.FirmwareVersionToFirmwareDefinition(firmwareInfo.FirmwareVersion.Major, firmwareInfo.FirmwareVersion.Minor, firmwareInfo.FirmwareVersion.Build, firmwareInfo.FirmwareGroup);

                // The saved parameters are passed to the download step along with the blocks, so
                // calibration can be restored after the write.
                result = DoDownloadAndRestoreCalibration(sideProgrammer, hiaHandle, savedMemParameters, firmwareMemoryBlocks);
            }
            catch (Engineering.EngineeringException engEx)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engEx);
            }

            // The result is cast to IFirmwareDefinitionHandle, and a null result stays null.
            return (IFirmwareDefinitionHandle)result;
        }

        /// <summary>
        /// Follows the same sequence as the config overload, but chooses blocks by image type as
        /// well. This overload makes no shadow-memory check on the blocks.
        /// </summary>
        public IFirmwareDefinitionHandle DownloadFirmware(
            Zenrovio.Hia.Audiology.Instrument.FirmwareInfo firmwareInfo,
            Side sideProgrammer,
            IAudiologyInstrumentHandle audiologyHandle,
            FirmwareBlockImageType imageType,
            FirmwareConfigType config)
        {
            IAudiologyInstrumentHandle result = null;

            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            DownloadFirmwarePreConditions(sideProgrammer, firmwareInfo, hiaHandle);

            try
            {
                EnableAidControls(audiologyHandle, false);

                //download versions of firmware
                var savedMemParameters = SaveFirmwareDownloadParameters(hiaHandle, Engineering.Firmware.FirmwareDefinitionBuilder.FirmwareConfigFromFirmwareVersion(firmwareInfo.FirmwareGroup,
                    firmwareInfo.FirmwareVersion.Major, firmwareInfo.FirmwareVersion.Minor, firmwareInfo.FirmwareVersion.Build, 0), false);

                IEnumerable<Engineering.Firmware.Memory.MemoryBlockDefinition> firmwareMemoryBlocks;
                // The image type is converted to the engineering type by
                // FirmwareBlockImageTypeMapper before the blocks are looked up.
                firmwareMemoryBlocks = Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument.GetFirmwareMemoryBlocks((Engineering.FirmwareVersion)firmwareInfo,
                    FirmwareBlockImageTypeMapper.Convert(imageType), (config == FirmwareConfigType.Production));

                // The error message adds the image type and config to the version, so failed
                // lookups can be told apart.
                if (firmwareMemoryBlocks == null || firmwareMemoryBlocks.Count() == 0)
                {
                    var errorMsg = string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "No firmware program found for version: {0}.{1}.{2} ImageType {3}  FirmwareConfig {4}.",
                        firmwareInfo.FirmwareVersion.Major,
                        firmwareInfo.FirmwareVersion.Minor,
                        firmwareInfo.FirmwareVersion.Build,
                        imageType, config);

                    throw new AudiologyException(errorMsg);
                }

                // As in the other overload, the definition is stored on the handle before the
                // download runs.
                hiaHandle.FirmwareDefinition = Engineering.Firmware.FirmwareDefinitionBuilder.FirmwareVersionToFirmwareDefinition(firmwareInfo.FirmwareVersion.Major, firmwareInfo.FirmwareVersion.Minor, firmwareInfo.FirmwareVersion.Build, firmwareInfo.FirmwareGroup);
                result = DoDownloadAndRestoreCalibration(sideProgrammer, hiaHandle, savedMemParameters, firmwareMemoryBlocks);
            }
            catch (Engineering.EngineeringException engEx)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engEx);
            }

            // The returned value is the handle produced by DoDownloadAndRestoreCalibration, cast
            // to IFirmwareDefinitionHandle.
            return (IFirmwareDefinitionHandle)result;
        }

        /// <summary>
        /// called by communications.
        /// Download a firmware program and optionally a hybridlab image to an instrument device.
        /// </summary>
        /// <param name="firmwareInfo">Structure containing the firmware version information that we are going to download.</param>
        /// <param name="sideProgrammer">usb or left programmer side</param>
        /// <param name="audiologyHandle">Handling information for this instrument, returned by the programmer when communication is started.</param>
        /// <returns>a handle specific to the newly  loaded firmware</returns>
        [Obsolete("The overload specifying the FirmwareConfigType should be used instead.", false)]
        public IAudiologyInstrumentHandle DownloadFirmwareAndHybridLabImage(
            Zenrovio.Hia.Audiology.Instrument.FirmwareInfo firmwareInfo,
            Side sideProgrammer,
            IAudiologyInstrumentHandle audiologyHandle)
        {
            // The legacy hybrid-lab overload defaults to Production and forwards to the config
            // overload.
            FirmwareConfigType config;
            config = FirmwareConfigType.Production;
            return DownloadFirmwareAndHybridLabImage(firmwareInfo, sideProgrammer, audiologyHandle, config);
        }
    }
}
