using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.Communications.CatalogOverride;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class ConnectedInstrument : IConnectedAidWFAdapter, IReconnectDetector
    {
        #region Static Fields
        private static readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(ConnectedInstrument));

        private const string EnableLea2ConfigKey = "EnableLEA2";
        private const bool AlwaysEnableLea2 = true;

        public static Dictionary<InstrumentContentTypes, InstrumentContentTypes> BlocksReadToBlocksWeCanWrite = new Dictionary<InstrumentContentTypes, InstrumentContentTypes>
        {
            { InstrumentContentTypes.CriticalBlock_A, InstrumentContentTypes.InitialFittingParameters },
            { InstrumentContentTypes.CriticalBlock_A | InstrumentContentTypes.ReceiverLinearity, InstrumentContentTypes.InitialFittingParameters },
            { InstrumentContentTypes.TatraCriticalBlock_A, InstrumentContentTypes.InitialFittingParameters },
            { InstrumentContentTypes.TatraCriticalBlock_A | InstrumentContentTypes.FirmwareFeatureVersions, InstrumentContentTypes.InitialFittingParameters },
            { InstrumentContentTypes.VirtualMemoryRange01, InstrumentContentTypes.VirtualMemoryRange01Content },
            { InstrumentContentTypes.VirtualMemoryRange02, InstrumentContentTypes.VirtualMemoryRange02Content },
            { InstrumentContentTypes.VirtualMemoryRange03, InstrumentContentTypes.VirtualMemoryRange03Content },
            { InstrumentContentTypes.VirtualMemoryRangeIndicatorBlocks, InstrumentContentTypes.IndicatorBlocks | InstrumentContentTypes.AlgorithmControlArea_A },
            { InstrumentContentTypes.VoiceOCLNotificationDirectory, InstrumentContentTypes.VoiceNotificationDirectory | InstrumentContentTypes.OCLMaxThresholdParameters },
        };


        #endregion Static Fields

        #region Fields

        private readonly Side _side;
        public Side Side { get { return this._side; } }

        private readonly CommunicationsMgr _commMgr;

        private FittingCommunicationAgent _agent;

        private bool _ignoreFittingDataChangedEvents;

        #region Weak Events - Raised

        [WeakEvent("_WriteInProgressChanged")]
        public event WriteInProgressChangedEventHandler WriteInProgressChanged;
        private WeakMulticastDelegate<WriteInProgressChangedEventHandler> _WriteInProgressChanged;

        [WeakEvent("_LiveDisconnectedModeChanged")]
        public event LiveDisconnectedModeChangedEventHandler LiveDisconnectedModeChanged;
        private WeakMulticastDelegate<LiveDisconnectedModeChangedEventHandler> _LiveDisconnectedModeChanged;

        [WeakEvent("_HasPendingChangesToWriteChanged")]
        public event EventHandler HasPendingChangesToWriteChanged;
        private WeakMulticastDelegate<EventHandler> _HasPendingChangesToWriteChanged;

        [WeakEvent("_InitialReadCompleteChanged")]
        public event InitialReadCompleteChangedEventHandler InitialReadCompleteChanged;
        private WeakMulticastDelegate<InitialReadCompleteChangedEventHandler> _InitialReadCompleteChanged;

        #endregion Weak Events - Raised

        public event ReadCompleteChangedEventHandler ReadCompleteChanged;

        public event EventHandler IndicatorWriteTransactionInProgressChanged;

        private double _powerTimeConstantParameterValue = -1;
        private double _powerLimitParameterValue = -1;
        private readonly Object _reconnectLock = new Object();

        public bool CanStartFitting { get; set; }

        private void UpdateBlocksRead(InstrumentContentTypes allBlocksRead)
        {
            if (BlocksRead != allBlocksRead &&
                null != _agent)
            {
                _agent.SetBlocksRead(Side, allBlocksRead);

                if (null != _InitialReadCompleteChanged) { _InitialReadCompleteChanged.Invoke.Invoke(this._side); }
            }
        }

        #endregion Fields

        #region Construction

        internal ConnectedInstrument(Side side, CommunicationsMgr commMgr)
        {
            this._side = side;
            this._commMgr = commMgr;
        }

        #endregion Construction

        #region Methods

        #region Interface Methods

        public void ReadProgress(IInstrumentReadTransaction readTransaction)
        {
            if (Instrument == null)
            {
                return;
            }

            ProcessDataRead(readTransaction);

            if (IsCurrentlyConnectedInstrumentInFitting)
            {
                SaveReconnectState();
            }
        }

        public void AidIsReadyToFit()
        {
            if (Instrument == null)
            {
                return;
            }

            this.CanStartFitting = true;
            this._commMgr.CommActivityAdapter.UpdateCanStartFittingStatus(this.Side);
        }

        public void UpdateInstrumentConnectionStatus(InstrumentConnectionStatus instrumentConnectionStatus)
        {
            this.SetIsConnected(instrumentConnectionStatus == InstrumentConnectionStatus.Connected);
            if (this._IsConnected == false) { this.CanStartFitting = false; }

            String nodeAddress = string.Empty;
            if (this.Identity != null)
            {
                nodeAddress = ((IAudiologyIdentityMdaV1)this.Identity).SerialNumber;
            }

            this._commMgr.CommActivityAdapter.UpdateInstrumentConnectionStatus(Side, instrumentConnectionStatus, nodeAddress);
        }
        #endregion Interface Methods

        public void ClearCurrentInstrumentState()
        {
            this.IdentifyException = null;
            this._commMgr.CommunicationsUI.RemoveAidConnectedToSide(Side, this._commMgr);

            if (this._IsFittingPendingForIncompletelyReadInstrument)
            {
                TerminateFittingDueToIncompleteRead(true);
            }
        }

        public void IdentifyCompleted(bool isReconnect)
        {
            if (!isReconnect)
            {
                if (this._liveInstrumentInFitting != null)
                {
                    this._commMgr.InstrumentTransitionWhileInFitting(this.Side, InstrumentTransitionState.DifferentAidConnected);
                    this.SetLiveDisconnectedMode(true);
                }

                UpdateBlocksRead(InstrumentContentTypes.FittingMda);
                try
                {
                    CreateInstrument();
                }
                catch (UnrecognizedCircuitException e)
                {
                    HandleIdentifyError(new AidNeedsNewVersionOfInspireException(Side,Zenrovio.Hia.Audiology.Communications.ProgrammerHandleParser.ParseHandle( _commMgr.ProgrammerHandle, false), e));
                    return;
                }
            }
            this.IdentifyException = null;
        }

        private void CreateInstrument()
        {
            if (null != this._agent)
            {
                try
                {
                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Creating instrument from read, Side=" + this.Side);
                    this._agent.CreateInstrument(this._side);
                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Instrument creation finished");
                }
                catch (CommunicationsException ex)
                {
                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info(ex.Message);
                    TerminateFittingDueToIncompleteRead(false);
                }
            }

            var audiologyInstrument = Instrument;
            audiologyInstrument?.CorrectAutoFitHasRunFlag();
        }

        private void ProcessDataRead(IInstrumentReadTransaction readTransaction)
        {
            if ((null != this._agent) && (readTransaction.Instructions.ProgrammerHandle == this._agent.ProgrammerHandle))
            {
                // Keep track of the entire block(s) we've read.
                InstrumentContentTypes blocksReadInTransaction = readTransaction.Instructions.ContentTypes;

                //Ensure that we upgrade critical blocks to ones that we can write to.
                foreach (KeyValuePair<InstrumentContentTypes, InstrumentContentTypes> pair in BlocksReadToBlocksWeCanWrite)
                {
                    if (blocksReadInTransaction.ContainsContent(pair.Key))
                    {
                        blocksReadInTransaction &= ~pair.Key;
                        blocksReadInTransaction |= pair.Value;
                    }
                }

                if (this.InstrumentConfig.Firmware == Zenrovio.Hia.Audiology.Definition.Firmware.Utica1_2 && blocksReadInTransaction.ContainsContent(InstrumentContentTypes.SelfDiagnosisData))
                {
                    blocksReadInTransaction |= InstrumentContentTypes.FollowUpTimeData;
                }

                if (!this.InstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily() || this.InstrumentConfig.ProductFamily.IsLivioLiteProductFamily())
                {
                    if (blocksReadInTransaction.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03Content))
                    {
                        blocksReadInTransaction |= InstrumentContentTypes.AutoStreamingMemoryBank;
                    }
                }
                try
                {
                    this._ignoreFittingDataChangedEvents = true;

                    OnBeforeApplyReadTransaction();

                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Applying Read Transaction: " + blocksReadInTransaction);

                    if (null != this._agent)
                    {
                        this._agent.ApplyReadTransaction(readTransaction, true);
                    }

                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Done Applying Read Transaction");

                    // Ensure that the aid somehow didn't get in an unusual Voice Language position.  It is *supposed* to always boot
                    //  with a voice language position of 0, 1, 2, or 3.  This is taken care of via the Fitting software elsewhere,
                    //  but using another fitting software or setting the position from the hardware programmer when though the FS
                    //  will not properly take care of it.  So we explicitly need to overwrite it,
                    if ((InstrumentContentTypes.GlobalParameters & blocksReadInTransaction) == InstrumentContentTypes.GlobalParameters)
                    {
                        IAdjustment vla = this.Instrument?.Adjustments["VoiceLanguage"];
                        if (null != vla && null != this._agent)
                        {
                            this._agent.SetVoiceLanguageInEEPROM(Side, ((IPositionAdjustment)vla).Position);
                        }
                    }

                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Debug("Read block=" + blocksReadInTransaction + ", Side=" + Side);
                    UpdateBlocksRead(BlocksRead | blocksReadInTransaction);
                }
                catch (ToneSequenceMapDataNotFoundException ex)
                {
                    this._commMgr.HandleExceptionIfNeeded(Side, ex.Message, ex);
                    this._commMgr.TerminateFitting(Side.Binaural, false);
                    this._commMgr.Reset();
                }
                finally
                {
                    OnAfterApplyReadTransaction();

                    this._ignoreFittingDataChangedEvents = false;
                }
            }
        }

        void OnBeforeApplyReadTransaction()
        {
            if (BeforeApplyReadTransaction != null)
                BeforeApplyReadTransaction(Side, EventArgs.Empty);
        }

        public event EventHandler BeforeApplyReadTransaction;

        void OnAfterApplyReadTransaction()
        {
            if (AfterApplyReadTransaction != null)
                AfterApplyReadTransaction(Side, EventArgs.Empty);
        }

        public event EventHandler AfterApplyReadTransaction;

        #region Finish read/Pend writes to on Demand ?

        public void ReadFinished()
        {
            if (Instrument == null)
            {
                return;
            }

            // BUG 96206 - Allow user to continue fitting with limited view of Wireless instruments on EMR Day
            //  Basically we finish the read operation
            IsInstrumentCompletelyRead = true;
            this._IsFittingPendingForIncompletelyReadInstrument = false;      // AIRS (96206/128719/128720)
            IsReadComplete = true;

            if (null != this.ReadCompleteChanged)
            {
                this.ReadCompleteChanged(this._side);
            }
            // notify the IFittingAgentEvents listeners that the a CAN Start Fitting Changed event has occurred
            this._commMgr.CommActivityAdapter.UpdateCanStartFittingStatus(this.Side);

            RegisterInstrumentBeingRead();

            ValidateREM2ccDataIfApplicable();

            InstrumentContentTypes blockMission = InstrumentContentTypes.AllFittingData;

            // because the headend of the VCO feature requires knowing all available memories, we need to
            //  make whatever False Memory correction we are about to do AFTER the entire instrument is read
            //  (since the all memories are read sequentially).  This necessitated moving the False Memory
            //  fix from the ProcessDataRead method to the ReadFinished method.
            InstrumentContentTypes falseMemoryCorrectionBlocks = FixAidCorruption();
            if (InstrumentContentTypes.None != falseMemoryCorrectionBlocks)
            {
                blockMission |= falseMemoryCorrectionBlocks;
            }
            if ((this._agent != null) && this._agent.AidSupportsFWDefinitionFeature(this._side, FirmwareDefinitionSupportedFeatures.FastOCLTimeConstant))
            {
                blockMission |= ApplyFastOCLTimeConstantCorrection();
            }
            if (this._agent?.AudiologyInstrument(this.Side).Definition.SupportsAudiologyFeature(AudiologyFeature.Piccolo_Feature_PiccoloNewCalCommands) == true)
            {
                blockMission |= InstrumentContentTypes.PolyphonicIndicators | InstrumentContentTypes.VoiceNotificationWaveData;
            }

            blockMission |= ResetReminderDateInterval();
            blockMission |= this.ResetAidToSlowInputLevelTimeConstants();

            // Workaround to force workflows on gen1
            if (this.Instrument != null)
            {
                this.Instrument.Side = this.Instrument.Side;
            }

            // update Mandarin parameters after reading the aid if mandarin is requested and ZSeries or above
            InstrumentContentTypes updatedBlocks = UseMandarinParametersInZSeriesAndNewer(this.Instrument);
            if (updatedBlocks != InstrumentContentTypes.None)
            {
                blockMission |= updatedBlocks;
            }

            this.CaptureAndWriteTransaction(InstrumentWriteOptions.VolatileAndNonVolatile, blockMission);

            // Fix up Lister Voices if Pair Index is incorrect.
            if(this.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsLionProductFamily())
            {
                this._agent?.CheckAndFixInvalidBLEPairs(this._side);
            }  
            if (this.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsOtterProductFamily())
            {
                this._agent?.ApplyFieldFixesRequiringRawMemoryWrites(this._side);
            }

            //Known issues related with incorrect values of Nuance stream volume settings param 
            var engineeringInstrument = (EngineeringInstrument)(HIAInstrument)this.Instrument;
            if (this.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless_Aid_Device_Specific_Stream_Audio_Profiles))
            {
                if (engineeringInstrument.FirmwareData.FirmwareConfig.IsRomeFaradayFWconfig() ||
                    engineeringInstrument.FirmwareData.FirmwareConfig.IsRomeHopperFWconfig())
                {
                    this.FixNuanceStreamVolumeValues(engineeringInstrument);
                }
            }

            UpdateLEA2EnabledIfRequired();
            UpdateAutoOnOffIfRequired();

            if (this.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ() &&
                    this.Instrument.IsNFMITransmitter())
            {
                FixTransmitterParameters(engineeringInstrument);
            }
        }

        private void UpdateAutoOnOffIfRequired()
        {
            Instrument instrument = this._agent.GetInstrument(this.Side);
            HIAInstrument hiaInstrument = (HIAInstrument)instrument.AudiologyInstrument;
            var autoSleepEnabledAdjustment = hiaInstrument.Adjustments["AutoSleepEnabled"];
            if (autoSleepEnabledAdjustment != null)
            {
                ((IPositionAdjustment)autoSleepEnabledAdjustment).Position = 0;
                return;
            }
            bool autoSleepEnabledParameterExists = hiaInstrument.EngineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.IntensiveCare_Very_Private,
                ParamIdentifier.AutoSleep_Enabled, 0);
            if (autoSleepEnabledParameterExists && !hiaInstrument.Has(AudiologyFeature.Owen_IMU_Sleep_Default_Value_Is_True))
            {
                try
                {
                    IProgrammingService programmingService = this._agent.GetInitializedProgrammingService();
                    var instrumentProgrammerHandle = instrument.HiaAudiologyInstrumentHandle;
                    var readInstructions = new ReadTransactionInstructions(this.Side, InstrumentContentTypes.IMUAutoSleepWake,
                        true);
                    var readTransaction = this._agent.ReadTransaction(readInstructions);
                    this._agent.ApplyReadTransaction(readTransaction);
                    var paramAutoSleepValue = hiaInstrument.GetParamValue(MemoryTypeID.IntensiveCare_Very_Private,
                        ParamIdentifier.AutoSleep_Enabled, 0);
                    var paramAutoWakeValue = hiaInstrument.GetParamValue(MemoryTypeID.IntensiveCare_Very_Private,
                        ParamIdentifier.AutoWake_Enabled, 0);
                    if (paramAutoSleepValue == 0 && paramAutoWakeValue == 0)
                    {
                        _log.Info(
                            FormattableString.Invariant($"AutoSleep_Enabled and AutoWake_Enabled are already set to false for side {this.Side}, no action required."));
                        return;
                    }
                    _log.Info(FormattableString.Invariant($"Setting AutoSleep_Enabled and AutoWake_Enabled to false for side {this.Side}."));
                    hiaInstrument.SetParamValue(MemoryTypeID.IntensiveCare_Very_Private,
                        ParamIdentifier.AutoSleep_Enabled, 0);
                    hiaInstrument.SetParamValue(MemoryTypeID.IntensiveCare_Very_Private,
                        ParamIdentifier.AutoWake_Enabled, 0);


                    var writeInstructions = new WriteTransactionInstructions(Side,
                        InstrumentContentTypes.IMUAutoSleepWake, InstrumentWriteOptions.VolatileAndNonVolatile);
                    var writeTransaction =
                        instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(instrumentProgrammerHandle,
                            writeInstructions);
                    programmingService.WriteTransaction(instrumentProgrammerHandle, writeTransaction);
                }
                catch (Exception ex)
                {
                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType())
                        .Info("Exception in UpdateAutoOnOffIfRequired: ", ex);
                }
            }
        }

        private void UpdateLEA2EnabledIfRequired()
        {
            Instrument instrument = this._agent.GetInstrument(this.Side);
            HIAInstrument hiaInstrument = (HIAInstrument)instrument.AudiologyInstrument;
            EngineeringInstrument engInstrument = (EngineeringInstrument)(HIAInstrument)instrument.AudiologyInstrument;
            IFirmwareData fwData = engInstrument.FirmwareData;

            // We made this change to Rome Faraday builds only
            // We do not want this action to happen on other non-RC based products.

            FirmwareConfig romeHopperConfig = new FirmwareConfig((int)ProductFamily.Rome2400,
                                                                 (int)ProductPlatform.HopperV6,
                                                                 (int)FirmwareFunction.Production,
                                                                 (int)FirmwareCustomerRestrictions.Empty)
            { FittingCompatibleVersion = (int)FittingCompatibleVersion.Version2 };

            FirmwareConfig romeKingfisherConfig = new FirmwareConfig((int) ProductFamily.Rome2400,
                                                             (int) ProductPlatform.Kingfisher,
                                                             (int) FirmwareFunction.Production,
                                                             (int) FirmwareCustomerRestrictions.Empty)
            { FittingCompatibleVersion = (int)FittingCompatibleVersion.Version2 };

            FirmwareConfig rosalieConfig = new FirmwareConfig((int)ProductFamily.Rosalie,
                                                              (int)ProductPlatform.ZorroZ3,
                                                              (int)FirmwareFunction.Production,
                                                              (int)FirmwareCustomerRestrictions.Empty)
            { FittingCompatibleVersion = (int)FittingCompatibleVersion.Version2 };
            if (!(engInstrument.FirmwareData.FirmwareConfig.PlatformEqual(rosalieConfig) && engInstrument.FirmwareData.FirmwareConfig >= rosalieConfig))
            {
                if (!(engInstrument.FirmwareData.FirmwareConfig.PlatformEqual(romeKingfisherConfig) && engInstrument.FirmwareData.FirmwareConfig >= romeKingfisherConfig))
                {
                    if (!(engInstrument.FirmwareData.FirmwareConfig.PlatformEqual(romeHopperConfig) && engInstrument.FirmwareData.FirmwareConfig >= romeHopperConfig))
                    {
                        _log.Info($"Side {this.Side} will not have LEA2_Enable modified, the aid is not running Utica firmware.");
                        return;
                    }
                }
            }

            try
            {
                IProgrammingService programmingService = this._agent.GetInitializedProgrammingService();
                IAudiologyInstrumentHandle instrumentProgrammerHandle = instrument.HiaAudiologyInstrumentHandle;

                if (this._agent?.AudiologyInstrument(this.Side).Definition.SupportsAudiologyFeature(AudiologyFeature.RSL10_Supports_BT_over_BLE) != true)
                {
                    _log.Info($"Side {this.Side} will not have LEA2_Enable modified, the aid does not support BLE over the RSL10.");
                    return;
                }

                if (!instrument.AudiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
                {
                    _log.Info($"Side {this.Side} will not have LEA2_Enable modified, the aid is not a Rome or newer product family that supports BLE.");
                    return;
                }

#if !RELEASE
                if(Version.Parse(engInstrument.FirmwareVersionInfo).CompareTo(Version.Parse("4.3.14")) >= 0)
                {
                    instrument.SetFittingAppProperty(EnableLea2ConfigKey, AlwaysEnableLea2.ToString());
                    _log.Info($"Using temporary fix for LEA2 and writing the Enable LA2 key as $EnabledLE2={AlwaysEnableLea2}");
                    return;
                }
#endif

                var readInstructions = new ReadTransactionInstructions(this.Side, InstrumentContentTypes.BLEFeatureControl, true);
                var readTransaction = this._agent.ReadTransaction(readInstructions);
                this._agent.ApplyReadTransaction(readTransaction);

                bool currentLea2EnabledValueLeft = hiaInstrument.GetParamValue(MemoryTypeID.PrivateMemoryRange08,
                    ParamIdentifier.BLE_LEA_LEA2_Enabled, 0) == 1.0;

                bool currentPhoneCallValueLeft = hiaInstrument.GetParamValue(MemoryTypeID.PrivateMemoryRange08,
                    ParamIdentifier.BLE_VoIP_HAMicInPhoneCall_Enable, 0) == 1.0;

                bool currentLea2EnabledValueRight = hiaInstrument.GetParamValue(MemoryTypeID.PrivateMemoryRange09,
                    ParamIdentifier.BLE_LEA_LEA2_Enabled, 0) == 1.0;

                bool currentPhoneCallValueRight = hiaInstrument.GetParamValue(MemoryTypeID.PrivateMemoryRange09,
                    ParamIdentifier.BLE_VoIP_HAMicInPhoneCall_Enable, 0) == 1.0;

                currentLea2EnabledValueLeft = currentLea2EnabledValueLeft && currentLea2EnabledValueRight;
                currentPhoneCallValueLeft = currentPhoneCallValueLeft && currentPhoneCallValueRight;

                if (!(currentLea2EnabledValueLeft && currentPhoneCallValueLeft))
                {
                    _log.Info($"Setting LEA2_Enable and HAMic_InPhoneCall_Enable to true for side {this.Side}");
                }
                else
                {
                    _log.Info($"LEA2_Enable and HAMic_InPhoneCall_Enable are already set to true for side {this.Side}, no action required.");
                    return;
                }

                hiaInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange08, ParamIdentifier.BLE_LEA_LEA2_Enabled, 1.0);
                hiaInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange08, ParamIdentifier.BLE_VoIP_HAMicInPhoneCall_Enable, 1.0);

                hiaInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange09, ParamIdentifier.BLE_LEA_LEA2_Enabled, 1.0);
                hiaInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange09, ParamIdentifier.BLE_VoIP_HAMicInPhoneCall_Enable, 1.0);

                InstrumentWriteOptions writeOptions = InstrumentWriteOptions.VolatileAndNonVolatile;
                WriteTransactionInstructions writeInstructions =
                    new WriteTransactionInstructions(this.Side, InstrumentContentTypes.BLEFeatureControl, writeOptions);
                IInstrumentWriteTransaction writeTransaction = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(
                    instrumentProgrammerHandle, writeInstructions);
                programmingService.WriteTransaction(instrumentProgrammerHandle, writeTransaction);
            }
            catch (Exception ex)
            {
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Exception in UpdateLEA2EnabledIfRequired: ", ex);
            }
        }

        private void FixTransmitterParameters(EngineeringInstrument engineeringInstrument)
        {
            Instrument instrument = this._agent.GetInstrument(this.Side);
            HIAInstrument hiaInstrument = (HIAInstrument)instrument.AudiologyInstrument;

            try
            {
                var contentTypes = InstrumentContentTypes.BLEFeatureControl;
                ReadTransactionInstructions readInstructions = new ReadTransactionInstructions(
                    this.Side, contentTypes, true);
                IInstrumentReadTransaction readTransaction = this._agent.ReadTransaction(readInstructions);
                this._agent.ApplyReadTransaction(readTransaction);

                engineeringInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange08,
                    ParamIdentifier.NFMITX_mode, 0);
                engineeringInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange08,
                    ParamIdentifier.BLE_LEA_LEA2_Enabled, 0);
                engineeringInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange08,
                    ParamIdentifier.BLE_LEA_Audio_Gain_dB, 0);
                engineeringInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange09,
                     ParamIdentifier.NFMITX_mode, 0);
                engineeringInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange09,
                    ParamIdentifier.BLE_LEA_LEA2_Enabled, 0);
                engineeringInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange09,
                    ParamIdentifier.BLE_LEA_Audio_Gain_dB, 0);

                InstrumentWriteOptions writeOptions = InstrumentWriteOptions.VolatileAndNonVolatile;
                WriteTransactionInstructions writeInstructions =
                    new WriteTransactionInstructions(this.Side, contentTypes, writeOptions);
                IAudiologyInstrumentHandle instrumentProgrammerHandle = instrument.HiaAudiologyInstrumentHandle;
                IProgrammingService programmingService = this._agent.GetInitializedProgrammingService();
                IInstrumentWriteTransaction writeTransaction = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(instrumentProgrammerHandle, writeInstructions);
                programmingService.WriteTransaction(instrumentProgrammerHandle, writeTransaction);
            }
            catch (Exception ex)
            {
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Exception in FixTransmitterParameters: ", ex);
            }
        }

        //As known Transmitter could publish incorrect default values for Nuance stream volume values belongs to the same full scale volume group in read only blocks by some reason
        //WI142116 -UWP Book - Output -3 or 0 dB
        private void FixNuanceStreamVolumeValues(EngineeringInstrument engineeringInstrument)
        {
            Instrument instrument = _agent.GetInstrument(Side);
            HIAInstrument hiaInstrument = (HIAInstrument)instrument.AudiologyInstrument;
            var privateAccessEnabled = hiaInstrument.PrivateFirmwareAccessEnabled;
            hiaInstrument.PrivateFirmwareAccessEnabled = true;
            try
            {
                InstrumentContentTypes blockRequest = InstrumentContentTypes.BluetoothStreamingAccessoryVCIndices;
                blockRequest |= InstrumentContentTypes.SystemPrivateParameters;
                ReadTransactionInstructions readInstructions = new ReadTransactionInstructions(
                    Side, blockRequest, true);
                IInstrumentReadTransaction readTransaction = _agent.ReadTransaction(readInstructions);
                _agent.ApplyReadTransaction(readTransaction);

                engineeringInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange01, ParamIdentifier.DPIO_Default_Audio_Outputs, 12, 29);
                engineeringInstrument.SetParamValue(MemoryTypeID.PrivateMemoryRange01, ParamIdentifier.DPIO_Default_Audio_Outputs, 13, 29);
                engineeringInstrument.SetParamValue(MemoryTypeID.DigitalProgram_Private, ParamIdentifier.Wireless_Aid_VC_To_Stream, 12, 12);
                engineeringInstrument.SetParamValue(MemoryTypeID.DigitalProgram_Private, ParamIdentifier.Wireless_Aid_VC_To_Stream, 13, 12);
                engineeringInstrument.SetParamValue(MemoryTypeID.DigitalProgram_Private, ParamIdentifier.Wireless_Aid_VC_Stream_Interaction, 12, 41);
                engineeringInstrument.SetParamValue(MemoryTypeID.DigitalProgram_Private, ParamIdentifier.Wireless_Aid_VC_Stream_Interaction, 13, 41);

                InstrumentWriteOptions writeOptions = InstrumentWriteOptions.VolatileAndNonVolatile;
                WriteTransactionInstructions writeInstructions =
                    new WriteTransactionInstructions(Side, blockRequest, writeOptions);
                IAudiologyInstrumentHandle instrumentProgrammerHandle = instrument.HiaAudiologyInstrumentHandle;
                IProgrammingService programmingService = _agent.GetInitializedProgrammingService();
                IInstrumentWriteTransaction writeTransaction = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(instrumentProgrammerHandle, writeInstructions);
                programmingService.WriteTransaction(instrumentProgrammerHandle, writeTransaction);
            }
            catch (Exception ex)
            {
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).Info("Exception in FixNuanceStreamVolumeValues: ", ex);
            }
            finally
            {
                hiaInstrument.PrivateFirmwareAccessEnabled = privateAccessEnabled;
            }
        }

        private void RegisterInstrumentBeingRead()
        {
            if (null != this._agent &&
                null != this._agent.GetAudiologyInstrument(this.Side)) // nothing is done with the AudiologyInstrument, but checking whether it's null is a valid reason
            {
                AudiologyInstrumentConfig AIC = this._agent.GetAudiologyInstrument(this.Side).Definition.AudiologyInstrumentConfig;
                int inspireCatalogID = CatalogService.Default.CatalogList.First(c => c.IsInspireCatalogID).CatalogID;

                ProductSelectionManager.RegisterInstrumentBeingReadOrOpened(AIC, inspireCatalogID, this._agent.GetAudiologyInstrument(this.Side).GetFirmwareVersion());
            }
        }

        private void ValidateREM2ccDataIfApplicable()
        {
            if (this._agent != null)
            {
                try
                {
                    this._agent.ValidateREM2ccDataIfApplicable(this.Side);
                }
                catch (CommunicationsException ex)
                {
                    this._commMgr.HandleExceptionIfNeeded(this.Side, ex.Message, ex);
                }
            }
        }

        //Corresponds to bugs:
        //3055
        //6328
        //139195
        //158500
        private InstrumentContentTypes FixAidCorruption()
        {
            bool wereMemoriesCorrupted = false;
            try
            {
                if (Instrument == null) return InstrumentContentTypes.None;

                wereMemoriesCorrupted = Instrument.FixAid();

            }
            catch (Exception e)
            {
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info(@"FixAidCorruption() exception 1:
" + e.StackTrace);
                String message;
                switch (Side)
                {
                    case Side.Left:
                        message = AudiologyTranslator.GetString(AudiologyStringKeys.FalseMemoryErrorSingleLeft);
                        break;
                    case Side.Right:
                        message = AudiologyTranslator.GetString(AudiologyStringKeys.FalseMemoryErrorSingleRight);
                        break;
                    default:
                        message = AudiologyTranslator.GetString(AudiologyStringKeys.FalseMemoryErrorDual);
                        break;
                }
                try
                {
                    _commMgr.MessageUI.GetUIObject(message, "An Error Occurred While Reading the Instrument",
                        MessageButtons.OK, MessageIcon.None).Show();
                }
                catch (Exception ex)
                {
                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info(@"FixAidCorruption() exception 2:
" + ex.StackTrace);
                    throw;
                }
            }

            if (wereMemoriesCorrupted)
            {
                InstrumentContentTypes blocksToCorrect = InstrumentContentTypes.GlobalParameters;

                foreach (IMemory memory in Instrument.Memories)
                {
                    switch (memory.MemoryIndex)
                    {
                        case (int)MemoryType.Memory2:
                            blocksToCorrect |= InstrumentContentTypes.Memory2Parameters;
                            break;
                        case (int)MemoryType.Memory3:
                            blocksToCorrect |= InstrumentContentTypes.Memory3Parameters;
                            break;
                        case (int)MemoryType.Memory4:
                            blocksToCorrect |= InstrumentContentTypes.Memory4Parameters;
                            break;
                        case (int)MemoryType.Memory5:
                            blocksToCorrect |= InstrumentContentTypes.Memory5Parameters;
                            break;
                        case (int)MemoryType.Memory6:
                            blocksToCorrect |= InstrumentContentTypes.Memory6Parameters;
                            break;
                    }
                }

                return blocksToCorrect;
            }
            else
                return InstrumentContentTypes.None;
        }

        private InstrumentContentTypes UseMandarinParametersInZSeriesAndNewer(IAudiologyInstrument ai)
        {
            var blocksWorthWriting = InstrumentContentTypes.None;

            if (ai.NeedToUpdateMandarinParametersInZSeriesAndNewer())
            {
                _agent.SetMandarinParameters(this._agent, _side);

                foreach (IMemory memory in Instrument.GetAllMemories())
                {
                    switch (memory.MemoryIndex)
                    {
                        case (int)MemoryType.Memory1:
                            blocksWorthWriting |= InstrumentContentTypes.Memory1Parameters;
                            break;
                        case (int)MemoryType.Memory2:
                            blocksWorthWriting |= InstrumentContentTypes.Memory2Parameters;
                            break;
                        case (int)MemoryType.Memory3:
                            blocksWorthWriting |= InstrumentContentTypes.Memory3Parameters;
                            break;
                        case (int)MemoryType.Memory4:
                            blocksWorthWriting |= InstrumentContentTypes.Memory4Parameters;
                            break;
                        case (int)MemoryType.Memory5:
                            blocksWorthWriting |= InstrumentContentTypes.Memory5Parameters;
                            break;
                        case (int)MemoryType.Memory6:
                            blocksWorthWriting |= InstrumentContentTypes.Memory6Parameters;
                            break;
                    }
                }
                blocksWorthWriting |= InstrumentContentTypes.SystemPrivateParameters;
                blocksWorthWriting |= InstrumentContentTypes.FittingMda;

                // Write over the active memory block to make sure that the Mandarin param gets updated.
                blocksWorthWriting |= InstrumentContentTypes.ActiveMemory;
            }

            return blocksWorthWriting;
        }

        private InstrumentContentTypes ApplyFastOCLTimeConstantCorrection()
        {
            InstrumentContentTypes blocksWorthWriting = InstrumentContentTypes.None;
            if (null != this._agent)
            {
                this._agent.ApplyFastOCLTimeConstantCorrection(this._side);
                blocksWorthWriting = InstrumentContentTypes.GlobalParameters;
            }
            return blocksWorthWriting;
        }

        private InstrumentContentTypes ResetReminderDateInterval()
        {
            InstrumentContentTypes result = InstrumentContentTypes.None;
            IAudiologyInstrument audiologyInstrument = this.Instrument;
            if (null != audiologyInstrument)
            {
                IAdjustment reminderDateAdj = audiologyInstrument.Adjustments["ReminderDateInterval"];
                if (null != reminderDateAdj && reminderDateAdj.Enabled && ((IPositionAdjustment)reminderDateAdj).Position != 0)
                {
                    ((IPositionAdjustment)reminderDateAdj).Position = 0; // Change the follow up to NONE whenever a user creates a fitting
                    result = InstrumentContentTypes.GlobalParameters | InstrumentContentTypes.FollowUpTimeData;
                }
            }
            return result;
        }

        private InstrumentContentTypes ResetAidToSlowInputLevelTimeConstants(bool tolerateException = false)
        {
            var contentsToWrite = InstrumentContentTypes.None;

            if (this._agent != null)
            {
                var agentSupportsRarelyChangingBootAssumptions = false;
                try
                {
                    agentSupportsRarelyChangingBootAssumptions = this._agent.AidSupportsFWDefinitionFeature(this._side, FirmwareDefinitionSupportedFeatures.SoundCalibrationTimeConstants);
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format(CultureInfo.InvariantCulture, "Caught exception in old hack for Bug 164316 after an FFU with tolerate flag: {0}, ex: {1}", tolerateException, ex.Message), ex);
                    if (tolerateException)
                    {
                        return contentsToWrite;
                    }
                    else
                    {
                        throw ex;
                    }
                }

                // Begin Workaround for Bug 164316 - Aid FFU results in aid showing normal time constants instead of slow time constants
                if (agentSupportsRarelyChangingBootAssumptions)
                {
                    this._agent.SetSoundCalibrationInputLevelTimeConstants(this._side, SoundCalibrationInputLevelTimeConstants.Slow);
                    contentsToWrite = InstrumentContentTypes.CalibrationModeControl;
                }
            }
            // End Workaround 

            return contentsToWrite;
        }


        #endregion

        #region Programmer Command Error Handling

        public Exception IdentifyException { get; private set; }

        public void HandleIdentifyError(Exception exception)
        {
            IdentifyException = exception;

            if (IsInLiveFitting)
            {
                SetLiveDisconnectedMode(true);
            }

            DisplayReadErrors();
        }

        internal void DisplayReadErrors()
        {
            _commMgr.CommunicationsUI.HideFittingWaitDialog();
            if (IdentifyException != null)
            {
                _commMgr.HandleExceptionIfNeeded(_side, IdentifyException.Message, IdentifyException);
            }
        }
        #endregion Programmer Command Error Handling

        #region Pend writes to on Demand?

        private bool _hasPendingChangesToWrite;
        public bool HasPendingChangesToWrite
        {
            get { return this._hasPendingChangesToWrite; }
            private set
            {
                if (this._hasPendingChangesToWrite != value)
                {
                    this._hasPendingChangesToWrite = value;
                    if (this._HasPendingChangesToWriteChanged != null)
                    {
                        this._HasPendingChangesToWriteChanged.Invoke.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        private void liveInstrumentInFitting_MemoryEnableGATTRefresh(object sender, EventArgs e)
        {
            this.HandleMemoryEnableGATTRefresh(sender as IMemory);
        }

        private void HandleMemoryEnableGATTRefresh(IMemory memory)
       {
           // No data so don't need to push updates to the aid
           if (this._inLiveDisconnectedMode)
           {
               return;
           }

           if (Instrument == null)
           {
               this._commMgr.ForceLiveDisconnectedMode((Side)this._side);
           }
           else
           {
               this.GATTMemoryEnableTransaction(memory);
           }
       }

        private void GATTMemoryEnableTransaction(IMemory memory)
        {

            this._agent.BeginGATTUpdateMemoryEnable(memory.Enabled, memory.MemoryIndex, memory.ParentInstrument.Side, this.GATTMemoryEnableAsyncCallback, null);
        }

        private void GATTMemoryEnableAsyncCallback(IAsyncResult asyncResult)
        {
            IBeginInvoke beginInvoke = this._commMgr.BeginInvoke;
            if (beginInvoke == null)
            {
                return;
            }
            else if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<IAsyncResult>(this.GATTMemoryEnableAsyncCallback), asyncResult);
            }
            else
            {
                try
                {
                    if (this._agent != null)
                    {
                        this._agent.EndGATTUpdateMemoryEnable(asyncResult);
                    }
                }
                catch (Exception ex)
                {
                    if (ex is CommunicationsException || ex is OperationAbortedException)
                    {
                        this._commMgr.HandleExceptionIfNeeded(this._side, ex);
                    }
                }
            }
        }

        private void liveInstrumentInFitting_VCLevelGATTRefresh(object sender, HAVolumeControlChangeEventArgs e)
        {
            IAudiologyInstrument instrument = sender as IAudiologyInstrument;
            if (instrument == null)
            {
                return;
            }

            this.HandleVCLevelGATTRefresh(e.NewValue, instrument.Side);
        }

        private void HandleVCLevelGATTRefresh(int level, Side side)
        {
            // No data so don't need to push updates to the aid
            if (this._inLiveDisconnectedMode)
            {
                return;
            }

            if (Instrument == null)
            {
                this._commMgr.ForceLiveDisconnectedMode(side);
            }
            else
            {
                this.GATTVolumeControlLevelTransaction(level, side);
            }
        }

        private void GATTVolumeControlLevelTransaction(int level, Side side)
        {
            this._agent.BeginGATTUpdateVolumeControlLevel(level, side, this.GATTVolumeControlLevelAsyncCallback, null);
        }

        private void GATTVolumeControlLevelAsyncCallback(IAsyncResult asyncResult)
        {
            IBeginInvoke beginInvoke = this._commMgr.BeginInvoke;
            if (beginInvoke == null)
            {
                return;
            }
            else if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<IAsyncResult>(this.GATTVolumeControlLevelAsyncCallback), asyncResult);
            }
            else
            {
                if (this._agent != null)
                {
                    try
                    {
                        this._agent.EndGATTUpdateVolumeControlLevel(asyncResult);
                    }
                    catch (Exception ex)
                    {
                        if (ex is CommunicationsException || ex is OperationAbortedException)
                        {
                            this._commMgr.HandleExceptionIfNeeded(this._side, ex);
                        }
                    }
                }
            }
        }

        private void DoRAMActiveMemoryRefreshForSoundPoint(IAsyncResult result)
        {
            this._commMgr.GetFeatureCommandAgent(this.Side).ActivateRAMActive();
        }

        private void liveInstrumentInFitting_SoundPointRAMActiveUpdate(object sender, EventArgs e)
        {
            this.HandleSoundPointRAMActiveUpdate(DoRAMActiveMemoryRefreshForSoundPoint);
        }

        private void liveInstrumentInFitting_ParameterDataChanged(object sender, System.EventArgs e)
        {
            this.HandleFittingDataChangedEvent();
        }

        private void liveInstrumentInFitting_Model_AdvancedRealEarDataCommittedToInstrument(object sender, EventArgs e)
        {
            this.HandleFittingDataChangedEvent();
        }

        private void liveInstrumentInFitting_Model_RECDMeasuredCurveChanged(object sender, EventArgs e)
        {
            HandleFittingDataChangedEvent();
        }

        private void liveInstrumentInFitting_FittingMDA_Changed(object sender, EventArgs e)
         {
             HandleFittingDataChangedEvent();
         }

        private void liveInstrumentInFitting_AdjustmentPositionChangeSequenceFinished(object sender, AdjustmentPositionChangeSequenceFinishedEventArgs e)
        {
            if (e.AnyAdjustmentActuallyChanged)
            {
                this.HandleFittingDataChangedEvent();
            }
        }

        public void IssuePendingWrites()
        {
            HandleFittingDataChangedEvent();
        }

        public bool IgnoreFittingDataChangedEvent { get; set; }

        private void HandleFittingDataChangedEvent()
        {
            if (this.IgnoreFittingDataChangedEvent) { return; }
            if (_writeInProgress)
            {
                _newWriteWaitingForCurrentToComplete = true;
                return;
            }
            
            this.HasPendingChangesToWrite = true;

            if (!this._inLiveDisconnectedMode && !this._ignoreFittingDataChangedEvents)
            {
                IFittingMdaV1 fittingMda = (IFittingMdaV1)this._liveInstrumentInFitting.FittingMDA;
                if (!fittingMda.FitTimeHasBeenSetThisSession)
                {
                    fittingMda.FitTimeHasBeenSetThisSession = true;
                    this.UpdateFitTimeOnMda(fittingMda);
                }

                if (Instrument == null)
                {
                    this._commMgr.ForceLiveDisconnectedMode((Side)this._side);
                }
                else
                {
                    IAsyncResult asyncResult = this.CaptureAndWriteTransaction();
                }

                this._newWriteWaitingForCurrentToComplete = false;
            }
        }

        private void HandleSoundPointRAMActiveUpdate(AsyncCallback callback)
        {
            if (IgnoreFittingDataChangedEvent) { return; }
            if (_writeInProgress)
            {
                _newWriteWaitingForCurrentToComplete = true;
                return;
            }

            this.HasPendingChangesToWrite = true;

            if (!this._inLiveDisconnectedMode && !this._ignoreFittingDataChangedEvents)
            {
                IFittingMdaV1 fittingMda = (IFittingMdaV1)this._liveInstrumentInFitting.FittingMDA;
                if (!fittingMda.FitTimeHasBeenSetThisSession)
                {
                    fittingMda.FitTimeHasBeenSetThisSession = true;
                    this.UpdateFitTimeOnMda(fittingMda);
                }

                if (Instrument == null)
                {
                    this._commMgr.ForceLiveDisconnectedMode((Side)this._side);
                }
                else
                {
                    IAsyncResult asyncResult =this.CaptureAndWriteTransaction(InstrumentWriteOptions.Volatile, InstrumentContentTypes.ActiveMemory, callback, true, false);
                }

                this._newWriteWaitingForCurrentToComplete = false;
            }
        }

        private void UpdateFitTimeOnMda(IFittingMdaV1 fittingMda)
        {
            bool? boolValue = SDKAppSettings.GetAppSettingBool("DoNotChangeUserControlPromptFlag");
            bool doNotChange = boolValue ?? false;
            if (!doNotChange)
            {
                fittingMda.FitTime = DateTime.UtcNow;
            }

            if (fittingMda is IFittingMdaV6 fittingMdaV6)
            {
                fittingMdaV6.ReadByInspire = true;
            }
        }

        #endregion Pend writes to on Demand?

        public void BindToAgent(FittingCommunicationAgent agent)
        {
            this.BindToAgent(agent, false);
        }  

        public void BindToAgent(FittingCommunicationAgent agent, bool bindLiveDisconnectedModeChangedEvent)
        {
            if (this._agent != null)
            {
                this.WriteInProgressChanged -= this._commMgr.HandleWriteInProgressChangedEvent;
                if (bindLiveDisconnectedModeChangedEvent)
                {
                    // Stop Bug 92274 from Popping as we are wiping the Disconnect mode
                    // any way.
                    this.UnwireEventsFromCommunicationsManager();
                }
                this.HasPendingChangesToWriteChanged -= this._commMgr.HandleHasPendingChangesToWriteChanged;
                this.InitialReadCompleteChanged -= this._commMgr.HandleInitialReadCompleteChanged;
                this.ReadCompleteChanged -= this._commMgr.HandleReadCompleteChanged;
                this._agent.InstrumentEvent -= this._agent_InstrumentEvent;
            }

            this._agent = agent;

            if (this._agent != null)
            {
                this.WriteInProgressChanged += this._commMgr.HandleWriteInProgressChangedEvent;
                if (bindLiveDisconnectedModeChangedEvent)
                {
                    this.WireEventsToCommunicationsManager();
                }
                this.HasPendingChangesToWriteChanged += this._commMgr.HandleHasPendingChangesToWriteChanged;
                this.InitialReadCompleteChanged += this._commMgr.HandleInitialReadCompleteChanged;
                this.ReadCompleteChanged += this._commMgr.HandleReadCompleteChanged;
                this._agent.InstrumentEvent += this._agent_InstrumentEvent;
            }
        }

        private void _agent_InstrumentEvent(object sender, InstrumentEventArgs e)
        {
            if (e.Side == this.Side)
            {
                switch (e.Event)
                {
                    case InstrumentOperationEvent.Started:
                        if (IsTrackedInstrumentOperation(e.InstrumentOperation))
                        {
                            SetWriteInProgress(true, false);
                            RefreshInstrumentStatusIcon();
                        }
                        else
                        {
                            _log.Info(string.Format(CultureInfo.InvariantCulture, "Did not process InstrumentOperation.{0} into an icon status", e.InstrumentOperation));
                        }
                        break;
                    case InstrumentOperationEvent.Completed:
                    case InstrumentOperationEvent.Error:
                        if (IsTrackedInstrumentOperation(e.InstrumentOperation))
                        {
                            SetWriteInProgress(false, false);
                            RefreshInstrumentStatusIcon();
                        }
                        break;
                    default:
                        throw new Exception("Unhandled InstrumentOperationEvent enum. Could lead to cursor problems");
                }
            }
        }

        private static bool IsTrackedInstrumentOperation(InstrumentOperation instrumentOperation)
        {
            switch (instrumentOperation)
            {
                case InstrumentOperation.Read:
                case InstrumentOperation.WriteToVolatileAndNonVolatile:
                    return true;
            }
            return false;
        }

        //This method is intended to be called only one time
        public void WireEventsToCommunicationsManager()
        {
            this.LiveDisconnectedModeChanged += new LiveDisconnectedModeChangedEventHandler(this._commMgr.HandleLiveDisconnectedModeChangedEvent);
            this.BeforeApplyReadTransaction += new EventHandler(this._commMgr.HandleBeforeApplyReadTransactionEvent);
            this.AfterApplyReadTransaction += new EventHandler(this._commMgr.HandleAfterApplyReadTransactionEvent);
        }

        public void UnwireEventsFromCommunicationsManager()
        {
            this.LiveDisconnectedModeChanged -= new LiveDisconnectedModeChangedEventHandler(this._commMgr.HandleLiveDisconnectedModeChangedEvent);
            this.BeforeApplyReadTransaction -= new EventHandler(this._commMgr.HandleBeforeApplyReadTransactionEvent);
            this.AfterApplyReadTransaction -= new EventHandler(this._commMgr.HandleAfterApplyReadTransactionEvent);
        }
        #region Finish read/pend write members

        private bool IsInstrumentCompletelyRead
        {
            get
            {
                if (this._agent == null)
                {
                    return false;
                }
                else
                {
                    return this._agent.IsInstrumentCompletelyRead(this._side);
                }
            }
            set
            {
                if (this._agent != null)
                {
                    this._agent.SetInstrumentCompletelyRead(this._side, value);
                }
            }
        }

        public bool IsReadComplete
        {
            get
            {
                if (this._agent == null)
                {
                    return false;
                }
                else
                {
                    return this._agent.IsReadComplete(this._side);
                }
            }
            set
            {
                if (this._agent != null)
                {
                    this._agent.SetReadComplete(this._side, value);
                }
            }
        }
        #endregion

        #region Fitting Methods
        
        private bool _IsFittingPendingForIncompletelyReadInstrument;
        private bool _wasFittingTerminatedDuringRead;
        private IAudiologyInstrument _liveInstrumentInFitting;
        private bool _inLiveDisconnectedMode;
        internal void NewFittingWorkflowStarted()
        {
            this._wasFittingTerminatedDuringRead = false;

            //Clean up if we're previously been pending an incompletely read instrument
            if (!this.IsInstrumentCompletelyRead)
            {
                this._IsFittingPendingForIncompletelyReadInstrument = true;
            }
        }

        public void TerminateFittingDueToIncompleteRead(bool shouldDisplayTerminateFittingDialog)
        {
            this._IsFittingPendingForIncompletelyReadInstrument = false;
            if (this._commMgr.IsProgrammerTransitionInProgress)
            {
                shouldDisplayTerminateFittingDialog = false;
            }
            this._commMgr.CommActivityAdapter.TerminateFittingDueToIncompleteRead(this._side, shouldDisplayTerminateFittingDialog, this._wasFittingTerminatedDuringRead);
        }

        public bool StartNewFittingWithConnectedInstrument(FittingType fittingType)
        {
            if (Instrument == null)
                return false;

            if (this._liveInstrumentInFitting != null)
            {
                if (fittingType != FittingType.FitWithCurrentView)
                    return false;
            }

            this._liveInstrumentInFitting = this.Instrument;
            this.SaveReconnectState();

            this.AttachLiveInstrumentInFitting();
            this.SetLiveDisconnectedMode(false);
            this.HasPendingChangesToWrite = false;

            if (this._agent != null)
            {
                this._agent.GetFeatureCommandAgent(this._side).CurrentMuteStatus = this._agent.GetInitialMuteState(this.Side);
            }

            return true;
        }

        public void AttachLiveInstrumentInFitting()
        {
            this._liveInstrumentInFitting = this.Instrument;
            this._liveInstrumentInFitting.AdjustmentPositionChangeSequenceFinished +=
                this.liveInstrumentInFitting_AdjustmentPositionChangeSequenceFinished;
            ((Zenrovio.Hia.IManufacturerDataArea)this._liveInstrumentInFitting.FittingMDA).Changed += this.liveInstrumentInFitting_FittingMDA_Changed;
            this._liveInstrumentInFitting.Model.RECDMeasuredCurveChanged += this.liveInstrumentInFitting_Model_RECDMeasuredCurveChanged;

            this._liveInstrumentInFitting.Model.AdvancedRealEarDataCommittedToInstrument += this.liveInstrumentInFitting_Model_AdvancedRealEarDataCommittedToInstrument;
            ((HIAInstrument)this._liveInstrumentInFitting).ParameterDataChanged += this.liveInstrumentInFitting_ParameterDataChanged;
            ((HIAInstrument)this._liveInstrumentInFitting).HAVolumeControlLevelChanged += this.liveInstrumentInFitting_VCLevelGATTRefresh; 
            ((HIAInstrument)this._liveInstrumentInFitting).SoundPointRAMActiveDataChanged += liveInstrumentInFitting_SoundPointRAMActiveUpdate;

            foreach (IMemory memory in this._liveInstrumentInFitting.Memories)
            {
                memory.EnabledChanged += liveInstrumentInFitting_MemoryEnableGATTRefresh;
            }
        }

        public void TerminateFitting()
        {
            Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Terminate Fittings was called for side " + this.Side);

            if (this._liveInstrumentInFitting != null)
            {
                this.DetachLiveInstrumentInFitting();
            }

            this.ClearReconnectState();
            this._inLiveDisconnectedMode = false;

            if (this._IsFittingPendingForIncompletelyReadInstrument)
            {
                this._wasFittingTerminatedDuringRead = true;
                this._IsFittingPendingForIncompletelyReadInstrument = false;
            }
        }

        public void DetachLiveInstrumentInFitting()
        {
            this._liveInstrumentInFitting.AdjustmentPositionChangeSequenceFinished -=
                this.liveInstrumentInFitting_AdjustmentPositionChangeSequenceFinished;
            ((Zenrovio.Hia.IManufacturerDataArea)this._liveInstrumentInFitting.FittingMDA).Changed -= this.liveInstrumentInFitting_FittingMDA_Changed;
            this._liveInstrumentInFitting.Model.RECDMeasuredCurveChanged -= this.liveInstrumentInFitting_Model_RECDMeasuredCurveChanged;

            this._liveInstrumentInFitting.Model.AdvancedRealEarDataCommittedToInstrument -= this.liveInstrumentInFitting_Model_AdvancedRealEarDataCommittedToInstrument;
            ((HIAInstrument)this._liveInstrumentInFitting).ParameterDataChanged -= this.liveInstrumentInFitting_ParameterDataChanged;
            ((HIAInstrument)this._liveInstrumentInFitting).HAVolumeControlLevelChanged -= this.liveInstrumentInFitting_VCLevelGATTRefresh;
            ((HIAInstrument)this._liveInstrumentInFitting).SoundPointRAMActiveDataChanged -= liveInstrumentInFitting_SoundPointRAMActiveUpdate;

            foreach (IMemory memory in this._liveInstrumentInFitting.Memories)
            {
                memory.EnabledChanged -= liveInstrumentInFitting_MemoryEnableGATTRefresh;
            }

            this._liveInstrumentInFitting = null;
        }

        public bool IsInLiveFitting { get { return (this._liveInstrumentInFitting != null); } }

        public bool IsCurrentlyConnectedInstrumentInFitting
        {
            get
            {
                if ((this._liveInstrumentInFitting == null) || (Instrument == null))
                {
                    return false;
                }

                return Instrument.HasSameHybridId(this._liveInstrumentInFitting);
            }
        }

        public bool IsCompatibleWithInstrument(IAudiologyIdentityMda identityMDA, IFirmwareConfiguration firmwareConfig)
        {
            if (this._agent == null)
            {
                return false;
            }
            return AudiologyInstrumentBuilder.AreInstrumentsIdentical(identityMDA, firmwareConfig, this.Identity, this._agent.FirmwareConfig(this._side));
        }

        public bool InLiveDisconnectedMode { get { return this._inLiveDisconnectedMode; } }

        public void SetLiveDisconnectedMode(bool inLiveDisconnectedMode)
        {
            if (this._inLiveDisconnectedMode == inLiveDisconnectedMode)
            {
                return;
            }
            if (!this.IsInLiveFitting) // cannot change this value when not in live fitting
            {
                return;
            }

            this._inLiveDisconnectedMode = inLiveDisconnectedMode;

            if (this._LiveDisconnectedModeChanged != null)
            {
                this._LiveDisconnectedModeChanged.Invoke.Invoke(this._side, this._inLiveDisconnectedMode);
            }
            
            // Cannot be writing when we are disconnected - Bug 109229
            if (inLiveDisconnectedMode)
            {
                this.SetWriteInProgress(false, false);
            }
        }
        #region Fitting Properties

        // returns the most suitable instance of IAudiologyIdentityMda
        public IAudiologyIdentityMda Identity
        {
            get
            {
                IAudiologyIdentityMda identityMda = null;
                IAudiologyInstrument audiologyInstrument = this.Instrument;
                if (null != audiologyInstrument)
                {
                    identityMda = audiologyInstrument.IdentityMDA;
                }
                else
                {           // the Instrument instance will be null if the hearing aid wasn't fully read due to EMR Days (Bug 96206)
                            // but we still want to query the caller as to the serial number
                    if (this._agent != null)
                    {
                        identityMda = this._agent.Identity(this._side);
                    }
                }

                return identityMda;
            }
        }

        public AudiologyInstrumentConfig InstrumentConfig
        {
            get
            {
                IAudiologyIdentityMda identityMda = this.Identity;

                return identityMda != null ? AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(identityMda, (IFittingMda)FittingMDA) : AudiologyInstrumentConfig.Empty;

            }
        }

        public IFittingMdaV1 FittingMDA
        {
            get
            {
                IFittingMdaV1 fittingMda = null;
                if (this.Instrument != null)
                {
                    fittingMda = this.Instrument.FittingMDA as IFittingMdaV1;
                }
                else if (this._agent != null)
                {
                    fittingMda = this._agent.FittingMda(this._side) as IFittingMdaV1;
                }

                return fittingMda;
            }
        }

        public IAudiologyIdentityMdaV1 AudiologyIdentityMDA
        {
            get
            {
                IAudiologyIdentityMdaV1 audiologyIdentityMda = null;
                if (this.Instrument != null)
                {
                    audiologyIdentityMda = this.Instrument.IdentityMDA as IAudiologyIdentityMdaV1;
                }
                else if (this._agent != null)
                {
                    audiologyIdentityMda = this._agent.AudiologyIdentity(this._side) as IAudiologyIdentityMdaV1;
                }

                return audiologyIdentityMda;
            }
        }

        public IFirmwareConfiguration FirmwareConfig
        {
            get
            {
                IFirmwareConfiguration firmwareConfig = null;
                IAudiologyInstrument audiologyInstrument = this.Instrument;
                if (null != audiologyInstrument)
                {
                    firmwareConfig = audiologyInstrument.FirmwareConfig;
                }
                else if (null != this._agent)
                {
                    firmwareConfig = this._agent.FirmwareConfig(this._side);
                }

                return firmwareConfig;
            }
        }

        public IAudiologyInstrument Instrument
        {
            get
            {
                IAudiologyInstrument returningInstrument = null;
                if (null != this._agent)
                {

                    returningInstrument = this._agent.AudiologyInstrument(this._side);
                }
                return returningInstrument;                
            }
        }

        public IAudiologyInstrument HostInstrument { get { return this._liveInstrumentInFitting; } }

        public bool LastKnownMuteState { get { return this._agent.GetFeatureCommandAgent(this._side).CurrentMuteStatus; } }

        public System.Version GetFirmwareVersionInfo()
        {
            if (this.Identity != null)
            {
                return this._agent.FirmwareVersionInfo(this._side);
            }
            else
            {
                return new System.Version();
            }
        }

        public bool UsingDSLv5FittingFormula
        {
            get
            {
                if (this.Instrument == null)
                {
                    return false;
                }

                return FittingFormula.DSL5 == ((IFittingMdaV1)this.Instrument.FittingMDA).FittingFormula;
            }
        }

        internal HAFirmwareFieldUpgradeInfo FirmwareUpgradeInfo
        {
            get
            {
                if (this._agent != null)
                {

                    return this._agent.GetFirmwareUpgradeInfo(this.Side);
                }
                else
                {
                    return null;
                }
            }
        }

        public InstrumentContentTypes BlocksRead
        {
            get
            {
                if (null != this._agent)
                {
                    return this._agent.GetBlocksRead(this.Side);
                }
                else
                {
                    return InstrumentContentTypes.None;
                }
            }
        }

        public AFIStateCorrectionStatus CorrectionStatusForAFI
        {
            get
            {
                if (null != this._agent)
                {
                    return this._agent.GetAFIState(this.Side);
                }
                else
                {
                    _log.Info("ConnectedInstrument.CorrectionStatusForAFI: _agent is null. Exiting.");
                    return AFIStateCorrectionStatus.Err;
                }
            }
        }



        #endregion Fitting Properties

        private void RefreshInstrumentStatusIcon()
        {
            InstrumentIconState state;
            if (this._IsInRecovery)
            {
                state = InstrumentIconState.WirelessRecovery;
            }
            else if (this._writeInProgress)
            {
                state = InstrumentIconState.ProgrammingInProgress;
            }
            else if (this._IsReadInProgress)
            {
                state = InstrumentIconState.ReadingInProgress;
            }
            else if (this._IsRTDOn)
            {
                state = InstrumentIconState.ReadingInProgress;
            }
            else if (this._IsConnected)
            {
                state = this.IsCurrentlyConnectedInstrumentInFitting ? InstrumentIconState.Fitting : InstrumentIconState.Connected;
            }
            else
            {
                state = InstrumentIconState.NotConnected;
            }

            this._commMgr.CommunicationsUI.UpdateInstrumentStatusIcon(Side, state, this._commMgr);

            switch (state)
            {
                case InstrumentIconState.Connected:
                case InstrumentIconState.Fitting:
                case InstrumentIconState.ReadingInProgress:
                case InstrumentIconState.ProgrammingInProgress:
                    this._commMgr.GetProgrammingService().UpdateUserInterfaceState(this.Side.ToString(), state.ToString());
                    break;
                default:
                    break;
            }

        }
        public void SetRecoveryInProgress(bool value)
        {
            this._IsInRecovery = value;
            this.RefreshInstrumentStatusIcon();
        }

        private bool _IsInRecovery;

        private bool _IsReadInProgress;
        public void SetReadInProgress(bool value)
        {
            this._IsReadInProgress = value;
            this.RefreshInstrumentStatusIcon();
        }

        private bool _IsRTDOn;
        public void SetRTDOn(bool value)
        {
            if (value != this._IsRTDOn)
            {
                this._IsRTDOn = value;
                this.RefreshInstrumentStatusIcon();
            }
        }

        private bool _IsConnected;
        public bool IsConnected { get { return this._IsConnected; } }
        private void SetIsConnected(bool value)
        {
            this._IsConnected = value;

            if (!this._IsConnected)
            {
                this._IsInRecovery = false;
                this._writeInProgress = false;
                this._IsReadInProgress = false;
                this._IsRTDOn = false;
            }
            this.RefreshInstrumentStatusIcon();
        }

        private bool _writeInProgress;
        private bool _newWriteWaitingForCurrentToComplete;

        public bool WriteInProgress { get { return this._writeInProgress; } }

        private void SetWriteInProgress(bool writeInProgress, bool suppressWriteInProgressChangedEvent)
        {
            _log.Info(string.Format(CultureInfo.InvariantCulture, "-!-!-!-!- SetWriteInProgress - Begin - writeInProgress:{0} -- suppressWriteInProgressChangedEvent:{1}", writeInProgress, suppressWriteInProgressChangedEvent));
            if (this._writeInProgress != writeInProgress)
            {
                this._writeInProgress = writeInProgress;
                if (!suppressWriteInProgressChangedEvent && this._WriteInProgressChanged != null)
                {
                    _log.Info("-!-!-!-!- SetWriteInProgress - Firing changed event");
                    this._WriteInProgressChanged.Invoke.Invoke();
                }
            }
            _log.Info("-!-!-!-!- SetWriteInProgress - End");
            this.RefreshInstrumentStatusIcon();
        }

        private void CaptureAndWriteSynchronousTransaction(InstrumentWriteOptions writeOptions, InstrumentContentTypes blocksToWriteTo)
        {
            WriteTransactionInstructions writeInstructions = new WriteTransactionInstructions(this._side, blocksToWriteTo, writeOptions);
            if (this._agent != null)
            {
                IInstrumentWriteTransaction writeTransaction;
                try
                {
                    writeTransaction = this._agent.CaptureInstrumentWriteTransaction(writeInstructions);
                }
                catch (InvalidOperationException ex)
                {
                    throw new InstrumentNotRespondingException("invalid operation exception", ex);
                }

                IAsyncResult asyncResult = this._agent.BeginWriteTransaction(writeTransaction, null, writeTransaction);
                this.SetWriteInProgress(true, true);
                try
                {
                    this._agent.EndWriteTransaction(asyncResult);
                }
                catch (Exception ex)
                {
                    if (ex is CommunicationsException || ex is OperationAbortedException)
                    {
                        this._agent.ProcessFailedTransaction(writeTransaction);
                        this._commMgr.HandleExceptionIfNeeded(this._side, ex);
                    }
                }
                finally
                {
                    this.SetWriteInProgress(false, true);
                }
            }
        }

        public IAsyncResult CaptureAndWriteTransaction()
        {
            IAsyncResult asyncResult = this.CaptureAndWriteTransactionWithConditional(InstrumentWriteOptions.VolatileAndNonVolatile, false);
            return asyncResult;
        }

        public IAsyncResult CaptureAndWriteTransactionWithConditional(InstrumentWriteOptions writeOptions, bool conditionallyWriteGen3VoicePhraseData = false)
        {
            InstrumentContentTypes blocksToWrite = InstrumentContentTypes.AllFittingData;
            IAudiologyInstrument audiologyInstrument = this._agent.AudiologyInstrument(this.Side);

            if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OCLMaxThreshold))
            {
                blocksToWrite |= InstrumentContentTypes.OCLMaxThresholdParameters;
            }
            if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Supports_NVRAM_Parameters))
            {
                blocksToWrite |= InstrumentContentTypes.NVRAM_Parameters;
            }
            if (audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsNFMIProductFamily())
            {
                blocksToWrite |= InstrumentContentTypes.NFMIParameters_Public;
            }
            if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Piccolo_Feature_PiccoloNewCalCommands))
            {
                blocksToWrite |= InstrumentContentTypes.PolyphonicIndicators;
                if (conditionallyWriteGen3VoicePhraseData)
                {
                    this.CaptureAndWriteTransactionwithChecksum(writeOptions, InstrumentContentTypes.VoiceNotificationWaveData, false);
                }
                else
                {
                    blocksToWrite |= InstrumentContentTypes.VoiceNotificationWaveData;
                }
            }
            if (audiologyInstrument.Has(AudiologyFeature.BluetoothAccessories))
            {
                blocksToWrite |= InstrumentContentTypes.BluetoothStreamingAccessoryParameters;
            }
            if (audiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Zenrovio.Hia.Audiology.Definition.Firmware.Utica2_0))
            {
                blocksToWrite |= InstrumentContentTypes.IMUFeatures;
                blocksToWrite |= InstrumentContentTypes.IMUBlocks;
            }
            if (audiologyInstrument.Has(AudiologyFeature.FallEmergency))
            {
                blocksToWrite |= InstrumentContentTypes.EmergencyManagement;
                blocksToWrite |= InstrumentContentTypes.DataLogParameters;
            }
            if (audiologyInstrument.Has(AudiologyFeature.Owen_IMU_Sleep_Default_Value_Is_True))
            {
                blocksToWrite |= InstrumentContentTypes.IMUAutoSleepWake;
            }
            if (audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
            {
                blocksToWrite |= InstrumentContentTypes.StreamSettingsPerInputType;
            }
            if (audiologyInstrument.Has(AudiologyFeature.OnDemandAdaptiveTuning))
            {
                blocksToWrite |= InstrumentContentTypes.AdaptiveTuningMemoryBlocks;
            }
            if (audiologyInstrument.Has(AudiologyFeature.CustomTinnitusDataBlocks))
            {
                blocksToWrite |= InstrumentContentTypes.Tinnitus_CustomData;
            }
            if (audiologyInstrument.Has(AudiologyFeature.SelfDiagnostics3))
            {
                blocksToWrite |= InstrumentContentTypes.SelfDiagnosis3Data;
            }
            if (audiologyInstrument.Has(AudiologyFeature.ContextualUI))
            {
                blocksToWrite |= InstrumentContentTypes.ContextualUI;
            }

            IAsyncResult asyncResult = this.CaptureAndWriteTransaction(writeOptions, blocksToWrite, false);
            return asyncResult;
        }

        public IAsyncResult CaptureAndWriteTransaction(InstrumentWriteOptions writeOptions, bool subjectiveSpaceWrite)
        {
            InstrumentContentTypes blocksToWrite = InstrumentContentTypes.AllFittingData;
            IAudiologyInstrument audiologyInstrument = this._agent.AudiologyInstrument(this.Side);

            if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OCLMaxThreshold))
            {
                blocksToWrite |= InstrumentContentTypes.OCLMaxThresholdParameters;
            }
            if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Supports_NVRAM_Parameters))
            {
                blocksToWrite |= InstrumentContentTypes.NVRAM_Parameters;
            }
            if (audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsNFMIProductFamily())
            {
                blocksToWrite |= InstrumentContentTypes.NFMIParameters_Public;
            }
            if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Piccolo_Feature_PiccoloNewCalCommands))
            {
                blocksToWrite |= InstrumentContentTypes.PolyphonicIndicators | InstrumentContentTypes.VoiceNotificationWaveData;
            }
            if (audiologyInstrument.Has(AudiologyFeature.BluetoothAccessories))
            {
                blocksToWrite |= InstrumentContentTypes.BluetoothStreamingAccessoryParameters;
            }
            if (audiologyInstrument.Has(AudiologyFeature.FallEmergency))
            {
                blocksToWrite |= InstrumentContentTypes.EmergencyManagement;
                blocksToWrite |= InstrumentContentTypes.DataLogParameters;
            }
            if (audiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Zenrovio.Hia.Audiology.Definition.Firmware.Utica2_0))
            {
                blocksToWrite |= InstrumentContentTypes.IMUFeatures;
                blocksToWrite |= InstrumentContentTypes.IMUBlocks;
            }
            if (audiologyInstrument.Has(AudiologyFeature.Owen_IMU_Sleep_Default_Value_Is_True))
            {
                blocksToWrite |= InstrumentContentTypes.IMUAutoSleepWake;
            }
            if (audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
            {
                blocksToWrite |= InstrumentContentTypes.StreamSettingsPerInputType;
            }
            if (audiologyInstrument.Has(AudiologyFeature.OnDemandAdaptiveTuning))
            {
                blocksToWrite |= InstrumentContentTypes.AdaptiveTuningMemoryBlocks;
            }
            if (audiologyInstrument.Has(AudiologyFeature.CustomTinnitusDataBlocks))
            {
                blocksToWrite |= InstrumentContentTypes.Tinnitus_CustomData;
            }
            if (audiologyInstrument.Has(AudiologyFeature.ContextualUI))
            {
                blocksToWrite |= InstrumentContentTypes.ContextualUI;
            }

            IAsyncResult asyncResult = this.CaptureAndWriteTransaction(writeOptions, blocksToWrite, subjectiveSpaceWrite);
            return asyncResult;
        }

        public IAsyncResult CaptureAndWriteTransaction(InstrumentWriteOptions writeOptions, InstrumentContentTypes intendedBlocksToWriteTo, bool subjectiveSpaceWrite = false)
        {
            IAsyncResult asyncResult = this.CaptureAndWriteTransaction(writeOptions, intendedBlocksToWriteTo, this.WriteAsyncCallback, subjectiveSpaceWrite, false);
            return asyncResult;
        }

        public IAsyncResult CaptureAndWriteTransaction(InstrumentWriteOptions writeOption, InstrumentContentTypes intendedBlocksToWriteTo, AsyncCallback callback, bool subjectiveSpaceWrite, bool doChecksum)
        {
            IAsyncResult asyncResult = null;
            InstrumentContentTypes blocksWeCanWrite = intendedBlocksToWriteTo & BlocksRead;
            InstrumentContentTypes readOnlyBlocks = (InstrumentContentTypes.CriticalBlock_A & ~InstrumentContentTypes.InitialFittingParameters)
                                                    | (InstrumentContentTypes.TatraCriticalBlock_A & ~InstrumentContentTypes.InitialFittingParameters)
                                                    | InstrumentContentTypes.ReceiverLinearity;

            if ((blocksWeCanWrite & readOnlyBlocks) != InstrumentContentTypes.None)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Cannot write to these memory blocks: {0}{1}because the following memory blocks are read only: {2}", blocksWeCanWrite, Environment.NewLine, readOnlyBlocks));
            }

            if (intendedBlocksToWriteTo == InstrumentContentTypes.SubjectiveSpaceData)
            {
                blocksWeCanWrite = InstrumentContentTypes.SubjectiveSpaceData;
            }

            if (intendedBlocksToWriteTo == InstrumentContentTypes.CalibrationParameters)
            {
                blocksWeCanWrite = InstrumentContentTypes.CalibrationParameters;
            }
            else if (intendedBlocksToWriteTo == InstrumentContentTypes.ActiveMemory)
            {
                blocksWeCanWrite = InstrumentContentTypes.ActiveMemory;
            }
            else if (intendedBlocksToWriteTo == InstrumentContentTypes.TinnitusSoundPointData)
            {
                blocksWeCanWrite = InstrumentContentTypes.TinnitusSoundPointData;
            }

            if (InstrumentContentTypes.None == blocksWeCanWrite)
            {
                return asyncResult;
            }

            WriteTransactionInstructions writeInstructions = new WriteTransactionInstructions(this._side, blocksWeCanWrite, writeOption);
            IInstrumentWriteTransaction writeTransaction;
            try
            {
                writeTransaction = this._agent.CaptureInstrumentWriteTransaction(writeInstructions);
            }
            catch (InvalidOperationException ex)
            {
                throw new InstrumentNotRespondingException("invalid operation exception", ex);
            }

            if (this._agent.AudiologyInstrument(this.Side).Definition.SupportsAudiologyFeature(AudiologyFeature.Piccolo_Feature_PiccoloNewCalCommands))
            {
                this.IndicatorWriteTransactionInProgress = CommunicationAgent.IsIndicatorWriteTransaction(writeTransaction);
            }

            if (doChecksum)
            {
                asyncResult = this._agent.BeginWriteTransactionWithChecksum(writeTransaction, callback, writeTransaction);
            }
            else if (!subjectiveSpaceWrite)
            {
                asyncResult = this._agent.BeginWriteTransaction(writeTransaction, callback, writeTransaction);
            }
            else
            {
                asyncResult = this._agent.BeginSubjectiveSpaceWriteTransaction(writeTransaction, callback, writeTransaction);
            }

            this.SetWriteInProgress(true, false);
            return asyncResult;
        }

        public IAsyncResult CaptureAndWriteTransactionwithChecksum(InstrumentWriteOptions writeOptions, InstrumentContentTypes intendedBlocksToWriteTo, bool subjectiveSpaceWrite = false)
        {
            IAsyncResult asyncResult = this.CaptureAndWriteTransaction(writeOptions, intendedBlocksToWriteTo, this.WriteAsyncCallback, subjectiveSpaceWrite, true);
            return asyncResult;
        }

        private void WriteAsyncCallback(IAsyncResult asyncResult)
        {
            IBeginInvoke beginInvoke = this._commMgr.BeginInvoke;
            if (beginInvoke == null)
            {
                return;
            }
            else if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<IAsyncResult>(this.WriteAsyncCallback), asyncResult);
            }
            else
            {
                try
                {
                    if (this._agent != null)
                    {
                        this._agent.EndWriteTransaction(asyncResult);
                        this.FlushPendingWriteTransactionAsync();
                        this.HasPendingChangesToWrite = false;
                    }
                }
                catch (Exception ex)
                {
                    if (ex is OperationAbortedException || ex is CommunicationsException)
                    {
                        this.SetWriteInProgress(false, false);
                        this._newWriteWaitingForCurrentToComplete = false;

                        IInstrumentWriteTransaction writeTransaction = asyncResult.AsyncState as IInstrumentWriteTransaction;
                        if (writeTransaction == null)
                        {
                            throw new ArgumentException("Invalid write transaction in AsyncState.", ex);
                        }

                        this._agent.ProcessFailedTransaction(writeTransaction);
                        this._commMgr.HandleExceptionIfNeeded(writeTransaction.Instructions.Side, ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        internal IAsyncResult FlushPendingWriteTransactionAsync()
        {
            if (this._newWriteWaitingForCurrentToComplete)
            {
                this._newWriteWaitingForCurrentToComplete = false;
                try
                {
                    return this.CaptureAndWriteTransaction();
                }
                catch (Exception ex)
                {
                    this.SetWriteInProgress(false, false);
                    if (ex is OperationAbortedException || ex is CommunicationsException)
                    {
                        this._commMgr.HandleExceptionIfNeeded(this._side, ex);
                    }
                }
            }
            else
            {
                this.SetWriteInProgress(false, false);
                this.IndicatorWriteTransactionInProgress = false;
            }

            return null;
        }

        /// <summary>
        /// Indicators, Algorithm Control, and Thresholds were having some issues with corruption
        /// so we implemented a synchronous write (as opposed to a start write/end write)
        /// which fixed the corruption issue.  Implemented for Bug 103470.
        /// </summary>
        internal void WritePendingUpdatesWithSynchronousTransaction(InstrumentWriteOptions writeOptions)
        {
            InstrumentContentTypes blocksWeCanWrite = InstrumentContentTypes.AllFittingData & BlocksRead;
            this.CaptureAndWriteSynchronousTransaction(writeOptions, blocksWeCanWrite);

        }

        internal void PrepareAidForRTDFeedForSoundCalibration(SoundCalibrationInputLevelTimeConstants timeConstants)
        {
            bool agentFirmwareFeaturesSupportCalibrationModeControl = this._agent != null ? this._agent.AidSupportsFWDefinitionFeature(this._side, FirmwareDefinitionSupportedFeatures.SoundCalibrationTimeConstants) : false;

            if (agentFirmwareFeaturesSupportCalibrationModeControl)
            {
                if ((this.BlocksRead & InstrumentContentTypes.CalibrationModeControl) != InstrumentContentTypes.CalibrationModeControl || _aidHasBeenRebooted)
                {
                    ReadTransactionInstructions calibrationReadInstructions = new ReadTransactionInstructions(_side, _agent.ProgrammerHandle, InstrumentContentTypes.CalibrationModeControl, true);
                    var cmcReadAsyncResult = _agent.BeginReadTransaction(calibrationReadInstructions, null, calibrationReadInstructions);

                    try
                    {
                        var readTransaction = _agent.EndReadTransaction(cmcReadAsyncResult);
                        UpdateBlocksRead(BlocksRead | InstrumentContentTypes.CalibrationModeControl);

                        _ignoreFittingDataChangedEvents = true;
                        _agent.ApplyReadTransaction(readTransaction);
                    }
                    catch (Exception ex)
                    {
                        _commMgr.HandleExceptionIfNeeded(_side, ex);
                    }
                    finally
                    {
                        _ignoreFittingDataChangedEvents = false;
                    }
                }

                this._agent.GetSoundCalibrationInputLevelTimeConstants(this._side, out _powerTimeConstantParameterValue, out _powerLimitParameterValue);

                this._agent.SetSoundCalibrationInputLevelTimeConstants(this._side, timeConstants);

                this.CaptureAndWriteSynchronousTransaction(InstrumentWriteOptions.Volatile, InstrumentContentTypes.CalibrationModeControl);
            }
        }

        internal void RestoreAidAfterSoundCalibrationRTDFeed()
        {
            bool agentFirmwareFeaturesSupportCalibrationModeControl = this._agent != null ? this._agent.AidSupportsFWDefinitionFeature(this._side, FirmwareDefinitionSupportedFeatures.SoundCalibrationTimeConstants) : false;

            if (agentFirmwareFeaturesSupportCalibrationModeControl && InstrumentConnectionStatus.Connected == this._agent.GetCurrentInstrumentConnectionStatus(this._side))
            {
                this._agent.SetSoundCalibrationInputLevelTimeConstants(this._side, SoundCalibrationInputLevelTimeConstants.Slow);
                this.CaptureAndWriteSynchronousTransaction(InstrumentWriteOptions.VolatileAndNonVolatile, InstrumentContentTypes.CalibrationModeControl);
            }
        }

        private List<Object> _subjectiveSpaceTimeConstantMementos;

        internal void PrepareAidForSubjectiveSpace(int memoryIndex)
        {
            this._subjectiveSpaceTimeConstantMementos = this._agent.SetSubjectiveSpaceTimeConstants(this._side, memoryIndex);
        }

        internal void RestoreAidFromSubjectiveSpace()
        {
            if (this._subjectiveSpaceTimeConstantMementos != null && this._subjectiveSpaceTimeConstantMementos.Count > 0)
            {
                if (this._agent != null)
                {
                    this._agent.RestoreSubjectiveSpaceTimeConstants(this._side, this._subjectiveSpaceTimeConstantMementos);
                }

                this._subjectiveSpaceTimeConstantMementos = null;
            }
        }

        public void ReadRAMMemoryBlocksForSoundPoint(bool isForSoundPointTinnitus)
        {
            InstrumentContentTypes blocksToRead = InstrumentContentTypes.ActiveMemory;
            if (!isForSoundPointTinnitus)
            {
                blocksToRead |= InstrumentContentTypes.SubjectiveSpaceData;
            }

            ReadTransactionInstructions readInstructions = new ReadTransactionInstructions(this._side, blocksToRead, false);
            IInstrumentReadTransaction readTransaction = this._agent.ReadTransaction(readInstructions);
            this._agent.ApplyReadTransaction(readTransaction);
        }

        public void ReadMemoryBlocksForBluetoothAccessoryPairing()
        {
            InstrumentContentTypes blocksToRead = InstrumentContentTypes.BluetoothStreamingAccessoryParameters;
            ReadTransactionInstructions readInstructions = new ReadTransactionInstructions(this._side, blocksToRead, false);
            IInstrumentReadTransaction readTransaction = this._agent.ReadTransaction(readInstructions);
            this._agent.ApplyReadTransaction(readTransaction);
        }

        public void SetTinnitusStimulusForMemory(int memoryIndex, bool enable)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)this.Instrument;
            hiaInstrument.SetTinnitusStimulusForMemory(memoryIndex, enable);
            this.CaptureAndWriteSynchronousTransaction(InstrumentWriteOptions.VolatileAndNonVolatile, InstrumentContentTypes.FittingParameters);
        }

        public void MuteTinnitusBandsForMemory(int memoryIndex, IEnumerable<int> selectedBandIndexes)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)this.Instrument;
            MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
            IParamDefinition bandDefinition = hiaInstrument.GetParamDefinition(firmwareMemory, ParamIdentifier.Tinnitus_Band_Gain, 0);

            foreach (int bandIndex in selectedBandIndexes)
            {
                hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifier.Tinnitus_Band_Gain, bandIndex, bandDefinition.MinValue, false);
            }

            this.CaptureAndWriteSynchronousTransaction(InstrumentWriteOptions.VolatileAndNonVolatile, InstrumentContentTypes.FittingParameters);
        }

        public void SetTinnitusBandsToWizardLevels(int memoryIndex, IEnumerable<int> selectedBandIndexes, bool useMinimumDetectionLevels)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)this.Instrument;
            MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
            ParamIdentifier wizardLevelParam = useMinimumDetectionLevels ? ParamIdentifier.Tinnitus_Wizard_MinimumDetectionLevel : ParamIdentifier.Tinnitus_Wizard_Level;

            foreach (int bandIndex in selectedBandIndexes)
            {
                double level = hiaInstrument.GetParamValue(MemoryTypeID.TinnitusWizardData, wizardLevelParam, bandIndex);
                IParamDefinition bandDefinition = hiaInstrument.GetParamDefinition(firmwareMemory, ParamIdentifier.Tinnitus_Band_Gain, bandIndex);
                if (level < bandDefinition.MinValue)
                {
                    level = bandDefinition.MinValue;
                }
                else if (level > bandDefinition.MaxValue)
                {
                    level = bandDefinition.MaxValue;
                }

                hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifier.Tinnitus_Band_Gain, bandIndex, level, false);
            }

            this.CaptureAndWriteSynchronousTransaction(InstrumentWriteOptions.VolatileAndNonVolatile, InstrumentContentTypes.FittingParameters);
        }

        public void SetTinnitusBandsToDigitalLevels(int memoryIndex, Dictionary<int, double> digitalLevelsPerBand)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)this.Instrument;
            MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);

            foreach (int bandIndex in digitalLevelsPerBand.Keys)
            {
                double level = digitalLevelsPerBand[bandIndex];
                IParamDefinition bandDefinition = hiaInstrument.GetParamDefinition(firmwareMemory, ParamIdentifier.Tinnitus_Band_Gain, bandIndex);
                if (level < bandDefinition.MinValue)
                {
                    level = bandDefinition.MinValue;
                }
                else if (level > bandDefinition.MaxValue)
                {
                    level = bandDefinition.MaxValue;
                }

                hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifier.Tinnitus_Band_Gain, bandIndex, level, false);
            }

            this.CaptureAndWriteSynchronousTransaction(InstrumentWriteOptions.VolatileAndNonVolatile, InstrumentContentTypes.FittingParameters);
        }

        private object _reconnectState;

        private void SaveReconnectState()
        {
            lock (this._reconnectLock)
            {
                this._reconnectState = this._agent.CaptureReconnectState(this._side);
            }
        }

        internal void ClearReconnectState()
        {
            lock (this._reconnectLock)
            {
                this._reconnectState = null;
            }
        }

        bool _aidHasBeenRebooted;

        public bool CheckForReconnect()
        {
            lock (this._reconnectLock)
            {
                if (this._reconnectState == null)
                {
                    return false;
                }

                return (this._agent != null) ? this._agent.CheckForReconnect(this._side, this._reconnectState) : false;
            }
        }

        public void RestoreReconnectState()
        {
            lock (this._reconnectLock)
            {
                if (this._agent != null)
                {
                    this._agent.RestoreReconnectState(this._side, this._reconnectState);
                    this.CanStartFitting = true;    // this 'CanStartFitting' is actually overloaded to mean 'CanContinueFitting' for reconnect.  It looks like this may technically be set every time, but since
                                                    //  this is what gets done on a reconnect, we'll just stick it here.
                }
            }
        }

        public void CompleteReconnect(bool aidHasBeenRebooted)
        {
            this.SetLiveDisconnectedMode(false);
            this._commMgr.AttemptCloseCrosDisconnectedModeDialog();

            if (this._agent != null && !this._agent.FirmwareUpgradeHasBeenStarted)
            {
                this.ResetAidToSlowInputLevelTimeConstants(true);
                this._commMgr.InstrumentTransitionWhileInFitting(this.Side, InstrumentTransitionState.SameAidConnected);

                try
                {
                    this._aidHasBeenRebooted = aidHasBeenRebooted;
                    _log.Info("Reconnect - 2cc REM data check prior to WriteTransaction");
                    this.ValidateREM2ccDataIfApplicable();
                    if (this._agent.AudiologyInstrument(this.Side).Definition.SupportsAudiologyFeature(AudiologyFeature.All_Cos_Device_HasInitialFittingParameters) || this._aidHasBeenRebooted)
                    {
                        _log.Info("Reconnect - aid has been rebooted");
                        this.CaptureAndWriteTransactionWithConditional(InstrumentWriteOptions.VolatileAndNonVolatile, true);
                    }
                    this.CaptureAndWriteTransaction();
                    this.AidIsReadyToFit();
                    this.IsReadComplete = true;
                    this.IsInstrumentCompletelyRead = true;

                    this._commMgr.OnCompleteReconnectAfterDemoMode(this.Side);

                    if (this._agent.AudiologyInstrument(this.Side).Definition.SupportsAudiologyFeature(AudiologyFeature.ResistiveID))
                    {
                        try
                        {
                            ReceiverIDType receiverIDType = this._commMgr.Agent.GetReceieverIDType(this.Side);

                            if (receiverIDType == ReceiverIDType.ResistiveID)
                            {
                                ReceiverIDResults rID = this._commMgr.Agent.GetResistiveIDResults(this.Side, ReceiverIDCatalog.Default, true);
                                if (rID != null)
                                {
                                    this._commMgr.CommActivityAdapter.CheckReceiverID(this.Side, rID);
                                }
                            }
                            else
                            {
                                this._commMgr.Agent.StartReceiverIDProcess(this.Side);
                            }
                        }
                        catch
                        { }
                    }
                }
                catch (Exception ex)
                {
                    if (ex is OperationAbortedException || ex is CommunicationsException)
                    {
                        this._commMgr.HandleExceptionIfNeeded(this._side, ex);
                    }
                }
            }
        }

        internal void ReadWirelessInstrument(ICommunicationWorkFlowModel commWorkflowModel, string nodeAddress, bool mustConnectUnsecured, bool isPublicAddress)
        {
            this._isPublicAddress = isPublicAddress;
            commWorkflowModel.BeginInstrumentConnectionStatusWorkFlow(new CommunicationWorkflowModelData
            {
                AgentAdapter = new CommunicationAgentAdapter(_agent, this._commMgr),
                InstrumentSide = this._side,
                NodeAddress = nodeAddress,
                RunOnce = false,
                ConnectedAidWFAdapter = this, // the callback to this from the thread
                InterruptibleDelay = new InterruptibleDelay(),
                InitialConnectionStatus = InstrumentConnectionStatus.NotConnected,
                MustConnectUnsecured = mustConnectUnsecured,
                IsPublicAddress = isPublicAddress
            });

            ProgrammerType programmerType = ProgrammerHandleParser.ParseHandle(this._commMgr.ProgrammerHandle, false).ProgrammerType;
            if(programmerType.IsBLEProgrammer()) 
            {
                this._bleConnectionAddress = nodeAddress;
            }
            else
            {
                this._bleConnectionAddress = null;
            }
        }

        public void RecoverWirelessInstrumentAfterProgrammerRecovery(ICommunicationWorkFlowModel commWorkflowModel)
        {
            if (this._liveInstrumentInFitting == null)
                return;

            string nodeAddress = this._liveInstrumentInFitting.InstrumentAddress;

            ProgrammerType programmerType = ProgrammerHandleParser.ParseHandle(this._commMgr.ProgrammerHandle, false).ProgrammerType;
            if(programmerType.IsBLEProgrammer()) 
            {
                nodeAddress = this._bleConnectionAddress;
            }

            commWorkflowModel.BeginInstrumentConnectionStatusWorkFlow(new CommunicationWorkflowModelData
            {
                AgentAdapter = new CommunicationAgentAdapter(_agent, this._commMgr),
                InstrumentSide = this._side,
                NodeAddress = nodeAddress,
                RunOnce = false,
                ConnectedAidWFAdapter = this, // the callback to this from the thread
                InterruptibleDelay = new InterruptibleDelay(),
                InitialConnectionStatus = InstrumentConnectionStatus.Connected,
                IsPublicAddress = this._isPublicAddress
            });
        }

        private string _bleConnectionAddress;

        private bool _isPublicAddress;

        private bool _indicatorWriteTransactionInProgress;

        public bool IndicatorWriteTransactionInProgress 
        {
            get => _indicatorWriteTransactionInProgress;
            private set
            {
                if (_indicatorWriteTransactionInProgress != value)
                {
                    _indicatorWriteTransactionInProgress = value;
                    IndicatorWriteTransactionInProgressChanged?.Invoke(this, null);
                }
            }
        }

        public bool? IsKnownToBeConnectedWiredPiccoloDevice
        {
            get 
            {
                try
                {
                    var isKnownToBeConnectedWiredPiccoloDevices = this._agent?.GetInstrument(Side).IsKnownToBeConnectedWiredPiccoloDevice;
                    return isKnownToBeConnectedWiredPiccoloDevices ?? false;
                }
                catch
                {
                    return false;
                }
            }
        }

        internal void OverrideIncompleteReadFlagDueToFFU()
        {
            if (FirmwareUpgradeInfo.UpdateRequired)
            {
                _IsFittingPendingForIncompletelyReadInstrument = false;
            }
        }

        #endregion Fitting Methods

        #endregion Methods
    }
}
