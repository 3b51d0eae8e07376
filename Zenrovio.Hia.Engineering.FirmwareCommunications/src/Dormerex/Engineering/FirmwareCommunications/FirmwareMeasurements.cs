/*
 * Defines which live measurements an instrument can be asked for and the shape of their results. A
 * FirmwareMeasurement value is the key for IsMeasurementSupported, which a caller checks before
 * using the matching getter, as RealEarMeasurementImpl.ValidateInput does. Every getter except
 * GetDigitalRealTimeData returns an IMeasurementData. That object reports its data type, version
 * and channel count, gives single values by integer key, can be enumerated, and has a Refresh
 * method. GetDigitalRealTimeData returns a plain double array instead, and ToggleRealTimeData
 * returns nothing.
 */
using System;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    public enum FirmwareMeasurement
    {
        GetChannelLevels            =  0,
        GetInputSpectrum            =  1,
        GetGainVector               =  2,
        GetVCGain                   =  3,
        RealTimeData                =  4,
        BroadbandPower              =  5,
        ChannelOutputLevels         =  6,
        ChannelNoiseManagementGains =  7,
        ExpansionActiveFlags        =  8,
        EnvironmentDetectFlags      =  9,
        DynamicDirectionalMode      = 10,
        CorrectedInputLevels        = 11,
        RealEarMeasurement          = 12,
        SpeechAndNoiseClassification = 13,
        WirelessStatistics          = 14,
        BroadbandOutputPower        = 15,
        REMTargetLevels             = 16,
        REMOutputLevel              = 17,
        REMFrequencyResponse        = 18,
        REMFeedbackPathGain         = 19,
        REMEarCanalCorrection       = 20,
        REMVolumeControl            = 21,
        REMCorrectionState          = 22,
        REMGainsImpliedREAR         = 23,
        REMRealEarFrequencyResponse = 24,
        // Measurements of the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia) with no member of the same meaning above.
        DigitalOptimizationsRealtimeData = 25,
        RealtimeReceiverLevelData = 26,
        RTDInputAndGain = 27,
    }

    /// <summary>
    /// This enum is numbered independently of FirmwareMeasurement: BroadbandPower is 4 here but 5
    /// there, so a value cast between the two enums lands on a different member.
    /// </summary>
    public enum FirmwareMeasurementDataType
    {
        ChannelInputLevels = 0,
        GainVector = 1,
        DSPBandLevels = 2,
        VCGain = 3,
        BroadbandPower = 4,
        ChannelOutputLevels = 5,
        ChannelNoiseManagementGains = 6,
        ExpansionActiveFlags = 7,
        EnvironmentDetectFlags = 8,
        DynamicDirectionalMode = 9,
        WirelessStatistics = 10,
        ClientDefined = 11,
    }

    public interface IFirmwareMeasurements
    {
        bool IsMeasurementSupported(FirmwareMeasurement measurement);
        IMeasurementData GetBroadbandInputPower();
        IMeasurementData GetChannelLevels();
        IMeasurementData GetChannelNoiseManagementGains();
        IMeasurementData GetDynamicDirectionalMode();
        IMeasurementData GetExpansionActiveFlags();
        IMeasurementData GetEnvironmentDetectFlags();
        IMeasurementData GetInputSpectrum();
        IMeasurementData GetGainVector();
        IMeasurementData GetVCGain();
        void ToggleRealTimeData(bool turnOn);
        Double[] GetDigitalRealTimeData();
        IMeasurementData GetOutputLevels();
        IMeasurementData GetWirelessStats();
    }

    public interface IMeasurementData : System.Collections.IEnumerable
    {
        FirmwareMeasurementDataType Type { get; }

        int Version { get; }

        int ChannelCount { get; }

        double GetData(int key);

        /// <summary>
        /// Refresh returns void, so any updated values can only be seen through this same object.
        /// </summary>
        void Refresh();
    }
}
