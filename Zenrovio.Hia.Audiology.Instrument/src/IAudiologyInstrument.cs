using System;
using System.Collections.Generic;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Contract for a fitted instrument: memories, adjustments, identity data, pairing, test modes,
    /// serialization and fitting copy. It is also cloneable, disposable and usable as an undo item.
    /// </summary>
    public interface IAudiologyInstrument : IReserializableUndoItem, ICloneable, IDisposable
    {
        //the begin stuff to watch for
        event EventHandler AdjustmentPositionChangeSequenceStarted;
        //the end stuff to watch for
        event EventHandler<AdjustmentPositionChangeSequenceFinishedEventArgs>
           AdjustmentPositionChangeSequenceFinished;

        /// <summary>
        /// Gets/sets whether to suppress Binaural (LE2E and NFMI2E) synchronization once the current adjustment position
        /// change sequence is finished. By default this is set to false, in which case when the adjustment position change
        /// sequence finishes Binaural synchronization is done as normal. If it is set to true then the (binaural) synchronization 
        /// that would normally be done is instead suppressed. In either case, the flag auto-clears back to false when the current 
        /// adjustment position change sequence finishes.
        /// </summary>
        bool SuppressBinauralSyncOnAdjustmentPositionChangeSequenceFinished { get; set; }

        /// <summary>
        /// Registry for outside services. Use it in place of the obsolete register and unregister
        /// methods below.
        /// </summary>
        ServiceBroker ExternalServices { get; }

        [Obsolete("ServiceBroker is now exposed as its own component/functionality. Call <AudiologyInstrument>.ExternalServices.RegisterService instead.")]
        void RegisterExternalService<T>(T service);

        [Obsolete("ServiceBroker is now exposed as its own component/functionality. Call <AudiologyInstrument>.ExternalServices.UnregisterService instead.")]
        void UnregisterExternalService<T>();

        /// <summary>
        /// T must be a class that implements IInstrumentService.
        /// </summary>
        T GetInstrumentService<T>()
          where T : class, IInstrumentService;

        DateTime ReminderDateInterval { get; }

        bool RechargeableBatteryInserted { get; }
        /// <summary>
        /// If high voltage is detected, IDC and Ehmi notifications are immediately disabled and these settings will not be delivered
        /// to the hearing instrument.  True if high voltage is present.
        /// </summary>
        /// <param name="BatteryVoltage">Returns the current reading from the instrument's batt_volt_dsp_drvr</param>
        /// <returns></returns>
        bool HighVoltageDetect(out double BatteryVoltage);

        bool RechargeableBatteryHasBeenUsed { get; set; }

        Model Model { get; }
        Memories Memories { get; }

        ///<summary>
        /// Returns the memories counted against the MemCount device parameter.
        /// Can/should be used when iterating over a collection of memories.
        /// Modifying the collection does NOT modify the MemCount parameter
        ///Getting list of all get(GetAllMemories()).count IS different from onscreen memory count returns all memories versus memories
        /// that are not copyneeded, temporary, factory
        ///</summary>
        ///<remarks>
        /// Use of the exposed property "Memories" is preferred instead of this property (which exposes deprecated memory types) if possible.
        /// For logging purposes, the base memories (as determined by the <see cref="BaseMemories"/> property) should be used since the hearing instrument
        /// will auto-generate deprecated memories. When this allocation truly needs to be used, a more specific type (e.g. <see cref="InstrumentMemories"/>)
        /// should be used instead in order to reduce the scope instead of using this and manually enumerating over the memories.
        /// </remarks>
        Memories NonVisibleMemories { get; }

        /// <summary>
        /// Returns only the base memories as determined by comparing the InstrumentMemoryIndex to the MemCount.
        /// Setting a memory count reduces the number of active memories in the memCount.
        /// Memories on instrument not in BaseMemories have been moved to deprecated memories
        /// </summary>
        /// <remarks>
        /// Use of the exposed property "Memories" is preferred instead of this property (which exposes deprecated memory types) if possible.
        /// For logging purposes, the base memories (as determined by the <see cref="BaseMemories"/> property) should be used since the hearing instrument
        /// will auto-generate deprecated memories. When this allocation truly needs to be used, a more specific type (e.g. <see cref="InstrumentMemories"/>)
        /// should be used instead in order to reduce the scope instead of using this and manually enumerating over the memories.
        /// </remarks>
        IEnumerable<IMemory> BaseMemories { get; }

        /// <summary>
        /// Returns the total memories counted against the MemCount device parameter.
        /// When enumerating over all memories, GetAllMemories() should be called directly 
        /// so that modifying the memory count while enumerating over the collection will not
        /// have adverse effects to the iteration. For example, consider the following 
        /// situation: GetHearingAidIndications() enumerates over all memories calling GetAllMemories(),
        /// which shares a wrapped collection object with Memories and NonVisibleMemories -- if a memory
        /// is removed from the collection which GetHearingAidIndications was enumerating over, for example
        /// like what may take place after AdjustAccFullOnAndMaxGain() executes, then an exception will occur.
        /// So care must always be taken when modifying the size of the memory collection while enumerating.
        /// </summary>
        [Obsolete("Use of this property can be problematic when used to determine memory indexes. Please use GetAllMemories().Count() if a count of all memories is truly needed.")]
        int CountOfAllMemories { get; }

        /// <summary>
        /// Returns the total memories counted against the MemCount device parameter.
        /// Modifying the collection does NOT modify the MemCount parameter. This collection
        /// should be used when enumerating over all memories, as any modification while enumerating
        /// can cause adverse effects to occur. Consider for example, if you were to call stackmemories
        /// or clearstackmemories while enumerating over memories, which would modify the memory count
        /// during enumeration. 
        /// 
        /// The enumerator will receive the value of MemCount during the first call to GetEnumerator, 
        /// which during the enumeration it uses for bounds checking on each iteration using the property </summary>
        /// <returns>Returns the number of memories in Audilogy Instrument.Memories.This value can be limited</returns>
        IEnumerable<IMemory> GetAllMemories();

        /// <summary>
        /// Returns the total memories counted against the MemCount device parameter.
        /// Modifying the collection does NOT modify the MemCount parameter.
        /// The first memory returned is the star normal memory followed by the other memories
        /// </summary>
        /// <returns>Returns the number of memories in Audilogy Instrument.Memories.This value can be limited</returns>
        IEnumerable<IMemory> GetAllMemoriesWithStarNormalFirst();

        /// <summary>
        /// The index is a memory index, not a position in the Memories collection.
        /// </summary>
        IMemory GetMemory(int memoryIndex);
        IMemory GetCustomMemory();

        InstrumentAdjustments Adjustments { get; }

        InstrumentAdjustments IncreasePlusDecreaseVCIndicatorAdjustments { get; }

        Dictionary<IndicatorID, IIndicator> VcIncreaseAndDecreaseIndicators { get; }

        InstrumentAdjustments IndicatorToneAdjustments { get; }

        float InstrumentReserveGain { get; }
        float InstrumentStaticReserveGain { get; }
        float InstrumentDynamicReserveGain { get; }

        [Obsolete("Use Definition.AudiologyInstrumentConfig instead.")]
        AudiologyInstrumentConfig AudiologyInstrumentConfig { get; }

        AudiologyInstrumentDefinition Definition { get; }

        /// <summary>
        /// Changing fit depth can affect acoustic values such as BulkDelay.
        /// </summary>
        void SetFitDepth(FitDepth fitDepth);

        IAudiologyIdentityMda IdentityMDA { get; }
        IFittingMda FittingMDA { get; }

        string InstrumentAddress { get; }
        string NFMIInstrumentAddress { get; }
        string PairedNFMIInstrumentAddress { get; set; }

        /// <summary>
        /// Binaural pairing check against another instrument's addresses.
        /// </summary>
        bool IsPairedWith(IAudiologyInstrument otherInstrument);
        bool IsPairAddressValid();
        bool IsE2EPairAddressValid();
        bool IsAddressValid(string address);

        /// <summary>
        /// Must be paired with RestoreFullAutoAccState so the saved state is put back.
        /// </summary>
        void SaveFullAutoAccState();
        void RestoreFullAutoAccState();

        IFirmwareConfiguration FirmwareConfig { get; }

        [Obsolete("Use SupportsAudiologyFeature Method Instead", true)]
        bool SupportsInSitu { get; }

        [Obsolete("Use SupportsAudiologyFeature Method Instead", true)]
        bool SupportsVerifyLoudness { get; }

        [Obsolete("Use SupportsAudiologyFeature Method Instead", true)]
        bool SupportsSoundView { get; }

        [Obsolete("Use SupportsAudiologyFeature Method Instead", true)]
        bool SupportsAutoPath { get; }

        [Obsolete("Use SupportsAudiologyFeature Method Instead", true)]
        bool SupportedAutoPathBeforeInspire30 { get; }

        /// <summary>
        /// Gives the index of the star normal memory, which GetAllMemoriesWithStarNormalFirst
        /// returns first.
        /// </summary>
        int FindStarNormalMemoryIndex();

        IAdjustment VolumeControlEnabledAdjustment { get; }

        IndicatorManager IndicatorMgr { get; }

        void SetDigitalVC2GToneIndex(bool vcIncreaseAndDecreaseEnable);


        /// <summary> New API to support multiple languages
        /// </summary>
        /// <param name="memoryIndex"> Memory Index</param>
        /// <param name="adjustmentsUsedToMeasure">Adjustments used to measure</param>
        /// <param name="inputLevel">input level</param>
        /// <param name="maxCurve">max curve</param>
        /// <param name="minCurve">min curve</param>
        void GetAdjustmentMinMaxRangeOutput(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, InputLevel inputLevel, Curve maxCurve,
            Curve minCurve);

        /// <summary>
        /// Overload that takes a numeric level instead of an InputLevel. The min and max curves
        /// passed in receive the results.
        /// </summary>
        void GetAdjustmentMinMaxRangeOutput(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, double level, Curve maxCurve,
            Curve minCurve);

        /// <summary>
        /// The up and down flag arrays are read per adjustment and are expected to match
        /// adjustmentsUsedToMeasure in length.
        /// </summary>
        void GetAdjustmentMinMaxRangeOutput(int memoryIndex,
            IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, bool[] allowPositionUpPerAdjustment,
            bool[] allowPositionDownPerAdjustment, double level, Curve maxCurve, Curve minCurve);

        /// <summary>
        /// Soft and loud channel index sets fill separate soft and loud min and max curves.
        /// </summary>
        void GetPushableAdjustmentMinMaxRangeOutput(int memoryIndex,
            int[] channelIndexesUsedToMeasureSoft, int[] channelIndexesUsedToMeasureLoud,
            Curve maxCurveSoft, Curve minCurveSoft, Curve maxCurveLoud, Curve minCurveLoud);

        /// <summary>
        /// Same as the overload above, with a switch for using the max output adjustment.
        /// </summary>
        void GetPushableAdjustmentMinMaxRangeOutput(int memoryIndex, int[] channelIndexesUsedToMeasureSoft,
           int[] channelIndexesUsedToMeasureLoud,
           Curve maxCurveSoft, Curve minCurveSoft, Curve maxCurveLoud, Curve minCurveLoud, bool useMaxOutputAdjustment);

        /// <summary>
        /// Gain counterpart of GetAdjustmentMinMaxRangeOutput; the results go into the given
        /// curves.
        /// </summary>
        void GetAdjustmentMinMaxRangeGain(int memoryIndex,
            IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, InputLevel inputLevel, Curve maxCurve,
            Curve minCurve);

        void GetAdjustmentMinMaxRangeGain(int memoryIndex,
            IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, double level, Curve maxCurve, Curve minCurve);

        /// <summary>
        /// The flag arrays are indexed in step with adjustmentsUsedToMeasure.
        /// </summary>
        void GetAdjustmentMinMaxRangeGain(int memoryIndex,
            IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, bool[] allowPositionUpPerAdjustment,
            bool[] allowPositionDownPerAdjustment, double level, Curve maxCurve, Curve minCurve);

        /// <summary>
        /// Gain counterpart of the pushable output range overload.
        /// </summary>
        void GetPushableAdjustmentMinMaxRangeGain(int memoryIndex,
            int[] channelIndexesUsedToMeasureSoft, int[] channelIndexesUsedToMeasureLoud,
            Curve maxCurveSoft, Curve minCurveSoft, Curve maxCurveLoud, Curve minCurveLoud);

        /// <summary>
        /// Changes multiple adjustments by changing the positions
        /// </summary>
        /// <param name="adjustmentsToChange">Start with an IPositionAdjustment instead of an IAdjustment to reduce binding
        /// Bind so UI does not depend on any types like IAdjustment and apply changes to either types
        /// </param>
        /// <param name="newPositions"></param>
        void ChangeMultipleAdjustments(IAdjustment[] adjustmentsToChange, int[] newPositions);

        /// <summary>
        /// Full serialization. The overload below limits output to fitting-dependent parameters.
        /// </summary>
        string Serialize();
        /// <summary>
        /// Serializes the fitting depndent parameters of this instrument. . Hybrid attributes will
        /// be preserved.
        /// </summary>
        /// <returns></returns>
        string Serialize(SerializationType serializationType);
        /// <summary>
        /// Convenience method for serializing this Audiology Instrument into an object.
        /// This function should only be used when serializing this object in process.
        /// Serialization techincally occurs more however no serializable info is emitted from this function.
        /// </summary>
        /// <returns></returns>
        object SerializeAsObject();

        /// <summary>
        /// Counterpart of SerializeAsObject.
        /// </summary>
        void DeserializeObject(object serializedObject);

        [Obsolete("Use Definition.SupportsCircuitFeature instead")]
        bool IsFeatureSupported(CircuitFeatures circuitFeature);

        /// <summary>
        /// Gets a translated synonym for a current instrument.
        /// </summary>
        /// <param name="synonym">The synonym to get.</param>
        /// <returns>The translated synonym. It will never return null but may return the default value (English version)
        /// for non-US instruments.</returns>
        string GetTranslatedSynonym(Synonyms synonym);

        /// <summary>
        /// Returns true if this instrument supports speech in noise.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use SupportsAudiologyFeature Method Instead", true)]
        bool SupportsSpeechInNoise();


        /// <summary>
        /// Compares hybrid ids, which the fitting-only serialization preserves.
        /// </summary>
        bool HasSameHybridId(IAudiologyInstrument otherInstrument);

        /// <summary>
        /// Groups adjustment changes into one transaction.
        /// </summary>
        AdjustmentChangeTransaction BeginAdjustmentChangeTransaction();

        /// <summary>
        /// Sets the paramater excludes from the <param>sourceInstrument</param>. and returns a ExcludeParametersFromDeserializationTransaction.
        /// The transaction re-stores the excludes when disposed.
        /// </summary>
        /// <param name="sourceInstrument"></param>
        /// <param name="paramsToExclude"></param>
        /// <returns></returns>
        ExcludeParametersFromDeserializationTransaction BeginExcludeParametersFromDeserializationTransaction(
           IAudiologyInstrument sourceInstrument);

        /// <summary>
        /// Same as the overload above, with an explicit list of parameters to exclude. Disposing
        /// the transaction restores the previous excludes.
        /// </summary>
        ExcludeParametersFromDeserializationTransaction BeginExcludeParametersFromDeserializationTransaction(
            IAudiologyInstrument sourceInstrument, IList<ParamIdentifier> paramsToExclude);

        /// <summary>
        /// Both StreamBoost transactions are scoped; dispose them to end the suppression or
        /// ignoring.
        /// </summary>
        SuppressUpdatesToStreamBoostMemoryTransaction BeginSuppressUpdatesToStreamBoostMemoryTransaction();

        IgnoreUpdatesToStreamBoostMemoryTransaction BeginIgnoreUpdatesToStreamBoostMemoryTransaction();

        [Obsolete(
            "Use EnterTestMode instead, this method will go away after Lyon release", true)]
        void SetToFullOnGain();

        /// <summary>
        /// Returns whether test mode was entered. Pair it with ExitTestMode, or with
        /// ExitTestModeDuringRead when reading.
        /// </summary>
        bool EnterTestMode(TestMode testMode);

        void ExitTestMode();

        /// <summary>
        /// This will exit test mode during the read and not write back to the Instrument
        /// </summary>
        void ExitTestModeDuringRead();

        /// <summary>
        /// The overload without an index applies to the instrument as a whole; the other targets a
        /// single memory.
        /// </summary>
        void SetToMaxGain();
        void SetToMaxGain(int memoryIndex);

        /// <summary>
        /// Compatibility is checked before copying a fitting between instruments.
        /// </summary>
        bool IsCompatible(IAudiologyInstrument instrument);

        /// <summary>
        /// Copies the fitting from the given instrument into this one.
        /// </summary>
        void CopyFitting(IAudiologyInstrument instrument);
        /// <summary>
        /// Copies only the real-ear measurement data from the source.
        /// </summary>
        void CopyRealEarMeasurementDataInto(IAudiologyInstrument sourceInstrument);

        /// <summary>
        /// Gives the raw buffer behind the identity data area of the given type.
        /// </summary>
        IByteBuffer GetByteBufferForMda(AudiologyIdentityMdaType mdaType);

        /// <summary>
        /// Returns a data log based on what is stored in the instrument.  Not all data in the instrument will be present.
        /// Only the rows that their necessary for data logging are copied from the instrument to the data log.
        /// </summary>
        IDataLog ConstructDataLog(bool useSampleLogData);

        /// <summary>
        /// Attaches logging data to the Hearing Instrument.
        /// </summary>
        /// <param name="dataLog"></param>
        /// <returns></returns>
        IDataLog AttachDataLogToInstrument(IDataLog dataLog);

        [Obsolete("Use SupportsAudiologyFeature Method Instead", true)]
        bool DataLoggingOffered { get; }

        /// <summary>
        /// Determines if self-diagnistics is supported by the underlying hardware.
        /// </summary>
        [Obsolete("Use SupportsAudiologyFeature Method Instead", true)]
        bool SelfDiagnosticsOffered { get; }

        [Obsolete("Use SupportsAudiologyFeature Method Instead", true)]
        bool DigitalDampingOffered { get; }

        /// <summary>
        /// True when the baseline succeeded but self-diagnostics then failed.
        /// </summary>
        bool BaselineSucceededAndSelfDiagnosticFailed { get; }

        /// <summary>
        /// Returns a SelfDiagonistics object that provides functionality for subscribing to log files from hearing aids and storing information according their self diagnostic outcomes
        /// </summary>
        ISelfDiagnostics SelfDiagnostics { get; }

        /// <summary>
        /// Returns a recommendations object that given a datalog, initializes recommendations for that datalog
        /// </summary>
        IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog);
        /// <summary>
        /// Overload that limits recommendations to one memory type.
        /// </summary>
        IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog, MemoryType memoryType);

        [Obsolete("Use Definition.CalibrationsSupported instead.")]
        CalibrationType SupportedCalibration();
        /// <summary>
        /// YesNoUnknown leaves room for a calibration state that cannot be determined.
        /// </summary>
        YesNoUnknown IsInstrumentCalibrated(CalibrationType calibrationType);

        [Obsolete("Use SupportsAudiologyFeature Method Instead", true)]
        bool CompensationSupported();
        /// <summary>
        /// Returns a three-state answer, like IsInstrumentCalibrated.
        /// </summary>
        YesNoUnknown IsCompensated();

        /// <summary>
        /// Resets this instruments firmware configuration to the defaults.
        /// This method will trigger several property changed events.
        /// </summary>
        void SetToMfgSettings();

        /// <summary>
        /// Resets this instruments firmware settings to the settings that will be loaded when the instrument
        /// is first used by the client.
        /// </summary>
        void SetToShipSettings();

        /// <summary>
        /// owned by an AudiologyInstrument requiring private firmware communications to enable
        /// access to the firmware reset register. Writing to the register is not enabled in the
        /// firmware until private firmware communications are enabled. Access to this functionality
        /// is disabled in instruments by default.
        /// </summary>
        bool PrivateFirmwareAccessEnabled { get; set; }

        /// <summary>
        /// Retrieves currently available versions of available firmware programs
        /// that can target this instrument.
        /// </summary>
        /// <returns></returns>
        FirmwareInfo[] GetAvailableFirmwarePrograms();
        /// <summary>
        /// Returns last known firmware version.
        /// </summary>
        /// <returns></returns>
        Version GetFirmwareVersion();

        /// <summary>
        /// Determines whether to use the Fixed Directional bypass gain table.  
        /// This is used for true fixed directional instruments or for a case where a T or MT mic 
        /// level is selected for an adaptive directional instrument; that will cause circuit reset.  
        /// When that happens, the Fixed Directional bypass gain table should be used instead of the normal one
        /// so that the right output is ensured.
        /// </summary>
        bool IsFixedDirectional { get; }

        /// <summary>
        /// Simple candidate flag; the best-fit variant below applies a stricter or borderline test.
        /// </summary>
        bool IsFrequencyTranslationCandidate { get; }

        /// <summary>
        /// Determines if this instrument is a good candidate for best fit frequency translation applied.
        ///
        /// A "good" candidate is defined as having a fitting with sufficient high frequency loss
        /// whose target gain exceeds the instrument's max gain or is within the frequency translation
        /// offset of the maximum stable gain.
        ///
        /// Note: this does check to see if frequency translation settings are already applied.
        ///
        /// Pass the borderline option to return true if we want "potential" candidates which have
        /// reasonable high frequency loss which put them "borderline" candidates.
        ///
        /// Pass false to adjust the algorithm
        /// to prefer candidates which can make better use of frequency translation.
        /// </summary>
        bool IsFrequencyTranslationBestFitCandidate(bool borderline);

        /// <summary>
        /// Returns whether the aid was fixed.
        /// </summary>
        bool FixAid();

        /// <summary>
        /// Reports what kind of change, if any, was forced when the instrument entered fitting.
        /// </summary>
        ForcedChangeType FixAidWhenBroughtIntoFitting();

        /// <summary>
        /// The list to construct an <see cref="SortedList&lt;TKey,TValue&gt;"/> in the constructor of VerifyComfortFrequencyChannelIndexMapper2
        /// </summary>
        SortedList<int, int[]> VerifyComfortFrequencyChannelIndexMap { get; }


        /// <summary>
        /// Used for gainOffset (35,30,25 or 20 dB)
        /// </summary>
        float DesiredReserveGain { get; set; }

        /// <summary>
        /// Default position for the voice indicator language.
        /// </summary>
        int DefaultVoiceLanguagePosition { get; }

        VolumeControlManager VolumeControlManager { get; }
        IUserControlManager UserControlManager { get; }

        IAccessoryPairingManager AccessoryPairingManager { get; }

        /// <summary>
        /// MSGsCurveHandler is created on start based on the family of the device
        /// If not SoundGear2Plus, it's created in SynchronizeHearingAids
        /// </summary>
        IMaxStableGainCurveHandler MaxStableGainCurveHandler { get; }

        /// <summary>
        /// Works out the RF region from the discovery channels.
        /// </summary>
        string GetRFRegionUsingDiscoveryChannels();

        /// <summary>
        /// Side of instrument Left or Right.
        /// </summary>
        Side Side { get; set; }

        /// <summary>
        /// Is instrument going to be fit using CloudFitting.
        /// </summary>
        bool IsCloudFitting { get; set; }

        /// <summary>
        /// Event raised if our instrument wants to reset the value of the voice indicator in the remote fitting.
        /// </summary>
        event EventHandler<RemoteFittingVoiceIndicatorDownloadEventArgs>
           RemoteFittingVoiceIndicatorDownloadRequested;

        /// <summary>
        /// Raises RemoteFittingVoiceIndicatorDownloadRequested for the given side and memory block
        /// index.
        /// </summary>
        void OnRemoteFittingVoiceIndicatorDownloadRequested(string side, int indexInMemoryBlock, byte[] voiceBytes);

        string PatientName { get; set; }

        /// <summary>
        /// Sets/gets the pair address stored in the user pair wizard
        /// descriptor.
        /// </summary>
        string PairAddress { get; set; }

        /// <summary>
        /// Gets the bluetooth address paired with this instrument.
        /// </summary>
        string PairedBluetoothAddress { get; }

        /// <summary>
        /// Stores the paired Bluetooth address and serial number together.
        /// </summary>
        void SetBluetoothPairingInfo(string pairedBluetoothAddress, string pairedSerialNumber);

        /// <summary>
        /// Gets the current crosbicros device type.
        /// </summary>
        CrosBiCrosDeviceType CrosBiCrosDeviceType { get; set; }

        /// <summary>
        /// Necessary to pass to instrument semantic rules
        /// </summary>
        EarpieceType EarpieceType { get; set; }

        /// <summary>
        /// Necessary to pass to instrument semantic rules
        /// </summary>
        EarbudType EarbudType { get; set; }

        /// <summary>
        /// Necesssary for Simulated Real Ear (AcouSim)
        /// This value is originally set by the selection of StyleId, where a style
        /// can have a default Vented value that cannot be changed.  The Vented value needs to
        /// be updated if the Acoustic options are changed in the UI by the user.  
        /// </summary>
        double BulkDelay { get; }

        /// <summary>
        /// Use this in place of the obsolete remote control members below.
        /// </summary>
        InstrumentRemoteControlBehavior
           InstrumentRemoteControlFeature { get; }

        [Obsolete(
           "This functionality is exposed as part of the InstrumentRemoteControlFeature property.")]
        int RemoteControlAddress { get; }

        [Obsolete(
           "This functionality is exposed as part of the InstrumentRemoteControlFeature property.")]
        void PairWithRemoteControl(int multicastRemoteControlAddress);

        [Obsolete(
           "This functionality is exposed as part of the InstrumentRemoteControlFeature property.")]
        void UnpairFromRemoteControl();

        [Obsolete(
           "This functionality is exposed as part of the InstrumentRemoteControlFeature property.")]
        bool IsPairedWithRemoteControl { get; }

        [Obsolete(
           "This functionality is exposed as part of the InstrumentRemoteControlFeature property.")]
        void EnableRemoteControl(bool enable);

        /// <summary>
        /// These three invalidate different addresses: pair, E2E and NFMI.
        /// </summary>
        void InvalidatePairAddress();
        void InvalidateE2EPairAddress();
        void InvalidateNFMIPairAddress();

        void ClearRechargeableBattHasBeenUsedFlag();

        /// <summary>
        /// Gives the constraint enforcer used for adjacent-channel limits.
        /// </summary>
        IAdjacentChannelConstraintEnforcer GetAdjacentChannelConstraintEnforcer();

        /// <summary>
        /// Notifies the instrument that a service was registered.
        /// </summary>
        void ServiceRegistered(object service);

        /// <summary>
        /// Keys added here are reported by HasUnsupportedAdjustmentKey.
        /// </summary>
        void AddUnsupportedAdjustmentKey(string adjustmentKey);

        bool HasUnsupportedAdjustmentKey(string adjustmentKey);


        /// <summary>
        /// Results are cached per memory; call ClearMax2ccGainWithoutEnteringOCLCache to refresh
        /// them.
        /// </summary>
        IDictionary<string, double[]> GetMax2ccGainWithoutEnteringOCL(int memoryIndex);
        void ClearMax2ccGainWithoutEnteringOCLCache();

        /// <summary>
        /// Set when processing was skipped because of a factory reset.
        /// </summary>
        bool NotProcessedDueToFactoryReset { get; set; }

        /// <summary>
        /// Pairs simulated instruments without hardware.
        /// </summary>
        void PairSimulatedInstrument(IAudiologyInstrument other);

        /// <summary>
        /// Currently used to attach an event to the changing fitting formula in instrument. Handled in AC so that they can
        /// process the fitting formula change. Call this method whenever instrument fitting formula has changed.
        /// </summary>
        /// <param name="previousFittingFormula">the previous fitting formula</param>
        /// <param name="newFittingFormula">The new fitting formula that is set</param>
        void OnFittingFormulaChanged(FittingFormula previousFittingFormula, FittingFormula newFittingFormula);

        /// <summary>
        /// Clears cached instrument data.
        /// </summary>
        void ClearDataCache();

        /// <summary>
        /// The suppressor controls whether indicator sync on memory change runs; the flag below
        /// reports its state.
        /// </summary>
        ISuppressor SynchronizeIndicatorsForMemoryChangedSuppressor { get; }
        bool SynchronizeIndicatorsForMemoryChangedSuppressed { get; }
        /// <summary>
        /// Music target for the given memory index.
        /// </summary>
        Zenrovio.Hia.Audiology.TargetGeneration.Target GetMusicTarget(int memoryIndex);

        uint VoiceIndicatorVersion { get; }
        /// <summary>
        /// The flag chooses target-match groups.
        /// </summary>
        IEnumerable<BestFitGroup> GetBestFitGroups(bool isTargetMatch);


        void ConfigureForIndicatorPlaybackIfNecessary();
        /// <summary>
        /// True when the instrument behaves like a DRVC.
        /// </summary>
        bool FunctionsLikeDRVC { get; }
        /// <summary>
        /// Tests whether the current firmware upgrade state includes the given state.
        /// </summary>
        bool DoesCurrentFFUStateInclude(HAFirmwareUpgradeState checkState);
        void RefreshMicrophoneFrequencyShapingCurve();
        /// <summary>
        /// Puts back an NFMI address cached earlier.
        /// </summary>
        void RestoreNFMIInstrumentAddress(string cachedNFMIInstrumentAddress);


        /// <summary>
        /// Gets indicator voice phrase pointers from current firmware configuration proxy
        /// </summary>
        /// <returns></returns>
        Dictionary<IndicatorID, int> GetIndicatorVoicePhrasePointers();

        /// <summary>
        /// Sets indicator voice phrase pointers the from current firmware configuration.
        /// Intended to be to attempt to restore the indicator voices that were disabled by Voice Indicators getting disabled in register settings.
        /// </summary>
        /// <param name="savedVoicePhrasePointers"></param>
        void RestoreDisabledIndicatorVoicePhrasePointers(Dictionary<IndicatorID, int> savedVoicePhrasePointers);

        /// <summary>
        /// Sets the memory name used for iOS auto-stream.
        /// </summary>
        void SetiOSAutoStreamMemoryName();

        /// <summary>
        /// Reconciles the ASHA and LEA streaming settings with the instrument on the other side.
        /// </summary>
        void ResolveASHAAndLEAStreamingMismatch(IAudiologyInstrument otherSideAudiologyInstrument);

        event EventHandler<TinnitusEnableParameterChangedEventArgs> TinnitusEnableParameterChanged;
        /// <summary>
        /// Loads the branding parameters for the self-check baseline.
        /// </summary>
        void LoadSelfCheckBaselineBrandingParameters();

        /// <summary>
        /// Sets DTC-Specific Streaming Parameters.
        /// </summary>
        void SetDtcSpecificParameters_Streaming();

        /// <summary>
        /// Sets DTC-Specific BestFit Parameters.
        /// </summary>
        void SetDtcSpecificParameters_BestFit();

        /// <summary>
        /// Sets SoundGear-Specific BestFit Parameters.
        /// </summary>        
        /// <param name="matrix">the DTC Product matrix</param>
        void SetSoundGearSpecificParameters_BestFit(Matrix matrix);
    }
}
