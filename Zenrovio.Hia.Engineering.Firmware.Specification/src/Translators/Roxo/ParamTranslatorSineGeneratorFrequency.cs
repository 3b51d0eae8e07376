/*
 * ParamTranslatorSineGeneratorFrequency passes values through the direct translation unchanged.
 * The Roxo101 variant also derives the sine generator's oscillator settings whenever its frequency
 * or level is written. Each write reads the other member of the pair on channel 0 of the same
 * memory type, using 0 if it was never set. From frequency, level and the SmnrPowerFilter
 * sample-rate default it computes alpha, state1 and scale, then stores their encoded values
 * through ISetSineGenParameters on the shared parameter values. Only then is the written parameter
 * itself encoded directly.
 */
using System;

namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    public class ParamTranslatorSineGeneratorFrequency : ParamTranslatorDirect
    {
    }

    public class ParamTranslatorSineGeneratorFrequencyAndLevelRoxo101 : ParamTranslatorDirect
    {
        private readonly Memory.MemoryTypeID _memType;
        private readonly Interfaces.IParameterValues _paramValues;
        private Interfaces.IFirmwareSpecification _fwspec;


        public ParamTranslatorSineGeneratorFrequencyAndLevelRoxo101(Memory.MemoryTypeID memType, Interfaces.IParameterValues paramValues)
        {
            _memType = memType;
            _paramValues = paramValues;
            // Every definition lookup in this class goes through this specification taken at
            // construction.
            _fwspec = paramValues.FirmwareData.FirmwareSpecification;
        }

        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            double existingValue;

            // Any parameter other than the frequency is handled as the level, which is why the
            // else branch swaps the frequency and level arguments passed to UpdateSineGen.
            if ((int)param.ParameterIdentifier == (int)ParamIdentifier.SineGeneratorFrequency)
            {
                if (_fwspec.GetParamDefinitionNOMASK(_memType, ParamIdentifier.SineGeneratorLevel, 0)==null)
                {
                    throw new TranslationErrorException("Required Parameters not found for Sine Generator Frequency translation.");
                }
                else
                {
                    // An unset level becomes 0 dB, which CalcSineGenParams treats as the above −40
                    // case.
                    if (!_paramValues.GetParamValue_OnlyIfPreviouslySet(_memType, ParamIdentifier.SineGeneratorLevel, 0, out existingValue))
                    {
                        existingValue = 0;
                    }
                    UpdateSineGen(param, value, existingValue);
                }
            }
            else
            {
                if (_fwspec.GetParamDefinitionNOMASK(_memType, ParamIdentifier.SineGeneratorFrequency, 0) == null)
                {
                    throw new TranslationErrorException("Required Parameters not found for Sine Generator Level translation.");
                }
                else
                {
                    if (!_paramValues.GetParamValue_OnlyIfPreviouslySet(_memType, ParamIdentifier.SineGeneratorFrequency, 0, out existingValue))
                    {
                        existingValue = 0;
                    }
                    UpdateSineGen(param,  existingValue, value);
                }
            }
         
                // The three derived parameters are already stored by this point, so they change
                // even if this final encoding throws.
                return base.ParamToDsp(param, value);
           
        }

        private void UpdateSineGen(Interfaces.IParamDefinition param, double frequency, double dblevel)
        {
            // Only the sample rate's Default is used. All three cone definitions are required, and
            // a missing one throws before anything is written.
            double sampleRate = _fwspec.GetParamDefinitionNOMASK(ParamSetType.SmnrPowerFilter, ParamIdentifier.SampleRate, 0).Default;
            Interfaces.IParamDefinition alphaParam = _fwspec.GetParamDefinitionNOMASK(_memType, ParamIdentifier.SineConeAlpha, 0);
            Interfaces.IParamDefinition state1Param = _fwspec.GetParamDefinitionNOMASK(_memType, ParamIdentifier.SineConeState1, 0); 
            Interfaces.IParamDefinition scaleParam = _fwspec.GetParamDefinitionNOMASK(_memType, ParamIdentifier.SineConeScale, 0);

            if (alphaParam == null || state1Param == null || scaleParam == null)
            {
                 throw new TranslationErrorException("Required Parameters not found for Sine Generator Frequency translation.");
            }
            else
            {
                double alpha = 0;
                double state1 = 0;
                double scale = 0;
                uint alphaValue;
                uint state1Value;
                uint scaleValue;

               CalcSineGenParams(frequency, dblevel, sampleRate, out alpha, out state1, out scale);

                // Each derived value is encoded with the base direct translation of its own
                // definition rather than this override, so storing it does not re-enter
                // UpdateSineGen.
                alphaValue = base.ParamToDsp(alphaParam, alpha);
                state1Value = base.ParamToDsp(state1Param, state1);
                scaleValue = base.ParamToDsp(scaleParam, scale);

                ((Interfaces.ISetSineGenParameters)_paramValues).SetSineGenReadOnlyParams(_memType, ParamIdentifier.SineConeAlpha, 0, alphaValue);
                ((Interfaces.ISetSineGenParameters)_paramValues).SetSineGenReadOnlyParams(_memType, ParamIdentifier.SineConeState1, 0, state1Value);
                ((Interfaces.ISetSineGenParameters)_paramValues).SetSineGenReadOnlyParams(_memType, ParamIdentifier.SineConeScale, 0, scaleValue);
            }

          
        }

        private void CalcSineGenParams(double frequency, double dblevel, double sample_rate, out double alpha, out double state1, out double scale)
        {
            double amplitude = 0.8;
            double GAINTOSCALE = 0;
            // Above −40 dB the amplitude stays 0.8 and the level goes into scale, offset by
            // 1.9382. For example, −6 gives scale ≈ 0.627, and 0.8·0.627 ≈ 0.50. At or below −40
            // the scale is fixed at 10^(−38/20) and the remainder goes into amplitude. For
            // example, −50 gives amplitude ≈ 0.251 and scale ≈ 0.0126.
            if (dblevel > -40)
            {
                amplitude = 0.8;
                GAINTOSCALE = dblevel + 1.9382;             // the MULT is 0.8, 20log(.8) is -1.9382
            }
            else
            {
                amplitude = Math.Pow(10, ((dblevel + 38) / 20));
                GAINTOSCALE = -38;
            }
            double PIe6 = 6.283185307179586;
            // The per-sample phase step is 2π·f/fs. For 1000 Hz at 16000 Hz it is π/8, giving
            // alpha ≈ 0.924 and state1 ≈ 0.8·0.383 ≈ 0.306.
            alpha = Math.Cos((PIe6 * frequency) / sample_rate);
            state1 = amplitude * Math.Sin((PIe6 * frequency) / sample_rate);
            scale = Math.Pow(10, (GAINTOSCALE / 20));
        }
    }
}
