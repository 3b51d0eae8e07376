/*
 * Maps a parameter's TranslatorIdentifier to a newly created Roxo translator, and hands every
 * identifier not listed to the base factory. Translators that compute from system parameters
 * receive the firmware specification taken from paramValues. ParamTranslatorFactoryRoxo101 and
 * ParamTranslatorFactoryRoxo102 derive from this class and check their own identifiers before
 * delegating here, so a match there hides the mapping below.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    /// <summary>
    /// Param Translator Factory for Roxo
    /// </summary>
    public class ParamTranslatorFactoryRoxo100 : ParamTranslatorFactory
    {
        /// <summary>
        /// Returns a new instance on every call, so no translator state is shared between
        /// parameters. Only paramDef.TranslatorIdentifier decides which translator is built.
        /// </summary>
        override public IParamTranslator Get(IParamDefinition paramDef, MemoryTypeID memType, IParameterValues paramValues)
        {
            switch (paramDef.TranslatorIdentifier)
            {
                case TranslatorTypeID.EEPROM_BANDXX_INDEX_TO_CENTER_FREQ:
                    return new ParamTranslatorBandIndexToCenterFreq();
                case TranslatorTypeID.EEPROM_BANDXX_INDEX_TO_TOPEDGE_FREQ:
                    return new ParamTranslatorBandIndexToTopEdgeFreq();
                // Both crossover identifiers yield translators whose ParamToDsp throws and whose
                // DspToParam reads a fixed table by channel, so these parameters can only be read.
                case TranslatorTypeID.EEPROM_XOVERXX_FREQ:
                    return new ParamTranslatorCrossoverFrequency();
                case TranslatorTypeID.EEPROM_XOVERXX_FREQ_HZ:
                    return new ParamTranslatorCrossoverFrequencyInHz();
                case TranslatorTypeID.PM_SINE_GENERATOR_LEVEL:
                    return new ParamTranslatorSineGeneratorLevel();
                case TranslatorTypeID.PM_SINE_GENERATOR_FREQUENCY:
                    return new ParamTranslatorSineGeneratorFrequency();
                case TranslatorTypeID.VERSION_ENCODING:
                    return new ParamTranslatorVersionEncoding();
                // The four TESTBOX_VERSION identifiers map to the TVCC limit-high, limit-low,
                // slope and intercept translators, in that order.
                case TranslatorTypeID.TESTBOX_VERSION_3:
                    return new ParamTranslatorTVCCLimitHigh();
                case TranslatorTypeID.TESTBOX_VERSION_4:
                    return new ParamTranslatorTVCCLimitLow();
                case TranslatorTypeID.TESTBOX_VERSION_5:
                    return new ParamTranslatorTVCCSlope();
                case TranslatorTypeID.TESTBOX_VERSION_6:
                    return new ParamTranslatorTVCCIntercept();
                // These constructors dereference paramValues.FirmwareData right here, so
                // paramValues must not be null for these identifiers.
                case TranslatorTypeID.PM_DIR_POWER_SHIFT_TIME_CONSTANT:
                    return new ParamTranslatorDirPowerShiftTimeConstant(paramValues.FirmwareData.FirmwareSpecification);
                case TranslatorTypeID.PM_DIR_TRANSITION_TIME_CONSTANT:
                    return new ParamTranslatorDirTransitionTimeConstant(paramValues.FirmwareData.FirmwareSpecification);
                case TranslatorTypeID.PM_FBC_LONGTERM_AVERAGE_TIME_CONSTANT:
                    return new ParamTranslatorFBCLongTermAverageTimeConstant();
                case TranslatorTypeID.PM_DIR_COMPENSATION_SELECT:
                    return new ParamTranslatorDirectionalCompensationSelect();
                case TranslatorTypeID.PM_DIR_LOW_FREQ_ROLLOFF:
                    return new ParamTranslatorDirLowFreqRolloff();
                // The compression-ratio translators also receive memType and paramValues; they are
                // the only cases here that use memType.
                case TranslatorTypeID.PM_TRANSITION_COMPRESSION_RATIO:
                    return new ParamTranslatorTransitionCompressionRatio(memType, paramValues);
                case TranslatorTypeID.PM_NOISE_COMPRESSION_RATIO:
                    return new ParamTranslatorNoiseCompressionRatio(memType, paramValues);
                case TranslatorTypeID.PM_OUTPUT_ATTENUATION_TO_DB:
                    return new ParamTranslatorOutputAttenuationTodB();
                case TranslatorTypeID.PM_PREAMP_GAIN_TO_DB:
                    return new ParamTranslatorPreampGainToDB();
                case TranslatorTypeID.PM_ENV_DETECT_SHIFT_TIME_CONSTANT:
                    return new ParamTranslatorEnvDetectShiftTimeConstant();
                case TranslatorTypeID.PM_ENV_POWER_SHIFT_TIME_CONSTANT:
                    return new ParamTranslatorEnvPowerShiftTimeConstant();
                case TranslatorTypeID.PM_PACKED_EXP_TIMECONSTANT:
                    return new ParamTranslatorPackedExpTimeConstant(paramValues.FirmwareData.FirmwareSpecification);
                // Any identifier not matched above is resolved by ParamTranslatorFactory.Get.
                default:
                    return base.Get(paramDef, memType, paramValues);
            }
        }
    }
}
