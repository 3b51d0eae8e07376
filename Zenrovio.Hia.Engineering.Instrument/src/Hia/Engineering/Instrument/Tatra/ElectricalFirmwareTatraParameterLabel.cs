/*
 * Maps parameter labels to fixed integer values. Values 0 to 9 are consecutive; the rest are
 * explicit and non-sequential.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    public enum ElectricalFirmwareTatraParameterLabel
    {
        /// <summary>
        /// 0 is the enum's default value, so an unset label reads as NotAssigned.
        /// </summary>
        NotAssigned                         = 0,
        ElectricalInputTransfer             = 1,
        ElectricalOutputToReceiverTransfer  = 2,
        ElectricalOutputToTranformerTransfer= 3,
        FastLogMean                         = 4,
        OCLFastLogMean                      = 5,
        Gain                                = 6,
        OCLChannelGain                      = 7,
        /// <summary>
        /// Shares its name with the HearingAidState enum and with a member of
        /// ElectricalFirmwareTatraParameterType.
        /// </summary>
        HearingAidState                     = 8,
        VolumeControlGain                   = 9,

        /// <summary>
        /// Declaration order does not follow value order here; for example, 362 and 354 come after
        /// 400. Sorting by value gives a different sequence.
        /// </summary>
        ResponseShapingVector               = 353,
        AcousticDamperResponseShaping       = 399,
        InputDeltaForLoudTarget             = 400,
        PartialLowFrequencyRollOff          = 362,
        FullLowFrequencyRollOff             = 354,
        /// <summary>
        /// Any new member needs a value not already used. C# accepts duplicate enum values, and
        /// ToString and Enum.Parse then cannot tell them apart.
        /// </summary>
        OCLThresholdOffset                  = 1274,
        VolumeControlTableMaxIndex          = 81,
        VolumeControlTableMinIndex          = 82,
        IndexForVolumeControlTable          = 1273,
        FinerRespShapingFilter1Real         = 1321,
        FinerRespShapingFilter1Imaginary    = 1322,
        FinerRespShapingFilter2Real         = 1323,
        FinerRespShapingFilter2Imaginary    = 1324,
        FinerRespShapingFilter3Real         = 1327,
        FinerRespShapingFilter3Imaginary    = 1328,
        FinerRespShapingBandSelect          = 1505,

        /// <summary>
        /// Another explicitly numbered group with values between 102 and 363, also out of numeric
        /// order.
        /// </summary>
        DynamicDirectionalityModeEnable     = 291,
        ThreshholdAtCompression             = 104,
        ThresholdAtExpansion                = 102,
        SlopeOfExpansion                    = 116,
        GainAtExpansionThreshold            = 172,
        SlopeOfCompression                  = 109,
        GainAtCompressionThreshold          = 106,
        SliderShapingVector                 = 119,
        OCLThreshold                        = 117,
        VolumeControlPosition               = 127,
        StaticDirectionalityModeEnable      = 135,
        LowFrequencyRollOffEnable           = 302,
        FullLowFrequencyRollOffEnable       = 149,
        /// <summary>
        /// Actual/Golden pairs take adjacent values: 351/352 here and 333/334 below.
        /// </summary>
        MicrophoneFrequencyResponseCalibrationActual = 351,
        MicrophoneFrequencyResponseCalibrationGolden = 352,
        OutputCalibrationActual             = 333,
        OutputCalibrationGolden             = 334,
        /// <summary>
        /// ADC0 and ADC1 each have a decimation filter gain (356, 357) and a preamplifier gain
        /// (120, 141).
        /// </summary>
        ADC0DecimationFilterGainForAIX      = 356,
        ADC0PreamplifierGainForAIX          = 120,
        ADC1DecimationFilterGainForAIX      = 357,
        ADC1PreamplifierGainForAIX          = 141,
        DirectionalFullOnGain               = 363,
        /// <summary>
        /// The last four labels run consecutively, from 379 to 382.
        /// </summary>
        ManualResponseShaping               = 379,
        ModelExpansionMode                   = 380,
        UseActualMicrophoneCalibration       = 381,
        UseActualOutputCalibration           = 382,
    }
}
