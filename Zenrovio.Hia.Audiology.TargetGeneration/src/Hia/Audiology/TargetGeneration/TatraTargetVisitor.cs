using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Configuration;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using DSLIOWrapper;
using Zenrovio.Hia.Audiology.Nl1Wrapper;
using Zenrovio.Hia.Audiology.NL2Wrapper;
using OtotronixWrapper;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// The Tatra Version generator.  This is designed to be able to generate a set of Discrete data.
    /// </summary>
    // ReSharper restore CommentTypo
    internal class TatraTargetVisitor : IFittingRuleGeneration
    {
        /// <summary>
        /// Trace output is written only when the switch level is exactly Info.
        /// </summary>
        static readonly TraceSwitch m_targetGenerationSwitch = new TraceSwitch("TargetGeneration", "Target information");

        #region const

        private const int HIGHEST_SUPPORTED_INPUT_LEVEL = 95;
        private const int CHANNELS = 1;
        private const int WBCT = 50;
        private const int NUMBER_OF_NON_MAX_OUTPUT_TARGETS = 3;
        private readonly TatraTransformations _TatraTransformations;
        private const double ARBITRARY_VALUE_TO_KEEP_LOGARITHM_ARGUMENT_POSITIVE = 1e-14;

        public TransformationBase Transformations
        {
            get { return _TatraTransformations; }
        }
        #endregion

        #region Variables

        /// <summary>
        /// Nineteen ones, one per NAL third-octave band, putting every band in one channel.
        /// </summary>
        private readonly double[] CHANNEL_XOVERS = new[] { 1.0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        private readonly int SOFT = Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX;
        private readonly int AVERAGE = Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX;
        private readonly int LOUD = Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX;

        private readonly IFrequencySetProvider _frequencySetProvider;
        protected readonly TatraCorrections TatraCorrections;
        /// <summary>
        /// Temporary data required for the generation of targets.
        /// </summary>
        private readonly Dictionary<int, Curve> m_nodeHCurves = new Dictionary<int, Curve>();
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraTargetVisitor"/> class.
        /// </summary>
        public TatraTargetVisitor(IFrequencySetProvider frequencySetProvider)
        {
            _TatraTransformations = new TatraTransformations(frequencySetProvider);
            TatraCorrections = new TatraCorrections(frequencySetProvider);
            _frequencySetProvider = frequencySetProvider;
        }
        #endregion
        #region ElrotoNonLinearRule

        /// <summary>
        /// Generates the target for a Elroto Non Linear formula
        /// </summary>
        /// <param name="elroto">The elroto.</param>
        /// <exception cref="System.NotImplementedException">TatraTargetVisitor does not support the ElrotoNonLinearRule FittingRule</exception>
        public virtual void GenerateTarget(ElrotoNonLinearRule elroto)
        {
            throw new NotImplementedException("TatraTargetVisitor does not support the ElrotoNonLinearRule FittingRule");
        }
        #endregion

        #region MusicZenrovioRule Rule

        /// <summary>
        /// Generates the target for a Starke Music
        /// </summary>
        /// <param name="musicRule"></param>
        /// <exception cref="NotImplementedException">TatraTargetVisitor does not support the MusicZenrovio FittingRule</exception>
        public void GenerateTarget(MusicZenrovioRule musicRule)
        {
            throw new NotImplementedException("TatraTargetVisitor does not support the MusicZenrovio FittingRule");
        }
        #endregion

        #region Medtronic Rule

        /// <summary>
        /// Generates the target for a Medtronic
        /// </summary>
        /// <param name="notUsed"></param>
        /// <exception cref="NotImplementedException">TatraTargetVisitor does not support the Medtronic FittingRule</exception>
        public void GenerateTarget(MedtronicRule notUsed)
        {
            throw new NotImplementedException("TatraTargetVisitor does not support the Medtronic FittingRule");
        }
        #endregion

        #region Dslio5 Rule

        /// <summary>
        /// Generates the target for a Zenrovio DSL v5
        /// </summary>
        /// <param name="dsl5Rule"></param>
        /// <exception cref="AudiologyException">Target inputs or target data are missing</exception>
        public void GenerateTarget(Dslio5Rule dsl5Rule)
        {
            if (dsl5Rule.TargetInputs == null)
            {
                throw new AudiologyException("Target inputs should not be null");
            }
            if (dsl5Rule.TargetData == null)
            {
                throw new AudiologyException("Target data should not be null");
            }
            dsl5Rule.TargetInputs.NativeInputStimulus = InputStimulus.Speech;
            dsl5Rule.TargetInputs.NativeTargetMode = TargetMode.Output;

            var dsLv5Wrapper = dsl5Rule.TargetInputs.DSLv5Wrapper;
            dsl5Rule.SetDSLInputData(dsLv5Wrapper, Transformations);
            var index = 0;
            // With fewer than two valid audiogram points no target curve is stored, but the flags
            // below are still set.
            if (dsl5Rule.TargetInputs.Audiogram.CountOfValid >= 2)
            {
                Curve targetCurve = null;
                const string appSettingPath = "UseDSL5DefaultSpeechForTargets";

                var configValue = ConfigurationManager.AppSettings[appSettingPath];
                if (configValue != null)
                {
                    // Any value other than "true", in any letter case, turns the Zenrovio LTASS on.
                    // "true" selects the DSL default speech. If the key is absent, the existing
                    // setting is kept.
                    dsl5Rule.TargetInputs.UseZenrovioLTASS = configValue.ToLower(CultureInfo.InvariantCulture) != "true";
                }

                dsLv5Wrapper.SetZenrovioLTASS(dsl5Rule.TargetInputs.UseZenrovioLTASS);

                foreach (var level in dsl5Rule.TargetInputs.InputLevels)
                {
                    // Levels up to 80 dB come straight from DSL. A higher level reuses targetCurve
                    // from the previous pass, so the level list must start with a level of 80 dB
                    // or below, or targetCurve is still null.
                    if (level <= 80)
                    {
                        var zenrovioLtass = TatraCorrections.GetSpeechLTASSInThirdOctaves(level);
                        dsLv5Wrapper.SetSpeechInputLTASS(zenrovioLtass);
                        targetCurve = Curve.ConvertFromSortedList(dsLv5Wrapper.CalculateTarget(level));
                    }
                    else
                    {
                        // The target at 80 dB is worked out again before reading compression
                        // thresholds, so the thresholds match the 80 dB state rather than the last
                        // level computed.
                        dsLv5Wrapper.CalculateTarget(80);
                        var compressionThresholds = Curve.ConvertFromSortedList(dsLv5Wrapper.GetRawCompressionThresholds());
                        foreach (var frequency in compressionThresholds)
                        {
                            // Threshold frequencies missing from the previous curve are added as
                            // BAD_RESPONSE, so the indexer below finds a key at every threshold
                            // frequency.
                            if (!targetCurve.ContainsKey(frequency))
                            {
                                targetCurve.Add(frequency, Constants.BAD_RESPONSE);
                            }
                        }
                        var extrapolatedCurve = new Curve(compressionThresholds.Keys.ToArray());
                        // The offset uses the loud minus average difference from TargetInputs, not
                        // the current input level. For example, 80 and 65 give a 15 dB difference.
                        var levelDifference = dsl5Rule.TargetInputs.LoudLevel - dsl5Rule.TargetInputs.AverageLevel;
                        foreach (var frequency in compressionThresholds)
                        {
                            extrapolatedCurve[frequency] = targetCurve[frequency] == Constants.BAD_RESPONSE
                                ? Constants.BAD_RESPONSE
                                : targetCurve[frequency] + levelDifference / compressionThresholds[frequency];
                        }
                        extrapolatedCurve.InteroplateMissing();
                        targetCurve = extrapolatedCurve;
                    }
                    targetCurve.ConstantInput = level;
                    targetCurve.Inputs.SetAllTo(level);
                    dsl5Rule.ApplyStyleCorrections(targetCurve, dsl5Rule.TargetInputs.Style);
                    Dslio5Rule.CheckForInvalidDSL5Levels(targetCurve);

                    //Adding "Fake" responses to get a good curve fit. The actual
                    //curve fit is done on the GUI.  

                    targetCurve.Add(100, Constants.BAD_RESPONSE);
                    targetCurve.Add(125, Constants.BAD_RESPONSE);
                    targetCurve.Add(160, Constants.BAD_RESPONSE);

                    // Spectrally convert the targets back to 1/3 octaves                     
                    SpectralConverter.ConvertFrequencySet(targetCurve, ExtensionMethod.LowEndFirst, ExtensionMethod.LowEndFirst);
                    if (dsl5Rule.TargetInputs.UseZenrovioRollHighAndLowFrequencyRollOff)
                    {
                        // PR 594 fixes, rolling off below 750 Hz on TAEL rules at request of product management to match target formula
                        dsl5Rule.ApplyRollOff(targetCurve, dsl5Rule.FittingFormula);
                    }

                    //Save off the target data in the Target data store
                    SetTargetCurve(dsl5Rule, index, targetCurve);
                    index++;
                }
            }

            dsl5Rule.TargetData.CanInterpolate = true;
            dsl5Rule.TargetData.EnforceUpperLimits = false;
            dsl5Rule.TargetData.IsInputLevelSpecific = true;
            dsl5Rule.TargetData.IsLinear = false;
        }

        #endregion

        #region NAL Non Linear Rule

        /// <summary>
        /// Generates the target for a NAL Non Linearity
        /// </summary>
        /// <param name="nalNonLinear"></param>
        /// <exception cref="AudiologyException">Target is not ready for generation, No fitting rule found </exception>
        public void GenerateTarget(NALNonLinearRule nalNonLinear)
        {
            nalNonLinear.TargetData.EnforceUpperLimits = false;
            nalNonLinear.TargetInputs.NativeInputStimulus = InputStimulus.Speech;
            nalNonLinear.TargetInputs.NativeTargetMode = TargetMode.Output;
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

            var nalStyle = Corrections.ConvertAudiologyStyleToNalStyle(nalNonLinear.TargetInputs.Style);

            //Create the audiogram data
            var airThresholds = new Curve(Constants.NALFrequencies);
            airThresholds.CopyNalThirdOctaveByIndex(nalNonLinear.TargetInputs.Audiogram.CloneCurve());

            var bCnalThirdOctaveByIndex = new Curve(Constants.NALFrequencies);

            foreach (var key in airThresholds.Keys)
            {
                // The bone curve starts with no values here, so every frequency with a valid air
                // threshold gets that value as its bone threshold.
                if (airThresholds[key] != Constants.BAD_RESPONSE && bCnalThirdOctaveByIndex[key] == Constants.BAD_RESPONSE)
                {
                    bCnalThirdOctaveByIndex[key] = airThresholds[key];
                }
            }

            // The NAL wrapper uses 999 for a missing threshold. Values are cast to int, so
            // fractional dB thresholds are truncated.
            bCnalThirdOctaveByIndex.Replace(Constants.BAD_RESPONSE, 999);
            airThresholds.Replace(Constants.BAD_RESPONSE, 999);
            var airThresholdsNal = new int[Constants.NALFrequencies.Length];
            for (var idx = 0; idx < airThresholds.Count; idx++)
            {
                airThresholdsNal[idx] = (int)airThresholds.GetByIndex(idx);
            }

            var boneThresholdsNal = new int[Constants.NALFrequencies.Length];
            for (var idx = 0; idx < bCnalThirdOctaveByIndex.Count; idx++)
            {
                boneThresholdsNal[idx] = (int)bCnalThirdOctaveByIndex.GetByIndex(idx);
            }

            var reugArray = new double[Constants.NALThirdOctaveFrequencies.Length];
            NalNonLinear.SetREUG(reugArray, 1, Corrections.GetNALBirthDate(nalNonLinear.TargetInputs.BirthDate), (int)nalNonLinear.TargetInputs.Directionality, (int)nalNonLinear.TargetInputs.MicLocation);
            NalNonLinear.SetREDD(new double[Constants.NALThirdOctaveFrequencies.Length]);
            NalNonLinear.SetRECD(Transformations.CorrectAudilogyCurveUsingRECD(nalNonLinear.GetAudiologyMetadata()).GetValuesForFrequencySetInterpolated(Constants.NALThirdOctaveFrequencies));
            NalNonLinear.SetBandWidthCorrections(1, CHANNEL_XOVERS, nalNonLinear.TargetInputs.WideBandCompressionThreshold);

            var targetIndex = 0;
            foreach (var inputLevel in nalNonLinear.TargetInputs.InputLevels)
            {
                //Now generate a target.
                var speechGain = new double[Constants.NALThirdOctaveFrequencies.Length];
                var index = 0;
                Array.ForEach(speechGain, r => speechGain[index++] = Constants.BAD_RESPONSE);
                speechGain = NalNonLinear.GetSpeech_O_Gram(airThresholdsNal, boneThresholdsNal, inputLevel, (int)nalNonLinear.TargetInputs.Directionality, (int)nalNonLinear.TargetInputs.MicLocation);
                var outputCurve = new Curve(Constants.NALThirdOctaveFrequencies);
                outputCurve.TransferValuesIn(Constants.NALThirdOctaveFrequencies , speechGain);
                // 999 values coming back from the wrapper are turned into BAD_RESPONSE before the
                // spectral conversion.
                outputCurve.Replace(999, Constants.BAD_RESPONSE);

                var outputCurve1 = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES);
                outputCurve.ConstantInput = inputLevel;
                outputCurve1.TransferValuesIn(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, SpectralConverter.ConvertFrequencySet(outputCurve.Keys.ToArray(), outputCurve.Values.ToArray(), Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.LowEndFirst, ExtensionMethod.LowEndFirst));
                outputCurve1.ConstantInput = inputLevel;
                nalNonLinear.AdditionalCorrections(outputCurve1, inputLevel);
                nalNonLinear.ApplyStyleCorrections(outputCurve1, nalNonLinear.TargetInputs.Style);
                nalNonLinear.ApplyRollOff(outputCurve1, nalNonLinear.FittingFormula);
                //Save off a copy of the data in the central data store.
                nalNonLinear.TargetData.SetTargetCurve(targetIndex, outputCurve1);
                targetIndex++;
            }
            nalNonLinear.TargetData.CanInterpolate = true;
            nalNonLinear.TargetData.IsInputLevelSpecific = true;
            nalNonLinear.TargetData.EnforceUpperLimits = false;
            nalNonLinear.TargetData.IsLinear = false;
        }

        #endregion

        #region NAL Non Linear Rule 2

        /// <summary>
        /// Generates the target for a NAL Non Linearity 2
        /// </summary>
        /// <param name="nalNonLinear2"></param>
        /// <exception cref="AudiologyException">Target is not ready for generation, No fitting rule found </exception>
        public void GenerateTarget(NALNonLinear2Rule nalNonLinear2)
        {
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

            var targetInputs = nalNonLinear2.TargetInputs;
            nalNonLinear2.TargetData.EnforceUpperLimits = false;
            targetInputs.NativeInputStimulus = InputStimulus.Speech;
            targetInputs.NativeTargetMode = TargetMode.Output;

            var nalStyle = Corrections.ConvertAudiologyStyleToNal2Style(targetInputs.Style);

            //Create the audiogram data
            var airThresholds = new Curve(Constants.NALFrequencies);
            airThresholds.CopyNalThirdOctaveByIndex(targetInputs.Audiogram.CloneCurve());

            var boneNALthirdOctaveByIndex = new Curve(Constants.NALFrequencies);


            // Ototronix families pass no bone thresholds, so the bone curve stays at its default
            // values.
            if (!targetInputs.ProductFamily.IsVelradexProductFamily())
            {
                boneNALthirdOctaveByIndex.CopyNalThirdOctaveByIndex(targetInputs.BoneThreshHolds.CloneCurve());

                // PR 1065    
                foreach (var key in airThresholds.Keys)
                {
                    // A missing bone threshold is taken from air at the same frequency. This
                    // assumes no air-bone gap there.
                    if (airThresholds[key] != Constants.BAD_RESPONSE && boneNALthirdOctaveByIndex[key] == Constants.BAD_RESPONSE)
                    {
                        boneNALthirdOctaveByIndex[key] = airThresholds[key];
                    }
                }
            }

            // The NL2 wrapper takes 999 for a missing threshold. It is turned back into
            // BAD_RESPONSE after the call.
            airThresholds.Replace(Constants.BAD_RESPONSE, 999);
            boneNALthirdOctaveByIndex.Replace(Constants.BAD_RESPONSE,999);

            var airThresholdsArray = airThresholds.Values.ToArray();
            var boneThresholdsArray = boneNALthirdOctaveByIndex.Values.ToArray();

            InitNL2(targetInputs, airThresholdsArray, boneThresholdsArray);

            var index = 0;
            foreach (var inputLevel in targetInputs.InputLevels)
            {
                var speechGainArray = new double[Constants.NALThirdOctaveFrequencies.Length];
                var count = 0;
                Array.ForEach(speechGainArray, r => speechGainArray[count++] = Constants.BAD_RESPONSE);

                NalNonLinear2.RealEarInsertionGain_NL2(speechGainArray, airThresholdsArray, boneThresholdsArray, inputLevel, (int)targetInputs.Limiting, 1, (int)targetInputs.Directionality, (int)targetInputs.MicLocation, new double[19], 0);

                int ThirdOctaveIndex = 0;

				var inputLevelCurve = TatraCorrections.GetSpeechLTASSInThirdOctaves(inputLevel);
			    var reuCurve = new CurveData().GetREUGCurve(nalNonLinear2.GetAudiologyMetadata(),
			        Constants.NALThirdOctaveFrequencies);

                //Add the Speech LTASS and the REUG to the speech RIEG NL2 output to give us a NL2 RECIO output in third octaves
                foreach (int thirdOctaveFrequency in Constants.NALThirdOctaveFrequencies)
                {
                    // NL2 gives insertion gain. Adding speech LTASS and REUG at each third-octave
                    // frequency turns it into a real-ear output level.
                    if (speechGainArray[ThirdOctaveIndex] != 999)
                    {
                        speechGainArray[ThirdOctaveIndex] = speechGainArray[ThirdOctaveIndex] + inputLevelCurve[thirdOctaveFrequency] + reuCurve[thirdOctaveFrequency];
                    }
                    ThirdOctaveIndex++;
                }

                var outputCurve = new Curve(Constants.NALThirdOctaveFrequencies, speechGainArray);
                //Replace bad responses
                outputCurve.Replace(999, Constants.BAD_RESPONSE);

                var outputCurve1 = Curve.SpectralConvert(outputCurve, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.LowEndFirst);
                outputCurve1.ConstantInput = inputLevel;

                nalNonLinear2.AdditionalCorrections(outputCurve1, inputLevel);
                nalNonLinear2.ApplyStyleCorrections(outputCurve1, nalNonLinear2.TargetInputs.Style);
                nalNonLinear2.ApplyRollOff(outputCurve1, nalNonLinear2.FittingFormula);
                ApplyAdditionalOffsetCurve(nalNonLinear2, outputCurve1);

                //Save off a copy of the data in the central data store.
                nalNonLinear2.TargetData.SetTargetCurve(index, outputCurve1);
                index++;
            }
            nalNonLinear2.TargetData.CanInterpolate = true;
            nalNonLinear2.TargetData.IsInputLevelSpecific = true;
            nalNonLinear2.TargetData.EnforceUpperLimits = false;
            nalNonLinear2.TargetData.IsLinear = false;
        }

        /// <summary>
        /// Initializes the nl2.
        /// </summary>
        /// <param name="targetInputs">The target inputs.</param>
        /// <param name="airThresholds">The air thresholds.</param>
        /// <param name="bone_Thresholds">The bone_ thresholds.</param>
        private void InitNL2(TargetInputs targetInputs, double[] airThresholds, double[] bone_Thresholds)
        {
            var nLears = Constants.NALThirdOctaveFrequencies.Length;
            var crossOverFrequenciesArray = new double[1];
            var centerFrequenciesArray = new int[1];
            var crossOverChannelsArray = new int[nLears];
            var compressionThresholdsArray = new double[nLears];
            // Nineteen entries, one per NAL third-octave band, all in channel 1, to match the
            // single channel passed to setBWC.
            var channelCrossoverArray = new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            var compressionRatiosArray = new double[nLears];
            var outputGainArray = new double[nLears];

            NalNonLinear2.SetREURindiv(outputGainArray,
                0,
                Corrections.GetNALBirthDate(targetInputs.BirthDate), (int)targetInputs.Directionality, (int)targetInputs.MicLocation);
            NalNonLinear2.SetREDDindiv(new double[Constants.NALThirdOctaveFrequencies.Length], 0);
            // One channel with CHANNEL_XOVERS, so the bandwidth correction treats the whole range
            // as one band.
            NalNonLinear2.setBWC(1, CHANNEL_XOVERS);
            NalNonLinear2.CrossOverFrequencies_NL2(crossOverFrequenciesArray, 1, airThresholds,
                                                    bone_Thresholds, crossOverChannelsArray);
            NalNonLinear2.CenterFrequencies(centerFrequenciesArray, crossOverFrequenciesArray, 1);
            NalNonLinear2.CompressionThreshold_NL2(compressionThresholdsArray, 0, 0, WBCT, 0,
                                                    (int)targetInputs.Directionality, (int)targetInputs.MicLocation, channelCrossoverArray);
            NalNonLinear2.CompressionRatio_NL2(compressionRatiosArray, 1, centerFrequenciesArray,
                                                airThresholds, bone_Thresholds, (int)targetInputs.Directionality, (int)targetInputs.MicLocation, (int)targetInputs.Limiting, new double[nLears], 0);

            NalNonLinear2.SetGender((int) targetInputs.Gender);
            NalNonLinear2.SetTonalLanguage(0);
            NalNonLinear2.SetExperience(0);
            NalNonLinear2.SetCompSpeed(1);
            NalNonLinear2.SetAdultChild(0, Corrections.GetNALBirthDate(targetInputs.BirthDate));
        }

        #endregion

        #region IntelliFit

        /// <summary>
        /// Generates the target for IntelliFit.
        /// </summary>
        /// <param name="intellifitRule"></param>
        /// <exception cref="AudiologyException">The IntelliFit target could not be generated</exception>
        public void GenerateTarget(IntellifitRule intellifitRule)
        {
            var frequencies = _frequencySetProvider.FirmwareChannelCenterFrequencies;
            var targetInputs = intellifitRule.TargetInputs;
            intellifitRule.TargetData.EnforceUpperLimits = false;
            targetInputs.NativeInputStimulus = InputStimulus.Speech;
            targetInputs.NativeTargetMode = TargetMode.Output;
            Ototronix ototronix = new Ototronix();
            Ototronix.Input inputs = new Ototronix.Input();
            Ototronix.Output output = new Ototronix.Output();
            InitializeOtotronixInputs(targetInputs, inputs);

            int returnedErrorCode = ototronix.IntelliFit(inputs, output);

            // Codes 0 and 1 are both accepted. Anything else throws, with the code cast to the
            // wrapper's error enum for the message.
            if (returnedErrorCode != 0 && returnedErrorCode != 1) //NB Ototronix returns "0" for success, but treats (non-zero) success codes as errors!
            {
                throw new AudiologyException("Failed to generate Intellifit target : " + (Ototronix.errorCode)returnedErrorCode);
            }
            
            // Gains are given at the firmware channel centre frequencies, so that set must have as
            // many entries as G50, G65 and G80.
            Curve output50curve = new Curve(frequencies, output.G50.ToArray());
            Curve output65curve = new Curve(frequencies, output.G65.ToArray());
            Curve output80curve = new Curve(frequencies, output.G80.ToArray());

            intellifitRule.TargetData.OCLs = output.OCL.ToArray();

            //WBCT
            {
                var outputTarget50 = output50curve;
                Curve.SpectralConvert(output50curve, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.LowEndFirst); 
                outputTarget50.ConstantInput = 50;
                var speechCurve50 = TatraCorrections.GetSpeechLTASSInThirdOctaves(50);
                speechCurve50 = Curve.SpectralConvert(speechCurve50, outputTarget50.Keys.ToArray(),ExtensionMethod.Unknown);
                var reugCurve50 = new CurveData().GetREUGCurve(intellifitRule.GetAudiologyMetadata(), outputTarget50.Keys.ToArray());

                // Insertion gain + LTASS + REUG gives a real-ear output target, which is what
                // NativeTargetMode.Output promises.
                outputTarget50 = outputTarget50.AddCurve(speechCurve50).AddCurve(reugCurve50);
                // The 50 dB curve is stored at the index for WBCT, which is 50 dB.
                intellifitRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(WBCT), outputTarget50);
            }
            //65
            {
                var outputTarget65 = output65curve;
                Curve.SpectralConvert(output65curve, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.LowEndFirst); 
                outputTarget65.ConstantInput = 65;
                var speechCurve65 = TatraCorrections.GetSpeechLTASSInThirdOctaves(65);
                speechCurve65 = Curve.SpectralConvert(speechCurve65, outputTarget65.Keys.ToArray(), ExtensionMethod.Unknown);
                var reugCurve65 = new CurveData().GetREUGCurve(intellifitRule.GetAudiologyMetadata(), outputTarget65.Keys.ToArray());

                outputTarget65 = outputTarget65.AddCurve(speechCurve65).AddCurve(reugCurve65);
                intellifitRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(65), outputTarget65);
            }
            //80
            {
                var outputTarget80 = output80curve;
                Curve.SpectralConvert(output80curve, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.LowEndFirst); 
                outputTarget80.ConstantInput = 80;
                var speechCurve80 = TatraCorrections.GetSpeechLTASSInThirdOctaves(80);
                speechCurve80 = Curve.SpectralConvert(speechCurve80, outputTarget80.Keys.ToArray(), ExtensionMethod.Unknown);
                var reugCurve80 = new CurveData().GetREUGCurve(intellifitRule.GetAudiologyMetadata(), outputTarget80.Keys.ToArray());

                outputTarget80 = outputTarget80.AddCurve(speechCurve80).AddCurve(reugCurve80);
                intellifitRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(80), outputTarget80);
            }
        }

        /// <summary>
        /// Initializes the Ototronix inputs.
        /// </summary>
        /// <param name="targetInputs">The target inputs.</param>
        /// <param name="input"></param>
        private static void InitializeOtotronixInputs(TargetInputs targetInputs, Ototronix.Input input)
        {
            #region Audiogram
            var acThresholds = targetInputs.Audiogram.CloneCurve();
            var audiometricFrequencies = Audiogram.FREQUENCIES;
            // Audiometric frequencies missing from the audiogram are sent as BAD_RESPONSE. Bone
            // conduction is always sent as all BAD_RESPONSE.
            List<double> acTH = audiometricFrequencies.Select(freq => acThresholds.ContainsKey(freq) ? acThresholds[freq] : Constants.BAD_RESPONSE).ToList();
            input.acTH = acTH;

            var curve = new Curve(audiometricFrequencies);
            curve.SetAllTo(Constants.BAD_RESPONSE);
            input.bcTH = curve.Values.ToList();
            #endregion

            #region BooneThreshHolds
            var maxGramThresholds = targetInputs.BoneThreshHolds.CloneCurve();
            // Bone thresholds are sent as maxTH only when at least one is valid. Otherwise the
            // all-BAD_RESPONSE list is used.
            if (maxGramThresholds.CountOfValid > 0)
            {
                var thresholds = audiometricFrequencies.Select(freq => maxGramThresholds.ContainsKey(freq) ? maxGramThresholds[freq] : Constants.BAD_RESPONSE).ToList();
                input.maxTH = thresholds;
            }
            else
            {
                input.maxTH = curve.Values.ToList();
            }
            #endregion

            #region UCL
            var ucls = targetInputs.UCLThreadHolds.CloneCurve();

            // A UCL is taken only where the air audiogram has that frequency, and it is read from
            // the UCL curve at that key.
            var uclValues = audiometricFrequencies.Select(freq => acThresholds.ContainsKey(freq) ? ucls[freq] : Constants.BAD_RESPONSE).ToList();
            input.UCL = uclValues;

            if (ucls.CountOfValid > 0)
            {
                input.maxUCL = uclValues;
            }
            else
            {
                input.maxUCL = curve.Values.ToList();
            }
            #endregion
        }
        #endregion

        #region MaxAI

        /// <summary>
        /// Generates the target for MaxAI.
        /// </summary>
        /// <param name="maxAIRule"></param>
        /// <exception cref="AudiologyException">The MaxAI target could not be generated</exception>
        public void GenerateTarget(MaxAIRule maxAIRule)
        {
            var frequencies = _frequencySetProvider.FirmwareChannelCenterFrequencies;
            var targetInputs = maxAIRule.TargetInputs;
            maxAIRule.TargetData.EnforceUpperLimits = false;
            targetInputs.NativeInputStimulus = InputStimulus.Speech;
            targetInputs.NativeTargetMode = TargetMode.Output;
            Ototronix ototronix = new Ototronix();
            Ototronix.Input inputs = new Ototronix.Input();
            Ototronix.Output output = new Ototronix.Output();
            InitializeOtotronixInputs(targetInputs, inputs);

            int returnedErrorCode = ototronix.MaxAI(inputs, output);

            if (returnedErrorCode != 0 && returnedErrorCode != 1) //NB Ototronix returns "0" for success, but treats (non-zero) success codes as errors!
            {
                throw new AudiologyException("Failed to generate MaxAI target : " + (Ototronix.errorCode)returnedErrorCode);
            }

            Curve output50curve = new Curve(frequencies, output.G50.ToArray());
            Curve output65curve = new Curve(frequencies, output.G65.ToArray());
            Curve output80curve = new Curve(frequencies, output.G80.ToArray());

            maxAIRule.TargetData.OCLs = output.OCL.ToArray();

            //WBCT
            {
                var outputTarget50 = output50curve;
                Curve.SpectralConvert(output50curve, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.LowEndFirst);
                outputTarget50.ConstantInput = 50;
                var speechCurve50 = TatraCorrections.GetSpeechLTASSInThirdOctaves(50);
                speechCurve50 = Curve.SpectralConvert(speechCurve50, outputTarget50.Keys.ToArray(), ExtensionMethod.Unknown);
                var reugCurve50 = new CurveData().GetREUGCurve(maxAIRule.GetAudiologyMetadata(), outputTarget50.Keys.ToArray());

                outputTarget50 = outputTarget50.AddCurve(speechCurve50).AddCurve(reugCurve50);
                maxAIRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(WBCT), outputTarget50);
            }
            //65
            {
                var outputTarget65 = output65curve;
                Curve.SpectralConvert(output65curve, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.LowEndFirst);
                outputTarget65.ConstantInput = 65;
                var speechCurve65 = TatraCorrections.GetSpeechLTASSInThirdOctaves(65);
                speechCurve65 = Curve.SpectralConvert(speechCurve65, outputTarget65.Keys.ToArray(), ExtensionMethod.Unknown);
                outputTarget65 = outputTarget65.AddCurve(speechCurve65).AddCurve(new CurveData().GetREUGCurve(maxAIRule.GetAudiologyMetadata(), outputTarget65.Keys.ToArray()));
                maxAIRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(65), outputTarget65);
            }
            //80
            {
                var outputTarget80 = output80curve;
                Curve.SpectralConvert(output80curve, Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.LowEndFirst);
                outputTarget80.ConstantInput = 80;
                var speechCurve80 = TatraCorrections.GetSpeechLTASSInThirdOctaves(80);
                speechCurve80 = Curve.SpectralConvert(speechCurve80, outputTarget80.Keys.ToArray(), ExtensionMethod.Unknown);
                outputTarget80 = outputTarget80.AddCurve(speechCurve80).AddCurve(new CurveData().GetREUGCurve(maxAIRule.GetAudiologyMetadata(), outputTarget80.Keys.ToArray()));
                maxAIRule.TargetData.SetTargetCurve(TargetData.InputLevelToTargetCurveIndex(80), outputTarget80);
            }
        }
        #endregion

        #region Linear Formula Rule

        /// <summary>
        /// Generates the target for a linear style formula
        /// </summary>
        /// <param name="rule"></param>
        /// <exception cref="AudiologyException">Target inputs or target data are missing</exception>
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
            //Create a curve out of the audiometric data.  This will come in as a SortedList<>
            var threshCurve = rule.TargetInputs.Audiogram.Clone() as Curve;
            //Interpolate the missing data.

            Transformations.InterpolateMissing(threshCurve);
            var outputCurveDefault = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES);

            rule.CalculateLinearTarget(threshCurve, outputCurveDefault);

            //Force the system to ignore the audiomtric level and use the sinuisoid curve
            outputCurveDefault.ConstantInput = 50;            
            // Linear targets ignore the audiogram level. Every frequency's input is fixed at 50
            // dB.
            foreach (var freq in Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES)
            {
                outputCurveDefault.Inputs[freq] = 50;
            }
            var interpolatedCurve = Transformations.InterpolateLinearTarget(outputCurveDefault);
            AdditionalLinearFormulaCorrections(interpolatedCurve, rule);

            //saves off a copy of the data in the central data store.  This is done so that they other interested parties
            //situtations can have access to the information.
            rule.TargetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX, interpolatedCurve.CloneCurve());
            rule.TargetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX, interpolatedCurve.CloneCurve());
            rule.TargetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX, interpolatedCurve.CloneCurve());
            rule.TargetData.CanInterpolate = false;
            rule.TargetData.IsLinear = true;
        }

        /// <summary>
        /// Perform the additional corrections for the linear rules
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="linearFittingRule">The linear fitting rule.</param>
        public void AdditionalLinearFormulaCorrections(Curve curve, LinearFittingRule linearFittingRule)
        {
            //spectrally convert the curve
            curve.TransferValuesIn(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES,
                                    SpectralConverter.ConvertFrequencySet(curve.Keys.ToArray(), curve.Values.ToArray(),
                                                                        Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, ExtensionMethod.LowEndFirst,
                                                                        ExtensionMethod.LowEndFirst));

            //This section is the Elroto specfic REIG roll off.
            if (linearFittingRule.FittingFormula == FittingFormula.WFA)
            {
                //apply hi frequency corrections
                ApplyWFACorrections(curve, linearFittingRule.TargetInputs.Audiogram);
            }

            // The LTASS level comes from ConstantInput, which GenerateTarget fixes at 50 dB for
            // linear rules.
            var speechLTASS = TatraCorrections.GetSpeechLTASSInThirdOctaves((int) curve.ConstantInput);
            var reug = linearFittingRule.GetREUGCurve();
            
            //convert from REIG to REIC for this rule.
            Transformations.Convert_Real_Ear_Insertion_Gain_To_Real_Ear_Aided_Response(curve, speechLTASS, reug);

            //apply rolloff release 9 requirement (REIC)
            linearFittingRule.ApplyRollOff(curve, linearFittingRule.FittingFormula);
            //convert back to REIG
            Transformations.Convert_Real_Ear_Aided_Response_To_Real_Ear_Insertion_Gain(curve, speechLTASS, reug);
        }
        #endregion

        #region NAL Rule
        /// <summary>
        /// Perform the additional corrections for the NAL_R rules.
        /// </summary>
        /// <param name="greenerRule">The greener rule.</param>
        /// <param name="realEarInsertionGain">The real ear insertion gain.</param>
        /// <param name="level">The level.</param>
        public void AdditionalGreenerCorrections(Greener greenerRule, Curve realEarInsertionGain, int level)
        {
            CalculateFittingRuleBasedOnNAL_RandNAL_NL1(greenerRule, realEarInsertionGain);
        }

        /// <summary>
        /// Gets a value indicating whether [enforce upper limits for nal_R].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enforce upper limits for nal_R]; otherwise, <c>false</c>.
        /// </value>
        public bool EnforceUpperLimitsForNAL_R
        {
            get { return false; }
        }

        /// <summary>
        /// Keeps the valid maximum target values at the standard audiometric frequencies.
        /// </summary>
        /// <param name="maxTargetCurve">The maximum target curve.</param>
        /// <returns>The adjusted maximum target curve.</returns>
        public Curve AdjustMaxTargetCurve(Curve maxTargetCurve)
        {
            // Only these audiometric frequencies are kept. Missing values keep the new curve's
            // default.
            var frequencies = new[] { 250, 500, 1000, 1500, 2000, 3000, 4000 };
            var adjustedCurve = new Curve(frequencies);
            foreach (var frequency in frequencies)
            {
                if (maxTargetCurve[frequency] != Constants.BAD_RESPONSE)
                {
                    adjustedCurve[frequency] = maxTargetCurve[frequency];
                }
            }
            return adjustedCurve;
        }

        /// <summary>
        /// Applies the additional NAL non linear offsets to the real ear insertion gain.
        /// </summary>
        /// <param name="realEarInsertionGain">The real ear insertion gain.</param>
        /// <param name="level">The input level.</param>
        /// <param name="targetInputs">The target inputs.</param>
        public void AdditionalNalNonLinearZenrovioCorrections(Curve realEarInsertionGain, int level, TargetInputs targetInputs)
        {
            // Levels above 95 dB are left unchanged.
            if (level > HIGHEST_SUPPORTED_INPUT_LEVEL)
            {
                return;
            }
            // A 5000 Hz point is added and filled by log-frequency interpolation, so the offset
            // curve has a value to add to there.
            if (!realEarInsertionGain.ContainsKey(5000))
            {
                realEarInsertionGain.Add(5000, Constants.BAD_RESPONSE);
                realEarInsertionGain.InterpolateMissingUsingLog10();
            }
            var metaData = targetInputs.GetAudiologyMetadata(FittingFormula.NALNonlinearZenrovio);
            var offset = new CurveData().GetOffset(metaData, null);
            realEarInsertionGain.AddCurve(offset);
        }

        #endregion

        #region Transformation Methods

        /// <summary>
        /// Gets the display curves.
        /// </summary>
        /// <param name="targetInputs">The target inputs.</param>
        /// <param name="targetData">The target data.</param>
        /// <param name="rule">The rule.</param>
        /// <returns>Array of display curves</returns>
        public virtual Curve[] GetDisplayCurves(TargetInputs targetInputs, TargetData targetData, FittingRule rule)
        {
            // The order matters. Real-ear speech comes first, then the vent-interaction change,
            // then the coupler, then the stimulus, then limiting against the maximum curve, and
            // gain conversion last. Each step expects the representation the one before it
            // produced.
            var displayCurves = ConvertCurvesToREARSpeechAndPerformPostProcessing(targetData, rule);
            ModifyEstatTargetsToMinimizeVentInteraction(displayCurves, rule);
            displayCurves = ConvertRealEarSpeechTo2ccSpeech(rule, displayCurves);
            displayCurves = ConvertSpeechToSinusoid(rule, displayCurves);
            displayCurves = PerformTargetLimiting(rule, displayCurves);
            displayCurves = ConvertOutputToGain(rule, displayCurves);
            //At this point in the code, the target curves are REIC except when vent interaction 
            //is being minimized and the coupler is set to 2cc.
            if (IsMinimizeVentInteractionTo_eSTAT_TargetsApplicable(rule) &&
                targetInputs.Coupler == Coupler.TwoCC && targetInputs.Mode == TargetMode.Output)
            {
                foreach (var inputLevel in targetInputs.InputLevels)
                {
                    var targetCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                    displayCurves[targetCurveIndex] = displayCurves[targetCurveIndex].AddCurve(displayCurves[targetCurveIndex].Inputs);
                    var ventIn2ccSPLCurve = rule.GetMLECurve();
                    ApplyMLEModificationForMatrixRank(rule.TargetInputs, ventIn2ccSPLCurve);
                    ventIn2ccSPLCurve = Curve.SpectralConvert(ventIn2ccSPLCurve, displayCurves[targetCurveIndex].Keys.ToArray(), ExtensionMethod.Unknown);
                    displayCurves[targetCurveIndex] = displayCurves[targetCurveIndex].AddCurve(ventIn2ccSPLCurve);
                }
            }

			// Output targets for these two formulas must keep loud ≥ average ≥ soft at every
			// frequency.
			if (targetInputs.Mode == TargetMode.Output)
			{
				// Both ElrotoDigital_I and ElrotoDigital_PowerRIC have a thresj requirement that loud >= average >= conversation
				if (rule.FittingFormula == FittingFormula.ElrotoDigital_I || rule.FittingFormula == FittingFormula.ElrotoDigital_PowerRIC)
				{
					CheckTargetsForOverlapAndCorrect(displayCurves);
				}
			}

            return displayCurves;
        }

        /// <summary>
        /// Performs the target limiting algorithm.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <param name="displayCurves">The display curves.</param>
        /// <returns></returns>
        // ReSharper disable CompareOfFloatsByEqualityOperator
        private static Curve[] PerformTargetLimiting(FittingRule rule, Curve[] displayCurves)
        {
            var targetInputs = rule.TargetInputs;
            OutputDebugData("TargetLimiting");
            var frequencies = displayCurves[0].Keys.ToArray();
            foreach (var inputLevel in targetInputs.InputLevels)
            {
                OutputDebugData(inputLevel, "input level");
                var targetIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                Curve outputCurve = displayCurves[targetIndex];
                // The limit is applied against a clone, so the stored maximum-output target is not
                // changed by the limiting.
                rule.ApplyLimitToTargetCurve(outputCurve, rule.TargetData.GetTargetCurve(Zenrovio.Hia.Audiology.Constants.MAX_LEVEL_INDEX).CloneCurve());
                displayCurves[targetIndex] = outputCurve;
                displayCurves[targetIndex].InterpolateMissingUsingLog10();
            }
            return displayCurves;
        }

        /// <summary>
        /// Converts the curves to an output stimulus instead of a gain stimulus.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <param name="displayCurves">The display curves.</param>
        /// <returns></returns>
        private static Curve[] ConvertOutputToGain(FittingRule rule, Curve[] displayCurves)
        {
            var targetInputs = rule.TargetInputs;
            // Output mode needs no conversion. The eSTAT 2cc case is already gain.
            if ((IsMinimizeVentInteractionTo_eSTAT_TargetsApplicable(rule) && (targetInputs.Coupler == Coupler.TwoCC)) || targetInputs.Mode == TargetMode.Output)
            {
                return displayCurves;
            }

            OutputDebugData("ConvertOutputToGain");
            var frequencies = displayCurves[0].Keys.ToArray();
            foreach (var inputLevel in targetInputs.InputLevels)
            {
                OutputDebugData(inputLevel, "input level");
                var targetIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                var rearCurve = displayCurves[targetIndex];
                displayCurves[targetIndex] = ConvertTargetFromOutputToGain(rearCurve, rule, rearCurve.Inputs);    
                displayCurves[targetIndex].InterpolateMissingUsingLog10();
            }
            return displayCurves;
        }

        /// <summary>
        /// Converts the curves to a sinusoidal stimulus from a speech-shaped stimulus.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <param name="displayCurves">The display curves.</param>
        /// <returns></returns>
        private Curve[] ConvertSpeechToSinusoid(FittingRule rule, Curve[] displayCurves)
        {
            var targetInputs = rule.TargetInputs;
            if (targetInputs.InputStimulus == InputStimulus.Speech)
            {
                return displayCurves;
            }

            OutputDebugData("ConvertToSinusoid");
            // In the eSTAT 2cc case the curves are gain, so LTASS and MLE are added to reach SPL
            // before the speech-to-sinusoid conversion. They are taken off again afterwards.
            if (IsMinimizeVentInteractionTo_eSTAT_TargetsApplicable(rule) && targetInputs.Coupler == Coupler.TwoCC)
            {
                foreach (var inputLevel in targetInputs.InputLevels)
                {
                    var targetCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                    displayCurves[targetCurveIndex] = displayCurves[targetCurveIndex].AddCurve(TatraCorrections.GetSpeechLTASSInThirdOctaves(inputLevel));
                    var ventIn2ccSPLCurve = rule.GetMLECurve();
                    ApplyMLEModificationForMatrixRank(rule.TargetInputs, ventIn2ccSPLCurve);
                    ventIn2ccSPLCurve = Curve.SpectralConvert(ventIn2ccSPLCurve, displayCurves[targetCurveIndex].Keys.ToArray(), ExtensionMethod.Unknown);
                    displayCurves[targetCurveIndex] = displayCurves[targetCurveIndex].AddCurve(ventIn2ccSPLCurve);
                }
            }

            // Linear targets have the same gain at every level, so every frequency gets a ratio of
            // 1. Nonlinear ratios come from the soft and loud display curves.
            if (rule.TargetData.IsLinear)
            {
                var ones = new Curve(rule.TargetData.GetTargetCurve(0).Keys);
                ones.SetAllTo(1);
                rule.TargetData.CompressionRatios = ones.CloneCurve();
            }
            else
            {
                var softSpeechIndex = Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX;
                var loudSpeechIndex = Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX;
                // This indexes InputLevels by SOFT_LEVEL_INDEX and LOUD_LEVEL_INDEX, so it relies
                // on InputLevels listing levels in target-index order.
                rule.TargetData.CompressionRatios = BuildCompressionRatiosForEachFrequency(targetInputs.InputLevels[softSpeechIndex], targetInputs.InputLevels[loudSpeechIndex], displayCurves[softSpeechIndex], displayCurves[loudSpeechIndex]);
            }
            foreach (int inputLevel in targetInputs.InputLevels)
            {
                OutputDebugData(inputLevel, "input level");
                var targetIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                var outputCurve = displayCurves[targetIndex];
                rule.ConvertCompressionSpeechCurveToSinusoid(outputCurve, rule.TargetData.CompressionRatios, inputLevel, TatraCorrections);
                outputCurve.InterpolateMissingUsingLog10();
                OutputDebugData(rule.TargetData.CompressionRatios, "Compression ratios");
                OutputDebugData(outputCurve, "REAR sinusoid curve");
                displayCurves[targetIndex] = outputCurve;
            }

            if (IsMinimizeVentInteractionTo_eSTAT_TargetsApplicable(rule) && targetInputs.Coupler == Coupler.TwoCC)
            {
                foreach (var inputLevel in targetInputs.InputLevels)
                {
                    var targetCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                    // The per-level input is subtracted as a constant here, and the input curve
                    // from above is not used, because the sinusoid curve has a flat input at this
                    // level.
                    displayCurves[targetCurveIndex] = displayCurves[targetCurveIndex].SubtractCurve(inputLevel);
                    var ventIn2ccSPLCurve = rule.GetMLECurve();
                    ApplyMLEModificationForMatrixRank(rule.TargetInputs, ventIn2ccSPLCurve);
                    ventIn2ccSPLCurve = Curve.SpectralConvert(ventIn2ccSPLCurve, displayCurves[targetCurveIndex].Keys.ToArray(), ExtensionMethod.Unknown);
                    displayCurves[targetCurveIndex] = displayCurves[targetCurveIndex].SubtractCurve(ventIn2ccSPLCurve);
                }
            }

            return displayCurves;
        }
		/// <summary>
		/// Converts the Real Ear targets to 2cc Speech, this will perform a conversion without corrections to valve
		/// speech or convert the curve to a gain stimulus.
		/// </summary>
		/// <param name="rule">The rule.</param>
		/// <param name="rearCurves">The rear curves.</param>
		/// <returns></returns>
        private Curve[] ConvertRealEarSpeechTo2ccSpeech(FittingRule rule, Curve[] rearCurves)
        {
            var targetInputs = rule.TargetInputs;
            // eSTAT curves were already converted to 2cc in
            // ModifyEstatTargetsToMinimizeVentInteraction, so converting them again would apply
            // the coupler correction twice.
            if ((targetInputs.Coupler == Coupler.None) || (IsMinimizeVentInteractionTo_eSTAT_TargetsApplicable(rule)))
            {
                return rearCurves;
            }

            OutputDebugData("ConvertREARTo2cc");
            var displayCurves = new Curve[rule.TargetData.TargetCurves.Length];
            m_nodeHCurves.Clear();

            foreach (var inputLevel in targetInputs.InputLevels)
            {
                OutputDebugData(inputLevel, "input level");
                var targetCurveIndex = TargetData.InputLevelToTargetCurveIndex(inputLevel);
				OutputDebugData(rearCurves[targetCurveIndex], "Transfer corrections input curve");
				displayCurves[targetCurveIndex] = ConvertRealEarSpeechTo2ccSpeech(rearCurves[targetCurveIndex], rule, targetCurveIndex);
            }
            return displayCurves;
        }

        /// <summary>
        /// Convert curves to speech curves at the ear, perpform the post processing on CI targets
        /// </summary>
        /// <param name="targetData">The target data.</param>
        /// <param name="rule">The rule.</param>
        /// <returns>List of updated curves.</returns>
        protected Curve[] ConvertCurvesToREARSpeechAndPerformPostProcessing(TargetData targetData, FittingRule rule)
        {
            OutputDebugData("ConvertCurvesToREARSpeechAndPerformPostProcessing");
            var targetInputs = rule.TargetInputs;
            Curve[] displayCurves = new Curve[targetData.TargetCurves.Length];
            foreach (var inputLevel in targetInputs.InputLevels)
            {
                OutputDebugData(inputLevel, "input level");
                var targetCurve = targetData.GetTargetCurve(TargetData.InputLevelToTargetCurveIndex(inputLevel)).CloneCurve();
                //Pepatch the inputs.
                targetCurve.Inputs = Curve.SpectralConvert(rule.GetAppliedInputSignal(inputLevel, TatraCorrections), targetCurve.Keys.ToArray(), ExtensionMethod.Unknown);

                targetCurve.ConstantInput = inputLevel;

                // Rules whose native mode is output store insertion gain here, so REUG and LTASS
                // are added to make real-ear SPL.
                if (targetInputs.NativeTargetMode == TargetMode.Output)
                {
                    targetCurve = targetCurve.AddCurve(rule.GetREUGCurve()).AddCurve(TatraCorrections.GetSpeechLTASSInThirdOctaves(inputLevel));
                }

                //PR 1176, reserve gain is to be added late in the process
                if (targetInputs.CouplerTargetType == CouplerTargetType.TwoCubicCentimeter)
                {
                    // Reserve gain is added only for the 2cc coupler target type, and before the
                    // air-bone gap, binaural and REIG corrections.
                    targetCurve = targetCurve.AddCurve(targetInputs.ReserveGain);
                }
                OutputDebugData(targetCurve, "Unlimited REAR speech curve");
                //PR 917 RIC has an airbone gap at 250 Hz
                rule.ApplyAirBoneGap(targetCurve, rule.FittingFormula);
                OutputDebugData(targetCurve, "Post Air Bone gap REAR speech curve");
                rule.ApplyBinCorrection(targetCurve);
                OutputDebugData(targetCurve, "Post binaural correction REAR speech curve");

                rule.AppyREIGCorrection(targetCurve, _TatraTransformations);
                OutputDebugData(targetCurve, "Post REIG >= 0 REAR speech curve");

                // Non-acoustic memory environments get an extra target offset at the curve's own
                // frequencies.
                if (targetInputs.MemoryEnvironment.IsNonAcousticEnvironment())
                {
                    var curveData = new CurveData();
                    var outputFrequencies = targetCurve.Keys.ToArray();
                    var memoryEnvironment = targetInputs.MemoryEnvironment;
                    var environmentCorrectionCurve = curveData.GetNonAcousticTargetOffsetData(memoryEnvironment, outputFrequencies);
                    targetCurve = targetCurve.AddCurve(environmentCorrectionCurve);
                }

                var index = TargetData.InputLevelToTargetCurveIndex(inputLevel);
                displayCurves[index] = targetCurve.CloneCurve();
                displayCurves[index].InterpolateMissingUsingLog10();
                // The inputs are copied after interpolation so each display curve owns its own
                // inputs. Later AddCurve calls on displayCurves then do not change the stored
                // target's inputs.
                displayCurves[index].Inputs = targetCurve.Inputs.CloneCurve();
                displayCurves[index].ConstantInput = inputLevel;
            }
            return displayCurves;
        }

        protected static void OutputDebugData(Curve targetCurve, string debugOutputName)
        {
            if (m_targetGenerationSwitch.Level == TraceLevel.Info)
            {
                // Curves are printed to three decimal places with invariant culture, so logs read
                // the same on any locale.
                Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0} : {1}{2}", debugOutputName, Environment.NewLine, targetCurve.ToString(3)));
            }
        }

        protected static void OutputDebugData(int inputLevel, string debugOutputName)
        {
            if (m_targetGenerationSwitch.Level == TraceLevel.Info)
            {
                Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0} : {1}", debugOutputName, inputLevel));
            }
        }

        protected static void OutputDebugData(string debugOutput)
        {
            if (m_targetGenerationSwitch.Level == TraceLevel.Info)
            {
                Trace.WriteLine(debugOutput);
            }
        }

        private static bool IsMinimizeVentInteractionTo_eSTAT_TargetsApplicable(FittingRule rule)
        {
            return !rule.TargetInputs.MemoryEnvironment.IsNonAcousticEnvironment() &&
                   ((rule.FittingFormula == FittingFormula.ElrotoDigital_I) || (rule.FittingFormula == FittingFormula.Ihafp));
        }

        private Curve CreateCompressionRatioCurve(TargetMode targetMode, Curve targetCurveLower, Curve targetCurveUpper)
        {
            var outputCurve = new Curve(targetCurveLower.Keys.ToArray());
            var frequencies = targetCurveLower.Keys.ToArray();
            foreach (var frequency in frequencies)
            {
                outputCurve[frequency] = CalculateCompressionRatio(targetMode, targetCurveLower, targetCurveUpper, frequency);
            }
            return outputCurve;
        }

		/// <summary>
		/// Calculates the compression ratio as if the WDRC has a 15 dB hearing aid gain.
		/// </summary>
		/// <param name="targetMode"></param>
		/// <param name="targetCurveLower">The target curve lower.</param>
		/// <param name="targetCurveUpper">The target curve upper.</param>
		/// <param name="frequency">The frequency.</param>
		/// <returns></returns>
		private double CalculateCompressionRatio(TargetMode targetMode, Curve targetCurveLower, Curve targetCurveUpper, int frequency)
        {
            var CR = Double.NaN;
            var lowerTarget = targetCurveLower[frequency];
            var upperTarget = targetCurveUpper[frequency];
            var difference = Math.Abs(lowerTarget - upperTarget);

            var denominator = 0.0;
            if (targetMode == TargetMode.Output)
            {
                // In output mode the level step between the two targets is measured against a 15
                // dB input step. With targets of 50 and 60 dB the difference is 10, so CR = 15 /
                // (15 - 10) = 3. In gain mode the difference itself is the denominator, so a 5 dB
                // gain difference also gives 15 / 5 = 3.
                denominator = 15 - difference;
            }
            else
            {
                denominator = difference;
            }

            // Clamping stops a zero or negative denominator, which happens when the output
            // difference reaches or passes 15 dB. The result is then a very large but finite ratio
            // of about 15 / 1.4e-45, never a division by zero or a negative ratio.
            if (denominator < float.Epsilon)
            {
                denominator = float.Epsilon;
            }
            CR = 15 / denominator;
            return CR;
        }

		/// <summary>
		/// Modifies eSTAT targets to minimize vent interaction to 
		/// </summary>
		/// <param name="targetCurves">The target curves.</param>
		/// <param name="rule">The rule.</param>
        private void ModifyEstatTargetsToMinimizeVentInteraction(Curve[] targetCurves, FittingRule rule)
        {
            if (!IsMinimizeVentInteractionTo_eSTAT_TargetsApplicable(rule))
            {
                return;
            }
            var targetInputModeAsString = rule.TargetInputs.Coupler.ToString() + "-" + rule.TargetInputs.Mode.ToString();
            var couplerOriginal = rule.TargetInputs.Coupler;
            var modeOriginal = rule.TargetInputs.Mode;
            // The nested conversions read Coupler and Mode from TargetInputs. They are switched to
            // 2cc gain here and set back below, once the modified targets are built.
            rule.TargetInputs.Coupler = Coupler.TwoCC;
            rule.TargetInputs.Mode = TargetMode.Gain;
            //Convert the WBCT, 65 dB, and 80 dB targets
            for (var i = 0; i < 3; ++i)
            {
                targetCurves[i] = ConvertRealEarSpeechTo2ccSpeech(targetCurves[i], rule, i);
                OutputDebugData(targetCurves[i], "vent interaction 2cc SPL");
                var speechCurveLTASS = TatraCorrections.GetSpeechLTASSInThirdOctaves((int)targetCurves[i].ConstantInput);
                speechCurveLTASS = Curve.SpectralConvert(speechCurveLTASS, targetCurves[i].Keys.ToArray(), ExtensionMethod.Unknown);
                targetCurves[i] = ConvertTargetFromOutputToGain(targetCurves[i], rule, speechCurveLTASS);
                OutputDebugData(targetCurves[i], "vent interaction 2cc gain");

            }

            CreateModified2ccGainEstatTargets(targetCurves, rule);

            rule.TargetInputs.Coupler = couplerOriginal;
            rule.TargetInputs.Mode = modeOriginal;

            // The modified targets are now 2cc gain. They are turned back into real-ear SPL only
            // when real-ear display was asked for. For a 2cc coupler they stay as gain, and
            // GetDisplayCurves adds inputs and MLE back for output mode.
            if (couplerOriginal == Coupler.None)
            {
                ConvertTargetsFrom2ccGainToREARSPL(targetCurves, rule);
            }
        }

        private void CreateModified2ccGainEstatTargets(Curve[] displayCurves, FittingRule rule)
        {
            var frequencies = displayCurves[AVERAGE].Keys.ToArray();
            //Calculate gain in the interaction zone
            var ventIn2ccGain = GetVentIn2ccGain_PR1331(frequencies, rule);

            //Calculate the interaction zone region
            var interactionZoneCurve_dB = ventIn2ccGain.CloneCurve();
            // The zone is the vent gain in the 2cc coupler plus 10 dB. Average gain that drops
            // into this band interacts with the vent path.
            interactionZoneCurve_dB.AddCurve(interactionZoneWidth_dB);

            //Find where the Average Level intersects the interaction zone
            var interactionPoint = FindInteractionPoint(displayCurves[AVERAGE], interactionZoneCurve_dB);

            // A NaN X means FindInteractionPoint found no interaction, and in that case the
            // targets are left as they are.
            if (!double.IsNaN(interactionPoint.X))
            {
                //Move 65, 80, and WBCT to bring them outside the interactionZone
                MoveTargetsOutOfInteractionZone(displayCurves, interactionPoint, ventIn2ccGain);
            }
        }

        private const double interactionZoneWidth_dB = 10; // dB Type 3 Zone
        private const double interactionZoneSlope = 20; // dB per decade

        private void MoveTargetsOutOfInteractionZone(Curve[] targetCurves, XYPair interactionPoint, Curve ventInIn2ccGain)
        {
            //Save new results in these
            var newLevelCurves = new SortedList<int, Curve>(3);

            //Start working with the 65 dB, and 80 dB curves
            //WBCT is treated as a special case.
            for (var i = 0; i < 3; ++i)
            {
                // Level runs 50, 65, 80 for i = 0, 1, 2. This assumes curve indices 0, 1 and 2
                // hold the WBCT, 65 dB and 80 dB targets in that order, matching SOFT, AVERAGE and
                // LOUD.
                var level = 15 * i + WBCT;
                var original = targetCurves[i];
                var originalCopy = original.CloneCurve();
                // Unchanged copies are kept per level because the loop below writes into
                // targetCurves, but the 80 dB and WBCT rules still need the values from before
                // that loop.
                newLevelCurves.Add(level, originalCopy);
            }

            //Define the frequencies over which computations will take place
            var frequencies = targetCurves[0].Keys.ToArray();

            var fInteractionMax = interactionPoint.X;
            //Two thirds of an octave below the interaction point
            var fz_minus = fInteractionMax / Math.Pow(2, 20.0 / (10.0 * 3.0));

            //Calculate the intersection line
            var modG = new Curve(frequencies);
            foreach (var key in modG.Keys.ToArray())
            {
                modG[key] = ModG(interactionPoint, key);
            }

            if (m_targetGenerationSwitch.Level == TraceLevel.Info)
            {
                Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "modgIntersectionLine:{0}{1}", Environment.NewLine, modG.ToString(3)));
            }

            //Calculated new level for soft and average targets
            for (var i = 0; i < 3; ++i)
            {
                var level = 15 * i + WBCT;
                var target = targetCurves[i];
                var rg_fz_minus = ModG(interactionPoint, fz_minus);
                OutputDebugData(String.Format(CultureInfo.InvariantCulture, "{0}fz_minus = {1:0.00} Hz, Level = {2:0.00}",
                                        Environment.NewLine, fz_minus, rg_fz_minus));

                foreach (var frequency in frequencies)
                {
                    //If Frequency < fz-
                    if (frequency < fz_minus)
                    {
                        target[frequency] = rg_fz_minus;
                        continue;
                    }
                    //If Frequency within the zone.
                    if ((fz_minus < frequency) && (frequency <= fInteractionMax))
                    {
                        target[frequency] = modG[frequency];
                        continue;
                    }
                    //If frequency right of the zone
                    if (frequency > fInteractionMax)
                    {
                        if (level == 80)
                        {
                            // Right of the zone, the 80 dB gain is kept at least
                            // interactionZoneWidth_dB (10 dB) above the vent gain, so it does not
                            // fall back into the zone.
                            target[frequency] = Math.Max(newLevelCurves[80][frequency], ventInIn2ccGain[frequency] + interactionZoneWidth_dB);
                            continue;
                        }
                        if (level == 65)
                        {
                            //Already handled in the OTQRA transform
                            continue;
                        }
                        if (level == WBCT) // this curve is (and should) be final, no need to save original value before overwrite
                        {
                            // Right of the zone, the WBCT gain is capped at the sloped line, so it
                            // never rises above the line there.
                            target[frequency] = Math.Min(newLevelCurves[WBCT][frequency], modG[frequency]);
                            continue;
                        }
                    }
                }
            }

            //Handle the case where either 65 or 80 dB exceeds the updated 80 dB target.  We can
            //allow the value to go beyond the dlaog screen scales if and only if modG is outside
            //the dialog box.
            foreach (var frequency in frequencies)
            {
                // Gain must not fall as the level drops. Average is raised to at least loud, then
                // soft to at least the new average. The order matters: soft is compared with
                // average only after average has been raised.
                if (targetCurves[AVERAGE][frequency] < targetCurves[LOUD][frequency])
                {
                    targetCurves[AVERAGE][frequency] = targetCurves[LOUD][frequency];
                }
                if (targetCurves[SOFT][frequency] < targetCurves[AVERAGE][frequency])
                {
                    targetCurves[SOFT][frequency] = targetCurves[AVERAGE][frequency];
                }
            }

            //Replace the 500 Hz target with bad response.
            var frequencies500Hz = frequencies.Where(f => f > 500 && f < 1000).ToArray();
            for (var i = 0; i < 3; ++i)
            {
                var target = targetCurves[i];
                foreach (var f in frequencies500Hz)
                {
                    target[f] = Constants.BAD_RESPONSE;
                }
                target.InterpolateMissingUsingLog10();
            }
        }

        private double ModG(XYPair interactionPoint, double f)
        {
            var fInteractionMax = interactionPoint.X;
            var rgInteractionMax = interactionPoint.Y;
            // The slope is interactionZoneWidth_dB * interactionZoneSlope / 3 = 10 * 20 / 3 ≈ 66.7
            // dB per decade of f / fInteractionMax. The line passes through the interaction point.
            // For f = fInteractionMax / 2, log10(0.5) ≈ -0.301, so the result is about 20.1 dB
            // below interactionPoint.Y.
            var mult = interactionZoneWidth_dB * interactionZoneSlope / 3.0;
            // CheckedLog10 throws for a frequency of zero or below, and for a NaN interaction
            // frequency, so this must only run after the caller has confirmed interactionPoint.X
            // is a number.
            var result = mult * CheckedLog10(f / fInteractionMax) + rgInteractionMax;
            return result;
        }

        struct XYPair
        {
            public double X;
            public double Y;
        }
        /// <summary>
        /// Find interaciton point between two curves.
        /// </summary>
        /// <param name="targetCurve2ccGain">Target curve to examine for intersection with zone curve</param>
        /// <param name="interactionZoneCurve">The interaction zone curve to examine for for intersection with the target curve</param>
        /// <returns></returns>
        private XYPair FindInteractionPoint(Curve targetCurve2ccGain, Curve interactionZoneCurve)
        {
            var interactionPoint = new XYPair();
            interactionPoint.X = double.NaN;
            interactionPoint.Y = double.NaN;

            //define all the curves used during the intersection calculation.
            var da2ccGainMinusIz = targetCurve2ccGain.CloneCurve();
            da2ccGainMinusIz.SubtractCurve(interactionZoneCurve);

            //Find the maximum value on the intersection plot
            var maxIntersection = da2ccGainMinusIz.Values.Max();
            //and the frequency that produces that intersection point
            var index = da2ccGainMinusIz.Values.IndexOf(maxIntersection);
            // The search starts at the frequency where the average gain is furthest above the zone
            // curve. If several frequencies share that maximum, IndexOf picks the first, which is
            // the lowest.
            var maximumSearchFrequency = da2ccGainMinusIz.Keys[index];

            //Define the search range as all the frequenc 
            var searchFrequencies = targetCurve2ccGain.Keys.Where(f => f <= maximumSearchFrequency).OrderByDescending(f => f);
            // Frequencies are walked downward from the start frequency. The sequence always
            // contains at least the start frequency, so First cannot fail.
            var startFrequency = searchFrequencies.First();

            //Do our first search for a change in the relationship from rgDA to rgIZ
            //Define a place to store the old frequency 
            var oldFreq = -1;
            //Store off the old delta value.
            double oldDelta = double.NaN;

            foreach (var freq in searchFrequencies)
            {
                var delta = targetCurve2ccGain[freq] - interactionZoneCurve[freq];

                if (freq != startFrequency)
                {
                    // A change of sign between neighbouring frequencies means the gain curve
                    // crosses the zone curve between them. The exact point is then found by
                    // straight-line intersection.
                    if (Math.Sign(delta) != Math.Sign(oldDelta)) //Found the intersection point.
                    {
                        interactionPoint = FindWhereCurvesIntersect(targetCurve2ccGain, interactionZoneCurve, freq,
                                                                    oldFreq);
                        break;
                    }
                }

                oldDelta = delta;
                oldFreq = freq;
            }

            //Now find out how many frequencies are within 10 dB
            var numFreqWithin10dB = 0;
            foreach (var freq in searchFrequencies)
            {
                //find the +10 dB zone curve frequency
                var topLevel = interactionZoneCurve[freq] - interactionZoneWidth_dB;

                //Determine if the rgDA response is within the +10 dB zone 
                if (targetCurve2ccGain[freq] <= topLevel)
                {
                    ++numFreqWithin10dB;
                }
            }

            // If no frequency in the search range meets that test, any crossing found above is
            // dropped and the result is NaN.
            if (numFreqWithin10dB == 0) //There was no interaction point.
            {
                interactionPoint.X = double.NaN;
                interactionPoint.Y = double.NaN;
            }

            OutputDebugData(String.Format(CultureInfo.InvariantCulture, "{0}Interaction Point: Frequency = {1:0.00} Hz, Level = {2:0.00}",
                Environment.NewLine, interactionPoint.X, interactionPoint.Y));

            return interactionPoint;
        }

        private XYPair FindWhereCurvesIntersect(Curve c1, Curve c2, int freq1, int freq2)
        {
            var interactionPoint = new XYPair();
            var frequency = Double.NaN;
            var level = Double.NaN;
            interactionPoint.X = frequency;
            interactionPoint.Y = level;

            //get our log of our two frequencies
            var L = CheckedLog10(freq1);
            var H = CheckedLog10(freq2);

            //are slopes for both curves in log space
            var cS = Slope(L, c1[freq1], H, c1[freq2]);
            var iZS = Slope(L, c2[freq1], H, c2[freq2]);

            //getting the two y intercepts
            var cI = Intercept(L, c1[freq1], cS);
            var iZI = Intercept(L, c2[freq1], iZS);
            //using substitution in the line equations we solve for x
            //A = C - B
            var A = iZI - cI;
            var B = cS - iZS;
            if (B == float.Epsilon)
            {
                return interactionPoint;
            }
            var C = A / B;
            //then back substitute our x to get our y.
            level = cS * C + cI;
            frequency = Math.Pow(10, C);
            interactionPoint.X = frequency;
            interactionPoint.Y = level;

            return interactionPoint;
        }
        private double Slope(double x1, double y1, double x2, double y2)
        {
            var slope = (y2 - y1) / (x2 - x1);
            return slope;
        }

        private double Intercept(double x, double y, double slope)
        {
            return y - (slope) * (x);
        }

        private Curve GetVentIn2ccGain_PR1331(int[] targetFrequencies, FittingRule rule)
        {
            OutputDebugData("*** GetVentIn2ccGain_PR1331 ***");
            var curveData = new CurveData();
            var metaData = rule.GetAudiologyMetadata();
            var ventIn = curveData.GetVentInCurve(metaData, targetFrequencies);
            OutputDebugData(ventIn, "ventIn");
            var reug = curveData.GetREUGCurve(metaData, targetFrequencies);
            OutputDebugData(reug, "REUG");
            var ventInPlusReug = ventIn.CloneCurve();
            ventInPlusReug.AddCurve(reug);
            OutputDebugData(ventInPlusReug, "ventInPlusReug");
            var ventInIn2ccGain = ventInPlusReug.CloneCurve();
            
            var recd_ha = GetRECD_HA(metaData, rule.TargetInputs.ProductFamily);
            
            recd_ha = Curve.SpectralConvert(recd_ha, targetFrequencies, ExtensionMethod.Unknown);
            OutputDebugData(recd_ha, "recd_ha");
            ventInIn2ccGain.SubtractCurve(recd_ha);
            var ventIn2ccSPL = Transformations.CorrectAudilogyCurveUsingMLE(metaData);
            ApplyMLEModificationForMatrixRank(rule.TargetInputs, ventIn2ccSPL);
            ventIn2ccSPL = Curve.SpectralConvert(ventIn2ccSPL, targetFrequencies, ExtensionMethod.Unknown);
            OutputDebugData(ventIn2ccSPL, "MLE");
            // Vent gain in the coupler = vent-in + REUG - RECD(aid) - MLE. This puts the direct
            // path on the same 2cc gain scale as the targets it is compared with.
            ventInIn2ccGain.SubtractCurve(ventIn2ccSPL);
            OutputDebugData(ventInIn2ccGain, "ventInIn2ccGain");
            return ventInIn2ccGain;
        }

        /// <summary>
        /// Lowers each higher level target to the lower level target wherever it exceeds it.
        /// </summary>
        /// <param name="displayCurves">The display curves.</param>
        private static void CheckTargetsForOverlapAndCorrect(IList<Curve> displayCurves)
        {
            if (displayCurves == null)
            {
                return;
            }
            var frequencies = displayCurves[0].Keys.ToArray();
            var startIndex = 1;
            // With N curves, lower runs over 0..N-3 and upper over lower+1..N-2, so the last curve
            // is never compared. For N = 4 the pairs are (0,1), (0,2) and (1,2). Wherever a
            // higher-index curve is above a lower-index one, it is brought down to that value.
            for (var lowerIndex = 0; lowerIndex < displayCurves.Count - 2; lowerIndex++)
            {
                for (var upperIndex = startIndex; upperIndex < displayCurves.Count - 1; upperIndex++)
                {
                    // These are copied into locals so the Where lambda reads the indices for the
                    // current pair.
                    var lower = lowerIndex;
                    var upper = upperIndex;
                    foreach (var frequency in frequencies.Where(key => displayCurves[lower][key] < displayCurves[upper][key]))
                    {
                        displayCurves[upperIndex][frequency] = displayCurves[lowerIndex][frequency];
                    }
                }
                startIndex++;
            }
        }

        /// <summary>
        /// Converts a real ear speech target to a 2cc coupler speech target.
        /// </summary>
        /// <param name="targetCurve">The target curve.</param>
        /// <param name="rule">The rule.</param>
        /// <param name="curveIndex">Index of the curve.</param>
        /// <returns>The coupler SPL curve.</returns>
        private Curve ConvertRealEarSpeechTo2ccSpeech(Curve targetCurve, FittingRule rule, int curveIndex)
        {
            var frequencies = targetCurve.Keys.ToArray();
            var curveData = new CurveData();
            var metaData = rule.GetAudiologyMetadata();
            Curve nodeLCurve = null;
            // For non-acoustic memory environments there is no vent path to remove, so the target
            // itself is taken as node L.
            if (!rule.TargetInputs.MemoryEnvironment.IsNonAcousticEnvironment())
            {
                var nodeOPower = new Curve(frequencies);
                foreach (var frequency in frequencies)
                {
                    // Levels are turned into linear power (10^(dB/10)) so that the sound through
                    // the vent can be taken away from the total by energy rather than in dB. For
                    // example, 90 dB total minus 80 dB direct gives 1e9 - 1e8 = 9e8, which is
                    // about 89.5 dB.
                    nodeOPower[frequency] = Math.Pow(10, targetCurve[frequency] / 10);
                }
                OutputDebugData(nodeOPower, "Node O");
                var reug = curveData.GetREUGCurve(metaData, frequencies);
                var ventIn = curveData.GetVentInCurve(metaData, frequencies);
                var inputs = TatraCorrections.GetSpeechLTASSInThirdOctaves((int)targetCurve.ConstantInput);
                inputs = Curve.SpectralConvert(inputs, frequencies, ExtensionMethod.Unknown);
                OutputDebugData(reug, "REUG");
                OutputDebugData(ventIn, "Vent In");
                OutputDebugData(inputs, "inputs");
                var directPath = inputs.CloneCurve();
                directPath = directPath.AddCurve(reug);
                directPath = directPath.AddCurve(ventIn);
                var directPathPower = new Curve(frequencies);
                foreach (var frequency in frequencies)
                {
                    directPathPower[frequency] = Math.Pow(10, directPath[frequency] / 10);
                }
                OutputDebugData(directPathPower, "Node N Direct path power");
                // Node L is the part of the ear-canal level that the aid must supply. It is the
                // total target power minus the direct path power, where the direct path is input
                // LTASS + REUG + vent-in.
                var nodeLPower = nodeOPower.SubtractCurve(directPathPower);
                OutputDebugData(nodeLPower, "Node L");
                var nodeLdB = new Curve(nodeLPower.Keys.ToArray());
                foreach (var frequency in nodeLdB)
                {
                    // When the direct path is at least as loud as the target, the subtraction
                    // gives zero or a negative power. The 1e-16 floor keeps CheckedLog10 from
                    // throwing and turns such frequencies into -160 dB.
                    var power = Math.Max(nodeLPower[frequency], 1e-16);
                    nodeLdB[frequency] = 10 * CheckedLog10(power);
                }
                nodeLCurve = nodeLdB.CloneCurve();
            }
            else
            {
                nodeLCurve = targetCurve.CloneCurve();
            }
            OutputDebugData(nodeLCurve, "nodeLCurve");
            var recd_ha = GetRECD_HA(metaData, rule.TargetInputs.ProductFamily);
            ApplyTubingModificationForMatrixRank(rule.TargetInputs, recd_ha);
            recd_ha = Curve.SpectralConvert(recd_ha, frequencies, ExtensionMethod.Unknown);
            OutputDebugData(recd_ha, "rech_ha");
            // Node H, the coupler level, is node L minus the aid RECD. The tubing matrix-rank
            // offset is applied to the RECD first.
            var nodeH = nodeLCurve.SubtractCurve(recd_ha).CloneCurve();
            OutputDebugData(nodeH, "nodeH");
            var couplerSPL = new Curve(frequencies);
            couplerSPL.TransferValuesIn(frequencies, nodeH.Values.ToArray());
            OutputDebugData(couplerSPL, "couplerSPL");
            couplerSPL.Inputs = targetCurve.Inputs;
            couplerSPL.ConstantInput = targetCurve.ConstantInput;
            return couplerSPL;
        }

        /// <summary>
        /// Gets the RECD for the hearing aid, Ototronix products are treated with their own vent category.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        /// <param name="productFamily">The product family.</param>
        /// <returns>The RECD curve.</returns>
        private Curve GetRECD_HA(AudiologyMetadata metadata, ProductFamily productFamily)
        {
            Curve recd;
            // The metadata object is shared, so the vent category is forced to occluded only for
            // the RECD lookup. The finally block restores it even if the lookup throws.
            var originalVentCategory = metadata.VentCategory;
            try
            {
                if (productFamily.IsVelradexProductFamily())
                {
                    metadata.VentCategory = ModelingVent.Occluded;
                }
                recd = Transformations.CorrectAudilogyCurveUsingRECD(metadata);
            }
            finally
            {
                metadata.VentCategory = originalVentCategory;
            }
            return recd;
        }

        /// <summary>
        /// Converts a target from an output curve to a gain curve.
        /// </summary>
        /// <param name="targetCurve">The target curve.</param>
        /// <param name="rule">The rule.</param>
        /// <param name="input">The input curve.</param>
        /// <returns>The gain curve.</returns>
        private static Curve ConvertTargetFromOutputToGain(Curve targetCurve, FittingRule rule, Curve input)
        {
            OutputDebugData(targetCurve.Inputs, "out to gain inputs");
            var targetInputs = rule.TargetInputs;
            var isNonAcousticEnvironment = targetInputs.MemoryEnvironment.IsNonAcousticEnvironment();
            var frequencies = targetCurve.Keys.ToArray();
            if (isNonAcousticEnvironment)
            {
                // For non-acoustic environments the input is first corrected by the environment's
                // input filter for this product type, before it is taken from the output.
                var productType = rule.TargetInputs.Style.ConvertToProductType();
                input = input.AddCurve(new CurveData().GetNonAcousticInputFilterData(targetInputs.MemoryEnvironment, productType, frequencies));
            }
            // Output minus input gives gain. Real-ear targets then also lose the REUG. 2cc targets
            // lose the MLE. Non-acoustic 2cc targets lose neither, because their input already
            // includes the environment input filter.
            targetCurve = targetCurve.SubtractCurve(input);
            if (targetInputs.Coupler == Coupler.None)
            {
                var reug = rule.GetREUGCurve();
                var reugConverted = Curve.SpectralConvert(reug, frequencies, ExtensionMethod.Unknown);
                targetCurve = targetCurve.SubtractCurve(reugConverted);
                OutputDebugData(reugConverted, "REUG");
            }
            else if (!isNonAcousticEnvironment)
            {
                var mle = rule.GetMLECurve();
                ApplyMLEModificationForMatrixRank(rule.TargetInputs, mle);
                mle = Curve.SpectralConvert(mle, frequencies, ExtensionMethod.Unknown);
                OutputDebugData(mle, "MLE");
                targetCurve = targetCurve.SubtractCurve(mle);
            }
            return targetCurve;
        }

        /// <summary>
        /// Converts the 2cc gain targets to real ear SPL targets.
        /// </summary>
        /// <param name="targetCurves">The target curves.</param>
        /// <param name="rule">The rule.</param>
        private void ConvertTargetsFrom2ccGainToREARSPL(Curve[] targetCurves, FittingRule rule)
        {
            var index = 0;
            Curve previousCurve = null;
            foreach (var targetCurve in targetCurves)
            {
                // Only curves below MAX_LEVEL_INDEX are converted. The maximum-output curve and
                // any curve after it are left in 2cc gain.
                if (index < Zenrovio.Hia.Audiology.Constants.MAX_LEVEL_INDEX)
                {
                    var frequencies = targetCurve.Keys.ToArray();
                    Curve compressionRatios = null;
                    // The first curve has no lower-level neighbour, so its ratio is 1. Each later
                    // curve takes its ratio from its own gain and the previous curve's original
                    // 2cc gain, which is saved before that curve is changed.
                    if (ReferenceEquals(previousCurve, null))
                    {
                        compressionRatios = new Curve(targetCurve.Keys);
                        compressionRatios.SetAllTo(1);
                    }
                    else
                    {
                        compressionRatios = CreateCompressionRatioCurve(TargetMode.Gain, targetCurve, previousCurve);
                    }
                    var original2ccGain = targetCurve.CloneCurve();
                    var speechCurveLTASS = TatraCorrections.GetSpeechLTASSInThirdOctaves((int)targetCurve.ConstantInput);
                    var speechCurve = Curve.SpectralConvert(speechCurveLTASS, frequencies, ExtensionMethod.Unknown);
                    // Gain plus input LTASS plus MLE gives 2cc SPL. ConvertTargetFrom2ccToRealEar
                    // then adds RECD and the vent path.
                    targetCurve.AddCurve(speechCurve);
                    var mle = rule.GetMLECurve();
                    ApplyMLEModificationForMatrixRank(rule.TargetInputs, mle);
                    mle = Curve.SpectralConvert(mle, frequencies, ExtensionMethod.Unknown);
                    targetCurve.AddCurve(mle);
                    ConvertTargetFrom2ccToRealEar(targetCurve, previousCurve, rule, compressionRatios);
                    previousCurve = original2ccGain;
                    index++;
                }
            }
        }

        /// <summary>
        /// Converts a 2cc SPL target to a real ear SPL target, adding the direct path through the vent.
        /// </summary>
        /// <param name="targetCurve">The target curve.</param>
        /// <param name="previousCurve">The previous curve.</param>
        /// <param name="rule">The rule.</param>
        /// <param name="compressionRatios">The compression ratios.</param>
        private void ConvertTargetFrom2ccToRealEar(Curve targetCurve, Curve previousCurve, FittingRule rule, Curve compressionRatios)
        {
            var curveData = new CurveData();
            var metaData = rule.GetAudiologyMetadata();
            var frequencies = targetCurve.Keys.ToArray();
            var reug = curveData.GetREUGCurve(metaData, frequencies);
            var recd_ha = GetRECD_HA(metaData, rule.TargetInputs.ProductFamily);
            recd_ha = Curve.SpectralConvert(recd_ha, frequencies, ExtensionMethod.Unknown);
            // RECD is added before the vent path is summed, so the aided path is at ear-canal
            // level when its power is combined with the direct path.
            targetCurve.AddCurve(recd_ha);
            if (!rule.TargetInputs.MemoryEnvironment.IsNonAcousticEnvironment())
            {
                var speechCurveLTASS = TatraCorrections.GetSpeechLTASSInThirdOctaves((int)targetCurve.ConstantInput);
                var speechCurve = Curve.SpectralConvert(speechCurveLTASS, frequencies, ExtensionMethod.Unknown);
                var ventIn = curveData.GetVentInCurve(metaData, frequencies);
                var directPath = ventIn.CloneCurve().AddCurve(speechCurve);
                directPath.AddCurve(reug);
                var directPathPower = directPath.CloneCurve();
                foreach (var frequency in frequencies)
                {
                    directPathPower[frequency] = Math.Pow(10, directPath[frequency] / 10);
                }
                var aidedPathPower = targetCurve.CloneCurve();
                foreach (var frequency in frequencies)
                {
                    aidedPathPower[frequency] = Math.Pow(10, targetCurve[frequency] / 10);
                }
                var totalPower = aidedPathPower.CloneCurve();
                totalPower.AddCurve(directPathPower);
                foreach (var frequency in frequencies)
                {
                    // The aided and direct paths are added as powers. Two equal 80 dB paths give
                    // 10^8 + 10^8, which is about 83.0 dB. The floor of 1e-14 (-140 dB) keeps the
                    // logarithm argument positive.
                    var power = Math.Max(totalPower[frequency], ARBITRARY_VALUE_TO_KEEP_LOGARITHM_ARGUMENT_POSITIVE);
                    targetCurve[frequency] = 10 * CheckedLog10(power);
                }
            }
        }

        /// <summary>
        /// Stores the DSL target in the default frequencies of the target data.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <param name="levelIndex">Index of the level.</param>
        /// <param name="realEar">The real ear curve.</param>
        private static void SetTargetCurve(Dslio5Rule rule, int levelIndex, Curve realEar)
        {
            // High-end-first extension at the low end and low-end-first at the high end decide how
            // DSL values are carried to default frequencies outside the DSL range.
            var targetCurve = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES);
            targetCurve.TransferValuesIn(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES,
                                         SpectralConverter.ConvertFrequencySet(realEar.Keys.ToArray(), realEar.Values.ToArray(),
                                                                               Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES,
                                                                               ExtensionMethod.HighEndFirst,
                                                                               ExtensionMethod.LowEndFirst));
            rule.TargetData.SetTargetCurve(levelIndex, targetCurve);
        }

        private Curve BuildCompressionRatiosForEachFrequency(int softLevel, int averageLevel, Curve softCurve, Curve averageCurve)
        {
            return Corrections.BuildCompressionRatioForEachFrequency(softLevel, averageLevel, softCurve, averageCurve);
        }

		/// <summary>
		/// Aplies the WFA rolloff corrections if they apply.
		/// </summary>
		/// <param name="rollOffCurveREIG">The roll off curve REIG.</param>
		/// <param name="audiogram">PR 1325 - The audiogram we need to use to determine if the WFA special applies.</param>
		private void ApplyWFACorrections( Curve rollOffCurveREIG, Curve audiogram)
		{
			var diff = rollOffCurveREIG[6000] - rollOffCurveREIG[5000];
			// The 6000 Hz gain must be at least 3.392 dB above the 5000 Hz gain. For example, 20
			// dB at 5000 Hz gives at least 23.392 dB at 6000 Hz.
			if (diff < 3.392) // PR 169 item 9 
			{
				rollOffCurveREIG[6000] = rollOffCurveREIG[5000] + 3.392;
			}
			//This is because there is no containment for the measurements.
			if (audiogram[250] < 50 && audiogram[250] != -32767 || audiogram[500] < 50 && audiogram[500] != -32767)
			{
				var frequencies = rollOffCurveREIG.Keys.ToArray();
				foreach (var frequency in frequencies)
				{
					if (frequency > 1000)
					{
						break;
					}
					rollOffCurveREIG[frequency] = rollOffCurveREIG[1000];
				}
			}
		}

		private double CheckedLog10(double x)
		{
			// NaN, zero and negatives throw instead of giving NaN or -Infinity, so a bad level
			// shows up at once.
			var xOutOfRange = double.IsNaN(x) || x <= 0;
			if (xOutOfRange)
			{
                throw new AudiologyException("The argument of the Log10() function must be greater than zero.");
			}
			return Math.Log10(x);
		}

        /// <summary>
        /// This is a one time correction.  The value stored here 
        /// is the difference between the Elroto UIH targets and the UIH targets we can compute for the MLE measures.
        /// This is only applicable for full shell instruments and the frequencies stored here are the ones used
        /// for removal in the region of the air bone gap.
        /// The correction itself will be used to rectify so that the matrix ranking can be done correctly.
        /// </summary>
        /// <param name="targetInputs"></param>
        /// <param name="curveToCorrect"></param>
        /// <returns></returns>
        private static void ApplyMLEModificationForMatrixRank(TargetInputs targetInputs, Curve curveToCorrect)
        {
            if (targetInputs.ApplyOffsetsForMatrixRank)
            {
                if ((targetInputs.Style.StyleToShellCode() == ShellCode.H)
                    || (targetInputs.Style.StyleToShellCode() == ShellCode.I)
                        || (targetInputs.Style.StyleToShellCode() == ShellCode.C))
                {
                    var frequencies = curveToCorrect.Keys.ToArray();
                    var correction = new Curve(frequencies, SpectralConverter.ConvertFrequencySet(Corrections.MatrixRankingCorrections.MLE.Keys.ToArray(),
                        Corrections.MatrixRankingCorrections.MLE.Values.ToArray(), frequencies, ExtensionMethod.Unknown, ExtensionMethod.Unknown));
                    foreach (var frequency in curveToCorrect)
                    {
                        // Frequencies where either the curve or the correction is BAD_RESPONSE are
                        // skipped, so the missing-value marker is never shifted.
                        if ((curveToCorrect[frequency] != Constants.BAD_RESPONSE) && (correction[frequency] != Constants.BAD_RESPONSE))
                        {
                            curveToCorrect[frequency] += correction[frequency];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is a one time correction.  The value stored here 
        /// is the difference between the Elroto UIH targets and the UIH targets we can compute for the MLE measures.
        /// This is only applicable for full shell instruments and the frequencies stored here are the ones used
        /// for removal in the region of the air bone gap.
        /// The correction itself will be used to rectify so that the matrix ranking can be done correctly.
        /// </summary>
        /// <param name="targetInputs"></param>
        /// <param name="curveToCorrect"></param>
        /// <returns></returns>
        private static void ApplyTubingModificationForMatrixRank(TargetInputs targetInputs, Curve curveToCorrect)
        {
            if (targetInputs.ApplyOffsetsForMatrixRank)
            {
                // The tubing correction applies only to H shells outside the Opal One and Topaz
                // One to Three families.
                if (targetInputs.Style.StyleToShellCode() == ShellCode.H && !targetInputs.ProductFamily.IsOpalOneProductFamily() && !targetInputs.ProductFamily.IsTopazOneProductFamily() && !targetInputs.ProductFamily.IsTopazTwoProductFamily() && !targetInputs.ProductFamily.IsTopazThreeProductFamily())
                {
                    var frequencies = curveToCorrect.Keys.ToArray();
                    var correction = new Curve(frequencies, SpectralConverter.ConvertFrequencySet(Corrections.MatrixRankingCorrections.PowerTubingDifference.Keys.ToArray(),
                        Corrections.MatrixRankingCorrections.PowerTubingDifference.Values.ToArray(), frequencies, ExtensionMethod.Unknown, ExtensionMethod.Unknown));
                    foreach (var frequency in curveToCorrect)
                    {
                        if ((curveToCorrect[frequency] != Constants.BAD_RESPONSE) && (correction[frequency] != Constants.BAD_RESPONSE))
                        {
                            curveToCorrect[frequency] += correction[frequency];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Used to correct the bad channels for TotalResound
        /// </summary>
        /// <param name="greenerRule">The greener rule.</param>
        /// <returns></returns>
        private static Curve CalculateNALRREIG(Greener greenerRule)
        {
            var audiogram = greenerRule.TargetInputs.Audiogram.CloneCurve();
            audiogram.InterpolateMissingUsingLog10();
            var reig = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES);
            // Missing audiogram points are interpolated first, so NAL-R has a threshold at every
            // default frequency.
            Nal2Rule.CalculateNALRREIG(audiogram, reig);
            var returnCurve = reig.CloneCurve();
            returnCurve.TransferValuesIn(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES,
                                         SpectralConverter.ConvertFrequencySet(reig.Keys.ToArray(), reig.Values.ToArray(),
                                                                               Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES,
                                                                               ExtensionMethod.LowEndFirst,
                                                                               ExtensionMethod.LowEndFirst));

            return returnCurve;
        }

        /// <summary>
        /// Calculates the fitting rule based on NAL s and NAL NL1
        /// </summary>
        /// <param name="greenerRule">The greener rule.</param>
        /// <param name="curve">The curve.</param>
        private void CalculateFittingRuleBasedOnNAL_RandNAL_NL1(Greener greenerRule, Curve curve)
        {
            var inputLevel = (int) curve.ConstantInput;
            var nalS = CalculateNALRREIG(greenerRule);

            nalS.InterpolateMissingUsingLog10();
            var reug = greenerRule.GetREUGCurve();
            reug = Curve.SpectralConvert(reug, curve.Keys.ToArray(), ExtensionMethod.Unknown);
            var speechCurve = TatraCorrections.GetSpeechLTASSInThirdOctaves(inputLevel);
            var myResults = nalS.CloneCurve().AddCurve(reug).AddCurve(speechCurve);
            foreach (var frequency in curve)
            {
                if (curve[frequency] != Constants.BAD_RESPONSE)
                {
                    // Each valid point becomes the mean of the rule's output and NAL-R output
                    // (NAL-R + REUG + LTASS). For example, 60 and 70 give 65. BAD_RESPONSE points
                    // are left as they are.
                    curve[frequency] = (curve[frequency] + myResults[frequency])/2;
                }
            }


            var temp = curve.CloneCurve();
            // REUG and LTASS are taken off again to get insertion gain, which the eSTAT offset is
            // a linear function of.
            temp = temp.SubtractCurve(reug).SubtractCurve(speechCurve);
            var offset = eSTATOffset(greenerRule, inputLevel, temp);

            var tempOutput = Curve.SpectralConvert(offset, curve.Keys.ToArray(), ExtensionMethod.Unknown);
            curve.AddCurve(tempOutput);
            ApplyAdditionalOffsetCurve(greenerRule, curve);

        }

        /// <summary>
        /// Applies the additional offset curve from Ototronix.
        /// </summary>
        /// <param name="fittingRule">The fitting rule.</param>
        /// <param name="curve">The curve.</param>
        private void ApplyAdditionalOffsetCurve(FittingRule fittingRule, Curve curve)
        {
            if (!fittingRule.TargetInputs.ProductFamily.IsVelradexProductFamily())
            {
                return;
            }
            
            // The Ototronix offset comes at the firmware channel centre frequencies and is
            // converted to the curve's own frequencies before it is added.
            var frequencies = _frequencySetProvider.FirmwareChannelCenterFrequencies; 
            var targetInputs = fittingRule.TargetInputs;

            Ototronix ototronix = new Ototronix();
            Ototronix.Input inputs = new Ototronix.Input();
            Ototronix.Offset offset = new Ototronix.Offset();
            InitializeOtotronixInputs(targetInputs, inputs);

            int returnedErrorCode = ototronix.Correction(inputs, offset);

            if (returnedErrorCode != 0 && returnedErrorCode != 1) //NB Ototronix returns "0" for success, but treats (non-zero) success codes as errors!
            {
                throw new AudiologyException("Failed to generate Ototronix offset : " + (Ototronix.errorCode)returnedErrorCode);
            }
            
            Curve offsetCorrectionCurve = new Curve(frequencies, offset.offset.ToArray());
            // The correction is added in place to the caller's curve.
            offsetCorrectionCurve = Curve.SpectralConvert(offsetCorrectionCurve, curve.Keys.ToArray(),
                                                          ExtensionMethod.Unknown);
            OutputDebugData(offsetCorrectionCurve, "Ototronix offset curve");
            curve.AddCurve(offsetCorrectionCurve);
        }

        /// <summary>
        /// Eses the static offset describes an offset using the M and B values. This will be used in conjunction
        /// with other offsets.
        /// </summary>
        /// <param name="fittingRule">The fitting rule.</param>
        /// <param name="currentInputLevel">Current level of the input.</param>
        /// <param name="insertionGain">The insertion gain.</param>
        /// <returns>A curve containing the offset.</returns>
        protected virtual Curve eSTATOffset(FittingRule fittingRule, int currentInputLevel, Curve insertionGain)
        {
            var frequencies = Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES;
            var curveData = new CurveData();
            var metaData = fittingRule.GetAudiologyMetadata();
            var m = curveData.Get_eSTATOffset_M(metaData, currentInputLevel, frequencies);
            var b = curveData.Get_eSTATOffset_B(metaData, currentInputLevel, frequencies);
            var insertionGainUsed = Curve.SpectralConvert(insertionGain, frequencies, ExtensionMethod.Unknown);
            var output = new Curve(frequencies);
            foreach (var freq in frequencies)
            {
                // The offset is linear in insertion gain for each frequency. With m = 0.5, gain =
                // 20 and b = 2, the offset is 12 dB.
                output[freq] = m[freq] * insertionGainUsed[freq] + b[freq];
            }

            if (fittingRule.TargetInputs.ApplyOffsetsForMatrixRank)
            {
                // PR1357 Power Solution need to address the vent acoustics in the TotalResound fiiting rule
                var productFamily = fittingRule.TargetInputs.ProductFamily;
                var offsetCorrectionsApplied = productFamily.IsTopazOneProductFamily() ||
                                               productFamily.IsTopazTwoProductFamily();
                if (!offsetCorrectionsApplied)
                {
                    // This is something called by Elroto about being between 2000 Hz and 4000 Hz for initial counts of eSTAT
                    // There are two changes here - we have no data between 1000 and 1500, so the PDF probably meant 1500 and 4000,
                    // which is sloppy, anyhow, they meant to indicate the a 3dB correction should be made for first order eSTAT.
                    output.AddCurve(3);
                }
            }
            return output;
        }
        #endregion

    }
}
