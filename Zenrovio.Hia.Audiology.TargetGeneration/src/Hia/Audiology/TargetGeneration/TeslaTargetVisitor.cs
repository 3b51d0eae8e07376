/*
 * Builds hearing-aid fitting targets for one device platform and turns stored targets into the
 * curves shown to the user. Each GenerateTarget overload takes one fitting-rule type and runs that
 * rule's formula engine: the NAL wrappers, the DSL wrapper, the Ototronix library,
 * MedtronicFittingFormula, the music generator or a managed linear formula. It writes
 * per-input-level curves into the rule's TargetData and sets flags that describe them.
 * GetDisplayCurves later reads those stored curves and runs them through a fixed pipeline:
 * insertion gain, vent-interaction shaping, speech-to-sinusoid conversion, limiting and
 * gain-to-output conversion. All steps share the transformations, corrections and frequency-set
 * provider built in the constructor. Most steps record their intermediate curves in the shared
 * TargetGenerationLog.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Medtronic.TargetGeneration;
using DSLIOWrapper;
using OtotronixWrapper;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Nl1Wrapper;
using Zenrovio.Hia.Audiology.NL2Wrapper;
using Corrections = Zenrovio.Hia.Audiology.Corrections;
using Nl2Wrapper = Zenrovio.Hia.Audiology.NL2Wrapper;
namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// The IFittingRuleGeneration interface is an interface to all fitting rules using the visitor patter.
    /// This means that each of the classes of fitting rules needs to have a visit method.
    /// This visit method is invoked when the TargetGenerator is told to update the target data.
    /// The fitting rules only need to contain the data that they use to do the generation of a target.
    /// </summary>
    internal class TeslaTargetVisitor : IFittingRuleGeneration
    {
        #region Tesla Target Class Constants

        /// <summary>
        /// Above this level, AdditionalNalNonLinearZenrovioCorrections leaves the gain unchanged.
        /// </summary>
        private const int HIGHEST_SUPPORTED_INPUT_LEVEL = 95;
        /// <summary>
        /// Built from the same frequency-set provider as TatraCorrections. It is exposed as
        /// Transformations and supplies the broadband third-octave speech input spectra and the
        /// RECD corrections used throughout the pipeline.
        /// </summary>
        private readonly TatraTransformations _TatraTransformations;
        private readonly IFrequencySetProvider _frequencySetProvider;
        /// <summary>
        /// Supplies the speech long-term spectrum in third octaves for a given level. The DSL loop,
        /// the Intellifit and MaxAI output conversions and the speech-to-sinusoid step all read it.
        /// </summary>
        protected readonly TatraCorrections TatraCorrections;

        /// <summary>
        /// Passed with CHANNELS to the bandwidth-correction setup of both native NAL modules:
        /// SetBandWidthCorrections for NL1 and setBWC for NL2.
        /// </summary>
        private readonly double[] CHANNEL_XOVERS = {1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1}; // size 19

        /// <summary>
        /// Every native NAL call in this class is made for a single channel, so the per-channel
        /// arrays passed alongside stay at this size or are ignored beyond it.
        /// </summary>
        private const int CHANNELS = 1;
        /// <summary>
        /// SOFT, AVERAGE and LOUD index the display-curve arrays in the vent-interaction code.
        /// ModifyTargetsToMinimizeVentInteraction also uses them to index an array it builds in
        /// soft, average, loud order, so they must equal 0, 1 and 2 respectively.
        /// </summary>
        private readonly int SOFT = Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX;
        private readonly int AVERAGE = Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX;
        private readonly int LOUD = Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX;
        /// <summary>
        /// Used as the input level (dB) that labels the soft Intellifit and MaxAI curves and every
        /// linear-formula curve. It also selects the speech spectrum added to the soft Ototronix
        /// gains.
        /// </summary>
        private const int WBCT = 50;

        /// <summary>
        /// Counts the soft, average and loud curves converted to 2cc gain during vent-interaction
        /// shaping. The maximum-output curve is left out.
        /// </summary>
        private const int NUMBER_OF_NON_MAX_OUTPUT_TARGETS = 3;
        /// <summary>
        /// Records are kept only after StartLog runs in the constructor. Callers read them through
        /// the TargetGenerationLog property.
        /// </summary>
        private readonly TargetGenerationLog _targetGenerationLog = new TargetGenerationLog();
        /// <summary>
        /// Serves as the width of the vent interaction zone in dB. Because its value is 10, it also
        /// acts as the base and scale in the dB-to-power conversions: 10^(x/10) and 10*log10.
        /// </summary>
        private const double _interactionZoneWidth_dB = 10;
        /// <summary>
        /// Compared with audiogram thresholds at 500, 1000, 2000 and 4000 Hz in
        /// IsAudiogramThresholdValidForMinimizeVentInteraction. It is not used as a slope anywhere
        /// in this class.
        /// </summary>
        private const double _interactionZoneSlope = 20;
        /// <summary>
        /// Shared by all instances. OutputDebugData writes only when this switch's level is exactly
        /// Info.
        /// </summary>
        private static readonly TraceSwitch _targetGenerationSwitch = new TraceSwitch("TargetGeneration", "Target information");
        public TargetGenerationLog TargetGenerationLog => _targetGenerationLog;

        #endregion constants

        #region Transformation property of Fitting Rule System

        /// <summary>
        /// Returns the same TatraTransformations instance each time. The DSL setup, the NAL RECD
        /// lookup and GetRECD_HA all read from it.
        /// </summary>
        public TransformationBase Transformations => _TatraTransformations;

        #endregion Transformation

        #region Constructors

        /// <summary>
        /// Both helper objects and the stored provider share one IFrequencySetProvider, so every
        /// frequency set used below comes from that single source. Logging is off unless
        /// enableLogging is true.
        /// </summary>
        public TeslaTargetVisitor(IFrequencySetProvider frequencySetProvider, bool enableLogging = false)
        {
            _TatraTransformations = new TatraTransformations(frequencySetProvider);
            TatraCorrections = new TatraCorrections(frequencySetProvider);
            _frequencySetProvider = frequencySetProvider;

            if (enableLogging)
            {
                _targetGenerationLog.StartLog();
            }
        }

        #endregion constructors

        #region Methods for visiting each rule which will return their respective target beings TeslaTargetVisitor is the class for Tesla

        /// <summary>
        /// Target generation for Elroto 1:1 formula is not supported on Tesla.
        /// </summary> 
        public virtual void GenerateTarget(ElrotoNonLinearRule elroto)
        {
            // Declared virtual so a derived visitor can supply this rule. This class itself always
            // throws.
            throw new NotImplementedException("TatraTargetVisitor does not support the ElrotoNonLinearRule FittingRule");
        }

        /// <summary>
        /// The Music rule generates a target using this method.
        /// </summary> 
        public void GenerateTarget(MusicZenrovioRule musicRule)
        {
            // Setup native target inputs
            musicRule.TargetInputs.NativeInputStimulus = InputStimulus.Sinusoid;
            // Marking the native curves as sinusoid gains makes
            // ConvertCurvesToREIGAndPerformPostProcessing skip its REUG and input subtraction for
            // music targets.
            musicRule.TargetInputs.NativeTargetMode = TargetMode.Gain;

            // Spectrally convert the audiogram to the audiology frequencies
            int[] audiologyFrequencies = {250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000};
            // The audiogram is cloned so the spectral conversion to the ten audiometric
            // frequencies leaves the rule's stored audiogram untouched.
            Curve htl = musicRule.TargetInputs.Audiogram.CloneCurve();
            htl = Curve.SpectralConvert(htl, audiologyFrequencies, ExtensionMethod.UnalteredOriginalExtended);

            // Get Music target
            MusicZenrovioTargetGenerator ig = new MusicZenrovioTargetGenerator();
            // The generator receives the converted thresholds and the shared frequency-set
            // provider. GetIGCurves then returns one curve per dictionary key for this rule's
            // metadata.
            MusicZenrovioTarget output = ig.GetMusicTarget(htl, _frequencySetProvider);

            // Iterate all available input levels
            Dictionary<int, Curve> targetByLevel = output.GetIGCurves(musicRule.GetAudiologyMetadata());

            // Three gain curves and three matching input curves are assembled point by point. Each
            // dictionary entry adds one point to each, keyed by that entry's key.
            Curve softCurve = new Curve();
            Curve averageCurve = new Curve();
            Curve loudCurve = new Curve();
            Curve softInputCurve = new Curve();
            Curve averageInputCurve = new Curve();
            Curve loudInputCurve = new Curve();

            // Each inner curve must hold at least four points. Position 2 gives the soft value,
            // position 3 gives the loud value, and average is their mean. For example, 20 and 10
            // give 15. The inputs are taken the same way from the inner curve's keys.
            foreach (KeyValuePair<int, Curve> curveByLevel in targetByLevel)
            {
                int inputLevel = curveByLevel.Key;
                IList<double> calc = curveByLevel.Value.Values;
                softCurve.Add(inputLevel, calc[2]);
                averageCurve.Add(inputLevel, (calc[2] + calc[3])/2D);
                loudCurve.Add(inputLevel, calc[3]);
                softInputCurve.Add(inputLevel, curveByLevel.Value.Keys[2]);
                loudInputCurve.Add(inputLevel, curveByLevel.Value.Keys[3]);
                averageInputCurve.Add(inputLevel, (curveByLevel.Value.Keys[2] + curveByLevel.Value.Keys[3])/2D);
            }
            // ConstantInput carries the rule's nominal level. Inputs carries the per-point input
            // levels collected above; later pipeline steps read them.
            softCurve.ConstantInput = musicRule.TargetInputs.SoftLevel;
            softCurve.Inputs = softInputCurve;
            averageCurve.ConstantInput = musicRule.TargetInputs.AverageLevel;
            averageCurve.Inputs = averageInputCurve;
            loudCurve.ConstantInput = musicRule.TargetInputs.LoudLevel;
            loudCurve.Inputs = loudInputCurve;
            // The frequency set is captured before offsets are added, so each offset curve can be
            // converted back onto exactly these keys.
            int[] originalMusicFrequencySet = softCurve.Keys.ToArray();
            // MusicTargetOffset computes m*gain+b per key, clamped to between -10 and 10 dB. The
            // cast truncates the level to int for the table lookup.
            Curve softOffset = MusicTargetOffset(musicRule, (int)softCurve.ConstantInput, softCurve);
            softOffset = Curve.SpectralConvert(softOffset, originalMusicFrequencySet, ExtensionMethod.UnalteredOriginalExtended);
            softCurve = softCurve.AddCurve(softOffset);
            Curve averageOffset = MusicTargetOffset(musicRule, (int)averageCurve.ConstantInput, averageCurve);
            averageOffset = Curve.SpectralConvert(averageOffset, originalMusicFrequencySet, ExtensionMethod.UnalteredOriginalExtended);
            averageCurve = averageCurve.AddCurve(averageOffset);
            Curve loudOffset = MusicTargetOffset(musicRule, (int)loudCurve.ConstantInput, loudCurve);
            loudOffset = Curve.SpectralConvert(loudOffset, originalMusicFrequencySet, ExtensionMethod.UnalteredOriginalExtended);
            loudCurve = loudCurve.AddCurve(loudOffset);
            // Curves go into the fixed soft, average and loud slots, whatever the rule's
            // InputLevels list holds.
            musicRule.TargetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX, softCurve);
            musicRule.TargetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX, averageCurve);
            musicRule.TargetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX, loudCurve);
            // These flags tell later consumers that the curves can be interpolated between levels,
            // are level-specific and nonlinear, and are not capped by upper limits.
            musicRule.TargetData.CanInterpolate = true;
            musicRule.TargetData.EnforceUpperLimits = false;
            musicRule.TargetData.IsInputLevelSpecific = true;
            musicRule.TargetData.IsLinear = false;
            // Music targets are logged only after offsets are applied, so the log shows the final
            // native curves.
            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.MusicNativeTarget, musicRule.TargetInputs.SoftLevel, softCurve);
            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.MusicNativeTarget, musicRule.TargetInputs.AverageLevel, averageCurve);
            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.MusicNativeTarget, musicRule.TargetInputs.LoudLevel, loudCurve);
        }

        /// <summary>
        /// The DSL 5 rule generates a target using this method
        /// </summary> 
        public void GenerateTarget(Dslio5Rule dsl5Rule)
        {
            #region null checks

            // Both TargetInputs and TargetData are read below, so the method fails early with
            // AudiologyException instead of a null reference.
            if (dsl5Rule.TargetInputs == null)
            {
                throw new AudiologyException("Target inputs should not be null");
            }

            if (dsl5Rule.TargetData == null)
            {
                throw new AudiologyException("Target data should not be null");
            }

            #endregion

            // Output mode means the stored curves are hearing-aid output levels.
            // ConvertCurvesToREIGAndPerformPostProcessing subtracts REUG and the speech input from
            // them to get insertion gain.
            dsl5Rule.TargetInputs.NativeInputStimulus = InputStimulus.Sinusoid;
            dsl5Rule.TargetInputs.NativeTargetMode = TargetMode.Output;

            // The wrapper instance comes from the inputs and is configured by the rule before any
            // target is calculated.
            DslioMain dsIoMain = dsl5Rule.TargetInputs.DSLv5Wrapper;
            dsl5Rule.SetDSLInputData(dsIoMain, Transformations);

            // index counts stored curves in InputLevels order. With fewer than two valid audiogram
            // points no curves are stored, yet the flags below are still set.
            int index = 0;
            if (dsl5Rule.TargetInputs.Audiogram.CountOfValid >= 2)
            {
                // This variable carries over between iterations. The branch for levels above 80
                // builds on the curve from the previous level, so a level at or below 80 must come
                // before any level above it.
                Curve originalDSLTargetCurve = null;
                // The app setting "true" (any case) uses the default DSL speech. Any other value
                // uses the Zenrovio LTASS. If the setting is absent, the input's current choice is
                // kept.
                string configurationDSL5DefaultSpeechTargets = ConfigurationManager.AppSettings["UseDSL5DefaultSpeechForTargets"];

                if (configurationDSL5DefaultSpeechTargets != null)
                {
                    if (configurationDSL5DefaultSpeechTargets.ToLower(CultureInfo.InvariantCulture) == "true")
                    {
                        dsl5Rule.TargetInputs.UseZenrovioLTASS = false;
                    }
                    else
                    {
                        dsl5Rule.TargetInputs.UseZenrovioLTASS = true;
                    }
                }

                // The speech-spectrum choice must reach the wrapper before the first
                // CalculateTarget call in the loop.
                dsIoMain.SetZenrovioLTASS(dsl5Rule.TargetInputs.UseZenrovioLTASS);

                // Initial target let DSL generate the target. if our input is above 80 then calculate 
                // it at 80 and extrapolate the rest manually.
                foreach (int inputLevel in dsl5Rule.TargetInputs.InputLevels)
                {
                    // For levels up to 80, the speech spectrum for that exact level is set first.
                    // The wrapper's target at that level is then taken directly.
                    if (inputLevel <= 80)
                    {
                        dsIoMain.SetSpeechInputLTASS(TatraCorrections.GetSpeechLTASSInThirdOctaves(inputLevel));
                        originalDSLTargetCurve = Curve.ConvertFromSortedList(dsIoMain.CalculateTarget(inputLevel));
                    }
                    else
                    {
                        // The return value is ignored. This call only prepares the wrapper so
                        // GetRawCompressionThresholds reflects a calculation at 80.
                        dsIoMain.CalculateTarget(80);
                        // This curve supplies both the frequency keys of the extrapolated target
                        // and the per-key divisor used below.
                        Curve calculateSofterThanDSLMaxLevelCurve = Curve.ConvertFromSortedList(dsIoMain.GetRawCompressionThresholds());

                        // Make sure the previous target holds every compression threshold frequency before extrapolating.
                        foreach(int i in calculateSofterThanDSLMaxLevelCurve)
                        {
                            // Missing keys are added as invalid so the indexer below finds every
                            // compression-threshold frequency. Those points stay invalid until
                            // interpolation.
                            if (!originalDSLTargetCurve.ContainsKey(i))
                            {
                                originalDSLTargetCurve.Add(i, Curve.InvalidValue);
                            }
                        }
                        Curve extrapolatedCurve = new Curve(calculateSofterThanDSLMaxLevelCurve.Keys.ToArray());
                        // The extra gain per key is (loud level minus average level) divided by
                        // the compression-threshold curve's value at that key. For example, loud
                        // 80, average 65 and a value of 3 give 15/3 = 5 dB above the previous
                        // target.
                        int delta = dsl5Rule.TargetInputs.LoudLevel - dsl5Rule.TargetInputs.AverageLevel;
                        foreach (int key in calculateSofterThanDSLMaxLevelCurve)
                        {
                            // Invalid points pass through as invalid. InteroplateMissing then
                            // fills them from their valid neighbours.
                            extrapolatedCurve[key] = originalDSLTargetCurve[key] == Curve.InvalidValue
                                ? Curve.InvalidValue
                                : originalDSLTargetCurve[key] + (delta / calculateSofterThanDSLMaxLevelCurve[key]);
                        }
                        extrapolatedCurve.InteroplateMissing();
                        originalDSLTargetCurve = extrapolatedCurve;
                    }
                    // Every point is labelled with the level, both as the constant input and as
                    // the per-frequency input curve.
                    originalDSLTargetCurve.ConstantInput = inputLevel;
                    originalDSLTargetCurve.Inputs.SetAllTo(inputLevel);
                    // Style corrections run before CheckForInvalidDSL5Levels, so the check sees
                    // corrected values.
                    dsl5Rule.ApplyStyleCorrections(originalDSLTargetCurve, dsl5Rule.TargetInputs.Style);
                    Dslio5Rule.CheckForInvalidDSL5Levels(originalDSLTargetCurve);
                    // add thirds band to print file
                    originalDSLTargetCurve.Add(100, Curve.InvalidValue);
                    // Invalid points are added at the low third-octave bands and at 10000 Hz.
                    // InterpolateMissingUsingLog10 then fills them, so stored DSL curves span a
                    // wider range than the wrapper returned.
                    originalDSLTargetCurve.Add(125, Curve.InvalidValue);
                    originalDSLTargetCurve.Add(160, Curve.InvalidValue);
                    originalDSLTargetCurve.Add(10000, Curve.InvalidValue);
                    originalDSLTargetCurve.InterpolateMissingUsingLog10();
                    // Curves are stored at consecutive indexes in InputLevels order, not through
                    // InputLevelToTargetCurveIndex.
                    dsl5Rule.TargetData.SetTargetCurve(index, originalDSLTargetCurve);
                    index++;
                }
            }
            // These flags describe nonlinear, level-specific output targets that can be
            // interpolated between levels.
            dsl5Rule.TargetData.CanInterpolate = true;
            dsl5Rule.TargetData.EnforceUpperLimits = false;
            dsl5Rule.TargetData.IsInputLevelSpecific = true;
            dsl5Rule.TargetData.IsLinear = false;
        }

        /// <summary>
        /// The NAL Nonlinear rule generates a target using this method.
        /// </summary> 
        public void GenerateTarget(NALNonLinearRule nalNonLinear)
        {
            // Upper-limit enforcement is switched off before generation and set off again at the
            // end.
            nalNonLinear.TargetData.EnforceUpperLimits = false;

            #region Set the Target Inputs

            // Gain mode tells the display pipeline that these curves are already insertion gain.
            nalNonLinear.TargetInputs.NativeInputStimulus = InputStimulus.Sinusoid;
            nalNonLinear.TargetInputs.NativeTargetMode = TargetMode.Gain;
            if (nalNonLinear == null)
            {
                throw new AudiologyException("Target is not ready for generation, No fitting rule found (This is really bad)");
            }

            if (nalNonLinear.TargetInputs == null)
            {
                throw new AudiologyException("Target is not ready for generation, No input data found");
            }

            if (nalNonLinear.TargetData == null)
            {
                throw new AudiologyException("Target is not ready for generation, No target data found");
            }
            #endregion

            // Both ears' audiograms are cloned and gap-filled on a log-frequency scale, so the
            // third-octave copy below has a value wherever interpolation can reach.
            Curve htl = nalNonLinear.TargetInputs.Audiogram.CloneCurve();
            htl.InterpolateMissingUsingLog10();
            Curve otherSideAudiogram = nalNonLinear.TargetInputs.OtherSideAudiogram.CloneCurve();
            otherSideAudiogram.InterpolateMissingUsingLog10();

			// Stage our NAL arrays
			Curve htlThirds = new Curve(Constants.NALFrequencies);
            // The thresholds are copied onto the NAL frequency grid by index. The other ear's
            // curve follows the same steps so both arrays line up.
            htlThirds.CopyNalThirdOctaveByIndex(htl);
            Curve otherSideHtlThirds = new Curve(Constants.NALFrequencies);
            otherSideHtlThirds.CopyNalThirdOctaveByIndex(otherSideAudiogram);
            // The bone-conduction array is built from a clone of the air thresholds, so this NL1
            // call always gets identical air and bone values.
            Curve cfx = htlThirds.CloneCurve();
            // The native interface takes integers, so thresholds are truncated. For example, 42.7
            // becomes 42.
            int[] ac = htlThirds.Values.Select(x => (int) x).ToArray();
            int[] oac = otherSideHtlThirds.Values.Select(x => (int) x).ToArray();
            int[] bc = cfx.Values.Select(x => (int) x).ToArray();

            // The REUG array is sized to the third-octave grid and filled natively from the
            // birth-date value, directionality and microphone location.
            double[] reugArr = new double[Constants.NALThirdOctaveFrequencies.Length];
            NalNonLinear.SetREUG(reugArr, CHANNELS,
                                 Corrections.GetNALBirthDate(nalNonLinear.TargetInputs.BirthDate),
                                 (int)nalNonLinear.TargetInputs.Directionality,
                                 (int)nalNonLinear.TargetInputs.MicLocation);

            // A zero-filled array is passed for REDD.
            NalNonLinear.SetREDD(new double[Constants.NALThirdOctaveFrequencies.Length]);

            // The RECD comes from this visitor's transformations for the rule's metadata and is
            // interpolated onto the third-octave grid before it reaches the native module.
            Curve recdCurve = Transformations.CorrectAudilogyCurveUsingRECD(nalNonLinear.GetAudiologyMetadata());
            
            NalNonLinear.SetRECD(recdCurve.GetValuesForFrequencySetInterpolated(Constants.NALThirdOctaveFrequencies));

            // All native setup calls run once, before the level loop, because RealEarInsertionGain
            // reads the state they leave behind.
            NalNonLinear.SetBandWidthCorrections(CHANNELS, CHANNEL_XOVERS, nalNonLinear.TargetInputs.WideBandCompressionThreshold);

            int index = 0; 

            // Each input level produces one curve, stored at the next consecutive index.
            foreach (int inputLevel in nalNonLinear.TargetInputs.InputLevels)
            {
                // boundary conditions for final answer 
                double[] speechGain = new double[Constants.NALThirdOctaveFrequencies.Length];
                // The array is pre-filled with InvalidValue through a closure counter, so any band
                // the native call does not write stays invalid.
                int j = 0;
                Array.ForEach(speechGain, r => speechGain[j++] = Curve.InvalidValue);

                // The native call writes gains into speechGain using the truncated air, bone and
                // other-ear thresholds, the level, limiting, one channel, directionality and
                // microphone location.
                NalNonLinear.RealEarInsertionGain(speechGain, ac, bc, inputLevel, (int)nalNonLinear.TargetInputs.Limiting, CHANNELS,
                                                   (int)nalNonLinear.TargetInputs.Directionality,
												   (int)nalNonLinear.TargetInputs.MicLocation,
                                                  oac, 
                                                  0
                                                  );

                // The native module marks bands without a result as 999. They are turned back into
                // InvalidValue before any interpolation or conversion.
                Curve output = new Curve(Constants.NALThirdOctaveFrequencies, speechGain);

                output.Replace(999, Curve.InvalidValue);
                output.ConstantInput = inputLevel;

				// Curve output logging
				output.TransferValuesIn(output.Keys.ToArray(), Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(output.Keys.ToArray(), output.Values.ToArray(), output.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended, ExtensionMethod.UnalteredOriginalExtended));
                // A clone is logged so later corrections on output do not change the logged native
                // target.
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.NALNL1NativeTarget, inputLevel, output.CloneCurve());
				
				// Covert output down from thirds to tesla
				Curve displayFrequencies = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_ESTAT_TARGET_FREQUENCIES_TESLA);
				// The third-octave result is converted onto the display frequency set. Only this
				// new curve moves on to corrections and storage.
				displayFrequencies.TransferValuesIn(displayFrequencies.Keys.ToArray(), Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(output.Keys.ToArray(), output.Values.ToArray(), displayFrequencies.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended, ExtensionMethod.UnalteredOriginalExtended));
				displayFrequencies.ConstantInput = inputLevel; 

                // Rule-specific corrections run before style corrections, and both act on the
                // display-frequency curve.
                nalNonLinear.AdditionalCorrections(displayFrequencies, inputLevel);
                nalNonLinear.ApplyStyleCorrections(displayFrequencies, nalNonLinear.TargetInputs.Style);

                // Curves are stored at consecutive indexes matching the order of InputLevels.
                nalNonLinear.TargetData.SetTargetCurve(index, displayFrequencies);
                index++;
            }

            // Target Data config values to be changed
            nalNonLinear.TargetData.CanInterpolate = true;
            // These flags mark the stored curves as level-specific nonlinear gains that can be
            // interpolated between levels.
            nalNonLinear.TargetData.IsInputLevelSpecific = true;
            nalNonLinear.TargetData.EnforceUpperLimits  = false;
            nalNonLinear.TargetData.IsLinear = false; 
        }

		
		/// <summary>
		/// The NAL Nonlinear 2 rule generates a target using this method.
		/// </summary> 
		public void GenerateTarget(NALNonLinear2Rule nalNonLinear2)
        {
            #region precondition checking

            // All three guards run before any member is read, so a missing rule, input or data
            // object ends in AudiologyException.
            if (nalNonLinear2 == null)
            {
                throw new AudiologyException("Target is not ready for generation, No fitting rule found");
            }

            if (nalNonLinear2.TargetInputs == null)
            {
                throw new AudiologyException("Target is not ready for generation, No target input found");
            }

            if (nalNonLinear2.TargetData == null)
            {
                throw new AudiologyException("Target is not ready for generation, No target data found");
            }
            #endregion

            TargetInputs targetInputs = nalNonLinear2.TargetInputs;
            // Upper limits are disabled up front and again after all curves are stored.
            nalNonLinear2.TargetData.EnforceUpperLimits = false;

            #region Set the Target Inputs

            // Gain mode means the display pipeline treats these curves as insertion gain already.
            targetInputs.NativeInputStimulus = InputStimulus.Sinusoid;
            targetInputs.NativeTargetMode = TargetMode.Gain;
            #endregion

            // Air thresholds are gap-filled on a log scale before being copied onto the NAL
            // third-octave grid. The other ear follows the same steps.
            Curve htl = targetInputs.Audiogram.CloneCurve();
			htl.InterpolateMissingUsingLog10();
			Curve htlThirds = new Curve(Constants.NALFrequencies);
			Curve otherSideHTLThirds = new Curve(Constants.NALFrequencies);
            htlThirds.CopyNalThirdOctaveByIndex(htl);
            Curve otherSideAudiogram = targetInputs.OtherSideAudiogram.CloneCurve();
            otherSideAudiogram.InterpolateMissingUsingLog10();
            otherSideHTLThirds.CopyNalThirdOctaveByIndex(otherSideAudiogram);

            // Bone thresholds are copied only when the product family is not Velradex. Otherwise
            // the curve stays as freshly built on the NAL grid.
            Curve boneThreshHolds = new Curve(Constants.NALFrequencies);
            if(!targetInputs.ProductFamily.IsVelradexProductFamily())
            {
                boneThreshHolds.CopyNalThirdOctaveByIndex(targetInputs.BoneThreshHolds.CloneCurve());

                foreach (int frequency in htlThirds.Keys)
                {
                    // A missing bone point takes the air value at the same frequency. For example,
                    // air 40 dB HL at 1000 Hz with no bone value gives bone 40.
                    if (htlThirds[frequency] != Curve.InvalidValue && boneThreshHolds[frequency] == Curve.InvalidValue)
                    {
                        boneThreshHolds[frequency] = htlThirds[frequency];
                    }
                }
            }

            // The native NL2 interface expects 999 where a threshold is missing, so all three
            // curves are converted before being turned into arrays.
            htlThirds.Replace(Curve.InvalidValue, 999);
            otherSideHTLThirds.Replace(Curve.InvalidValue, 999);
            boneThreshHolds.Replace(Curve.InvalidValue, 999);

            double[] acArr = htlThirds.Values.ToArray();
            double[] oacArr = otherSideHTLThirds.Values.ToArray();
            double[] bcArr = boneThreshHolds.Values.ToArray();

            // InitNL2 must run before the loop because it sets the native module state that
            // RealEarInsertionGain_NL2 reads.
            InitNL2(targetInputs, acArr, bcArr);
            int index = 0;

            // One curve is produced per input level, in InputLevels order.
            foreach (int inputLevel in targetInputs.InputLevels)
            {
                // boundary conditions for final answer 
                double[] speechGain = new double[Constants.NALThirdOctaveFrequencies.Length];
                // The closure counter pre-fills every band with InvalidValue, so bands the native
                // call skips stay invalid.
                int j = 0;
                Array.ForEach(speechGain, r => speechGain[j++] = Curve.InvalidValue);

                // The double arrays keep fractional thresholds, unlike the truncated integer
                // arrays in the NL1 path.
                Nl2Wrapper.NalNonLinear2.RealEarInsertionGain_NL2(speechGain, acArr, bcArr, inputLevel, (int)targetInputs.Limiting, CHANNELS,
                                                   (int)targetInputs.Directionality,
                                                   (int)targetInputs.MicLocation,
                                                  oacArr, 
                                                  0
                                                  );

                Curve output = new Curve(Constants.NALThirdOctaveFrequencies, speechGain);
                // The 999 markers returned natively become InvalidValue again before conversion to
                // display frequencies.
                output.Replace(999, Curve.InvalidValue);

                // Covert output down from thirds to tesla
                Curve displayFrequencies = Curve.SpectralConvert(output, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES_TESLA, ExtensionMethod.ReInterpolateNarrow);
                // The display curve is labelled with the level that produced it.
                displayFrequencies.ConstantInput = inputLevel;

                // Corrections run in a fixed order: rule-specific, then style, then the Ototronix
                // offset, which ApplyAdditionalOffsetCurve adds only for Velradex products.
                nalNonLinear2.AdditionalCorrections(displayFrequencies, inputLevel);
                nalNonLinear2.ApplyStyleCorrections(displayFrequencies, nalNonLinear2.TargetInputs.Style);
                ApplyAdditionalOffsetCurve(nalNonLinear2, displayFrequencies);
                // Curves are stored at consecutive indexes, so their position matches InputLevels
                // order.
                nalNonLinear2.TargetData.SetTargetCurve(index, displayFrequencies);
                
                index++;
            }

            // Target Data config values to be changed
            nalNonLinear2.TargetData.CanInterpolate = true;
            nalNonLinear2.TargetData.IsInputLevelSpecific = true;
            nalNonLinear2.TargetData.EnforceUpperLimits = false;
            nalNonLinear2.TargetData.IsLinear = false;
        }

        /// <summary>
        /// Configures the native NL2 module in a fixed order: individual REUR, a zero REDD,
        /// bandwidth correction, crossovers, centre frequencies, compression threshold, compression
        /// ratio, then the client settings.
        /// </summary>
        private void InitNL2(TargetInputs targetInputs, double[] airThresholds, double[] bone_Thresholds)
        {
            // A fixed 50 dB broadband compression threshold is used here, whatever the inputs
            // hold.
            const double WIDE_BANCD_COMPRESSION_THRESHHOLD = 50;
            int numberOfThirdOctaveElements = Constants.NALThirdOctaveFrequencies.Length;
            // Sized for one channel: CrossOverFrequencies_NL2 fills it, and CenterFrequencies
            // reads it.
            double[] xoverTmp = new double[1];

            int[] cfIdx = new int[1];
            int[] cfs = new int[numberOfThirdOctaveElements];
            double[] thrCurve = new double[numberOfThirdOctaveElements];

            // An integer crossover array of 19 ones is used for CompressionThreshold_NL2, while
            // setBWC takes the double array CHANNEL_XOVERS.
            int[] _channelXovers = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

            double[] cr = new double[numberOfThirdOctaveElements];
            double[] oberDirect = new double[numberOfThirdOctaveElements];
            // Channel index 0 is passed, together with the birth-date value, directionality and
            // microphone location.
            Nl2Wrapper.NalNonLinear2.SetREURindiv(oberDirect, 0,
                                     Corrections.GetNALBirthDate(targetInputs.BirthDate),
                                     (int)targetInputs.Directionality,
                                     (int)targetInputs.MicLocation);

            Nl2Wrapper.NalNonLinear2.SetREDDindiv(new double[Constants.NALThirdOctaveFrequencies.Length], 0);
            Nl2Wrapper.NalNonLinear2.setBWC(CHANNELS, CHANNEL_XOVERS);
            // Crossovers are computed from the air and bone arrays. CenterFrequencies turns them
            // into cfIdx, which CompressionRatio_NL2 then needs, so these calls must keep this
            // order.
            Nl2Wrapper.NalNonLinear2.CrossOverFrequencies_NL2(xoverTmp, CHANNELS, airThresholds, bone_Thresholds, cfs);
            Nl2Wrapper.NalNonLinear2.CenterFrequencies(cfIdx, xoverTmp, CHANNELS);
            // Uses the fixed threshold above and the same directionality and microphone location
            // as the REUR setup.
            Nl2Wrapper.NalNonLinear2.CompressionThreshold_NL2(thrCurve, 0, 0,
                                              WIDE_BANCD_COMPRESSION_THRESHHOLD,
                                              0,
                                              (int)targetInputs.Directionality,
                                              (int)targetInputs.MicLocation,
                                              _channelXovers);
            // The ratio calculation takes the centre-frequency indexes just computed, the
            // thresholds and the limiting mode, with a zero-filled array and 0 as the last
            // arguments.
            Nl2Wrapper.NalNonLinear2.CompressionRatio_NL2(cr, CHANNELS, cfIdx, airThresholds, bone_Thresholds,
                                          (int)targetInputs.Directionality,
                                          (int)targetInputs.MicLocation,
                                          (int)targetInputs.Limiting,
                                          new double[numberOfThirdOctaveElements],
                                          0);
            // Gender comes from the inputs. Tonal language and experience are set to 0,
            // compression speed is fixed to Fast, and the client is always set as Adult with the
            // birth-date value.
            Nl2Wrapper.NalNonLinear2.SetGender((int)targetInputs.Gender);
            Nl2Wrapper.NalNonLinear2.SetTonalLanguage(0);
            Nl2Wrapper.NalNonLinear2.SetExperience(0);
            Nl2Wrapper.NalNonLinear2.SetCompSpeed((int)CompSpeedNl2.Fast);
            Nl2Wrapper.NalNonLinear2.SetAdultChild((int)AdultChildNl2.Adult, Corrections.GetNALBirthDate(targetInputs.BirthDate));
        }

        /// <summary>
        /// Generate the targets for Medtronic using the Medtronic SDK
        /// </summary>
        /// <param name="rule">The Medtronic fitting rule</param>
        public void GenerateTarget(MedtronicRule rule)
        {
            // The rule, its inputs and its data are all used below, so each guard throws
            // AudiologyException before any work starts.
            if (rule == null)
            {
                throw new AudiologyException("Target is not ready for generation, No fitting rule found");
            }

            if (rule.TargetInputs == null)
            {
                throw new AudiologyException("Target is not ready for generation, No target input found");
            }

            if (rule.TargetData == null)
            {
                throw new AudiologyException("Target is not ready for generation, No target data found");
            }

            // The formula object's AUDIOMETRIC_FREQUENCIES define both the input arrays built next
            // and the keys of the result curves.
            MedtronicFittingFormula nalCalculations = new MedtronicFittingFormula();

            //1) Fill Parameters in structure
            MedtronicTargetInputDataStructure medInputData = ConstructMedtronicInputDataStructure(rule, nalCalculations.AUDIOMETRIC_FREQUENCIES);

            //2) Call Medtronic API to do calculation based on fitting formula and get target result in structure
            MedtronicTargetOutputDataStructure medTargetResult = nalCalculations.GenerateTarget(medInputData);

            //3) Add result to FOS for displaying to user
            double[,] targets = medTargetResult.Target;

            // Each row of the result matrix is one speech input level and each column one
            // frequency. For example, row 1, column 2 becomes the value at the third audiometric
            // frequency of curve 1.
            for (int i = 0; i < medInputData.SpeechInputLevels_dB_SPL.Length; i++)
            {
                // A fresh curve per level keeps the levels independent. Curves are stored at the
                // row index, not through InputLevelToTargetCurveIndex.
                Curve gainSet = new Curve();
                // Add frequency set from Medtronic SDK.
                for (int j = 0; j < targets.GetLength(1); j++)
                {
                    gainSet.Add(nalCalculations.AUDIOMETRIC_FREQUENCIES[j], targets[i,j]);
                }
                rule.TargetData.SetTargetCurve(i, gainSet);
            }
        }

        /// <summary>
        /// Builds the input structure as parallel arrays over the given frequency list, for air and
        /// bone on both ears, plus environment and speech levels.
        /// </summary>
        private MedtronicTargetInputDataStructure ConstructMedtronicInputDataStructure(MedtronicRule fittingRule, int[] frequencies)
        {
            MedtronicTargetInputDataStructure medTargetInput = new MedtronicTargetInputDataStructure();
            MedtronicFittingFormula nalCalculations = new MedtronicFittingFormula();

            //Fittingrule audiogram threshold type per frequency
            medTargetInput.AirReponseType = ParseResponseTypes(fittingRule.TargetInputs.ThresholdTypes, frequencies);
            // Each array position matches the same position in frequencies, so the type arrays and
            // threshold arrays line up point for point.
            medTargetInput.BoneReponseType = ParseResponseTypes(fittingRule.TargetInputs.BoneThresholdTypes, frequencies);
            medTargetInput.OppositeSideAirReponseType = ParseResponseTypes(fittingRule.TargetInputs.OtherSideThresholdTypes, frequencies);
            medTargetInput.OppositeSideBoneReponseType = ParseResponseTypes(fittingRule.TargetInputs.OtherSideBoneThresholdTypes, frequencies);

            //Fittingrule audiogram thresholds
            medTargetInput.AirThresholds_dB_HL = ParseThresholds(fittingRule.TargetInputs.Audiogram, frequencies);
            // Thresholds are truncated to integers. A frequency absent from a curve is left at 0,
            // and only the matching response-type array shows it as NoData.
            medTargetInput.BoneThresholds_dB_HL = ParseThresholds(fittingRule.TargetInputs.BoneThreshHolds, frequencies);
            medTargetInput.OppositeSideAirThresholds_dB_HL = ParseThresholds(fittingRule.TargetInputs.OtherSideAudiogram, frequencies);
            medTargetInput.OppositeSideBoneThresholds_dB_HL = ParseThresholds(fittingRule.TargetInputs.OtherSideBoneThreshHolds, frequencies);

            // The memory environment is mapped to one of three environment types by
            // GetMedtronicMemoryEnvironment.
            medTargetInput.EnvironmentType = GetMedtronicMemoryEnvironment(fittingRule.TargetInputs.MemoryEnvironment);
            // Levels are passed as doubles in InputLevels order, and the result rows come back in
            // that same order.
            medTargetInput.SpeechInputLevels_dB_SPL = fittingRule.TargetInputs.InputLevels.Select(x => (double) x).ToArray();

            return medTargetInput;
        }

        /// <summary>
        /// Maps each frequency to a response type. NoResponse stays NoResponse, any other recorded
        /// type becomes Response, and a frequency with no entry becomes NoData.
        /// </summary>
        private ResponseType[] ParseResponseTypes(IDictionary<int, AudiogramPointType> thresholdTypes, int[] frequencies)
        {
            ResponseType[] medResType = new ResponseType[frequencies.Length];
            int i = 0;
            //Mapping existing AudiogramType to Medtronic's AudiogramType.
            foreach (int frequency in frequencies)
            {
                if (thresholdTypes.ContainsKey(frequency))
                {
                    // For example, a masked or normal point at 1000 Hz becomes Response, and only
                    // an explicit NoResponse keeps that value.
                    medResType[i] = thresholdTypes[frequency] == AudiogramPointType.NoResponse ? ResponseType.NoResponse : ResponseType.Response;
                }
                else
                {
                    medResType[i] = ResponseType.NoData;
                }
                i++;
            }

            return medResType;
        }

        private int[] ParseThresholds(Curve curve, int[] frequencies)
        {
            // The int array starts at 0, so frequencies missing from the curve read as 0.
            int[] thresholds = new int[frequencies.Length];
            int i = 0;
            foreach (int frequency in frequencies)
            {
                if (curve.ContainsKey(frequency))
                {
                    // The cast truncates. For example, 37.5 dB HL becomes 37.
                    thresholds[i] = (int) curve[frequency];
                }
                i++;
            }

            return thresholds;
        }

        /// <summary>
        /// Music is checked first, so an environment that counts as both music and non-acoustic
        /// maps to Music. Anything else falls back to Normal.
        /// </summary>
        private EnvironmentType GetMedtronicMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            if (memoryEnvironment.IsMusicMECOEnvironment())
            {
                return EnvironmentType.Music;
            }

            if (memoryEnvironment.IsNonAcousticEnvironment())
            {
                return EnvironmentType.Tinnitus;
            }

            return EnvironmentType.Normal;
        }

        /// <summary>
        /// Runs the Ototronix Intellifit calculation and turns its three gain arrays into
        /// output-level curves at 50, 65 and 80 dB inputs.
        /// </summary>
        public void GenerateTarget(IntellifitRule intellifitRule)
        {
            // The library's gain arrays are keyed by the firmware channel centre frequencies, so
            // their lengths must match that set.
            int[] firmwareFrequencies = _frequencySetProvider.FirmwareChannelCenterFrequencies;
            TargetInputs targetInput = intellifitRule.TargetInputs;
            // Output mode makes the display pipeline subtract REUG and speech input from these
            // curves later.
            intellifitRule.TargetData.EnforceUpperLimits = false;
            #region Set the Target Inputs

            targetInput.NativeInputStimulus = InputStimulus.Sinusoid;
            targetInput.NativeTargetMode = TargetMode.Output;
            #endregion

            //Assign Input values
            Ototronix ototronix = new Ototronix();
            Ototronix.Input input = new Ototronix.Input();
            Ototronix.Output output = new Ototronix.Output();

            InitializeOtotronixInputs(targetInput, input);

            // Codes 0 and 1 are both accepted as success. Any other code is cast to the library's
            // errorCode enum for the message.
            int returnCode = ototronix.IntelliFit(input, output);

            if (returnCode != 0 && returnCode != 1)
            {
                throw new AudiologyException("Failed to generate Intellifit target : " + (Ototronix.errorCode)returnCode);
            }

            //Transfer Output values into Curve
            Curve soft = new Curve(firmwareFrequencies, output.G50.ToArray());
            Curve average = new Curve(firmwareFrequencies, output.G65.ToArray());
            Curve loud = new Curve(firmwareFrequencies, output.G80.ToArray());
            intellifitRule.TargetData.OCLs = output.OCL.ToArray();

            //Converting to different input levels, to maintain same contract with Nal NL rule
            //Soft
            Curve displayCurve = soft;
            Curve.SpectralConvert(soft, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.ReInterpolateNarrow);
            // The soft curve is labelled with WBCT (50). The 50 dB speech spectrum and the REUG
            // are added to turn gain into ear output. For example, 20 dB gain plus spectrum and
            // REUG values at a frequency gives their sum.
            displayCurve.ConstantInput = WBCT;
            Curve speechLtass = TatraCorrections.GetSpeechLTASSInThirdOctaves(WBCT);
            speechLtass = Curve.SpectralConvert(speechLtass, displayCurve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
            // The REUG is computed once on the soft curve's frequency keys and reused for the
            // average and loud curves.
            Curve reug = new CurveData().GetREUGCurve(intellifitRule.GetAudiologyMetadata(), displayCurve.Keys.ToArray());
            displayCurve = displayCurve.AddCurve(speechLtass);
            displayCurve = displayCurve.AddCurve(reug);

            // The slot comes from InputLevelToTargetCurveIndex for the level, not from a fixed
            // index.
            intellifitRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(WBCT), displayCurve);

            //Average
            displayCurve = average;
            Curve.SpectralConvert(average, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.ReInterpolateNarrow);
            // Average uses a fixed 65 dB level for both its label and its speech spectrum.
            displayCurve.ConstantInput = 65;
            speechLtass = TatraCorrections.GetSpeechLTASSInThirdOctaves(65);
            speechLtass = Curve.SpectralConvert(speechLtass, displayCurve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
            displayCurve = displayCurve.AddCurve(speechLtass);
            displayCurve = displayCurve.AddCurve(reug);
            intellifitRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(65), displayCurve);

            //Loud
            displayCurve = loud;
            Curve.SpectralConvert(loud, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.ReInterpolateNarrow);
            // Loud uses a fixed 80 dB level for both its label and its speech spectrum.
            displayCurve.ConstantInput = 80;
            speechLtass = TatraCorrections.GetSpeechLTASSInThirdOctaves(80);
            speechLtass = Curve.SpectralConvert(speechLtass, displayCurve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
            displayCurve = displayCurve.AddCurve(speechLtass);
            displayCurve = displayCurve.AddCurve(reug);
            intellifitRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(80), displayCurve);
        }

        /// <summary>
        /// Fills the Ototronix input lists, each with one entry per Audiogram.FREQUENCIES value,
        /// using InvalidValue wherever data is absent.
        /// </summary>
        private static void InitializeOtotronixInputs(TargetInputs targetInputs, Ototronix.Input input)
        {
            // ac thresholds: invalid value if undefined
            Curve acThresholds = targetInputs.Audiogram.CloneCurve();
            int[] frequencies = Audiogram.FREQUENCIES;
            // An air value is taken only where the audiogram has that frequency. Other positions
            // become InvalidValue.
            List<double> acThresholdsList = frequencies.Select(freq => acThresholds.ContainsKey(freq) ? acThresholds[freq] : Curve.InvalidValue).ToList();

            input.acTH = acThresholdsList;

            // Bone thresholds are always sent as all-invalid. The same all-invalid list is reused
            // as the fallback for maxTH and maxUCL.
            Curve bcThresholds = new Curve(frequencies);
            bcThresholds.SetAllTo(Curve.InvalidValue);
            input.bcTH = bcThresholds.Values.ToList();

            // max thresholds: invalid values if undefined
            Curve maxGramThresholds = targetInputs.BoneThreshHolds.CloneCurve();
            // maxTH comes from the bone-threshold curve when it has at least one valid point.
            // Otherwise it is all-invalid.
            if (maxGramThresholds.CountOfValid > 0)
            {
                List<double> maxThresholds = frequencies.Select(freq => maxGramThresholds.ContainsKey(freq) ? maxGramThresholds[freq] : Curve.InvalidValue).ToList();

                input.maxTH = maxThresholds;
            }
            else
            {
                input.maxTH = bcThresholds.Values.ToList();
            }

            // UCL: invalid value where no ac threshold is defined
            Curve ucls = targetInputs.UCLThreadHolds.CloneCurve();
            // A UCL value is read only at frequencies where the air audiogram has a key. Elsewhere
            // it is InvalidValue.
            List<double> uclList = frequencies.Select(freq => acThresholds.ContainsKey(freq) ? ucls[freq] : Curve.InvalidValue).ToList();
            input.UCL = uclList;

            // maxUCL: invalid values if undefined
            if (ucls.CountOfValid > 0)
            {
                // maxUCL reuses the UCL list when any UCL is valid. Otherwise it falls back to
                // all-invalid.
                input.maxUCL = uclList;
            }
            else
            {
                input.maxUCL = bcThresholds.Values.ToList();
            }
        }

        /// <summary>
        /// Mirrors the Intellifit path step for step, except that the Ototronix MaxAI calculation
        /// supplies the gains.
        /// </summary>
        public void GenerateTarget(MaxAIRule maxAIRule)
        {
            int[] firmwareFrequencies = _frequencySetProvider.FirmwareChannelCenterFrequencies;
            TargetInputs targetInput = maxAIRule.TargetInputs;
            maxAIRule.TargetData.EnforceUpperLimits = false;
            #region Set the Target Inputs

            targetInput.NativeInputStimulus = InputStimulus.Sinusoid;
            targetInput.NativeTargetMode = TargetMode.Output;
            #endregion

            //Assign Input values
            Ototronix ototronix = new Ototronix();
            Ototronix.Input input = new Ototronix.Input();
            Ototronix.Output output = new Ototronix.Output();

            InitializeOtotronixInputs(targetInput, input);
            // Inputs are built by the same helper as Intellifit, so both calculations see
            // identical threshold and UCL lists.
            int returnCode = ototronix.MaxAI(input, output);

            // As with Intellifit, codes 0 and 1 are accepted and any other code throws with the
            // enum name.
            if (returnCode != 0 && returnCode != 1)
            {
                throw new AudiologyException("Failed to generate MaxAI target : " + (Ototronix.errorCode)returnCode);
            }

            //Transfer Output values into Curve
            Curve soft = new Curve(firmwareFrequencies, output.G50.ToArray());
            Curve average = new Curve(firmwareFrequencies, output.G65.ToArray());
            Curve loud = new Curve(firmwareFrequencies, output.G80.ToArray());
            maxAIRule.TargetData.OCLs = output.OCL.ToArray();

            //Converting to different input levels, to maintain same contract with Nal NL rule
            //Soft
            Curve displayCurve = soft;
            Curve.SpectralConvert(soft, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.ReInterpolateNarrow);
            displayCurve.ConstantInput = WBCT;
            Curve speechLtass = TatraCorrections.GetSpeechLTASSInThirdOctaves(WBCT);
            speechLtass = Curve.SpectralConvert(speechLtass, displayCurve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
            // The REUG is taken on the soft curve's keys and added unchanged at every level.
            Curve reug = new CurveData().GetREUGCurve(maxAIRule.GetAudiologyMetadata(), displayCurve.Keys.ToArray());
            displayCurve = displayCurve.AddCurve(speechLtass);
            displayCurve = displayCurve.AddCurve(reug);
            maxAIRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(WBCT), displayCurve);

            //Average
            displayCurve = average;
            Curve.SpectralConvert(average, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.ReInterpolateNarrow);
            displayCurve.ConstantInput = 65;
            speechLtass = TatraCorrections.GetSpeechLTASSInThirdOctaves(65);
            speechLtass = Curve.SpectralConvert(speechLtass, displayCurve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
            displayCurve = displayCurve.AddCurve(speechLtass);
            displayCurve = displayCurve.AddCurve(reug);
            maxAIRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(65), displayCurve);

            //Loud
            displayCurve = loud;
            Curve.SpectralConvert(loud, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.ReInterpolateNarrow);
            displayCurve.ConstantInput = 80;
            speechLtass = TatraCorrections.GetSpeechLTASSInThirdOctaves(80);
            speechLtass = Curve.SpectralConvert(speechLtass, displayCurve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
            displayCurve = displayCurve.AddCurve(speechLtass);
            displayCurve = displayCurve.AddCurve(reug);
            maxAIRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(80), displayCurve);
        }

        /// <summary>
        /// Builds one linear target and stores clones of it as the soft, average and loud curves.
        /// </summary>
        public void GenerateTarget(LinearFittingRule rule)
        {
            if (rule.TargetInputs == null)
            {
                throw new AudiologyException("Target inputs should not be null");
            }

            if (rule.TargetData == null)
            {
                throw new AudiologyException("Target data should not be null");
            }

            #region Generate Target

            // The audiogram is cloned and gap-filled so the formula gets a value at each frequency
            // that interpolation can reach.
            Curve htl = rule.TargetInputs.Audiogram.CloneCurve();
            htl.InterpolateMissingUsingLog10();
            
            // The output curve starts on the linear-formula frequency set, and
            // CalculateLinearTarget writes into it.
            Curve output = new Curve(Constants.LINEAR_FORMULA_FREQUENCIES);
            rule.CalculateLinearTarget(htl, output);

            // The curve and all its per-frequency inputs are labelled with WBCT (50), since a
            // linear target does not depend on level.
            output.ConstantInput = WBCT;
            output.Inputs.SetAllTo(WBCT);

            // The transformations interpolate onto the display frequency set before the linear
            // corrections run.
            Curve displayFrequencies = Transformations.InterpolateLinearTarget(output);
            AdditionalLinearFormulaCorrections(displayFrequencies, rule);
            // Each slot gets its own clone, so later per-level processing of one curve cannot
            // change the others.
            rule.TargetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX, displayFrequencies.CloneCurve());
            rule.TargetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX, displayFrequencies.CloneCurve());
            rule.TargetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX, displayFrequencies.CloneCurve());         
            //Target Data config values to be changed
            rule.TargetData.CanInterpolate = false;
            // Linear targets cannot be interpolated between levels. Other flags are left as they
            // were.
            rule.TargetData.IsLinear = true;
            #endregion
        }

        public void AdditionalLinearFormulaCorrections(Curve curve, LinearFittingRule linearFittingRule)
        {
            int[] frequencies = curve.Keys.ToArray();
            // The curve is spectrally converted onto its own frequency set before any
            // formula-specific correction.
            curve.TransferValuesIn(frequencies, Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(frequencies, curve.Values.ToArray(), frequencies, ExtensionMethod.UnalteredOriginalExtended, ExtensionMethod.UnalteredOriginalExtended));

            // Only the WFA formula gets further corrections. Any other linear formula keeps the
            // converted curve.
            if (linearFittingRule.FittingFormula == FittingFormula.WFA)
            {
                ApplyWFACorrections(curve, linearFittingRule.TargetInputs.Audiogram);
            }
        }

        public void AdditionalGreenerCorrections(Greener greenerRule, Curve realEarInsertionGain, int level)
        {
            // The level parameter is not read. The level comes from the curve's ConstantInput
            // inside the called method.
            CalculateFittingRuleBasedOnNAL_RandNAL_NL1(greenerRule, realEarInsertionGain);
        }

        /// <summary>
        /// NAL-R upper limits are never enforced by this visitor.
        /// </summary>
        public bool EnforceUpperLimitsForNAL_R => false;

        /// <summary>
        /// Two routes exist. MedtronicRule targets only get initialised and, in Output mode,
        /// converted. Every other rule goes through insertion gain, vent interaction,
        /// speech-to-sinusoid, limiting and gain-to-output, in that order.
        /// </summary>
        public virtual Curve[] GetDisplayCurves(TargetInputs targetInputs, TargetData targetData, FittingRule rule)
        {
            Curve[] displayCurves;

            if (rule.FittingFormula == FittingFormula.Medtronic)
            {
                // The Medtronic target conversion requires a different sequence of steps so it is separated.
                Curve[] initCurves = DoCurveInitializationForMedtronic(targetData, rule);

                // The output conversion runs only in Output mode here, although
                // ConvertGainToOutput also returns unchanged in Gain mode.
                if (targetInputs.Mode == TargetMode.Output)
                {
                    initCurves = ConvertGainToOutput(rule, initCurves);
                }

                return initCurves;
            }

            displayCurves = ConvertCurvesToREIGAndPerformPostProcessing(targetData, rule);
            // This always runs. Inside, the curves are converted to 2cc gain and back, and the
            // vent shaping applies only when vent interaction is applicable and the vent is not
            // Vented.
            ModifyTargetsToMinimizeVentInteraction(displayCurves, rule);
            displayCurves = ConvertSpeechToSinusoid(rule, displayCurves);
            displayCurves = PerformTargetLimiting(rule, displayCurves);
            displayCurves = ConvertGainToOutput(rule, displayCurves);

            // When vent interaction is applicable with no coupler, ConvertGainToOutput leaves the
            // curves as gain. The output is then made here per level by adding the curve's own
            // inputs (less any spatial offsets) and the MLE.
            if (IsMinimizeVentInteractionToTargetsApplicable(rule) && (targetInputs.Coupler == Coupler.None && targetInputs.Mode == TargetMode.Output))
            {
                foreach (int inputLevel in targetInputs.InputLevels)
                {
                    int displayCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                    // The gain curve here is the display curve's Inputs, so the added values come
                    // from the input spectrum set during the insertion-gain step.
                    Curve gainCurve = displayCurves[displayCurveIndex].Inputs;
                    if (targetInputs.ApplySpatialHearingOffsets)
                    {
                        Curve spatialCorrections = new CurveData().GetSpatialHearingOffsets(targetInputs.GetAudiologyMetadata(rule.FittingFormula), Zenrovio.Hia.Audiology.Constants.DEFAULT_TARGET_FREQUENCIES_TESLA);
                        gainCurve.SubtractCurve(spatialCorrections);
                    }
                    displayCurves[displayCurveIndex] = displayCurves[displayCurveIndex].AddCurve(gainCurve);

                    // The MLE curve gets the matrix-rank correction and is converted onto the
                    // display keys before it is added.
                    Curve mleCurve = rule.GetMLECurve();

                    ApplyMLEModificationForMatrixRank(rule.TargetInputs, mleCurve);

                    mleCurve = Curve.SpectralConvert(mleCurve, displayCurves[displayCurveIndex].Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
                    displayCurves[displayCurveIndex] = displayCurves[displayCurveIndex].AddCurve(mleCurve);
                }
            }

            // The overlap check runs only for gain display of the Room and Mask formulas.
            if (targetInputs.Mode == TargetMode.Gain)
            {
                if (rule.FittingFormula == FittingFormula.Room || rule.FittingFormula == FittingFormula.Mask)
                {
                    CheckTargetsForOverlapAndCorrect(displayCurves);
                }
            }

            return displayCurves;
        }

        /// <summary>
        /// Limits each level's curve against a clone of the maximum-output target, so the stored
        /// maximum curve is never changed by the limit call.
        /// </summary>
        private static Curve[] PerformTargetLimiting(FittingRule rule, Curve[] displayCurves)
        {
            TargetInputs targetInputs = rule.TargetInputs;

            OutputDebugData("TargetLimiting");
            foreach (int inputLevel in targetInputs.InputLevels)
            {
                OutputDebugData(inputLevel, "input level");
                int displayCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                Curve displayCurve = displayCurves[displayCurveIndex];

                // The maximum curve is read from the rule's TargetData, not from the display
                // array.
                rule.ApplyLimitToTargetCurve(displayCurve, rule.TargetData.GetTargetCurve(Zenrovio.Hia.Audiology.Constants.MAX_LEVEL_INDEX).CloneCurve());
                displayCurves[displayCurveIndex] = displayCurve;
                displayCurves[displayCurveIndex].InterpolateMissingUsingLog10();
            }
            return displayCurves;
        }

		
        /// <summary>
        /// Returns the curves unchanged when the display is in Gain mode, or when vent interaction
        /// applies with no coupler, because GetDisplayCurves adds the inputs itself in that case.
        /// </summary>
        private static Curve[] ConvertGainToOutput(FittingRule rule, Curve[] displayCurves)
        {
            TargetInputs targetInputs = rule.TargetInputs;

            if ((IsMinimizeVentInteractionToTargetsApplicable(rule) && targetInputs.Coupler == Coupler.None) || targetInputs.Mode == TargetMode.Gain)
            {
                //The app will subtract the inputs, and they should have been added back to the actual values here.
                //The REAR step should have created the inputs which we need to save and pass along with the REIGs
                return displayCurves;
            }

            OutputDebugData("ConvertGainToOutput");
            foreach (int inputLevel in targetInputs.InputLevels)
            {
                OutputDebugData(inputLevel, "input level");
                int displayCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                Curve displayCurve = displayCurves[displayCurveIndex];

                // Each curve is converted with its own Inputs curve as the input spectrum, then
                // gap-filled.
                displayCurves[displayCurveIndex] = ConvertTargetFromGainToOutput(displayCurve, rule, displayCurve.Inputs);
                displayCurves[displayCurveIndex].InterpolateMissingUsingLog10();
            }

            return displayCurves;
        }

        private Curve[] ConvertSpeechToSinusoid(FittingRule rule, Curve[] displayCurves)
        {
            TargetInputs targetInputs = rule.TargetInputs;
            // Sinusoid display needs no conversion. The array is returned as is, and compression
            // ratios are not rebuilt.
            if (targetInputs.InputStimulus == InputStimulus.Sinusoid)
            {
                //No conversion neeeded
               return displayCurves;
            }

            OutputDebugData("ConvertToSinusoid");
            // For free-field vent-interaction targets, the broadband speech input and the MLE are
            // added first, so the conversion below works on output levels. The loop at the end
            // removes them again.
            if (IsMinimizeVentInteractionToTargetsApplicable(rule) && targetInputs.Coupler == Coupler.None)
            {
                foreach (int inputLevel in targetInputs.InputLevels)
                {
                    int displayCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                    int[] frequencySet = displayCurves[displayCurveIndex].Keys.ToArray();
                    Curve broadBandSpeechCurve = _TatraTransformations.GetBroadbandInput3rdOctave(inputLevel, rule.FittingFormula);
                    broadBandSpeechCurve = Curve.SpectralConvert(broadBandSpeechCurve, frequencySet, ExtensionMethod.UnalteredOriginalExtended);
                    displayCurves[displayCurveIndex] = displayCurves[displayCurveIndex].AddCurve(broadBandSpeechCurve);

                    Curve mleCurve = rule.GetMLECurve();

                    ApplyMLEModificationForMatrixRank(rule.TargetInputs, mleCurve);

                    mleCurve = Curve.SpectralConvert(mleCurve, frequencySet, ExtensionMethod.UnalteredOriginalExtended);
                    displayCurves[displayCurveIndex] = displayCurves[displayCurveIndex].AddCurve(mleCurve);
                }
            }

            int softLevelIndex = Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX;
            int loundLevelIndex = Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX;
            // Ratios are built from the soft and loud entries of InputLevels and the curves in the
            // soft and loud slots. They are stored on TargetData for the per-level conversion
            // below.
            rule.TargetData.CompressionRatios = BuildCompressionRatiosForEachFrequency(targetInputs.InputLevels[softLevelIndex], targetInputs.InputLevels[loundLevelIndex], displayCurves[softLevelIndex], displayCurves[loundLevelIndex]);

            foreach (int inputLevel in targetInputs.InputLevels)
            {
                OutputDebugData(inputLevel, "input level");
                int displayCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                Curve displayCurve = displayCurves[displayCurveIndex];

                // Each level's speech curve becomes a sinusoid curve using the shared ratios and
                // this visitor's speech corrections.
                rule.ConvertCompressionSpeechCurveToSinusoid(displayCurve, rule.TargetData.CompressionRatios, inputLevel, TatraCorrections);

                displayCurve.InterpolateMissingUsingLog10();
                OutputDebugData(rule.TargetData.CompressionRatios, "Compression ratios");
                OutputDebugData(displayCurve, "REAR sinusoid curve");
                displayCurves[displayCurveIndex] = displayCurve;
            }

            if (IsMinimizeVentInteractionToTargetsApplicable(rule) && targetInputs.Coupler == Coupler.None)
            {
                foreach (int inputLevel in targetInputs.InputLevels)
                {
                    int displayCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                    // The input is removed as a flat value equal to the level, not as the
                    // broadband spectrum that was added.
                    displayCurves[displayCurveIndex] = displayCurves[displayCurveIndex].SubtractCurve(inputLevel);
                    Curve mleCurve = rule.GetMLECurve();
                    ApplyMLEModificationForMatrixRank(rule.TargetInputs, mleCurve);
                    mleCurve = Curve.SpectralConvert(mleCurve, displayCurves[displayCurveIndex].Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
                    displayCurves[displayCurveIndex] = displayCurves[displayCurveIndex].SubtractCurve(mleCurve);
                }
            }

            return displayCurves;
        }

        /// <summary>
        /// This function is used to correct the initial base gain curve into curves that can be
        /// used by the medtronic formula
        /// </summary>
        /// <param name="targetData">The target data holding the initial curves</param>
        /// <param name="rule">The rule that is being corrected</param>
        /// <returns>Array of corrected curves for application to medtronic formula</returns>
        private Curve[] DoCurveInitializationForMedtronic(TargetData targetData, FittingRule rule)
        {
            OutputDebugData("ConvertCurvesToREIGAndPerformPostProcessing");

            TargetInputs targetInputs = rule.TargetInputs;
            Curve[] displayCurves = new Curve[targetData.TargetCurves.Length];
            foreach (int inputLevel in targetInputs.InputLevels)
            {
                OutputDebugData(inputLevel, "input level");
                int displayCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                Curve displayCurve = targetData.GetTargetCurve(displayCurveIndex);

                // compressed input curve in requested targeting mode of receiver device and 3rd octa
                Curve broadBand3rdOctaveSpeechCurve = _TatraTransformations.GetBroadbandInput3rdOctave(inputLevel, FittingFormula.Medtronic);
                // The Medtronic broadband speech spectrum is taken for the level and converted
                // onto the display target frequency set.
                broadBand3rdOctaveSpeechCurve = Curve.SpectralConvert(broadBand3rdOctaveSpeechCurve, Zenrovio.Hia.Audiology.Constants.DEFAULT_TARGET_FREQUENCIES_TESLA, ExtensionMethod.UnalteredOriginalExtended);
                displayCurve.Inputs = broadBand3rdOctaveSpeechCurve;
                displayCurve.ConstantInput = inputLevel;

                // The stored curve is converted onto the same display frequencies. Inputs and
                // ConstantInput are assigned again on the converted curve below.
                displayCurve = Curve.SpectralConvert(displayCurve, Zenrovio.Hia.Audiology.Constants.DEFAULT_TARGET_FREQUENCIES_TESLA, ExtensionMethod.UnalteredOriginalExtended);

                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.InterpolateToInspireChannelCenterFrequency, inputLevel, displayCurve);

                //Converts inputs to pure tone input as medtronic SDK only support pure tone input to calculate target
                if (rule.TargetInputs.InputStimulus == InputStimulus.Sinusoid)
                {
                    // Sinusoid display keeps the speech spectrum as the per-frequency input.
                    // Speech display uses a flat input equal to the level at every frequency.
                    displayCurve.Inputs = broadBand3rdOctaveSpeechCurve;
                }
                else
                {
                    Curve blankCountour = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_TARGET_FREQUENCIES_TESLA);
                    blankCountour.SetAllTo(inputLevel);
                    displayCurve.Inputs = blankCountour;
                }

                displayCurve.ConstantInput = inputLevel;

                OutputDebugData(displayCurve, "Post Tesla frequencies set");
                int levelsTargetsIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                // A clone is stored so the rule's stored target curve is not changed by
                // interpolation or by later pipeline steps.
                displayCurves[levelsTargetsIndex] = displayCurve.CloneCurve();
                displayCurves[levelsTargetsIndex].InterpolateMissingUsingLog10();
                displayCurves[levelsTargetsIndex].Inputs = displayCurve.Inputs.CloneCurve();
                displayCurves[levelsTargetsIndex].ConstantInput = inputLevel;
            }

            return displayCurves;
        }

        /// <summary>
        /// Turns each stored target into real-ear insertion gain on the display frequency set.
        /// Binaural, air-bone, roll-off, reserve-gain, clamping, spatial and non-acoustic
        /// corrections are applied in a fixed order.
        /// </summary>
        private Curve[] ConvertCurvesToREIGAndPerformPostProcessing(TargetData targetData, FittingRule rule)
        {
            OutputDebugData("ConvertCurvesToREIGAndPerformPostProcessing");

            TargetInputs targetInputs = rule.TargetInputs;
            Curve[] displayCurves = new Curve[targetData.TargetCurves.Length];
            foreach (int inputLevel in targetInputs.InputLevels)
            {
                OutputDebugData(inputLevel, "input level");
                int displayCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                Curve displayCurve = targetData.GetTargetCurve(displayCurveIndex);

                // compressed input curve in requested targeting mode of receiver device and 3rd octa
                Curve broadBand3rdOctaveSpeechCurve = _TatraTransformations.GetBroadbandInput3rdOctave(inputLevel, rule.FittingFormula);
                // The speech spectrum is converted onto the display frequencies. It serves both as
                // the curve's Inputs and as the input subtracted from output-mode targets.
                broadBand3rdOctaveSpeechCurve = Curve.SpectralConvert(broadBand3rdOctaveSpeechCurve, Zenrovio.Hia.Audiology.Constants.DEFAULT_TARGET_FREQUENCIES_TESLA, ExtensionMethod.UnalteredOriginalExtended);
                displayCurve.Inputs = broadBand3rdOctaveSpeechCurve;
                displayCurve.ConstantInput = inputLevel;

                // The binaural correction runs on the curve before it is converted onto the
                // display frequencies.
                rule.ApplyBinCorrection(displayCurve);
                OutputDebugData(displayCurve, "Post binaural correction curve");
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.ApplyBinauralCorrection, inputLevel, displayCurve);

                displayCurve = Curve.SpectralConvert(displayCurve, Zenrovio.Hia.Audiology.Constants.DEFAULT_TARGET_FREQUENCIES_TESLA, ExtensionMethod.UnalteredOriginalExtended);

                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.InterpolateToInspireChannelCenterFrequency, inputLevel, displayCurve);

                // The air-bone gap correction depends on the formula and runs after conversion, so
                // it acts on the display keys.
                rule.ApplyAirBoneGap(displayCurve, rule.FittingFormula);

                OutputDebugData(displayCurve, "Post Air Bone gap curve");
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.ApplyAirBoneGap, inputLevel, displayCurve);

                // Sinusoid display keeps the speech spectrum as Inputs. Otherwise a flat curve at
                // the level is used. For example, level 65 gives 65 at every frequency.
                if (rule.TargetInputs.InputStimulus == InputStimulus.Sinusoid)
                {
                    displayCurve.Inputs = broadBand3rdOctaveSpeechCurve;
                }
                else
                {
                    Curve blankCountour = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_TARGET_FREQUENCIES_TESLA);
                    blankCountour.SetAllTo(inputLevel);
                    displayCurve.Inputs = blankCountour;
                }

                displayCurve.ConstantInput = inputLevel;
                int[] frequencySet = displayCurve.Keys.ToArray();

                OutputDebugData(displayCurve, "Post Tesla frequencies set");
                // The rule's REUG is converted onto the current keys, so the subtraction below
                // lines up point for point.
                Curve reug = Curve.SpectralConvert(rule.GetREUGCurve(), frequencySet, ExtensionMethod.UnalteredOriginalExtended);

                // Output-mode targets become insertion gain by subtracting REUG and the speech
                // spectrum. For example, an output of 90 with a 60 dB input and 12 dB REUG gives
                // 18 dB. Gain-mode targets skip this.
                if (targetInputs.NativeTargetMode != TargetMode.Gain)
                {
                    // convert HA output spectrum to REIG
                    displayCurve = displayCurve.SubtractCurve(reug);
                    displayCurve = displayCurve.SubtractCurve(broadBand3rdOctaveSpeechCurve);
                }

                // Only the loud curve gets a limiting curve: the average display curve already
                // produced in this loop. The average level must therefore come before the loud
                // level in InputLevels.
                Curve limitingCurve = displayCurveIndex == Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX ? displayCurves[Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX] : null;
                ApplyHighFreqRollOffInInsertionGain(displayCurve, displayCurveIndex, rule, limitingCurve);

                // Reserve gain is added only for acoustic coupler targets, before the non-negative
                // clamp.
                if (targetInputs.CouplerTargetType == CouplerTargetType.Acoustic)
                {
                    displayCurve = displayCurve.AddCurve(targetInputs.ReserveGain);
                }

                OutputDebugData(displayCurve, "Post High Freq Roll Off curve");
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.ApplyHighFrequencyRolloff, inputLevel, displayCurve);

                // Negative gains are raised to 0 dB. For example, -3 becomes 0. With the steep
                // roll-off on, keys at 6000 Hz and above are left as they are.
                foreach (int key in displayCurve)
                {
                    if (!targetInputs.ApplySteepHighFrequencyRollOff || key < 6000)
                    {
                        displayCurve[key] = Math.Max(0, displayCurve[key]);
                    }
                }

                OutputDebugData(displayCurve, "Post REIG >= 0 curve");
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.MakeInsertionGainNonNegative, inputLevel, displayCurve);

                // Spatial hearing offsets are looked up for the rule's formula on the display
                // target frequencies and applied with AddCurve.
                if (rule.TargetInputs.ApplySpatialHearingOffsets)
                {
                    Curve spatialCorrections = new CurveData().GetSpatialHearingOffsets(targetInputs.GetAudiologyMetadata(rule.FittingFormula), Zenrovio.Hia.Audiology.Constants.DEFAULT_TARGET_FREQUENCIES_TESLA);
                    displayCurve.AddCurve(spatialCorrections);
                    OutputDebugData(displayCurve, "Post Apply Spatial Hearing Offsets curve");
                    _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.ApplySpatialHearingOffsets, inputLevel, displayCurve);
                }

                // Non-acoustic environments add an environment-specific offset, then subtract an
                // input filter chosen by the product type derived from the style.
                if (targetInputs.MemoryEnvironment.IsNonAcousticEnvironment())
                {
                    CurveData curveData = new CurveData();
                    int[] curveFrequency = displayCurve.Keys.ToArray();
                    MemoryEnvironment memoryEnvironment = targetInputs.MemoryEnvironment;
                    Curve nonAcousticTargetOffset = curveData.GetNonAcousticTargetOffsetTeslaData(memoryEnvironment, curveFrequency);
                    displayCurve = displayCurve.AddCurve(nonAcousticTargetOffset);

                    ProductType productType = rule.TargetInputs.Style.ConvertToProductType();
                    Curve nonAcousticInputFilterCurve = new CurveData().GetNonAcousticInputFilterData(targetInputs.MemoryEnvironment, productType, curveFrequency);
                    displayCurve = displayCurve.SubtractCurve(nonAcousticInputFilterCurve);
                }

                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.RealEarInsertionGainFinal, inputLevel, displayCurve);

                // The clone is gap-filled, and its Inputs are cloned so later steps cannot change
                // the curve's input through a shared reference.
                int index = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                displayCurves[index] = displayCurve.CloneCurve();
                displayCurves[index].InterpolateMissingUsingLog10();
                displayCurves[index].Inputs = displayCurve.Inputs.CloneCurve();
                displayCurves[index].ConstantInput = inputLevel;
            }

            return displayCurves;
        }

        /// <summary>
        /// Music targets have their own roll-off: soft and average use MusicHighFreqRollOff, and
        /// loud is clipped to the average curve. Every other formula uses the rule's roll-off.
        /// </summary>
        private void ApplyHighFreqRollOffInInsertionGain(Curve targetCurve, int targetCurveIndex, FittingRule rule, Curve limitingCurve)
        {
            if (rule.FittingFormula == FittingFormula.MusicZenrovio)
            {
                if (targetCurveIndex == Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX || targetCurveIndex == Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX)
                {
                    MusicHighFreqRollOff(targetCurve);
                }
                else if (targetCurveIndex == Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX)
                {
                    // Each loud value is capped at the average curve's value. For example, loud 28
                    // against average 25 becomes 25. The limiting curve must hold every loud key.
                    foreach (int freq in targetCurve.Keys.ToArray())
                    {
                        targetCurve[freq] = Math.Min(targetCurve[freq], limitingCurve[freq]);
                    }
                }
            }
            else
            {
                rule.ApplyRoffOffInInsertionGain(targetCurve, rule.FittingFormula);
            }
        }

        /// <summary>
        /// Replaces every value above 6000 Hz with a straight fall of 4.9 dB per kHz, starting from
        /// the 6000 Hz value.
        /// </summary>
        private void MusicHighFreqRollOff(Curve gtkCurve)
        {
            ////error checking - make sure there is a 6000 hz value by interpolation
            bool originalSixKPresent = gtkCurve.ContainsKey(6000);

            // When 6000 Hz is missing, it is added and filled by log interpolation so the fall has
            // a starting point. It is removed again at the end.
            if (!originalSixKPresent)
            {
                gtkCurve.Add(6000, Curve.InvalidValue);
                gtkCurve.InterpolateMissingUsingLog10();
            }
			
            // Despite the variable name, this selects keys above 6000 Hz, in key order.
            int[] frequenciesBellow6Khz = (from key in gtkCurve.Keys where key > 6000 select key).ToArray();
            int lastFrequency = 6000;
            foreach (int freq in frequenciesBellow6Khz)
            {
                // Each step falls from the previous key. For example, 6000 Hz at 20 dB makes 8000
                // Hz 20 - 4.9*2 = 10.2 dB, and 10000 Hz 0.4 dB.
                double diffFreq = freq - lastFrequency;
                double diffValue = (4.9 * diffFreq) / 1000;
                gtkCurve[freq] = gtkCurve[lastFrequency] - diffValue;
                lastFrequency = freq;
            }

            if (!originalSixKPresent)
            {
                gtkCurve.Remove(6000);
            }
        }

        // Writes the keys and values of the targetCurve to the trace output.
        protected static void OutputDebugData(Curve targetCurve, string debugOutputName)
        {
            // An exact match on Info is required, so a switch set to Verbose writes nothing.
            if (_targetGenerationSwitch.Level == TraceLevel.Info)
            {
                Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0} : {1}{2}", debugOutputName, Environment.NewLine, targetCurve.ToString(3)));
            }
        }

        //Writes inputLevel to the trace output.
        protected static void OutputDebugData(int inputLevel, string debugOutputName)
        {
            if (_targetGenerationSwitch.Level == TraceLevel.Info)
            {
                Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0} : {1}", debugOutputName, inputLevel));
            }
        }

        //Writes debugOutput to the trace output.
        protected static void OutputDebugData(string debugOutput)
        {
            if (_targetGenerationSwitch.Level == TraceLevel.Info)
            {
                Trace.WriteLine(debugOutput);
            }
        }

        private static bool IsMinimizeVentInteractionToTargetsApplicable(FittingRule rule)
        {
            // If the setting is absent, the default is true.
            bool applyMVI = SDKAppSettings.GetAppSettingBool("ApplyMinimizeVentInteractionToApplicableTargets") ?? true;

            // Applicable only when the setting allows it and the environment is acoustic, the
            // formula supports vent interaction, the fitting is not CROS and the audiogram check
            // below is false.
            return !(rule.TargetInputs.MemoryEnvironment.IsNonAcousticEnvironment() || !rule.FittingFormula.IsMinimizeVentInteractionFittingFormula() || rule.TargetInputs.IsCrosFitting || IsAudiogramThresholdValidForMinimizeVentInteraction(rule)) && applyMVI;
        }

        /// <summary>
        /// True only for the Room formula when 500, 1000, 2000 and 4000 Hz are all valid and at or
        /// below 20 dB. For example, 15, 20, 20 and 10 return true, which turns vent interaction
        /// off.
        /// </summary>
        private static bool IsAudiogramThresholdValidForMinimizeVentInteraction(FittingRule rule)
        {
            Curve audiogram = rule.TargetInputs.Audiogram;
            return rule.FittingFormula == FittingFormula.Room && audiogram[500] <= _interactionZoneSlope && audiogram[500] != Curve.InvalidValue &&
                   audiogram[1000] <= _interactionZoneSlope && audiogram[1000] != Curve.InvalidValue &&
                   audiogram[2000] <= _interactionZoneSlope && audiogram[2000] != Curve.InvalidValue &&
                   (audiogram[4000] <= _interactionZoneSlope && audiogram[4000] != Curve.InvalidValue);
        }

        private void ApplyLowFrequencyTargetRules(Curve[] displayCurves, FittingRule rule)
        {
            Curve softCurve = displayCurves[SOFT];
            Curve averageCurve = displayCurves[AVERAGE];
            Curve loudCurve = displayCurves[LOUD];

            // Relies on at least two keys. The first key is lowered to the second key's value when
            // it is higher. For example, 25 at the first key and 20 at the second makes the first
            // 20.
            int[] keys = softCurve.Keys.ToArray();
            int key1 = keys[0];
            int key2 = keys[1];

            if (softCurve[key1] > softCurve[key2])
            {
                softCurve[key1] = softCurve[key2];
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.EnsureCh1LessThanOrEqualToCh2, rule.TargetInputs.SoftLevel, softCurve);
            }

            if (averageCurve[key1] > averageCurve[key2])
            {
                averageCurve[key1] = averageCurve[key2];
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.EnsureCh1LessThanOrEqualToCh2, rule.TargetInputs.AverageLevel, averageCurve);
            }

            if (loudCurve[key1] > loudCurve[key2])
            {
                loudCurve[key1] = loudCurve[key2];
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.EnsureCh1LessThanOrEqualToCh2, rule.TargetInputs.LoudLevel, loudCurve);
            }
        }

        private void ModifyTargetsToMinimizeVentInteraction(Curve[] targetCurves, FittingRule rule)
        {
            Coupler coupler = rule.TargetInputs.Coupler;
            TargetMode mode = rule.TargetInputs.Mode;

            // Coupler and Mode are overwritten for the duration of the conversions below and
            // restored at the end of this method.
            rule.TargetInputs.Coupler = Coupler.None;
            rule.TargetInputs.Mode = TargetMode.Gain;

            // The originals are cloned so targetCurves stays unchanged until the results are
            // copied back.
            Curve originalAverageInGain = targetCurves[AVERAGE].CloneCurve();
            int[] frequencySet = originalAverageInGain.Keys.ToArray();

            Curve originalSoftInGain = targetCurves[SOFT].CloneCurve();
            Curve originalLoudInGain = targetCurves[LOUD].CloneCurve();

            // The array is built in soft, average, loud order, and the SOFT, AVERAGE and LOUD
            // indexes later read it back.
            Curve[] originalInGain = {originalSoftInGain, originalAverageInGain, originalLoudInGain};

            // convert targets from insertion gain to 2cc gain
            for (int i = 0; i < NUMBER_OF_NON_MAX_OUTPUT_TARGETS; i++)
            {
                // Curves move to the provider's curve frequencies only when the vent shaping will
                // run. Otherwise they keep their keys.
                originalInGain[i] = InterpolateToMVIFrequencySet(originalInGain[i], rule);

                int inputLevel = 0;
                // The switch only picks the level recorded with the log entries.
                switch (i)
                {
                    case 0:
                        inputLevel = rule.TargetInputs.SoftLevel;
                        break;
                    case 1:
                        inputLevel = rule.TargetInputs.AverageLevel;
                        break;
                    case 2:
                        inputLevel = rule.TargetInputs.LoudLevel;
                        break;
                }

                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.InterpolateToMVIFrequencySet, inputLevel, originalInGain[i]);
                // Each level is converted from insertion gain to 2cc gain before any shaping.
                originalInGain[i] = ConvertREIGTo2ccGain(originalInGain[i], rule);

                OutputDebugData(targetCurves[i], "vent interaction 2cc gain");
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.MVITo2ccGainConversion, inputLevel, originalInGain[i]);
            }

            // dont do any adjustment if vented, free-field
            if (IsMinimizeVentInteractionToTargetsApplicable(rule))
            {
                // Shaping is skipped for Vented fittings and whenever vent interaction is not
                // applicable, so the 2cc curves pass through unchanged.
                if (rule.TargetInputs.AcousticOptionWithVent.Vent != ModelingVent.Vented)
                {
                    CreateModified2ccGainTargets(originalInGain, rule);
                }
            }

            // Values are copied back onto the original average curve's frequencies, so each result
            // must have one value per key of that set, in the same order.
            targetCurves[AVERAGE].TransferValuesIn(frequencySet, originalInGain[AVERAGE].Values.ToArray());
            targetCurves[SOFT].TransferValuesIn(frequencySet, originalInGain[SOFT].Values.ToArray());
            targetCurves[LOUD].TransferValuesIn(frequencySet, originalInGain[LOUD].Values.ToArray());

            // The music clip and the low-frequency rule act on the 2cc gains, before any
            // conversion back to insertion gain.
            Limit2ccGainTargetToMaxAllowed2ccGain(targetCurves, rule);

            ApplyLowFrequencyTargetRules(targetCurves, rule);

            // The saved coupler and mode are restored before the branch, so the CouplerOnly test
            // sees the caller's coupler.
            rule.TargetInputs.Coupler = coupler;
            rule.TargetInputs.Mode = mode;
            if (coupler == Coupler.CouplerOnly)
            {
                ConvertTargetsFrom2CCGainToREIG(targetCurves, rule);
            }
        }

        private static Curve InterpolateToMVIFrequencySet(Curve targetCurve, FittingRule rule)
        {
            // Uses the same condition as the shaping step, so curves are regridded only when they
            // will be reshaped.
            if (IsMinimizeVentInteractionToTargetsApplicable(rule) && rule.TargetInputs.AcousticOptionWithVent.Vent != ModelingVent.Vented)
            {
                targetCurve = Curve.SpectralConvert(targetCurve, rule.TargetInputs.FrequencySetProvider.CurveFrequencies, ExtensionMethod.UnalteredOriginalExtended);
            }

            return targetCurve;
        }

        private void Limit2ccGainTargetToMaxAllowed2ccGain(Curve[] targetCurves, FittingRule rule)
        {
            // Only music targets with a maximum-gain table are clipped. Other rules return
            // immediately.
            if (rule.FittingFormula == FittingFormula.MusicZenrovio && rule.TargetInputs.Max2ccGainAllowed != null)
            {
                Curve softGainTo2ccSpl = targetCurves[SOFT];
                Curve averageGainTo2ccSpl = targetCurves[AVERAGE];
                Curve loudGainTo2ccSpl = targetCurves[LOUD];

                // The table must hold "Soft", "Average" and "Loud" arrays with one entry per key
                // of the soft curve, in key order.
                IDictionary<string, double[]> operatingLevel2ccGain = rule.TargetInputs.Max2ccGainAllowed;
                double[] softMaxAllowedGainTo2ccSpl = operatingLevel2ccGain["Soft"];
                double[] averageMaxAllowedGainTo2ccSpl = operatingLevel2ccGain["Average"];
                double[] loudMaxAllowedGainTo2ccSpl = operatingLevel2ccGain["Loud"];

                int index = 0;
                // All three curves are walked by the soft curve's keys, so they must share them.
                // For example, soft 30 against a maximum of 25 becomes 25.
                foreach (int key in softGainTo2ccSpl.Keys.ToArray())
                {
                    softGainTo2ccSpl[key] = Math.Min(softGainTo2ccSpl[key], softMaxAllowedGainTo2ccSpl[index]);
                    averageGainTo2ccSpl[key] = Math.Min(averageGainTo2ccSpl[key], averageMaxAllowedGainTo2ccSpl[index]);
                    loudGainTo2ccSpl[key] = Math.Min(loudGainTo2ccSpl[key], loudMaxAllowedGainTo2ccSpl[index]);
                    index++;
                }

                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.ClipTargetToMaxGain, rule.TargetInputs.SoftLevel, softGainTo2ccSpl);
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.ClipTargetToMaxGain, rule.TargetInputs.AverageLevel, averageGainTo2ccSpl);
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.ClipTargetToMaxGain, rule.TargetInputs.LoudLevel, loudGainTo2ccSpl);
            }
        }

        // Private method to build modified 2cc gain curve to optimize vent interaction.
        private void CreateModified2ccGainTargets(Curve[] displayCurves, FittingRule rule)
        {
            // The shaping finds a crossover at or below 2000 Hz where the average gain meets the
            // vent-in gain plus 10 dB. Curves are bent with a log slope, floored and ordered below
            // it, the loud curve is bounded, and everything is regridded.
            const double MAX_CF = 2000; // [Hz]

            Curve averageTargetInGainCurve = displayCurves[AVERAGE];
            Curve softTargetInGainCurve = displayCurves[SOFT];
            Curve loudTargetInGainCurve = displayCurves[LOUD];

            // curve F
            int[] frequencies = averageTargetInGainCurve.Keys.ToArray();
            // G_Mod is the vent-in path expressed as 2cc gain on the average curve's frequencies.
            Curve G_Mod = GetVentIn2ccGain(frequencies, rule);

            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.CouplerGainVentIn, rule.TargetInputs.AverageLevel, G_Mod);

            // ensure we only search 2000 hz and below for our crossover frequency
            int[] vent2kHzArray = frequencies.Where(k => k <= 2000).ToArray();

            // If no zone is found, every curve is simply raised to at least G_Mod + 10 dB and the
            // shaping block is skipped.
            bool interactionZoneFound = true;
            int crossOverIndex = -1;

            // Searches downward from the highest key at or below 2000 Hz. Positions match because
            // those keys are the lowest keys of the ascending curve. For example, average 25
            // against G_Mod 20 at 2000 Hz gives 25 < 30, so that is the crossover.
            for (int i = vent2kHzArray.Length - 1; i >= 0; --i)
            {
                if (averageTargetInGainCurve.GetByIndex(i) < (G_Mod.GetByIndex(i) + _interactionZoneWidth_dB))
                {
                    crossOverIndex = i;
                    _targetGenerationLog.LogValue(TargetGenerationStep.AverageTargetInitialCrossoverFrequency, vent2kHzArray[crossOverIndex]);
                    break;
                }
            }

            // Holds the average values at or below 2000 Hz that fall under G_Mod at the same
            // position. Only whether the result is empty is used.
            double[] differenceValuesBetweenVentInSpectrumAndModGSpectrum = averageTargetInGainCurve.Values.Take(vent2kHzArray.Length).Where((v, i) => v < G_Mod.Values[i]).ToArray();

            // If the top key at or below 2000 Hz is still inside the zone and some point lies
            // below G_Mod, the crossover is forced to 2000 Hz.
            if (averageTargetInGainCurve[vent2kHzArray.Last()] < G_Mod[vent2kHzArray.Last()] + _interactionZoneWidth_dB && differenceValuesBetweenVentInSpectrumAndModGSpectrum.Any())
            {
                crossOverIndex = averageTargetInGainCurve.IndexFromFrequency(MAX_CF);
                _targetGenerationLog.LogValue(TargetGenerationStep.AverageTargetFinalCrossoverFrequency, vent2kHzArray[crossOverIndex]);
            }
            else if (crossOverIndex == -1 || !differenceValuesBetweenVentInSpectrumAndModGSpectrum.Any())
            {
                // With no crossover, or no point below G_Mod, the zone is treated as absent. All
                // three curves get a floor of G_Mod + 10 dB. For example, G_Mod 12 raises 18 to
                // 22.
                interactionZoneFound = false;
                foreach (int k in frequencies)
                {
                    double cEqualsF = G_Mod[k] + _interactionZoneWidth_dB;

                    averageTargetInGainCurve[k] = Math.Max(averageTargetInGainCurve[k], cEqualsF);
                    softTargetInGainCurve[k] = Math.Max(softTargetInGainCurve[k], cEqualsF);
                    loudTargetInGainCurve[k] = Math.Max(loudTargetInGainCurve[k], cEqualsF);
                }
            }

            if (differenceValuesBetweenVentInSpectrumAndModGSpectrum.Any() && interactionZoneFound)
            {
                // The crossover index is turned into its frequency. The bent line, the floors and
                // the loud search all key off this value.
                int interactionZonePlusFrequency = vent2kHzArray[crossOverIndex];

                int[] averageFrequencies = averageTargetInGainCurve.Keys.ToArray();

                // A crossover above 2000 Hz is clamped to 2000, and the average at 2000 Hz and
                // above is floored at G_Mod + 10.
                if (interactionZonePlusFrequency > MAX_CF)
                {
                    interactionZonePlusFrequency = (int) MAX_CF;

                    int[] interactionZonePlusFrequencyArray = averageFrequencies.Where(k => k >= MAX_CF).ToArray();
                    foreach (var i in interactionZonePlusFrequencyArray)
                    {
                        // to prevent direct path target from being below the vent-in gain plus the interaction zone width
                        averageTargetInGainCurve[i] = Math.Max(averageTargetInGainCurve[i], G_Mod[i] + _interactionZoneWidth_dB);
                    }
                }

                // The bent line passes through the crossover at the larger of the average and
                // G_Mod + 10, with a slope of 200/3 dB per decade. For example, with 30 dB at 1000
                // Hz, 500 Hz gets 30 + 66.7*log10(0.5) = about 9.9 dB.
                double interactionFreq = Convert.ToDouble(interactionZonePlusFrequency, CultureInfo.InvariantCulture);
                double interactionValue = Math.Max(averageTargetInGainCurve[interactionZonePlusFrequency], G_Mod[interactionZonePlusFrequency] + _interactionZoneWidth_dB);
                double[] gTimesSecondFormulaInSecondZone = averageFrequencies.Select(k => ((200.0 / 3) * Math.Log10(k / interactionFreq)) + interactionValue).ToArray();

                // The line is computed for every key, but only keys up to the crossover take it.
                // Because those keys come first, the counter matches their positions.
                int iteratorGMod = 0;
                foreach (int ii in averageFrequencies.Where(k => k <= interactionZonePlusFrequency))
                {
                    averageTargetInGainCurve[ii] = gTimesSecondFormulaInSecondZone[iteratorGMod];
                    iteratorGMod++;
                }
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.CouplerGainModGApplied, rule.TargetInputs.AverageLevel, averageTargetInGainCurve);
                // direct path in low interaction zone
                // Low range
                int cEqualL10Freq = -1;
                // Finds the highest index whose frequency is below the crossover plus 1000 Hz,
                // then makes it a count of steps above the crossover index.
                for (int i = frequencies.Length - 1; i >= 0; --i)
                {
                    if (frequencies[i] < interactionZonePlusFrequency + 1000)
                    {
                        cEqualL10Freq = i;
                        break;
                    }
                }
                cEqualL10Freq -= crossOverIndex;

                // Starts at the crossover and moves down to the highest lower key where G_Mod - 10
                // reaches the average. If no key qualifies, it stays at the crossover.
                int interactionZoneMinusFrequency = interactionZonePlusFrequency;

                int[] reversedLessThan2Khz = averageFrequencies.Where(k => k < interactionZonePlusFrequency).ToArray();
                for (int i = reversedLessThan2Khz.Length - 1; i >= 0; --i)
                {
                    int freq = reversedLessThan2Khz[i];
                    if (G_Mod[freq] - _interactionZoneWidth_dB >= averageTargetInGainCurve[freq])
                    {
                        interactionZoneMinusFrequency = freq;
                        break;

                    }
                }

                // At and below that lower frequency, the average is floored at G_Mod - 10 dB.
                foreach (int i in averageFrequencies.Where(k => k <= interactionZoneMinusFrequency))
                {
                    averageTargetInGainCurve[i] = Math.Max(averageTargetInGainCurve[i], G_Mod[i] - _interactionZoneWidth_dB);
                }

                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.CouplerGainDirectPathMinus10db, rule.TargetInputs.AverageLevel, averageTargetInGainCurve);

                // The soft curve is capped by the bent line at every key. This needs the soft
                // curve's keys to match the average's in the same order.
                int jj = 0;
                foreach (int ii in frequencies)
                {
                    softTargetInGainCurve[ii] = Math.Min(softTargetInGainCurve[ii], gTimesSecondFormulaInSecondZone[jj]);
                    jj++;
                }

                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.CouplerGainClipToModG, rule.TargetInputs.SoftLevel, softTargetInGainCurve);

                // Up to the crossover, soft is set equal to the shaped average.
                foreach (int ii in averageFrequencies.Where(k => k <= interactionZonePlusFrequency))
                {
                    softTargetInGainCurve[ii] = averageTargetInGainCurve[ii];
                }
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.CouplerGainEqualToModerateBelowFrequencyCrossoverZone, rule.TargetInputs.SoftLevel, softTargetInGainCurve);

                // The unshaped loud curve is kept so its values can be restored above the loud
                // crossover.
                Curve copyOfLoudCurveInGain = loudTargetInGainCurve.CloneCurve();
                // find the crossover frequency in the bottom frequency interaction zone
                int loudFirstFreq = -1;
                // Looks for the first index, within the steps counted above, where loud exceeds
                // G_Mod + 10.
                for (int ii = crossOverIndex; ii <= crossOverIndex + cEqualL10Freq; ii++)
                {
                    if (loudTargetInGainCurve.GetByIndex(ii) > (G_Mod.GetByIndex(ii) + _interactionZoneWidth_dB))
                    {
                        loudFirstFreq = ii;
                        _targetGenerationLog.LogValue(TargetGenerationStep.LoudTargetInitialCrossoverFrequency, averageFrequencies[loudFirstFreq]);
                        break;
                    }
                }

                if (loudFirstFreq != -1)
                {
                    loudFirstFreq = averageFrequencies[loudFirstFreq];

                    // With the crossover at 2000 Hz, loud copies the average up to 2000 Hz, and
                    // the loud crossover moves to the average crossover.
                    if (interactionZonePlusFrequency == MAX_CF)
                    {
                        foreach (int i in averageFrequencies.Where(k => k <= interactionZonePlusFrequency))
                        {
                            // special case. Loud Curve equals average curve, then extrapolate to 2kHz
                            loudTargetInGainCurve[i] = averageTargetInGainCurve[i];
                        }

                        // This resets the loud crossover to the average crossover frequency, so
                        // loud values from there up are restored from the copy.
                        loudFirstFreq = averageFrequencies[crossOverIndex];
                    }
                    else
                    {
                        int loudFirstFreq1 = loudFirstFreq;
                        // Between the lower zone frequency and the loud crossover, loud points are
                        // cleared and then bridged by log interpolation from the copied average
                        // values below.
                        foreach (int i in averageFrequencies.Where(k => k > interactionZoneMinusFrequency && k <= loudFirstFreq1))
                        {
                            loudTargetInGainCurve[i] = Curve.InvalidValue;
                        }

                        foreach (int i in averageFrequencies.Where(k => k <= interactionZoneMinusFrequency))
                        {
                            loudTargetInGainCurve[i] = averageTargetInGainCurve[i];
                        }

                        loudTargetInGainCurve.InterpolateMissingUsingLog10();
                    }
                }
                else
                {
                    // When loud never rises above the zone, it becomes a copy of the shaped
                    // average, and its crossover is the average crossover.
                    loudTargetInGainCurve = averageTargetInGainCurve.CloneCurve();
                    loudFirstFreq = averageFrequencies[crossOverIndex];
                }

                // set average input that is below max first frequency to max
                if (interactionZonePlusFrequency != MAX_CF)
                {
                    // The search is repeated with an exclusive end. The variable holds an index,
                    // is kept at or above the crossover index, then becomes a frequency.
                    for (int i = crossOverIndex; i < crossOverIndex + cEqualL10Freq; i++)
                    {
                        if (loudTargetInGainCurve.GetByIndex(i) > (G_Mod.GetByIndex(i) + _interactionZoneWidth_dB))
                        {
                            loudFirstFreq = i;
                            loudFirstFreq = Math.Max(loudFirstFreq, crossOverIndex);
                            loudFirstFreq = averageFrequencies[loudFirstFreq];
                            break;
                        }
                    }
                }

                _targetGenerationLog.LogValue(TargetGenerationStep.LoudTargetFinalCrossoverFrequency, loudFirstFreq);

                // At and above the loud crossover, the original loud values come back.
                int freq1 = loudFirstFreq;
                foreach (int i in frequencies.Where(k => k >= freq1))
                {
                    loudTargetInGainCurve[i] = copyOfLoudCurveInGain[i];
                }

                // Above the upper zone, soft and average are floored at G_Mod + 10. Loud gets the
                // same floor from its own crossover up.
                foreach (int i in averageFrequencies.Where(k => k >= interactionZonePlusFrequency))
                {
                    softTargetInGainCurve[i] = Math.Max(softTargetInGainCurve[i], G_Mod[i] + _interactionZoneWidth_dB);
                    averageTargetInGainCurve[i] = Math.Max(averageTargetInGainCurve[i], G_Mod[i] + _interactionZoneWidth_dB);
                }

                foreach (int i in frequencies.Where(k => k >= loudFirstFreq))
                {
                    loudTargetInGainCurve[i] = Math.Max(loudTargetInGainCurve[i], G_Mod[i] + _interactionZoneWidth_dB);
                }

                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.CouplerGainNoLessThanDirectPathMinus10db, rule.TargetInputs.LoudLevel, loudTargetInGainCurve);

                // Keeps soft >= average >= loud at every key. For example, loud 30 and average 28
                // make the average 30, and a soft of 29 then becomes 30.
                foreach (int i in frequencies)
                {
                    averageTargetInGainCurve[i] = Math.Max(averageTargetInGainCurve[i], loudTargetInGainCurve[i]);
                    softTargetInGainCurve[i] = Math.Max(softTargetInGainCurve[i], averageTargetInGainCurve[i]);
                }

                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.CouplerGainRemoveExpansion, rule.TargetInputs.SoftLevel, softTargetInGainCurve);
                _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.CouplerGainRemoveExpansion, rule.TargetInputs.AverageLevel, averageTargetInGainCurve);

                // Now remove the 500 - 1000 Hz bump
                foreach (int i in frequencies.Where(k => k > 500 && k < 1100))
                {
                    // Keys strictly between 500 and 1100 Hz are cleared and refilled by
                    // InteroplateMissing, which flattens any bump there.
                    softTargetInGainCurve[i] = Curve.InvalidValue;
                    averageTargetInGainCurve[i] = Curve.InvalidValue;
                    loudTargetInGainCurve[i] = Curve.InvalidValue;
                }

                softTargetInGainCurve.InteroplateMissing();
                averageTargetInGainCurve.InteroplateMissing();
                loudTargetInGainCurve.InteroplateMissing();
            }

            // Runs in every case: loud may sit at most (loud input - average input)/1.5 below
            // average. For example, inputs 80 and 65 allow 10 dB, so an average of 30 keeps loud
            // at 20 or more.
            Curve compressedInputCurveAverageMod = _TatraTransformations.GetBroadbandInput3rdOctave(rule.TargetInputs.AverageLevel, rule.FittingFormula);
            compressedInputCurveAverageMod = Curve.SpectralConvert(compressedInputCurveAverageMod, averageTargetInGainCurve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);

            Curve compressedInputCurveLoudMod = _TatraTransformations.GetBroadbandInput3rdOctave(rule.TargetInputs.LoudLevel, rule.FittingFormula);
            compressedInputCurveLoudMod = Curve.SpectralConvert(compressedInputCurveLoudMod, averageTargetInGainCurve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
            Curve maxGainDifference = MaxGainDifferenceBetweenLevelsRespectingCompressionRatio(compressedInputCurveLoudMod, compressedInputCurveAverageMod);

            foreach (int key in frequencies)
            {
                loudTargetInGainCurve[key] = Math.Max(loudTargetInGainCurve[key], (averageTargetInGainCurve[key] - maxGainDifference[key]));
            }

            // All three curves are converted back onto the display target frequencies before being
            // stored in the array slots.
            frequencies = Zenrovio.Hia.Audiology.Constants.DEFAULT_TARGET_FREQUENCIES_TESLA;
            displayCurves[AVERAGE] = Curve.SpectralConvert(averageTargetInGainCurve, frequencies, ExtensionMethod.UnalteredOriginalExtended);
            displayCurves[SOFT] = Curve.SpectralConvert(softTargetInGainCurve, frequencies, ExtensionMethod.UnalteredOriginalExtended);
            displayCurves[LOUD] = Curve.SpectralConvert(loudTargetInGainCurve, frequencies, ExtensionMethod.UnalteredOriginalExtended);
            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.MVIFinalTargets, rule.TargetInputs.SoftLevel, displayCurves[SOFT]);
            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.MVIFinalTargets, rule.TargetInputs.AverageLevel, displayCurves[AVERAGE]);
            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.MVIFinalTargets, rule.TargetInputs.LoudLevel, displayCurves[LOUD]);
        }

        // Returns the difference between the input spectra scaled by a compression ratio of 1.5.
        private Curve MaxGainDifferenceBetweenLevelsRespectingCompressionRatio(Curve higherSpectrumDb, Curve lowerSpectrumDb)
        {
            Curve premodificationMaximumGain = new Curve();

            foreach (int key in higherSpectrumDb.Keys)
            {
                // For example, 75 and 60 at one key give (75-60)/1.5 = 10. The lower spectrum must
                // hold every key of the higher one.
                double maxGainModification = ((1 / 1.5) * (higherSpectrumDb[key] - lowerSpectrumDb[key]));
                premodificationMaximumGain.Add(key, maxGainModification);
            }

            return premodificationMaximumGain;
        }

        private Curve GetVentIn2ccGain(int[] targetFrequencies, FittingRule rule)
        {
            OutputDebugData("*** GetVentIn2ccGain ***");
            CurveData curveData = new CurveData();
            AudiologyMetadata audiologyMetadata = rule.GetAudiologyMetadata();

            // Vent-in and REUG are looked up from the rule's metadata on the requested frequencies
            // and added.
            Curve ventIn = curveData.GetVentInCurve(audiologyMetadata, targetFrequencies);
            OutputDebugData(ventIn, "ventIn");

            Curve reug = curveData.GetREUGCurve(audiologyMetadata, targetFrequencies);

            Curve reug_ventIn = ventIn.CloneCurve();
            reug_ventIn = reug_ventIn.AddCurve(reug);

            // The hearing aid's RECD comes from GetRECD_HA and is converted onto the same keys
            // before SubtractCurve is applied with it.
            Curve recd = GetRECD_HA(audiologyMetadata, rule.TargetInputs.ProductFamily);
            recd = Curve.SpectralConvert(recd, targetFrequencies, ExtensionMethod.UnalteredOriginalExtended);
            OutputDebugData(recd, "recd_ha");
            reug_ventIn.SubtractCurve(recd); // remove RECD

            return reug_ventIn;
        }

        private static void CheckTargetsForOverlapAndCorrect(IList<Curve> displayCurves)
        {
            // A null list is ignored. Otherwise the first curve's keys are used for every
            // comparison.
            if (displayCurves == null)
            {
                return;
            }

            int[] frequencies = displayCurves[0].Keys.ToArray();
            int startIndex = 1;

            // For each pair with i before j, wherever curve i is below curve j, curve j takes
            // curve i's value, so earlier curves never sit below later ones. With four curves, the
            // pairs are (0,1), (0,2) and (1,2).
            for (int i = 0; i < displayCurves.Count - 2; i++)
            {
                for (int j = startIndex; j < displayCurves.Count - 1; j++)
                {
                    int x1 = i;
                    int y1 = j;

                    foreach (int k in frequencies.Where(key => displayCurves[x1][key] < displayCurves[y1][key]))
                    {
                        displayCurves[j][k] = displayCurves[i][k];
                    }
                }
                startIndex++;
            }
        }   

        public Curve AdjustMaxTargetCurve(Curve maxTargetCurve)
        {
            // The result covers only these seven frequencies. Only valid source values are copied,
            // and other points keep the new curve's initial values.
            int[] frequencies = new[] { 250, 500, 1000, 1500, 2000, 3000, 4000 };
            Curve adjusterMaxCurve = new Curve(frequencies);

            foreach (int i in frequencies)
            {
                if (maxTargetCurve[i] != Curve.InvalidValue)
                {
                    adjusterMaxCurve[i] = maxTargetCurve[i];
                }
            }

            return adjusterMaxCurve;
        }

        public void AdditionalNalNonLinearZenrovioCorrections(Curve realEarInsertionGain, int level, TargetInputs targetInputs)
        {
            // Levels above 95 dB return with the curve unchanged.
            if (level > HIGHEST_SUPPORTED_INPUT_LEVEL)
            {
                return;
            }

            // A 5000 Hz point is added and interpolated when missing, and it stays in the curve
            // afterwards.
            if (!realEarInsertionGain.ContainsKey(5000))
            {
                realEarInsertionGain.Add(5000, Curve.InvalidValue);
                realEarInsertionGain.InterpolateMissingUsingLog10();
            }

            // Offsets come from the NALNonlinearZenrovio metadata and are applied with AddCurve.
            AudiologyMetadata audiologyMetadata = targetInputs.GetAudiologyMetadata(FittingFormula.NALNonlinearZenrovio);
            Curve corrections = new CurveData().GetOffset(audiologyMetadata, null);
            realEarInsertionGain.AddCurve(corrections);
        }

        /// <summary>
        /// Converts insertion gain to 2cc gain. In acoustic environments, the vent's direct path is
        /// removed in the power domain and the MLE subtracted. The hearing aid's RECD is then
        /// removed in every case.
        /// </summary>
        private Curve ConvertREIGTo2ccGain(Curve targetCurve, FittingRule rule)
        {
            int[] frequencies = targetCurve.Keys.ToArray();
            CurveData curveData = new CurveData();
            AudiologyMetadata audiologyMetadata = rule.GetAudiologyMetadata();

            Curve inputCurve = null;

            Curve reug = curveData.GetREUGCurve(audiologyMetadata, frequencies);
            OutputDebugData(reug, "REUG");

            // REIG plus REUG gives the ear level relative to the input. A clone is used so the
            // caller's curve is not changed.
            Curve reig_reug = targetCurve.CloneCurve().AddCurve(reug);

            if (!rule.TargetInputs.MemoryEnvironment.IsNonAcousticEnvironment())
            {
                Curve nodeOCurve = new Curve(frequencies);
                foreach (int frequency in frequencies)
                {
                    // The dB value becomes relative power, 10^(x/10). For example, 20 dB gives
                    // 100.
                    nodeOCurve[frequency] = Math.Pow(_interactionZoneWidth_dB, reig_reug[frequency] / _interactionZoneWidth_dB);
                }
                OutputDebugData(nodeOCurve, "Node O");

                Curve ventIn = curveData.GetVentInCurve(audiologyMetadata, frequencies);
                OutputDebugData(ventIn, "Vent In");

                // The direct path is REUG plus vent-in, also turned into power.
                Curve nodeNCurve = reug.CloneCurve();
                nodeNCurve = nodeNCurve.AddCurve(ventIn);

                Curve nodeNDPCurve = new Curve(frequencies);
                foreach (int frequency in frequencies)
                {
                    nodeNDPCurve[frequency] = Math.Pow(_interactionZoneWidth_dB, nodeNCurve[frequency] / _interactionZoneWidth_dB);
                }

                OutputDebugData(nodeNDPCurve, "Node N Direct path power");

                // The aid's share is total power minus direct-path power. For example, 100 - 10 =
                // 90.
                Curve nodeLPreOptCurve = nodeOCurve.SubtractCurve(nodeNDPCurve);

                OutputDebugData(nodeLPreOptCurve, "Node L");

                Curve nodeLCurve = new Curve(nodeLPreOptCurve.Keys.ToArray());

                foreach (int frequency in nodeLCurve)
                {
                    // Power is floored at 0.01, which is -20 dB, so CheckedLog10 never gets zero
                    // or a negative. For example, 90 gives 10*log10(90) = about 19.5 dB.
                    double valueDigits10 = Math.Max(nodeLPreOptCurve[frequency], 0.01);
                    nodeLCurve[frequency] = _interactionZoneWidth_dB * CheckedLog10(valueDigits10);
                }

                inputCurve = nodeLCurve.CloneCurve();
                // The MLE is subtracted after the power step.
                Curve qCurve = curveData.GetConsolidatedMLECurve(audiologyMetadata, frequencies);
                inputCurve = inputCurve.SubtractCurve(qCurve);
            }
            else
            {
                // Non-acoustic environments have no vent path or MLE, so REIG plus REUG is used
                // directly.
                inputCurve = reig_reug;
            }

            OutputDebugData(inputCurve, "nodeLCurve");

            // The RECD gets the tubing correction for matrix ranking before being regridded and
            // subtracted.
            Curve tubingCorrection = GetRECD_HA(audiologyMetadata, rule.TargetInputs.ProductFamily);
            ApplyTubingModificationForMatrixRank(rule.TargetInputs, tubingCorrection);
            tubingCorrection = Curve.SpectralConvert(tubingCorrection, frequencies, ExtensionMethod.UnalteredOriginalExtended);

            OutputDebugData(tubingCorrection, "rech_ha");
            
            Curve nodeHCurve = inputCurve.SubtractCurve(tubingCorrection).CloneCurve();
            
            OutputDebugData(nodeHCurve, "nodeH");
            Curve couplerCurve = new Curve(frequencies);
            // The values go into a new curve that takes the original's Inputs and ConstantInput,
            // so level labels survive the conversion.
            couplerCurve.TransferValuesIn(frequencies, nodeHCurve.Values.ToArray()); // G'

            OutputDebugData(couplerCurve, "couplerSPL");
            couplerCurve.Inputs = targetCurve.Inputs;
            couplerCurve.ConstantInput = targetCurve.ConstantInput;
            targetCurve = couplerCurve;

            return targetCurve;
        }

        private Curve GetRECD_HA(AudiologyMetadata metadata, ProductFamily productFamily)
        {
            Curve rechaCurve;
            ModelingVent modelingVent = metadata.VentCategory;

            // The metadata's vent category is saved because Velradex products temporarily use the
            // coupler category.
            try
            {
                if (productFamily.IsVelradexProductFamily())
                {
                    metadata.VentCategory = ModelingVent.Coupler;
                }

                rechaCurve = Transformations.CorrectAudilogyCurveUsingRECD(metadata);
            }
            finally
            {
                // The finally block restores the category even if the RECD lookup throws, so the
                // shared metadata object keeps its vent setting.
                metadata.VentCategory = modelingVent;
            }

            return rechaCurve;
        }

        private static Curve ConvertTargetFromGainToOutput(Curve targetCurve, FittingRule rule, Curve input)
        {
            OutputDebugData(targetCurve.Inputs, "gain to output inputs");

            TargetInputs targetInputs = rule.TargetInputs;
            bool isNonAcousticEnvironment = targetInputs.MemoryEnvironment.IsNonAcousticEnvironment();

            int[] frequencies = targetCurve.Keys.ToArray();

            // For non-acoustic environments the input filter is added to the input, undoing its
            // subtraction during the insertion-gain step.
            if(isNonAcousticEnvironment)
            {
                ProductType productType = rule.TargetInputs.Style.ConvertToProductType();
                Curve nonAcousticInputFilter = new CurveData().GetNonAcousticInputFilterData(targetInputs.MemoryEnvironment, productType, frequencies);
                input = input.AddCurve(nonAcousticInputFilter);
            }
            // Spatial offsets are removed from the input before it is added.
            if (targetInputs.ApplySpatialHearingOffsets)
            {
                Curve corrections = new CurveData().GetSpatialHearingOffsets(targetInputs.GetAudiologyMetadata(rule.FittingFormula), Zenrovio.Hia.Audiology.Constants.DEFAULT_TARGET_FREQUENCIES_TESLA);

                input = input.SubtractCurve(corrections);
            }
            
            // Output is gain plus input. For example, 20 dB gain with a 60 dB input gives 80.
            targetCurve = targetCurve.AddCurve(input);

            // direct acoustic coupling without earmold
            if (targetInputs.Coupler == Coupler.CouplerOnly)
            {
                // With CouplerOnly, REUG is added. Otherwise, acoustic environments add the
                // matrix-rank-adjusted MLE, and non-acoustic ones add nothing more.
                Curve reugCurve = rule.GetREUGCurve();
                Curve reugConvertedCurve = Curve.SpectralConvert(reugCurve, frequencies, ExtensionMethod.UnalteredOriginalExtended);

                targetCurve = targetCurve.AddCurve(reugConvertedCurve);
                OutputDebugData(reugConvertedCurve, "REUG");
            }
            else if (!isNonAcousticEnvironment)
            {
                Curve mleCurve = rule.GetMLECurve();
                ApplyMLEModificationForMatrixRank(rule.TargetInputs, mleCurve);
                mleCurve = Curve.SpectralConvert(mleCurve, frequencies, ExtensionMethod.UnalteredOriginalExtended);
                OutputDebugData(mleCurve, "MLE");

                targetCurve = targetCurve.AddCurve(mleCurve);
            }

            return targetCurve;
        }

        /// <summary>
        /// Reverses ConvertREIGTo2ccGain for each curve below the maximum-level index: add RECD and
        /// MLE, add direct-path power, convert back to dB and apply REUG.
        /// </summary>
        private void ConvertTargetsFrom2CCGainToREIG(Curve[] targetCurves, FittingRule rule)
        {
            int index = 0;
            // All curves are handled on the first curve's frequency set, so they must share its
            // keys.
            int[] frequencySet = targetCurves[0].Keys.ToArray();

            CurveData curveData = new CurveData();
            AudiologyMetadata audiologyMetadata = rule.GetAudiologyMetadata();

            // recd_ha
            Curve recd = GetRECD_HA(audiologyMetadata, rule.TargetInputs.ProductFamily);
            ApplyTubingModificationForMatrixRank(rule.TargetInputs, recd);
            recd = Curve.SpectralConvert(recd, frequencySet, ExtensionMethod.UnalteredOriginalExtended);
            OutputDebugData(recd, "rech_ha");

            // REUG
            Curve reug = curveData.GetREUGCurve(audiologyMetadata, frequencySet);
            OutputDebugData(reug, "REUG");

            // MLE and vent-in are read once and reused for every curve.
            Curve mle = curveData.GetConsolidatedMLECurve(audiologyMetadata, frequencySet);

            Curve ventIn = curveData.GetVentInCurve(audiologyMetadata, frequencySet);
            OutputDebugData(ventIn, "Vent In");

            Curve nodePrime = reug.CloneCurve();
            nodePrime = nodePrime.AddCurve(ventIn);

            Curve directPathNodeN = new Curve(frequencySet);
            foreach (int f in frequencySet)
            {
                // The direct path becomes relative power, 10^(x/10). For example, 10 dB gives 10.
                directPathNodeN[f] = Math.Pow(_interactionZoneWidth_dB, nodePrime[f] / _interactionZoneWidth_dB);
            }

            OutputDebugData(directPathNodeN, "Node N Direct path power");

            foreach (Curve spl in targetCurves)
            {
                // Only curves before the maximum-level index are converted. The counter advances
                // only inside this branch.
                if (index < Zenrovio.Hia.Audiology.Constants.MAX_LEVEL_INDEX)
                {
                    spl.AddCurve(recd);

                    if (!rule.TargetInputs.MemoryEnvironment.IsNonAcousticEnvironment())
                    {
                        //Add MLE
                        spl.AddCurve(mle);

                        //Turn A into L
                        Curve splPower = new Curve(frequencySet);

                        // Each value becomes power. For example, 20 dB gives 100. Adding the
                        // direct path's 10 gives 110, and 10*log10(110) is about 20.4 dB.
                        foreach (int key in frequencySet)
                        {
                            splPower[key] = Math.Pow(_interactionZoneWidth_dB, spl[key] / _interactionZoneWidth_dB);
                        }

                        OutputDebugData(splPower, "Node O");

                        Curve power = splPower.AddCurve(directPathNodeN);
                        OutputDebugData(power, "Node L");

                        Curve nodeL = new Curve(power.Keys.ToArray());

                        foreach (int key in nodeL)
                        {
                            // The 0.01 floor keeps the log argument positive, so the result is no
                            // lower than -20 dB.
                            double value = Math.Max(power[key], 0.01);
                            nodeL[key] = _interactionZoneWidth_dB * CheckedLog10(value);
                        }

                        spl.TransferValuesIn(frequencySet, nodeL.Values.ToArray()); // G'
                    }

                    // REUG is applied with SubtractCurve as the last step for every converted
                    // curve.
                    spl.SubtractCurve(reug);

                    index++;
                }
            }
        }

        private Curve BuildCompressionRatiosForEachFrequency(int softLevel, int averageLevel, Curve softCurve, Curve averageCurve)
        {
            // Delegates to the shared Corrections routine, passing both levels and curves
            // unchanged.
            return Corrections.BuildCompressionRatioForEachFrequency(softLevel, averageLevel, softCurve, averageCurve);
        }
		
        private void ApplyWFACorrections(Curve rollOffCurveREIG, Curve audiogram)
        {
            // Work is done on a copy with 5000 and 6000 Hz points added and interpolated. Only
            // keys the original already had are copied back.
            Curve rollOffCurveREIGCopy = rollOffCurveREIG.CloneCurve();
            if (!rollOffCurveREIGCopy.ContainsKey(6000))
            {
                rollOffCurveREIGCopy.Add(6000, Curve.InvalidValue);
            }
            if (!rollOffCurveREIGCopy.ContainsKey(5000))
            {
                rollOffCurveREIGCopy.Add(5000, Curve.InvalidValue);
            }
            rollOffCurveREIGCopy.InterpolateMissingUsingLog10();

            // A rise from 5000 to 6000 Hz of less than 3.392 dB is raised to exactly that. For
            // example, 20 and 21 make 6000 Hz 23.392.
            double actualSlope = rollOffCurveREIGCopy[6000] - rollOffCurveREIGCopy[5000];
            if (actualSlope < 3.392)
            {
                rollOffCurveREIGCopy[6000] = rollOffCurveREIGCopy[5000] + 3.392;
            }

            // If 250 or 500 Hz is valid and below 50 dB HL, every key up to 1000 Hz takes the 1000
            // Hz value. TakeWhile relies on ascending keys.
            if (audiogram[250] < 50 && audiogram[250] != Curve.InvalidValue || audiogram[500] < 50 && audiogram[500] != Curve.InvalidValue)
            {
                int[] frequencies = rollOffCurveREIGCopy.Keys.ToArray();
                foreach (int hz in frequencies.TakeWhile(key => key <= 1000))
                {
                    rollOffCurveREIGCopy[hz] = rollOffCurveREIGCopy[1000];
                }
            }

            foreach (int j in rollOffCurveREIG.Keys.ToArray())
            {
                rollOffCurveREIG[j] = rollOffCurveREIGCopy[j];
            }
        }

        private double CheckedLog10(double x)
        {
            const string mathException = "The argument of the Log10() function must be greater than zero.";
            // NaN, zero and negative arguments throw AudiologyException instead of returning NaN
            // or negative infinity.
            bool isArgumentInvalid = (double.IsNaN(x) || x <= 0);

            if (isArgumentInvalid)
            {
                throw new AudiologyException(mathException);
            }

            return Math.Log10(x);
        }

        private static void ApplyMLEModificationForMatrixRank(TargetInputs targetInputs, Curve curveToCorrect)
        {
            // Applied only for matrix ranking on the three listed RITE shell codes. Other styles
            // return the curve unchanged.
            if (targetInputs.ApplyOffsetsForMatrixRank)
            {
                ShellCode shellCode = targetInputs.Style.StyleToShellCode();

                if (shellCode == ShellCode.RiteCicInside || shellCode == ShellCode.RiteWTw || shellCode == ShellCode.RiteInTheEar)
                {
                    int[] frequencies = curveToCorrect.Keys.ToArray();
                    // The MLE correction table is converted onto the curve's keys and added only
                    // where both values are valid.
                    Curve riteTuningCorrection = new Curve(frequencies, Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(Corrections.MatrixRankingCorrections.MLE.Keys.ToArray(), Corrections.MatrixRankingCorrections.MLE.Values.ToArray(), frequencies, ExtensionMethod.UnalteredOriginalExtended, ExtensionMethod.UnalteredOriginalExtended));
                    foreach (int key in curveToCorrect)
                    {
                        if (curveToCorrect[key] != Curve.InvalidValue && riteTuningCorrection[key] != Curve.InvalidValue)
                        {
                            curveToCorrect[key] = curveToCorrect[key] + riteTuningCorrection[key];
                        }
                    }
                }
            }
        }

        private static void ApplyTubingModificationForMatrixRank(TargetInputs targetInputs, Curve curveToCorrect)
        {
            // Only RiteCicInside styles outside the listed Opal and Topaz families get the
            // power-tubing difference.
            if (targetInputs.ApplyOffsetsForMatrixRank && targetInputs.Style.StyleToShellCode() == ShellCode.RiteCicInside &&
                !targetInputs.ProductFamily.IsOpalOneProductFamily() && !targetInputs.ProductFamily.IsTopazOneProductFamily() &&
                !targetInputs.ProductFamily.IsTopazTwoProductFamily() && !targetInputs.ProductFamily.IsTopazThreeProductFamily())
            {
                int[] frequencies = curveToCorrect.Keys.ToArray();
                // The tubing table is regridded onto the curve's keys and added only where both
                // values are valid.
                Curve tubingCurveToCorrect = new Curve(frequencies, Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(Corrections.MatrixRankingCorrections.PowerTubingDifference.Keys.ToArray(), Corrections.MatrixRankingCorrections.PowerTubingDifference.Values.ToArray(), frequencies, ExtensionMethod.UnalteredOriginalExtended, ExtensionMethod.UnalteredOriginalExtended));
                foreach (int key in curveToCorrect)
                {
                    if (curveToCorrect[key] != Curve.InvalidValue && tubingCurveToCorrect[key] != Curve.InvalidValue)
                    {
                        curveToCorrect[key] = curveToCorrect[key] + tubingCurveToCorrect[key];
                    }
                }
            }
        }

        private static Curve CalculateNALRREIG(Greener greenerRule)
        {
            Curve htl = greenerRule.TargetInputs.Audiogram.CloneCurve();
            htl.InterpolateMissingUsingLog10();

            Curve linearNALRNL1ValuesAtGreenerFreqSet = new Curve(Constants.LINEAR_FORMULA_FREQUENCIES);
            // NAL-R insertion gain is calculated on the linear-formula frequencies from the
            // gap-filled audiogram.
            Nal2Rule.CalculateNALRREIG(htl, linearNALRNL1ValuesAtGreenerFreqSet);
            Curve linearNALRNL1CorrectionValuesAtGreenerFreqSet = linearNALRNL1ValuesAtGreenerFreqSet.CloneCurve();
            // The curve is spectrally converted onto its own keys before being returned.
            linearNALRNL1CorrectionValuesAtGreenerFreqSet.TransferValuesIn(linearNALRNL1ValuesAtGreenerFreqSet.Keys.ToArray(), Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(linearNALRNL1ValuesAtGreenerFreqSet.Keys.ToArray(), linearNALRNL1ValuesAtGreenerFreqSet.Values.ToArray(), linearNALRNL1ValuesAtGreenerFreqSet.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended, ExtensionMethod.UnalteredOriginalExtended));
            return linearNALRNL1CorrectionValuesAtGreenerFreqSet;
        }

        private void CalculateFittingRuleBasedOnNAL_RandNAL_NL1(Greener greenerRule, Curve curve)
        {
            // The level is taken from the curve's ConstantInput and truncated to int.
            int level = (int)curve.ConstantInput;

            //Calculating NALR and getting 3rd octave frequency data
            Curve linearNALRNL1CorrectionValuesAtGreenerFreqSet = CalculateNALRREIG(greenerRule);
            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.NALRRealEarInsertionGain, level, linearNALRNL1CorrectionValuesAtGreenerFreqSet);

            linearNALRNL1CorrectionValuesAtGreenerFreqSet.InterpolateMissingUsingLog10();

            // NAL-R is gap-filled and regridded onto the curve's keys so the averaging below lines
            // up.
            linearNALRNL1CorrectionValuesAtGreenerFreqSet = Curve.SpectralConvert(linearNALRNL1CorrectionValuesAtGreenerFreqSet, curve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);

            foreach (int key in curve)
            {
                if (curve[key] != Curve.InvalidValue)
                {
                    // Valid points become the mean of this curve and NAL-R. For example, 20 and 30
                    // give 25. Invalid points stay invalid.
                    curve[key] = (curve[key] + linearNALRNL1CorrectionValuesAtGreenerFreqSet[key]) / 2;
                }
            }

            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.EStatAverage, level, curve);

            // The eSTAT offset is computed from a clone of the averaged curve, so computing it
            // cannot change the curve it is added to.
            Curve reCorrections = eSTATOffset(greenerRule, level, curve.CloneCurve());
            Curve ConvertedReCorrections = Curve.SpectralConvert(reCorrections, curve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
            curve.AddCurve(ConvertedReCorrections);
            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.EStatOffsets, level, ConvertedReCorrections);
            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.EStatWithOffsetsApplied, level, curve);

            // The Ototronix offset is added last, and only for Velradex products.
            ApplyAdditionalOffsetCurve(greenerRule, curve);
        }

        private void ApplyAdditionalOffsetCurve(FittingRule fittingRule, Curve curve)
        {
            // Non-Velradex products return immediately, so the Ototronix library is not called for
            // them.
            if(!fittingRule.TargetInputs.ProductFamily.IsVelradexProductFamily())
            {
                return;
            }

            int[] firmwareFrequencies = _frequencySetProvider.FirmwareChannelCenterFrequencies;
            TargetInputs targetInput = fittingRule.TargetInputs;

            Ototronix ototronix = new Ototronix();
            Ototronix.Input input = new Ototronix.Input();
            Ototronix.Offset output = new Ototronix.Offset();

            InitializeOtotronixInputs(targetInput, input);
            // Uses the same input lists as Intellifit and MaxAI. Codes 0 and 1 count as success.
            int returnCode = ototronix.Correction(input, output);

            if (returnCode != 0 && returnCode != 1)
            {
                throw new AudiologyException("Failed to generate Ototronix offset : " + (Ototronix.errorCode)returnCode);
            }

            // The offset is keyed by firmware channel centre frequencies and regridded onto the
            // curve's keys before AddCurve.
            Curve displayCurve = new Curve(firmwareFrequencies, output.offset.ToArray());
            displayCurve = Curve.SpectralConvert(displayCurve, curve.Keys.ToArray(), ExtensionMethod.UnalteredOriginalExtended);
            OutputDebugData(displayCurve, "Ototronix offset curve");
            curve.AddCurve(displayCurve);
        }

        protected virtual Curve eSTATOffset(FittingRule fittingRule, int currentInputLevel, Curve insertionGain)
        {
            // m and b are looked up for the level on the eSTAT target frequencies, and the gain is
            // regridded onto them.
            int[] frequenciesSet = Zenrovio.Hia.Audiology.Constants.DEFAULT_ESTAT_TARGET_FREQUENCIES_TESLA;
            CurveData curveData = new CurveData();
            AudiologyMetadata audiologyMetadata = fittingRule.GetAudiologyMetadata();
            Curve m = curveData.Get_eSTATOffset_M(audiologyMetadata, currentInputLevel, frequenciesSet);
            Curve b = curveData.Get_eSTATOffset_B(audiologyMetadata, currentInputLevel, frequenciesSet);

            Curve convertedInGain = Curve.SpectralConvert(insertionGain, frequenciesSet, ExtensionMethod.UnalteredOriginalExtended);           
            Curve correctedHearingAid = new Curve(frequenciesSet);

            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.EStatOffsetParameterM, currentInputLevel, m);
            _targetGenerationLog.LogCurveForInputLevel(TargetGenerationStep.EStatOffsetParameterB, currentInputLevel, b);

            foreach (int key in frequenciesSet)
            {
                // The upper limit of 10 dB on the Estat offset formula is what NAL constrains it to in the 'Current Thresholds' mode, which is what we normally use for fitting
                correctedHearingAid[key] = Limit(m[key] * convertedInGain[key] + b[key], -10, _interactionZoneWidth_dB);
            }

            // And then apply the further correction specifically for matrix ranking only
            if (fittingRule.TargetInputs.ApplyOffsetsForMatrixRank)
            {
                // The matrix-rank +3 dB is added after clamping, so results can reach 13 dB. For
                // example, m 0.5, gain 20 and b -4 give 6, then 9.
                correctedHearingAid.AddCurve(3);
            }

            return correctedHearingAid;
        }

        private Curve MusicTargetOffset(FittingRule fittingRule, int currentInputLevel, Curve insertionGain)
        {
            // Uses the gain's own keys, so the result lines up with the curve it is added to.
            int[] frequencies = insertionGain.Keys.ToArray();

            CurveData curveData = new CurveData();
            AudiologyMetadata audiologyMetadata = fittingRule.GetAudiologyMetadata();
            Curve m = curveData.Get_MusicTargetOffset_M(audiologyMetadata, currentInputLevel, frequencies);
            Curve b = curveData.Get_MusicTargetOffset_B(audiologyMetadata, currentInputLevel, frequencies);
            Curve convertedInGain = Curve.SpectralConvert(insertionGain, frequencies, ExtensionMethod.UnalteredOriginalExtended);          
            Curve correctedHearingAid = new Curve(frequencies);

            foreach (int key in frequencies)
            {
                // Each point is m*gain+b, clamped to between -10 and 10 dB. For example, m 0.4,
                // gain 30 and b 2 give 14, clamped to 10.
                correctedHearingAid[key] = Limit(m[key] * convertedInGain[key] + b[key], -10, _interactionZoneWidth_dB);
            }
            return correctedHearingAid;
        }


        /// <summary>
        /// Clamps value to the closed range [min, max]. For example, with -10 and 10, the value -12
        /// becomes -10 and 7 stays 7.
        /// </summary>
        private static double Limit(double value, double min, double max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }

        #endregion Methods for generating each of the rules which will return their respective target being TeslaTargetVisitor is the class for Tesla
    }
}
