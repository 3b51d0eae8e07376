/*
 * Swaps a fitting onto one side's hearing instrument: it carries a source instrument's settings
 * onto the destination for that side and writes the result back to the device.
 * PreProcessOnMainThread runs first on the main thread. It snapshots destination values that the
 * swap would overwrite into _restoreFactorySettingsState, chooses the restore process type, and
 * rebuilds the destination's identity for a new receiver matrix. ExecuteBodyOnCommThread then
 * restores factory settings when the matrix changes, reads extra content, and runs
 * HIASwapFit.SwapDevice. Next it restores the snapshotted values, collecting every touched content
 * type into one flag set, and sends all of it as a single volatile-and-non-volatile write
 * transaction. PostProcessOnMainThread does nothing.
 */
using System;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Instrument;
using System.Linq;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// PreProcessOnMainThread fills _restoreFactorySettingsState, _inlineReceiverChange and
    /// _remoteControlAddress, and ExecuteBodyOnCommThread reads them, so the base task must call
    /// the two in that order on the same instance.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class TaskSwapFit : CommunicationAgent.Task
    {
        #region locals
        /// <summary>
        /// A null matrix means the user picked none; PreProcessOnMainThread then selects
        /// SetToShipSettings instead of a receiver or acoustic change.
        /// </summary>
        private readonly Matrix _newMatrix;
        /// <summary>
        /// Not readonly because an inline receiver change replaces it with a clone in
        /// PreProcessOnMainThread.
        /// </summary>
        private IAudiologyInstrument _aiSource;
        private readonly ModelingVent _vent;
        private readonly int _apiId;
        private readonly EarpieceType _earpiece;
        private readonly EarbudType _earbud;
        private readonly Connector _connector;
        private readonly RICReceiverTypeEnum _ricReceiverType;
        private readonly IProgressObserver _progressObserver;
        /// <summary>
        /// Carries the snapshots and decisions made on the main thread over to the communication
        /// thread. It is also passed by ref into the firmware definition support's restore methods,
        /// which can update it.
        /// </summary>
        private RestoreFactorySettingsStateObject _restoreFactorySettingsState;
        /// <summary>
        /// Captured from the source only when both instruments support wireless configuration, and
        /// written back to the destination under the same condition.
        /// </summary>
        private double _remoteControlAddress;
        private readonly string _tubeSize;
        /// <summary>
        /// Computed once in PreProcessOnMainThread. It decides whether the destination is changed
        /// in place or replaced by a newly built instrument, and whether AutoFitHasRun is left
        /// untouched.
        /// </summary>
        private bool _inlineReceiverChange;
        private readonly bool _attemptInlineReceiverChange;
        private readonly bool _ignoreCurrentMatrixAndForceReceiverChange;
        /// <summary>
        /// Passed unchanged to SwapDevice.
        /// </summary>
        private readonly int _userPreferenceVoiceLanguagePosition;
        #endregion


        #region Constructor
        /// <summary>
        /// Only stores the arguments; nothing is read from an instrument until
        /// PreProcessOnMainThread. The base is told this is a consumer-initiated operation that
        /// writes to volatile and non-volatile memory.
        /// </summary>
        public TaskSwapFit(AsyncCallback userCallback, object stateObject, IAudiologyInstrument aiSource, CommunicationAgent commAgent, Side side,
            Matrix newMatrix, ModelingVent vent, int apiId, EarpieceType earpiece, EarbudType earbud, Connector connector, string tubeSize, RICReceiverTypeEnum ricReceiverType,
            IProgressObserver progressObserver, bool attemptInlineReceiverChange, bool ignoreCurrentMatrixAndForceReceiverChange, int userPreferenceVoiceLanguagePosition)
            : base(userCallback, stateObject, commAgent, InstrumentOperationInitiator.Consumer, side, InstrumentOperation.WriteToVolatileAndNonVolatile)
        {
            _newMatrix = newMatrix;
            _aiSource = aiSource;
            _vent = vent;
            _apiId = apiId;
            _earpiece = earpiece;
            _earbud = earbud;
            _connector = connector;
            _ricReceiverType = ricReceiverType;
            _progressObserver = progressObserver;
            // Null becomes an empty string so the acoustic-option comparison in
            // PreProcessOnMainThread works on strings. For example, a null tube size against a
            // TubeSizeString of "" counts as no change.
            _tubeSize = tubeSize ?? "";
            _attemptInlineReceiverChange = attemptInlineReceiverChange;
            _ignoreCurrentMatrixAndForceReceiverChange = ignoreCurrentMatrixAndForceReceiverChange;
            _userPreferenceVoiceLanguagePosition = userPreferenceVoiceLanguagePosition;
        }
        #endregion

        #region TaskSwapFit Override Methods
        /// <summary>
        /// Reports to the base task that a write failure should not abort it.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }
        /// <summary>
        /// Marks this task as one that writes to the instrument.
        /// </summary>
        public override bool IsWriteTask
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Everything that must be read from the destination before it is replaced or rewritten is
        /// captured here, in this order, ahead of any change to the destination.
        /// </summary>
        public override void PreProcessOnMainThread()
        {
            var sourceInstrument = _aiSource;
            // A null source is an error. A missing destination, checked just below, only ends the
            // method quietly and leaves the state unfilled.
            if (sourceInstrument == null)
            {
                throw new AudiologyException("Source instrument is null in TaskSwapFit.PreProcessOnMainThread!");
            }

            // Despite its name, task is the side's instrument entry, which holds the audiology
            // instrument, its handle and its firmware definition support.
            var task = CommunicationAgent._instruments[Side];
            if (task == null) return;
            var destinationInstrument = task.AudiologyInstrument;

            // An incompatible pairing returns before any state is written. ExecuteBodyOnCommThread
            // repeats the same check and then stops at 100% progress.
            if (!AreSourceAndDestinationWiCrosSwapFitCompatible(sourceInstrument, destinationInstrument))
            {
                return;
            }

            _log.Info($"Starting Task Swap Fit on {destinationInstrument.Side}");
            // Flags the restore state as part of a swap fit for the firmware definition support
            // calls that receive it.
            _restoreFactorySettingsState.bSwapFit = true;

            // The destination's current device type is kept in the state before the swap can
            // change it.
            _restoreFactorySettingsState.CrosBiCrosDeviceType = destinationInstrument.CrosBiCrosDeviceType;

            // Acoustic-option change detection applies only to BTE products, so for any other
            // product type bAcousticOptionChange is always false.
            var isBte = destinationInstrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Bte;
            // True when any requested acoustic field differs from the destination's current
            // option. The plumbing-item id is compared only when the destination has a plumbing
            // item. For example, same vent and earpiece but a different connector gives true on a
            // BTE.
            _restoreFactorySettingsState.bAcousticOptionChange =
                isBte &&
                (_vent != destinationInstrument.Model.AcousticOptionWithVent.Vent ||
                (destinationInstrument.Model.AcousticOptionWithVent.AcousticPlumbingItem != null && _apiId != destinationInstrument.Model.AcousticOptionWithVent.AcousticPlumbingItem.Id) ||
                _earpiece != destinationInstrument.Model.AcousticOptionWithVent.EarpieceType ||
                _earbud != destinationInstrument.Model.AcousticOptionWithVent.EarbudType ||
                _connector != destinationInstrument.Model.AcousticOptionWithVent.ConnectorType ||
                _tubeSize != destinationInstrument.Model.AcousticOptionWithVent.TubeSizeString);
            // Snapshot of the destination's read-permission flag; ExecuteBodyOnCommThread writes
            // it back onto the fitting MDA before the final write.
            _restoreFactorySettingsState.AllowedToBeReadByAnyZenrovioInspire = ((IFittingMdaV1)destinationInstrument.FittingMDA).AllowedToBeReadByAnyZenrovioInspire;

            // Only fitting MDAs of version 2 or later hold this flag. The snapshot is the fallback
            // used later when the destination supports first-fit target matching on memory 6 but
            // the source does not.
            if (destinationInstrument.FittingMDA is IFittingMdaV2 fittingMdaV2)
            {
                _restoreFactorySettingsState.FirstTargetMatchAppliedToMem6 = fittingMdaV2.FirstTargetMatchAppliedToMem6;
            }

            // The following wireless, Bluetooth, slot-based accessory and NFMI blocks are each
            // captured only when the destination has the matching feature. The restore calls that
            // receive the state can then use them.
            if (destinationInstrument.Has(AudiologyFeature.WirelessConfiguration))
            {
                _restoreFactorySettingsState.wirelessConfigData = ((HIAInstrument)destinationInstrument).GetWirelessConfigData();
            }
            if (destinationInstrument.Has(AudiologyFeature.BluetoothWirelessConnectivity))
            {
                _restoreFactorySettingsState.wirelessInformationData = ((HIAInstrument)destinationInstrument).GetWirelessInformationData();
            }

            if (destinationInstrument.Has(AudiologyFeature.SlotBasedBluetoothStreamingAccessories))
            {
                _restoreFactorySettingsState.slotBasedAccessoryData = ((HIAInstrument)destinationInstrument).GetSlotBasedBluetoothAccessoryData();
            }

            if (destinationInstrument.Has(AudiologyFeature.NearFieldMagneticInduction))
            {
                _restoreFactorySettingsState.nfmiPairingData = ((HIAInstrument)destinationInstrument).GetNFMIPairingData();
            }

            // Tinnitus custom data is taken from the source, not the destination, and is restored
            // onto the destination only for a SwapFit user action.
            if (destinationInstrument.Has(AudiologyFeature.CustomTinnitusDataBlocks))
            {
                _restoreFactorySettingsState.tinnitusCustomData = ((HIAInstrument)_aiSource).GetTinnitusCustomData();
            }
            
            // Process the matrix.
            if (null == _newMatrix)
            {
                // No matrix selected by the user.
                _restoreFactorySettingsState.newMatrix = _newMatrix;
                // With no matrix chosen, the instrument is set back to ship settings and none of
                // the matrix-change steps below run.
                _restoreFactorySettingsState.bMatrixChange = false;
                _restoreFactorySettingsState.processType = RestoreFactorySettingsProcessType.SetToShipSettings;
            }
            else
            {
                // paramMatrix stays null unless a matrix change is both allowed and needed, so a
                // null here is what turns the request into a plain acoustic-option change.
                Matrix paramMatrix = null;
                // Matrix changes apply only to BTE products or to hearing-aid-only devices. A
                // CROS/BiCROS unit given a new matrix still ends up as AcousticOptionChange.
                if (isBte || destinationInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
                {
                    // The matrix is taken when forced or when any of gain, output or slope differs
                    // from the destination's configured matrix. For example, a new gain of 2
                    // against a current 1 selects it even if output and slope match.
                    if (_ignoreCurrentMatrixAndForceReceiverChange ||
                        _newMatrix.Gain != destinationInstrument.Definition.AudiologyInstrumentConfig.Matrix.Gain ||
                        _newMatrix.Output != destinationInstrument.Definition.AudiologyInstrumentConfig.Matrix.Output ||
                        _newMatrix.Slope != destinationInstrument.Definition.AudiologyInstrumentConfig.Matrix.Slope)
                    {
                        // From here paramMatrix can only be _newMatrix or null.
                        paramMatrix = _newMatrix;
                    }
                }

                // The stored matrix is the same object as _newMatrix whenever it is not null, so
                // the RIC cast on the next lines cannot fail.
                _restoreFactorySettingsState.newMatrix = paramMatrix;
                if (_newMatrix is RICReceiverMatrix && paramMatrix != null)
                {
                    ((RICReceiverMatrix)_restoreFactorySettingsState.newMatrix).RICRcvrType = (_newMatrix as RICReceiverMatrix).RICRcvrType;
                }
                // bMatrixChange and processType are derived together: a stored matrix gives
                // ReceiverGainChange, no matrix gives AcousticOptionChange.
                _restoreFactorySettingsState.bMatrixChange = paramMatrix != null;
                // processType decides later whether DTMF data and indicator and quiet-gain
                // positions are captured and restored, and whether an inline change is possible.
                _restoreFactorySettingsState.processType = _restoreFactorySettingsState.bMatrixChange ? RestoreFactorySettingsProcessType.ReceiverGainChange : RestoreFactorySettingsProcessType.AcousticOptionChange;
            }

            // An inline receiver change needs all four conditions: a receiver gain change, a RIC
            // shell, known firmware, and the caller's request. For example, a BTE receiver gain
            // change is never inline.
            _inlineReceiverChange = _restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.ReceiverGainChange
                                && destinationInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC
                                && destinationInstrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Unknown
                                && _attemptInlineReceiverChange;

            // The following snapshots exist only for receiver gain changes, because only that
            // process rewrites these values and restores them afterwards.
            if (_restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.ReceiverGainChange)
            {
                _restoreFactorySettingsState.dtmfUnlockIndicatorEnable = ((HIAInstrument)destinationInstrument).RetrieveDTMFParamsForRGC();

                // Maps memory index to the source's QuietGainReduction position, with -1 where the
                // memory has no such adjustment. Dictionary.Add throws if two memories share an
                // index.
                var quietGainReductionPositions = new System.Collections.Generic.Dictionary<int, int>();
                foreach (var memory in _aiSource.GetAllMemories())
                {
                    var quietGainReduction = memory.Adjustments["QuietGainReduction"];
                    // The -1 marker tells the restore loop in ExecuteBodyOnCommThread to leave
                    // that memory alone.
                    quietGainReductionPositions.Add(memory.MemoryIndex, quietGainReduction != null ? ((IPositionAdjustment)quietGainReduction).Position : -1);
                }
                _restoreFactorySettingsState.QuietGainReductionPositions = quietGainReductionPositions;

                // The indicator snapshot is only taken for destinations without per-input stream
                // settings. Otherwise IndicatorPositions stays unset and its restore loop is
                // skipped.
                if (!task.AudiologyInstrument.Has(AudiologyFeature.STREAM_SETTINGS_PER_INPUT_TYPE)) 
                {
                    // Each entry is the source adjustment's position, or -1 when the source lacks
                    // that adjustment, via the null-conditional and null-coalescing operators.
                    // Entries of -1, or names the destination lacks, are skipped on restore.
                    _restoreFactorySettingsState.IndicatorPositions = new System.Collections.Generic.Dictionary<string, int>()
                    {
                        { "VCDecreaseBeepTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["VCDecreaseBeepTonesEnabled"])?.Position ?? -1 },
                        { "VCDecreaseBeepTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["VCDecreaseBeepTonesFrequency"])?.Position ?? -1 },
                        { "VCDecreaseBeepTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["VCDecreaseBeepTonesLevel"])?.Position ?? -1 },
                        { "VCIncreaseBeepTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["VCIncreaseBeepTonesEnabled"])?.Position ?? -1 },
                        { "VCIncreaseBeepTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["VCIncreaseBeepTonesFrequency"])?.Position ?? -1 },
                        { "VCIncreaseBeepTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["VCIncreaseBeepTonesLevel"])?.Position ?? -1 },
                        { "VCMaxBeepTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["VCMaxBeepTonesEnabled"])?.Position ?? -1 },
                        { "VCMaxBeepTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["VCMaxBeepTonesFrequency"])?.Position ?? -1 },
                        { "VCMaxBeepTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["VCMaxBeepTonesLevel"])?.Position ?? -1 },
                        { "VCMinBeepTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["VCMinBeepTonesEnabled"])?.Position ?? -1 },
                        { "VCMinBeepTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["VCMinBeepTonesFrequency"])?.Position ?? -1 },
                        { "VCMinBeepTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["VCMinBeepTonesLevel"])?.Position ?? -1 },
                        { "VolumeControlBeepTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["VolumeControlBeepTonesEnabled"])?.Position ?? -1 },
                        { "VolumeControlBeepTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["VolumeControlBeepTonesFrequency"])?.Position ?? -1 },
                        { "VolumeControlBeepTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["VolumeControlBeepTonesLevel"])?.Position ?? -1 },
                        { "VCIntermediateBeepTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["VCIntermediateBeepTonesEnabled"])?.Position ?? -1 },
                        { "VCIntermediateBeepTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["VCIntermediateBeepTonesFrequency"])?.Position ?? -1 },
                        { "VCIntermediateBeepTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["VCIntermediateBeepTonesLevel"])?.Position ?? -1 },

                        { "TinnitusMinIndicatorTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusMinIndicatorTonesEnabled"])?.Position ?? -1 },
                        { "TinnitusMinIndicatorTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusMinIndicatorTonesFrequency"])?.Position ?? -1 },
                        { "TinnitusMinIndicatorTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusMinIndicatorTonesLevel"])?.Position ?? -1 },
                        { "TinnitusMaxIndicatorTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusMaxIndicatorTonesEnabled"])?.Position ?? -1 },
                        { "TinnitusMaxIndicatorTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusMaxIndicatorTonesFrequency"])?.Position ?? -1 },
                        { "TinnitusMaxIndicatorTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusMaxIndicatorTonesLevel"])?.Position ?? -1 },
                        { "TinnitusStepIndicatorTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusStepIndicatorTonesEnabled"])?.Position ?? -1 },
                        { "TinnitusStepIndicatorTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusStepIndicatorTonesFrequency"])?.Position ?? -1 },
                        { "TinnitusStepIndicatorTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusStepIndicatorTonesLevel"])?.Position ?? -1 },
                        { "TinnitusHomeIndicatorTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusHomeIndicatorTonesEnabled"])?.Position ?? -1 },
                        { "TinnitusHomeIndicatorTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusHomeIndicatorTonesFrequency"])?.Position ?? -1 },
                        { "TinnitusHomeIndicatorTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["TinnitusHomeIndicatorTonesLevel"])?.Position ?? -1 },
                        
                        { "BalanceMinIndicatorTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["BalanceMinIndicatorTonesEnabled"])?.Position ?? -1 },
                        { "BalanceMinIndicatorTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["BalanceMinIndicatorTonesFrequency"])?.Position ?? -1 },
                        { "BalanceMinIndicatorTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["BalanceMinIndicatorTonesLevel"])?.Position ?? -1 },
                        { "BalanceMaxIndicatorTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["BalanceMaxIndicatorTonesEnabled"])?.Position ?? -1 },
                        { "BalanceMaxIndicatorTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["BalanceMaxIndicatorTonesFrequency"])?.Position ?? -1 },
                        { "BalanceMaxIndicatorTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["BalanceMaxIndicatorTonesLevel"])?.Position ?? -1 },
                        { "BalanceStepIndicatorTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["BalanceStepIndicatorTonesEnabled"])?.Position ?? -1 },
                        { "BalanceStepIndicatorTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["BalanceStepIndicatorTonesFrequency"])?.Position ?? -1 },
                        { "BalanceStepIndicatorTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["BalanceStepIndicatorTonesLevel"])?.Position ?? -1 },
                        { "BalanceHomeIndicatorTonesEnabled", ((IPositionAdjustment)_aiSource.Adjustments["BalanceHomeIndicatorTonesEnabled"])?.Position ?? -1 },
                        { "BalanceHomeIndicatorTonesFrequency", ((IPositionAdjustment)_aiSource.Adjustments["BalanceHomeIndicatorTonesFrequency"])?.Position ?? -1 },
                        { "BalanceHomeIndicatorTonesLevel", ((IPositionAdjustment)_aiSource.Adjustments["BalanceHomeIndicatorTonesLevel"])?.Position ?? -1 }
                        };
                }

            }

            // Both instruments must support wireless configuration, the same condition used when
            // the address is restored in ExecuteBodyOnCommThread.
            if (((HIAInstrument)destinationInstrument).Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration) &&
                ((HIAInstrument)_aiSource).Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration))
            {
                _remoteControlAddress = ((HIAInstrument)_aiSource).RetrieveRemoteControlAddressFromCurrentView(_aiSource);
            }

            // An inline change later alters the destination object in place, and the source may be
            // that same object, so the source is replaced by a clone that keeps its values for
            // SwapDevice.
            if (_inlineReceiverChange)
            {
                // The experience-manager dialog flag is read before cloning and written onto the
                // clone's fitting MDA, so the clone carries the original value.
                var shouldShowExperienceManagerDialog = ((IFittingMdaV1)_aiSource.FittingMDA).ShouldShowExperienceManagerDialog;
                _aiSource = (IAudiologyInstrument)((ICloneable)_aiSource).Clone();
                ((IFittingMdaV1)_aiSource.FittingMDA).ShouldShowExperienceManagerDialog = shouldShowExperienceManagerDialog;
            }

            // The destination's identity MDA is updated in place with the new matrix and then used
            // to build the new or changed instrument below.
            var newAiMda = (IAudiologyIdentityMdaV1)destinationInstrument.IdentityMDA;
            // Holds the engineering identity used to rebuild the destination. It comes from a
            // temporary instrument when the matrix changes, and from the destination itself
            // otherwise.
            IEngineeringIdentityMda engineeringIdentityMdaZero;

            // A matrix change writes the new matrix into the identity MDA and aligns the fitting
            // MDA's receiver, plumbing and vent ids with it. Fitting MDA change events are
            // suspended until all of this is done.
            if (_restoreFactorySettingsState.bMatrixChange)
            {
                var fittingMDA = (IFittingMdaV1)destinationInstrument.FittingMDA;
                fittingMDA.SuspendFittingMDAChangedEvent();

                // Matrix fields are written in Meta access mode, and the mode is switched back to
                // Instrument right after.
                newAiMda.AccessMode = AudiologyIdentityMdaAccessMode.Meta;
                newAiMda.MatrixPeakOutput = _restoreFactorySettingsState.newMatrix.Output;
                newAiMda.MatrixGain = _restoreFactorySettingsState.newMatrix.Gain;
                newAiMda.MatrixSlope = _restoreFactorySettingsState.newMatrix.Slope;
                newAiMda.AccessMode = AudiologyIdentityMdaAccessMode.Instrument;

                // Ric matrix ID is stored in the IFittingMdaV1, so we need to change that too.
                if (_newMatrix is RICReceiverMatrix)
                {
                    fittingMDA.RICReceiverType = ((RICReceiverMatrix)_restoreFactorySettingsState.newMatrix).RICRcvrType;
                }
                else
                {
                    // A non-RIC matrix clears the RIC receiver type so it cannot keep a value from
                    // the old receiver.
                    fittingMDA.RICReceiverType = RICReceiverTypeEnum.NoReceiverType;
                }

                // A temporary instrument built from the updated identity MDA. It gives default
                // plumbing and vent ids and the new engineering identity, and it is disposed
                // before this branch ends.
                var workingInstrument = AudiologyInstrumentBuilder.CreateInstrument(newAiMda, true);
                var workingFittingMda = workingInstrument.FittingMDA as IFittingMdaV1;

                // TFT 10842930 Make sure that acoustic plumbing item and vent ID for fittingMda are synched up with an available
                // acoustic option with vent, or they just don't make any sense!
                // NOTE: We probably won't find an acoustic plumbing item with MDA index that matches
                // the fittingMDA AcousticPlumbingItemId, because we're likely installing new hardware, which
                // generally (always?) uses a plumbing item with +1 MDA index compared to the old hardware.
                // Because we're doing this as part of an inline receiver change, better to match the acoustic
                // option with the vent.
                if (destinationInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DeviceHasAcousticOptionsWithVent))
                {
                    // On BTE, a plumbing item with the fitting MDA's MDA index is preferred,
                    // ideally with the same vent too. For example, with id 5 and vent 2 and
                    // options (5,1),(5,2), it picks (5,2). With only (5,1) it picks that, and the
                    // vent becomes 1.
                    if (isBte)
                    {
                        // Try to look for an exact match of MDA index and vent.
                        var aaovMatchingMdaIndexAndVent = workingInstrument.Model.AvailableAcousticOptionsWithVent.FirstOrDefault(aaov => aaov.AcousticPlumbingItem.MdaIndex == fittingMDA.AcousticPlumbingItemId && (int)aaov.Vent == fittingMDA.VentID) ??
                                                          workingInstrument.Model.AvailableAcousticOptionsWithVent.FirstOrDefault(aaov => aaov.AcousticPlumbingItem.MdaIndex == fittingMDA.AcousticPlumbingItemId);

                        // When no option has the MDA index at all, both ids fall back to the
                        // temporary instrument's defaults.
                        if (aaovMatchingMdaIndexAndVent == null)
                        {
                            fittingMDA.AcousticPlumbingItemId = workingFittingMda.AcousticPlumbingItemId;
                            fittingMDA.VentID = workingFittingMda.VentID;
                        }
                        else
                        {
                            fittingMDA.AcousticPlumbingItemId = aaovMatchingMdaIndexAndVent.AcousticPlumbingItem.MdaIndex;
                            fittingMDA.VentID = (int)aaovMatchingMdaIndexAndVent.Vent;
                        }
                    }
                    else
                    {
                        // If the instrument doesn't have the plumbing option available, if there's any
                        // plumbing option with a matching vent, use that.
                        var aaovMatchingVent = workingInstrument.Model.AvailableAcousticOptionsWithVent.FirstOrDefault(aaov => (int)aaov.Vent == fittingMDA.VentID);
                        // Without a vent match both ids take the temporary instrument's defaults.
                        // With a match only VentID is set and the plumbing id is kept.
                        if (aaovMatchingVent == null)
                        {
                            fittingMDA.AcousticPlumbingItemId = workingFittingMda.AcousticPlumbingItemId;
                            fittingMDA.VentID = workingFittingMda.VentID;
                        }
                        else
                        {
                            fittingMDA.VentID = (int)aaovMatchingVent.Vent;
                        }
                    }
                }

                // Events resume only after the receiver type, plumbing id and vent id are all
                // consistent.
                fittingMDA.ResumeFittingMDAChangedEvent();
                // The engineering identity is taken from the temporary instrument before it is
                // disposed a few lines below.
                engineeringIdentityMdaZero = ((HIAInstrument)workingInstrument).EngineeringInstrument.EngineeringInstrumentIdentity;

                var engineeringIdentityMdaOne = (IManufacturableEngineeringIdentityMdaV1)((HIAInstrument)destinationInstrument).EngineeringInstrument.EngineeringInstrumentIdentity;
                // Passes the temporary identity to the destination identity's
                // PersistFieldsToNewIdentity, so values held by the current destination identity
                // can be carried into it.
                engineeringIdentityMdaOne.PersistFieldsToNewIdentity(engineeringIdentityMdaZero);

                ((IDisposable)workingInstrument).Dispose();
            }
            else
            {
                // Without a matrix change the destination keeps its own engineering identity.
                engineeringIdentityMdaZero = ((HIAInstrument)destinationInstrument).EngineeringInstrument.EngineeringInstrumentIdentity;
            }

            // Cleared for every fitting MDA of version 2 or later, whatever the process type.
            if (destinationInstrument.FittingMDA is IFittingMdaV2)
            {
                ((IFittingMdaV2)destinationInstrument.FittingMDA).FunctionsLikeDigitalRotaryVC = false;
            }

            if (_inlineReceiverChange)
            {
                // The inline path changes the existing destination instrument in place, so the
                // task keeps the same instrument object.
                AudiologyInstrumentBuilder.ChangeInstrument((IAudiologyInstrument)destinationInstrument, newAiMda, engineeringIdentityMdaZero);
            }
            else
            {
                // The non-inline path builds a new engineering instrument from the destination's
                // firmware data and the chosen identity, then a new audiology instrument around
                // it.
                var firmwareData = ((HIAInstrument)destinationInstrument).EngineeringInstrument.FirmwareData;
                var eiParam = EngineeringInstrumentBuilder.Construct(firmwareData, engineeringIdentityMdaZero, false);
                IAudiologyInstrument newAi;
                try
                {
                    // This static builder flag is set only around the creation call, and the
                    // finally block clears it even if creation throws, so other instrument
                    // creations are not affected.
                    HIAInstrumentBuilder.SkipLoadingCreationParametersDuringInstrumentCreation = true;
                    newAi = AudiologyInstrumentBuilder.CreateInstrumentFromRead(newAiMda, eiParam, true);
                }
                finally
                {
                    HIAInstrumentBuilder.SkipLoadingCreationParametersDuringInstrumentCreation = false;
                }

                // Captured from the task before task.AudiologyInstrument is replaced below.
                IFirmwareDefinitionSupport destInstrumentFirmwareDefinitionSupport = task.FirmwareDefinitionSupport;

                // This call switches the AudiologyInstrument for the task. Because the firmware definition doesn't know anything
                // about the newly created instrument, we have to copy tuning settings to it. FYI, this call does nothing
                // unless the standard memories are fully loaded (e.g. instrument read states).
                destInstrumentFirmwareDefinitionSupport.AudiologyInstrument = newAi;
                // The complement of None selects every content flag not in None, so adjustments of
                // every content type are synced onto the new instrument.
                destInstrumentFirmwareDefinitionSupport.SyncAdjustmentsSeparateFromApplyReadTransaction(newAi, ~InstrumentContentTypes.None);
                // Services are registered on an instrument, so the non-acoustic target match
                // provider is fetched from the old instrument before the swap and registered again
                // on the new one.
                var nonAcousticTargetMatchVariableProvider = task.AudiologyInstrument.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>();
                // From here the task holds the new instrument, which ExecuteBodyOnCommThread reads
                // back through task.AudiologyInstrument.
                task.AudiologyInstrument = newAi;
                if (nonAcousticTargetMatchVariableProvider != null)
                {
                    task.AudiologyInstrument.ExternalServices.RegisterService<INonAcousticTargetMatchVariableProvider>(nonAcousticTargetMatchVariableProvider);
                }
            }

            // The pre-restore step runs only for matrix changes. For an inline change the fitting
            // MDA's change events are suspended around it.
            if (_restoreFactorySettingsState.bMatrixChange)
            {
                var fittingMda = destinationInstrument.FittingMDA as IFittingMdaV1;
                if (_inlineReceiverChange)
                {
                    fittingMda.SuspendFittingMDAChangedEvent();
                }

                
                // For these wireless product families, E2E volume control linking between the
                // sides is switched off before the restore begins.
                if (((HIAInstrument)destinationInstrument).Definition.AudiologyInstrumentConfig.ProductFamily.IsTeslaBasedWirelessProductFamily())
                {
                    destinationInstrument.UserControlManager.SidesLinkedForE2EVolumeControl = false;
                }

                // Receives the state by ref, so it can add to the snapshot that
                // ExecuteBodyOnCommThread later uses.
                task.FirmwareDefinitionSupport.RestoreFactorySettingsPre(CommunicationAgent, Side, ref _restoreFactorySettingsState, destinationInstrument);

                if (_inlineReceiverChange)
                {
                    fittingMda.ResumeFittingMDAChangedEvent();
                }
            }

            // Snapshot of the battery usage flag; it is written back to the destination only for a
            // ReceiverChange user action.
            _restoreFactorySettingsState.rechargeableBatteryHasBeenUsed = destinationInstrument.RechargeableBatteryHasBeenUsed;

            // For fall management, private system parameters are enabled and read from the device
            // first, so the two private values captured below reflect the device.
            if (destinationInstrument.Has(AudiologyFeature.FallManagement))
            {
                var hia = ((HIAInstrument)destinationInstrument);
                var programmingService = CommunicationAgent.GetInitializedProgrammingService();

                // Private parameters must be enabled in the firmware data before the read below
                // can include them.
                FirmwareDataBuilder.EnablePrivateParameters(((EngineeringInstrument)hia).FirmwareData);

                // Reads only the system private parameters from the device, then applies them to
                // the task's instrument.
                var ris = new ReadTransactionInstructions(Side, InstrumentContentTypes.SystemPrivateParameters, true);
                var irt = programmingService.ReadAndCreateTransaction(task.HiaAudiologyInstrumentHandle, ris);
                task.FirmwareDefinitionSupport.ApplyReadTransaction(task.HiaAudiologyInstrumentHandle, task.AudiologyInstrument, irt, false);

                // Marks the system private parameter block as read on the task.
                task.BlocksRead |= InstrumentContentTypes.SystemPrivateParameters; 

                // These two values are written back only for a ReceiverChange user action.
                _restoreFactorySettingsState.privateFallDetectionEnabledValue = hia.GetParamValue(MemoryTypeID.System, ParamIdentifier.PrivateFallDetectionEnabled);
                _restoreFactorySettingsState.privateManualAlertEnabledValue = hia.GetParamValue(MemoryTypeID.System, ParamIdentifier.PrivateManualAlertEnabled);
            }

            // For NFMI CROS devices the custom memory's CrosBiCrosMode position is kept, and
            // restored only for a ReceiverChange user action.
            if (destinationInstrument.IsNFMICrosDevice())
            {
                // The stored position is cast to CrosBiCrosMode here and cast back to an int when
                // it is restored.
                _restoreFactorySettingsState.customMemoryCrosBiCrosMode = (CrosBiCrosMode)((IPositionAdjustment)destinationInstrument.GetCustomMemory().Adjustments["CrosBiCrosMode"]).Position;
            }

        }

        /// <summary>
        /// Runs the device-side part of the swap and ends with one write of every content type
        /// collected in instrumentContent. The first argument of UpdateProgress rises from 10 to
        /// 100 across the steps.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            _progressObserver.UpdateProgress(10, 0);
            Instrument task = null;
            IAudiologyInstrument destInstrument = null;
            IAudiologyInstrumentHandle destInstrumentHandle = null;
            var programmingService = CommunicationAgent.GetInitializedProgrammingService();

            // Fitting parameters and all MDAs are always written, and each later step ORs in the
            // content types it changed.
            var instrumentContent = InstrumentContentTypes.FittingParameters | InstrumentContentTypes.AllMdas;

            // An unrecognized state object gives Unknown, which fails here before any device
            // communication.
            var userAction = DiscernSwapFitUserAction(_stateObject);
            if (userAction == SwapFitUserAction.Unknown)
            {
                throw new AudiologyException("User Action cannot be Unknown");
            }

            // thisLock belongs to this task instance, so the lock only keeps out other threads
            // that run this same task.
            lock (thisLock)
            {
                //communication with destination instrument
                task = CommunicationAgent._instruments[Side];

                // Reads the task's current instrument, which PreProcessOnMainThread may have
                // replaced or changed in place.
                destInstrument = task.AudiologyInstrument;
                destInstrumentHandle = task.HiaAudiologyInstrumentHandle;

                // The source instrument (_aiSource) could be the same as aiDestination.
                if (destInstrument == null || _aiSource == null)
                {
                    // Returns without a write and without reaching 100% progress.
                    return;
                }

                if (!AreSourceAndDestinationWiCrosSwapFitCompatible(_aiSource, destInstrument))
                {
                    // Unlike the null case, incompatibility reports completion before returning.
                    _progressObserver.UpdateProgress(100, 4);
                    return;
                }

                // Collects extra content to read from the device before the swap. Whatever is read
                // here is also added to the final write.
                var instrumentContentForCreateSwapFitMda = InstrumentContentTypes.None;

                // First we have to process the matrix.
                if (_restoreFactorySettingsState.bMatrixChange)
                {
                    // Matrix-change restore steps run in a fixed order: read, restore and tune,
                    // write, clean up, and then the post-write step, which gets the default voice
                    // language position from the state.
                    _progressObserver.UpdateProgress(15, 0);

                    // read in the vcadjustments only (barridge indexes)
                    task.FirmwareDefinitionSupport.RestoreFactorySettingsReadInExecute(CommunicationAgent, Side, ref _restoreFactorySettingsState, task);

                    // this will do a restore factory settings and tune the memories
                    task.FirmwareDefinitionSupport.RestoreFactorySettingsExecute(destInstrument, ref _restoreFactorySettingsState);
                    // Progress moves from 15 to 30 across the matrix-change restore steps.
                    _progressObserver.UpdateProgress(20, 1);

                    // write out restore factory settings
                    task.FirmwareDefinitionSupport.WriteRestoreFactorySettingsExecute(CommunicationAgent, Side, _restoreFactorySettingsState, task);
                    _progressObserver.UpdateProgress(25, 1);

                    // clean up
                    task.FirmwareDefinitionSupport.RestoreFactorySettingsPost(destInstrument, ref _restoreFactorySettingsState);

                    // Runs after RestoreFactorySettingsPost and takes the default voice language
                    // position held in the restore state.
                    task.FirmwareDefinitionSupport.WriteRestoreFactorySettingsPost(CommunicationAgent, Side, _restoreFactorySettingsState.defaultVoiceLanguagePosition, task, true);
                    _progressObserver.UpdateProgress(30, 2);
                }

                // Devices with the public-address firmware feature also read the E2E peer, linked
                // remote and multicast public addresses; others read only the wireless
                // configuration.
                if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration))
                {
                    _progressObserver.UpdateProgress(35, 3);
                    if (CommunicationAgent.AidSupportsFWDefinitionFeature(Side, FirmwareDefinitionSupportedFeatures.WirelessE2EPeerAddressPublic))
                    {
                        instrumentContentForCreateSwapFitMda = InstrumentContentTypes.Wireless_Configuration |
                            InstrumentContentTypes.WirelessE2EPeerAddrPublic |
                            InstrumentContentTypes.WirelessLinkedRemoteAddrPublic |
                            InstrumentContentTypes.WirelessRxMulticastAddrPublic;
                    }
                    else
                    {
                        instrumentContentForCreateSwapFitMda = InstrumentContentTypes.Wireless_Configuration;
                    }
                }

                // REM data is read so it can be reset on the destination model a few lines below.
                if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedRealEarMeasurement))
                {
                    instrumentContentForCreateSwapFitMda |= InstrumentContentTypes.RealEarMeasurementData;
                }

                // Self-diagnosis data is wanted on firmware older than 1.0.2 or on any device with
                // the self-diagnostics feature.
                var readSelfDiagnosisData = !destInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.FIRMWARE_1_0_2) || destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics);
                // The self-diagnosis read is added only when the acoustic option or matrix
                // changes.
                if ((_restoreFactorySettingsState.bAcousticOptionChange ||
                    _restoreFactorySettingsState.bMatrixChange) &&
                    readSelfDiagnosisData)
                {
                    instrumentContentForCreateSwapFitMda |= InstrumentContentTypes.SelfDiagnosisData;
                }

                // Despite its name, this flag only decides whether the data log is cleared below;
                // a receiver change keeps the log.
                var clearFbc = true;
                if (userAction == SwapFitUserAction.ReceiverChange)
                {
                    clearFbc = false;
                }

                // Get the data we'd need
                if (instrumentContentForCreateSwapFitMda != InstrumentContentTypes.None)
                {
                    // One read transaction fetches everything selected above and applies it to the
                    // destination. Those types are then added to the final write so they go back
                    // to the device.
                    var ris = new ReadTransactionInstructions(Side, CommunicationAgent.ProgrammerHandle, instrumentContentForCreateSwapFitMda, true);
                    var irt = programmingService.ReadAndCreateTransaction(destInstrumentHandle, ris);
                    _progressObserver.UpdateProgress(40, 3);
                    task.FirmwareDefinitionSupport.ApplyReadTransaction(destInstrumentHandle, destInstrument, irt, false);
                    instrumentContent |= instrumentContentForCreateSwapFitMda;
                }

                // Advanced REM model error and measured RECD are turned off on every swap, whether
                // or not the acoustics changed.
                if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedRealEarMeasurement))
                {
                    destInstrument.Model.UseAdvancedRealEarModelError = false;
                    destInstrument.Model.UseMeasuredRECD = false;
                }
                // Auto REM data is cleared only when the model was using it.
                if (destInstrument.Has(AudiologyFeature.AutoRealEarMeasurement) && destInstrument.Model.UseAutoREMModelError)
                {
                    destInstrument.Model.UseAutoREMModelError = false;
                    destInstrument.Model.ClearAutoRealEarMeasurementData();
                }

                //TFT 8053412 on acoustic option change OR matrix change  the following dataimages should be cleared and written if the gender doesn't match the hearingAid:
                //TFT 8188080 VAD, FBC, FBC2
                //TFT 8188056 IdentifyHearingAid
                //TFT 9587877
                if (_restoreFactorySettingsState.bAcousticOptionChange ||
                    _restoreFactorySettingsState.bMatrixChange)
                {
                    // Advanced real-ear data is cleared only when the acoustics or the matrix
                    // change.
                    if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedRealEarMeasurement))
                    {
                        destInstrument.Model.ClearAdvancedRealEarData();
                    }
                }

                // ClearFBC returns the content types it touched, which are added to the write.
                // Faraday-or-newer devices always take this step.
                if (_restoreFactorySettingsState.bAcousticOptionChange ||
                    _restoreFactorySettingsState.bMatrixChange ||
                    destInstrument.IsFaradayOrNewer())
                {
                    instrumentContent |= task.FirmwareDefinitionSupport.ClearFBC(destInstrument);
                }

                // Clearing the data log needs both the data logging feature and a user action
                // other than a receiver change.
                if (clearFbc && destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DataLogging))
                {
                    programmingService.ClearDataLog(Side, destInstrumentHandle, task.AudiologyInstrument);
                }

                _progressObserver.UpdateProgress(45, 3);

                ((HIAInstrument)destInstrument).ClearSelfLearning();

                // Records the voice language position before SwapDevice, so a change can be
                // detected afterwards. -1 means the adjustment is missing.
                var defaultVoiceLanguagePos = -1;
                if (destInstrument.Adjustments["VoiceLanguage"] != null)
                {
                    defaultVoiceLanguagePos = ((IPositionAdjustment)destInstrument.Adjustments["VoiceLanguage"]).Position;
                }

                // The instrument on the opposite side, which may be null when only one side is
                // connected.
                var otherInstrument = destInstrument.Side == Side.Left
                    ? CommunicationAgent._instruments[Side.Right].AudiologyInstrument
                    : CommunicationAgent._instruments[Side.Left].AudiologyInstrument;

                var hasCrossInstrumentVolumeControl = false;
                var didRegisterOtherInstrument = false;
                // A provider for the other instrument is registered only if none is registered
                // yet. The flag makes the finally block remove only a provider this task added.
                if (otherInstrument != null)
                {
                    var serviceRegistration = destInstrument.ExternalServices.GetService<IOtherInstrumentProvider>();
                    if (serviceRegistration == null)
                    {
                        var otherInstrumentProvider = new CommunicationAgent.OtherInstrument(destInstrument, otherInstrument);
                        destInstrument.ExternalServices.RegisterService<IOtherInstrumentProvider>(otherInstrumentProvider);
                        didRegisterOtherInstrument = true;
                    }

                    // Cross-instrument volume control is reported whenever an opposite instrument
                    // exists, whether or not a provider was registered here.
                    hasCrossInstrumentVolumeControl = true;
                }
                try
                {
                    // True for receiver gain changes and passed to SwapDevice.
                    var isReceiverGainChangeNoWrite = _restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.ReceiverGainChange;

                    // A receiver change keeps the source's CROS/BiCROS device type and, for
                    // fitting MDA version 6, its last catalog read.
                    if (userAction == SwapFitUserAction.ReceiverChange)
                    {
                        destInstrument.CrosBiCrosDeviceType = _aiSource.CrosBiCrosDeviceType;

                        if (_aiSource.FittingMDA is IFittingMdaV6)
                        {
                            ((IFittingMdaV6)destInstrument.FittingMDA).LastCatalogRead = ((IFittingMdaV6)_aiSource.FittingMDA).LastCatalogRead;
                        }
                    }

                    // Restores the tinnitus custom data captured from the source in
                    // PreProcessOnMainThread, only for SwapFit.
                    if (userAction == SwapFitUserAction.SwapFit && destInstrument.Has(AudiologyFeature.CustomTinnitusDataBlocks))
                    {
                        ((HIAInstrument)destInstrument).RestoreTinnitusCustomData(_restoreFactorySettingsState.tinnitusCustomData);
                        instrumentContent |= InstrumentContentTypes.Tinnitus_CustomData;
                    }

                    var swapFit = new HIASwapFit();

                    // Does the actual transfer of settings from source to destination. It reports
                    // progress through the observer's UpdateProgress callback.
                    swapFit.SwapDevice(_aiSource, destInstrument, _connector, _vent, _apiId, _earpiece, _earbud, _tubeSize, _ricReceiverType,
                        _progressObserver.UpdateProgress, 3, isReceiverGainChangeNoWrite, userAction, hasCrossInstrumentVolumeControl, _userPreferenceVoiceLanguagePosition, otherInstrument);

                    // The self-check is cleared under the same condition as ClearFBC. The
                    // self-diagnosis content types that the device supports are then added to the
                    // write.
                    if (_restoreFactorySettingsState.bAcousticOptionChange ||
                        _restoreFactorySettingsState.bMatrixChange ||
                        destInstrument.IsFaradayOrNewer())
                    {
                        task.FirmwareDefinitionSupport.ClearSelfCheck(destInstrument);

                        if (destInstrument.Has(AudiologyFeature.SelfDiagnostics))
                        {
                            instrumentContent |= InstrumentContentTypes.SelfDiagnosisData;
                        }

                        if (destInstrument.Has(AudiologyFeature.SelfDiagnostics2))
                        {
                            instrumentContent |= InstrumentContentTypes.SelfDiagnosis2Data;
                        }

                        if (destInstrument.Has(AudiologyFeature.SelfDiagnostics3))
                        {
                            // SelfDiagnostics3 also adds the version-2 self-diagnosis data, so
                            // such devices write both blocks.
                            instrumentContent |= InstrumentContentTypes.SelfDiagnosis2Data;
                            instrumentContent |= InstrumentContentTypes.SelfDiagnosis3Data;
                        }
                    }

                    // For receiver gain changes, the quiet-gain-reduction and indicator positions
                    // snapshotted from the source are put back after SwapDevice.
                    if (_restoreFactorySettingsState.processType == RestoreFactorySettingsProcessType.ReceiverGainChange)
                    {
                        var fmda = (IFittingMdaV1)destInstrument.FittingMDA;

                        // Only memories whose index was captured in the snapshot are visited, so
                        // the dictionary lookups below cannot miss.
                        foreach (var memory in destInstrument.GetAllMemories().Where(m => { return _restoreFactorySettingsState.QuietGainReductionPositions.ContainsKey(m.MemoryIndex); }))
                        {
                            var quietGainReduction = memory.Adjustments["QuietGainReduction"];

                            // Skips memories without the adjustment, entries stored as -1, and
                            // memories whose environment is Custom.
                            if (quietGainReduction != null && _restoreFactorySettingsState.QuietGainReductionPositions[memory.MemoryIndex] != -1)
                            {
                                // The custom memory memories are not available yet.
                                if (fmda.GetMemoryEnvironment(memory.MemoryIndex) != MemoryEnvironment.Custom)
                                {
                                    ((IPositionAdjustment)quietGainReduction).Position = _restoreFactorySettingsState.QuietGainReductionPositions[memory.MemoryIndex];
                                }
                            }
                        }

                        // IndicatorPositions is only set when the destination lacked per-input
                        // stream settings, so this block is skipped otherwise.
                        if (_restoreFactorySettingsState.IndicatorPositions != null)
                        {
                            foreach (var indicatorPosition in _restoreFactorySettingsState.IndicatorPositions)
                            {
                                // Names the destination lacks, and entries stored as -1, are left
                                // unchanged.
                                if (destInstrument.Adjustments[indicatorPosition.Key] != null && indicatorPosition.Value != -1)
                                {
                                    ((IPositionAdjustment)destInstrument.Adjustments[indicatorPosition.Key]).Position = indicatorPosition.Value;
                                }
                            }
                        }
                    }

                    // Same condition as the capture in PreProcessOnMainThread, so the stored
                    // address is only written back when it was read.
                    if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration) &&
                        _aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration))
                    {
                        ((HIAInstrument)destInstrument).RestoreRemoteControlAddressFromCurrentView(_remoteControlAddress);
                    }
                }
                finally
                {
                    // The finally block removes the provider even if SwapDevice throws, but only
                    // when this task registered it.
                    if (didRegisterOtherInstrument)
                    {
                        destInstrument.ExternalServices.UnregisterService<IOtherInstrumentProvider>();
                    }
                }

                //VoiceDirectory is always a full file now
                instrumentContent |= InstrumentContentTypes.VoiceNotificationDirectory;
                // Per-input stream settings also write indicator blocks, tone specifications and
                // voice wave data.
                if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.STREAM_SETTINGS_PER_INPUT_TYPE))
                {
                    instrumentContent |= InstrumentContentTypes.IndicatorBlocks;
                    instrumentContent |= InstrumentContentTypes.ToneSpecifications;
                    instrumentContent |= InstrumentContentTypes.VoiceNotificationWaveData;
                }

                //if speech language changed, downdload speech indicators
                if (destInstrument.Adjustments["VoiceLanguage"] != null
                    && defaultVoiceLanguagePos != ((IPositionAdjustment)destInstrument.Adjustments["VoiceLanguage"]).Position
                    && ((IPositionAdjustment)destInstrument.Adjustments["VoiceLanguage"]).Position != 0)
                {
                    // A voice language that changed and is not position 0 triggers a download of
                    // speech indicators, using the adjustment's Value converted to an int. For
                    // example, 2 before and 5 after downloads; 2 before and 0 after does not.
                    programmingService.DownloadSpeechIndicators(Side, destInstrumentHandle, destInstrument,
                        Convert.ToInt32(destInstrument.Adjustments["VoiceLanguage"].Value), false);

                    instrumentContent |= InstrumentContentTypes.VoiceNotificationWaveData;
                    instrumentContent |= InstrumentContentTypes.VoiceNotificationSet;
                    instrumentContent |= InstrumentContentTypes.VoiceNotificationWaveData;
                }
            }

            // All fitting MDA edits below are made in memory and reach the device through the
            // FittingMda flag added before the write.
            var fmdaWr = destInstrument.FittingMDA;

            // Autofit flag is write accessible to subvendors so we need to update it.
            // API - 60792
            if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SPEECH_ENHANCER))
            {
                // AutoFitHasRun is set true for a swap fit and false for a non-inline receiver
                // change. An inline receiver change leaves it as it was.
                if (userAction == SwapFitUserAction.ReceiverChange)
                {
                    if (!_inlineReceiverChange)
                    {
                        ((IFittingMdaV1)fmdaWr).AutoFitHasRun = false;
                    }
                }
                else
                {
                    ((IFittingMdaV1)fmdaWr).AutoFitHasRun = true;
                }
            }

            if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceLevelGeneration2))
            {
                // The dialog flag is kept from the source only for a receiver change; a swap fit
                // always clears it. FitTime is set to the current local time.
                var experienceManagerDialogDestination = userAction == SwapFitUserAction.ReceiverChange ? ((IFittingMdaV1)_aiSource.FittingMDA).ShouldShowExperienceManagerDialog : false;
                ((IFittingMdaV1)fmdaWr).FitTime = DateTime.Now;
                ((IFittingMdaV6)fmdaWr).ShouldShowExperienceManagerDialog = experienceManagerDialogDestination;
                // When the dialog is not shown, the experience level is taken from the source. A
                // source below version 6 maps level 3 to Experienced and any other level to
                // Familiar; a version-6 source gives its initial-fit level.
                if (!experienceManagerDialogDestination)
                {
                    if (!(_aiSource.FittingMDA is IFittingMdaV6))
                    {
                        var experienceManagerLevelInSource = ((IFittingMdaV1)_aiSource.FittingMDA).ExperienceManagerLevel;
                        ((IFittingMdaV6)fmdaWr).ExperienceManagerLevel = experienceManagerLevelInSource;
                        ((IFittingMdaV6)fmdaWr).ExperienceLevelGeneration2 = experienceManagerLevelInSource == 3 ? ExperienceLevelGeneration2.Experienced : ExperienceLevelGeneration2.Familiar;
                    }
                    else
                    {
                        ((IFittingMdaV6)fmdaWr).InitialFitExperienceLevel = ((IFittingMdaV6)_aiSource.FittingMDA).InitialFitExperienceLevel;
                    }
                }
            }

            // BTE devices record that the receiver change prompt occurred and end the in-progress
            // flag. Hearing-aid-only devices of other types only end the in-progress flag.
            if (destInstrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Bte)
            {
                ((IFittingMdaV1)fmdaWr).ReceiverChangePromptOccurred = true;
                ((IFittingMdaV1)fmdaWr).ReceiverChangeInProgress = false;
            }
            else if (destInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                ((IFittingMdaV1)fmdaWr).ReceiverChangeInProgress = false;
            }

            // TFT 10418155 - Make sure to show the Touch Memory and Volume Control prompt only when performing Auto SysDiag tasks.
            if (userAction != SwapFitUserAction.ReceiverChange &&
                destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TapUserControl))
            {
                ((IFittingMdaV1)fmdaWr).TouchMemoryAndVolumeControlConfigurationPromptOccurred = true;
            }

            // When both sides support first-fit target matching on memory 6, the source's value is
            // copied. When only the destination does, the snapshot from PreProcessOnMainThread is
            // used. Otherwise the flag is not changed.
            if (fmdaWr is IFittingMdaV2)
            {
                // The written value of FirstTargetMatchAppliedToMem6 depends on whether the source supports the field or not.
                // If the source supports FirstTargetMatchAppliedToMem6, then we adopt that value into the one being
                // written, We make no changes to FirstTargetMatchAppliedToMem6 if the source does not, because that indicates
                // FirstTargetMatchAppliedToMem6 is not supported on firmware platforms newer than Dot if Flex is programming.
                if (_aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.ApplyTargetMatchToMem6DuringFirstFit) &&
                    destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ApplyTargetMatchToMem6DuringFirstFit))
                {
                    ((IFittingMdaV2)fmdaWr).FirstTargetMatchAppliedToMem6 = (_aiSource.FittingMDA as IFittingMdaV2).FirstTargetMatchAppliedToMem6;
                }
                else if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ApplyTargetMatchToMem6DuringFirstFit))
                {
                    ((IFittingMdaV2)fmdaWr).FirstTargetMatchAppliedToMem6 = _restoreFactorySettingsState.FirstTargetMatchAppliedToMem6;
                }
            }

            // For a swap fit, the sides keep their own rechargeable battery status
            if (userAction == SwapFitUserAction.ReceiverChange)
            {
                // Restores the flag snapshotted in PreProcessOnMainThread; for a swap fit the
                // destination keeps whatever value the swap produced.
                destInstrument.RechargeableBatteryHasBeenUsed = _restoreFactorySettingsState.rechargeableBatteryHasBeenUsed;
            }

            // Bluetooth wireless configuration adds both wireless information blocks to the write.
            if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothWirelessConfiguration))
            {
                instrumentContent |= InstrumentContentTypes.WirelessInformation1;
                instrumentContent |= InstrumentContentTypes.WirelessInformation2;
            }

            // Step counter and auto sleep each add their IMU content types.
            if (destInstrument.Has(AudiologyFeature.HealthableStepCounter))
            {
                instrumentContent |= InstrumentContentTypes.IMUFeatures;
                instrumentContent |= InstrumentContentTypes.IMUBlocks;
            }

            if (destInstrument.Has(AudiologyFeature.AutoSleep))
            {
                instrumentContent |= InstrumentContentTypes.IMUAutoSleepWake;
            }

            // Emergency management is always written for fall management. A receiver change also
            // restores the two private values and writes the system private parameters.
            if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FallManagement))
            {
                instrumentContent |= InstrumentContentTypes.EmergencyManagement;

                if (userAction == SwapFitUserAction.ReceiverChange)
                {
                    var hia = (HIAInstrument)destInstrument;
                    hia.SetParamValue(MemoryTypeID.System, ParamIdentifier.PrivateFallDetectionEnabled, _restoreFactorySettingsState.privateFallDetectionEnabledValue);
                    hia.SetParamValue(MemoryTypeID.System, ParamIdentifier.PrivateManualAlertEnabled, _restoreFactorySettingsState.privateManualAlertEnabledValue);

                    instrumentContent |= InstrumentContentTypes.SystemPrivateParameters;
                }
            }

            ((IFittingMdaV1)fmdaWr).AllowedToBeReadByAnyZenrovioInspire = _restoreFactorySettingsState.AllowedToBeReadByAnyZenrovioInspire;
            ((IFittingMdaV1)fmdaWr).CheckForFittingFormulaConflict = false;

            // Added unconditionally so the fitting MDA edits above are written.
            instrumentContent |= InstrumentContentTypes.FittingMda;

            // The auto acclimatization log is written whenever the destination supports the
            // feature. The start level is copied only when the source supports it too.
            if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                if (_aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
                {
                    ((IFittingMdaV2)destInstrument.FittingMDA).AutoAcclimatizationStartLevel = ((IFittingMdaV2)_aiSource.FittingMDA).AutoAcclimatizationStartLevel;
                }

                instrumentContent |= InstrumentContentTypes.AutoAcclimatizationLog;
            }

            // Restores the NFMI CROS mode captured in PreProcessOnMainThread, only for a receiver
            // change.
            if (destInstrument.IsNFMICrosDevice() && userAction == SwapFitUserAction.ReceiverChange)
            {
                ((IPositionAdjustment)destInstrument.GetCustomMemory().Adjustments["CrosBiCrosMode"]).Position = (int)_restoreFactorySettingsState.customMemoryCrosBiCrosMode;
            }

            // These product families also write stream settings per input type.
            if (destInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
            {
                instrumentContent |= InstrumentContentTypes.StreamSettingsPerInputType;
            }

            // for swap fit, we need to write ANSDX 3 from the source to the destination.
            if (destInstrument.Has(AudiologyFeature.SelfDiagnostics3) &&
                userAction == SwapFitUserAction.SwapFit)
            {
                // Only a swap fit writes the self-diagnosis 3 data taken from the source.
                instrumentContent |= InstrumentContentTypes.SelfDiagnosis3Data;
            }

            if (destInstrument.Has(AudiologyFeature.ContextualUI))
            {
                instrumentContent |= InstrumentContentTypes.ContextualUI;
            }

            _progressObserver.UpdateProgress(95, 3);
            // One write transaction covers every content type collected since the start of this
            // method and goes to both volatile and non-volatile memory.
            var writeT = new WriteTransactionInstructions(Side, instrumentContent, InstrumentWriteOptions.VolatileAndNonVolatile);
            var iwt = task.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(destInstrumentHandle, writeT);

            programmingService.WriteTransaction(destInstrumentHandle, iwt);

            _log.Info($"Completed Task Swap Fit on {destInstrument.Side}");

            _progressObserver.UpdateProgress(100, 4);
        }

        /// <summary>
        /// No main-thread work is needed after the write.
        /// </summary>
        public override void PostProcessOnMainThread() { }

        #endregion

        #region TaskSwapFit Utilities
        /// <summary>
        /// Maps the task's state object to a user action. Anything that is not a non-empty string
        /// containing one of the two keys gives Unknown.
        /// </summary>
        private SwapFitUserAction DiscernSwapFitUserAction(object stateObject)
        {
            var userAction = SwapFitUserAction.Unknown;

            if (stateObject is string)
            {
                var userActionResponse = (string)stateObject;
                if (!string.IsNullOrEmpty(userActionResponse))
                {
                    // The receiver-change key is checked first, so a string containing both keys
                    // gives ReceiverChange.
                    if (userActionResponse.Contains("ReceiverGainChangeRetainSettings"))
                    {
                        userAction = SwapFitUserAction.ReceiverChange;
                    }
                    else if (userActionResponse.Contains("SwapFit"))
                    {
                        userAction = SwapFitUserAction.SwapFit;
                    }
                }
            }

            return userAction;
        }

        /// <summary>
        /// Returns false exactly when one side is hearing-aid-only and the other is not. For
        /// example, two remotes of different types pass, but a hearing aid paired with a remote
        /// fails. The source side of the comparison is read from the _aiSource field.
        /// </summary>
        private bool AreSourceAndDestinationWiCrosSwapFitCompatible(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            // Only do compatible Remote to Remote or Hearing aid to hearing aid
            if ((_aiSource.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly && aiDestination.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly) ||
                (_aiSource.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly && aiDestination.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly))
            {
                return false;
            }

            return true;
        }

        #endregion

        //=================================================
        // Static Elements
        //=================================================
        private readonly object thisLock = new object();
        /// <summary>
        /// Logs the start and completion of each swap with the destination side.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(TaskSwapFit));

    }
}
