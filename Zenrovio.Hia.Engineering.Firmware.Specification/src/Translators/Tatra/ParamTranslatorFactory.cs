using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    /// <summary>
    /// Factory for the first Tatra firmware family. It maps each parameter's translator type to a
    /// Tatra-specific translator and passes every other type to the general factory.
    /// </summary>
    public class ParamTranslatorFactoryTatra1 : ParamTranslatorFactory
    {
        /// <summary>
        /// The translator identifier on paramDef decides the result. memType is only passed on to
        /// the base factory. paramValues is used to reach the firmware specification that the
        /// sample-rate-based translators need.
        /// </summary>
        public override IParamTranslator Get(IParamDefinition paramDef, 
                                                    MemoryTypeID memType, 
                                                    IParameterValues paramValues)
        {
            // The identifier is cast straight to TranslatorTypeID. A value with no case here falls
            // through to base.Get, so unknown ids are handled by the general factory, not
            // rejected.
            switch ((TranslatorTypeID)paramDef.TranslatorIdentifier)
            {
                #region MidasFood & SaniMand Translators that differ with default implementation
                // Band index translators are overridden here so this family gets the plain
                // band-to-frequency mapping instead of the base factory's choice.
                case TranslatorTypeID.T_BAND_INDEX_TO_CENTER_FREQUENCY:
                    //The original Midas Food code set tables high and low order bnadwidth 4 to 0 and
                    // the center frequency to 800.  This is no longer needed.  Return the orignal
                    // Midas Workshop translator that was removed.
                    return new ParamTranslatorBandIndexToCenterFreq();
                case TranslatorTypeID.T_BAND_INDEX_TO_TOP_EDGE_FREQUENCY:
                    //The original Midas Food code set tables high and low order bnadwidth 4 to 0 and
                    // the center frequency to 800.  This is no longer needed.  Return the orignal
                    // Midas Workshop translator that was removed.
                    return new ParamTranslatorBandIndexToTopEdgeFreq();

                #endregion

                #region Common PAntera Translators

                // Sine generator level and frequency have their own translators because their
                // default and range differ from the general case.
                case TranslatorTypeID.T_SINE_GEN_LVL:
                    //SineGeneratorLevel
                    //These two parameter have different default and max/min needs to be different in Gui
                    return new ParamTranslatorSineGeneratorLevel();

                case TranslatorTypeID.T_SINE_GEN_FREQ:
                    //SineGeneratorFrequency
                    //These two parameter have different default and max/min needs to be different in Gui
                    return new ParamTranslatorSineGeneratorFrequency();

                case TranslatorTypeID.T_OUTPUT_ATTN_TO_DB:
                    return new ParamTranslatorOutputAttenuationTodB();

                case TranslatorTypeID.T_PRE_AMP_GAIN_DB:
                    //PreampGain
                    //These two parameter have different default and max/min needs to be different in Gui
                    return new ParamTranslatorPreampGainToDB();

                // Translators built with the firmware specification read the sample rate from it
                // each time they convert. They keep that specification for as long as they live.
                case TranslatorTypeID.T_EXP_TC_32:
                    return new ParamTranslatorOCLEnvelopeTC(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_DEC_LIN_TC_64:
                    return new ParamTranslatorOCLAttRelTC(paramValues.FirmwareData.FirmwareSpecification);

                #endregion

                #region SanMand and MidasFood Translatons

                case TranslatorTypeID.T_EXP_TC_256:
                    return new ParamTranslatorSMNRPowerExpTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_EPOWER_CONVERT:
                    return new ParamTranslatorTuberToPower();

                case TranslatorTypeID.T_PPOWER_CONVERT:
                    return new ParamTranslatorPowerToTuber();

                #endregion


                // The cases from here on are shared by both PAntera variants unless the existing
                // comment names only one.
                case TranslatorTypeID.T_EXP_RATIO:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorLog2ExpRatio();

                case TranslatorTypeID.T_EXP_TC_VARIABLE:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorLog2ExponentialTimeConstant();              

                case TranslatorTypeID.T_EXP_TC_VARIABLE_32:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorLog2OCLEnvelopeTC(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_EXP_TC_2378:
                    //PAntera 1, 2
                    return new ParamTranslatorDirPowerShiftTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_EXP_TC_128:
                    //PAntera 1, 2
                    return new ParamTranslatorBlockExponentialTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_DIRECT_INVERSE_GAIN:
                    //PAntera 1, 2
                    return new ParamTranslatorDirectInverse();

                case TranslatorTypeID.T_ENV_POWER_SHIFT_TIME_CONSTANT:
                    //PAntera 1, 2
                    return new ParamTranslatorEnvPowerShiftTimeConstant();

                case TranslatorTypeID.T_ENV_DETECT_SHIFT_TIME_CONSTANT:
                    //PAntera 1, 2
                    return new ParamTranslatorEnvDetectShiftTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                // This case must stay separate from T_EXP_TC_VARIABLE_TATRA_64_PAT. Both use K =
                // 128, but this one rounds with ParamTranslatorDirect and the other with the
                // negative-sign base.
                case TranslatorTypeID.T_EXPONENTIAL_TIMECONSTANT_TATRA:
                    return new ParamTranslatorExponentialTimeConstantTatra(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_SELF_DIAG_BASELINE_THRESH:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorSelfDiagBaselineThreshold();

                case TranslatorTypeID.T_EXP_TC_VARIABLE_TATRA_64_PAT:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorNegativeLog2ExponentialTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_EXP_TC_VARIABLE_32_PAT:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorNegativeLog2OCLEnvelopeTC(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_PPOWER_TUBER_TO_DB:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorTuberToDecibelHearTranslation();

                case TranslatorTypeID.T_EXPONENTIAL_TIMECONSTANT_TATRA_128:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorExponetialBlockTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_INVERT_SIGN:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorDirectNegative20();                    

                case TranslatorTypeID.T_PHASE_CAL_PWR_EST_TC:
                    //PAntera 1
                    return new ParamTranslatorPhaseCalibrationPowerEstimateTimeConstant();

                case TranslatorTypeID.T_BA_VE_AVG_TC:
                    //PAntera 1
                    return new ParamTranslatorBatteryVoltageAverageTimeConstant();                    

                case TranslatorTypeID.T_EXP_TC_LIN_64_PT:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorTimeConstantLinear192msDec();

                // Any type not listed, including types added later, gets the general translator.
                // Adding a case here overrides it for this family only.
                default:
                    //We do not have a custom translator for this translator type.
                    //use the default translator.
                    return base.Get(paramDef, memType, paramValues);
            }
        }
    }

    /// <summary>
    /// Factory for the second Tatra firmware family. Its list is the same as Tatra1 plus the three
    /// cases near the end, so a new case usually needs adding to both classes.
    /// </summary>
    public class ParamTranslatorFactoryTatra2 : ParamTranslatorFactory
    {

        public override IParamTranslator Get(IParamDefinition paramDef,
                                                    MemoryTypeID memType,
                                                    IParameterValues paramValues)
        {
            // Same dispatch as Tatra1. Identifiers without a case go to base.Get.
            switch ((TranslatorTypeID)paramDef.TranslatorIdentifier)
            {
                #region MidasFood & SaniMand Translators that differ with default implementation
                case TranslatorTypeID.T_BAND_INDEX_TO_CENTER_FREQUENCY:
                    //The original Midas Food code set tables high and low order bnadwidth 4 to 0 and
                    // the center frequency to 800.  This is no longer needed.  Return the orignal
                    // Midas Workshop translator that was removed.
                    return new ParamTranslatorBandIndexToCenterFreq();
                case TranslatorTypeID.T_BAND_INDEX_TO_TOP_EDGE_FREQUENCY:
                    //The original Midas Food code set tables high and low order bnadwidth 4 to 0 and
                    // the center frequency to 800.  This is no longer needed.  Return the orignal
                    // Midas Workshop translator that was removed.
                    return new ParamTranslatorBandIndexToTopEdgeFreq();

                #endregion

                #region Common PAntera Translators

                case TranslatorTypeID.T_SINE_GEN_LVL:
                    //SineGeneratorLevel
                    //These two parameter have different default and max/min needs to be different in Gui
                    return new ParamTranslatorSineGeneratorLevel();

                case TranslatorTypeID.T_SINE_GEN_FREQ:
                    //SineGeneratorFrequency
                    //These two parameter have different default and max/min needs to be different in Gui
                    return new ParamTranslatorSineGeneratorFrequency();

                case TranslatorTypeID.T_OUTPUT_ATTN_TO_DB:
                    return new ParamTranslatorOutputAttenuationTodB();

                case TranslatorTypeID.T_PRE_AMP_GAIN_DB:
                    //PreampGain
                    //These two parameter have different default and max/min needs to be different in Gui
                    return new ParamTranslatorPreampGainToDB();

                // Built from the firmware specification for the sample rate. The result depends on
                // that specification's ISOLATED_COIL_SAMPLE_RATE default.
                case TranslatorTypeID.T_EXP_TC_32:
                    return new ParamTranslatorOCLEnvelopeTC(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_DEC_LIN_TC_64:
                    return new ParamTranslatorOCLAttRelTC(paramValues.FirmwareData.FirmwareSpecification);

                #endregion

                #region SanMand and MidasFood Translatons

                case TranslatorTypeID.T_EXP_TC_256:
                    return new ParamTranslatorSMNRPowerExpTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_EPOWER_CONVERT:
                    return new ParamTranslatorTuberToPower();

                case TranslatorTypeID.T_PPOWER_CONVERT:
                    return new ParamTranslatorPowerToTuber();

                #endregion


                case TranslatorTypeID.T_EXP_RATIO:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorLog2ExpRatio();

                case TranslatorTypeID.T_EXP_TC_VARIABLE:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorLog2ExponentialTimeConstant();              

                case TranslatorTypeID.T_EXP_TC_VARIABLE_32:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorLog2OCLEnvelopeTC(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_EXP_TC_2378:
                    //PAntera 1, 2
                    return new ParamTranslatorDirPowerShiftTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_EXP_TC_128:
                    //PAntera 1, 2
                    return new ParamTranslatorBlockExponentialTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_DIRECT_INVERSE_GAIN:
                    //PAntera 1, 2
                    return new ParamTranslatorDirectInverse();

                case TranslatorTypeID.T_ENV_POWER_SHIFT_TIME_CONSTANT:
                    //PAntera 1, 2
                    return new ParamTranslatorEnvPowerShiftTimeConstant();

                case TranslatorTypeID.T_ENV_DETECT_SHIFT_TIME_CONSTANT:
                    //PAntera 1, 2
                    return new ParamTranslatorEnvDetectShiftTimeConstant(paramValues.FirmwareData.FirmwareSpecification);
                              

                case TranslatorTypeID.T_SELF_DIAG_BASELINE_THRESH:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorSelfDiagBaselineThreshold();

                case TranslatorTypeID.T_EXP_TC_VARIABLE_TATRA_64_PAT:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorNegativeLog2ExponentialTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_EXP_TC_VARIABLE_32_PAT:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorNegativeLog2OCLEnvelopeTC(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_PPOWER_TUBER_TO_DB:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorTuberToDecibelHearTranslation();

                case TranslatorTypeID.T_EXPONENTIAL_TIMECONSTANT_TATRA_128:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorExponetialBlockTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_EXPONENTIAL_TIMECONSTANT_TATRA:
                    return new ParamTranslatorExponentialTimeConstantTatra(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.T_INVERT_SIGN:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorDirectNegative20();                    

                case TranslatorTypeID.T_PHASE_CAL_PWR_EST_TC:
                    //PAntera 1
                    return new ParamTranslatorPhaseCalibrationPowerEstimateTimeConstant();

                case TranslatorTypeID.T_BA_VE_AVG_TC:
                    //PAntera 1
                    return new ParamTranslatorBatteryVoltageAverageTimeConstant();                    

                case TranslatorTypeID.T_EXP_TC_LIN_64_PT:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorTimeConstantLinear192msDec();


                // The three cases below exist only in Tatra2. Under Tatra1 these ids fall through
                // to the general factory.
                case TranslatorTypeID.T_EXP_TC_VARIABLE_32_1:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorLog2OCLEnvelopeTC2(paramValues.FirmwareData.FirmwareSpecification);
               
                // Negative-sign variant with K = 64, the counterpart of T_EXP_TC_VARIABLE_32_1.
                case TranslatorTypeID.T_EXP_TC_VARIABLE_TATRA_64_PAT_2:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorNegativeLog2OCLEnvelopeTC2(paramValues.FirmwareData.FirmwareSpecification);
               
                // Uses a fixed 0.0005 s step in place of the sample rate, so this translator
                // ignores the firmware specification.
                case TranslatorTypeID.T_TC_DECIM_FACTOR_1:
                    //PAntera 1 and PAntera 2
                    return new ParamTranslatorLog2TCofDecimationFactor1(paramValues.FirmwareData.FirmwareSpecification);

                // Types not listed go to the general translator, as in Tatra1.
                default:
                    //We do not have a custom translator for this translator type.
                    //use the default translator.
                    return base.Get(paramDef, memType, paramValues);
            }
        }
    }
}
