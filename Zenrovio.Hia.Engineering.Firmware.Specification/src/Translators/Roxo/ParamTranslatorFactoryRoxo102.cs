/*
 * Adds Roxo 102 translators for time constants, tuber and power conversions, indicator level and
 * baseline threshold, then delegates to the Roxo 101 factory. Lookups therefore run 102, then 101,
 * then 100, then the base factory, and the first match wins.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    /// <summary>
    /// Param Translator Factory for Roxo 102
    /// </summary>
    public class ParamTranslatorFactoryRoxo102 : ParamTranslatorFactoryRoxo101
    {
        override public IParamTranslator Get(IParamDefinition paramDef, MemoryTypeID memType, IParameterValues paramValues)
        {
            // An identifier handled here hides any mapping for the same identifier in the parent
            // factories.
            switch (paramDef.TranslatorIdentifier)
            {
                case TranslatorTypeID.PM_VAD_GAIN_EXP_TIMECONSTANT:
                    return new ParamTranslatorVADGainExpTimeConstant();
                case TranslatorTypeID.PM_SMNR_POWER_EXP_TIMECONSTANT:
                    return new ParamTranslatorSMNRPowerExpTimeConstant();
                case TranslatorTypeID.EEPROM_DECIBEL_TO_TUBER_OUTPUT:
                    return new ParamTranslatorDecibelToTuber();
                case TranslatorTypeID.EEPROM_TUBER_TO_POWER:
                    return new ParamTranslatorTuberToPower();
                case TranslatorTypeID.PM_POWER_TO_TUBER:
                    return new ParamTranslatorPowerToTuber();
                case TranslatorTypeID.AND_INDICATOR_LEVEL:
                    return new ParamTranslatorIndicatorLevel();
                // Resolves to the Roxo baseline translator, which uses the divisor 3.0102999.
                case TranslatorTypeID.PM_BASELINE_THRESHOLD:
                    return new ParamTranslatorBaseLineThreshold();
                default:
                    return base.Get(paramDef, memType, paramValues);
            }
        }
    }
}
