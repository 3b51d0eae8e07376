/*
 * Builds nonlinear insertion-gain targets, one per requested input level, using the DslioAPI
 * runner. It caps a copy of the audiogram, hands it and any RECD data to the runner, then converts
 * each runner output from an aided response to insertion gain using an REUG curve. Each result is
 * written to TargetData at consecutive indices, followed by metadata flags. CalculateFormula needs
 * TargetInputs and TargetData set beforehand, and it sets ConstantInputLevel on the shared runner
 * before each GetOutput call.
 */
using Zenrovio.Hia.Audiology.Definition;
using Curve = Zenrovio.Hia.Audiology.Curve;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// This is the rule class implementing responsibilities specific to the DSLIO fitting formula.
    /// </summary>
    internal class DSLIORule : NonLinearFittingRule
    {
        /// <summary>
        /// Initializes a new instance of the DSLIORule class  that is implemented using the Strategy pattern.
        /// </summary>
        public DSLIORule()
        {
            FittingFormula = FittingFormula.DSLio;
        }

        /// <summary>
        /// Calculates the formula.
        /// </summary>
        /// <exception cref="Zenrovio.Hia.Audiology.TargetGeneration.AudiologyException">Thrown when fitting fails due to input data errors (null)</exception>
        internal override void CalculateFormula()
        {
            if (TargetInputs == null)
            {
                throw new AudiologyException("Target inputs should not be null");
            }

            if (TargetData == null)
            {
                throw new AudiologyException("Target data should not be null");
            }

            var dslioRunner = new DslioAPI();
            // The 110 dB HL cap below is applied to the curve returned by CloneCurve, not to
            // TargetInputs.Audiogram itself.
            var audiogram = TargetInputs.Audiogram.CloneCurve();

            // Limit audiogram data points above 110 dB HL to 110 dB HL
            foreach (int frequency in audiogram)
            {
                // Points holding the InvalidPoint marker are skipped so they keep the marker; for
                // example 120 dB HL becomes 110, while 95 stays 95.
                if ((audiogram[frequency] != Zenrovio.Hia.Audiology.Curve.InvalidPoint) &&
                    (audiogram[frequency] > 110))
                {
                    audiogram[frequency] = 110;
                }
            }

            // The runner takes the thresholds after capping, so the loop above must come first.
            dslioRunner.CopyAudiologyThresholdsToDSLIORecordSet(audiogram);

            Curve inputLevels = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES);
            inputLevels.SetAllTo(Zenrovio.Hia.Audiology.Curve.InvalidPoint);

            // For measured RECD, TransformType is switched to 1 only when it is still 0, so a
            // nonzero value chosen by the caller is kept.
            if (TargetInputs.UsingMeasuredRECDData)
            {
                dslioRunner.HearingAidTransformType = 1; // REM Style RECD
                if (TargetInputs.TransformType == 0)
                {
                    dslioRunner.TransformType = 1; // Output a REAG measurement
                }

                dslioRunner.CopyRECDToDSLIORecordSet(TargetInputs.MeasuredRECDCurve);
            }

            ShellCode Tip = TargetInputs.Style.StyleToShellCode();
            if ((Tip == ShellCode.ROEXPM) || (Tip == ShellCode.CIC_EXPM))
            {
                if (!TargetInputs.UsingMeasuredRECDData)
                {
                    // With no measured RECD for these two shell codes, the RECD is looked up as a
                    // closed (OpenEar false) FullShellRieVented fit at the 100 Hz frequency set.
                    AudiologyMetadata metadata = this.GetAudiologyMetadata();
                    metadata.OpenEar = false;
                    metadata.Style = Style.FullShellRieVented;
                    Zenrovio.Hia.Audiology.Curve recdInsert = new CurveData().GetRECDCurve(metadata, Corrections.OneHundredHertzFrequencies.Value);
                    dslioRunner.HearingAidTransformType = 1; // REM Style RECD
                    if (TargetInputs.TransformType == 0)
                    {
                        dslioRunner.TransformType = 1; // Output a REAG measurement
                    }

                    dslioRunner.CopyRECDToDSLIORecordSet(recdInsert);
                }
            }

            int targetIndex = 0;
            dslioRunner.SetTargetInputs(TargetInputs);
            // Targets are produced only when more than two audiogram points are valid, for example
            // three. Otherwise no curves are stored, but the metadata flags below are still set.
            if (audiogram.CountOfValid > 2)
            {
                Curve target = null;
                // The curve for the nth entry in InputLevels is stored at index n, because
                // targetIndex starts at 0 and rises once per level.
                foreach (int inputLevel in TargetInputs.InputLevels)
                {
                    dslioRunner.ConstantInputLevel = (short)inputLevel;
                    dslioRunner.UseConstantInputLevel = true;

                    Curve insertSPL = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES);
                    Curve earSPL = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES);
                    dslioRunner.GetOutput(ref insertSPL, ref earSPL);

                    insertSPL.ConstantInput = inputLevel;
                    insertSPL.Inputs.SetAllTo(inputLevel);

                    // This change to DesiredTargetType stays on TargetInputs after the method
                    // returns, and it is made before the metadata for the REUG lookup is built.
                    TargetInputs.DesiredTargetType = TargetType.RealEarAidedReponse;
                    AudiologyMetadata metadata = TargetInputs.GetAudiologyMetadata(FittingFormula.DSLio);
                    var reugCurve = new CurveData().GetREUGCurve(metadata, Corrections.OneHundredHertzFrequencies.Value);
                    // The runner's insertSPL is passed as the aided response, with its Inputs set
                    // to the current level. Missing points are then interpolated and style
                    // corrections applied before the curve is stored.
                    target = this._fittingRuleGenerator.Transformations.Convert_Real_Ear_Aided_Response_To_Real_Ear_Insertion_Gain(insertSPL, insertSPL.Inputs, reugCurve);
                    target.Inputs.SetAllTo(inputLevel);
                    target.ConstantInput = inputLevel;
                    target.InteroplateMissing();
                    ApplyStyleCorrections(target, TargetInputs.Style);
                    this.TargetData.SetTargetCurve(targetIndex, target);
                    targetIndex++;
                }
            }

            // Populate meta-data about this fitting rule's output
            TargetData.CanInterpolate = true;
            // These flags tell consumers that the stored curves depend on input level and are
            // nonlinear.
            TargetData.EnforceUpperLimits = false;
            TargetData.IsInputLevelSpecific = true;
            TargetData.IsLinear = false;
            TargetInputs.NativeInputStimulus = InputStimulus.Speech;
            TargetInputs.NativeTargetMode = TargetMode.Gain;
        }

        /// <summary>
        /// Clones the current DSLIORule object.
        /// </summary>
        /// <returns>FittingRule object</returns>
        internal override FittingRule Clone()
        {
            // Returns a new rule with only FittingFormula set; no inputs or data are carried over.
            return new DSLIORule();
        }
    }
}
