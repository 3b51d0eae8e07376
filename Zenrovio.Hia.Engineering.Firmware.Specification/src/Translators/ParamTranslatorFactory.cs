/*
 * Picks a translator from the parameter's TranslatorIdentifier and creates a new instance on every
 * call. The time-constant translators receive the firmware specification taken from
 * paramValues.FirmwareData, so paramValues and its FirmwareData must be non-null for those
 * identifiers. The other cases do not read paramValues. Identifiers without a case reach the
 * default branch, which throws a TranslationErrorException naming the parameter and the translator
 * identifier. Get is virtual, so a derived factory can override it.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorFactory : IParamTranslatorFactory
    {
        public virtual IParamTranslator Get(IParamDefinition paramDef,
                                            MemoryTypeID memType,
                                            IParameterValues paramValues)
        {
            
            switch(paramDef.TranslatorIdentifier)
            {
                // Both identifiers get the plain translator, whose result then depends only on the
                // definition's scale factor, shift, mask and SignedValue.
                case TranslatorTypeID.IdIntToFloat:
                    return new ParamTranslatorDirect();
                case TranslatorTypeID.UnsignedPassThru:
                    return new ParamTranslatorDirect();

                case TranslatorTypeID.Decibel:
                    return new ParamTranslatorTuberToDecibel();

                case TranslatorTypeID.PowerposTuberToDecibel:
                    return new ParamTranslatorTuberToDecibelPlus24_0824();

                case TranslatorTypeID.PowernegTuberToDecibel:
                    return new ParamTranslatorNegativeTuberToDecibel();

                case TranslatorTypeID.Linear:
                    return new ParamTranslatorTuberToLinear();
                case TranslatorTypeID.RawLinear:
                    return new ParamTranslatorLinearToDecibel();
                case TranslatorTypeID.BitField:
                    return new ParamTranslatorBitField();                

                case TranslatorTypeID.CompressionRatio:
                    return new ParamTranslatorCompressionRatio();

                case TranslatorTypeID.ExpansionRatio:
                    return new ParamTranslatorExpansionRatio();

                // These constructors hold on to the specification, and they look up the
                // sample-rate parameters later, during translation.
                case TranslatorTypeID.ExponentialTime:
                    return new ParamTranslatorExponentialTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.GainExponentialTime:
                    return new ParamTranslatorGainExpTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.ShiftTime:
                    return new ParamTranslatorShiftTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                // This translator is created without a specification because it adds nothing to
                // the direct translator.
                case TranslatorTypeID.StatisticsExponentialTimeConstant:
                    return new ParamTranslatorStatisticsExpTimeConstant();

                case TranslatorTypeID.StatisticsShiftTimeConstant:
                    return new ParamTranslatorStatisticsShiftTimeConstant(paramValues.FirmwareData.FirmwareSpecification);

                case TranslatorTypeID.VersionEncoding:
                    return new ParamTranslatorVersionEncoding();

                case TranslatorTypeID.DirectMinusSign:
                    return new ParamTranslatorDirectNegativeSign();

                default:
                    throw new TranslationErrorException("ParamTranslatorFactory: Translator not found.", paramDef.ParameterIdentifier, paramDef.TranslatorIdentifier);
            }
        }
    }
}
