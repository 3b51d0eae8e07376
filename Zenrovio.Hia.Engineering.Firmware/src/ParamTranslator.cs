using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    ///     The parameter translator class handles the translation from Parameter space
    ///     to DSP space.
    /// </summary>
    public class ParamTranslator : IParameterTranslator
    {
        /// <summary>
        ///     Flag indicating the translation is done in Quantize
        /// </summary>
        protected bool m_QuantizeFlag;

        /// <summary>
        ///     Save the target DSP value for reading later
        /// </summary>
        protected uint m_dspValue;

        /// <summary>
        ///     Save the data definition being quantized
        /// </summary>
        protected ParamDefinition m_SaveParam;

        /// <summary>
        ///     Save the memory block definition being quantized
        /// </summary>
        protected MemoryBlockDefinition m_SaveMemBlock;

        /// <summary>
        ///     Constructor for the translator class which sets up lookup
        ///     tables for the translations.
        /// </summary>
        public ParamTranslator()
        {
            m_QuantizeFlag = false;
            m_SaveParam    = null;
            m_SaveMemBlock = null;
        }

        /// <summary>
        ///     Takes a value OR descriptor and quantizes it by returning the quantized value in
        ///     the quantizedValue parameter.
        /// </summary>
        /// <param name="paramDef">
        ///     The parameter to quantize; namely this could be either a
        ///     ParamValue or a ParamDescriptor (indicated by the QuantizeProperty enum).
        /// </param>
        /// <param name="memBlock">The memory block which can aid with translation.</param>
        /// <param name="paramValue">The original value to be quantized.</param>
        /// <param name="quantizedValue">
        ///     The quantized value.  For floating point values, this could be
        ///     different than the paramValue in the event that the quantization
        ///     had to troncate to an integer, or do something else.
        /// </param>
        /// <param name="dspValue">The integer representation of the quantized value in DSP space.</param>
        /// <returns>True if the quantization was successful.</returns>
        public virtual bool Quantize(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue, out double quantizedValue,
                                     out uint dspValue)
        {
            bool ok = false;
            quantizedValue = 0.0;
            dspValue       = 0;

            // The flag and the saved definition/block pair switch the Direct and BitField helpers
            // into capture mode. ParamToDSP then stores its raw result in m_dspValue instead of
            // writing memory, and the read-back returns m_dspValue instead of reading memory. This
            // state lives on the instance, so calls on one translator must not overlap.
            m_QuantizeFlag = true;
            m_SaveParam    = paramDef;
            m_SaveMemBlock = memBlock;


            try
            {
                // Translate the parameter into DSP space...
                ok = ParamToDSP(paramDef, memBlock, paramValue);
                if (ok)
                {
                    // OK...it is already quantized; read the value saved for return
                    // and proceed to translate back into quantise data...
                    dspValue  = m_dspValue;
                    // The read-back runs the same translator in reverse on the captured raw value. The
                    // value returned is therefore what the hardware would actually hold after
                    // rounding, and memory is never touched.
                    ok        = DSPToParam(paramDef, memBlock, out quantizedValue);
                }
            }
            finally
            {
                // Capture state is cleared on every path, including failure, so later plain
                // ParamToDSP/DSPToParam calls read and write memory again.
                m_QuantizeFlag = false;
                m_SaveParam    = null;
                m_SaveMemBlock = null;
            }

            return ok;
        }

        /// <summary>
        /// Reports the parameter-space size of one raw step by translating the raw value 1 back,
        /// with no memory access. The bool result of DSPToParam is ignored, so a translator that
        /// fails here yields whatever it left in quantizedValue (often MinValue or 0.0).
        /// </summary>
        public virtual double QuantizeForStepSize(ParamDefinition paramDef, MemoryBlockDefinition memBlock)
        {
            double quantizedValue = 0.0;
            m_QuantizeFlag = true;
            m_SaveParam    = paramDef;
            m_SaveMemBlock = memBlock;

            m_dspValue = 1;
            if (paramDef.TranslatorIdentifier == TranslatorTypeID.DIRECT_NEGATIVESIGN)
            {
                // The negative-sign translator always sets every bit above the field width. All
                // ones therefore reads back as -1, making the step -1/ScaleFactor.
                m_dspValue = 0xFFFFFFFF;
            }

            try
            {
                bool ok = DSPToParam(paramDef, memBlock, out quantizedValue);
            }
            finally
            {
                m_QuantizeFlag = false;
                m_SaveParam    = null;
                m_SaveMemBlock = null;
            }

            return quantizedValue;
        }

        public static String GetTranslatorTypeName(TranslatorTypeID typeId)
        {
            string typeName;
            // The lookup is first tried with the enum itself as the key, then with its Int32
            // value, so the map may be keyed either way. The result is null if neither key is
            // present.
            if (null == (typeName = (string)TranslatorTypeIDStrings.Instance.EnumToStringMap[typeId]))
            {
                typeName = (string)TranslatorTypeIDStrings.Instance.EnumToStringMap[(Int32)typeId];
            }
            return typeName;
        }

        /// <summary>
        ///     Converts a value from parameter space to DSP space.
        /// </summary>
        /// <param name="paramDef">The parameter to convert.</param>
        /// <param name="memBlock">The memory block which can aid with translation.</param>
        /// <param name="paramValue">The parameter value to convert.</param>
        /// <returns>
        ///     True if the translation was successful.
        /// </returns>
        public virtual bool ParamToDSP(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
        {
            bool ok = false;

            // Quick check of the param definition for sanity...
            if (paramDef == null)
            {
                throw new NullReferenceException("ParamTranslator.ParamToDSP: Null parameter definition.");
            }

            // Quick check of the memory block definition for sanity...
            if (memBlock == null)
            {
                throw new NullReferenceException("ParamTranslator.ParamToDSP: Null Memory Block Definition: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }

            // Every translator ends in DirectParamToDsp, BitFieldParamToDsp or
            // VersionEncodingParamToDsp, which are the only places that write memory or capture
            // the raw value. QUANTIZE_DIRECT, DIRECT and DIRECT_NEGATIVESIGN share the same
            // writer. Only the read side differs for DIRECT_NEGATIVESIGN.
            switch (paramDef.TranslatorIdentifier)
            {
                case TranslatorTypeID.QUANTIZE_DIRECT:
                    ok = DirectParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.DIRECT:
                    ok = DirectParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.TUBER_TO_DECIBEL:
                    ok = TuberToDecibelParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.TUBER_TO_LINEAR:
                    ok = TuberToLinearParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.LINEAR_TO_DECIBEL:
                    ok = LinearToDecibelParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.BIT_FIELD:
                    ok = BitFieldParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.COMPRESSION_RATIO:
                    ok = CompressionRatioParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.EXPANSION_RATIO:
                    ok = ExpansionRatioParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.EXPONENTIAL_TIME_CONSTANT:
                    ok = ExponentialTimeConstantParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.GAIN_EXPONENTIAL_TIME_CONSTANT:
                    ok = GainExpTimeConstantParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.SHIFT_TIME_CONSTANT:
                    ok = ShiftTimeConstantParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.STATISTICS_EXPONENTIAL_TIME_CONSTANT:
                    ok = StatisticsExpTimeConstantParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.STATISTICS_SHIFT_TIME_CONSTANT:
                    ok = StatisticsShiftTimeConstantParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.VERSION_ENCODING:
                    ok = VersionEncodingParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.DIRECT_NEGATIVESIGN:
                    ok = DirectParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.TUBER_TO_NEGATIVETUBER:
                    ok = NegativeTuberToDecibelParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.TUBER_TO_DECIBEL_PLUS_24_0824:
                    ok = TuberToDecibelPlus24_0824ParamToDsp(paramDef, memBlock, paramValue);
                    break;

                case TranslatorTypeID.LOG2TC_OF_DECIMATIONFACTOR1:
                    ok = Log2TCofDecimationFactor1ParamToDsp(paramDef, memBlock, paramValue);
                    break;

                // An identifier with no case here throws rather than returning false, so callers
                // can tell configuration errors apart from values that failed to translate.
                default:
                    throw new TranslationErrorException("ParamTranslator.ParamToDSP Translator not found.",
                                                        paramDef.ParameterIdentifier,
                                                        paramDef.TranslatorIdentifier);
            }
            return ok;
        }

        protected virtual bool NegativeTuberToDecibelDspToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
        {
            bool negTuber = false;
            // This initial value is overwritten by the out parameter before use.
            double negTuberValue = 0.0 - (1.0 / 100.0);
            negTuber = DirectNegativeSignDspToParam(paramDef, memBlock, out negTuberValue);
            if (true == negTuber)
            {
                // Scales the signed raw value by the same factor the write side divides by. For
                // example, raw -2 gives about -12.04.
                paramValue = negTuberValue * 6.0205999;
            }
            else
            {
                // When the read fails, a fixed value of -150 is reported together with false.
                paramValue = (120.0 + 30.0) * -1.0;
            }

            return (negTuber);
        }

        protected virtual bool NegativeTuberToDecibelParamToDsp(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
        {
            bool negTuber = false;
            double negTuberValue = 0.0;
            // Divides by the same factor the read side multiplies by. For example, -12.04 gives
            // -2.0, and rounding happens in DirectParamToDsp.
            negTuberValue = paramValue / 6.0205999;
            negTuber = DirectParamToDsp(paramDef, memBlock, negTuberValue);

            return (negTuber);
        }

        protected virtual bool TuberToDecibelPlus24_0824DspToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
        {
            bool tuber = false;
            double tuberValue = 0.0 - (1.0 / 100.0);
            tuber = TuberToDecibelDspToParam(paramDef, memBlock, out tuberValue);
            if (true == tuber)
            {
                // Applies a fixed offset after the tuber scaling, the exact inverse of the
                // addition on the write side. For example, raw 4 gives 24.08 - 24.0824 = -0.0024.
                paramValue = tuberValue - 24.0824;
            }
            else
            {
                paramValue = 0.0 - 24.0824;
            }

            return (tuber);
        }

        protected virtual bool TuberToDecibelPlus24_0824ParamToDsp(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
        {
            bool tuber = false;
            // The offset is added before scaling, so a request of -24.0824 becomes 0 and encodes
            // raw 0.
            double tuberValue = paramValue + 24.0824;
            tuber = TuberToDecibelParamToDsp(paramDef, memBlock, tuberValue);

            return (tuber);
        }

        /// <summary>
        ///     Converts fron DSP data space to a parameter value.
        /// </summary>
        /// <param name="paramDef">The parameter to convert.</param>
        /// <param name="memBlock">The memory block which can aid with translation.</param>
        /// <param name="paramValue">The resulting parameter value.</param>
        /// <returns>
        ///     True if the translation was successful.
        /// </returns>
        public virtual bool DSPToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
        {
            paramValue = 0.0;
            bool ok = false;

            // Quick check of the param definition for sanity...
            if (paramDef == null)
            {
                throw new NullReferenceException("ParamTranslator.DSPToParam: Null parameter definition: ");
            }

            // Quick check of the memory block definition for sanity...
            if (memBlock == null)
            {
                throw new NullReferenceException("ParamTranslator.DSPToParam: Null MemoryBlockDefinition: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }

            // Each case must mirror the matching case in ParamToDSP, or Quantize would read back a
            // different encoding from the one it captured.
            switch (paramDef.TranslatorIdentifier)
            {
                case TranslatorTypeID.QUANTIZE_DIRECT:
                    ok = DirectDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.DIRECT:
                    ok = DirectDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.TUBER_TO_DECIBEL:
                    ok = TuberToDecibelDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.TUBER_TO_LINEAR:
                    ok = TuberToLinearDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.LINEAR_TO_DECIBEL:
                    ok = LinearToDecibelDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.BIT_FIELD:
                    ok = BitFieldDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.COMPRESSION_RATIO:
                    ok = CompressionRatioDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.EXPANSION_RATIO:
                    ok = ExpansionRatioDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.EXPONENTIAL_TIME_CONSTANT:
                    ok = ExponentialTimeConstantDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.GAIN_EXPONENTIAL_TIME_CONSTANT:
                    ok = GainExpTimeConstantDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.SHIFT_TIME_CONSTANT:
                    ok = ShiftTimeConstantDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.STATISTICS_EXPONENTIAL_TIME_CONSTANT:
                    ok = StatisticsExpTimeConstantDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.STATISTICS_SHIFT_TIME_CONSTANT:
                    ok = StatisticsShiftTimeConstantDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.VERSION_ENCODING:
                    ok = VersionEncodingDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.DIRECT_NEGATIVESIGN:
                    ok = DirectNegativeSignDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.TUBER_TO_NEGATIVETUBER:
                    ok = NegativeTuberToDecibelDspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.TUBER_TO_DECIBEL_PLUS_24_0824:
                    ok = TuberToDecibelPlus24_0824DspToParam(paramDef, memBlock, out paramValue);
                    break;

                case TranslatorTypeID.LOG2TC_OF_DECIMATIONFACTOR1:
                    ok = Log2TCofDecimationFactor1DspToParam(paramDef, memBlock, out paramValue);
                    break;


                default:
                    throw new TranslationErrorException("ParamTranslator.ParamToDSP Translator not found.",
                                                        paramDef.ParameterIdentifier,
                                                        paramDef.TranslatorIdentifier);
            }
            return ok;
        }

        #region Protected Help Methods...

        /// <summary>
        ///     Direct translation of a memory block to value, masked and shifted by it's defintion.
        ///     This method can aid with translation by recognizing which instance of a parameter definition and memory block
        ///     are being quantized and return the saved DSP value from this definition/MemBlock pair.
        ///     Essentially, <code>value = dsp value</code>
        /// </summary>
        /// <param name="param">The parameter to get a value for.</param>
        /// <param name="memBlock">The memory block to pull the value from.</param>
        /// <param name="value">The read in value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool DirectDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            uint data;
            // Capture path, used only while Quantize is running for this exact definition and
            // block. The saved value is the rounded, unshifted integer from DirectParamToDsp, so
            // no mask or shift is applied here.
            if (m_QuantizeFlag && param == m_SaveParam && memBlock == m_SaveMemBlock)
            {
                // If we're trying to quantize, and we hit this instance
                // of definition and memory block (to quantize), capture
                // the value from the "last saved write" and return that
                // as the value.
                data = m_dspValue;
                // With a mask, the sign bit is the top bit of the field width, not of the word.
                // For example, mask 0x0FF0 has width 8, so raw 0x80 becomes 0xFFFFFF80 = -128.
                if (param.BitMask != 0 && true == param.SignedValue)
                {
                    // handle subset masks (ex. 0xC0FF)
                    int bitWidth = BitWidth(param.BitMask, 32);
                    uint mskd = (uint)1 << (bitWidth - 1);
                    if ((data & mskd) != 0)
                    {
                        uint signExtend = bitWidth < 32 ? 0xFFFFFFFF << bitWidth : 0;
                        data |= signExtend;
                    }

                    value = (Int32)data;
                }
                else
                {
                    if (true == param.SignedValue)
                    {
                        // Without a mask, the sign bit is the top bit of the block word. For
                        // example, with 24 bits per word, 0x800000 reads as -8388608.
                        int numBits = memBlock.BitsPerWord; // sign extend to the width of the block
                        UInt32 mask = (UInt32)1 << (numBits - 1);
                        if ((data & mask) != 0)
                        {
                            UInt32 signExtend = numBits < 32 ? 0xFFFFFFFF << numBits : 0;
                            data |= signExtend;
                        }
                    }

                    value = (Int32)data;
                }

                // ScaleFactor is undone only when it differs from 1.0. Values are stored as
                // round(value * ScaleFactor).
                if (param.ScaleFactor != 1.0)
                {
                    value = value / param.ScaleFactor;
                }
                return true;
            }

            // Otherwise, just do the read of memory and apply the definition...
            data = (UInt32)memBlock.Data(param.BlockAddressPlusOffset);

            // Mask off the value
            if (param.BitMask != 0)
            {
                // The mask is applied before the right shift, so BitMask is given in word
                // position, and LeftBitShiftCount must equal the position of its lowest bit.
                data &= param.BitMask;
            }

            // Shift the value..
            if (param.LeftBitShiftCount != 0)
            {
                data >>= (int)param.LeftBitShiftCount;
            }

            // From here the sign handling is the same as in the capture path, but it runs on the
            // field after it has been shifted down.
            if (param.BitMask != 0 && true == param.SignedValue)
            {
                // handle subset masks (ex. 0xC0FF)
                int bitWidth = BitWidth(param.BitMask, 32);
                uint mskd = (uint)1 << (bitWidth - 1);
                if ((data & mskd) != 0)
                {
                    uint signExtend = bitWidth < 32 ? 0xFFFFFFFF << bitWidth : 0;
                    data |= signExtend;
                }

                value = (Int32)data;
            }
            else
            {
                if (true == param.SignedValue)
                {
                    int numBits = memBlock.BitsPerWord; // sign extend to the width of the block
                    UInt32 mask = (UInt32)1 << (numBits - 1);
                    if ((data & mask) != 0)
                    {
                        UInt32 signExtend = numBits < 32 ? 0xFFFFFFFF << numBits : 0;
                        data |= signExtend;
                    }
                }

                value = (Int32)data;
            }

            if (param.ScaleFactor != 1.0)
            {
                value = value / param.ScaleFactor;
            }
            return true;
        }

        /// <summary>
        ///     Direct translation of a value to a memory block, masked and shifted by it's defintion.
        ///     This method can aid with translation by recognizing which instance of a parameter definition and memory block
        ///     are being quantized and save the computed DSP value from this definition/MemBlock pair.
        ///     Essentially, <code>dsp value = value</code>
        /// </summary>
        /// <param name="param">The parameter to get a value for.</param>
        /// <param name="memBlock">The memory block to pull the value from.</param>
        /// <param name="value">The value to write to memory.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool DirectParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            // Writes the value as a rounded integer, shifted into the field and merged with the
            // other bits of the word. Used directly by the DIRECT family and as the final step of
            // most other translators.
            double scaledValue = value;

            if (param.ScaleFactor != 1.0)
            {
                // Scale the value up to the full int value.
                scaledValue *= param.ScaleFactor;
            }

            // Always round the value and cast to a uint...
            UInt32 dataValue = (UInt32)((int)Math.Round(scaledValue, MidpointRounding.AwayFromZero));

            // If we're in quantize mode, we just need to save off the quantized DSP value for later
            // and indicate success...
            if (true == m_QuantizeFlag)
            {
                // The value was immediately quantized above as Int32 data type
                // which at this point is now held in dataValue; assign it to
                // the member;
                // Values to be reported in paramValue via DSPToParam
                // ONLY if the m_SaveMemBlock and m_SaveParam are the same.
                m_dspValue = dataValue;

                return true;
            }

            // Now, do the actual translation for the masking and bit shifting...
            // Shift the value..
            if (param.LeftBitShiftCount != 0)
            {
                // The shift happens before masking, so the mask trims any sign bits that spill
                // above the field. For example, -1 shifted by 4 and masked with 0x0FF0 gives
                // 0x0FF0.
                dataValue <<= (int)param.LeftBitShiftCount;
            }

            // Mask off the value...
            if (param.BitMask != 0)
            {
                dataValue &= param.BitMask;
                // This is a read-modify-write: bits outside the mask are taken from the current
                // word, so neighbouring fields sharing the address are kept.
                UInt32 srcValue = (UInt32)memBlock.Data(param.BlockAddressPlusOffset);
                srcValue &= ~(param.BitMask);
                dataValue |= srcValue;
            }

            // Save the data values to the memory block.
            memBlock.Data(param.BlockAddressPlusOffset, dataValue);
            return true;
        }

        /// <summary>
        /// Reads a field that is always treated as negative. Every bit above the field width is set
        /// whatever the field's top bit is, so a non-zero field never reads back as positive. For
        /// example, an 8-bit field holding 0x05 reads as 0xFFFFFF05 = -251, and 0xFF reads as -1.
        /// </summary>
        protected virtual bool DirectNegativeSignDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            value = 0.0;
            UInt32 data;
            int numBits = 0;

            if (m_QuantizeFlag && param == m_SaveParam && memBlock == m_SaveMemBlock)
            {
                // If we're trying to quantize, and we hit this instance
                // of definition and memory block (to quantize), capture
                // the value from the "last saved write" and return that
                // as the value.
                data = m_dspValue;

                // The width comes from the mask when there is one, otherwise from the block word
                // size, as in DirectDspToParam.
                if (param.BitMask != 0)
                {
                    numBits = BitWidth(param.BitMask, 32);
                }
                else
                {
                    numBits = memBlock.BitsPerWord; // sign extend to the width of the block
                }

                data = data | (numBits < 32 ? 0xFFFFFFFF << numBits : 0);

                value = (Int32)data;

                if (param.ScaleFactor != 1.0)
                {
                    value = value / param.ScaleFactor;
                }

                return true;
            }

            // Otherwise, just do the read of memory and apply the definition...
            data = (UInt32)memBlock.Data(param.BlockAddressPlusOffset);

            // Mask off the value
            if (param.BitMask != 0)
            {
                data &= param.BitMask;
            }

            // Shift the value..
            if (param.LeftBitShiftCount != 0)
            {
                data >>= (int)param.LeftBitShiftCount;
            }

            if (param.BitMask != 0)
            {
                numBits = BitWidth(param.BitMask, 32);
            }
            else
            {
                numBits = memBlock.BitsPerWord; // sign extend to the width of the block
            }

            data = data | (numBits < 32 ? 0xFFFFFFFF << numBits : 0);

            value = (Int32)data;

            if (param.ScaleFactor != 1.0)
            {
                value = value / param.ScaleFactor;
            }

            return true;
        }

        /// <summary>
        ///     Bit Field translation of a memory block to value, masked and shifted by it's defintion.
        ///     This method can aid with translation by recognizing which instance of a parameter definition and memory block
        ///     are being quantized and return the saved DSP value from this definition/MemBlock pair.
        ///     Essentially, <code>value = dsp value</code>
        /// </summary>
        /// <param name="param">The parameter to get a value for.</param>
        /// <param name="memBlock">The memory block to pull the value from.</param>
        /// <param name="value">The read in value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool BitFieldDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            // The bit-field read never sign-extends and never applies ScaleFactor, although
            // BitFieldParamToDsp does multiply by it on write.
            uint data;
            if (m_QuantizeFlag && param == m_SaveParam && memBlock == m_SaveMemBlock)
            {
                // If we're trying to quantize, and we hit this instance
                // of definition and memory block (to quantize), capture
                // the value from the "last saved write" and return that
                // as the value.
                data = m_dspValue;
                // The captured value is returned as it stands, with no mask or shift, matching the
                // unshifted capture in BitFieldParamToDsp.
                value = data;
                return true;
            }
            // Otherwise, just do the read of memory and apply the definition...
            data = (UInt32)memBlock.Data(param.BlockAddressPlusOffset);

            // Mask off the value
            if (param.BitMask != 0)
            {
                data &= param.BitMask;
            }

            // Shift the value..
            if (param.LeftBitShiftCount != 0)
            {
                data >>= (int)param.LeftBitShiftCount;
            }
            value = data;
            return true;
        }

        /// <summary>
        ///     Bit Field translation of a value to a memory block, masked and shifted by it's defintion.
        ///     This method can aid with translation by recognizing which instance of a parameter definition and memory block
        ///     are being quantized and save the computed DSP value from this definition/MemBlock pair.
        ///     Essentially, <code>dsp value = value</code>
        /// </summary>
        /// <param name="param">The parameter to get a value for.</param>
        /// <param name="memBlock">The memory block to pull the value from.</param>
        /// <param name="value">The value to write to memory.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool BitFieldParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            double scaledValue = value;

            if (param.ScaleFactor != 1.0)
            {
                // Scale the value up to the full int value.
                scaledValue *= param.ScaleFactor;
            }

            // Always round the value and cast to a uint...
            UInt32 dataValue = (UInt32)Math.Round(scaledValue, MidpointRounding.AwayFromZero);

            // If we're in quantize mode, we just need to save off the quantized DSP value for later
            // and indicate success...
            if (true == m_QuantizeFlag)
            {
                m_dspValue = dataValue;
                return true;
            }

            // Now, do the actual translation for the masking and bit shifting...
            // Shift the value..
            if (param.LeftBitShiftCount != 0)
            {
                dataValue <<= (int)param.LeftBitShiftCount;
            }

            // Mask off the value...
            if (param.BitMask != 0)
            {
                dataValue &= param.BitMask;
                // This keeps bits outside the field exactly as DirectParamToDsp does.
                UInt32 srcValue = (UInt32)memBlock.Data(param.BlockAddressPlusOffset);
                srcValue &= ~(param.BitMask);
                dataValue |= srcValue;
            }

            // Save the data values to the memory block.
            memBlock.Data(param.BlockAddressPlusOffset, dataValue);
            return true;
        }

        /// <summary>
        ///     Translates a Tuber value to decibel...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block from which to get the tuber.</param>
        /// <param name="value">The output value which represets the decibel equivalent of the tuber value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool TuberToDecibelDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            double outputValue;
            value = 0.0;

            // The read result is ignored, so this translator always reports success. Raw 2 gives
            // 12.04.
            bool success = DirectDspToParam(param, memBlock, out outputValue);

            value = outputValue * 6.02;
            return true;
        }

        /// <summary>
        ///     Translates a decibel value to a tuber...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the tuber.</param>
        /// <param name="value">The input value which represets the decibel to be converted to a tuber value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool TuberToDecibelParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            double paramValue;
            // 12.04 gives raw 2.0. Values that do not land on a multiple of 6.02 are rounded
            // later, in DirectParamToDsp.
            paramValue = value / 6.02;

            return DirectParamToDsp(param, memBlock, paramValue);
        }

        /// <summary>
        ///     Translates a tuber value to a real linear value...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block from which to get the tubler.</param>
        /// <param name="value">The linear output value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool TuberToLinearDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            double tuberValue;
            // A raw zero reports MinValue instead of 10^0 = 1, so a stored 0 always reads back as
            // the minimum.
            value = param.MinValue;

            bool success = DirectDspToParam(param, memBlock, out tuberValue);

            if (tuberValue != 0)
            {
                // A raw value t gives 10^(t*6.02/20). For example, t=1 gives about 2.0 and t=-1
                // about 0.5.
                value = Math.Pow(10, (tuberValue * 6.02 / 20));
            }
            return true;
        }

        /// <summary>
        ///     Translates a real linear value to a tuber value...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the tubler.</param>
        /// <param name="value">The linear input value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool TuberToLinearParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            double tuberValue = value;

            // The value is clamped to [MinValue, MaxValue] before the logarithm. A MinValue of
            // zero or below would reach Math.Log10 and yield -Infinity or NaN.
            if (value < param.MinValue)
            {
                tuberValue = param.MinValue;
            }

            if (value > param.MaxValue)
            {
                tuberValue = param.MaxValue;
            }

            // This is the inverse of the read side: 2.0 gives about 1.0 raw.
            tuberValue = Math.Log10(tuberValue) * 20 / 6.02;

            return DirectParamToDsp(param, memBlock, tuberValue);
        }

        /// <summary>
        ///     Translates a log2 value to a decibel value...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block from which to get the linear.</param>
        /// <param name="value">The decibel output value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool LinearToDecibelDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            double linearValue;
            // A raw zero has no logarithm, so MinValue is reported instead.
            value = param.MinValue;

            bool success = DirectDspToParam(param, memBlock, out linearValue);

            if (linearValue != 0)
            {
                // The raw value is treated as a linear factor. For example, raw 10 gives 20 and
                // raw 1 gives 0.
                value = Math.Log10(linearValue) * 20;
            }
            return true;
        }

        /// <summary>
        ///     Translates a decibel value to a log2 value...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the linear.</param>
        /// <param name="value">The decibel input value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool LinearToDecibelParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            double linearValue = value;

            // The clamp is applied to the input before conversion, so MinValue and MaxValue here
            // are limits of the input value.
            if (linearValue < param.MinValue)
            {
                linearValue = param.MinValue;
            }

            if (linearValue > param.MaxValue)
            {
                linearValue = param.MaxValue;
            }

            // This is the inverse of the read side, and it hands DirectParamToDsp a linear factor
            // to round. For example, 20 gives 10 and 6 gives about 2.0, which rounds to 2 unless
            // ScaleFactor spreads it out.
            linearValue = Math.Pow(10, (linearValue / 20));

            return DirectParamToDsp(param, memBlock, linearValue);
        }

        /// <summary>
        ///     Translates an expansion ratio from a DSP space value and parameter...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block from which to get the expansion ratio.</param>
        /// <param name="value">The expansion ratio output value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool ExpansionRatioDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            bool success = false;
            double cr;
            value = param.MinValue;

            // A raw value of -1 would divide by zero, so it reports MinValue and false.
            if (DirectDspToParam(param, memBlock, out cr) && -1 != cr)
            {
                // The value is 1/(cr+1). For example, raw 1 gives 0.5, and raw 0 gives 1.
                value = 1.0 / (cr + 1.0);
                success = true;
            }

            return success;
        }

        /// <summary>
        ///     Translates a parameter to a DSP expansion ratio...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the expansion ratio.</param>
        /// <param name="value">The expansion ratio input value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool ExpansionRatioParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock,
                                                        double value)
        {
            double compressionRatio = value;

            // The inverse is cr = 1/value - 1, so 0.5 gives 1. A zero request is replaced by
            // MinValue to avoid dividing by zero, so MinValue must not also be zero.
            if (0 != compressionRatio)
            {
                compressionRatio = (1.0 / compressionRatio) - 1.0;
            }
            else
            {
                compressionRatio = (1.0 / param.MinValue) - 1.0;
            }

            return DirectParamToDsp(param, memBlock, compressionRatio);
        }

        /// <summary>
        ///     Translate a the value of an exponential time constant from DSP space to
        ///     parameter space...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block from which to get the expansion ratio.</param>
        /// <param name="value">The exponential time constant in parameter space.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool ExponentialTimeConstantDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock,
                                                                 out double value)
        {
            double dspSpaceValue = 0.0;
            double sampleInRate  = 1.0;
            double decimationFactor = 1.0;

            value = param.MinValue;
            // The sample rate and decimation factor come from the Default values of the ADVANCED
            // parameter set found through the grandparent collection, not from values currently in
            // memory.
            ParameterCollection advancedParams = param.ParentCollection.ParentCollection.Find(ParamSetType.ADVANCED);
            if (advancedParams != null)
            {
                ParamDefinition sampleInRateParam = advancedParams.Find(ParamIdentifier.IDSampleInRate, 0);
                if (sampleInRateParam != null)
                {
                    sampleInRate = sampleInRateParam.Default;
                    ParamDefinition decimationFactorParam = advancedParams.Find(ParamIdentifier.IDDecimationFactor, 0);
                    if (decimationFactorParam != null)
                    {
                        decimationFactor = decimationFactorParam.Default;
                        if (DirectDspToParam(param, memBlock, out dspSpaceValue))
                        {
                            // The stored coefficient is a = 1 - exp(-1/(tau*fs/d)), so tau =
                            // -1/ln(1-a)/(fs/d). For example, with fs=16000 and d=1, a=0.00623
                            // gives about 0.01.
                            dspSpaceValue = 1.0 - dspSpaceValue;
                            if (dspSpaceValue != 0)
                            {
                                dspSpaceValue = Math.Log(dspSpaceValue);
                                // Only a in (0,1) gives a negative logarithm. A coefficient of 0,
                                // of 1 or above, or negative leaves MinValue and returns false.
                                if (dspSpaceValue < 0)
                                {
                                    value         = (-1.0 / dspSpaceValue / (sampleInRate / decimationFactor));
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///     Translate a the value of an exponential time constant from parameter space to
        ///     DSP space...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the expansion ratio.</param>
        /// <param name="paramValue">The exponential time constant in dsp space.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool ExponentialTimeConstantParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock,
                                                                 double paramValue)
        {
            double value = paramValue;
            double sampleInRate  = 1;
            double decimationFactor = 1;

            ParameterCollection advancedParams = param.ParentCollection.ParentCollection.Find(ParamSetType.ADVANCED);
            if (advancedParams != null)
            {
                ParamDefinition sampleInRateParam = advancedParams.Find(ParamIdentifier.IDSampleInRate, 0);
                if (sampleInRateParam != null)
                {
                    sampleInRate = sampleInRateParam.Default;
                    ParamDefinition decimationFactorParam = advancedParams.Find(ParamIdentifier.IDDecimationFactor, 0);
                    if (decimationFactorParam != null)
                    {
                        decimationFactor = decimationFactorParam.Default;
                        // A time constant of 0 would divide by zero in the exponent, so it returns
                        // false without writing.
                        if (value != 0)
                        {
                            // For example, tau=0.01 with fs=16000 and d=1 gives 160 samples, and 1
                            // - exp(-1/160) is about 0.00623. ScaleFactor has to be large enough
                            // for this fraction to survive the integer rounding.
                            value = 1.0 - Math.Exp(-1 / (value * (sampleInRate / decimationFactor)));
                            return DirectParamToDsp(param, memBlock, value);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     Translates a version encoding word present in DSP space to a floating point
        ///     version number.
        /// </summary>
        /// <param name="param">The parameter of interest.</param>
        /// <param name="memBlock">The memory block from which to read the encoded version.</param>
        /// <param name="value">The output result of the translation.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool VersionEncodingDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            // The whole part is read from the first word and the fraction from the low two bytes
            // of the next word. Mask and shift are not used, and there is no capture path.
            UInt64 versionWord = memBlock.Data(param.BlockAddressPlusOffset);
            double decodedVersion = versionWord;

            versionWord = memBlock.Data(param.BlockAddressPlusOffset + 1);
            // The low byte holds hundredths and the next byte ten-thousandths. For example, word1
            // = 14 | (15 << 8) decodes as 0.14 + 0.0015, so 3 and that word give 3.1415.
            double version = ((double)(versionWord & 0xFF) / 100.0);
            double revision = ((double)((versionWord & 0xFF00) >> 8) / 10000.0);
            decodedVersion = decodedVersion + version + revision;

            value = decodedVersion;
            return true;
        }

        /// <summary>
        ///     Translates a floating point version number to a version encoding word held in
        ///     DSP space.
        /// </summary>
        /// <param name="param">The parameter of interest.</param>
        /// <param name="memBlock">The memory block from which to write the version encoding word.</param>
        /// <param name="value">The floating point version number.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool VersionEncodingParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            // Quantize always fails for version words, because this translator writes two memory
            // words directly and has no capture path.
            if (m_QuantizeFlag)
            {
                return false;
            }
            else
            {
                double version = value;

                // The whole part is truncated toward zero. For example, 3.1415 stores 3 in the
                // first word.
                UInt64 versionWord = (UInt64)((int)version);
                memBlock.Data(param.BlockAddressPlusOffset, versionWord);
                // Two decimal digits are peeled off at a time: 0.1415*100 = 14.15 gives 14, then
                // 0.15*100 = 15 goes into bits 8-15. Binary fractions can make a digit pair
                // truncate one lower, for example to 14.
                version = ((version % 1) * 100);
                versionWord = (UInt64)((int)version);
                version = ((version % 1) * 100);
                versionWord += (((UInt64)((int)version)) << 8);
                memBlock.Data(param.BlockAddressPlusOffset + 1, versionWord);
            }

            return true;
        }

        /// <summary>
        ///     Translates a compression ratio from a DSP space value and parameter...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the compression ratio.</param>
        /// <param name="value">The compression ratio output value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool CompressionRatioDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock,
                                                          out double value)
        {
            bool success = false;
            double cr;
            // A raw value of -1 would divide by zero, so it reports 100 and false. If the direct
            // read fails, false is returned and value stays 100.
            value = 100.0;

            if ((success = DirectDspToParam(param, memBlock, out cr)) && cr != -1)
            {
                // -1/(-1-cr) equals 1/(1+cr). For example, raw 1 gives 0.5, and raw -0.5 gives 2.
                value = (-1.0 / (-1.0 - cr));
                success = true;
            }

            return success;
        }

        /// <summary>
        ///     Translates a parameter to a DSP compression ratio...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the expansion ratio.</param>
        /// <param name="value">The expansion ratio input value.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool CompressionRatioParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock,
                                                          double value)
        {
            // Computes the value to store from four sibling parameters on the same channel:
            // IDGAIN, IDHARDLIMIT, IDEXPANSION and one threshold. The requested value argument is
            // not used.
            double iop   = 0.0;
            double oop50 = 0.0;
            double gain  = 0.0;
            double thr   = 0.0;
            double cr    = 0.0;

            bool success = false;

            // End Point and Slope
            ParameterCollection parameterSet = param.ParentCollection;

            // Each lookup runs only if the previous one was found and translated. A missing or
            // failed parameter leaves success false and stops the chain.
            ParamDefinition siblingParam = parameterSet.Find(ParamIdentifier.IDGAIN, (int)param.Channel);
            if (siblingParam != null)
            {
                // Each sibling is read with the full DSPToParam of its own translator, against the
                // same memory block as this parameter.
                success  = DSPToParam(siblingParam, memBlock, out iop);
                siblingParam = null;
            }
            if (true == success)
            {
                siblingParam = parameterSet.Find(ParamIdentifier.IDHARDLIMIT, (int)param.Channel);
                success  = false;
            }

            if (siblingParam != null)
            {
                success  = DSPToParam(siblingParam, memBlock, out oop50);
                siblingParam = null;
            }
            if (true == success)
            {
                siblingParam = parameterSet.Find(ParamIdentifier.IDEXPANSION, (int)param.Channel);
                success  = false;
            }

            if (siblingParam != null)
            {
                success  = DSPToParam(siblingParam, memBlock, out gain);
                siblingParam = null;
            }

            // Change Thr Point.
            if (param.ParameterIdentifier == ParamIdentifier.IDTCPCTHRESHOLD)
            {
                if (true == success)
                {
                    siblingParam = parameterSet.Find(ParamIdentifier.IDCOMPRESSION, (int)param.Channel);
                    success  = false;
                }
            }
            else
            {
                if (true == success)
                {
                    siblingParam = parameterSet.Find(ParamIdentifier.IDEXPANSIONTHRESHOLD, (int)param.Channel);
                    success  = false;
                }
            }

            if (siblingParam != null)
            {
                success  = DSPToParam(siblingParam, memBlock, out thr);
                siblingParam = null;
            }

            if (true == success)
            {
                // Equal gain and hard-limit values would divide by zero, so nothing is written and
                // false is returned.
                if ((oop50 - iop) != 0.0)
                {
                    // For example, thr=10, gain=-20, oop50=100 and iop=40 give 30/60 = 0.5.
                    cr     = (thr - gain) / (oop50 - iop);
                    success = DirectParamToDsp(param, memBlock, cr);
                }
                else
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        ///     Translate a the value of an gain exponential time constant from DSP space to
        ///     parameter space...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block from which to get the expansion ratio.</param>
        /// <param name="value">The exponential time constant in parameter space.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool GainExpTimeConstantDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            double dspSpaceValue    = 0.0;
            double sampleInRate     = 1;
            double decimationFactor = 1;

            value = param.MinValue;
            ParameterCollection advancedParams = param.ParentCollection.ParentCollection.Find(ParamSetType.ADVANCED);
            if (advancedParams != null)
            {
                ParamDefinition sampleInRateParam = advancedParams.Find(ParamIdentifier.IDSampleInRate, 0);
                if (sampleInRateParam != null)
                {
                    sampleInRate = sampleInRateParam.Default;
                    // The divisor here is the Default of IDExpansionRatio, not IDDecimationFactor.
                    // Otherwise the formula is the same as in ExponentialTimeConstantDspToParam.
                    ParamDefinition expansionRatioParam = advancedParams.Find(ParamIdentifier.IDExpansionRatio, 0);
                    if (expansionRatioParam != null)
                    {
                        decimationFactor = expansionRatioParam.Default;
                        if (DirectDspToParam(param, memBlock, out dspSpaceValue))
                        {
                            dspSpaceValue = 1.0 - dspSpaceValue;
                            if (dspSpaceValue != 0)
                            {
                                dspSpaceValue = Math.Log(dspSpaceValue);
                                if (dspSpaceValue < 0)
                                {
                                    value         = (-1.0 / dspSpaceValue / (sampleInRate / decimationFactor));
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///     Translate a the value of a gain exponential time constant from parameter space to
        ///     DSP space...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the expansion ratio.</param>
        /// <param name="paramValue">The exponential time constant in dsp space.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool GainExpTimeConstantParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock,
                                                             double paramValue)
        {
            double value            = paramValue;
            double sampleInRate     = 1;
            double decimationFactor = 1;

            ParameterCollection advancedParams = param.ParentCollection.ParentCollection.Find(ParamSetType.ADVANCED);
            if (advancedParams != null)
            {
                ParamDefinition sampleInRateParam = advancedParams.Find(ParamIdentifier.IDSampleInRate, 0);
                if (sampleInRateParam != null)
                {
                    sampleInRate = sampleInRateParam.Default;
                    // This uses the same IDExpansionRatio divisor as the read side, so the value
                    // round-trips.
                    ParamDefinition expansionRatioParam = advancedParams.Find(ParamIdentifier.IDExpansionRatio, 0);
                    if (expansionRatioParam != null)
                    {
                        decimationFactor = expansionRatioParam.Default;
                        if (value != 0)
                        {
                            value = 1.0 - Math.Exp(-1 / (value * (sampleInRate / decimationFactor)));
                            return DirectParamToDsp(param, memBlock, value);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     Translate a the value of an gain shiftting time constant from DSP space to
        ///     parameter space...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block from which to get the expansion ratio.</param>
        /// <param name="value">The exponential time constant in parameter space.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool ShiftTimeConstantDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            double dspSpaceValue    = 0.0;
            double sampleInRate     = 1;
            double decimationFactor = 1;

            value = param.MinValue;
            ParameterCollection advancedParams = param.ParentCollection.ParentCollection.Find(ParamSetType.ADVANCED);
            if (advancedParams != null)
            {
                ParamDefinition sampleInRateParam = advancedParams.Find(ParamIdentifier.IDSampleInRate, 0);
                if (sampleInRateParam != null)
                {
                    sampleInRate = sampleInRateParam.Default;
                    ParamDefinition decimationFactorParam = advancedParams.Find(ParamIdentifier.IDDecimationFactor, 0);
                    if (decimationFactorParam != null)
                    {
                        decimationFactor = decimationFactorParam.Default;
                        if (DirectDspToParam(param, memBlock, out dspSpaceValue))
                        {
                            // The stored value is a power-of-two exponent: raw 7 gives a = 2^-7 =
                            // 0.0078125 before the time constant is recovered. With fs=16000 and
                            // d=1 that is about 0.008.
                            dspSpaceValue = FromBinaryShift(dspSpaceValue);
                            dspSpaceValue = 1.0 - dspSpaceValue;
                            if (dspSpaceValue != 0)
                            {
                                dspSpaceValue = Math.Log(dspSpaceValue);
                                if (dspSpaceValue < 0)
                                {
                                    value         = (-1.0 / dspSpaceValue / (sampleInRate / decimationFactor));
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///     Translate a the value of a gain shiftting time constant from parameter space to
        ///     DSP space...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the expansion ratio.</param>
        /// <param name="paramValue">The exponential time constant in dsp space.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool ShiftTimeConstantParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock,
                                                           double paramValue)
        {
            double value            = paramValue;
            double sampleInRate     = 1;
            double decimationFactor = 1;

            ParameterCollection advancedParams = param.ParentCollection.ParentCollection.Find(ParamSetType.ADVANCED);
            if (advancedParams != null)
            {
                ParamDefinition sampleInRateParam = advancedParams.Find(ParamIdentifier.IDSampleInRate, 0);
                if (sampleInRateParam != null)
                {
                    sampleInRate = sampleInRateParam.Default;
                    ParamDefinition decimationFactorParam = advancedParams.Find(ParamIdentifier.IDDecimationFactor, 0);
                    if (decimationFactorParam != null)
                    {
                        decimationFactor = decimationFactorParam.Default;
                        if (value != 0)
                        {
                            value = 1.0 - Math.Exp(-1 / (value * (sampleInRate / decimationFactor)));
                            // The coefficient is snapped to the nearest power of two. For example,
                            // 0.01 gives 0.00623, which gives 7, so only time constants with a =
                            // 2^-n are exactly reachable.
                            value = ToBinaryShift(value);
                            return DirectParamToDsp(param, memBlock, value);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     Translate a the value of a statistics exponential time constant from DSP space to
        ///     parameter space...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block from which to get the expansion ratio.</param>
        /// <param name="value">The exponential time constant in parameter space.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool StatisticsExpTimeConstantDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            double dspSpaceValue    = 0.0;
            double sampleInRate     = 1;
            double decimationFactor = 1;

            value = param.MinValue;
            ParameterCollection advancedParams = param.ParentCollection.ParentCollection.Find(ParamSetType.ADVANCED);
            if (advancedParams != null)
            {
                ParamDefinition sampleInRateParam = advancedParams.Find(ParamIdentifier.IDSampleInRate, 0);
                if (sampleInRateParam != null)
                {
                    sampleInRate = sampleInRateParam.Default;
                    // The statistics variants take their divisor from
                    // IDStatisticsDecimationFactor.
                    ParamDefinition decimationFactorParam = advancedParams.Find(ParamIdentifier.IDStatisticsDecimationFactor, 0);
                    if (decimationFactorParam != null)
                    {
                        decimationFactor = decimationFactorParam.Default;
                        if (DirectDspToParam(param, memBlock, out dspSpaceValue))
                        {
                            dspSpaceValue = 1.0 - dspSpaceValue;
                            if (dspSpaceValue != 0)
                            {
                                dspSpaceValue = Math.Log(dspSpaceValue);
                                if (dspSpaceValue < 0)
                                {
                                    value         = (-1.0 / dspSpaceValue / (sampleInRate / decimationFactor));
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///     Translate a the value of a statistics exponential time constant from parameter space to
        ///     DSP space...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the expansion ratio.</param>
        /// <param name="paramValue">The exponential time constant in dsp space.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool StatisticsExpTimeConstantParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock,
                                                                   double paramValue)
        {
            double value            = paramValue;
            double sampleInRate     = 1;
            double decimationFactor = 1;

            ParameterCollection advancedParams = param.ParentCollection.ParentCollection.Find(ParamSetType.ADVANCED);
            if (advancedParams != null)
            {
                ParamDefinition sampleInRateParam = advancedParams.Find(ParamIdentifier.IDSampleInRate, 0);
                if (sampleInRateParam != null)
                {
                    sampleInRate = sampleInRateParam.Default;
                    ParamDefinition decimationFactorParam = advancedParams.Find(ParamIdentifier.IDStatisticsDecimationFactor, 0);
                    if (decimationFactorParam != null)
                    {
                        decimationFactor = decimationFactorParam.Default;
                        if (value != 0)
                        {
                            value = 1.0 - Math.Exp(-1 / (value * (sampleInRate / decimationFactor)));
                            return DirectParamToDsp(param, memBlock, value);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     Translate a the value of a statistics shiftting time constant from DSP space to
        ///     parameter space...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block from which to get the expansion ratio.</param>
        /// <param name="value">The exponential time constant in parameter space.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool StatisticsShiftTimeConstantDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock,
                                                                     out double value)
        {
            bool success         = false;
            double dspSpaceValue = 0.0;
            double sampleInRate  = 1;
            double decimationFactor = 1;

            value = param.MinValue;
            ParameterCollection advancedParams = param.ParentCollection.ParentCollection.Find(ParamSetType.ADVANCED);
            if (advancedParams != null)
            {
                ParamDefinition sampleInRateParam = advancedParams.Find(ParamIdentifier.IDSampleInRate, 0);
                if (sampleInRateParam != null)
                {
                    sampleInRate = sampleInRateParam.Default;
                    ParamDefinition decimationFactorParam = advancedParams.Find(ParamIdentifier.IDStatisticsDecimationFactor, 0);
                    if (decimationFactorParam != null)
                    {
                        decimationFactor = decimationFactorParam.Default;
                        if (DirectDspToParam(param, memBlock, out dspSpaceValue))
                        {
                            // Raw 0 gives a = 1, so 1 - a is 0 and the else branch below reports
                            // 0.0 with success. Raw values below 0 make a greater than 1 and land
                            // in the same branch.
                            dspSpaceValue = FromBinaryShift(dspSpaceValue);
                            dspSpaceValue = 1.0 - dspSpaceValue;
                            if (dspSpaceValue > 0)
                            {
                                dspSpaceValue = Math.Log(dspSpaceValue);
                                if (dspSpaceValue < 0)
                                {
                                    value = (-1.0 / dspSpaceValue / (sampleInRate / decimationFactor));
                                    success = true;
                                }
                            }
                            else // if dspSpaceValue == 0, div by zero, results in INF
                            {
                                value = 0.0; // negative time (-INF) seems erroneous, so zero is reported
                                success = true;
                            }
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        ///     Translate a the value of a statistics shiftting time constant from parameter space to
        ///     DSP space...
        /// </summary>
        /// <param name="param">The parameter definition for the value.</param>
        /// <param name="memBlock">The memory block to which to write the expansion ratio.</param>
        /// <param name="paramValue">The exponential time constant in dsp space.</param>
        /// <returns>True if the translation is successful.</returns>
        protected virtual bool StatisticsShiftTimeConstantParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock,
                                                                     double paramValue)
        {
            bool success = false;
            double value            = paramValue;
            double sampleInRate     = 1;
            double decimationFactor = 1;

            ParameterCollection advancedParams = param.ParentCollection.ParentCollection.Find(ParamSetType.ADVANCED);
            if (advancedParams != null)
            {
                ParamDefinition sampleInRateParam = advancedParams.Find(ParamIdentifier.IDSampleInRate, 0);
                if (sampleInRateParam != null)
                {
                    sampleInRate = sampleInRateParam.Default;
                    ParamDefinition decimationFactorParam = advancedParams.Find(ParamIdentifier.IDStatisticsDecimationFactor, 0);
                    if (decimationFactorParam != null)
                    {
                        decimationFactor = decimationFactorParam.Default;
                        // Positive values are encoded as a shift. Zero is passed through as raw 0,
                        // which is not a shift: it decodes back to 0.0 through the a = 1 branch.
                        // Negative values throw.
                        if (value > 0)
                        {
                            value = 1.0 - Math.Exp(-1 / (value * (sampleInRate / decimationFactor)));
                            value = ToBinaryShift(value);
                            success = DirectParamToDsp(param, memBlock, value);
                        }
                        else if (value == 0)
                        {
                            success = DirectParamToDsp(param, memBlock, value);
                        }
                        else
                        {
                            String errMsg = "Invalid Input Value: " + param.ParameterIdentifier.ToString() + " (" + value.ToString(CultureInfo.InvariantCulture);
                            throw new TranslationErrorException(errMsg, param.ParameterIdentifier, param.TranslatorIdentifier);
                        }
                    }
                }
            }

            return (success);
        }

        protected virtual bool Log2TCofDecimationFactor1ParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            double paramValue = value;

            // Zero would divide by zero in the exponent, so it returns false with nothing written.
            if (paramValue != 0.0)
            {
                // Stores log2 of 1 - exp(-0.0005/tau). For example, tau=0.0005 gives 1 - e^-1 =
                // 0.632, and log2 of that is about -0.66. ScaleFactor decides how much of the
                // fraction survives rounding.
                paramValue = 1.0 - Math.Exp(-0.0005 / paramValue);
                paramValue = Math.Log(paramValue, 2);

                return DirectParamToDsp(param, memBlock, paramValue);
            }
            else
            {
                return (false);
            }
        }

        protected virtual bool Log2TCofDecimationFactor1DspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            double dspSpaceValue = 0.0;
            value = param.MinValue;

            if (DirectDspToParam(param, memBlock, out dspSpaceValue))
            {
                // This is the inverse: 2^raw gives the coefficient, then tau = -0.0005/ln(1 -
                // coefficient). Raw 0 gives a coefficient of 1, which leaves MinValue and returns
                // false.
                dspSpaceValue = Math.Pow(2, dspSpaceValue);
                dspSpaceValue = 1.0 - dspSpaceValue;

                if (dspSpaceValue != 0)
                {
                    dspSpaceValue = Math.Log(dspSpaceValue);
                    if (dspSpaceValue < 0)
                    {
                        value = (-0.0005 / dspSpaceValue);
                        return (true);
                    }
                }
            }

            return (false);
        }

        #region Private Methods and Lookup Tables...

        /// <summary>
        /// Array of bit counts for each number less than or equal to 65535.
        /// Intialized by function.
        /// </summary>
        private static readonly int[] _bitCounts;

        /// <summary>
        /// Initializes array of bit counts for each number less than or equal to 65535.
        /// </summary>
        static ParamTranslator()
        {
            // The table covers every 16-bit value, so BitWidth32 can count a 32-bit mask in two
            // lookups.
            _bitCounts = new int[65536];
            InitializeBitCounts32Bit();
        }

        /// <summary>
        /// Initializes array of bit counts for each number less than or equal to 65535.
        /// Counts iterated up to single bit at each iteration.
        /// </summary>
        private static void InitializeBitCounts32Bit()
        {
            // Fills the table so each entry holds the number of set bits in its index. At each
            // power of two i, currentIdx restarts at 0, so entry i+k becomes entry k plus one bit.
            // For example, at i=5 the block starts at 4 and k=1, giving count(1)+1 = 2. Entry 0
            // keeps its default of 0.
            int currentIdx = -1;
            int incrementIdx = -1;
            for (int i = 1; 65536 > i; ++i)
            {
                // currentIdx catches up with incrementIdx exactly when i reaches the next power of
                // two (1, 2, 4, 8, ...).
                if (currentIdx == incrementIdx)
                {
                    currentIdx = 0;
                    incrementIdx = i;
                }

                _bitCounts[i] = _bitCounts[currentIdx] + 1;
                currentIdx++;
            }
        } // End - InitializeBitCounts32Bit

        /// <summary>
        /// Computes the bit width of a 32-bit bit mask.
        /// </summary>
        private static int BitWidth32(ulong mask)
        {
            // Adds the set-bit counts of the low and high 16-bit halves. Only the low 32 bits of
            // mask are looked at. The result counts every set bit, not only a contiguous run:
            // 0xC0FF gives 8 + 2 = 10.
            return (_bitCounts[(mask & 0xFFFF)] + _bitCounts[((mask & 0xFFFF0000) >> 16)]);
        } // End - BitWidth32

        /// <summary>
        /// Computes the bit width of a bit mask with a bit width width.
        /// Deals with "subset" bit masks.
        /// </summary>
        protected virtual int BitWidth(ulong mask, ulong bitwidth)
        {
            // A width of 32 takes the table lookup. Any other width takes the loop below, which
            // counts only the lowest contiguous run of set bits within that many low bits. For
            // example, 0xC0FF with width 16 gives 8.
            if (32 == bitwidth)
            {
                return (BitWidth32(mask));
            }

            // handle subset masks (ex. 0xC0FF).
            int cnt = 0;
            for (ulong msk = 0; msk < bitwidth; msk++)
            {
                if ((mask & 0x01) != 0)
                {
                    cnt++;
                }
                else if (cnt > 0)
                {
                    // Stops at the first clear bit after the run has begun, so higher separated
                    // bits are not counted.
                    break;  // stop at first occur
                }

                mask >>= 1;
            }

            return (cnt);
        } // End - BitWidth

        /// <summary>
        /// Converts a coefficient to a whole power-of-two exponent, returned as its negation, so
        /// that 2^-result approximates the input. For example, 0.00623 gives log2 of about -7.33,
        /// which rounds to -7 and returns 7. Zero or negative input returns 0.0, because the
        /// logarithm is undefined there.
        /// </summary>
        protected virtual double ToBinaryShift(double value)
        {
            double shift = 0.0;

            if (0 < value)
            {
                shift = -1.0 * Math.Round(Math.Log10(value) / Math.Log10(2.0), MidpointRounding.AwayFromZero);
            }

            return (shift);
        }

        /// <summary>
        /// Inverse of ToBinaryShift: returns 2^-value. For example, 7 gives 0.0078125. The result
        /// can differ from the coefficient that was originally encoded, because ToBinaryShift
        /// rounded the exponent.
        /// </summary>
        protected virtual double FromBinaryShift(double value)
        {
            double coefficient = value;

            coefficient = Math.Pow(2, -1.0 * coefficient);

            return (coefficient);
        }
        #endregion

        #endregion
    }
}
