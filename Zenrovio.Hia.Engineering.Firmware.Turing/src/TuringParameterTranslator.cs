/*
 * Converts one parameter between its raw word in a memory block and a parameter value, in both
 * directions. Reading takes the word, masks, shifts, sign-extends and scales it, or reads it as a
 * 32-bit float, and then passes it through a typed translator. Writing runs the typed translator
 * first and then encodes the result. Typed translators are created once for each distinct
 * definition signature and cached in a dictionary. When the inherited quantize flag is set, the
 * float path writes to and reads from a stored word instead of memory, provided the parameter and
 * block match the saved ones.
 */
using FWE.Translators;
using System;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Turing
{
    #region TuringParameterTranslator
    /// <summary>
    /// Parameter translator for Turing binaries.
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TuringParameterTranslator : ParamTranslator, IParameterTranslator
    {
        #region Member Variables
        /// <summary>
        /// Translator identifier that selects the raw 32-bit float path in both decode and encode.
        /// That path skips masking, shifting, sign extension and scaling.
        /// </summary>
        private const int ConfigCFloatTranslatorId = 10002;

        /// <summary>
        /// Cache of typed translators keyed by the string from GetTranslatorHash. A definition seen
        /// again reuses its translator instead of calling the factory again.
        /// </summary>
        private Dictionary<string, ITranslator> _Translators = new Dictionary<string, ITranslator>();
        #endregion Member Variables

        #region TuringParameterTranslator

        public TuringParameterTranslator()
        {            
        }
        #endregion TuringParameterTranslator

        #region DSPToParam

        /// <summary>
        /// Convert a DSP value to a parameter value based on a parameter definition and a memory block.
        /// </summary>
        /// <param name="paramDef">Parameter definition data.</param>
        /// <param name="paramValue">The converted parameter value.</param>
        /// <returns>true if the value is converted properly, else false.</returns>
        public override bool DSPToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
        {
            // The out value must be assigned before any path returns, so it is set to 0 before the
            // checks that can throw.
            paramValue = 0.0;
            bool decodeOK = false;

            if (paramDef == null)
            {
                throw new NullReferenceException("TuringParameterTranslator.DSPToParam: Null parameter definition: ");
            }

            if (memBlock == null)
            {
                throw new NullReferenceException("TuringParameterTranslator.DSPToParam: Null MemoryBlockDefinition: " + 
                                                                                  paramDef.ParameterIdentifier.ToString() + 
                                                                                  " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }

            if (paramDef.TranslatorProperties == null)
            {
                throw new NullReferenceException("TuringParameterTranslator.DSPToParam: Null TranslatorData: " + 
                                                 paramDef.ParameterIdentifier.ToString() + 
                                                 " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }
            if (String.IsNullOrEmpty(paramDef.TranslatorType))
            {
                throw new NullReferenceException("TuringParameterTranslator.DSPToParam: Null TRanslatorType: " +
                                                                                  paramDef.ParameterIdentifier.ToString() +
                                                                                  " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }
            // A "Name" entry is added to the definition's own property dictionary when it is
            // missing. Because the cache key includes every property, this must run before
            // GetTranslator so that the first call and later calls build the same key.
            if (!paramDef.TranslatorProperties.ContainsKey("Name"))
            {
                paramDef.TranslatorProperties.Add("Name", paramDef.TranslatorName);
            }

            // DecodeDspToParam always returns true in the code shown, so the typed conversion
            // below runs on every call that passes the checks.
            decodeOK = DecodeDspToParam(paramDef, memBlock, out paramValue);
            if (decodeOK)
            {
                ///
                /// Ok now that we have our dsp value lets create our generic translator and convert the value
                ///  
                String dataType = paramDef.TranslatorType;
                // A TranslatorType outside these four cases leaves the decoded raw value
                // unchanged.
                switch (dataType)
                {
                    case "Boolean":
                        ITranslator<bool> boolTranslator = GetTranslator<bool>(paramDef);
                        // Convert.ToBoolean(double) treats any non-zero value as true, and the
                        // translated bool comes back as 1.0 or 0.0.
                        paramValue = (Convert.ToDouble(boolTranslator.DspToParam(Convert.ToBoolean(paramValue))));
                        break;
                    case "Double":
                        ITranslator<double> dblTranslator = GetTranslator<double>(paramDef);
                        paramValue = (dblTranslator.DspToParam(paramValue));
                        break;
                    case "Int32":
                        ITranslator<int> integerTranslator = GetTranslator<int>(paramDef);
                        // The cast truncates toward zero, so 3.7 is passed as 3 and -3.7 as -3.
                        paramValue = (integerTranslator.DspToParam((int)paramValue));
                        break;
                    case "UInt32":
                        ITranslator<uint> uinteger32Translator = GetTranslator<uint>(paramDef);
                        // Convert.ToUInt32 throws OverflowException for values below zero, so
                        // negative decoded values are rounded and cast directly instead.
                        if (paramValue < 0)
                        {
                            paramValue = (Convert.ToDouble(uinteger32Translator.DspToParam((uint)Math.Round(paramValue))));
                        }
                        else
                        {
                            paramValue = (Convert.ToDouble(uinteger32Translator.DspToParam(Convert.ToUInt32(paramValue))));
                        }
                        break;
                }
            }
            return decodeOK;
        }
        #endregion DSPToParam

        #region ParamToDSP
        public override bool ParamToDSP(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
        {
            if (paramDef == null)
            {
                throw new NullReferenceException("Tatra2ParameterTranslator.ParamToDSP: Null parameter definition.");
            }

            if (memBlock == null)
            {
                throw new NullReferenceException("Tatra2ParameterTranslator.ParamToDSP: Null Memory Block Definition: " + 
                                                                                  paramDef.ParameterIdentifier.ToString() +
                                                                                  " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }

            // Unlike DSPToParam, this direction also rejects an empty property dictionary, not
            // just a null one.
            if (paramDef.TranslatorProperties == null || paramDef.TranslatorProperties.Count < 1)
            {
                throw new NullReferenceException("TuringParameterTranslator.DSPToParam: Null TranslatorData: " + 
                                                                                                  paramDef.ParameterIdentifier.ToString() +
                                                                                                  " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }

            if (String.IsNullOrEmpty(paramDef.TranslatorType))
            {
                throw new NullReferenceException("TuringParameterTranslator.DSPToParam: Null TRanslatorType: " +
                                                                                                 paramDef.ParameterIdentifier.ToString() +
                                                                                                 " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }
            if (!paramDef.TranslatorProperties.ContainsKey("Name"))
            {
                paramDef.TranslatorProperties.Add("Name", paramDef.TranslatorName);
            }

            ///
            /// Ok now that we have our parameter value lets create our generic translator and convert the value
            ///  
            String dataType = paramDef.TranslatorType;
            // The translated value replaces paramValue, and that result is what gets encoded. An
            // unmatched TranslatorType encodes the caller's value as given.
            switch (dataType)
            {
                case "Boolean":
                    ITranslator<bool> boolTranslator = GetTranslator<bool>(paramDef);
                    paramValue = (Convert.ToDouble(boolTranslator.ParamToDsp(Convert.ToBoolean(paramValue))));
                    break;
                case "Double":
                    ITranslator<double> dblTranslator = GetTranslator<double>(paramDef);
                    paramValue = (dblTranslator.ParamToDsp(paramValue));
                    break;
                case "Int32":
                    ITranslator<int> integerTranslator = GetTranslator<int>(paramDef);
                    paramValue = (integerTranslator.ParamToDsp((int)paramValue));
                    break;
                case "UInt32":
                    ITranslator<uint> uinteger32Translator = GetTranslator<uint>(paramDef);
                    paramValue = (Convert.ToDouble(uinteger32Translator.ParamToDsp(Convert.ToUInt32(paramValue))));
                    break;
            }

            // The result depends only on the encode step. On the float path it is true; otherwise
            // it is whatever DirectParamToDsp reports.
            bool encodeOK = EncodeParamToDsp(paramDef, memBlock, paramValue);
            return encodeOK;
        }
        #endregion ParamToDSP

         #region GetTranslator
        /// <summary>
        /// Because the key includes TranslatorType, and the callers pair each type string with one
        /// T, a cached entry is requested with the same T it was created with. The as cast would
        /// yield null if that pairing were ever broken.
        /// </summary>
        private ITranslator<T> GetTranslator<T>(ParamDefinition paramDef) where T:struct
        {
            string translatorHash = GetTranslatorHash(paramDef);
            if (!_Translators.ContainsKey(translatorHash))
            {
                _Translators.Add(translatorHash, TranslatorFactory.CreateTranslator<T>(paramDef.TranslatorIdentifier.ToString(), (IDictionary<String, Object>)paramDef.TranslatorProperties));
            }
            return _Translators[translatorHash] as ITranslator<T>;
        }

        /// <summary>
        /// Builds the cache key by concatenating the identifier text, the type string and every
        /// property key and value in the dictionary's enumeration order. For example, type Double
        /// with the single property Name=Gain gives the identifier text followed by
        /// "DoubleNameGain". Definitions that differ in any property therefore get separate
        /// translators.
        /// </summary>
        private string GetTranslatorHash(ParamDefinition paramDef)
        {
            string hashString = string.Empty;

            hashString = paramDef.TranslatorIdentifier.ToString();
            hashString += paramDef.TranslatorType;

            StringBuilder builder = new StringBuilder();

            foreach (KeyValuePair<String, Object> item in (IDictionary<String, Object>)paramDef.TranslatorProperties)
            {
                builder.Append(item.Key);
                builder.Append(item.Value.ToString());
            }

            hashString += builder.ToString();

            return hashString;
        }
        #endregion GetTranslator

        /// <summary>
        /// Determine if a parameter value is negative.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private static bool IsNegative(ParamDefinition param)
        {
            // A value is treated as signed either when the definition says so or when the
            // SignBitAssumed property is true.
            return param.SignedValue || ImpliedNagative(param);
        }

        private static bool ImpliedNagative(ParamDefinition param)
        {
            // The property value is converted with the invariant culture, so a stored bool or a
            // "True"/"False" string both work. A missing key means false.
            return param.TranslatorProperties.ContainsKey("SignBitAssumed") && Convert.ToBoolean(param.TranslatorProperties["SignBitAssumed"], CultureInfo.InvariantCulture);
        }

        #region DecodeDspToParam
        private bool DecodeDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            uint dspvalue;
            // In quantize mode, the word stored by EncodeParamToDsp is reused when the same
            // parameter and block are passed back, so memory is not read.
            if(m_QuantizeFlag && param == m_SaveParam && memBlock == m_SaveMemBlock)
            {
                dspvalue = m_dspValue;
            }
            else
            {
                dspvalue = (uint)memBlock.Data(param.BlockAddressPlusOffset);
                // The float path skips the mask and shift because the value occupies the full
                // 32-bit word.
                if ((int)param.TranslatorIdentifier != ConfigCFloatTranslatorId)
                {
                    if (param.BitMask != 0)
                    {
                        dspvalue &= param.BitMask;
                    }
                    if (param.LeftBitShiftCount != 0)
                    {
                        // The masked field is shifted down to bit 0. For example, mask 0x0F00 with
                        // shift 8 turns raw 0x1A37 into 0x0A.
                        dspvalue >>= (int)param.LeftBitShiftCount;
                    }
                }
            }
            if((int)param.TranslatorIdentifier == ConfigCFloatTranslatorId)/// Need it outside of above since ConfigC floats are Block Bit Size wide which for ConfigC is 32
            {
                byte[] myBytes = BitConverter.GetBytes(dspvalue);
                // The four bytes are reinterpreted, not converted numerically. BitConverter uses
                // the same byte order for GetBytes and ToSingle, so the bit pattern survives
                // unchanged.
                value = BitConverter.ToSingle(myBytes, 0);
            }
            else
            {
                value = DecodeDspValue(param, memBlock, ref dspvalue);
            }
            return true;
        }

        /// <summary>
        /// Sign-extends the field in place through the ref argument and then divides by
        /// ScaleFactor. With a mask, the sign width comes from BitWidth on the mask; with no mask,
        /// it comes from the block's BitsPerWord.
        /// </summary>
        private double DecodeDspValue(ParamDefinition param, MemoryBlockDefinition memBlock, ref uint dspvalue)
        {
            double value;

            if (param.BitMask != 0 && IsNegative(param))
            {
                int bitwidth = BitWidth(param.BitMask, 32);
                uint signBit = 1U << (bitwidth - 1);

                // When the sign is implied, the value is extended even if its top bit is clear.
                if ((dspvalue & signBit) != 0 || ImpliedNagative(param))
                {
                    // This guard is needed because C# masks a uint shift count to its low five
                    // bits. A shift by 32 would become a shift by 0 and set every bit.
                    if (bitwidth < 32)
                    {
                        // For example, if the reported width is 12 and the field is 0x800, the
                        // sign bit is set, so the word becomes 0xFFFFF800 and reads as -2048 as an
                        // int.
                        dspvalue |= 0xFFFFFFFFU << bitwidth;
                    }
                }

                value = (int)dspvalue;
            }
            else
            {
                if (IsNegative(param))
                {
                    int bitwidth = memBlock.BitsPerWord;
                    uint signBit = 1U << (bitwidth - 1);

                    if ((dspvalue & signBit) != 0 || ImpliedNagative(param))
                    {
                        if (bitwidth < 32)
                        {
                            // For example, with 24 bits per word, 0x800000 becomes 0xFF800000,
                            // which is -8388608.
                            dspvalue |= 0xFFFFFFFFU << bitwidth;
                        }
                    }
                }
                // An unsigned word is still cast to int, so words of 0x80000000 and above come out
                // negative.
                value = (int)dspvalue;
            }

            if (param.ScaleFactor != 1.0)
            {
                // The raw integer is divided by ScaleFactor, so -2048 with a factor of 256 gives
                // -8.0. Skipping the division when the factor is exactly 1.0 leaves the value
                // unchanged.
                value /= param.ScaleFactor;
            }

            return value;
        }

        #endregion

        #region EncodeParamToDsp
        private bool EncodeParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            bool completedQuantOperation = true;

            if ((int)param.TranslatorIdentifier == ConfigCFloatTranslatorId)// "ConfigC:IEEE_Float_32"
            {
                // The double is narrowed to float, and its bit pattern is taken as a uint. This
                // mirrors the BitConverter.ToSingle read in DecodeDspToParam.
                byte[] myBytes = BitConverter.GetBytes((float)Convert.ChangeType(value, typeof(float)));
                uint setVal = BitConverter.ToUInt32(myBytes, 0);
                // In quantize mode, the word is kept in m_dspValue rather than written to memory,
                // and DecodeDspToParam reads it back from there.
                if(m_QuantizeFlag)
                {
                    m_dspValue = setVal;
                }
                else
                {
                    memBlock.Data(param.BlockAddressPlusOffset, setVal);
                }
            }
            else
            {
                // Every other identifier is encoded by the inherited direct encoder, which
                // performs the masking and scaling for the integer formats.
                completedQuantOperation = base.DirectParamToDsp(param, memBlock, value);
            }
            return completedQuantOperation;
        }

        #endregion
    }
    #endregion TuringParameterTranslator
}
