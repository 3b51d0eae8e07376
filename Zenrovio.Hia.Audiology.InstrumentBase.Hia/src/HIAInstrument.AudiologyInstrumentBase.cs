#region Usings

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
#endregion

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// The HIA base's answers to the members that <see cref="AudiologyInstrumentBase"/> leaves to
    /// the derived instrument and that the HIA families (Roxo, Tatra, Tesla...) take from here:
    /// identity and fitting data, managers, pairing, battery and the HIA-wide hooks. A family
    /// overrides what its own firmware holds.
    /// </summary>
    public abstract partial class HIAInstrument
    {
        #region Variables

        private Model _model;
        private VolumeControlManager _volumeControlManager;
        private IUserControlManager _userControlManager;
        private MaxStableGainCurveHandler _maxStableGainCurveHandler;
        private IAccessoryPairingManager _accessoryPairingManager;
        private readonly Memories _nonVisibleMemories = new Memories();
        private string _patientName = string.Empty;
        private string _pairAddress;
        private string _pairedNFMIInstrumentAddress;
        private string _pairedBluetoothAddress = string.Empty;
        private string _pairedBluetoothSerialNumber = string.Empty;
        private CrosBiCrosDeviceType _crosBiCrosDeviceType = CrosBiCrosDeviceType.Standard;
        private EarpieceType? _earpieceType;
        private EarbudType? _earbudType;
        private Side _side = Side.Undefined;

        #endregion

        #region Model, configuration and managers

        public override Model Model
        {
            get { return _model ?? (_model = CreateModel()); }
        }

        /// <summary>
        /// The firmware configuration of the engineering instrument; null before one is attached.
        /// </summary>
        public override IFirmwareConfiguration FirmwareConfig
        {
            get
            {
                if (m_engineeringInstrument == null || m_engineeringInstrument.FirmwareData == null)
                {
                    return null;
                }
                return new HiaFirmwareConfiguration(m_engineeringInstrument.FirmwareData.FirmwareConfig);
            }
        }

        public override VolumeControlManager VolumeControlManager
        {
            get { return _volumeControlManager ?? (_volumeControlManager = new VolumeControlManager(this)); }
        }

        public override IUserControlManager UserControlManager
        {
            get { return _userControlManager ?? (_userControlManager = CreateAppropriateUserControlManager()); }
        }

        public override IMaxStableGainCurveHandler MaxStableGainCurveHandler
        {
            get { return _maxStableGainCurveHandler ?? (_maxStableGainCurveHandler = new MaxStableGainCurveHandler(this)); }
        }

        /// <summary>
        /// Made on first use by <see cref="CreateAccessoryPairingManager"/>; null for a family
        /// that pairs no accessories.
        /// </summary>
        public override IAccessoryPairingManager AccessoryPairingManager
        {
            get { return _accessoryPairingManager ?? (_accessoryPairingManager = CreateAccessoryPairingManager()); }
        }

        /// <summary>
        /// The memories the builder keeps out of <see cref="AudiologyInstrumentBase.Memories"/>.
        /// </summary>
        public override Memories NonVisibleMemories
        {
            get { return _nonVisibleMemories; }
        }

        public override T GetInstrumentService<T>()
        {
            // A service the family registered comes first; the lock and receiver-type services
            // come from the fitting data area.
            return instrumentServiceFactory.GetInstance<T>() ?? GetFittingMdaInstrumentService<T>();
        }

        public override IAdjustment VolumeControlEnabledAdjustment
        {
            get { return Adjustments["PhysicalVolumeControlEnabled"]; }
        }

        /// <summary>
        /// True while the user controls are set to work like a digital rotary volume control, as
        /// the V2 fitting data area records.
        /// </summary>
        public override bool FunctionsLikeDRVC
        {
            get
            {
                IFittingMdaV2 fittingMda = FittingMDA as IFittingMdaV2;
                return fittingMda != null && fittingMda.FunctionsLikeDigitalRotaryVC;
            }
        }

        #endregion

        #region Identity and fitting data

        /// <summary>
        /// The side, kept in the V1 fitting data area when there is one.
        /// </summary>
        public override Side Side
        {
            get
            {
                IFittingMdaV1 fittingMda = FittingMDA as IFittingMdaV1;
                return fittingMda != null ? fittingMda.Side : _side;
            }
            set
            {
                IFittingMdaV1 fittingMda = FittingMDA as IFittingMdaV1;
                if (fittingMda != null)
                {
                    fittingMda.Side = value;
                }
                _side = value;
            }
        }

        /// <summary>
        /// The patient name, kept in the V2 fitting data area when there is one.
        /// </summary>
        public override string PatientName
        {
            get
            {
                IFittingMdaV2 fittingMda = FittingMDA as IFittingMdaV2;
                return fittingMda != null ? fittingMda.PatientName : _patientName;
            }
            set
            {
                IFittingMdaV2 fittingMda = FittingMDA as IFittingMdaV2;
                if (fittingMda != null)
                {
                    fittingMda.PatientName = value;
                }
                _patientName = value;
            }
        }

        /// <summary>
        /// Records the fit depth in the V1 identity data area.
        /// </summary>
        public override void SetFitDepth(FitDepth fitDepth)
        {
            IAudiologyIdentityMdaV1 identityMda = IdentityMDA as IAudiologyIdentityMdaV1;
            if (identityMda != null)
            {
                identityMda.FitDepthId = (int)fitDepth;
            }
        }

        public override CrosBiCrosDeviceType CrosBiCrosDeviceType
        {
            get { return _crosBiCrosDeviceType; }
            set { _crosBiCrosDeviceType = value; }
        }

        /// <summary>
        /// The earpiece type; until one is set, the one of the model's acoustic option.
        /// </summary>
        public override EarpieceType EarpieceType
        {
            get
            {
                if (_earpieceType.HasValue)
                {
                    return _earpieceType.Value;
                }
                IAcousticOption acousticOption = Model.AcousticOptionWithVent;
                return acousticOption != null ? acousticOption.EarpieceType : default(EarpieceType);
            }
            set { _earpieceType = value; }
        }

        /// <summary>
        /// The earbud type; until one is set, the one of the model's acoustic option.
        /// </summary>
        public override EarbudType EarbudType
        {
            get
            {
                if (_earbudType.HasValue)
                {
                    return _earbudType.Value;
                }
                IAcousticOption acousticOption = Model.AcousticOptionWithVent;
                return acousticOption != null ? acousticOption.EarbudType : default(EarbudType);
            }
            set { _earbudType = value; }
        }

        /// <summary>
        /// The reserve gain the best fit aims for.
        /// </summary>
        public override float DesiredReserveGain { get; set; }

        public override bool IsCloudFitting { get; set; }

        public override bool NotProcessedDueToFactoryReset { get; set; }

        public override bool SupportedAutoPathBeforeInspire30
        {
            get { return Definition.SupportsAudiologyFeature(AudiologyFeature.SupportedAutoPathBeforeInspire30); }
        }

        /// <summary>
        /// The firmware upgrade state, from the V1 fitting data area: with no upgrade in progress
        /// only the settled state (<see cref="HAFirmwareUpgradeState.FirmwareAndParametersValid"/>) is included, else the recorded state.
        /// </summary>
        public override bool DoesCurrentFFUStateInclude(HAFirmwareUpgradeState checkState)
        {
            IFittingMdaV1 fittingMda = FittingMDA as IFittingMdaV1;
            if (fittingMda == null)
            {
                return false;
            }
            if (!fittingMda.HAFirmwareUpgradeInProgress)
            {
                return checkState == HAFirmwareUpgradeState.FirmwareAndParametersValid;
            }
            return fittingMda.HAFirmwareUpgradeStatus == checkState;
        }

        #endregion

        #region Memories

        /// <summary>
        /// The star normal memory is the first memory (lowest index) whose environment is Normal;
        /// with no Normal memory, the first memory of the instrument.
        /// </summary>
        public override int FindStarNormalMemoryIndex()
        {
            List<IMemory> memories = GetAllMemories().OrderBy(m => m.MemoryIndex).ToList();
            IMemory starNormal = memories.FirstOrDefault(m => m.MemoryEnvironment == MemoryEnvironment.Normal) ?? memories.FirstOrDefault();
            return starNormal != null ? starNormal.MemoryIndex : 0;
        }

        public override IEnumerable<IMemory> GetAllMemoriesWithStarNormalFirst()
        {
            int starNormalMemoryIndex = FindStarNormalMemoryIndex();
            List<IMemory> memories = GetAllMemories().ToList();
            return memories.Where(m => m.MemoryIndex == starNormalMemoryIndex)
                .Concat(memories.Where(m => m.MemoryIndex != starNormalMemoryIndex))
                .ToList();
        }

        /// <summary>
        /// The memory the builder marked as the custom memory; null when the instrument has none.
        /// </summary>
        public override IMemory GetCustomMemory()
        {
            return GetAllMemories().FirstOrDefault(m => m.IsCustomMemory);
        }

        public override IEnumerable<BestFitGroup> GetBestFitGroups(bool isTargetMatch)
        {
            return GetAllMemories().Where(m => m.Enabled).Select(m => new BestFitGroup(m, isTargetMatch)).ToList();
        }

        #endregion

        #region Adjustments and measurement

        /// <summary>
        /// Sets each adjustment to the position at the same index, in one adjustment change
        /// transaction.
        /// </summary>
        public override void ChangeMultipleAdjustments(IAdjustment[] adjustmentsToChange, int[] newPositions)
        {
            if (adjustmentsToChange == null)
            {
                throw new ArgumentNullException("adjustmentsToChange");
            }
            if (newPositions == null || newPositions.Length != adjustmentsToChange.Length)
            {
                throw new ArgumentException("One position is needed for each adjustment.", "newPositions");
            }
            using (BeginAdjustmentChangeTransaction())
            {
                for (int i = 0; i < adjustmentsToChange.Length; i++)
                {
                    ((IPositionAdjustment)adjustmentsToChange[i]).Position = newPositions[i];
                }
            }
        }

        /// <summary>
        /// A fitting can be copied from an instrument whose identity data area holds adjustments
        /// compatible with this one's.
        /// </summary>
        public override bool IsCompatible(IAudiologyInstrument instrument)
        {
            if (instrument == null || IdentityMDA == null || instrument.IdentityMDA == null)
            {
                return false;
            }
            return IdentityMDA.IsInstrumentAdjustmentCompatible(instrument.IdentityMDA);
        }

        public override void GetAdjustmentMinMaxRangeOutput(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, InputLevel inputLevel, Curve maxCurve, Curve minCurve)
        {
            GetAdjustmentMinMaxRangeOutput(memoryIndex, adjustmentsUsedToMeasure, Model.GetInputLevelFromEnum(inputLevel, memoryIndex), maxCurve, minCurve);
        }

        public override void GetAdjustmentMinMaxRangeGain(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, InputLevel inputLevel, Curve maxCurve, Curve minCurve)
        {
            GetAdjustmentMinMaxRangeGain(memoryIndex, adjustmentsUsedToMeasure, Model.GetInputLevelFromEnum(inputLevel, memoryIndex), maxCurve, minCurve);
        }

        /// <summary>
        /// The HIA base's firmware gives no bulk delay.
        /// </summary>
        public override double BulkDelay
        {
            get { return 0; }
        }

        /// <summary>
        /// Channel centre frequency (Hz) to the firmware channels that sound at it.
        /// </summary>
        public override SortedList<int, int[]> VerifyComfortFrequencyChannelIndexMap
        {
            get
            {
                SortedList<int, int[]> map = new SortedList<int, int[]>();
                IList<int> frequencies = Model.FrequencySetProvider.FirmwareChannelCenterFrequencies.ToList();
                for (int channel = 0; channel < frequencies.Count; channel++)
                {
                    int[] channels;
                    map[frequencies[channel]] = map.TryGetValue(frequencies[channel], out channels)
                        ? channels.Concat(new[] { channel }).ToArray()
                        : new[] { channel };
                }
                return map;
            }
        }

        /// <summary>
        /// The HIA base has no microphone frequency shaping of its own to refresh.
        /// </summary>
        public override void RefreshMicrophoneFrequencyShapingCurve()
        {
        }

        /// <summary>
        /// Copies the measured real-ear data (RECD and real-ear model error choice and curves) of
        /// the source instrument into this one.
        /// </summary>
        public override void CopyRealEarMeasurementDataInto(IAudiologyInstrument sourceInstrument)
        {
            if (sourceInstrument == null)
            {
                throw new ArgumentNullException("sourceInstrument");
            }
            IFittingMdaV1 sourceMda = sourceInstrument.FittingMDA as IFittingMdaV1;
            IFittingMdaV1 destinationMda = FittingMDA as IFittingMdaV1;
            if (sourceMda != null && destinationMda != null)
            {
                destinationMda.UseMeasuredRECD = sourceMda.UseMeasuredRECD;
                destinationMda.UseAdvancedRealEarModelError = sourceMda.UseAdvancedRealEarModelError;
            }
            if (sourceInstrument.Model.CustomRECD.CustomCorrectionCurve != null)
            {
                Model.CustomRECD.SetCustomCurve(sourceInstrument.Model.CustomRECD.CustomCorrectionCurve);
            }
            if (sourceInstrument.Model.CustomREUG.CustomCorrectionCurve != null)
            {
                Model.CustomREUG.SetCustomCurve(sourceInstrument.Model.CustomREUG.CustomCorrectionCurve);
            }
        }

        #endregion

        #region Targets and caches

        /// <summary>
        /// The HIA base sets no max-2cc limit on its music targets (null: no limit).
        /// </summary>
        public override IDictionary<string, double[]> GetMax2ccGainWithoutEnteringOCL(int memoryIndex)
        {
            return null;
        }

        public override void ClearMax2ccGainWithoutEnteringOCLCache()
        {
        }

        /// <summary>
        /// Clears the model's cached maximum-stable-gain curves.
        /// </summary>
        public override void ClearDataCache()
        {
            Model.ClearMSGCurves();
            ClearMax2ccGainWithoutEnteringOCLCache();
        }

        /// <summary>
        /// The target of the memory, built from the audiogram of the fitting data area.
        /// </summary>
        public override Target GetMusicTarget(int memoryIndex)
        {
            IFittingMdaV1 fittingMda = FittingMDA as IFittingMdaV1;
            if (fittingMda == null)
            {
                return null;
            }
            TargetCreationParameters parameters = this.ConstructTargetCreationParameters(memoryIndex, false);
            TargetManager targetManager = new TargetManager(false) { Audiogram = fittingMda.GetAudiogramCopy(true), Coupler = Model.Coupler };
            return targetManager.GetTarget(parameters);
        }

        /// <summary>
        /// The HIA base keeps nothing that depends on the fitting formula.
        /// </summary>
        public override void OnFittingFormulaChanged(FittingFormula previousFittingFormula, FittingFormula newFittingFormula)
        {
        }

        public override bool IsFrequencyTranslationCandidate
        {
            get { return IsFrequencyTranslationBestFitCandidate(true); }
        }

        /// <summary>
        /// Frequency translation rule on the air-conduction thresholds of this side.
        /// </summary>
        public override bool IsFrequencyTranslationBestFitCandidate(bool borderline)
        {
            IFittingMdaV1 fittingMda = FittingMDA as IFittingMdaV1;
            if (fittingMda == null)
            {
                return false;
            }
            Curve audiogram = Audiogram.TranslateATLCurve(fittingMda.GetAudiogramCopy(true).GetATLCurve(Side));
            return borderline
                ? FrequencyTranslation.IsBorderlineFrequencyTranslationCandidate(audiogram, fittingMda.PediatricGroup)
                : FrequencyTranslation.IsNormalFrequencyTranslationCandidate(audiogram, fittingMda.PediatricGroup);
        }

        #endregion

        #region Serialization and undo

        public override event EventHandler RequestReserializeForUndo;

        /// <summary>
        /// Asks the undo stack to serialize this instrument again.
        /// </summary>
        protected void OnRequestReserializeForUndo()
        {
            RequestReserializeForUndo?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The undo serialization of the instrument.
        /// </summary>
        public override object SerializeAsObject()
        {
            return SerializeForUndo();
        }

        public override void DeserializeObject(object serializedObject)
        {
            byte[] serializedData = serializedObject as byte[];
            if (serializedData == null)
            {
                throw new ArgumentException("The object is not an undo serialization of this instrument.", "serializedObject");
            }
            DeserializeIntoForUndo(serializedData, true);
        }

        public override void Dispose()
        {
            ChildDispose();
            if (_model != null)
            {
                _model.Dispose();
                _model = null;
            }
        }

        #endregion

        #region Pairing and wireless addresses

        public override string PairAddress
        {
            get { return _pairAddress ?? GetInvalidAddress(false); }
            set { _pairAddress = value; }
        }

        /// <summary>
        /// The HIA base has no NFMI device id.
        /// </summary>
        public override string NFMIInstrumentAddress
        {
            get { return GetInvalidAddress(true); }
        }

        public override string PairedNFMIInstrumentAddress
        {
            get { return _pairedNFMIInstrumentAddress ?? GetInvalidAddress(true); }
            set { _pairedNFMIInstrumentAddress = value; }
        }

        /// <summary>
        /// The paired Bluetooth address; a family whose firmware keeps it overrides both accessors.
        /// </summary>
        public override string PairedBluetoothAddress
        {
            get { return _pairedBluetoothAddress; }
            protected set { _pairedBluetoothAddress = value ?? string.Empty; }
        }

        public override void SetBluetoothPairingInfo(string pairedBluetoothAddress, string pairedSerialNumber)
        {
            PairedBluetoothAddress = pairedBluetoothAddress;
            _pairedBluetoothSerialNumber = pairedSerialNumber ?? string.Empty;
        }

        public override bool IsPairAddressValid()
        {
            return IsAddressValid(GetAddressToCompareForPairing(false));
        }

        public override bool IsAddressValid(string address)
        {
            return !string.IsNullOrEmpty(address) && address != GetInvalidAddress(false);
        }

        public override void InvalidatePairAddress()
        {
            PairAddress = GetInvalidAddress(false);
        }

        public override void InvalidateNFMIPairAddress()
        {
            PairedNFMIInstrumentAddress = GetInvalidAddress(true);
        }

        /// <summary>
        /// The HIA base has no NFMI device id to restore.
        /// </summary>
        public override void RestoreNFMIInstrumentAddress(string cachedNFMIInstrumentAddress)
        {
        }

        /// <summary>
        /// Pairs this simulated instrument with the other one: its pair address becomes the
        /// other's address.
        /// </summary>
        public override void PairSimulatedInstrument(IAudiologyInstrument other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            PairAddress = other.InstrumentAddress;
        }

        public override int RemoteControlAddress
        {
            get { return InstrumentRemoteControlFeature.RemoteControlAddress; }
        }

        public override void PairWithRemoteControl(int multicastRemoteControlAddress)
        {
            InstrumentRemoteControlFeature.RemoteControlAddress = multicastRemoteControlAddress;
        }

        public override void UnpairFromRemoteControl()
        {
            InstrumentRemoteControlFeature.UnpairFromRemoteControl();
        }

        public override bool IsPairedWithRemoteControl
        {
            get { return InstrumentRemoteControlFeature.IsPairedWithRemoteControl; }
        }

        public override void EnableRemoteControl(bool enable)
        {
            InstrumentRemoteControlFeature.IsEnabled = enable;
        }

        #endregion

        #region Battery

        public override bool RechargeableBatteryInserted
        {
            get
            {
                return HasFirmwareParam(MemoryTypeID.RAM_Feature, ParamIdentifier.RechargeableBatteryInserted) &&
                       GetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.RechargeableBatteryInserted, 0) == (int)YesNoUnknown.Yes;
            }
        }

        /// <summary>
        /// True when a rechargeable battery is inserted; the battery voltage is NaN unless the
        /// firmware monitors it.
        /// </summary>
        public override bool HighVoltageDetect(out double BatteryVoltage)
        {
            BatteryVoltage = double.NaN;
            if (HasFirmwareParam(MemoryTypeID.RAM_BatteryMonitoring, ParamIdentifier.BatteryVoltage))
            {
                BatteryVoltage = GetParamValue(MemoryTypeID.RAM_BatteryMonitoring, ParamIdentifier.BatteryVoltage, 0);
            }
            return RechargeableBatteryInserted;
        }

        public override bool RechargeableBatteryHasBeenUsed
        {
            get
            {
                return HasFirmwareParam(MemoryTypeID.RAM_Feature, ParamIdentifier.BatteryHasBeenUsed) &&
                       GetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.BatteryHasBeenUsed, 0) == (int)YesNoUnknown.Yes;
            }
            set
            {
                if (HasFirmwareParam(MemoryTypeID.RAM_Feature, ParamIdentifier.BatteryHasBeenUsed))
                {
                    SetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.BatteryHasBeenUsed, 0, value ? (int)YesNoUnknown.Yes : (int)YesNoUnknown.No, false);
                }
            }
        }

        public override void ClearRechargeableBattHasBeenUsedFlag()
        {
            RechargeableBatteryHasBeenUsed = false;
        }

        private bool HasFirmwareParam(MemoryTypeID memoryType, ParamIdentifier paramIdentifier)
        {
            return m_engineeringInstrument != null && m_engineeringInstrument.FirmwareData.ParamExists(memoryType, paramIdentifier, 0);
        }

        #endregion

        #region Self diagnostics

        /// <summary>
        /// True when a self-check baseline was captured and the last self check failed.
        /// </summary>
        public override bool BaselineSucceededAndSelfDiagnosticFailed
        {
            get
            {
                ISelfDiagnostics selfDiagnostics = SelfDiagnostics;
                return selfDiagnostics != null && selfDiagnostics.BaselineCaptured && !selfDiagnostics.DiagnosticsPassed;
            }
        }

        #endregion

        #region Voice indicators and features without HIA data

        /// <summary>
        /// The HIA base has no voice language; -1 is "none".
        /// </summary>
        public override int DefaultVoiceLanguagePosition
        {
            get { return -1; }
        }

        /// <summary>
        /// The HIA base has no voice indicators.
        /// </summary>
        public override uint VoiceIndicatorVersion
        {
            get { return 0; }
        }

        public override Dictionary<IndicatorID, int> GetIndicatorVoicePhrasePointers()
        {
            return new Dictionary<IndicatorID, int>();
        }

        public override void RestoreDisabledIndicatorVoicePhrasePointers(Dictionary<IndicatorID, int> savedVoicePhrasePointers)
        {
        }

        public override void ConfigureForIndicatorPlaybackIfNecessary()
        {
        }

        public override event EventHandler<RemoteFittingVoiceIndicatorDownloadEventArgs> RemoteFittingVoiceIndicatorDownloadRequested;

        public override void OnRemoteFittingVoiceIndicatorDownloadRequested(string side, int indexInMemoryBlock, byte[] voiceBytes)
        {
            RemoteFittingVoiceIndicatorDownloadRequested?.Invoke(this, new RemoteFittingVoiceIndicatorDownloadEventArgs(side, indexInMemoryBlock, voiceBytes));
        }

        /// <summary>
        /// The HIA base has no auto acclimatization.
        /// </summary>
        public override void SaveFullAutoAccState()
        {
        }

        public override void RestoreFullAutoAccState()
        {
        }

        #endregion

        #region Hooks the families override

        /// <summary>
        /// Sets the crossovers of the memory to their defaults; the HIA base has none.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        protected virtual void OnSetCrossoversToDefaults(int memoryIndex)
        {
        }

        /// <summary>
        /// What a copy fitting keeps of this instrument; the HIA base keeps nothing of its own.
        /// </summary>
        protected virtual CopyFittingMementoAspect GetCopyFittingAspect(IAudiologyInstrument sourceInstrument)
        {
            return CopyFittingMementoAspect.Empty;
        }

        #endregion
    }
}
