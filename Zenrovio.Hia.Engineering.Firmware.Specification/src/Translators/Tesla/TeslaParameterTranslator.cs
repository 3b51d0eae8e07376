/*
 * Wraps a translator from the FWE.Translators factory, typed as bool, int, uint or double, inside
 * the direct translation. Writing converts the value to T, lets the inner translator map it, and
 * hands the result to the base encoding. Reading extracts the raw field from the DSP word,
 * sign-extends and scales it, then lets the inner translator map it back. Inner translator
 * failures are logged as warnings and rethrown as TranslationErrorException carrying the
 * parameter's Default.
 */
using System;
using System.Globalization;
using FWE.Translators;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tesla
{
    public class TeslaParameterTranslator<T> : ParamTranslatorDirect where T : struct
    {
        private ITranslator<T> _Translator;

        public TeslaParameterTranslator(IParamDefinition def)
        {
            // A Name property is added to the definition itself if absent, so the definition
            // object passed in is changed.
            if (!def.TranslatorProperties.ContainsKey("Name"))
            {
                def.TranslatorProperties.Add("Name", def.TranslatorIdentifier.ToString());
            }
            _Translator = TranslatorFactory.CreateTranslator<T>(def.TranslatorIdentifier.ToString(), def.TranslatorProperties);
        }

        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            value = Convert.ToDouble(_Translator.ParamToDsp((T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture)),CultureInfo.InvariantCulture);

            return base.ParamToDsp(param, value);
        }

        public override double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {
            // Mask first and then shift, so the field ends up in the low bits. For example, mask
            // 0xFF00 with a shift of 8 moves bits 8 to 15 down to bits 0 to 7.
            if (param.BitMask != 0)
            {
                dspValue &= param.BitMask;
            }
            
            if (param.LeftBitShiftCount != 0)
            {
                dspValue >>= (int)param.LeftBitShiftCount;
            }
            
            double what;
            // When the inner translator assumes a sign bit, the high bits are filled even if the
            // field's top bit is clear.
            if ((param.SignedValue) || _Translator.SignBitAssumed)
            {
                // Value is signed - extend the sign as specified by the bit right most bit mask.
                int bitCount = BitCount(param, memBlock);
                // The field width comes from the base BitCount. Example: with a width of 12, raw
                // 0x800 has its sign bit set and becomes 0xFFFFF800, which reads as -2048.
                uint signBit = (uint)1 << (bitCount-1);
                if (((dspValue & signBit) != 0) || _Translator.SignBitAssumed)
                {
                    // We jam every bit that is set in the bit mask.
                    if (bitCount < 32)
                    {
                        dspValue |= (uint.MaxValue << bitCount);
                    }
                }
            }

            // Dividing by ScaleFactor before the type conversion means an int or uint translator
            // receives the rounded result of ChangeType.
            what = (int)dspValue / param.ScaleFactor;
            try
            {
                return Convert.ToDouble(_Translator.DspToParam((T)Convert.ChangeType(what, typeof(T), CultureInfo.InvariantCulture)),CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Any failure in the conversion or the inner translator is reported with the raw
                // value and the translator identifier.
                what = param.Default;
                var translationError = string.Format(CultureInfo.InvariantCulture,
                    "TeslaParameterTranslator: translation failed for parameter {0} on dspValue {1} for translator type {2}",
                    param.ParameterName, dspValue, param.TranslatorIdentifier);
                BasicLogManager.GetLogger(GetType()).Warn(translationError);
                throw new TranslationErrorException(translationError, what);
            }
        }

    }
}
