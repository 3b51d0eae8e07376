/*
 * Converts parameter values between raw DSP memory words and engineering values. Reading goes
 * through DSPToParam, which validates the definition and decodes the word in DecodeDspToParam by
 * masking, shifting, sign-extending and dividing by the scale factor. It then passes the result
 * through a type-specific translator. Writing runs the translator in the other direction in
 * ParamToDSP and hands the result to the base class's DirectParamToDsp. Translators come from
 * TranslatorFactory and are cached per instance under a string built from the definition's
 * translator identifier, type and properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using FWE.Translators;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Dormerex.Engineering.Firmware.Tesla
{
    [System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = false)]
    public class TeslaParameterTranslator : ParamTranslator, IParameterTranslator
    {
        /// <summary>
        /// Holds translators for the life of this instance, keyed by GetTranslatorHash. Entries are
        /// added on first use and never removed, so definitions with the same identifier, type and
        /// properties share one translator.
        /// </summary>
        private Dictionary<string, ITranslator> _Translators = new Dictionary<string, ITranslator>();

        public TeslaParameterTranslator()
        {
        }

        public override bool DSPToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
        {
            paramValue = 0;
            bool retVal = false;
            if (paramDef == null)
            {
                throw new NullReferenceException("TeslaParameterTranslator.DSPToParam: Null parameter definition: ");
            }

            if (memBlock == null)
            {
                throw new NullReferenceException("TeslaParameterTranslator.DSPToParam: Null MemoryBlockDefinition: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }

            if (paramDef.TranslatorProperties == null)
            {
                throw new NullReferenceException("TeslaParameterTranslator.DSPToParam: Null TranslatorData: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }

            if (string.IsNullOrEmpty(paramDef.TranslatorType))
            {
                throw new NullReferenceException("TeslaParameterTranslator.DSPToParam: Null TRanslatorType: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }


            // Name must be present before GetTranslator runs, because both the cache key and the
            // factory read TranslatorProperties. This changes the definition itself, so later
            // calls find the entry already set.
            if (!paramDef.TranslatorProperties.ContainsKey("Name"))
            {
                paramDef.TranslatorProperties.Add("Name", paramDef.TranslatorName);
            }

            retVal = DecodeDspToParam(paramDef, memBlock, out paramValue);

            if (retVal)
            {
                // A TranslatorType outside these four cases leaves the decoded value unchanged.
                switch (paramDef.TranslatorType)
                {
                    case "Boolean":
                        ITranslator<bool> boolTranslator = GetTranslator<bool>(paramDef);
                        // Convert.ToBoolean treats any nonzero double as true, so a decoded 2.0
                        // becomes true and comes back as 1.0 if the translator passes it through.
                        paramValue = Convert.ToDouble(boolTranslator.DspToParam(Convert.ToBoolean(paramValue)));
                        break;
                    case "Double":
                        ITranslator<double> doubleTranslator = GetTranslator<double>(paramDef);
                        paramValue = doubleTranslator.DspToParam(paramValue);
                        break;

                    case "Int32":

                        ITranslator<int> intTranslator = GetTranslator<int>(paramDef);
                        // The cast truncates toward zero, so 3.7 becomes 3 before translation.
                        paramValue = intTranslator.DspToParam((int)paramValue);
                        break;

                    case "UInt32":

                        ITranslator<uint> uintTranslator = GetTranslator<uint>(paramDef);
                        // Convert.ToUInt32 rounds to the nearest integer, with ties going to the
                        // even value. It throws OverflowException for results below zero, such as
                        // -1.
                        paramValue = Convert.ToDouble(uintTranslator.DspToParam(Convert.ToUInt32(paramValue)));
                        break;
                }
            }   

            return retVal;
        }

        public override bool ParamToDSP(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
        {
            if (paramDef == null)
            {
                throw new NullReferenceException("Tatra2ParameterTranslator.ParamToDSP: Null parameter definition.");
            }
            if (memBlock == null)
            {
                throw new NullReferenceException("Tatra2ParameterTranslator.ParamToDSP: Null Memory Block Definition: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }
            // Unlike DSPToParam, this check rejects an empty property dictionary as well as a null
            // one.
            if (paramDef.TranslatorProperties == null || paramDef.TranslatorProperties.Count < 1)
            {
                throw new NullReferenceException("TeslaParameterTranslator.DSPToParam: Null TranslatorData: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }
            if (string.IsNullOrEmpty(paramDef.TranslatorType))
            {
                throw new NullReferenceException("TeslaParameterTranslator.DSPToParam: Null TRanslatorType: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());
            }

            if (!paramDef.TranslatorProperties.ContainsKey("Name"))
            {
                paramDef.TranslatorProperties.Add("Name", paramDef.TranslatorName);
            }

            // The value is translated from engineering form to DSP form before encoding. Types
            // outside these cases are encoded exactly as given.
            switch (paramDef.TranslatorType)
            {
                case "Boolean":
                    ITranslator<bool> boolTranslator = GetTranslator<bool>(paramDef);
                    paramValue = Convert.ToDouble(boolTranslator.ParamToDsp(Convert.ToBoolean(paramValue)));
                    break;

                case "Double":
                    ITranslator<double> doubleTranslator = GetTranslator<double>(paramDef);
                    paramValue = doubleTranslator.ParamToDsp(paramValue);
                    break;

                case "Int32":

                    ITranslator<int> intTranslator = GetTranslator<int>(paramDef);
                    paramValue = intTranslator.ParamToDsp((int)paramValue);
                    break;

                case "UInt32":

                    ITranslator<uint> uintTranslator = GetTranslator<uint>(paramDef);
                    paramValue = Convert.ToDouble(uintTranslator.ParamToDsp(Convert.ToUInt32(paramValue)));
                    break;
            }

            return EncodeParamToDsp(paramDef, memBlock, paramValue);
        }

        private ITranslator<T> GetTranslator<T>(ParamDefinition paramDef) where T:struct
        {
            string hash = GetTranslatorHash(paramDef);
            
            if(!_Translators.ContainsKey(hash))
            {
                // The factory receives the translator identifier as a string plus the whole
                // property dictionary, including the Name entry added by the callers.
                _Translators.Add(hash, FWE.Translators.TranslatorFactory.CreateTranslator<T>(paramDef.TranslatorIdentifier.ToString(), paramDef.TranslatorProperties));
            }

            // The as cast yields null if the cached object does not implement ITranslator<T>.
            // Because the key includes TranslatorType, each key is reached from a single switch
            // case.
            return _Translators[hash] as ITranslator<T>;
            
        }

        private string GetTranslatorHash(ParamDefinition paramDef)
        {
            string translatorHash = string.Empty;

            // For identifier 7, type Double and properties Name=Gain and Max=10, the key is
            // 7DoubleNameGainMax10. Properties are appended in dictionary enumeration order.
            translatorHash = paramDef.TranslatorIdentifier.ToString();
            translatorHash += paramDef.TranslatorType;
            StringBuilder sbTranslatorProperties = new StringBuilder();
            foreach (KeyValuePair<string, object> kvp in paramDef.TranslatorProperties)
            {
                sbTranslatorProperties.Append(kvp.Key);
                // ToString is called on each value, so a null property value throws
                // NullReferenceException here.
                sbTranslatorProperties.Append(kvp.Value.ToString());
            }
            translatorHash += sbTranslatorProperties.ToString();

            return translatorHash;
        }
        /// <summary>
        /// A value is treated as signed when the definition says so or when the SignBitAssumed
        /// property is true.
        /// </summary>
        private static bool IsNegative(ParamDefinition param)
        {
            return param.SignedValue || ImpliedNagative(param);
        }

        private static bool ImpliedNagative(ParamDefinition param)
        {
            // SignBitAssumed goes through Convert.ToBoolean, so a string value must read true or
            // false in any letter case; other strings throw FormatException.
            return (param.TranslatorProperties.ContainsKey("SignBitAssumed") && Convert.ToBoolean(param.TranslatorProperties["SignBitAssumed"], CultureInfo.InvariantCulture));
        }

        private bool DecodeDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            // the local quantize and memBlock members should have been set when the
            // device was programmed and checked when the parameter was calculated.
            if (m_QuantizeFlag && param == m_SaveParam && memBlock == m_SaveMemBlock)
            {
                // The raw word m_dspValue kept by the base class is reused instead of reading
                // memory. This happens only when the quantize flag is set and both the definition
                // and the block match those saved with it.
                uint temp = m_dspValue;
				// we use the mask first
				if (param.BitMask!=0 && IsNegative(param))
				{
					// Sign extension works from the field width BitWidth reports for the mask. For
					// a width of 8, signBit is 0x80, and a value of 0xF0 becomes 0xFFFFFFF0, which
					// is -16 as an int.
					int nBits = BitWidth(param.BitMask, 32);
					uint signBit = ((uint)1) << (nBits - 1);
					// With SignBitAssumed the upper bits are filled even when the field's top bit
					// is clear. For example, 0x10 in an 8-bit field becomes 0xFFFFFF10, which is
					// -240.
					if ((temp & signBit) != 0 || ImpliedNagative(param))
					{
						// need extended sign bit ones
						temp |= (~(uint)0) << nBits;
					}
					value = (int)temp;
				}
				else // now the memory block
				{
					if (IsNegative(param))
					{
						// Without a mask, the block's word width sets the sign position. With
						// 24-bit words, 0xFFFFFF becomes 0xFFFFFFFF, which is -1.
						int wordSize = memBlock.BitsPerWord;		// use the memory block word size
						// A 32-bit word already holds its sign bit at the top, so the upper bits
						// are filled only for words narrower than 32 bits.
						uint signBit = ((uint) 1) << (wordSize - 1);
                        if ((temp & signBit) != 0 || ImpliedNagative(param))
						{
							// need extended sign bit ones
							if (wordSize < 32)
								temp |= (~(uint)0) << wordSize;
						}
					}
					value = (int)temp;
				}
                // Dividing by the scale factor gives the engineering value; for example, a raw 512
                // with factor 256 gives 2.0. The division is skipped when the factor is exactly
                // 1.0.
                if (param.ScaleFactor != 1.0)
                {
                    value = value / param.ScaleFactor;
                }
                return true;
            }

            // we do not have the quantizing information - we need to read the DSP

            uint dspValue = (uint)memBlock.Data(param.BlockAddressPlusOffset);
            // The mask is applied first and the shift second. With mask 0x0FF0 and
            // LeftBitShiftCount 4, a word 0x1234 becomes 0x0230 and then 0x23.
            if (param.BitMask != 0)
            {
                dspValue &= param.BitMask;
            }
            if (param.LeftBitShiftCount != 0)
            {
                dspValue >>= (int)param.LeftBitShiftCount;
            }
            // The sign test uses bit nBits-1 of the value after the shift.
            if (param.BitMask!=0 && IsNegative(param))
			{
				int nBits = BitWidth(param.BitMask, 32);
				uint signBit = ((uint)1) << (nBits - 1);
				if ((dspValue & signBit) != 0 || ImpliedNagative(param))
				{
					// need extended sign bit ones
					dspValue |= (~(uint)0) << nBits;
				}
				value = (int)dspValue;
			}
			else // now the memory block
			{
				if (IsNegative(param))
				{
					int wordSize = memBlock.BitsPerWord;		// use the memory block word size
					uint signBit = ((uint) 1) << (wordSize - 1);
                    if ((dspValue & signBit) != 0 || ImpliedNagative(param))
					{
						// need extended sign bit ones
						if (wordSize < 32)
							dspValue |= (~(uint)0) << wordSize;
					}
				}
				value = (int)dspValue;
			}

            // The same scaling as the cached path applies to the value read from memory.
            if (param.ScaleFactor != 1.0)
            {
                value = value / param.ScaleFactor;
            }

            // Both paths report success, so failures surface only as exceptions from the calls
            // above.
            return true;
        }



        private bool EncodeParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            // No masking or scaling happens here. The translated value goes straight to the base
            // class's DirectParamToDsp, and its result is returned.
            return DirectParamToDsp(param, memBlock, value);
        }
    }
}
