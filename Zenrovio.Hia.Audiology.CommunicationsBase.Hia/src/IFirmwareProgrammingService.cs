/*
 * Declares the contract for firmware-level work on a connected hearing aid: branding, version
 * lookup, tones, data logging, real-time data, calibration time constants, wireless statistics,
 * BLE pairing and hooks around writes and memory activation. Most members take the aid as an
 * IAudiologyInstrumentHandle, often with an IAudiologyInstrument. A few members take the
 * engineering InstrumentHandle instead. Several members come in pairs where the second call takes
 * back what the first produced. The sound calibration getter's out values feed its restore, and
 * SetSubjectiveSpaceTimeConstants returns the list that RestoreSubjectiveSpaceTimeConstants
 * accepts.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public interface IFirmwareProgrammingService
    {
        /// <summary>
        /// Only the first three arguments are required: fittingMda and engineeringIdentityMda
        /// default to null, and MdasOnly defaults to false. C# compiles these defaults into each
        /// call site, so changing them here reaches callers only once those callers are recompiled.
        /// </summary>
        IAudiologyInstrument Brand(Side sideProgrammer,
                                   IAudiologyInstrumentHandle audiologyHandle,
                                   IAudiologyIdentityMda audiologyIdentityMda,
                                   IFittingMda fittingMda = null,
                                   bool MdasOnly = false,
                                   IEngineeringIdentityMda engineeringIdentityMda = null);

        /// <summary>
        /// The handle is passed by ref, so an implementation can leave a different handle object in
        /// the caller's variable. Callers must pass a variable, not a property or expression.
        /// Leaving out the second argument passes default(FirmwareDefinitionType).
        /// </summary>
        Version IdentifyEngineering(ref IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionType firmwareDefinitionType = default(FirmwareDefinitionType));

        bool AidSupportsFWDefinitionFeature(IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionSupportedFeatures supportedFeature);

        /// <summary>
        /// The Obsolete attribute sets no error flag, so existing calls still compile, with a
        /// warning. This overload and the next differ only in the type of the first parameter, and
        /// that type alone decides which one a call binds to.
        /// </summary>
        [System.Obsolete("Use Version GetBootloaderFirmwareVersion(InstrumentHandle engineeringHandle, IFirmwareData firmwareDefinition) to send the engineeringHandle in directly")]
        Version GetBootloaderFirmwareVersion(IAudiologyInstrumentHandle audiologyHandle, IFirmwareData firmwareDefinition);

        Version GetBootloaderFirmwareVersion(InstrumentHandle engineeringHandle, IFirmwareData firmwareDefinition);

        Version ParseVersionInfoParameter(IFirmwareData firmwareDef);

        Version ParseDevelopmentVersionInfoParameter(IFirmwareData firmwareDef);

        void ClearDataLog(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);

        void SetCrosBiCrosDeviceType(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, CrosBiCrosDeviceType crosBiCrosDeviceType);

        void EnableDataLogInRAM(bool dataLoggingOn, IAudiologyInstrumentHandle audiologyHandle, IInstrumentWriteTransaction writeTransaction);

        void GenerateToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, ToneSequence toneSequence);

        void GenerateDemoMemoryToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, Int32 memoryToneIndex);

        void GenerateTone(IAudiologyInstrumentHandle audiologyHandle, Boolean turnOn, IAudiologyInstrument aiOverride = null);

        [System.Obsolete("Tone duration and ramp duration are deprecated and not available in newer devices. Use the version of the method that does not contain those parameters (which is hard-coded to 192 ms and 32 ms respectively).")]
        void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, Double toneDuration, Double rampDuration, Int32 frequency, Double level, Double interStimulusTime, Int32 minSeqCount, Boolean pulsed);
        void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, Int32 frequency, Double level, Double interStimulusTime, Int32 minSeqCount, Boolean pulsed);

        void GenerateCustomToneSequence(IAudiologyInstrumentHandle audiologyHandle, CustomToneSequence customTones);

        void StopCustomTone(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);

        /// <summary>
        /// Both methods take the same on-wire handle and target FirmwareConfig and return
        /// FirmwareRestoreParameters. The caller picks the one that matches the download kind:
        /// plain firmware or hybrid.
        /// </summary>
        FirmwareRestoreParameters FirmwareDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig);
        FirmwareRestoreParameters HybridDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig);

        /// <summary>
        /// The real-time data members chain together. ToggleRealTimeData switches the data on or
        /// off, and GetDigitalRealTimeData reads an uncorrected sample through the engineering
        /// handle. ApplyModelCorrectionsToRealTimeData then takes that sample with a memory index
        /// and speed-port flag and returns a separate corrected IRealTimeData.
        /// </summary>
        IRealTimeData GetDigitalRealTimeData(InstrumentHandle engineeringHandle);
        void ToggleRealTimeData(InstrumentHandle engineeringHandle, Boolean turnOn);
        IRealTimeData ApplyModelCorrectionsToRealTimeData(Side side, IAudiologyInstrument audiologyInstrument, IRealTimeData uncorrectedRTD, Int32 currentMemoryIndex, Boolean isSpeedPort);

        /// <summary>
        /// The getter fills two doubles through out parameters. The caller keeps them and passes
        /// the same pair, in the same order, to RestoreSoundCalibrationInputLevelTimeConstants
        /// after SetSoundCalibrationInputLevelTimeConstants has changed the values. Swapping the
        /// two arguments still compiles, because both are double.
        /// </summary>
        void GetSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument, out double powerTimeConstantParameterValue, out double powerLimitParameterValue);

        void RestoreSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument, double powerTimeConstantParameterValue, double powerLimitParameterValue);

        void SetSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument, SoundCalibrationInputLevelTimeConstants timeConstants);

        XmlDocument GetWirelessAidStatistics(IAudiologyInstrumentHandle audiologyInstrumentHandle, IAudiologyInstrument audiologyInstrument, String aidAddress);

        /// <summary>
        /// The returned List&lt;object&gt; is opaque to the caller. It should be kept unchanged and
        /// handed back to RestoreSubjectiveSpaceTimeConstants, because the element types are not
        /// stated anywhere in the signature.
        /// </summary>
        List<object> SetSubjectiveSpaceTimeConstants(int memoryIndex, IAudiologyInstrument audiologyInstrument);
        void RestoreSubjectiveSpaceTimeConstants(IAudiologyInstrument audiologyInstrument, List<Object> timeConstants);

        /// <summary>
        /// Returns the count of valid BLE Pairs discovered in the hearing aid at the time of this method execution. Will contain up to 5 pairings.
        /// Throws an error if no pairings were found, because all aids shipped in the past 3+ years have pairing information
        /// </summary>
        int GetBLEPairCount(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);
        /// <summary>
        /// Writes raw data to the invalid BLE pair data value to attempt fixing the pairing errors without a BLE Bridge
        /// </summary>
        void ClearInvalidBLEPairs(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, ulong value808);
        /// <summary>
        /// Runs the Fix 808
        /// </summary>
        int CheckAndFixInvalidBLEPairingData(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);

        /// <summary>
        /// Here we apply any field fixes that we are unable to do before the firmware download occurs. This will be
        /// done by directly writing to memory using production methods, rather than using fix definitions.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="audiologyInstrument"></param>
        void ApplyFieldFixesRequiringRawMemoryWrites(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);
        /// <summary>
        /// There are four hooks, one for each pairing of the internal Operation and Sequence
        /// values: write or memory activation, before or after. Only the memory hooks also receive
        /// the index being activated.
        /// </summary>
        void OnBeforeMemoryActivated(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, int memoryIndex);
        void OnAfterMemoryActivated(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, int memoryIndex);
        void OnBeforeWrite(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);
        void OnAfterWrite(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument);
        void OnAidDetected(InstrumentHandle handle);
    }

    internal enum Operation
    {
        Write,
        ActivateMemory
    }
    internal enum Sequence
    {
        Before,
        After
    }

    /// <summary>
    /// Unknown is 0, so default(MemoryMode) and any unset field of this type read as Unknown.
    /// Casting an int outside 0 to 2, such as (MemoryMode)3, still succeeds and gives an unnamed
    /// value.
    /// </summary>
    internal enum MemoryMode
    {
        Unknown = 0,
        Mic = 1,
        Telecoil = 2
    }
}
