/*
 * Wraps a typed translator from the FWE.Translators factory inside the direct translation. Writing
 * converts the value to T, maps it through the inner translator, and passes the result to the base
 * encoding. Reading has two paths. A Float identifier reinterprets the 32 raw bits as a
 * single-precision number. Any other identifier masks, shifts, sign-extends and scales the raw
 * word. Both paths then map the result back through the inner translator, and failures are logged
 * and rethrown with the parameter's Default.
 */
using System;
using System.Globalization;
using FWE.Translators;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Turing
{
    public class TuringParameterTranslator<T> : ParamTranslatorDirect where T : struct
    {
        private ITranslator<T> _Translator;

        public TuringParameterTranslator(IParamDefinition def)
        {
            // If no Name property exists, one is added to the caller's definition, so the
            // definition object passed in is changed.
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
            double what;
            if (param.TranslatorIdentifier == TranslatorTypeID.Float)
            {
                // The word is reinterpreted bit for bit, with no scaling. For example, 0x3F800000
                // reads as 1.0. Mask, shift, sign extension and ScaleFactor are all skipped on
                // this path.
                byte[] bytes = BitConverter.GetBytes(dspValue);
                what = BitConverter.ToSingle(bytes, 0);
            }
            else
            {
                // The mask is applied before the shift so that the selected field lands in the low
                // bits.
                if (param.BitMask != 0)
                {
                    dspValue &= param.BitMask;
                }

                if (param.LeftBitShiftCount != 0)
                {
                    dspValue >>= (int)param.LeftBitShiftCount;
                }

                // When the inner translator assumes a sign bit, the upper bits are filled even if
                // the field's top bit is clear.
                if (param.SignedValue || _Translator.SignBitAssumed)
                {
                    // Value is signed - extend the sign as specified by the bit right most bit mask.
                    int bitCount = BitCount(param, memBlock);
                    // The base BitCount gives the field width. For example, with a width of 12,
                    // raw 0x800 has bit 11 set, becomes 0xFFFFF800, and reads as -2048.
                    uint signBit = (uint)1 << (bitCount - 1);
                    if (((dspValue & signBit) != 0) || _Translator.SignBitAssumed)
                    {
                        // We jam every bit that is set in the bit mask.
                        if (bitCount < 32)
                        {
                            dspValue |= (uint.MaxValue << bitCount);
                        }
                    }
                }

                // The division happens before ChangeType, so an int or uint translator receives
                // the rounded scaled value.
                what = (int)dspValue/param.ScaleFactor;
            }
            try
            {
                return Convert.ToDouble(_Translator.DspToParam((T)Convert.ChangeType(what, typeof(T), CultureInfo.InvariantCulture)),CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Any failure in the conversion or the inner translator is logged, and the
                // exception carries Default as the fallback.
                what = param.Default;
                var translationError = string.Format(CultureInfo.InvariantCulture,
                    "TuringParameterTranslator: translation failed for parameter {0} on dspValue {1} for translator type {2}",
                    param.ParameterName, dspValue, param.TranslatorIdentifier);
                BasicLogManager.GetLogger(GetType()).Warn(translationError);
                throw new TranslationErrorException(translationError, what);
            }
        }

    }
}
