/*
 * Builds the input spectra for one Tatra model calculation and runs the engineering model on them
 * to get the instrument's acoustic output. The constructor takes the input from one of three
 * sources: a supplied stimulus curve rescaled to the input level, a cached speech spectrum, or a
 * flat noise level. It then subtracts spatial hearing offsets when that feature is enabled, and
 * adds either non-acoustic input filtering or the MLE correction. CalculateToInstrumentOutput
 * feeds the 100 Hz-band spectrum to the model, and ApplyDisplaySmoothing and
 * ApplyModelModifications then adjust the result held in the same CurveCalculation. The
 * third-octave spectrum is the unaided input for gain conversion, and with the MLE correction
 * removed it becomes the direct-path input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.ModelCalculations
{
    internal class NonMaxOutputTatraModelCalculation : ITatraModelCalculation
    {
        private readonly HIAInstrument m_hiaInstrument;
        private readonly int m_inputLevel;
        /// <summary>
        /// Input spectrum on the frequencies that are multiples of 100 Hz;
        /// CalculateToInstrumentOutput passes it to the engineering model.
        /// </summary>
        private readonly FixedFrequencySetCurve m_inputSpectrum100Hz;
        /// <summary>
        /// Input spectrum on modelCalculation.Frequencies;
        /// CreateInputCalculationForConversionToGain returns it as the unaided input.
        /// </summary>
        private readonly FixedFrequencySetCurve m_inputSpectrum3rdOctave;
        /// <summary>
        /// The third-octave input with the MLE correction subtracted; it is fixed at construction
        /// and never recomputed.
        /// </summary>
        private readonly FixedFrequencySetCurve m_inputDirectPath;
        /// <summary>
        /// Label built from the input level class, for example "Average input" when
        /// DetermineInputLevel returns Average.
        /// </summary>
        private readonly string inputStaticDescription;
        private readonly IFrequencySetProvider _frequencySetProvider;

        public NonMaxOutputTatraModelCalculation(HIAInstrument hiaInstrument, ModelCalculation modelCalculation, int inputLevel, AudiologyMetadata audMetaData, IFrequencySetProvider frequencySetProvider, bool canSoftLevelBeRaisedBy5AndStayBelowModerateLevel)
        {
            m_hiaInstrument = hiaInstrument;
            m_inputLevel = inputLevel;
            _frequencySetProvider = frequencySetProvider;

            var threeRdOctavefrequencies = modelCalculation.Frequencies;
            // Keeps only frequencies divisible by 100; from 125, 160, 200, 250 only 200 remains.
            var oneHundredHzFrequencies = threeRdOctavefrequencies.Where(f => f%100 == 0).ToArray();
            var inputStimulus = modelCalculation.InputStimulus;
            var inputSpectrumFrom = modelCalculation.InputStimulus3rdOctaveCurve;
            var inputStimulusLevel = modelCalculation.InputStimulusLevel;
            var transformations = new TatraTransformations(_frequencySetProvider);
            var corrections = new TatraCorrections(_frequencySetProvider);

            // The MLE curve is fetched before the branches because the direct-path calculation at
            // the end subtracts it in every case.
            var hatsCorrection = modelCalculation.GetAndCacheCorrectionCurve("mle", () => transformations.CorrectAudilogyCurveUsingMLE(audMetaData)).GetSubset(threeRdOctavefrequencies);

            // A supplied stimulus curve takes precedence over the Speech and Noise cases, but only
            // when its own level is positive, because the shift below is measured from that level.
            if (inputSpectrumFrom != null && inputStimulusLevel > 0)
            {
                var inputAs3rdOctaveBand = corrections.ExtrapolateToFull3rdOctave(inputSpectrumFrom);

                // Moves every band by the gap between the requested level and the stimulus level;
                // a stimulus at 65 with inputLevel 55 drops every band by 10 dB.
                inputAs3rdOctaveBand.AddCurve(inputLevel - inputStimulusLevel);
                m_inputSpectrum3rdOctave = new FixedFrequencySetCurve(inputAs3rdOctaveBand, modelCalculation.Frequencies);

                // Bandwidth transfer function sampled on the 100 Hz frequencies; it is added after
                // the resampling below, so the bandwidth correction comes on top of the
                // energy-preserving conversion.
                var inputAs100HzBand = Curve.SpectralConvert(TatraCorrections.GetThirdOctaveTo100HzBandwidthConversionTransferFunction(),oneHundredHzFrequencies);

                var workingCurve = new Curve(oneHundredHzFrequencies);
                // Resamples the third-octave values onto the 100 Hz frequencies while keeping
                // their energy sum, and TransferValuesIn then writes them into the working curve.
                double[] convertedValues = SpectralConverter.ConvertFrequencySet(inputAs3rdOctaveBand.Keys.ToArray(), inputAs3rdOctaveBand.Values.ToArray(), workingCurve.Keys.ToArray(), ExtensionMethod.PreseverEnergySum, ExtensionMethod.PreseverEnergySum);
                workingCurve.TransferValuesIn(workingCurve.Keys.ToArray(), convertedValues);
                workingCurve.AddCurve(inputAs100HzBand);
                m_inputSpectrum100Hz = new FixedFrequencySetCurve(workingCurve);
            }
            else if (inputStimulus == InputStimulus.Speech)
            {
                var memory = m_hiaInstrument.GetMemory(modelCalculation.MemoryIndex);
                var fittingFormula = GetModeledFittingFormula(audMetaData, memory);
                // The cache key includes the input level, so curves for 55 and 65 dB are kept
                // apart; the formula is MECO2 or the metadata formula, as GetModeledFittingFormula
                // decides.
                m_inputSpectrum100Hz = modelCalculation.GetAndCacheCorrectionCurve("speech100Hz_" + inputLevel.ToString(CultureInfo.InvariantCulture), () => transformations.GetBroadbandInput100Hz(inputLevel, fittingFormula))
                    .GetSubset(oneHundredHzFrequencies);
                m_inputSpectrum3rdOctave = modelCalculation.GetAndCacheCorrectionCurve("speech3rdOctave_" + inputLevel.ToString(CultureInfo.InvariantCulture), () => transformations.GetBroadbandInput3rdOctave(inputLevel, fittingFormula))
                    .GetSubset(threeRdOctavefrequencies);
            }
            else if (inputStimulus == InputStimulus.Noise)
            {
                // Noise is modelled as flat: with inputLevel 65, every point in both spectra is
                // 65.
                m_inputSpectrum100Hz = new FixedFrequencySetCurve(oneHundredHzFrequencies);
                m_inputSpectrum100Hz.SetAllTo(inputLevel);
                m_inputSpectrum3rdOctave = new FixedFrequencySetCurve(threeRdOctavefrequencies);
                m_inputSpectrum3rdOctave.SetAllTo(inputLevel);
            }

            // Apply Spatial Hearing
            if (((IFittingMdaV1)m_hiaInstrument.FittingMDA).FittingFormula.IsSpatialHearingSupported() && m_hiaInstrument.GetMemory((modelCalculation.MemoryIndex)).Adjustments["SpatialHearingEnabled"] != null 
                && ((IPositionAdjustment)m_hiaInstrument.GetMemory(modelCalculation.MemoryIndex).Adjustments["SpatialHearingEnabled"]).Position == (int)SpatialHearing.Enabled)
            {
                // The offsets are computed separately for each frequency set and subtracted from
                // both spectra; the null check above keeps the cast from running on a memory
                // without the SpatialHearingEnabled adjustment.
                var spatial100Hz = new CurveData().GetSpatialHearingOffsets(audMetaData, oneHundredHzFrequencies);
                var spatial3rdOctave = new CurveData().GetSpatialHearingOffsets(audMetaData, threeRdOctavefrequencies);
                m_inputSpectrum100Hz.SubtractCurve(new FixedFrequencySetCurve(spatial100Hz));
                m_inputSpectrum3rdOctave.SubtractCurve(new FixedFrequencySetCurve(spatial3rdOctave));
            }

            // Non-acoustic memories get the input filter and optional soft-level increase, while
            // acoustic memories get the MLE correction instead.
            if (IsNonAcousticEnvironment(modelCalculation.MemoryIndex))
            {
                var data = new CurveData();
                var environment = m_hiaInstrument.GetMemory(modelCalculation.MemoryIndex).MemoryEnvironment;
                var softLevelIncrease = 0;
                var shouldUseSoftLevelIncrease = false;

                // The F3 test comes first so that newer firmware uses the remote-mic rule and not
                // the F2 coil or loop rule; firmware below F2 never gets the increase.
                if (m_hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.F3))
                {
                    shouldUseSoftLevelIncrease = environment == MemoryEnvironment.RemoteMic ||
                                                 environment == MemoryEnvironment.RemoteMicBinaural ||
                                                 environment.IsReceiveStreamFromNonAcousticEnvironment();
                }
                else if (m_hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.F2))
                {
                    shouldUseSoftLevelIncrease = environment.IsCoilOrLoopEnvironment() || environment.IsReceiveStreamFromNonAcousticEnvironment();
                }

                if (shouldUseSoftLevelIncrease)
                {
                    // The 5 dB increase needs both the caller's flag and an input level that
                    // DetermineInputLevel classes as Average; otherwise the increase stays 0.
                    if (canSoftLevelBeRaisedBy5AndStayBelowModerateLevel && Corrections.DetermineInputLevel(inputLevel) == InputLevel.Average)
                    {
                        softLevelIncrease = 5;
                    }
                }

                // A flat curve of 0 or 5 dB on the third-octave frequencies; it is converted to
                // 100 Hz before being added to the 100 Hz spectrum.
                var softLevelIncreaseCurve = new Curve(threeRdOctavefrequencies);
                softLevelIncreaseCurve.SetAllTo(softLevelIncrease);
                var productType = m_hiaInstrument.Definition.AudiologyInstrumentConfig.ProductType;

                // The filter curve is returned on the third-octave frequencies, and
                // SpectralConvert below maps it onto the 100 Hz set.
                var nonAcoustic100HzCurve = data.GetNonAcousticInputFilterData(environment, productType, threeRdOctavefrequencies);
                var fixedCurve = new FixedFrequencySetCurve(nonAcoustic100HzCurve);
                var convertedToOneHundredHZ = new FixedFrequencySetCurve(Curve.SpectralConvert(nonAcoustic100HzCurve, oneHundredHzFrequencies));

                m_inputSpectrum100Hz.AddCurve(convertedToOneHundredHZ);
                m_inputSpectrum100Hz.AddCurve(new FixedFrequencySetCurve(Curve.SpectralConvert(softLevelIncreaseCurve, oneHundredHzFrequencies)));
                m_inputSpectrum3rdOctave.AddCurve(fixedCurve);
                m_inputSpectrum3rdOctave.AddCurve(new FixedFrequencySetCurve(softLevelIncreaseCurve));
            }
            else
            {
                var fittingMda = (IFittingMdaV1)m_hiaInstrument.FittingMDA;
                // The MLE correction is left out while the aid or user test mode is active or a
                // FOG50 calculation is running.
                if (!fittingMda.AidInTestMode && !fittingMda.UserTestMode && !(m_hiaInstrument).FOG50CalcInProgress)
                {   
                    // This is the same MLE computation as at the top, cached under its own key and
                    // cut to the 100 Hz frequencies.
                    var hats100HzCorrection = modelCalculation.GetAndCacheCorrectionCurve("mle100Hz", () => transformations.CorrectAudilogyCurveUsingMLE(audMetaData)).GetSubset(oneHundredHzFrequencies);
                    m_inputSpectrum100Hz.AddCurve(hats100HzCorrection);
                    m_inputSpectrum3rdOctave.AddCurve(hatsCorrection);
                }
            }

            // Calculate Direct Path Input
            m_inputDirectPath = new FixedFrequencySetCurve(m_inputSpectrum3rdOctave);
            // For an acoustic memory outside test modes, this undoes the MLE addition above and
            // leaves the unaided spectrum with any spatial offsets; in the other cases the MLE is
            // subtracted from an input that never had it added.
            m_inputDirectPath.SubtractCurve(hatsCorrection);
            inputStaticDescription = String.Format(CultureInfo.InvariantCulture, "{0} input", Corrections.DetermineInputLevel(m_inputLevel));
        }

        private static FittingFormula GetModeledFittingFormula(AudiologyMetadata audMetaData, IMemory memory)
        {
            // MECO2 is chosen only for a music MECO memory in the MusicAndSpeech environment;
            // every other memory uses the metadata formula.
            return memory.IsMusicMECOMemory() && memory.MemoryEnvironment == MemoryEnvironment.MusicAndSpeech ? FittingFormula.MECO2 : audMetaData.FittingFormula;
        }

        public void CalculateToInstrumentOutput(CurveCalculation outputCalculation, ModelCalculation modelCalculation, AudiologyMetadata metadata)
        {
            var engineeringInstrument = (EngineeringInstrument)m_hiaInstrument;
            // The auto-acc offset delegate is handed to the instrument before CalculateResponse
            // runs below.
            engineeringInstrument.GetAutoAccOffsets = modelCalculation.GetAutoAccOffsets;

            if(engineeringInstrument == null)
                throw new NullReferenceException("Casting the audiology instrument to an engineering instrument failed.");

            var model = engineeringInstrument.Model;

            // The first result stored is the 100 Hz input, and outputCalculation.GetResult() reads
            // it back as the model's input.
            outputCalculation.SetResult(new FixedFrequencySetCurveCalculation(m_inputSpectrum100Hz, inputStaticDescription, String.Format(CultureInfo.InvariantCulture, "{0} dB SPL {1}, {2}", m_inputLevel, modelCalculation.InputStimulus, AnalysisBandwidth.f100Hz)));

            if (CurveCalculation.TrackCalculations)
            {
                // The cache must be started before CalculateResponse so the model's intermediate
                // curves are captured, and it is stopped only after they are copied out below.
                model.ModelCurveCache.StartCache();
            }

            // The model's acoustic output is wrapped as a curve restricted to
            // modelCalculation.Frequencies.
            CurveCalculation outputResult = new FixedFrequencySetCurveCalculation(new FixedFrequencySetCurve(new Curve(model.CalculateResponse(ModelCalculationType.AcousticOutput, GetStimulusMode(modelCalculation.InputStimulus),
                modelCalculation.MemoryIndex, outputCalculation.GetResult(), m_inputLevel, modelCalculation.CacheEngineeringResult)), modelCalculation.Frequencies), "Calculate Engineering Model", string.Empty);

            if (CurveCalculation.TrackCalculations)
            {
                foreach (var curveInformation in model.ModelCurveCache.Curves)
                {
                    Curve curve = Curve.ConvertFromSortedList(curveInformation.Curve);
                    string units = curveInformation.Units;

                    // Units that have a bandwidth get it appended; units "dB" with ThirdOctave
                    // become "dB, ThirdOctave".
                    if (curveInformation.AnalysisBandwidth != AnalysisBandwidth.NotApplicable)
                    {
                        units = units + ", " + curveInformation.AnalysisBandwidth.ToString();
                    }

                    outputResult.TrackCalculation(new CurveCalculation(curve, curveInformation.Name, units));
                }

                model.ModelCurveCache.StopCache();
            }

            // The model output replaces the input spectrum as the current result.
            outputCalculation.SetResult(outputResult);

            if (modelCalculation.InputStimulus == InputStimulus.Speech)
            {
                // Only speech output receives the 100 Hz to third-octave conversion curve, added
                // onto the result; noise output is left in its model form.
                var conversionFilter =new FixedFrequencySetCurve(new TatraTransformations(_frequencySetProvider).Get100HzToThirdOctaveBandwidthConversionTransferFunction(),modelCalculation.Frequencies);
                outputCalculation.Add(new FixedFrequencySetCurveCalculation(conversionFilter, String.Format(CultureInfo.InvariantCulture, "{0} -> {1} Conversion", AnalysisBandwidth.f100Hz, AnalysisBandwidth.ThirdOctave), String.Empty));
            }
        }

        public FixedFrequencySetCurve GetInputForDirectPath(int[] frequencies)
        {
            // The frequencies argument is ignored, and the same curve built in the constructor is
            // returned on every call.
            return m_inputDirectPath;
        }

        public void InterpolateToAllFrequencies(CurveCalculation outputCalculation, int[] frequencies)
        {
            // do nothing for this calculation, since the model calculation can handle a specific frequency set.
        }

        public void ApplyDisplaySmoothing(CurveCalculation outputCalculation, ModelCalculation modelCalculation)
        {
            // The method leaves the result untouched when the calculation or the app setting
            // disables smoothing, or when reduced-point smoothing is in use.
            if (!modelCalculation.ApplyDisplaySmoothing || !SDKAppSettings.AudiologyApplyModelDisplaySmoothing || TatraModelAdaptor.UseReducedPointSmoothing)
            {
                return;
            }

            Curve curve = outputCalculation.GetResult();

            if (CurveCalculation.TrackCalculations)
            {
                // When tracking is on, the curve is cloned so that in-place smoothing does not
                // change the result already recorded.
                curve = curve.CloneCurve();
            }

            // Speech gets band-centre replacement, noise also gets time smoothing, and either may
            // add a third-octave moving average; any other stimulus leaves the list empty, but the
            // result is still re-set under the smoothing label.
            var smoothingMethods = new List<SmoothingMethod>();
            if (modelCalculation.InputStimulus == InputStimulus.Speech)
            {
                smoothingMethods.Clear();
                smoothingMethods.Add(SmoothingMethod.ReplaceBandCenters);
                if (TatraModelAdaptor.Use3rdOctaveSmoothing)
                {
                    smoothingMethods.Add(SmoothingMethod.ThirdOctaveMovingAverage);
                }
                // Smooth Curve
                CurveSmoother.SmoothCurve(curve, smoothingMethods);
            }
            else if (modelCalculation.InputStimulus == InputStimulus.Noise)
            {
                smoothingMethods.Clear();
                smoothingMethods.Add(SmoothingMethod.ReplaceBandCenters);
                smoothingMethods.Add(SmoothingMethod.Time);
                if (TatraModelAdaptor.Use3rdOctaveSmoothing)
                {
                    smoothingMethods.Add(SmoothingMethod.ThirdOctaveMovingAverage);
                }
                // Smooth curve
                CurveSmoother.SmoothCurve(curve, smoothingMethods);    
            }

            // Transfer Smoothed Values
            outputCalculation.SetResult(new FixedFrequencySetCurveCalculation(curve, "Apply Model Smoothing", String.Empty));
        }

        public void ApplyModelModifications(CurveCalculation outputCalculation, ModelCalculation modelCalculation, AudiologyMetadata metadata)
        {
            if (!modelCalculation.ApplyModelModification || !SDKAppSettings.AudiologyApplyDefinedModelModifications || TatraModelAdaptor.UseReducedPointSmoothing)
            {
                return;
            }

            // The offset depends on the instrument configuration and the ear hook, and it is
            // cached under "modelMod".
            var modelModification = modelCalculation.GetAndCacheCorrectionCurve("modelMod", () => new CurveData().GetModelModificationOffset(m_hiaInstrument.Definition.AudiologyInstrumentConfig, metadata.EarHook, modelCalculation.Frequencies));
            outputCalculation.Add(new FixedFrequencySetCurveCalculation(modelModification.GetSubset(modelCalculation.Frequencies), "Model Modification", String.Empty));
        }

        public CurveCalculation CreateInputCalculationForConversionToGain(ModelCalculation modelCalculation, AudiologyMetadata metadata)
        {
            // The result starts from the unaided third-octave input; only the 2cc coupler adds
            // further corrections.
            CurveCalculation result = new FixedFrequencySetCurveCalculation(m_inputSpectrum3rdOctave, "Unaided Input", AnalysisBandwidth.ThirdOctave.ToString());

            if (modelCalculation.Coupler == Coupler.TwoCC)
            {
                result.TrackCalculation(new FixedFrequencySetCurveCalculation(result.GetResult(), inputStaticDescription, String.Format(CultureInfo.InvariantCulture, "{0} dB SPL {1}, {2})", m_inputLevel, modelCalculation.InputStimulus, AnalysisBandwidth.ThirdOctave)));

                // REUG is added, and MLE is subtracted only for acoustic memories, which matches
                // the constructor adding MLE only on the acoustic path.
                var reugCurve = modelCalculation.GetAndCacheCorrectionCurve("reug", () => new TatraTransformations(_frequencySetProvider).CorrectAudilogyCurveUsingREUG(metadata));
                result.Add(new FixedFrequencySetCurveCalculation(reugCurve.GetSubset(modelCalculation.Frequencies), "REUG", String.Empty));
                if (!IsNonAcousticEnvironment(modelCalculation.MemoryIndex))
                {
                    var mleCurve = modelCalculation.GetAndCacheCorrectionCurve("mle", () => new TatraTransformations(_frequencySetProvider).CorrectAudilogyCurveUsingMLE(metadata));
                    result.Subtract(new FixedFrequencySetCurveCalculation(mleCurve.GetSubset(modelCalculation.Frequencies), "MLE", String.Empty));
                }
            }
            
            return result;
        }

        private bool IsNonAcousticEnvironment(int memoryIndex)
        {
            // The memory counts as non-acoustic only if the instrument supports non-acoustic
            // environments and the memory's environment is one.
            return m_hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.NonAcousticEnvironments) && m_hiaInstrument.GetMemory(memoryIndex).MemoryEnvironment.IsNonAcousticEnvironment();
        }

        private bool IsFromAcousticReceiveStreamEnvironment(int memoryIndex)
        {
            var memoryEnvironment = m_hiaInstrument.GetMemory(memoryIndex).MemoryEnvironment;

            // True only for the five stream-input environments listed.
            return memoryEnvironment == MemoryEnvironment.UniversalhdxNRStreamInput ||
                   memoryEnvironment == MemoryEnvironment.HdxNRStreamInput ||
                   memoryEnvironment == MemoryEnvironment.Mashona11Input ||
                   memoryEnvironment == MemoryEnvironment.MashonaS11Input ||
                   memoryEnvironment == MemoryEnvironment.Mashona418Input;
        }

        private static StimulisMode GetStimulusMode(InputStimulus inputStimulus)
        {
            // Noise maps to Broadband and Speech maps to Speech; any other stimulus throws, so
            // CalculateToInstrumentOutput cannot run for it.
            switch (inputStimulus)
            {
                case InputStimulus.Noise:
                    return StimulisMode.Broadband;
                    
                case InputStimulus.Speech:
                    return StimulisMode.Speech;
                    
                default:
                    throw new ArgumentException("Cannot convert InputStimulus to StimulisMode: " + inputStimulus);
            }
        }
    }
}
