/*
 * Supplies the audiology corrections, input spectra and DSL v5 tables for one product family.
 * Every frequency grid comes from the IFrequencySetProvider given to the constructor, and most
 * spectra come from a TatraCorrections built on that same provider. The real-ear path assembles
 * insert RECD, IDC, insert-to-mold, tubing, optional vent-out and model-error curves into one
 * named FixedFrequencySetCurveCalculation. That calculation is kept per instance in a dictionary,
 * so a repeat request returns the stored calculation. Sinusoid and speech targets are converted in
 * place by subtracting or adding band levels, and an application setting decides whether DSL v5
 * targets use their own speech spectrum.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology
{
    public class TatraTransformations : TransformationBase
    {
        private readonly double[] m_dsl5CompressionExpansionValues;
        private readonly int[] m_dsl5CompressionExpansionFrequencies;
        private readonly double[] m_dslChannelCrossOverFrequencies;
        private readonly TatraCorrections _tatraCorrections;
        /// <summary>
        /// Static, so all instances share one array, and GetTargetDisplayFrequencies returns it by
        /// reference rather than as a copy.
        /// </summary>
        private static readonly int[] m_targetDisplayFrequencies = { 250, 500, 1000, 1500, 2000, 3000, 4000, 5000, 6000 };

        /// <summary>
        /// Does not cache anything; the curve is always computed.
        /// </summary>
        private class DummyCorrectionCache : ICorrectionCache
        {
            /// <summary>
            /// Runs the supplied factory on every call and wraps its result. The Curve it returns
            /// must cast to SortedList&lt;int,double&gt;, or the cast throws InvalidCastException.
            /// </summary>
            public FixedFrequencySetCurve GetAndCacheCorrectionCurve(string correctionName,
                Func<Curve> getCurveIfNotAlreadyCached)
            {
                return new FixedFrequencySetCurve((SortedList<int,double>)getCurveIfNotAlreadyCached());
            }
        }
        /// <summary>
        /// CorrectAudilogyCurveUsingRECD passes this instance, so each correction curve is computed
        /// afresh and only the finished calculation is kept, in _recdCurveCache.
        /// </summary>
        private DummyCorrectionCache _dummyCorrectionCacheInstance = new DummyCorrectionCache();

        /// <summary>
        /// Keyed by the string built in GetRECD_HA_CurveCalculation. In this class entries are only
        /// added, never removed, for the life of the instance.
        /// </summary>
        private readonly Dictionary<string, FixedFrequencySetCurveCalculation> _recdCurveCache = new Dictionary<string, FixedFrequencySetCurveCalculation>();
        /// <summary>
        /// The obsolete attribute has error set to true, so any call fails to compile. This
        /// constructor passes null as the provider and leaves the DSL arrays and the corrections
        /// unset.
        /// </summary>
        [Obsolete("Use the constructor with the frequencySetProvider. This provider is part of the Model in the AudiologyInstrument", true)]
        public TatraTransformations():base(null)
        {
        }

        public TatraTransformations(IFrequencySetProvider frequencySetProvider) : base(frequencySetProvider)
        {
            // The three DSL tables each hold sixteen entries. The crossover frequencies start at
            // 250 Hz and step by 500 Hz.
            m_dsl5CompressionExpansionValues = new[] { 40.27, 48.67, 39.84, 34.18, 30.91, 27.09, 27.76, 24.34, 23.68, 23.22, 21.43, 20.75, 20.42, 22.50, 22.32, 20.16 };

            m_dsl5CompressionExpansionFrequencies = new[] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
            
            m_dslChannelCrossOverFrequencies = new[]
                                                                        {
                                                                            250.00, 750.00, 1250.00, 1750.00, 2250.00,
                                                                            2750.00, 3250.00, 3750.00,
                                                                            4250.00, 4750.00, 5250.00, 5750.00, 6250.00,
                                                                            6750.00, 7250.00, 7750.00
                                                                        };
            // Built on the same provider that is passed to the base constructor.
            _tatraCorrections = new TatraCorrections(frequencySetProvider);
        }

        public override Curve CreateHighResolutionCurveForCorrections()
        {
            return new Curve(FrequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies);
        }

        public override Curve CreateLowResolutionCurveForDisplay()
        {
            return new Curve(FrequencySetProvider.ModeledResponseFrequencies);
        }

        public override Curve CreateCurveForInput()
        {
            return new Curve(FrequencySetProvider.CurveFrequencies); 
        }

        public override int[] GetTargetDisplayFrequencies()
        {
            return m_targetDisplayFrequencies;
        }
        public override int[] GetDSL5CompressionExpansionFrequencies
        {
            get { return m_dsl5CompressionExpansionFrequencies; }
        }

        public override double[] GetDSLChannelCrossOverFrequencies
        {
            get { return m_dslChannelCrossOverFrequencies; }
        }
        public override double[] GetDSL5CompressionExpansionValues
        {
            get { return m_dsl5CompressionExpansionValues; }
        }

        public override Verification_Signal VerificationSignal
        {
            get { return Verification_Signal.SPEECH; }
        }
        public override Curve GetVentInData(AudiologyMetadata filter)
        {
            // A new CurveData is created for each call, and nothing is cached here.
            return new CurveData().GetVentInCurve(filter, FrequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies);
        }
        public override Curve CorrectAudilogyCurveUsingRECD(AudiologyMetadata config)
        {
            // Uses the dummy cache, includes vent-out data (noVentOutData is false) and works on
            // the audiometric third-octave grid, then reads the result of the assembled
            // calculation.
            return GetRECD_HA_CurveCalculation(config, _dummyCorrectionCacheInstance, false, FrequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies)
                .GetResult();
        }



        /// <summary>
        /// Builds or fetches the RECD_HA calculation. The key joins config.ToString(), the flag as
        /// True or False, the frequency count and the first and last frequencies. For example, a
        /// 17-point grid from 100 to 8000 Hz appends False17_100_8000 to the config text. An empty
        /// frequencies array throws at frequencies[0] before any lookup. correctionCache is
        /// consulted only when the key is missing, so for an existing key the cache passed in has
        /// no effect.
        /// </summary>
        public FixedFrequencySetCurveCalculation GetRECD_HA_CurveCalculation(AudiologyMetadata config, ICorrectionCache correctionCache, bool noVentOutData, int[] frequencies)
        {
            string key = config.ToString() + noVentOutData + frequencies.Length + "_" + frequencies[0] + "_" + 
                             frequencies[frequencies.Length - 1];
            
            if (!_recdCurveCache.ContainsKey(key))
            {
                // Saves the static tracking flag and forces it on while the calculation is built.
                // The finally block restores the saved value even when a curve lookup throws.
                var trackCalulations = CurveCalculation.TrackCalculations;
                CurveCalculation.TrackCalculations = true;
                try
                {
                    // Each correction is requested by name, and the lambda lets the cache decide
                    // whether to compute it. GetSubset then restricts the returned curve to the
                    // requested frequencies.
                    FixedFrequencySetCurve realearInsertCurve =
                                            correctionCache.GetAndCacheCorrectionCurve("insertRECD",
                                                                                       () =>
                                                                                       { return new CurveData().GetRECDInsertCurve(config, frequencies); })
                                                                                       .GetSubset(frequencies);

                    FixedFrequencySetCurve insertToMold = correctionCache.GetAndCacheCorrectionCurve("InsertToMold", () => { return new CurveData().GetInsertToMoldConstantCurve(config, frequencies); }).GetSubset(frequencies);
                    FixedFrequencySetCurve idcInsertCurve = correctionCache.GetAndCacheCorrectionCurve("idc", () => { return new CurveData().GetIDCCurve(config, frequencies); }).GetSubset(frequencies);

                    // The vent-out curve is fetched even when noVentOutData is true; the flag only
                    // decides further down whether it is added.
                    FixedFrequencySetCurve ventOutCurve = correctionCache.GetAndCacheCorrectionCurve("ventOut", () => { return new CurveData().GetVentOutCurve(config, frequencies); }).GetSubset(frequencies);
                    FixedFrequencySetCurve tubeCurve = correctionCache.GetAndCacheCorrectionCurve("tubing", () => { return new CurveData().GetTube(config, frequencies); }).GetSubset(frequencies);

                    // The insert RECD becomes the result term. The other parts are added after it
                    // in this order: IDC, insert-to-mold, tubing, vent-out, then any model error.
                    FixedFrequencySetCurveCalculation recd = new FixedFrequencySetCurveCalculation(new Curve(frequencies), "RECD_HA", string.Empty);
                    recd.SetResult(new FixedFrequencySetCurveCalculation(realearInsertCurve, "Insert RECD", string.Empty));

                    recd.Add(new FixedFrequencySetCurveCalculation(idcInsertCurve, "IDC", string.Empty));
                    recd.Add(new FixedFrequencySetCurveCalculation(insertToMold, "InsertToMold", string.Empty));
                    recd.Add(new FixedFrequencySetCurveCalculation(tubeCurve, "Tubing", string.Empty));

                    if (!noVentOutData)
                        recd.Add(new FixedFrequencySetCurveCalculation(ventOutCurve, "Vent Out", string.Empty));

                    // The ARE model error is used only when RecdType is ARE and the error curve is
                    // set. It is copied onto the requested grid with log10 interpolation.
                    if (config.RecdType == Recd_Type.ARE && config.AdvancedRealEarModelError != null)
                    {
                        Curve simpleOldCurve = new Curve(frequencies);
                        simpleOldCurve.Copy(config.AdvancedRealEarModelError, InterpolationType.UseLog10Interpolation);
                        recd.Add(new FixedFrequencySetCurveCalculation(simpleOldCurve, "ARE Model Error", string.Empty));
                    }

                    // The AutoREM error is converted spectrally instead, and is extended linearly
                    // beyond its own frequency range.
                    if (config.RecdType == Recd_Type.AutoREM && config.AutoRealEarModelError != null)
                    {
                        Curve simpleOldCurve = Curve.SpectralConvert(config.AutoRealEarModelError, frequencies, ExtensionMethod.LINEAR_EXTEND);
                        recd.Add(new FixedFrequencySetCurveCalculation(simpleOldCurve, "Auto Real Ear Model Error", string.Empty));
                    }

                    // Stored only after every part has been built, so a throw leaves no entry for
                    // the key.
                    _recdCurveCache.Add(key, recd);
                }
                finally
                {
                    CurveCalculation.TrackCalculations = trackCalulations;                    
                }
            }
            return _recdCurveCache[key];
        }

        public override Curve CorrectAudilogyCurveUsingREUG(AudiologyMetadata config)
        {
            return new CurveData().GetREUGCurve(config, FrequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies);
        }

        public override Curve CorrectAudilogyCurveUsingMLE(AudiologyMetadata config)
        {
            return new CurveData().GetConsolidatedMLECurve(config, FrequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies);
        }

        /// <summary>
        /// Converts sinusoid targets into speech targets by subtracting the narrow band
        /// speech spectrum curve.
        /// </summary>
        /// <param name="curve">Corrected targets for speech in sinusoid that need to be converted to speech
        /// interpretable targets to be applied as gain at the channels.</param>
        /// <returns>The converted curve.</returns>
        public override Curve ConvertLinearTargetInSinusoidToSpeech(Curve curve)
        {
            Curve speechNormalized = _tatraCorrections.GetSpeechNarrowBand();
            foreach (int key in curve)
            {
                // Frequencies missing from the narrow-band curve, and values of exactly -32767,
                // are left unchanged.
                if (speechNormalized.ContainsKey(key) && curve[key] != -32767d)
                {
                    curve[key] -= speechNormalized[key];
                }
            }
            // Returns the same instance that was passed in, now changed in place.
            return curve;
        }

        /// <summary>
        /// Lowers each target by the gap between the input level and the speech LTASS band, divided
        /// by that band's compression ratio. Example: inputLevel 65, LTASS 55 at 1000 Hz and ratio
        /// 2 give (65−55)/2 = 5, so the 1000 Hz target drops by 5. Only keys of compressionRatios
        /// are changed. Each of those keys is read from the curve being converted, so a key missing
        /// there throws KeyNotFoundException.
        /// </summary>
        public void ConvertCompressionTargetInSinusoidToSpeech(SortedList<int, double> curveToConvertFromSinusoid, IDictionary<int, double> compressionRatios, int inputLevel)
        {
            Curve inputOfSinusoidToRMSOfSpeech = _tatraCorrections.GetSpeechLTASSInThirdOctaves(inputLevel);

            foreach (int key in compressionRatios.Keys)
            {
                if (compressionRatios.ContainsKey(key))
                {
                    curveToConvertFromSinusoid[key] = curveToConvertFromSinusoid[key] - (inputLevel - inputOfSinusoidToRMSOfSpeech[key]) / compressionRatios[key];
                }
            }   
        }

        /// <summary>
        /// Undoes the method above by adding (inputLevel − LTASS) / ratio back, so the same example
        /// raises 1000 Hz by 5. Here every key of the curve is converted, so each key needs a
        /// ratio.
        /// </summary>
        public void ConvertCompressionSpeechCurveToSinusoid(SortedList<int, double> curveToConvertFromSpeech, IDictionary<int, double> compressionRatios, int inputLevel)
        {
            Curve inputOfSinusoidToRMSOfSpeech = _tatraCorrections.GetSpeechLTASSInThirdOctaves(inputLevel);
            // ToArray takes a snapshot of the keys before the loop reassigns values.
            foreach (int key in curveToConvertFromSpeech.Keys.ToArray())
            {
                curveToConvertFromSpeech[key] = curveToConvertFromSpeech[key]+(inputLevel - inputOfSinusoidToRMSOfSpeech[key]) / compressionRatios[key];
            }
        }

        /// <summary>
        /// Returns the curve unchanged.
        /// </summary>
        /// <param name="curve">Curve is returned as inputted.</param>
        /// <returns>Curve is returned as inputted.</returns>
        public override Curve InterpolateLinearTarget(Curve curve)
        {
            return curve;
        }

        public override void InterpolateMissing(Curve curve)
        {
            curve.InterpolateMissingUsingLog10();
        }

        public Curve Get100HzToThirdOctaveBandwidthConversionTransferFunction()
        {
            // Static on TatraCorrections, so the result does not depend on this instance's
            // provider.
            return TatraCorrections.Get100HzToThirdOctaveBandwidthConversionTransferFunction();
        }

        public Curve GetBroadbandInput100Hz(int overallInputLevel, FittingFormula fittingFormula)
        {
            // Music fitting uses the music spectrum. Any other formula falls through to the speech
            // spectrum on the 100 Hz grid.
            if (fittingFormula == FittingFormula.MusicZenrovio)
            {
                return _tatraCorrections.MusicSpectrumHundredHz(overallInputLevel, FrequencySetProvider);
            }
            return GetSpeechInput100Hz(overallInputLevel, fittingFormula);
        }

        public Curve GetSpeechInput100Hz(int overallInputLevel, FittingFormula fittingFormula)
        {
            var formulaToUse = FittingFormula.Undefined;
            // The formula reaches TatraCorrections only for DSL v5 with the setting on; in every
            // other case it is passed as Undefined.
            if (fittingFormula == FittingFormula.Dslio5Rule && UseDSLv5SpeechForTargets())
            {
                formulaToUse = FittingFormula.Dslio5Rule;
            }

            return _tatraCorrections.SpeechSpectrumHundredHzSpecificOverallInput(InputStimuliSpectrumType.Bryne, overallInputLevel, formulaToUse, FrequencySetProvider);
        }

        public Curve GetBroadbandInput3rdOctave(int overallInputLevel, FittingFormula fittingFormula)
        {
            if (fittingFormula == FittingFormula.MusicZenrovio)
            {
                return _tatraCorrections.MusicSpectrumInThirdOctaves(overallInputLevel, FrequencySetProvider);
            }
            // Non-music formulas get the third-octave LTASS derived from the 100 Hz spectrum.
            // Unlike GetSpeechInput3rdOctave, the formula does not select a DSL v5 spectrum here.
            return _tatraCorrections.GetLTASSIn3rdOctaveFrom100Hz(overallInputLevel,FrequencySetProvider);
        }

        public Curve GetSpeechInput3rdOctave(int overallInputLevel, FittingFormula fittingFormula)
        {
            Curve speech;
            // Both spectra are taken at 70 and then shifted, so an overall input of 55 adds −15 to
            // every band. The LTASS is cloned first so the shift does not change the curve
            // TatraCorrections returned.
            if (fittingFormula == FittingFormula.Dslio5Rule && UseDSLv5SpeechForTargets())
            {
                speech = _tatraCorrections.GetSpeechForDSL5(70);
                
            }
            else
            {
                speech = _tatraCorrections.GetSpeechLTASSInThirdOctaves(70).CloneCurve();
            }

            speech.AddCurve(overallInputLevel - 70);
            return speech;
        }

        private static bool UseDSLv5SpeechForTargets()
        {
            bool speechForTargets;
            // TryParse accepts True or False in any letter case. A missing or unparsable setting
            // reads as false.
            if (!Boolean.TryParse(ConfigurationManager.AppSettings["UseDSL5DefaultSpeechForTargets"], out speechForTargets))
            {
                speechForTargets = false;
            }
            return speechForTargets;
        }

        public Curve GetEnvironmentalDetectionDefaultNoiseSpectrum(double offset = 0)
        {
            return GetFullFrequencyCurve(_tatraCorrections.GetDefaultNoiseInputSpectrum(), offset);
        }

        public Curve GetEnvironmentalDetectionWindNoiseDirectionalSpectrum(double offset = 0)
        {
            return GetFullFrequencyCurve(_tatraCorrections.GetDirectionalWindNoiseNoiseInputSpectrum(), offset);
        }

        public Curve GetDTMFInputSpectrum()
        {
            // The DTMF input reuses the default noise spectrum, raised by 3.
            return GetFullFrequencyCurve(_tatraCorrections.GetDefaultNoiseInputSpectrum(), 3);
        }

        /// <summary>
        /// Converts inputCurve from its own frequencies onto the provider's CurveFrequencies,
        /// extending linearly below and above its range. It then adds offset to every point, so an
        /// offset of 0 leaves the converted levels as they are.
        /// </summary>
        private Curve GetFullFrequencyCurve(Curve inputCurve, double offset)
        {
            int[] frequencies = FrequencySetProvider.CurveFrequencies;
            Curve result = new Curve(frequencies,
             Zenrovio.Framework.SpectralConverter.
             ConvertFrequencySet(inputCurve.Keys.ToArray(), inputCurve.Values.ToArray(),
            frequencies, ExtensionMethod.LINEAR_EXTEND, ExtensionMethod.LINEAR_EXTEND));

            result.AddCurve(offset);
            return result;
        }
    }
}
