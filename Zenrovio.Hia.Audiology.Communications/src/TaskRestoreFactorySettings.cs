using System;
using System.Collections.Generic;
using System.Threading;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using ProductType = Zenrovio.Hia.Audiology.Definition.ProductType;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// TaskRestoreFactorySettings - is a taks the restores the hearing instrument and model to
    /// factory defaults.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true)]
    class TaskRestoreFactorySettings : CommunicationAgent.Task
    {
        /// <summary>
        /// _restoreFactorySettingsState - this holds the state of the hearing instrument that we want to
        /// restore
        /// </summary>
        RestoreFactorySettingsStateObject _restoreFactorySettingsState;

        /// <summary>
        /// ModelingVent that was applied, if any, before the new matrix
        /// </summary>
        private readonly ModelingVent _vent;

        /// <summary>
        /// Earpiece of acoustic option that was applied if any, before the new matrix
        /// </summary>
        private readonly EarpieceType _earpiece;

        /// <summary>
        /// Earbud of acoustic option that was applied, if any, before the new matrix
        /// </summary>
        private readonly EarbudType _earbud;

        /// <summary>
        /// Parameters that will not be updated to factory default
        /// </summary>
        readonly HashSet<ParamIdentifier> _parametersToSkip = new HashSet<ParamIdentifier>(new[] { ParamIdentifier.OMBIOFreqShiftOutMax, ParamIdentifier.OMBIOFreqShiftOutMin, ParamIdentifier.OMBIOFreqShiftInMax, ParamIdentifier.OMBIOFreqShiftInMin });

        TaskRestoreFactorySettings(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side, RestoreFactorySettingsProcessType processType, RICReceiverMatrix newMatrix, RICReceiverMatrix sessionMatrix, ModelingVent vent, EarpieceType earpiece, EarbudType earbud)
            : base(userCallback, stateObject, commAgent, InstrumentOperationInitiator.Consumer, side, InstrumentOperation.WriteToVolatileAndNonVolatile)
        {
            // A non-null new matrix marks a receiver change. The public ship-settings constructor
            // passes null, so bMatrixChange is false for it.
            _restoreFactorySettingsState.bMatrixChange = (null != newMatrix);
            _restoreFactorySettingsState.newMatrix = newMatrix;
            _restoreFactorySettingsState.sessionMatrix = sessionMatrix;
            // processType picks every branch later on. ReceiverGainChange keeps the data log and
            // the DTMF parameters, and SetToShipSettings resets auto sleep, remote control and
            // linking.
            _restoreFactorySettingsState.processType = processType;

            // These three values are used only by ReceiverGainChangeSetAcousticOption. On the
            // ship-settings path they hold their type defaults.
            _vent = vent;
            _earpiece = earpiece;
            _earbud = earbud;
        }

        /// <summary>
        /// This is the receiver gain change entry. newRICReceiverMatrix may still be null, and then
        /// bMatrixChange is false and the identity matrix is left unchanged.
        /// </summary>
        public TaskRestoreFactorySettings(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side, RICReceiverMatrix newRICReceiverMatrix, RICReceiverMatrix sessionMatrix, ModelingVent vent, EarpieceType earpiece, EarbudType earbud)
            : this(userCallback, stateObject, commAgent, side, RestoreFactorySettingsProcessType.ReceiverGainChange, newRICReceiverMatrix, sessionMatrix, vent, earpiece, earbud)
        {
            //let the above constructor of this class handle this constructor
        }

        /// <summary>
        /// This is the restore to ship settings entry, with no matrix and default acoustic values.
        /// </summary>
        public TaskRestoreFactorySettings(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
            : this(userCallback, stateObject, commAgent, side, RestoreFactorySettingsProcessType.SetToShipSettings, null, null, default(ModelingVent), default(EarpieceType), default(EarbudType))
        {
            //let the above constructor of this class handle this constructor
        }

        /// <summary>
        /// IsWriteTask - indicates whether this is a write task or not? must override either
        /// IsWriteTask or IsReadTask because the default behavior for both are to return false
        /// </summary>
        public override bool IsWriteTask
        {
            // This returns false even though the task writes to the aid. The writes are made
            // directly through the programming service inside ExecuteBodyOnCommThread.
            get { return false; }
        }

        /// <summary>
        /// AbortOnWriteFailure - must Override if you are writing to the instrument
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        /// <summary>
        /// This runs on the main thread before the comm thread body. It snapshots every value that
        /// must survive the reset into _restoreFactorySettingsState, and it may replace
        /// instrument.AudiologyInstrument with a rebuilt instance. It returns early, without
        /// muting, for product types that cannot be reset.
        /// </summary>
        public override void PreProcessOnMainThread()
        {
            //get the instrument we are working with first bi hemi or uni
            Instrument instrument = CommunicationAgent._instruments[Side];
            // A side with no instrument is left untouched. ExecuteBodyOnCommThread does not check
            // for this, so a missing instrument fails there instead.
            if (null != instrument)
            {
                IAudiologyInstrument audInstrument = instrument.AudiologyInstrument;
                IAudiologyInstrumentHandle iInstrument = instrument.HiaAudiologyInstrumentHandle;

                // This check must come before Mute. ExecuteBodyOnCommThread repeats the same check
                // and jumps straight to 100% progress.
                if (!SupportsClearSettingsAndResetDevice(audInstrument))
                {
                    return;
                }

                // Mute the instrument before programming.  The instrument will unmute after programming
                CommunicationAgent.GetFeatureCommandAgent(Side).Mute(true);

                // Need to check if this restore is to recover from a corrupted instrument. We don't
                // want to add a new parameter to the fitting criteria, so we use the discovery info
                // to check if the instrument is corrupted.
                WirelessAidDiscoveryInfo info = CommunicationAgent.WirelessAidDiscoveryInfos.GetValue(this.Side);
                // The null-conditional call together with == true treats a missing discovery info
                // as not corrupted.
                if (info?.IsBleNonvolatileMemoryCorrupted == true)
                {
                    IProgrammingService progService = CommunicationAgent.GetInitializedProgrammingService();

                    // Reset some BLE NVM parameters to factory default first
                    progService.ResetBleNvmParametersToFactoryDefaults(iInstrument, audInstrument, _parametersToSkip);

                    // After the BLE NVM reset, the aid is detected and identified again, and the
                    // instrument object is rebuilt. The old definition handle and model no longer
                    // match the device.
                    instrument.FirmwareDefinitionHandle = (IFirmwareDefinitionHandle)progService.Detect(Side, null);

                    IAudiologyIdentityMda audiologyIdentityMda = progService.Identify(instrument.FirmwareDefinitionHandle, out IFittingMda identifiedFittingMda, out Version firmwareVersion, CommunicationAgent.FirmwareDefinitionTypeToUse);

                    //build the Instrument object from the identify call that was made above
                    instrument.AudiologyInstrument = instrument.FirmwareDefinitionSupport.CreateInstrument(instrument.FirmwareDefinitionHandle, audiologyIdentityMda);
                    // The locals are refreshed because CreateInstrument replaced the objects.
                    // Every later step has to act on the new instance.
                    audInstrument = instrument.AudiologyInstrument;
                    iInstrument = instrument.HiaAudiologyInstrumentHandle;

                    //read the instrument the way it is normally read after binding
                    ReadTransactionInstructions readInstructions = new ReadTransactionInstructions(
                        audInstrument.Side,
                        InstrumentContentTypes.CM3_RAM | InstrumentContentTypes.FittingParameters | InstrumentContentTypes.AllMdas |
                        InstrumentContentTypes.WirelessDiscoveryMda | InstrumentContentTypes.AbsConfiguration | InstrumentContentTypes.BluetoothStreamingAccessoryParameters |
                        InstrumentContentTypes.BluetoothRadioConfiguration | InstrumentContentTypes.WirelessInformation1 |
                        InstrumentContentTypes.WirelessInformation2 | InstrumentContentTypes.NVRAM_Parameters
                        , true);

                    IInstrumentReadTransaction readTransaction = progService.ReadAndCreateTransaction(iInstrument, readInstructions);
                    // The final false argument is passed the same way on every
                    // ApplyReadTransaction call in this class.
                    instrument.FirmwareDefinitionSupport.ApplyReadTransaction(iInstrument, audInstrument, readTransaction, false);
                }

                // The DRVC-like and tinnitus-like adjustments are put back to their normal
                // behaviour before the state is captured. If they were not, the reset would keep
                // their substituted parameter mapping.
                IFittingMdaV2? fittingMda2 = audInstrument.FittingMDA as IFittingMdaV2;
                if (fittingMda2 != null && fittingMda2.FunctionsLikeDigitalRotaryVC)
                {
                    //need to adjust the parameters to make the adjustment behave like
                    //the control it replaces
                    UserControlSynchronizer.DiscontinueDRVCLikeBehavior(audInstrument);
                }

                IFittingMdaV6? fittingMda6 = audInstrument.FittingMDA as IFittingMdaV6;
                if (fittingMda6 != null && fittingMda6.FunctionsLikeDigitalRotaryTinnitus)
                {
                    //need to adjust the parameters to make the adjustment behave like
                    //the control it replaces
                    UserControlSynchronizer.DiscontinueDigitalRotaryTinnitusLikeBehavior(audInstrument);
                }
                // The CROS/BiCROS type must be captured before the reset. It is reapplied later
                // only for transmitters on the ship-settings path.
                SetCrosBiCrosRestoreSettings(audInstrument);

                //back up the balance control table
                int balanceTableIndex = 0;
                // This cast throws for any instrument that is not an HIAInstrument. It also comes
                // before the null check on audInstrument that follows.
                HIAInstrument hia = (HIAInstrument)audInstrument;
                _restoreFactorySettingsState.balanceControlTable = new List<double>();
                // The loop reads one BalanceControl entry per index until no definition exists, so
                // the table length follows the firmware. For example, definitions at indices 0 to
                // 4 give a list of 5 values. If there is no definition at index 0, the list is
                // empty and the table is not restored later.
                while (null != hia.GetParamDefinition(MemoryTypeID.GlobalParameters, ParamIdentifier.BalanceControl, balanceTableIndex))
                {
                    _restoreFactorySettingsState.balanceControlTable.Add(hia.GetParamValue(MemoryTypeID.GlobalParameters, ParamIdentifier.BalanceControl, balanceTableIndex));
                    balanceTableIndex++;
                }

                //save restore factory settings beh;
                _restoreFactorySettingsState.AllowedToBeReadByAnyZenrovioInspire = ((IFittingMdaV1)audInstrument.FittingMDA).AllowedToBeReadByAnyZenrovioInspire;

                if (audInstrument != null)
                {
                    // Every capture in this block, including the model rebuild, applies to
                    // non-Zenrovio (Custom) products only. The Zenrovio path saves its own values
                    // inside ExecuteBodyOnCommThread.
                    if (ProductType.Standard != audInstrument.Definition.AudiologyInstrumentConfig.ProductType)
                    {
                        //get the parameters that need to be preserved - voicePhraseIndicator, wirelessConfigData, nfmiPairingData(not needed)
                        //mental note (we only want to read the voice phrase index if the instrument has voice language, and if the instrument has
                        // no voice language then we do nothing for the phrase index)
                        if (audInstrument.Has(AudiologyFeature.WirelessConfiguration))
                        {
                            _restoreFactorySettingsState.wirelessConfigData = hia.GetWirelessConfigData();
                        }

                        if (audInstrument.Has(AudiologyFeature.BluetoothWirelessConnectivity))
                        {
                            _restoreFactorySettingsState.wirelessInformationData = hia.GetWirelessInformationData();
                        }

                        if (audInstrument.Has(AudiologyFeature.NearFieldMagneticInduction))
                        {
                            //should not have to worry about restoring this, SMP layer itself should restore this value
                            _restoreFactorySettingsState.nfmiPairingData = hia.GetNFMIPairingData();
                        }

                        if (_restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.ReceiverGainChange)
                        {
                            // DTMF parameters are kept only across a receiver gain change. Ship
                            // settings let them reset.
                            _restoreFactorySettingsState.dtmfUnlockIndicatorEnable = hia.RetrieveDTMFParamsForRGC();
                        }

                        if (audInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DataLogging))
                        {
                            _restoreFactorySettingsState.dataLogData = hia.GetDataLogDataToPreserveForResetToFactorySettings();
                        }

                        var audiologyIdentityMda2 = (IAudiologyIdentityMdaV1)audInstrument.IdentityMDA;
                        IEngineeringIdentityMda engineeringInstrumentIdentity;

                        // A receiver gain change that has no matrix falls through to the else
                        // branch, and the current identity is kept.
                        if (_restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.ReceiverGainChange && null != _restoreFactorySettingsState.newMatrix)
                        {
                            IFittingMdaV1 fittingMda = (IFittingMdaV1)audInstrument.FittingMDA;

                            // MDA change events stay suspended while the identity and the acoustic
                            // fields are edited. They are resumed once the acoustic option has
                            // been picked.
                            fittingMda.SuspendFittingMDAChangedEvent();
                            //turn on the changing of the matrix identity
                            audiologyIdentityMda2.AccessMode = AudiologyIdentityMdaAccessMode.ReadWrite;

                            //set the identity mda with the new matrix, This is all we can do to prepare for
                            //Receiver Gain Change, we cannot program a new memory layout because
                            //Customs don't have enough memory keeper flags to enable us to move the
                            //processing parameters from one memory to another.  We must process all
                            //of the custom memories on a card after this Restore Factory function runs.
                            audiologyIdentityMda2.MatrixPeakOutput = _restoreFactorySettingsState.newMatrix.Output;
                            // Output, Gain and Slope are written only while the AccessMode is
                            // ReadWriteAllowed. The mode is set back to ReadOnly straight
                            // afterwards.
                            audiologyIdentityMda2.MatrixGain = _restoreFactorySettingsState.newMatrix.Gain;
                            audiologyIdentityMda2.MatrixSlope = _restoreFactorySettingsState.newMatrix.Slope;

                            //turn off the changing of the matrix identity
                            audiologyIdentityMda2.AccessMode = AudiologyIdentityMdaAccessMode.ReadOnly;

                            RICReceiverMatrix ricMatrix = _restoreFactorySettingsState.newMatrix as RICReceiverMatrix;
                            // A matrix that is not a RICReceiverMatrix gives NONE.
                            fittingMda.RICReceiverType = ricMatrix?.RICRcvrType ?? RICReceiverTypeEnum.None;

                            // This temporary instrument, built from the edited identity, supplies
                            // the acoustic options that are valid for the new matrix. It also
                            // supplies the engineering identity used for the rebuild.
                            IAudiologyInstrument audiologyInstrumentTemp = AudiologyInstrumentBuilder.CreateInstrument(audiologyIdentityMda2, true);
                            IFittingMdaV1 fittingMdaTemp = (IFittingMdaV1)audiologyInstrumentTemp.FittingMDA;

                            //we might not have to find acoustic options for RIC, but we have to set a acoustic plumbing item because that sets the universal level offset that must
                            //be accurate for the RIC and instrument
                            if (audInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VentModel))
                            {
                                ReceiverGainChangeSetAcousticOption(audiologyInstrumentTemp, fittingMda, fittingMdaTemp);
                            }
                            else
                            {
                                // The current plumbing item is kept if the new model still offers
                                // its MdaIndex. Otherwise the default of the temporary instrument
                                // is used.
                                var acousticPlumbingItems = audiologyInstrumentTemp.Model.AvailableAcousticPlumbingItems.Where(acousticPlumbingItem => acousticPlumbingItem.MdaIndex == fittingMda.AcousticPlumbingItemId).ToList();
                                fittingMda.SuspendAcousticPlumbingItemChanged();
                                fittingMda.AcousticPlumbingItemId = acousticPlumbingItems.Any() ? acousticPlumbingItems.First().MdaIndex : //do this to remember what the original may have been
                                    fittingMdaTemp.AcousticPlumbingItemId;
                                fittingMda.ResumeAcousticPlumbingItemChanged();
                            }

                            fittingMda.ResumeFittingMDAChangedEvent();

                            // The calibration and serial fields are copied from the old
                            // engineering identity onto the new one, so the rebuilt instrument
                            // keeps them.
                            engineeringInstrumentIdentity = ((EngineeringInstrument)(HIAInstrument)audiologyInstrumentTemp).EngineeringInstrumentIdentity;

                            //persist the fields to the new identity so when it is created the calibration and serial numbers are setup
                            var audiologyInstrumentIdentityMda3 = (IManufacturableEngineeringIdentityMdaV1)((EngineeringInstrument)(HIAInstrument)audInstrument).EngineeringInstrumentIdentity;
                            audiologyInstrumentIdentityMda3.PersistFieldsToNewIdentity(engineeringInstrumentIdentity);
                        }
                        else
                        {
                            engineeringInstrumentIdentity = ((EngineeringInstrument)(HIAInstrument)audInstrument).EngineeringInstrumentIdentity;

                            if (RestoreFactorySettingsProcessType.SetToShipSettings == _restoreFactorySettingsState.processType)
                            {
                                // nameof gives only the string "RemoteControlEnabled". The indexer
                                // can return null when the model has no such adjustment, and that
                                // case is checked.
                                IPositionAdjustment remoteControlEnabledAdjustment = (IPositionAdjustment)audInstrument.Adjustments["RemoteControlEnabled"];
                                if (remoteControlEnabledAdjustment != null)
                                {
                                    remoteControlEnabledAdjustment.Position = 0;
                                }

                                //we need to force and update the sides linked to "UNLINKED" again, because that is what we do for e2e 2.0, which forces these devices to always be linked
                                //this function will force these to be unlinked so that the restore to ship setting is different than the before which enforces that to "LINKED"
                                if (ProductFamilyExtensions.IsTeslaBasedWirelessProductFamily(audInstrument.Definition.AudiologyInstrumentConfig.ProductFamily))
                                {
                                    // For these families, ship settings force the sides to
                                    // unlinked, so the result differs from the linked state that
                                    // was enforced before.
                                    audInstrument.UserControlManager.SidesLinkedForE2EVolumeControl = false;
                                }

                                //in Beethoven we need to preserve the selection of acoustic plumbing item, because each have different amounts of attenuation
                                if (audInstrument.Model.AcousticPlumbingItem != null)
                                {
                                    var api = audInstrument.Model.AvailableAcousticPlumbingItems.Cast<AcousticPlumbingItem>().Where(acousticPlumbingItem => acousticPlumbingItem.IsMfgDefault).ToList();
                                    // Exactly one plumbing item may carry IsMfgDefault. Zero or
                                    // several of them abort the task with an AudiologyException.
                                    if (api.Count != 1)
                                    {
                                        throw new AudiologyException($"Acoustic plumbing item manufacturing default configuration is incorrect {api.Count} defaults (should only have 1 default)");
                                    }
                                    audInstrument.Model.AcousticPlumbingItem = api.First();

                                    //there may be more than one vent to select in RIC, so select that also to override the value that is set in the mda
                                    if (audInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VentModel))
                                    {
                                        var productFamily = (Definition.ProductFamily)audInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID;
                                        var vent = CommonFunctions.GetDefaultModelingVent(null,
                                            audInstrument.Definition.AudiologyInstrumentConfig.Matrix,
                                            audInstrument.Definition.AudiologyInstrumentConfig.StyleID,
                                            audInstrument.Definition.AudiologyInstrumentConfig.RICReceiverType,
                                            this.Side, this.Side,
                                            productFamily);

                                        var acousticOptions = audInstrument.Model.AvailableAcousticOptionsWithVent;
                                        // The fallbacks run in this order: the same open/closed
                                        // state with the default vent, then the same plumbing
                                        // item, then the default vent alone, and then the first
                                        // option. The final First() throws if no acoustic options
                                        // exist.
                                        var acousticOptionWithVent = acousticOptions.FirstOrDefault(o => o.AcousticPlumbingItem.IsOpen == audInstrument.Model.AcousticPlumbingItem.IsOpen && o.Vent == vent)
                                                              ?? acousticOptions.FirstOrDefault(o => o.AcousticPlumbingItem.Id == audInstrument.Model.AcousticPlumbingItem.Id)
                                                              ?? acousticOptions.FirstOrDefault(o => o.Vent == vent)
                                                              ?? acousticOptions.First();

                                        audInstrument.Model.AcousticOptionWithVent = acousticOptionWithVent;
                                    }
                                }
                            }
                        }
                        //we can only change the instrument if we understand what firmware the instrument is capable of
                        if (RestoreFactorySettingsProcessType.ReceiverGainChange == _restoreFactorySettingsState.processType && audInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC && Definition.Firmware.Unknown != audInstrument.Definition.AudiologyInstrumentConfig.Firmware)
                        {
                            //this takes the breaks a part of ther instrument, keeps the Identity and rebuilds the entrie model of aparts
                            AudiologyInstrumentBuilder.ChangeInstrument(audInstrument, audiologyIdentityMda2, engineeringInstrumentIdentity);
                            // Vent and plumbing are taken from the MDA without level updates,
                            // because updating levels here would change the gains that were just
                            // restored.
                            audInstrument.Model.SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates(false);
                        }
                        else
                        {
                            if (_restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.SetToShipSettings && audInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PC))
                            {
                                if (audInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC)
                                {
                                    IFittingMdaV1 fittingMda = (IFittingMdaV1)audInstrument.FittingMDA;
                                    fittingMda.SuspendFittingMDAChangedEvent();

                                    // For a PC-capable FSE at ship settings, the identity matrix
                                    // is reset to the factory default RIC receiver before the
                                    // rebuild.
                                    RICReceiverMatrix defaultMatrix2 = CommonAdjustmentFunctions.GetFactoryDefaultRICReceiver(audInstrument);
                                    audiologyIdentityMda2.AccessMode = AudiologyIdentityMdaAccessMode.ReadWrite;
                                    audiologyIdentityMda2.MatrixPeakOutput = defaultMatrix2.Output;
                                    audiologyIdentityMda2.MatrixGain = defaultMatrix2.Gain;
                                    audiologyIdentityMda2.MatrixSlope = defaultMatrix2.Slope;
                                    audiologyIdentityMda2.AccessMode = AudiologyIdentityMdaAccessMode.ReadOnly;

                                    fittingMda.RICReceiverType = defaultMatrix2.RICRcvrType;
                                    IAudiologyInstrument audiologyInstrumentNoModel = AudiologyInstrumentBuilder.CreateInstrument(audiologyIdentityMda2, true);
                                    fittingMda.ResumeFittingMDAChangedEvent();
                                    engineeringInstrumentIdentity = ((EngineeringInstrument)(HIAInstrument)audiologyInstrumentNoModel).EngineeringInstrumentIdentity;

                                    var audiologyInstrumentIdentityMda3 = (IManufacturableEngineeringIdentityMdaV1)((EngineeringInstrument)(HIAInstrument)audInstrument).EngineeringInstrumentIdentity;

                                    //persist the fields to the new identity so when it is created the calibration and serial numbers are setup
                                    audiologyInstrumentIdentityMda3.PersistFieldsToNewIdentity(engineeringInstrumentIdentity);
                                }
                            }

                            //copy the firwmare data into the new instrument
                            IFirmwareData firmwareData = ((EngineeringInstrument)(HIAInstrument)audInstrument).FirmwareData;
                            // The new engineering instrument reuses the current firmware data with
                            // the selected identity, so the values read from the aid carry over.
                            EngineeringInstrument newEngineeringInstrument = EngineeringInstrumentBuilder.Construct(firmwareData, engineeringInstrumentIdentity, false);
                            IAudiologyInstrument newAudiologyInstrument;
                            // The static flag affects every instrument creation while it is set.
                            // The finally block clears it even if creation throws.
                            try
                            {
                                HIAInstrumentBuilder.SkipLoadingCreationParametersDuringInstrumentCreation = true;
                                newAudiologyInstrument = AudiologyInstrumentBuilder.CreateInstrumentFromRead(audiologyIdentityMda2, newEngineeringInstrument, true);
                            }
                            finally
                            {
                                HIAInstrumentBuilder.SkipLoadingCreationParametersDuringInstrumentCreation = false;
                            }

                            IFirmwareDefinitionSupport FWDefinitionSupport = instrument.FirmwareDefinitionSupport;
                            FWDefinitionSupport.AudiologyInstrument = newAudiologyInstrument;
                            // ~InstrumentContentTypes.None sets every content bit, so all
                            // adjustments are synced to the new instrument.
                            FWDefinitionSupport.SyncAdjustmentsSeparateFromApplyReadTransaction(newAudiologyInstrument, ~InstrumentContentTypes.None);

                            // The local audInstrument still points at the old instance. The calls
                            // that follow, and ExecuteBodyOnCommThread, work on
                            // instrument.AudiologyInstrument.
                            instrument.AudiologyInstrument = newAudiologyInstrument;
                        }

                        //retrieve original indicator phrases if required
                        if (audInstrument.Has(AudiologyFeature.IndicatorsGeneration3))
                        {
                            // The pointers are read from the old audInstrument, which still holds
                            // the settings as they were before the reset.
                            _restoreFactorySettingsState.voicePhraseIdentifiersToRestore = audInstrument.GetIndicatorVoicePhrasePointers();
                        }
                        instrument.FirmwareDefinitionSupport.RestoreFactorySettingsPre(CommunicationAgent, Side, ref _restoreFactorySettingsState, audInstrument);
                    }
                }

                // This value is captured for every product type. ExecuteBodyOnCommThread writes it
                // back after the reset.
                if (audInstrument != null)
                {
                    //make sure we save the rechargeable battery has been used variable
                    _restoreFactorySettingsState.rechargeableBatteryHasBeenUsed = audInstrument.RechargeableBatteryHasBeenUsed;
                }
            }
        }

        /// <summary>
        /// Records the CROS/BiCROS type to restore. A transmitter counts as None when the
        /// EnableMonauralTransmitterFitting app setting is true. A missing setting counts as false.
        /// </summary>
        private void SetCrosBiCrosRestoreSettings(IAudiologyInstrument ai)
        {
            bool allowMonauralTransmitterFitting = false;
            if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
            {
                allowMonauralTransmitterFitting = SDKAppSettings.GetAppSettingBool("EnableMonauralTransmitterFitting") ?? false;
            }

            _restoreFactorySettingsState.CrosBiCrosDeviceType = allowMonauralTransmitterFitting ? CrosBiCrosDeviceType.NoCrosOrBiCros : ai.CrosBiCrosDeviceType;
        }

        /// <summary>
        /// This narrows the acoustic options of the temporary instrument in four steps: vent,
        /// earpiece, earbud and then RIC receiver type. Each filter is applied only if at least one
        /// option matches it, so a value with no match never empties the list.
        /// </summary>
        private void ReceiverGainChangeSetAcousticOption(IAudiologyInstrument aiTemp, IFittingMdaV1 aiFittingMdaV1,
                                                         IFittingMdaV1 aiTempFittingMdaV1)
        {
            //If Linux ever has availableAcousticOptions without the Vent, then must modify this accordingly.
            var acousticOptions = aiTemp.Model.AvailableAcousticOptionsWithVent.ToList();
            // Earpiece and earbud are copied only when the temporary MDA is IFittingMdaV6.
            var hasOptionsMdaV6 = aiTempFittingMdaV1 as IFittingMdaV6;
            bool hasEarpieceOrEarbudOptions = hasOptionsMdaV6 != null;

            //In case of linear vent or any acoustic option with modeling vent being sent to restore settings,
            //use same modeling vent if rest of instrument can support it.
            if (acousticOptions.Any(o => o.Vent == _vent))
            {
                acousticOptions.RemoveAll(o => !(o.Vent == _vent));
            }

            // Preserve original earpiece type across restore settings.
            if (acousticOptions.Any(o => o.EarpieceType == _earpiece))
            {
                acousticOptions.RemoveAll(o => !(o.EarpieceType == _earpiece));
            }

            // Preserve original earbud type across restore settings.
            if (acousticOptions.Any(o => o.EarbudType == _earbud))
            {
                acousticOptions.RemoveAll(o => !(o.EarbudType == _earbud));
            }

            var ricMatrix = _restoreFactorySettingsState.newMatrix as RICReceiverMatrix;
            if (ricMatrix != null && acousticOptions.Any(o => o.RICReceiverTypeEnum == ricMatrix.RICRcvrType))
            {
                acousticOptions.RemoveAll(o => !(o.RICReceiverTypeEnum == ricMatrix.RICRcvrType));
            }

            // firstOption is null only if the temporary instrument offers no options at all,
            // because no filter can empty the list.
            var firstOption = acousticOptions.FirstOrDefault();
            if (firstOption == null)
            {
                //default to the old RIC acoustic plumbing offset, we will get it wrong for some
                //acoustic plumbing items - bug.
                aiFittingMdaV1.AcousticPlumbingItemId = aiTempFittingMdaV1.AcousticPlumbingItemId;
                // This assignment writes VentID back to itself, so VentID is unchanged.
                aiFittingMdaV1.VentID = aiFittingMdaV1.VentID;
                if (hasEarpieceOrEarbudOptions)
                {
                    var aiFittingMdaV6 = aiFittingMdaV1 as IFittingMdaV6;
                    if (aiFittingMdaV6 != null)
                    {
                        // With no option to copy from, the earpiece and earbud defaults are taken
                        // from the temporary instrument.
                        aiFittingMdaV6.EarpieceType = hasOptionsMdaV6.EarpieceType;
                        aiFittingMdaV6.EarbudType = hasOptionsMdaV6.EarbudType;
                    }
                }
            }
            else
            {
                aiFittingMdaV1.AcousticPlumbingItemId = firstOption.AcousticPlumbingItem.MdaIndex;
                aiFittingMdaV1.VentID = (int)firstOption.Vent;
                if (hasEarpieceOrEarbudOptions)
                {
                    var aiFittingMdaV6 = aiFittingMdaV1 as IFittingMdaV6;
                    if (aiFittingMdaV6 != null)
                    {
                        aiFittingMdaV6.EarpieceType = firstOption.EarpieceType;
                        aiFittingMdaV6.EarbudType = firstOption.EarbudType;
                    }
                }
            }
        }

        /// <summary>
        /// Only Custom products, and Zenrovio products that have ClearSettingsAndResetDevice, can be
        /// reset. Every other type is skipped.
        /// </summary>
        private bool SupportsClearSettingsAndResetDevice(IAudiologyInstrument ai)
        {
            AudiologyInstrumentDefinition definition = ai.Definition;
            bool supportsClearSettingsAndResetDevice = ((definition.AudiologyInstrumentConfig.ProductType == ProductType.Custom) ||
                                                  ((definition.AudiologyInstrumentConfig.ProductType == ProductType.Standard) &&
                                                   (definition.SupportsAudiologyFeature(AudiologyFeature.ClearSettingsAndResetDevice))));
            return supportsClearSettingsAndResetDevice;
        }

        /// <summary>
        /// This runs on the comm thread. Zenrovio aids are reset through factorySettings and one
        /// write. Other products go through the firmware-definition steps Pre, Execute, Post and
        /// Write. Both paths then end with the shared fix-ups and a final write built up in
        /// finalContentTypeMask.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            CommunicationAgent.FireProgressEvent(new ProgressEventArgs(0, 25, Side));
            // This reads instrument.AudiologyInstrument, which may be the instance that
            // PreProcessOnMainThread replaced.
            Instrument instrument = CommunicationAgent._instruments[Side];
            IAudiologyInstrument audInstrument = instrument.AudiologyInstrument;
            if (!SupportsClearSettingsAndResetDevice(audInstrument))
            {
                CommunicationAgent.FireProgressEvent(new ProgressEventArgs(2, 100, Side));
                return;
            }

            HIAInstrument hia = (HIAInstrument)audInstrument;
            // The FittingMda content is always part of the final write.
            InstrumentContentTypes finalContentTypeMask = InstrumentContentTypes.FittingMda;

            IProgrammingService progService = CommunicationAgent.GetInitializedProgrammingService();

            bool SoundX = hia.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Standard;
            IFactorySettings factorySettings = HIAFactorySettingsProvider.Create(SoundX ? ProductType.Standard : ProductType.Custom);

            // The event log is read first so that its data is present in the model when
            // OnDemandAdaptiveTuning_EventLog is written back at the end.
            if (audInstrument.Has(AudiologyFeature.OnDemandAdaptiveTuning))
            {
                ReadTransactionInstructions readAutoStreamEventLogInstructions = new ReadTransactionInstructions(
                    Side, InstrumentContentTypes.OnDemandAdaptiveTuning_EventLog, true);

                IInstrumentReadTransaction readAutoStreamEventLogTransaction =
                    progService.ReadAndCreateTransaction(instrument.HiaAudiologyInstrumentHandle, readAutoStreamEventLogInstructions);

                instrument.FirmwareDefinitionSupport.ApplyReadTransaction(instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument, readAutoStreamEventLogTransaction, false);

                instrument.BlocksRead |= InstrumentContentTypes.OnDemandAdaptiveTuning_EventLog;
            }

            bool isIMUAutoSleepWakeAdjustmentsSupported = hia.EngineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.Feature, ParamIdentifier.ActiveWakeMethodSource, 0);
            // This read happens only on the ship-settings path for non-QA aids. IMUAutoSleepWake
            // is still written at the end whenever the parameter exists.
            if (isIMUAutoSleepWakeAdjustmentsSupported && !audInstrument.Has(AudiologyFeature.GeneralQA) && _restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.SetToShipSettings)
            {
                ReadTransactionInstructions readIMUAutoSleepWakeInstructions = new ReadTransactionInstructions(
                    Side, InstrumentContentTypes.IMUAutoSleepWake, true);

                IInstrumentReadTransaction readIMUAutoSleepWakeTransaction =
                    progService.ReadAndCreateTransaction(instrument.HiaAudiologyInstrumentHandle, readIMUAutoSleepWakeInstructions);
                instrument.FirmwareDefinitionSupport.ApplyReadTransaction(instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument, readIMUAutoSleepWakeTransaction, false);

                instrument.BlocksRead |= InstrumentContentTypes.IMUAutoSleepWake;
            }

            if (SoundX)
            {
                IInstrumentReadTransaction instrumentReadTransaction;
                InstrumentContentTypes finalWriteContent = InstrumentContentTypes.AllFittingData;
                // Calibration parameters are taken out of the write so that factory calibration is
                // never overwritten.
                finalWriteContent &= ~(InstrumentContentTypes.CalibrationParameters);

                bool isMandarinEnabled = false;
                IFittingMdaV2? fittingMda = audInstrument.FittingMDA as IFittingMdaV2;
                if (fittingMda != null && fittingMda.MandarinParameters)
                {
                    isMandarinEnabled = true;
                    // Private parameters must be enabled before SystemPrivateParameters can be
                    // read and reset.
                    FirmwareDataBuilder.EnablePrivateParameters(hia.EngineeringInstrument.FirmwareData);
                    ReadTransactionInstructions privateSystemParametersInstructions = new ReadTransactionInstructions(
                        Side, InstrumentContentTypes.SystemPrivateParameters, true);

                    instrumentReadTransaction = progService.ReadAndCreateTransaction(instrument.HiaAudiologyInstrumentHandle, privateSystemParametersInstructions);
                    instrument.FirmwareDefinitionSupport.ApplyReadTransaction(instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument, instrumentReadTransaction, false);

                    instrument.BlocksRead |= InstrumentContentTypes.SystemPrivateParameters;
                }

                if (audInstrument.HasAny(AudiologyFeature.CustomDetailControlSoundX, AudiologyFeature.CustomAudibleLimiterSoundX))
                {
                    InstrumentContentTypes readBlocks = InstrumentContentTypes.FBCMSGData | InstrumentContentTypes.FBCStaticFilters | InstrumentContentTypes.UserCalibrationParameters | InstrumentContentTypes.UserCalibration2ParametersRAM;

                    ReadTransactionInstructions fbcReadInstructions = new ReadTransactionInstructions(Side, readBlocks, true);

                    IInstrumentReadTransaction readFBCTransaction = progService.ReadAndCreateTransaction(instrument.HiaAudiologyInstrumentHandle, fbcReadInstructions);

                    instrument.FirmwareDefinitionSupport.ApplyReadTransaction(instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument, readFBCTransaction, false);

                    instrument.BlocksRead |= readBlocks;
                }

                // The name and the vent ID are captured before RestoreFactorySettings clears them,
                // and they are written back after it.
                string patientName = (fittingMda != null ? fittingMda.PatientName : null);

                //preserve VentId across restore settings, SoundX Blu only has one vent type that is permitted.
                int ventID = ((IFittingMdaV1)audInstrument.FittingMDA).VentID;
                factorySettings.RestoreFactorySettings(audInstrument);

                if (isMandarinEnabled)
                {
                    ResetMandarinParametersForCustoms(audInstrument);

                    finalWriteContent |= InstrumentContentTypes.SystemPrivateParameters;
                }
                CommunicationAgent.FireProgressEvent(new ProgressEventArgs(0, 45, Side));
                //must enable datalogging writes from the instrument right from this point..
                instrument.FirmwareDefinitionSupport.EnableDataLogInEEPROM(1.0);

                //restore the patient name
                if (patientName != null)
                {
                    fittingMda.PatientName = patientName;
                }
                //restore the VentID
                ((IFittingMdaV1)audInstrument.FittingMDA).VentID = ventID;

                if (audInstrument.HasAny(AudiologyFeature.CustomDetailControlSoundX, AudiologyFeature.CustomAudibleLimiterSoundX))
                {
                    finalWriteContent |= InstrumentContentTypes.FBCMSGData | InstrumentContentTypes.FBCStaticFilters | InstrumentContentTypes.UserCalibrationParameters | InstrumentContentTypes.UserCalibration2ParametersRAM;
                }

                if (audInstrument.Has(AudiologyFeature.SelfDiagnostics))
                {
                    finalWriteContent |= InstrumentContentTypes.SelfDiagnosisData;
                }

                if (audInstrument.Has(AudiologyFeature.SelfDiagnostics2))
                {
                    finalWriteContent |= InstrumentContentTypes.SelfDiagnosis2Data;
                }

                if (audInstrument.Has(AudiologyFeature.SelfDiagnostics3))
                {
                    finalWriteContent |= InstrumentContentTypes.SelfDiagnosis2Data;
                    finalWriteContent |= InstrumentContentTypes.SelfDiagnosis3Data;
                }

                if (audInstrument.Has(AudiologyFeature.IndicatorsGeneration3))
                {
                    finalWriteContent |= InstrumentContentTypes.VoiceNotificationWaveData;
                }

                // The data log is always written on the Zenrovio path.
                finalWriteContent |= InstrumentContentTypes.AllDataLog;

                if (ProductFamilyExtensions.IsRomeOrNewer2_4GHZ(audInstrument.Definition.AudiologyInstrumentConfig.ProductFamily) && audInstrument.IsNFMITransmitter())
                {
                    finalWriteContent |= InstrumentContentTypes.BLEFeatureControl;
                }

                if (!CommunicationAgent.AidSupportsFWDefinitionFeature(side: Side, FirmwareDefinitionSupportedFeatures.WirelessE2EPeerAddressPublic))
                {
                    // Aids without public E2E peer address support do not get those blocks
                    // written.
                    finalWriteContent &= ~(InstrumentContentTypes.WirelessE2EPeerAddrPublic |
                                           InstrumentContentTypes.WirelessLinkedRemoteAddrPublic |
                                           InstrumentContentTypes.WirelessRxMulticastAddrPublic);
                }
                // Gains are set last, after the name and vent have been restored, so that the
                // captured write includes them.
                factorySettings.SetGainsAfterRestoringFactorySettings(audInstrument);

                IAudiologyInstrumentHandle instrumentHandle = instrument.HiaAudiologyInstrumentHandle;

                WriteTransactionInstructions writeInstructions = new WriteTransactionInstructions(Side, finalWriteContent, InstrumentWriteOptions.VolatileAndNonVolatile);

                IInstrumentWriteTransaction writeTransaction = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(instrumentHandle, writeInstructions);

                try
                {
                    // The pauses of 750 ms give about 2.25 s of pacing around the write.
                    Thread.Sleep(750);
                    CommunicationAgent.FireProgressEvent(new ProgressEventArgs(1, 75, Side));
                    progService.WriteTransaction(instrumentHandle, writeTransaction);
                    Thread.Sleep(750);
                    CommunicationAgent.FireProgressEvent(new ProgressEventArgs(2, 100, Side));
                    Thread.Sleep(750);
                }
                catch (Exception)
                {
                    // On failure, the model is rolled back to match the aid, and the exception is
                    // rethrown so the task fails.
                    instrument.FirmwareDefinitionSupport.RestoreInstrumentStateGivenFailedTransaction(instrumentHandle, writeTransaction);
                    throw;
                }
            }
            else
            {
                CommunicationAgent.FireProgressEvent(new ProgressEventArgs(0, 20, Side));

                instrument.FirmwareDefinitionSupport.RestoreFactorySettingsReadInExecute(CommunicationAgent, Side, ref _restoreFactorySettingsState, instrument);

                CommunicationAgent.FireProgressEvent(new ProgressEventArgs(1, 40, Side));
                instrument.FirmwareDefinitionSupport.RestoreFactorySettingsExecute(audInstrument, ref _restoreFactorySettingsState);

                if (_restoreFactorySettingsState.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter &&
                    _restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.SetToShipSettings)
                {
                    // A transmitter type that was captured is reapplied only at ship settings.
                    // When monaural fitting is enabled, it was captured as None.
                    audInstrument.CrosBiCrosDeviceType = _restoreFactorySettingsState.CrosBiCrosDeviceType;
                }

                CommunicationAgent.FireProgressEvent(new ProgressEventArgs(1, 60, Side));
                instrument.FirmwareDefinitionSupport.WriteRestoreFactorySettingsExecute(CommunicationAgent, Side, _restoreFactorySettingsState, instrument);

                instrument.FirmwareDefinitionSupport.RestoreFactorySettingsPost(audInstrument, ref _restoreFactorySettingsState);

                if (_restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.SetToShipSettings)
                {
                    //this will set the baby mda's contents with the correct fitting software values, it is an unfortunate need right now.
                    factorySettings.SetGainsAfterRestoringFactorySettings(audInstrument);
                }

                CommunicationAgent.FireProgressEvent(new ProgressEventArgs(1, 80, Side));
                instrument.FirmwareDefinitionSupport.WriteRestoreFactorySettingsPost(CommunicationAgent, Side, _restoreFactorySettingsState.defaultVoiceLanguagePosition, instrument, true);

                CommunicationAgent.FireProgressEvent(new ProgressEventArgs(2, 100, Side));

                // The firmware steps may have replaced the instrument, so the memories are
                // configured on the current instance.
                IAudiologyInstrument newAudInstrument = instrument.AudiologyInstrument;
                if (_restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.SetToShipSettings)
                {
                    ConfigureNonVisibleMemories(newAudInstrument, ref finalContentTypeMask);
                    ConfigureAutoStreamMemories(newAudInstrument, ref finalContentTypeMask);

                    if (hia.Has(AudiologyFeature.AutoAcclimatization))
                    {
                        finalContentTypeMask |= InstrumentContentTypes.AutoAcclimatizationLog;
                    }
                }
            }

            // The data log is cleared except on a receiver gain change, which keeps the log.
            if (hia.Has(AudiologyFeature.DataLogging) && _restoreFactorySettingsState.processType != RestoreFactorySettingsProcessType.ReceiverGainChange)
            {
                progService.ClearDataLog(Side, instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument);
            }

            if (hia.Has(AudiologyFeature.IndicatorsGeneration3))
            {
                finalContentTypeMask |= InstrumentContentTypes.IndicatorBlocks;
                finalContentTypeMask |= InstrumentContentTypes.ToneSpecifications;
                finalContentTypeMask |= InstrumentContentTypes.EnvelopeSpecifications;
            }

            //restore the rechargeable batter has been used variable
            audInstrument.RechargeableBatteryHasBeenUsed = _restoreFactorySettingsState.rechargeableBatteryHasBeenUsed;

            // Only a table that was captured and is non-empty is written back, which also adds
            // GlobalParameters to the write. On the Zenrovio path, PreProcess returned without
            // capturing anything, so the table is null here.
            if (_restoreFactorySettingsState.balanceControlTable != null && _restoreFactorySettingsState.balanceControlTable.Count > 0)
            {
                finalContentTypeMask |= InstrumentContentTypes.GlobalParameters;
                //restore the balance control table
                for (int balanceTableIndex = 0; balanceTableIndex < _restoreFactorySettingsState.balanceControlTable.Count; balanceTableIndex++)
                {
                    hia.SetParamValue(MemoryTypeID.GlobalParameters, ParamIdentifier.BalanceControl, balanceTableIndex,
                                      _restoreFactorySettingsState.balanceControlTable[balanceTableIndex]);
                }
            }

            //save restore factory settings beh;
           ((IFittingMdaV1)audInstrument.FittingMDA).AllowedToBeReadByAnyZenrovioInspire = _restoreFactorySettingsState.AllowedToBeReadByAnyZenrovioInspire;

            ((IFittingMdaV1)audInstrument.FittingMDA).CheckForFittingFormulaConflict = false; //switch off check for conflict between fitting formula and custom fitting formula

            //Restore first target flag
            if (audInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ApplyTargetMatchToMem6DuringFirstFit) && audInstrument.FittingMDA is IFittingMdaV2)
            {
                ((IFittingMdaV2)audInstrument.FittingMDA).FirstTargetMatchAppliedToMem6 = false;
            }

            //Only do this if the side was put through the "restore to ship settings"
            if (_restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.SetToShipSettings)
            {
                //reset AutoSleep even at ship settings.
                if (audInstrument.Adjustments["AutoSleepEnabled"] != null)
                {
                    IPositionAdjustment autoSleepEnabledAdjustment = (IPositionAdjustment)audInstrument.Adjustments["AutoSleepEnabled"];
                    //Disable (Position 0)
                    autoSleepEnabledAdjustment.Position = 0;
                }
            }

            //AutoFit Restore functions - restoring Fit Macro state and Fit Time in fsw mem.
            if (RestoreFactorySettingsProcessType.ReceiverGainChange == _restoreFactorySettingsState.processType)
            {
                if (audInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoFit))
                {
                    // The cast to Matrix makes == compare as Matrix. AutoFitHasRun stays true only
                    // when the session matrix matches the new one.
                    bool autofitRRisSame = _restoreFactorySettingsState.sessionMatrix != null &&
                                           (Matrix)_restoreFactorySettingsState.sessionMatrix == _restoreFactorySettingsState.newMatrix;
                    // Restore Fit Macro state if previously AutoFit RR was run for the same session matrix.
                    // Only applicable during RGC as in "Ship Settings" case, instrument will be left dirty/orange
                    ((IFittingMdaV1)audInstrument.FittingMDA).AutoFitHasRun = autofitRRisSame;
                }

                // Databasing Functionality
                if (audInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DatabasingPossible))
                {
                    // Restore Fit Time
                    ((IFittingMdaV1)audInstrument.FittingMDA).FitTime = DateTime.Now;
                    ((IFittingMdaV6)audInstrument.FittingMDA).ShouldShowExperienceManagerDialog = _restoreFactorySettingsState.shouldShowExperienceManagerDialog;
                }

                if (audInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorsGeneration3))
                {
                    foreach (var memoryIndicatorSettings in audInstrument.IndicatorMgr.Indicators
                                 .Where(x => x.Key.IsMemoryIndicator()))
                    {
                        ((IMemoryVoicePhraseAdjustment)memoryIndicatorSettings.Value.Frequency)
                            .SetDefaultIndicatorForMemoryCurrentEnvironment();
                    }
                }
            }

            if (audInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PC))
            {
                ((IFittingMdaV1)audInstrument.FittingMDA).ReceiverChangeInProgress = false;
            }

            IFittingMdaV6? ifmv6 = audInstrument.FittingMDA as IFittingMdaV6;
            if (ifmv6 != null)
            {
                // These in-progress flags are cleared so that the aid is no longer marked as being
                // mid-reset.
                ifmv6.IsResetSettingsInProgress = false;
            }
            // Q.13.0 - IMU
            if (audInstrument.Has(AudiologyFeature.HealthableStepCounter))
            {
                finalContentTypeMask |= InstrumentContentTypes.IMUFeatures;
                finalContentTypeMask |= InstrumentContentTypes.IMUBlocks;
            }

            // Bluetooth Streaming for Accessories
            if (audInstrument.Has(AudiologyFeature.BluetoothAccessories))
            {
                finalContentTypeMask |= InstrumentContentTypes.BluetoothStreamingAccessoryVCIndices;
                finalContentTypeMask |= InstrumentContentTypes.BluetoothStreamingAccessoryParameters;
                // Bond keys are written straight away with ForceAll, apart from the final write.
                ClearBondKeys(instrument, progService);
            }

            // Emergency Management
            if (audInstrument.Has(AudiologyFeature.FallManagement))
            {
                // Fall detection is switched off when the VoiceLanguage position is 0.
                if (((IPositionAdjustment)audInstrument.Adjustments["VoiceLanguage"]).Position == 0)
                {
                    ((IPositionAdjustment)hia.Adjustments["FallDetectionEnabled"]).Position =
                        0;
                }
                finalContentTypeMask |= InstrumentContentTypes.EmergencyManagement;
            }

            // ContextualUI
            if (audInstrument.Has(AudiologyFeature.ContextualUI))
            {
                finalContentTypeMask |= InstrumentContentTypes.ContextualUI;
            }

            if (audInstrument.Has(AudiologyFeature.GeneralQA) || isIMUAutoSleepWakeAdjustmentsSupported)
            {
                finalContentTypeMask |= InstrumentContentTypes.IMUAutoSleepWake;
            }

            if (ProductFamilyExtensions.IsRomeOrNewer2_4GHZ(audInstrument.Definition.AudiologyInstrumentConfig.ProductFamily))
            {
                //Stream Settign per Input
                finalContentTypeMask |= InstrumentContentTypes.StreamSettingsPerInputType;
            }

            //reset SwStandbyEnable
            if (hia.GetParamDefinition(MemoryTypeID.GlobalParameters, ParamIdentifier.SwStandbyEnable, 0) != null)
            {
                // The value 0 is written only when the firmware defines the parameter.
                hia.SetParamValue(MemoryTypeID.GlobalParameters, ParamIdentifier.SwStandbyEnable, 0);
            }

            if (audInstrument.Has(AudiologyFeature.OnDemandAdaptiveTuning))
            {
                finalContentTypeMask |= InstrumentContentTypes.AdaptiveTuningMemoryBlocks;
                finalContentTypeMask |= InstrumentContentTypes.OnDemandAdaptiveTuning_EventLog;
            }

            if (audInstrument.Has(AudiologyFeature.CustomTinnitusDataBlocks))
            {
                finalContentTypeMask |= InstrumentContentTypes.Tinnitus_CustomData;
            }

            // This last write sends every block gathered in finalContentTypeMask to volatile and
            // non-volatile memory together.
            WriteTransactionInstructions wri = new WriteTransactionInstructions(Side, finalContentTypeMask, InstrumentWriteOptions.VolatileAndNonVolatile);
            IInstrumentWriteTransaction trans = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(instrument.HiaAudiologyInstrumentHandle, wri);
            progService.WriteTransaction(instrument.HiaAudiologyInstrumentHandle, trans);
        }

        private void ConfigureNonVisibleMemories(IAudiologyInstrument audiologyInstrument, ref InstrumentContentTypes finalContentTypes)
        {
            var hia = audiologyInstrument as HIAInstrument;
            if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothStreaming) && hia != null)
            {
                // The order matters, because the temporary memory is copied, renamed and then
                // disabled.
                hia.CopyStarNormalToiOSTemporaryMemory();
                hia.SetIncludeCustomMemoryInRotationToDefault();
                hia.SetiOSTemporaryMemoryName();
                hia.DisableiOSTemporaryMemory();
                finalContentTypes |= InstrumentContentTypes.WirelessInformation1;
                finalContentTypes |= InstrumentContentTypes.WirelessInformation2;
                finalContentTypes |= InstrumentContentTypes.GlobalParameters;
            }
        }

        private void ConfigureAutoStreamMemories(IAudiologyInstrument audiologyInstrument, ref InstrumentContentTypes finalContentTypes)
        {
            var hia = audiologyInstrument as HIAInstrument;
            if (hia != null && audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothStreaming) && audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ExposeAutoStreamingMemory))
            {
                hia.SetiOSAutoStreamMemoryName();
                finalContentTypes |= InstrumentContentTypes.WirelessInformation1;
                finalContentTypes |= InstrumentContentTypes.WirelessInformation2;
            }
        }

        public override void PostProcessOnMainThread()
        {
            Instrument instrument = CommunicationAgent._instruments[Side];
            IAudiologyInstrument audInstrument = instrument.AudiologyInstrument;

            // After a receiver gain change on a Roxo aid, the aid stays muted. Every other case
            // unmutes it.
            if (RestoreFactorySettingsProcessType.ReceiverGainChange != _restoreFactorySettingsState.processType || !audInstrument.IsRoxo())
            {
                CommunicationAgent.GetFeatureCommandAgent(Side).Mute(false);
            }
        }

        /// <summary>
        /// This clears the Mandarin flag and resets the related noise-reduction and mic parameters
        /// to their firmware defaults in every memory and in the system parameters.
        /// </summary>
        private void ResetMandarinParametersForCustoms(IAudiologyInstrument ai)
        {
            IFittingMdaV2? ifmv2 = ai.FittingMDA as IFittingMdaV2;
            HIAInstrument hia = (HIAInstrument)ai;
            if (ifmv2 != null && ifmv2.MandarinParameters)
            {
                ifmv2.MandarinParameters = false;
                foreach (IMemory memory in ai.GetAllMemories())
                {
                    HIASingleMicNoiseReductionAdjustment? smNRAdj = memory.Adjustments["SingleMicNoiseReduction"] as HIASingleMicNoiseReductionAdjustment;

                    if (smNRAdj != null)
                    {
                        smNRAdj.RefreshTapersAndToolTips(true);
                        smNRAdj.SyncPositionWithParameters(false);
                        // The position is synced from the parameters and then set again
                        // internally, so the adjustment matches the new tapers.
                        smNRAdj.SetPositionInternally(smNRAdj.Position);
                    }
                    MemoryTypeID memoryId = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);
                    TryToResetParameterToDefault(hia, memoryId, ParamIdentifier.PulseNoiseManagerProc1NoiseReductionEnable, 0);
                    TryToResetParameterToDefault(hia, memoryId, ParamIdentifier.AdaptiveFilterReductionType, 0);
                    TryToResetParameterToDefault(hia, memoryId, ParamIdentifier.PulseNoiseManagerProc1AnalysisTime, 0);
                }

                TryToResetParameterToDefault(hia, MemoryTypeID.SystemParameters, ParamIdentifier.MicLocationsMain, 0);
                TryToResetParameterToDefault(hia, MemoryTypeID.SystemParameters, ParamIdentifier.MicLocationsSVALowRateAADP, 0);

                //reset SoftwareVAD
                TryToResetParameterToDefault(hia, MemoryTypeID.SystemParameters, ParamIdentifier.PulseNoiseManagerEnableInput, 0);
                // Channels 0 to 2 of PulseNoiseManagerEnableInput are reset one by one.
                TryToResetParameterToDefault(hia, MemoryTypeID.SystemParameters, ParamIdentifier.PulseNoiseManagerEnableInput, 1);
                TryToResetParameterToDefault(hia, MemoryTypeID.SystemParameters, ParamIdentifier.PulseNoiseManagerEnableInput, 2);
                TryToResetParameterToDefault(hia, MemoryTypeID.SystemParameters, ParamIdentifier.PulseNoiseManagerAdaptationSpeed, 0);
            }
        }

        //wrap funcation to find out if parameter has a default value to set it to default
        private void TryToResetParameterToDefault(HIAInstrument hia, MemoryTypeID memoryTypeID, ParamIdentifier paramIdentifier, int channel)
        {
            // A parameter that the firmware does not define is skipped without error.
            IParamDefinition paramDef = hia.GetParamDefinition(memoryTypeID, paramIdentifier, channel);
            if (paramDef != null)
            {
                hia.SetParamValue(memoryTypeID, paramIdentifier, channel, paramDef.Default);
            }
        }

        private void ClearBondKeys(Instrument instrument, IProgrammingService progService)
        {
            EngineeringInstrument engInstrument = (EngineeringInstrument)((HIAInstrument)instrument.AudiologyInstrument);

            FirmwareDataBuilder.EnablePrivateParameters(engInstrument.FirmwareData);
            foreach (var memId in new MemoryTypeID[] { MemoryTypeID.BLE_NVMBondKeys_Control_RO, MemoryTypeID.BLE_NVMBondKeys_Gateway_RO }) 
            {
                IMemoryBlockData memBlock = engInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(memId);
                var wordCount = memBlock.MemoryBlockSpecification.BufferLengthInWords;
                // The array has one 0xFF byte per word, and its length is passed as the size in
                // words.
                byte[] bytes = Enumerable.Repeat((byte)0xFF, wordCount).ToArray();
                memBlock.SetDataRange(startAddress: 0, byteArray: bytes, streamStartOffset: 0, sizeInWords: wordCount);
            }

            WriteTransactionInstructions writeInstructions = new WriteTransactionInstructions(this.Side,
                InstrumentContentTypes.BLEBondKeys,
                InstrumentWriteOptions.Volatile | InstrumentWriteOptions.NonVolatile | InstrumentWriteOptions.ForceAll);
            var writeTransaction = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(instrument.HiaAudiologyInstrumentHandle, writeInstructions);
            progService.WriteTransaction(instrument.HiaAudiologyInstrumentHandle, writeTransaction);
        }
    }
}
