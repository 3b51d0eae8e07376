/*
 * Computes and reads back per-channel fitting values for an HIA instrument, and writes
 * volume-control beep-tone settings into EEPROM_Memory1 when a volume-control position changes.
 * The "FromPC" getters share one pattern. When loadParameters is true they read values already
 * stored in the instrument's memories, walking the DSP channels of memory 0 in order. Otherwise
 * they parse XML parameter fragments that ParametersFactory returns for the instrument config and
 * a firmware config string built by GetFWConfigString. Most XML values are then quantized by
 * writing each one into the instrument, reading the stored value back and restoring the original.
 * Threshold lookups for 4x-firmware product families instead compute a modeled acoustic response
 * to a broadband input.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ipn = Zenrovio.Hia.Audiology.Definition.AudiologyFeature;
using IPresentationAdjustment = Zenrovio.Hia.Audiology.Instrument.IPresentationAdjustment;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public partial class CommonAdjustmentFunctions
    {
        /// <summary>
        /// Rewrites the beep-tone offsets and the max, volume-control and min tone index parameters
        /// for rotary VC2G instruments after a volume-control position change; e.NewPosition
        /// decides which index table applies.
        /// </summary>
        private static void SetDigitalVC2GToneIndex(HIAInstrument hia, AdjustmentPositionChangeAttemptedEventArgs e, bool? vcIncreaseAndDecreaseEnable)
        {
            // Nothing is written unless the definition supports at least one of the two rotary
            // VC2G features.
            if (!hia.Definition.SupportsAudiologyFeature(ipn.DigitalRotaryVC2G_Feature) && !hia.Definition.SupportsAudiologyFeature(ipn.DigitalRotaryVC2G_BinauralLink_Feature))
            {
                return;
            }

            if (hia.Has(ipn.VolumeControlDirectionChangesGainOfSpecificFrequency_Feature))
            {
                return; // does not change this behavior
            }

            // A null vcIncreaseAndDecreaseEnable leaves the three enable flags untouched; true
            // writes 1 and false writes 0 to all three. They are also left alone when the master
            // digital volume control feature is supported.
            if (vcIncreaseAndDecreaseEnable != null && !hia.Definition.SupportsAudiologyFeature(ipn.MasterDigitalVolumeControlFeature))
            {
                int vcIncreaseAndDecrease = (vcIncreaseAndDecreaseEnable == true) ? 1 : 0;

                hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, ParamIdentifier.VCUpGainVibratoGainEnable, vcIncreaseAndDecrease);
                hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, ParamIdentifier.VC2VibratoGainRateOfChangeEnable, vcIncreaseAndDecrease);
                hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, ParamIdentifier.VC2GainVibratoGainEnable, vcIncreaseAndDecrease);
            }

            // The fitting MDA counts as acting like a digital rotary VC only when it implements
            // IFittingMdaV2 and reports FunctionsLikeDigitalRotaryVC.
            var vcAdjustment = hia.Adjustments["GestureShortPress"] as IGestureAdjustment;
            var vcAdjVibSpec = (hia.FittingMDA is IFittingMdaV2) && ((IFittingMdaV2)hia.FittingMDA).FunctionsLikeDigitalRotaryVC;
            // Because && binds tighter than ||, this exits either when a CapSwitchVolumeControl
            // adjustment exists, or when the gesture adjustment can be set to volume control and
            // the MDA does not act like a digital rotary VC.
            if (hia.Adjustments["CapSwitchVolumeControl"] != null || vcAdjustment != null && vcAdjustment.SupportsBeingSetToVolumeControl && !vcAdjVibSpec)
            {
                return; // GestureShortPress, when supporting being set to the volume control, will use the formulas in this class
            }

            // Lookup order is DigitalVolumeControl, then PhysicalVolumeControl, then
            // DTMFVolumeControl. supportsPhysicalVC becomes false only when a physical control is
            // found and PhysicalVCEnabled returns true; a physical control that is not enabled
            // falls through to the DTMF lookup.
            bool supportsPhysicalVC = true;
            IInstrumentAdjustment volumeControl = (IInstrumentAdjustment)hia.Adjustments["DigitalVolumeControl"];
            if (volumeControl == null)
            {
                volumeControl = (IInstrumentAdjustment)hia.Adjustments["PhysicalVolumeControl"];
                if (volumeControl != null && PhysicalVCEnabled(hia))
                {
                    supportsPhysicalVC = false;
                }
                else
                {
                    volumeControl = (IInstrumentAdjustment)hia.Adjustments["DTMFVolumeControl"];
                }
            }

            if (volumeControl == null)
            {
                return; // not a DigitalRotaryVC target fitting
            }

            bool isMusicSupported = hia.Definition.SupportsAudiologyFeature(ipn.MusicMemory_Feature);
            // musicFactor is 1 when music memory is supported, and offsetFactor is 1 when
            // calculation offsets are not supported. For example, music supported and offsets
            // unsupported writes 1 to all six parameters below.
            double musicFactor = isMusicSupported ? 1 : 0;

            bool isOffsetSupported = hia.Definition.SupportsAudiologyFeature(ipn.MasterVolumeControlCalculationOffsets);
            double offsetFactor = isOffsetSupported ? 0 : 1;

            hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, ParamIdentifier.VCMaxBeepTonesLevelOffsetFactor, musicFactor);
            hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, ParamIdentifier.VCMaxBeepTonesLevelOffset, offsetFactor);
            hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, ParamIdentifier.VCMaxBeepTonesIndexOffsetFactor, musicFactor);
            hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, ParamIdentifier.VCMaxBeepTonesIndexOffset, offsetFactor);
            hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, ParamIdentifier.VCMinBeepTonesLevelOffsetFactor, musicFactor);
            hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, ParamIdentifier.VCMinBeepTonesLevelOffset, offsetFactor);

            // The lookup yields -1 when no parameter exists for the current volume-control index
            // and adjustment, so each of the three blocks below runs only if both its index and
            // its level parameter were found.
            ParamIdentifier valueIndex = GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCMaxBeepTonesIndex");
            ParamIdentifier values = (ParamIdentifier)GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCMaxBeepTonesLevel");

            if (valueIndex != (ParamIdentifier)(-1) && values != (ParamIdentifier)(-1))
            {
                int vcMax;

                // The non-short-circuit & still evaluates both bools. Offset support always gives
                // 19. Otherwise position 0 with supportsPhysicalVC gives 14 with music or 8
                // without, and any other case gives 16 or 7. For example, position 3 with music
                // gives 16.
                if (e.NewPosition == 0 & supportsPhysicalVC)
                {
                    vcMax = (isOffsetSupported) ? 19 : (isMusicSupported) ? 14 : 8;
                }
                else
                {
                    vcMax = (isOffsetSupported) ? 19 : (isMusicSupported) ? 16 : 7;
                }

                double valueIndexVal = hia.GetParamValue(MemoryTypeID.EEPROM_Memory1, valueIndex);
                // The write happens only when the stored index differs. Element 0 of the level
                // parameter is read before the index changes and written back afterwards, so it
                // keeps its earlier value.
                if (valueIndexVal != vcMax)
                {
                    double valuesVal = hia.GetParamValue(MemoryTypeID.EEPROM_Memory1, values, 0);

                    hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, valueIndex, vcMax);

                    hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, values, 0, valuesVal);
                }
            }

            valueIndex = GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VolumeControlBeepTonesIndex");
            values = (ParamIdentifier)GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VolumeControlBeepTonesLevel");

            if (valueIndex != (ParamIdentifier)(-1) && values != (ParamIdentifier)(-1))
            {
                int cvcMax;

                // Same selection as the max tone above, except the non-zero-position case gives 9
                // with music or 5 without.
                if (e.NewPosition == 0 & supportsPhysicalVC)
                {
                    cvcMax = (isOffsetSupported) ? 19 : (isMusicSupported) ? 14 : 8;
                }
                else
                {
                    cvcMax = (isOffsetSupported) ? 19 : (isMusicSupported) ? 9 : 5;
                }

                double valueIndexVal = hia.GetParamValue(MemoryTypeID.EEPROM_Memory1, valueIndex);
                if (valueIndexVal != cvcMax)
                {
                    double valuesVal = hia.GetParamValue(MemoryTypeID.EEPROM_Memory1, values, 0);

                    hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, valueIndex, cvcMax);

                    hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, values, 0, valuesVal);
                }
            }

            valueIndex = GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCMinBeepTonesIndex");
            values = (ParamIdentifier)GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCMinBeepTonesLevel");

            if (valueIndex != (ParamIdentifier)(-1) && values != (ParamIdentifier)(-1))
            {
                int vcMin;

                // The min tone switches on the control's MaxPosition rather than on position 0.
                // With offsets it is always 17; otherwise it is 14 or 8 at MaxPosition and 12 or 3
                // elsewhere.
                if (e.NewPosition == ((IPositionAdjustment)volumeControl).MaxPosition & supportsPhysicalVC)
                {
                    vcMin = (isOffsetSupported) ? 17 : (isMusicSupported) ? 14 : 8;
                }
                else
                {
                    vcMin = (isOffsetSupported) ? 17 : (isMusicSupported) ? 12 : 3;
                }

                double valueIndexVal = hia.GetParamValue(MemoryTypeID.EEPROM_Memory1, valueIndex);
                if (valueIndexVal != vcMin)
                {
                    double valuesVal = hia.GetParamValue(MemoryTypeID.EEPROM_Memory1, values, 0);
                    hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, valueIndex, vcMin);
                    hia.SetParamValue(MemoryTypeID.EEPROM_Memory1, values, 0, valuesVal);
                }
            }
        }

        /// <summary>
        /// Recalculates the firmware of each indicator tone adjustment whose paired frequency
        /// adjustment exists, then always updates the cue indicator speech level.
        /// </summary>
        public static void RefreshVoiceIndicatorsAfterGainChange(HIAInstrument hiaInstrument)
        {
            // With frequency-specific volume-control gain supported, the indicator loop is skipped
            // entirely, but SetCueIndicatorSpeechLevel still runs.
            if (!hiaInstrument.Definition.SupportsAudiologyFeature(ipn.VolumeControlDirectionChangesGainOfSpecificFrequency_Feature))
            {
                foreach (HIABeepTonesLevelAdjustmentBase indicatorAdjustment in hiaInstrument.IndicatorToneAdjustments)
                {
                    IPresentationAdjustment pairedAdjustment = (IPresentationAdjustment)hiaInstrument.Adjustments[indicatorAdjustment.GetFrequencyAdjustmentPairedName()];
                    if (pairedAdjustment != null)
                    {
                        // TelephoneBeepTonesLevel is recalculated even when its paired adjustment
                        // reports no speech available.
                        if (pairedAdjustment.IsSpeechAvailable || indicatorAdjustment.Name == "TelephoneBeepTonesLevel")
                        {
                            indicatorAdjustment.ReCalculateFirmware();
                        }
                    }
                }
            }

            SetCueIndicatorSpeechLevel(hiaInstrument);
        }

        /// <summary>
        /// Marks the memory's self-learning response as modified, unless there is no self-learning
        /// object or it suppresses the response-modified event.
        /// </summary>
        public static void RefreshSelfLearningAfterGainChange(HIAInstrument hi, int memoryIndex)
        {
            var memory = hi.GetMemory(memoryIndex);

            if (memory.SelfLearning != null && !memory.SelfLearning.SuppressResponseModifiedEvent)
            {
                memory.SelfLearning.ResponseModified = true;
            }
        }

        /// <summary>
        /// Returns the EEPROM_Memory1 values of a named parameter from the performance-parameter
        /// XML, quantized through the instrument, or null when no fragment contains that parameter.
        /// </summary>
        public static double[] GetMemoryParameterValuesFromPC(HIAInstrument audInst, string parameterName)
        {
            AudiologyInstrumentConfig aic = audInst.Definition.AudiologyInstrumentConfig;
            EngineeringInstrument ei = (EngineeringInstrument)audInst;

            List<string> performanceParameters = ParametersFactory.GetPerformanceParameters(aic, GetFWConfigString(ei));

            double[] parameterValues = GetMemoryParameterValuesFromXML(performanceParameters, parameterName);
            if (parameterValues == null)
            {
                return null;
            }

            // The string overload resolves the name to a ParamIdentifier, so each value is
            // quantized at the channel index equal to its position in the array.
            return QuantizeMemoryValues(audInst, parameterValues, parameterName);
        }

        /// <summary>
        /// Fragments are tried in order, and the first one holding at least one matching Parameter
        /// under a Memory of Type EEPROM_Memory1 wins. Its values come back in document order, each
        /// converted by the XAttribute explicit double cast.
        /// </summary>
        private static double[] GetMemoryParameterValuesFromXML(List<string> xmlFlag, string parameterName)
        {
            foreach (string flg in xmlFlag)
            {
                var MemParam = XDocument.Parse(flg).Descendants("Memory").Elements("Parameter")
                        .Where(parameter => parameter.Parent.Attribute("Type").Value == "EEPROM_Memory1" && parameter.Attribute("ID").Value == parameterName)
                        .Select(parameter => (double)parameter.Attribute("Value"));
                if (MemParam != null && MemParam.Count() > 0)
                {
                    return MemParam.ToArray();
                }
            }

            return null;
        }

        /// <summary>
        /// Reads OCL and gain per DSP channel from the full-on-gain parameter fragments, then
        /// quantizes both arrays through the instrument's RAM_Memory1.
        /// </summary>
        public static Dictionary<string, double[]> GetFOGOCLAndGainValuesFromPC(HIAInstrument audInst, bool loadParameters,
                                                                                AudiologyInstrumentConfig audiologyInstrumentConfig, EngineeringInstrument engInstrument,
                                                                                ParamIdentifier oclParameter, ParamIdentifier gainParameter,
                                                                                bool useFullOnGain = false)
        {
            Dictionary<string, double[]> retVal = new Dictionary<string, double[]>();

            // Array sizes come from memory 0's DSPChannelCount, and the XML reader fills slots by
            // their Channel attribute.
            int dspChannelCount = ((HIAMemory)audInst.Memories[0]).DSPChannelCount;

            List<string> xmlFrags = ParametersFactory.GetFullOnGainParameters(audiologyInstrumentConfig, GetFWConfigString(engInstrument));

            retVal = GetOCLAndGainValuesFromXML(xmlFrags, dspChannelCount, oclParameter.ToString(), gainParameter.ToString());

            // The XML helper always adds both "ocl" and "gain" keys, even when a fragment lacks
            // some channels, so these lookups find them; missing channels stay 0 before
            // quantization.
            retVal["ocl"] = QuantizeMemoryValues(audInst, retVal["ocl"], oclParameter);
            retVal["gain"] = QuantizeMemoryValues(audInst, retVal["gain"], gainParameter);

            return retVal;
        }


        /// <summary>
        /// Returns "ocl" and "gain" arrays, one value per DSP channel, either read from RAM_Memory1
        /// or parsed from performance-parameter XML and quantized.
        /// </summary>
        public static Dictionary<string, double[]> GetOCLAndGainValuesFromPC(HIAInstrument audInst, bool loadParameters,
                                                                             AudiologyInstrumentConfig audiologyInstrumentConfig, EngineeringInstrument engInstrument,
                                                                             ParamIdentifier oclParameter, ParamIdentifier gainParameter)
        {
            Dictionary<string, double[]> retVal = new Dictionary<string, double[]>();

            int dspChannelCount = ((HIAMemory)audInst.Memories[0]).DSPChannelCount;

            if (loadParameters)
            {
                //This is the channel values already in the instrument file.
                int curChannel = 0;
                double[] ocl = new double[dspChannelCount];
                double[] gain = new double[dspChannelCount];
                // Channels and their DSP channels are flattened in enumeration order into
                // consecutive slots, so the total DSP channel count across memory 0 must not
                // exceed DSPChannelCount or the array index overflows.
                foreach (HIAChannel c in audInst.Memories[0].Channels)
                {
                    foreach (HIAChannelFrequency f in c.DSPChannels)
                    {
                        ocl[curChannel] = audInst.GetParamValue(MemoryTypeID.RAM_Memory1, oclParameter, f.ChannelIndex);
                        gain[curChannel] = audInst.GetParamValue(MemoryTypeID.RAM_Memory1, gainParameter, f.ChannelIndex);
                        curChannel++;
                    }
                }

                retVal.Add("ocl", ocl);
                retVal.Add("gain", gain);
            }
            else
            {
                //These don't have any channel values.  We will need to use the API to get them.
                var performanceParameters = ParametersFactory.GetPerformanceParameters(audiologyInstrumentConfig, GetFWConfigString(engInstrument));
                retVal = GetOCLAndGainValuesFromXML(performanceParameters, dspChannelCount, oclParameter.ToString(), gainParameter.ToString());
                retVal["ocl"] = QuantizeMemoryValues(audInst, retVal["ocl"], oclParameter);
                retVal["gain"] = QuantizeMemoryValues(audInst, retVal["gain"], gainParameter);
            }
            return retVal;
        }

        /// <summary>
        /// Looks up expansion thresholds in the General environment.
        /// </summary>
        public static double[] GetExpansionThresholdsFromPC(HIAInstrument audInst, bool loadParameters, AudiologyInstrumentConfig audiologyInstrumentConfig, EngineeringInstrument engInstrument, MemoryTypeID memoryType = MemoryTypeID.RAM_Memory1)
        {
            return GetThresholdValues(
                audInst,
                loadParameters,
                audiologyInstrumentConfig,
                engInstrument,
                ParamIdentifierAcoustic.ExpansionThreshold,
                "ExpansionThreshold",
                MemoryEnvironment.General,
                memoryType);
        }

        /// <summary>
        /// Looks up compression thresholds in the General environment.
        /// </summary>
        public static double[] GetCompressionThresholdsFromPC(HIAInstrument audInst, bool loadParameters, AudiologyInstrumentConfig audiologyInstrumentConfig, EngineeringInstrument engInstrument, MemoryTypeID memoryType = MemoryTypeID.RAM_Memory1)
        {
            return GetThresholdValues(
                audInst,
                loadParameters,
                audiologyInstrumentConfig,
                engInstrument,
                ParamIdentifierAcoustic.CompressionThreshold,
                "CompressionThreshold",
                MemoryEnvironment.General,
                memoryType);
        }

        /// <summary>
        /// Returns one threshold per channel from one of three sources: stored values when
        /// loadParameters is true, a modeled acoustic response for 4x-firmware product families, or
        /// creation-parameter XML otherwise. The result can be null if the XML path finds nothing.
        /// </summary>
        public static double[] GetThresholdValues(
            HIAInstrument audInst,
            bool loadParameters,
            AudiologyInstrumentConfig audiologyInstrumentConfig,
            EngineeringInstrument engInstrument,
            ParamIdentifierAcoustic thresholdParam,
            string thresholdName,
            MemoryEnvironment memoryEnvironment,
            MemoryTypeID memType = MemoryTypeID.RAM_Memory1,
            int memoryIndex = 0)
        {
            int dspChannelCount = ((HIAMemory)audInst.Memories[0]).DSPChannelCount;

            double[] thresholdValues = null;

            if (loadParameters)
            {
                // This is the channel values already in the instrument file.
                int curChannel = 0;
                thresholdValues = new double[dspChannelCount];
                foreach (HIAChannel c in audInst.Memories[0].Channels)
                {
                    foreach (HIAChannelFrequency f in c.DSPChannels)
                    {
                        thresholdValues[curChannel] = audInst.GetParamValue(memType, thresholdParam, f.ChannelIndex);
                        curChannel++;
                    }
                }
            }
            else if (audiologyInstrumentConfig.ProductFamily.ToFirmware().IsGreaterThanOrEqualTo(Firmware.Firmware_4x))
            {
                var memory = audInst.GetMemory(memoryIndex);

                int inputLevel;

                bool isCoilOrLoopEnvironment;
                switch (thresholdParam)
                {
                    case ParamIdentifierAcoustic.CoilOrLoopExpansionThreshold:
                        // From F3_0 on, Telecoil and PhoneTelecoil count as coil or loop directly,
                        // and other environments count only when they receive a stream from a
                        // non-acoustic source. Before F3_0 the environment's own coil/loop test is
                        // combined with that stream test.
                        if (audiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.F3_0))
                        {
                            switch (memoryEnvironment)
                            {
                                case MemoryEnvironment.Telecoil: // Coil
                                case MemoryEnvironment.PhoneTelecoil: // Loop
                                    isCoilOrLoopEnvironment = true;
                                    break;
                                default:
                                    isCoilOrLoopEnvironment = memoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment();
                                    break;
                            }
                        }
                        else
                        {
                            isCoilOrLoopEnvironment = memoryEnvironment.IsCoilOrLoopEnvironment() || memoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment();
                        }

                        // Even though this may say it only matters for Tes loop or coil, the firmware is using it for other paths
                        if (isCoilOrLoopEnvironment)
                        {
                            // Inherited from Tes loop
                            inputLevel = 55;
                        }
                        else
                        {
                            // For example, a Telecoil environment gives input level 55, while
                            // General gives 50.
                            inputLevel = 50;
                        }

                        break;
                    // The high thresholds use fixed input levels of 65 for F2 and 80 for F3.
                    case ParamIdentifierAcoustic.F2HighThreshold:
                        inputLevel = 65;
                        break;
                    case ParamIdentifierAcoustic.F3HighThreshold:
                        inputLevel = 80;
                        break;
                    default:
                        throw new ArgumentException("Unhandled threshold parameter: " + thresholdParam);
                }

                var tatraTransformations = new TatraTransformations(audInst.Model.FrequencySetProvider);

                // Music MECO memories use the MusicFlat80 formula and all other memories use
                // Flat65 to shape the broadband input curve.
                FittingFormula fittingFormula = memory.IsMusicMECOMemory() ? FittingFormula.MusicFlat80 : FittingFormula.Flat65;

                Curve inputCurve = tatraTransformations.GetBroadbandInput100Hz(inputLevel, fittingFormula);

                // The acoustic response of the engineering model to that input becomes the
                // threshold array, one value per response point, and is then shifted in place.
                var calculatedResponse = ((IModelCalculation)engInstrument.Model).CalculateResponse(ModelCalculationType.Acoustic, StimulisMode.Floating, 0, inputCurve);

                thresholdValues = calculatedResponse.Values.ToArray();

                CorrectAcousticInputThresholds(
                    audInst,
                    audInst.Model.FrequencySetProvider.FirmwareChannelCenterFrequencies,
                    memoryEnvironment,
                    thresholdValues
                    );
            }
            else
            {
                // Creation parameters are scanned fragment by fragment. The first fragment that
                // contains the named threshold supplies the values, which are quantized in place
                // before use. If none match, the method returns null.
                var performanceParameters = ParametersFactory.GetCreationParameters(audiologyInstrumentConfig, GetFWConfigString(engInstrument));
                foreach (var xml in performanceParameters)
                {
                    thresholdValues = GetThresholdValuesFromXML(xml, dspChannelCount, thresholdName);
                    if (thresholdValues != null)
                    {
                        QuantizeAcousticThresholds(audInst, thresholdParam, memType, thresholdValues);
                        break;
                    }
                }
            }

            return thresholdValues;
        }

        /// <summary>
        /// For thresholds that get shifted by another threshold curve, preform the shifting here. Take the shifted (should be -100) threshold and shift it correctly
        /// </summary>
        private static void CorrectAcousticInputThresholds(
            IAudiologyInstrument ai,
            int[] channelCenterFrequencies,
            MemoryEnvironment memoryEnvironment,
            double[] thresholds)
        {
            // 100 input thresholds -- should match the firmware computed thresholds
            if (memoryEnvironment.IsNonAcousticEnvironment() || memoryEnvironment == MemoryEnvironment.Acoustic)
            {
                // Non-acoustic environments and the plain Acoustic environment keep the computed
                // thresholds unchanged; only the other environments get shifted.
                return;
            }

            var instrument = (HIAInstrument)ai;

            // The curve is chosen by the instrument's style, fit depth and product family.
            var meta = new AudiologyMetadata
            {
                Style = instrument.Definition.AudiologyInstrumentConfig.Style,
                FitDepth = instrument.Definition.AudiologyInstrumentConfig.FitDepth,
                ProductFamily = instrument.Definition.AudiologyInstrumentConfig.ProductFamily
            };

            var mlcg = new CurveData().GetConsolidatedMLECurve(meta, channelCenterFrequencies);

            for (int i = 0; i < thresholds.Count(); i++)
            {
                // Each threshold is offset by the curve value at the same index. For example, a
                // threshold of 40 with a curve value of -3 becomes 37.
                thresholds[i] = thresholds[i] + mlcg.GetByIndex(i);
            }
        }

        /// <summary>
        /// For certain firmware parameters, set the desired value on the instrument, read back the quantized value,
        /// then restore the original value
        /// </summary>
        private static void QuantizeAcousticThresholds(HIAInstrument audInst, ParamIdentifierAcoustic thresholdParam, MemoryTypeID memType, double[] thresholds)
        {
            // Channels are walked in the same flattened order used when reading thresholds, so
            // thresholds[curChannel] lines up with the DSP channel whose ChannelIndex is written.
            // The instrument's stored value is put back after each read.
            int curChannel = 0;
            foreach (HIAChannel c in audInst.Memories[0].Channels)
            {
                foreach (HIAChannelFrequency f in c.DSPChannels)
                {
                    var oldValue = audInst.GetParamValue(memType, thresholdParam, f.ChannelIndex);

                    audInst.SetParamValue(memType, thresholdParam, f.ChannelIndex, thresholds[curChannel]);

                    thresholds[curChannel] = audInst.GetParamValue(memType, thresholdParam, f.ChannelIndex);

                    audInst.SetParamValue(memType, thresholdParam, f.ChannelIndex, oldValue);

                    curChannel++;
                }
            }
        }

        /// <summary>
        /// Some firmware parameters, when set, end up firmware limiting the persisted value. If desired, the value cannot be measured
        /// by reading back from a created instrument. The value needs to be read back within the same instrument model. To do this,
        /// read back the old value, set the params, then set them back to the original value
        /// </summary>
        private static void QuantizeDigitalValues(HIAInstrument audInst, ParamIdentifier paramIdentifier, MemoryTypeID memType, double[] channelValues)
        {
            // Unlike the other helpers, this indexes firmware channels directly from 0 up to
            // MaxFirmwareDSPBands, so channelValues must have at least that many entries.
            int dspChannelCount = audInst.Model.FrequencySetProvider.MaxFirmwareDSPBands;
            for (int c = 0; c < dspChannelCount; c++)
            {
                double oldValue = audInst.GetParamValue(memType, paramIdentifier, c);

                audInst.SetParamValue(memType, paramIdentifier, c, channelValues[c], false);
                channelValues[c] = audInst.GetParamValue(memType, paramIdentifier, c);

                audInst.SetParamValue(memType, paramIdentifier, c, oldValue, false);
            }
        }

        /// <summary>
        /// Uses the value SetParamValue returns as the quantized result, writing into RAM_Memory1
        /// at the channel index equal to the array position, then writes the earlier value back.
        /// The input array is left unchanged and a new array is returned.
        /// </summary>
        private static double[] QuantizeMemoryValues(HIAInstrument audInst, double[] pcValues, ParamIdentifier paramIdentifier)
        {
            double[] retVal = new double[pcValues.Length];
            int count = 0;
            foreach (double value in pcValues)
            {

                //Get the original value
                double originalValue = audInst.GetParamValue(MemoryTypeID.RAM_Memory1, paramIdentifier, count);

                //Set the PC value and quantize it

                retVal[count] = audInst.SetParamValue(MemoryTypeID.RAM_Memory1, paramIdentifier, count, value, false);

                //Set the parameter back to the original FIT value.
                audInst.SetParamValue(MemoryTypeID.RAM_Memory1, paramIdentifier, count, originalValue, false);

                count++;
            }

            return retVal;
        }

        /// <summary>
        /// Resolves the parameter name through ParamDefinition before delegating to the
        /// ParamIdentifier overload.
        /// </summary>
        private static double[] QuantizeMemoryValues(HIAInstrument audInst, double[] pcValues, string sParamId)
        {
            ParamIdentifier paramIdentifier = (ParamIdentifier)(ParamDefinition.GetParameterIdForName(sParamId));
            return QuantizeMemoryValues(audInst, pcValues, paramIdentifier);
        }

        /// <summary>
        /// Returns null when the parameter has no definition at channel 0 in the given memory.
        /// Otherwise it returns stored per-channel values, or XML values quantized in place; the
        /// XML path returns null if no fragment holds the parameter.
        /// </summary>
        public static double[] GetChannelParameterValues(HIAInstrument audInst, bool loadParameters, AudiologyInstrumentConfig audiologyInstrumentConfig, EngineeringInstrument engInstrument, MemoryTypeID memoryID, ParamIdentifier paramIdentifier)
        {
            int dspChannelCount = audInst.Model.FrequencySetProvider.MaxFirmwareDSPBands;
            double[] paramValues = null;

            if (audInst.GetParamDefinition(memoryID, paramIdentifier, 0) == null)
            {
                // parameter is not supported
                return paramValues;
            }

            if (loadParameters)
            {
                //This is the channel values already in the instrument file.
                int curChannel = 0;
                paramValues = new double[dspChannelCount];
                foreach (HIAChannel c in audInst.Memories[0].Channels)
                {
                    foreach (HIAChannelFrequency f in c.DSPChannels)
                    {
                        paramValues[curChannel] = audInst.GetParamValue(memoryID, paramIdentifier, f.ChannelIndex);
                        curChannel++;
                    }
                }
            }
            else
            {
                //These don't have any channel values.  We will need to use the API to get them.
                string paramName = paramIdentifier.ToString();
                string memTypeName = memoryID.ToString();
                var performanceParameters = ParametersFactory.GetPerformanceParameters(audiologyInstrumentConfig, GetFWConfigString(engInstrument));
                // The XML lookup matches both the memory type name and the parameter name as text,
                // so the enum names must equal the XML attribute values.
                paramValues = GetParameterFromXml(performanceParameters, dspChannelCount, memTypeName, paramName);
                if (paramValues != null)
                {
                    QuantizeDigitalValues(audInst, paramIdentifier, memoryID, paramValues);
                }
            }

            return paramValues;
        }

        public static string GetFWConfigString(EngineeringInstrument ei)
        {
            return GetFWConfigString(ei.FirmwareData.FirmwareConfig);
        }

        /// <summary>
        /// The platform ID is written unpadded and the other four fields are zero-padded to two
        /// digits. For example, 3, 1, 12, 2 and 5 give "3.01.12.02.05".
        /// </summary>
        public static string GetFWConfigString(FirmwareConfig firmwareConfig)
        {
            var fwConfig = string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}.{2:00}.{3:00}.{4:00}",
                firmwareConfig.PlatformID,
                firmwareConfig.PlatformVersion,
                firmwareConfig.FirmwareID,
                firmwareConfig.FittingBreakingVersion,
                firmwareConfig.FittingCompatibleVersion);
            return fwConfig;
        }

        #region XML Functions
        /// <summary>
        /// Reads OCL and gain from the first fragments that together supply dspChannelCount entries
        /// of each. The two arrays are returned under "ocl" and "gain" whether or not that count
        /// was reached, and unfilled slots stay 0.
        /// </summary>
        private static Dictionary<String, double[]> GetOCLAndGainValuesFromXML(IEnumerable<string> xmlFrags, int dspChannelCount, string oclParameterName, string gainParameterName)
        {
            XmlNameTable nt = new NameTable();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
            XmlParserContext context = new XmlParserContext(null, nsmgr, null, XmlSpace.None);

            Dictionary<String, double[]> retVal = new Dictionary<String, double[]>();
            double[] oclArray = new double[dspChannelCount];
            double[] gainArray = new double[dspChannelCount];

            int gainChanelCount = 0;
            int oclChanelCount = 0;
            bool done = false;

            foreach (var xml in xmlFrags)
            {
                XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Element, context);
                // With no XmlResolver, the reader resolves no external resources while parsing a
                // fragment.
                reader.XmlResolver = null;

                // memType resets per fragment and carries over from the most recent Memory
                // element, so only Parameter elements under RAM_Memory1 or EEPROM_Memory1 memories
                // are read.
                string memType = string.Empty;
                int curChannel = 0;

                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        if (reader.LocalName == "Memory")
                        {
                            memType = reader.GetAttribute("Type");
                        }

                        if (memType == "RAM_Memory1" || memType == "EEPROM_Memory1")
                        {
                            if (reader.LocalName == "Parameter")
                            {
                                if (reader.GetAttribute("ID") == gainParameterName)
                                {
                                    // The Channel attribute picks the slot directly and must be
                                    // below dspChannelCount.
                                    curChannel = Int32.Parse(reader.GetAttribute("Channel"), CultureInfo.InvariantCulture);
                                    gainArray[curChannel] = Double.Parse((reader.GetAttribute("Value")), CultureInfo.InvariantCulture);
                                    gainChanelCount++;
                                }

                                if (reader.GetAttribute("ID") == oclParameterName)
                                {
                                    curChannel = Int32.Parse(reader.GetAttribute("Channel"), CultureInfo.InvariantCulture);
                                    oclArray[curChannel] = Double.Parse(reader.GetAttribute("Value"), CultureInfo.InvariantCulture);
                                    oclChanelCount++;
                                }

                                // The two counters are not reset between fragments, so matches
                                // found in earlier fragments count toward completion.
                                if (oclChanelCount == dspChannelCount && gainChanelCount == dspChannelCount)
                                {
                                    retVal.Add("ocl", oclArray);
                                    retVal.Add("gain", gainArray);
                                    done = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                reader.Close();

                if (done)
                {
                    break;
                }
            }

            if (!done)
            {
                retVal.Add("ocl", oclArray);
                retVal.Add("gain", gainArray);
            }

            return retVal;
        }

        /// <summary>
        /// Collects values of the named parameter from RAM_Memory1 or EEPROM_Memory1 memories in
        /// one fragment. Values fill consecutive slots in document order, not by their Channel
        /// attribute.
        /// </summary>
        public static double[] GetThresholdValuesFromXML(string xmlFrag, int dspChannelCount, string thresholdAttributeName)
        {
            XmlNameTable nt = new NameTable();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
            XmlParserContext context = new XmlParserContext(null, nsmgr, null, XmlSpace.None);

            XmlTextReader reader = new XmlTextReader(xmlFrag, XmlNodeType.Element, context);
            reader.XmlResolver = null;
            bool found = false;
            string memType = string.Empty;
            double[] values = new double[dspChannelCount];
            int curChannel = 0;

            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.LocalName == "Memory")
                    {
                        memType = reader.GetAttribute("Type");
                    }

                    if (memType == "RAM_Memory1" || memType == "EEPROM_Memory1")
                    {
                        if (reader.LocalName == "Parameter")
                        {
                            if (reader.GetAttribute("ID") == thresholdAttributeName)
                            {
                                values[curChannel] = double.Parse(reader.GetAttribute("Value"), CultureInfo.InvariantCulture);
                                curChannel++;
                                found = true;
                            }

                            // Reading stops once dspChannelCount values are collected. With fewer
                            // matches the remaining slots stay 0, and with no match at all the
                            // method returns null.
                            if (curChannel == dspChannelCount)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            reader.Close();
            if (!found)
            {
                values = null;
            }

            return values;
        }
        #endregion
    }
}
