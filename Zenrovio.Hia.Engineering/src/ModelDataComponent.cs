using System.Reflection;
namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Enumerates the known model data zones.  Note that there is no
    /// defined enumeration zero, as Hodor enumerates each zone
    /// from one (0x100) to n (0x100 + N - 1).
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum ModelDataComponent
    {
        /// <summary>
        /// Values are not in declaration order, and 6 is shared by AntiAlias and
        /// PlatformCircuitResponse, so converting 6 to a name gives only one of them.
        /// </summary>
        ReceiverSensivity = 1,
        ReceiverSaturation = 2,
        NoiseFloor = 3,
        DirectionalCorrection = 7,
        AntiAlias = 6,
        PlatformCircuitResponse = 6,
        BandCorrections = 8,
        Filter = 9,
        MicMeasurementLevel = 5,
        MicrophoneSensivity = 4,
        //
        // The following entries represent component data that
        // is used in real-time mapping.
        // 
        ADCInputSaturation = 10,
        /// <summary>
        /// These values continue in sequence from 10 up to 18.
        /// </summary>
        InputStageAdjustment = 11,
        OuputStageAdjustment = 12,
        AdultGreenFilter = 13,
        AdultWhiteFilter = 14,
        AdultNoFilter = 15,
        PediatricGreenFilter = 16,
        PediatricWhiteFilter = 17,
        PediatricNoFilter = 18,
        //
        // Complex data
        //
        BandFilterReal = 21,
        BandFilterImaginary = 22,
        //
        // Insertion gain smoothing.
        //
        InsertionGainSmoothing = 23,
        DirectionalCompensationFull = 24,
        /// <summary>
        /// Jumps from 24 to 41; 25 to 40 are not defined.
        /// </summary>
        DirectionalCompensationPartial = 41,
        //
        // Analysis filterbank band gain table.
        //
        AnalysisFilterbankBandGainDb = 42,
        //
        // Augmented channel layout
        //
        AugmentedChannelBandBounds = 43,
        ChannelMinMaxBandBoundsForBand = 44,
        ChannelMinMaxBandBounds = 45,
        //
        // RIC components
        //
        AdultShortGreenFilter = 46,
        AdultShortWhiteFilter = 47,
        AdultShortNoFilter = 48,
        PediatricShortGreenFilter = 49,
        PediatricShortWhiteFilter = 50,
        PediatricShortNoFilter = 51,
        OpenEarNoFilter = 52,
        //
        // Broadband noise floor
        //
        ReceiverBroadbandNoiseFloor = 53,
        //
        // J675
        //
        J675AdultGreenFilter = 54,
        J675AdultWhiteFilter = 55,
        J675AdultNoFilter = 56,
        J675PediatricGreenFilter = 57,
        J675PediatricWhiteFilter = 58,
        J675PediatricNoFilter = 59,
        //
        // Hybrid
        //
        HybridInputResponse = 0x48,
        HybridOutputResponse = 0x49,
        ThirdOctaveTo100HzBandwidthConversion = 0x4a,
        //
        // K13 dev
        //
        HearClear2 = 0x4b,
        PreAmpGain = 0x4C,
        DecimationFilterGain = 0x4D,

        /// <summary>
        /// 0x50 is 80; 0x4E and 0x4F are not defined.
        /// </summary>
        ReceiverSaturationOclPlus = 0x50,
        ReceiverSensitivity = ReceiverSensivity,
        MicrophoneSensitivity = MicrophoneSensivity,
        MicSensitivity = MicrophoneSensivity,
        ItemHearClear2 = HearClear2,
        HybridInputTransfer = HybridInputResponse,
        HybridInputTransferFunction = HybridInputResponse,
        HybridOutputTransfer = HybridOutputResponse,
        HybridOutputTransferFunction = HybridOutputResponse,
        AcousticPlumbing = 0x51,
        AcousticPlumbingItem = 0x52,
        AcousticPlumbingItemGain = 0x53,
        CouplerCorrection = 0x54,
        DigitalDamperFilterData = 0x55,
        EarhookCoupler = 0x56,
        Hardware_Mic1PreAmpGain = 0x57,
        HybridFrequencyResponse = 0x58,
        HybridFrequencyResponseOut = 0x59,
        InputToBits = 0x5A,
        MaximumSpl = 0x5B,
        MicrophoneGain = 0x5C,
        RECEdB_SPL = 0x5D,
        RECVEdb = 0x5E,
        ReceiverGain = 0x5F,
        ReceiverSaturationPlus = 0x60,
        SaturationLevelDbSpl = 0x61,
        SystemSaturation = 0x62,
        SystemSaturationOCLPlus = 0x63,
        Transducer_Receiver1_FlatPlateHighFreqOctaveThirdConversionLoss = 0x64,
        // Roxo 100 model data (Zenrovio.Hia.Engineering.Instrument.Roxo)
        CircuitChannelGain = 101,
        CompCFilterCharacteristics = 102,
        DigitalOutputOffset = 103,
        EarhookReceiverGain = 104,
        FactoryEarhookOffset = 105,
        FilterbankMatchedFilterDSP = 106,
        OutputEqualizerLerp = 107,
        OutputStageAnalogGain = 108,
        PreAmpGainPerFrequency = 109,
        PreAmpSwitchInsertionLossPerFrequency = 110,
        WindCompensationHigh = 111,
        WindCompensationLow = 112,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        HEARCLEARCOMPENSATION = 113,
        HearingFreqThresholds = 114,
        InterpretedFreqThresholds = 115,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        MaximumWidthOCL = 116,
        MaximumWidthOCLPlus = 117,
        // Members that the Roxo base (Zenrovio.Hia.Audiology.InstrumentBase.Roxo) names.
        AudioSPL2CouplerOR1k = 118,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        KElasticUncConstraintGroup2 = 119,
        // Members that the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia) names.
        FMOCLInstance = 120,
        FOGOCLInstance = 121,
        GainInstance = 122,
        HearingThresholdCorrection = 123,
        HybridGainCorrection = 124,
        OCLInstance = 125,
        ReceiverResponseCorrection = 126,
        // Members that the Tatra tinnitus provider (Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus) names.
        NOISE_WIZARD_TARGET = 127,
        ONE_VOLT_AT_D = 128,
    }
}
