using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{

    #region FittingRule

    /// <summary>
    /// Fitting rule
    /// </summary>
    internal abstract class FittingRule 
    {
        #region Methods

        /// <summary>
        /// Calculates the formula.
        /// </summary>
        internal abstract void CalculateFormula();

        /// <summary>
        /// Clone FittingRule
        /// </summary>
        /// <returns></returns>
        internal abstract FittingRule Clone();

        /// <summary>
        /// Gets the audiology metadata.
        /// </summary>
        /// <returns></returns>
        public AudiologyMetadata GetAudiologyMetadata()
        {
            return TargetInputs.GetAudiologyMetadata(FittingFormula);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the fitting formula.
        /// </summary>
        /// <value>The fitting formula.</value>
        internal FittingFormula FittingFormula
        {
            get { return m_fittingRule; }
            set { m_fittingRule = value; }
        }
        /// <summary>
        /// Gets or sets the target data.
        /// </summary>
        /// <value>The target data.</value>
        internal TargetData TargetData
        {
            get { return m_targetData; }
            set { m_targetData = value; }
        }

        /// <summary>
        /// Gets or sets the target inputs.
        /// </summary>
        /// <value>The target inputs.</value>
        internal TargetInputs TargetInputs
        {
            get { return m_targetInputs; }
            set { m_targetInputs = value; }
        }

        /// <summary>
        /// Calculates the seewald maximum target.
        /// </summary>
        /// <param name="audiogram">The audiogram.</param>
        /// <param name="maxTargetCurve">The maximum target curve.</param>
        /// <exception cref="System.ArgumentNullException">
        /// audiogram;No audiogram
        /// or
        /// maxTargetCurve;no target curve
        /// </exception>
        /// <exception cref="System.ArgumentException">target curve empty</exception>
        public static void CalculateSeewaldMaxTarget(Curve audiogram,Curve maxTargetCurve)
        {
            // Seewald maximum output is looked up only where the audiogram has a threshold; other
            // frequencies keep whatever the curve already held.
            if (audiogram == null)
            {
                throw new ArgumentNullException("audiogram", "No audiogram");
            }

            if (maxTargetCurve == null)
            {
                throw new ArgumentNullException("maxTargetCurve", "no target curve");
            }

            // An empty limit curve would make every later lookup miss, so it is rejected up front
            // instead of returning silently.
            if (maxTargetCurve.Count <= 0)
            {
                throw new ArgumentException("target curve empty", "maxTargetCurve");
            }

            foreach (int key in Constants.SEEWALD_FREQUENCIES)
            {
                if (audiogram.ContainsKey(key))
                {
                    string dictionaryKey;
                    // Thresholds above 120 share the 120 row, so a 130 dB threshold at 1000 Hz
                    // reads key "1000_120".
                    if (audiogram[key] > 120)
                    {
                        dictionaryKey = key + "_120";
                    }
                    else
                    {
                        // The key uses the threshold's default string form, so a 55.0 threshold
                        // reads "1000_55" while a fractional 57.5 gives "1000_57.5", which matches
                        // only if the table holds that exact text.
                        dictionaryKey = key + "_" + audiogram[key];
                    }

                    // A missing table row or a frequency absent from the limit curve is skipped
                    // rather than raising, leaving that point unchanged.
                    if (Corrections.ExtendedSeewald.Table.ContainsKey(dictionaryKey) && maxTargetCurve.ContainsKey(key))
                    {
                        maxTargetCurve[key] = Convert.ToDouble(Corrections.ExtendedSeewald.Table[dictionaryKey]);
                    }
                }
            }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Converts the compression speech curve to sinusoid.
        /// </summary>
        /// <param name="curveToConvertFromSpeech">The curve to convert from speech.</param>
        /// <param name="compressionRatios">The compression ratios.</param>
        /// <param name="inputLevel">The input level.</param>
        /// <param name="tatraCorrections">The tatra corrections.</param>
        internal virtual void ConvertCompressionSpeechCurveToSinusoid(SortedList<int,double> curveToConvertFromSpeech, System.Collections.Generic.IDictionary<int, double> compressionRatios, int inputLevel, TatraCorrections tatraCorrections)
        {
            // The speech spectrum is resampled onto the compression-ratio frequencies so the
            // indexing in the loop below finds every key.
            Curve speechCassCurve = tatraCorrections.GetSpeechLTASSInThirdOctaves(inputLevel);
            speechCassCurve = Curve.SpectralConvert(speechCassCurve, compressionRatios.Keys.ToArray());

            foreach (int key in compressionRatios.Keys)
            {
                // Moves a speech-based target to its sinusoid equivalent: with input 65, band
                // level 55 and ratio 2 the target rises by (65 - 55) / 2 = 5 dB. A zero ratio
                // would yield infinity.
                curveToConvertFromSpeech[key] = curveToConvertFromSpeech[key] + ((inputLevel - speechCassCurve[key]) / compressionRatios[key]);
            }
        }
        /// <summary>
        /// Gets the applied input signal.
        /// </summary>
        /// <param name="inputLevel">The input level.</param>
        /// <param name="tatraCorrections">The tatra corrections.</param>
        /// <returns></returns>
        /// <exception cref="AudiologyException">Target inputs should not be null, make sure you have instanced the target properly</exception>
        internal virtual Curve GetAppliedInputSignal(int inputLevel, TatraCorrections tatraCorrections)
        {
            if (TargetInputs == null)
            {
                throw new AudiologyException("Target inputs should not be null, make sure you have instanced the target properly");
            }

            // Speech input uses the long-term speech spectrum per third octave; any other stimulus
            // is a flat curve at the input level on the default frequencies.
            if (TargetInputs.InputStimulus == InputStimulus.Speech)
            {
                return tatraCorrections.GetSpeechLTASSInThirdOctaves(inputLevel);
            }
            var input = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES);
            input.SetAllTo(inputLevel);
            return input;
        }

        /// <summary>
        /// Applies the style corrections.
        /// </summary>
        /// <param name="curveToCorrect">The curve to correct.</param>
        /// <param name="style">The style.</param>
        internal virtual void ApplyStyleCorrections(Curve curveToCorrect,Style style)
        {
          
        }

        /// <summary>
        /// Applies the roll off.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="fittingFormula">The fitting formula.</param>
        internal void ApplyRollOff(Curve curve, FittingFormula fittingFormula)
        {
            var ft = new CurveData();
            // Reads the 4 kHz threshold by direct index, so the audiogram must contain 4000.
            ft.ApplyHighFrequencyRollOff(fittingFormula,TargetInputs.Audiogram[4000], curve);
        }

        /// <summary>
        /// Applies the roffable in insertion gain.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="fittingFormula">The fitting formula.</param>
        internal void ApplyRoffOffInInsertionGain(Curve curve, FittingFormula fittingFormula)
        {
            var ft = new CurveData();
            ft.ApplyHighFrequencyRollOffUsingInsertionGain(fittingFormula,curve,TargetInputs.ApplySteepHighFrequencyRollOff);
        }

        /// <summary>
        /// Appnds the rCorrection.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="tatraTransformations">The tatra transformations.</param>
        internal void AppyREIGCorrection(Curve curve, TatraTransformations tatraTransformations)
        {
            int[] frequencyArray = curve.Keys.ToArray();
            // The broadband input is taken at the curve's own constant input level, truncated to
            // an int, then resampled onto the curve's frequencies.
            Curve broadbandInputCurve = tatraTransformations.GetBroadbandInput3rdOctave((int)curve.ConstantInput, FittingFormula);
            Curve cuiToCompareTo = Curve.SpectralConvert(broadbandInputCurve, frequencyArray);

            Curve REUGCurve = GetREUGCurve();
            Curve reugValue = Curve.SpectralConvert(REUGCurve, frequencyArray);

            foreach (int frequency in frequencyArray)
            {
                // Raises each point to at least input plus open-ear gain and never lowers it.
                curve[frequency] = Math.Max(curve[frequency],(cuiToCompareTo[frequency] + reugValue[frequency]));
            }

        }

        /// <summary>
        /// Applies the bin correction.
        /// </summary>
        /// <param name="curve">The curve.</param>
        internal void ApplyBinCorrection(Curve curve)
        {
            // Depends on the flag set in ApplyBinauralCorrection, so this has no effect before
            // CalculateTarget has run.
            if (m_targetData.HasBinauralCorrection)
            {
                curve.SubtractCurve(m_targetInputs.BinauralCorrection);
            }
        }


        /// <summary>
        /// Applies the air bone gap.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="fittingFormula">The formula.</param>
        internal void ApplyAirBoneGap(Curve curve, FittingFormula fittingFormula)
        {
            if (curve == null)
            {
                return;
            }


            // Conductive-loss correction is skipped entirely for this product family and for the
            // formulas listed below.
            if (TargetInputs.ProductFamily.IsVelradexProductFamily())
            {
                    return;
            }

            switch (fittingFormula)
            {
                case FittingFormula.Dslio5Rule:
                case FittingFormula.NAL_NL2:
                case FittingFormula.SHA:
                    return;
            }

            if (m_targetInputs.BoneThreshHolds == null)
            {
                return;
            }

            // A bone curve with no valid points, or missing any of 500, 1000, 2000 or 4000, leaves
            // the curve untouched.
            if (m_targetInputs.BoneThreshHolds.CountOfValid == 0)
            {
                return;
            }

            // Break out if any of the data points are not actually populated
            if (!ValidBoneThresholdDataAtRequiredFrequencies(m_targetInputs.BoneThreshHolds))
            {
                return;
            }
            
            // Works on a copy so the subtraction below does not alter the stored audiogram.
            Curve aboveBone = m_targetInputs.Audiogram.CloneCurve();
            if (aboveBone == null)
            {
                return;
            }
            Curve airBoneDiff = aboveBone.SubtractCurve(m_targetInputs.BoneThreshHolds);

            // Check gradient between 250 and 500.  if the difference @ 500 is bigger than 250 carry it backwards
            if (airBoneDiff[500] > airBoneDiff[250])
            {
                airBoneDiff[250] = airBoneDiff[500];
            }

            // The two scans find the highest and lowest indices with a gap of at least 15 dB; if
            // none qualify, high ends at 0 and low at the last index.
            int size = airBoneDiff.Count-1;

            var high = size;
            while (high > 0)
            {
                if (airBoneDiff.GetByIndex(high) >= 15.0)
                    break;

                high--;
            }

            var low = 0;
            while (low < size)
            {
                if (airBoneDiff.GetByIndex(low) >= 15.0)
                    break;

                low++;
            }

            int highestFrequency = airBoneDiff.GetKey(high);
            int lowestFrequency = airBoneDiff.GetKey(low);

            // Fills interior points between the first and last qualifying gaps.
            if (low < high)
            {
                // interpolate top to bottom
                for (int i = low; i <= high; i++)
                {
                    airBoneDiff.InterpolateAt(airBoneDiff.GetKey(i));
                }
            }

            // A single qualifying frequency that the target curve lacks is moved to the nearest
            // target frequency, so the correction still lands on a target point.
            if (low == high && !curve.Keys.Contains(lowestFrequency))
            {
                int freq = curve.GetClosestFrequency(lowestFrequency);
               if (airBoneDiff.ContainsKey(freq))
               {
                   airBoneDiff[freq] = airBoneDiff[lowestFrequency];
               }
               else
               {
                   airBoneDiff.Add(freq,airBoneDiff[lowestFrequency]);
                   
               }
             
                highestFrequency = freq;
                lowestFrequency = freq;
            }

            // Restricts the correction to target frequencies inside the qualifying range.
            var keys = curve.Keys.ToArray().Where(key => key >= lowestFrequency && key <= highestFrequency).ToArray();
            var airBoneCurve = new Curve(keys);

            foreach (int key in keys.Where(airBoneDiff.ContainsKey))
            {
                airBoneCurve[key] = airBoneDiff[key];
            }

            // Nothing is applied when no gap value fell on a target frequency.
            if (airBoneCurve.CountOfValid == 0)
            {
                return;
            }

            airBoneCurve.InterpolateMissingUsingLog10();

            var applyTargets = curve.Keys.ToArray().Where(k => k >= airBoneCurve.Keys.First() && k <= airBoneCurve.Keys.Last()).ToArray();

            // With a 20 dB gap and a 50 percent setting, 10 dB is added.
            var percent = m_targetInputs.AirBoneGapPercent / 100.0;


            // Points with gaps under 15 dB and unset target points (-32767) are left unchanged.
            foreach (int hl in from key in applyTargets where airBoneCurve[key] >= 15.0 where curve[key] != -32767.0 select key)
            {
                curve[hl] += (airBoneCurve[hl] * percent);
            }
            
        }

        /// <summary>
        /// Validbonethresholddata at required frequencies.
        /// </summary>
        /// <param name="boneThresholds">The bone thresholds.</param>
        /// <returns>
        /// true if good
        /// </returns>
        private bool ValidBoneThresholdDataAtRequiredFrequencies(Curve boneThresholds)
        {
            int[] keysToVerify = {500, 1000, 2000, 4000};

            foreach (int key in keysToVerify)
            {
                if (!boneThresholds.ContainsKey(key))
                {
                    return false;
                }
				
                // -32767 is the unset-value marker used throughout these curves.
                if (boneThresholds[key] == -32767.0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the limit to target curve.
        /// </summary>
        /// <param name="curveToModifyWithLimit">The curve to modify with limit.</param>
        /// <param name="maxTargetCurve">The maximum target curve.</param>
        internal virtual void ApplyLimitToTargetCurve(Curve curveToModifyWithLimit, Curve maxTargetCurve)
        {
            // Output limiting applies only for sinusoid input with limits enabled, and never for
            // the Greener formula.
            if (FittingFormula != FittingFormula.Greener &&
                TargetInputs.InputStimulus == InputStimulus.Sinusoid &&
                TargetData.EnforceUpperLimits)
            {
                // If the target is greater than 2 kHz, we can't do an "apples to apples" comparison
                // with the max speech target.  Therefore, create a curve that has the same oaCoupler keys
                // as the target in question and compare it to the maximum sinusoidal target.  Again, don't
                // forget the possibility to do MeasuredRECD...
                if (curveToModifyWithLimit.Count > maxTargetCurve.Count)
                {
                    Curve sinTargetCurveToCompare;
                    if (TargetInputs.UsingMeasuredRECDData)
                    {
                        sinTargetCurveToCompare = new Curve(TargetInputs.MeasuredRECDCurve.TransferKeysOut());
                    }
                    else if (TargetInputs.CustomRecdCurve != null)
                    {
                        sinTargetCurveToCompare = new Curve(TargetInputs.CustomRecdCurve.TransferKeysOut());
                    }
                    else
                    {
                        sinTargetCurveToCompare = new Curve(maxTargetCurve.TransferKeysOut());
                    }
                    sinTargetCurveToCompare.Copy(maxTargetCurve, InterpolationType.NoInterpolation);
                    curveToModifyWithLimit.LimitBy(sinTargetCurveToCompare);
                }
                else
                {
                    curveToModifyWithLimit.LimitBy(maxTargetCurve);
                }
            }
        }
        /// <summary>
        /// Calculates the target.
        /// </summary>
        /// <param name="targetInput">The target input.</param>
        /// <param name="targetData">The target data.</param>
        /// <param name="fittingRuleGenerator">The fitting rule generator.</param>
        /// <exception cref="System.ArgumentNullException">fittingRuleGenerator</exception>
        internal virtual void CalculateTarget(TargetInputs targetInput, TargetData targetData, IFittingRuleGeneration fittingRuleGenerator)
        {
            if (fittingRuleGenerator == null)
            {
                throw new ArgumentNullException("fittingRuleGenerator");
            }
            // Inputs must be stored first because the max target and the formula read them through
            // these properties.
            TargetData = targetData;
            TargetInputs = targetInput;
            _fittingRuleGenerator = fittingRuleGenerator;

            //Calculate max target
            CalculateMaxTarget();

            // Calculate the abstract formula
            CalculateFormula();
            // Medtronic returns before the binaural flag is set, so no two-ear correction is
            // applied for that formula.
            if (FittingFormula == FittingFormula.Medtronic)
            {
                return;
            }

            //If we are using bin correction we have to apply it
            ApplyBinauralCorrection();
        }
        /// <summary>
        /// Gets the MLE curve
        /// </summary>
        /// <returns></returns>
        internal virtual Curve GetMLECurve()
        {
            return  _fittingRuleGenerator.Transformations.CorrectAudilogyCurveUsingMLE(GetAudiologyMetadata());
        }

        /// <summary>
        /// Gets the RECD curve
        /// </summary>
        /// <returns></returns>
        internal virtual Curve GetRECDCurve()
        {
            return _fittingRuleGenerator.Transformations.CorrectAudilogyCurveUsingRECD(GetAudiologyMetadata());
        }


        /// <summary>
        /// Gets the REUG curve
        /// </summary>
        /// <returns></returns>
        internal virtual Curve GetREUGCurve()
        {
            if (FittingFormula == FittingFormula.Dslio5Rule)
            {
                // The REUG type is computed here but not used in the shown code.
                var reugType = Corrections.GetReugType(TargetInputs.AcousticTransformProcedureForREUG);
                // A custom REUG curve wins only when custom-curve transform is selected; otherwise
                // this gives the same result as the general path.
                if (TargetInputs.CustomReugCurve != null && TargetInputs.AcousticTransformProcedureForREUG == Acoustic_Transform_Procedures.CustomCurve)
                {
                    return TargetInputs.CustomReugCurve;
                    
                }

                return _fittingRuleGenerator.Transformations.CorrectAudilogyCurveUsingREUG(GetAudiologyMetadata());
                
            }
            return _fittingRuleGenerator.Transformations.CorrectAudilogyCurveUsingREUG(GetAudiologyMetadata());
        }
        #endregion

        #region Privates
        /// <summary>
        /// Calculates the max target.
        /// </summary>
        private void CalculateMaxTarget()
        {
            // Starts from a copy of the stored max-level curve with every point unset at 90 dB
            // input, so values from earlier runs do not carry over.
            Curve maxTargetCurve = m_targetData.GetTargetCurve(Zenrovio.Hia.Audiology.Constants.MAX_LEVEL_INDEX).CloneCurve();
            if (maxTargetCurve == null)
            {
                throw new AudiologyException("Max target curve must not be null");
            }
            maxTargetCurve.ConstantInput = 90.0;
            maxTargetCurve.SetAllTo(-32767.0);

            // At least two measured UCL points are needed to interpolate; the measured UCL is then
            // moved from HL to SPL via RETSPL, and to ear-canal terms for the open-air coupler.
            if (m_targetInputs.MeasuredUCL != null && m_targetInputs.MeasuredUCL.CountOfValid >= 2)
            {
                Curve curve = m_targetInputs.MeasuredUCL.CloneCurve();
                if (curve != null)
                {
                    int[] frequencies = curve.Keys.ToArray();
                    _fittingRuleGenerator.Transformations.InterpolateMissing(curve);
                    curve.AddCurve(Curve.SpectralConvert(Corrections.RetsplData.Value,frequencies));
                    if (m_targetInputs.Coupler == Coupler.oaCoupler)
                    {
                        curve.AddCurve(Curve.SpectralConvert(GetRECDCurve(), frequencies));
                    }
                    curve.ConstantInput = 90.0;
                    maxTargetCurve = curve;
                }
            }
            else if (TargetInputs.ProductFamily.ToFirmware() == Firmware.App && m_fittingRule != FittingFormula.Dslio5Rule)
            {
                Curve audiogram = TargetInputs.Audiogram.CloneCurve();
                _fittingRuleGenerator.Transformations.InterpolateMissing(audiogram);
                CalculateSeewaldMaxTarget(audiogram, maxTargetCurve);
                if (TargetInputs.Coupler == Coupler.Zwislocki)
                {
                    maxTargetCurve.SubtractCurve(GetRECDCurve());
                }
            }
            else
            {
                // Any measured UCL that was too sparse for the first branch is replaced by an
                // all-unset thresholds curve, so it is not used as real data.
                if (m_targetInputs.MeasuredUCL != null && m_targetInputs.MeasuredUCL.CountOfValid > 0)
                {

                   var uclThresh = new Curve(m_targetInputs.MeasuredUCL.Keys.ToArray());
                   uclThresh.SetAllTo(-32767.0);
                   m_targetInputs.UCLThreadHolds = uclThresh;
                }

                Curve uclThresholds = Target.GetUCLThresholdsInternal(TargetInputs.Coupler, TargetInputs, FittingFormula, _fittingRuleGenerator.Transformations);
                var duplicates = maxTargetCurve.Keys.Where(uclThresholds.ContainsKey).ToArray();

                // Only frequencies common to both curves are copied; the rest stay unset until
                // interpolated.
                foreach (int key in duplicates)
                {
                    maxTargetCurve[key] = uclThresholds[key];
                }

            }

            _fittingRuleGenerator.Transformations.InterpolateMissing(maxTargetCurve);
            // The wideband offset is added evenly at all frequencies, for example 6 dB for most
            // formulas and 12 dB for Greener.
            double uclOffset = GetUCLOffset(m_fittingRule);
            maxTargetCurve.AddCurve(uclOffset);
            m_targetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.MAX_LEVEL_INDEX, maxTargetCurve);
        }

        /// <summary>
        /// The offset is zero unless wideband OCL is active, and also zero for NAL-NL1, DSL i/o and
        /// DSL v5.
        /// </summary>
        private double GetUCLOffset(FittingFormula fittingFormula)
        {
            if (!TargetInputs.IsWidebandOCL)
            {
                return 0;
            }

            switch (fittingFormula )
            {
                case  FittingFormula.NAL_R:
                case  FittingFormula.DSLio:
                case   FittingFormula.Dslio5Rule:
                    return 0;
                case FittingFormula.Greener:
                    return 12;
                default:
                    return 6;
            }
        }
        /// <summary>
        /// Applies the binaural correction.
        /// </summary>
        private void ApplyBinauralCorrection()
        {
            if (m_targetInputs.UsingBinCorretion)
            {
                m_targetData.HasBinauralCorrection = true;
            }
        }
        #endregion
        #region Privates
        /// <summary>
        /// Private declare of the fittingRule variable
        /// </summary>
        private FittingFormula m_fittingRule = FittingFormula.NAL_R;
        private TargetData m_targetData;
        private TargetInputs m_targetInputs;
        #endregion

        /// <summary>
        /// AKA TargetGenerator, performs the math.
        /// </summary>
        protected IFittingRuleGeneration _fittingRuleGenerator;
    }
    #endregion
}
