/*
 * Prepares every input that the DSL v5 library needs on a DslioMain wrapper, and reads its UCL and
 * threshold-SPL results back into TargetData. CalculateFormula checks that TargetInputs and
 * TargetData are set, then hands the rule to the generator. SetDSLInputData chooses the acoustic
 * transform procedures and the RECD and REUG curves from the transducer, shell code, firmware and
 * custom or measured data, then sends the client, threshold, channel and configuration settings.
 * SetUCLsAndThresholdsFromDSL turns -999 sentinels into InvalidPoint, adds missing default
 * frequencies and interpolates them. RECD curves built from metadata are cached per style for the
 * life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using DSLIOWrapper;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// This is the rule class implementing responsibilities specific to the DSLIO version 5 fitting formula.
    /// </summary>
    internal class Dslio5Rule : NonLinearFittingRule
    {
        /// <summary>
        /// Initializes a new instance of the Dslio5Rule class that is implemented using the Strategy pattern.
        /// </summary>
        public Dslio5Rule()
        {
            // The cache is created here, so a fresh instance, including one made by Clone, always
            // starts with it empty.
            FittingFormula = FittingFormula.Dslio5Rule;
            RECDCache = new Dictionary<Style, Curve>();
        }

        /// <summary>
        /// Filled only on the path with neither custom nor measured RECD. An entry is never
        /// replaced, so a later call for the same Style reuses the first curve even if Firmware has
        /// changed.
        /// </summary>
        private Dictionary<Style, Curve> RECDCache
        {
            get;
            set;
        }

        /// <summary>
        /// The first point in the UCL curve from DSL can be -999, in which case we need to use the Invalid Point value
        /// </summary>
        public static void CheckForInvalidDSL5Levels(Curve dslCurve)
        {
            // Only the smallest value is replaced, and only when it is at or below -999. Every point
            // holding that same minimum becomes invalid.
            double min = dslCurve.GetMinValue();
            // For example, with points -1000 and -999 only -1000 becomes invalid; a curve whose
            // minimum is -50 is left untouched.
            if (min <= -999)
            {
                dslCurve.Replace(min, Zenrovio.Hia.Audiology.Curve.InvalidPoint);
            }
        }

        /// <summary>
        /// Gets or sets the raw compression ratios.
        /// </summary>
        internal Curve RawCompressionRatios { get; set; }

        /// <summary>
        /// Calculates the formula.
        /// </summary>
        /// <exception cref="Zenrovio.Hia.Audiology.TargetGeneration.AudiologyException">Thrown when fitting error due to null inputs</exception>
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

            // The null checks above must pass before the generator receives this rule.
            _fittingRuleGenerator.GenerateTarget(this);
        }

        /// <summary>
        /// Clones the current Dslio5Rule object.
        /// </summary>
        /// <returns>FittingRule object</returns>
        internal override FittingRule Clone()
        {
            // Returns a new instance with an empty RECD cache and RawCompressionRatios unset.
            return new Dslio5Rule();
        }

        /// <summary>
        /// This method initializes the UCL and hearing thresh hold curves.
        /// </summary>
        /// <param name="dslioWrapper">DSL wrapper instance to access api functions to set user ucl and threshold levels</param>
        /// <param name="coupler">Coupler wrapper instance to access api functions to set ucl level</param>
        internal void SetUCLsAndThresholdsFromDSL(DslioMain dslioWrapper, Coupler coupler)
        {
            Curve uCl;
            // Only a TwoCC coupler reads the coupler-referenced UCL; every other coupler reads the
            // plain UCL. The threshold SPL below uses TargetInputs.Coupler rather than the
            // parameter.
            if (coupler == Coupler.TwoCC)
            {
                uCl = Curve.ConvertFromSortedList(dslioWrapper.GetUCLInCoupler());
            }
            else
            {
                uCl = Curve.ConvertFromSortedList(dslioWrapper.GetUCL());
            }

            Curve thresholdSpl = Curve.ConvertFromSortedList(dslioWrapper.ReportThresholdSPL((int)TargetInputs.Coupler));

            // Sentinel levels become InvalidPoint before gap filling, the same marker the loop
            // below gives to absent frequencies.
            CheckForInvalidDSL5Levels(thresholdSpl);

            CheckForInvalidDSL5Levels(uCl);

            //set missing data
            foreach (int freq in Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES)
            {
                // Each default frequency missing from the library result is added as InvalidPoint,
                // so the Log10 interpolation has a key to fill.
                if (!uCl.ContainsKey(freq))
                {
                    uCl.Add(freq, Curve.InvalidPoint);
                }

                if (!thresholdSpl.ContainsKey(freq))
                {
                    thresholdSpl.Add(freq, Curve.InvalidPoint);
                }
            }

            //fill in the missing frequencies
            uCl.InterpolateMissingUsingLog10();
            thresholdSpl.InterpolateMissingUsingLog10();

            // The UCL is stored as the target curve at MAX_LEVEL_INDEX, and the thresholds go to
            // ThresholdSPL.
            TargetData.SetTargetCurve(Zenrovio.Hia.Audiology.Constants.MAX_LEVEL_INDEX, uCl);
            TargetData.ThresholdSPL = thresholdSpl;
        }

        /// <summary>
        /// This method will assign all target input values to DSL library.
        /// </summary>
        /// <param name="dslioWrapper">DSLIOWrapper model instance</param>
        /// <param name="transformations">Provides all transformations methods for factories</param>
        internal void SetDSLInputData(DslioMain dslioWrapper, TransformationBase transformations)
        {
            dslioWrapper.SetHearinAidStyle(Corrections.GetDSLHearingAidStyle(TargetInputs.Style));

            ShellCode shellCode = TargetInputs.Style.StyleToShellCode();

            // The verification signal comes from the transformations and replaces the caller's
            // value; it is sent to the library further down.
            TargetInputs.VerificationSignal = transformations.VerificationSignal;

            // All three artificial-ear custom RECD procedures (30, 50 and 70 dB) are sent to the
            // library as CustomRECDRealEar.
            if (TargetInputs.AcousticTransformProcedureForRECD == Acoustic_Transform_Procedures.CustomRECDArtificialEar30dB ||
                TargetInputs.AcousticTransformProcedureForRECD == Acoustic_Transform_Procedures.CustomRECDArtificialEar50dB ||
                TargetInputs.AcousticTransformProcedureForRECD == Acoustic_Transform_Procedures.CustomRECDArtificialEar70dB)
            {
                dslioWrapper.SetAcousticTransformProceduresForRECD((int)Acoustic_Transform_Procedures.CustomRECDRealEar);
            }
            else
            {
                // Without custom RECD/REUG data the deep-fit shells use CAM2A, unless the transducer is an IIC one
                if (((shellCode == ShellCode.ROEXPM) || (shellCode == ShellCode.IIC_EXPM)) &&
                    (!TargetInputs.UsingCustomRecdData && !TargetInputs.UsingCustomReugData &&
                    TargetInputs.TransducerTypeDSLIO_v5 != Transducer_Type.IIC_v5 && TargetInputs.TransducerTypeDSLIO_v5 != Transducer_Type.IIC_v54))
                {
                    dslioWrapper.SetAcousticTransformProceduresForRECD((int)Acoustic_Transform_Procedures.CAM2A);
                }
                else
                {
                    // Falls back to the caller's RECD procedure, or to CustomRECDRealEar when none
                    // is specified.
                    SetAcousticTransformProcedureForRECD(dslioWrapper);
                }
            }

            // The RECD source is chosen in this order: custom data with a non-null
            // non-interpolated curve, then measured data, then the per-style cache. The custom
            // path sets the transform procedure again, replacing the choice made above.
            if (TargetInputs.UsingCustomRecdData && TargetInputs.CustomRecdNonInterpolatedCurve != null)
            {
                ConfigureDSLForCustomRECDData(dslioWrapper);
                SetCustomRECDIntoDSL(dslioWrapper);
            }
            else if (TargetInputs.UsingMeasuredRECDData)
            {
                dslioWrapper.SetCustomRECDCurve(TargetInputs.MeasuredRECDCurve);
            }
            else
            {
                // On a cache miss, Genesis firmware uses GetRECDCurve; other firmware uses the
                // RECD insert curve at the nine listed frequencies.
                if (!RECDCache.ContainsKey(TargetInputs.Style))
                {
                    if (TargetInputs.Firmware == Zenrovio.Hia.Audiology.Definition.Firmware.Genesis)
                    {
                        RECDCache.Add(TargetInputs.Style, this.GetRECDCurve());
                    }
                    else
                    {
                        int[] RECDFrequencies = { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 };

                        var recdInsertCurve = new CurveData()
                            .GetRECDInsertCurve(this.GetAudiologyMetadata(), RECDFrequencies);

                        RECDCache.Add(TargetInputs.Style, recdInsertCurve);
                    }
                }

                TargetInputs.CustomRecdCurve = RECDCache[TargetInputs.Style];

                // For non-Genesis firmware the transform procedure is chosen again from transducer
                // and shell. For IIC_v54 or CIC_v5 it is CAM2A on IIC_EXPM or ROEXPM shells and
                // RealEarToHa1 otherwise. Every other transducer gets CustomRECDRealEar. The curve
                // sent is CustomRecdNonInterpolatedCurve, not the cached curve assigned above.
                if (TargetInputs.Firmware != Firmware.Genesis)
                {
                    Acoustic_Transform_Procedures transformMethod = Acoustic_Transform_Procedures.CustomRECDRealEar;

                    if (TargetInputs.TransducerTypeDSLIO_v5 == Transducer_Type.IIC_v54 ||
                       TargetInputs.TransducerTypeDSLIO_v5 == Transducer_Type.CIC_v5)
                    {
                        if (TargetInputs.Style.StyleToShellCode() == ShellCode.IIC_EXPM ||
                            this.TargetInputs.Style.StyleToShellCode() == ShellCode.ROEXPM)
                        {
                            transformMethod = Acoustic_Transform_Procedures.CAM2A;
                        }
                        else
                        {
                            transformMethod = Acoustic_Transform_Procedures.RealEarToHa1;
                        }
                    }
                    else if (TargetInputs.TransducerTypeDSLIO_v5 == Transducer_Type.IIC_v5 ||
                    TargetInputs.TransducerTypeDSLIO_v5 == Transducer_Type.ER11_v5)
                    {
                        if (TargetInputs.Style.StyleToShellCode() == ShellCode.IIC_EXPM ||
                            TargetInputs.Style.StyleToShellCode() == ShellCode.ROEXPM)
                        {
                            transformMethod = Acoustic_Transform_Procedures.CustomRECDRealEar;
                        }
                        else
                        {
                            transformMethod = Acoustic_Transform_Procedures.CustomRECDRealEar;
                        }
                    }

                    dslioWrapper.SetAcousticTransformProceduresForRECD((int)transformMethod);
                    dslioWrapper.SetCustomRECDCurve(
                        TargetInputs.CustomRecdNonInterpolatedCurve);
                }
                else
                {
                    // For Genesis, an open ear sends the non-interpolated custom RECD, switching
                    // deep shells to CAM2A. A closed ear sends an empty Curve.
                    if (TargetInputs.OpenEar)
                    {
                        if (TargetInputs.Style.StyleToShellCode() == ShellCode.IIC_EXPM ||
                           TargetInputs.Style.StyleToShellCode() == ShellCode.ROEXPM)
                        {
                            dslioWrapper.SetAcousticTransformProceduresForRECD((int)Acoustic_Transform_Procedures.CAM2A);
                        }

                        dslioWrapper.SetCustomRECDCurve(TargetInputs.CustomRecdNonInterpolatedCurve);
                    }
                    else
                    {
                        dslioWrapper.SetCustomRECDCurve(new Curve());
                    }
                }
            }

            // Both NotSpecified and CustomREUG are sent to the library as REAG.
            if (TargetInputs.AcousticTransformProcedureForREUG == Acoustic_Transform_Procedures.NotSpecified ||
                TargetInputs.AcousticTransformProcedureForREUG == Acoustic_Transform_Procedures.CustomREUG)
            {
                dslioWrapper.SetAcousticTransformProceduresForREUG((int)Acoustic_Transform_Procedures.REAG);
            }
            else
            {
                dslioWrapper.SetAcousticTransformProceduresForREUG((int)TargetInputs.AcousticTransformProcedureForREUG);
            }

            // Custom REUG data is sent directly. Without a stored REUG curve and without the
            // CustomREUG procedure, one is computed from metadata and stored, but sent only for
            // Genesis firmware. CustomREUG without an AutoREM curve computes and stores one
            // without sending it. In every other case an empty Curve is sent.
            if (TargetInputs.UsingCustomReugData)
            {
                dslioWrapper.SetCustomREUGCurve(TargetInputs.CustomReugNonInterpolatedCurve);
            }
            else if (TargetInputs.CustomReugCurve == null
                && TargetInputs.AcousticTransformProcedureForREUG != Acoustic_Transform_Procedures.CustomREUG)
            {
                var curve = transformations.CorrectAudilogyCurveUsingREUG(GetAudiologyMetadata());
                TargetInputs.CustomReugCurve = curve.CloneCurve();

                if (TargetInputs.Firmware == Firmware.Genesis)
                {
                    dslioWrapper.SetCustomREUGCurve(TargetInputs.CustomReugCurve);
                }
            }
            else if (TargetInputs.AcousticTransformProcedureForREUG == Acoustic_Transform_Procedures.CustomREUG &&
                this.TargetInputs.CustomReugForAutoREMCurve == null)
            {
                var curve = transformations.CorrectAudilogyCurveUsingREUG(GetAudiologyMetadata());
                TargetInputs.CustomReugCurve = curve.CloneCurve();
            }
            else
            {
                dslioWrapper.SetCustomREUGCurve(new Curve());
            }

            dslioWrapper.SetVerificationFormat((int)TargetInputs.VerificationFormat);
            dslioWrapper.SetTransducer((int)TargetInputs.TransducerTypeDSLIO_v5);
            dslioWrapper.SetVerificationSignal((int)TargetInputs.VerificationSignal);
            dslioWrapper.SetVentingSize((int)TargetInputs.VentingSize);

            // The age is in months. When the caller gives Client_Type.None, the client type comes
            // from DSLClientType. The age sent is at least 1, so an age of 0 months is sent as 1.
            int age = (int)Corrections.GetDSLIOAge(DateTime.Now, TargetInputs.BirthDate);
            Client_Type clientType = TargetInputs.ClientType == Client_Type.None ? DSLClientType(age) : TargetInputs.ClientType;
            dslioWrapper.SetClientType((int)clientType);
            dslioWrapper.SetAgeInMonths(Math.Max(age, 1));

            dslioWrapper.SetBinaural(false);
            dslioWrapper.SetCircuitType((int)TargetInputs.CircuitType);
            dslioWrapper.SetnHL(TargetInputs.Use_nHL);
            // The thresholds sent are an interpolated copy, and TargetInputs.Audiogram is left as
            // it was.
            Curve thresholds = TargetInputs.Audiogram.CloneCurve();
            thresholds.InterpolateMissingUsingLog10();
            dslioWrapper.SetThresholdCurve(thresholds);

            // The nHL-to-eHL curve is sent only when nHL is in use, the transducer is IIC_v5 or
            // IIC_v54, and the curve has at least two valid points.
            if (TargetInputs.CustomnHLToeHLConversionNonInterpolatedCurve != null && TargetInputs.Use_nHL)
            {
                if (TargetInputs.TransducerTypeDSLIO_v5 == Transducer_Type.IIC_v5 ||
                    TargetInputs.TransducerTypeDSLIO_v5 == Transducer_Type.IIC_v54)
                {
                    if (TargetInputs.CustomnHLToeHLConversionNonInterpolatedCurve.CountOfValid >= 2)
                    {
                        dslioWrapper.SetnHLToeHLConversionCurve(TargetInputs.CustomnHLToeHLConversionNonInterpolatedCurve.Clone() as Curve);
                    }
                }
            }

            // UCL and bone-conduction curves are sent only for transducers other than the two IIC
            // types.
            if (TargetInputs.TransducerTypeDSLIO_v5 != Transducer_Type.IIC_v5 &&
                TargetInputs.TransducerTypeDSLIO_v5 != Transducer_Type.IIC_v54)
            {
                dslioWrapper.SetUclCurve(TargetInputs.UCLThreadHolds.CloneCurve());
                dslioWrapper.SetBoneConductionCurve(TargetInputs.BoneThreshHolds.CloneCurve());
            }

            // The channel count is one more than the number of crossover frequencies; for example,
            // three crossovers give four channels.
            dslioWrapper.SetChannelSize(transformations.GetDSLChannelCrossOverFrequencies.Length + 1);
            dslioWrapper.AddCutOffFrequencies(transformations.GetDSLChannelCrossOverFrequencies);

            // If the setting is absent, the caller's roll-off flag is left unchanged. Any value
            // other than "true" (ignoring case) sets the flag to false.
            string useZenrovioHighAndLowFreqRollOff = ConfigurationManager.AppSettings["UseZenrovioHighAndLowFreqRollOff"];
            if (useZenrovioHighAndLowFreqRollOff != null)
            {
                if (useZenrovioHighAndLowFreqRollOff.ToLower(CultureInfo.InvariantCulture) == "true")
                {
                    this.TargetInputs.UseZenrovioRollHighAndLowFrequencyRollOff = true;
                }
                else
                {
                    this.TargetInputs.UseZenrovioRollHighAndLowFrequencyRollOff = false;
                }
            }

            // Custom compression thresholds are sent only when the setting is absent or not "true"
            // and UseZenrovioCompressionThresholds is set. Otherwise the library keeps its own
            // defaults.
            var stringBool = ConfigurationManager.AppSettings["UseDSL5DefaultThresholdsForTargets"];
            if (stringBool == null || stringBool.ToLower(CultureInfo.InvariantCulture) != "true")
            {
                if (this.TargetInputs.UseZenrovioCompressionThresholds)
                {
                    var compressionExpansionThresholds = new Curve(
                        transformations.GetDSL5CompressionExpansionFrequencies,
                        transformations.GetDSL5CompressionExpansionValues);
                    dslioWrapper.SetCompressionThresholds(compressionExpansionThresholds);
                }
            }
        }

        /// <summary>
        /// Adjusts the custom RECD according to the shell code, the transducer and the caller's
        /// RECD procedure, then sends it. Both correction curves are fetched at the frequencies of
        /// the non-interpolated custom curve. The switch reads
        /// TargetInputs.AcousticTransformProcedureForRECD, which ConfigureDSLForCustomRECDData does
        /// not change.
        /// </summary>
        private void SetCustomRECDIntoDSL(DslioMain dslioWrapper)
        {
            var audiologyMetadata = this.GetAudiologyMetadata();
            int[] frequencies =
                TargetInputs.CustomRecdNonInterpolatedCurve.Keys.ToArray();
            CurveData curveDataManager = new CurveData();
            Curve ha1ToHa2Correction = curveDataManager.GetHA1ToHA2Correction(audiologyMetadata, frequencies);
            Curve insertToMold =
                curveDataManager.GetInsertToMoldConstantCurve(audiologyMetadata, frequencies);

            var recdCurve = TargetInputs.CustomRecdNonInterpolatedCurve.CloneCurve();
            // For example, on an IIC_EXPM shell with CIC_v5 and CustomRECDRealEar, a point of 10
            // dB with insert-to-mold 2 and HA1-to-HA2 -1 becomes 10 + 2 - 1 = 11 dB.
            if (TargetInputs.Style.StyleToShellCode() == ShellCode.IIC_EXPM)
            {
                //Apply the HA1 to HA2 correction factor and/or the Insert to Mold constant
                switch (TargetInputs.TransducerTypeDSLIO_v5)
                {
                    case Transducer_Type.IIC_v5:
                    case Transducer_Type.ER11_v5:
                        switch (TargetInputs.AcousticTransformProcedureForRECD)
                        {
                            case Acoustic_Transform_Procedures.SimulatedRealEarEar:
                                break;
                            case Acoustic_Transform_Procedures.CustomRECDRealEar:
                                recdCurve = recdCurve.AddCurve(ha1ToHa2Correction);
                                break;
                            case Acoustic_Transform_Procedures.RealEarToHa1:
                                recdCurve = recdCurve.AddCurve(ha1ToHa2Correction);             //2 step: 1) Add ha1ToHa2Correction
                                recdCurve = recdCurve.SubtractCurve(insertToMold);              //        2) Subtract Insert to Mold
                                break;
                            case Acoustic_Transform_Procedures.CAM2A:
                                recdCurve = recdCurve.SubtractCurve(insertToMold);              //Subtract Insert to Mold
                                break;
                            default:
                                // Any procedure not listed for this transducer group throws an
                                // ArgumentException, and nothing is sent to the library.
                                throw new ArgumentException("Unhandled DSLv5 RECD type for custom RECD " + TargetInputs.AcousticTransformProcedureForRECD);
                        }
                        break;
                    case Transducer_Type.IIC_v54:
                    case Transducer_Type.CIC_v5:
                        switch (TargetInputs.AcousticTransformProcedureForRECD) {
                            case Acoustic_Transform_Procedures.CAM2A:
                                break;
                            case Acoustic_Transform_Procedures.CustomRECDRealEar:
                                recdCurve = recdCurve.AddCurve(insertToMold);                   //2 step: 1) Add Insert to Mold
                                recdCurve = recdCurve.AddCurve(ha1ToHa2Correction);             //        2) Add ha1ToHa2Correction
                                break;
                            case Acoustic_Transform_Procedures.SimulatedRealEarEar:
                                recdCurve = recdCurve.AddCurve(insertToMold);                   //Add Insert to Mold
                                break;
                            case Acoustic_Transform_Procedures.RealEarToHa1:
                                recdCurve = recdCurve.AddCurve(ha1ToHa2Correction);
                                break;
                            default:
                                throw new ArgumentException("Unhandled DSLv5 RECD type for custom RECD " + TargetInputs.AcousticTransformProcedureForRECD);
                        }
                        break;
                    // These transducer types pass the RECD through unchanged.
                    case Transducer_Type.UCL_Measurement:
                    case Transducer_Type.TDH:
                    case Transducer_Type.INSERT_TIP:
                    case Transducer_Type.INSERT_EARMOLD:
                    case Transducer_Type.LS0:
                        break;
                    default:
                        throw new ArgumentException("Unhandled DSLv5 transducer type for custom RECD " + TargetInputs.TransducerTypeDSLIO_v5);
                }
            }
            else
            {
                // Shells other than IIC_EXPM use the reverse set of adjustments. Here the case
                // with no change is CustomRECDRealEar for IIC_v5 and ER11_v5, and RealEarToHa1 for
                // IIC_v54 and CIC_v5.
                switch (TargetInputs.TransducerTypeDSLIO_v5)
                {
                    case Transducer_Type.IIC_v5:
                    case Transducer_Type.ER11_v5:
                        switch (TargetInputs.AcousticTransformProcedureForRECD)
                        {
                            case Acoustic_Transform_Procedures.CustomRECDRealEar:
                                break;
                            case Acoustic_Transform_Procedures.SimulatedRealEarEar:
                                recdCurve = recdCurve.SubtractCurve(ha1ToHa2Correction);    //Subtract ha1ToHa2Correction
                                break;
                            case Acoustic_Transform_Procedures.RealEarToHa1:
                                recdCurve = recdCurve.SubtractCurve(insertToMold);          //Subtract Insert to Mold
                                break;
                            case Acoustic_Transform_Procedures.CAM2A:
                                recdCurve = recdCurve.SubtractCurve(ha1ToHa2Correction);
                                recdCurve = recdCurve.SubtractCurve(insertToMold);
                                break;
                            default:
                                throw new ArgumentException("Unhandled DSLv5 RECD type for custom RECD " + TargetInputs.AcousticTransformProcedureForRECD);
                        }
                        break;
                    case Transducer_Type.IIC_v54:
                    case Transducer_Type.CIC_v5:
                        switch (TargetInputs.AcousticTransformProcedureForRECD) {
                            case Acoustic_Transform_Procedures.RealEarToHa1:
                                break;
                            case Acoustic_Transform_Procedures.CustomRECDRealEar:
                                recdCurve = recdCurve.AddCurve(insertToMold);               //Add Insert to Mold
                                break;
                            case Acoustic_Transform_Procedures.SimulatedRealEarEar:
                                recdCurve = recdCurve.SubtractCurve(ha1ToHa2Correction);    //2 step: 1) Subtract ha1ToHa2Correction
                                recdCurve = recdCurve.AddCurve(insertToMold);                 //        2) Add Insert to Mold
                                break;
                            case Acoustic_Transform_Procedures.CAM2A:
                                recdCurve = recdCurve.SubtractCurve(ha1ToHa2Correction);
                                break;
                            default:
                                throw new ArgumentException("Unhandled DSLv5 RECD type for custom RECD " + TargetInputs.AcousticTransformProcedureForRECD);
                        }
                        break;
                    case Transducer_Type.UCL_Measurement:
                    case Transducer_Type.TDH:
                    case Transducer_Type.INSERT_TIP:
                    case Transducer_Type.INSERT_EARMOLD:
                    case Transducer_Type.LS0:
                        break;
                    default:
                        throw new ArgumentException("Unhandled DSLv5 transducer type for custom RECD " + TargetInputs.TransducerTypeDSLIO_v5);
                }
            }

            // The adjusted curve is what the library receives;
            // TargetInputs.CustomRecdNonInterpolatedCurve keeps its original values.
            dslioWrapper.SetCustomRECDCurve(recdCurve);
        }

        /// <summary>
        /// Chooses the transform procedure sent for custom RECD data from the transducer and
        /// whether the shell is IIC_EXPM. The choice is kept in a local only and is not written
        /// back to TargetInputs. The pass-through transducer types keep the caller's procedure, and
        /// any other type throws an ArgumentException.
        /// </summary>
        private void ConfigureDSLForCustomRECDData(DslioMain dslioWrapper)
        {
            //Determine which transform method to pass to DSL's lib
            var transformMethod = TargetInputs.AcousticTransformProcedureForRECD;
            switch (TargetInputs.TransducerTypeDSLIO_v5)
            {
                case Transducer_Type.IIC_v5:
                case Transducer_Type.ER11_v5:
                    if (TargetInputs.Style.StyleToShellCode() == ShellCode.IIC_EXPM)
                    {
                        transformMethod = Acoustic_Transform_Procedures.SimulatedRealEarEar;
                    }
                    else
                    {
                        transformMethod = Acoustic_Transform_Procedures.CustomRECDRealEar;
                    }

                    break;
                case Transducer_Type.IIC_v54:
                case Transducer_Type.CIC_v5:
                    if (TargetInputs.Style.StyleToShellCode() == ShellCode.IIC_EXPM)
                    {
                        transformMethod = Acoustic_Transform_Procedures.CAM2A;
                    }
                    else
                    {
                        transformMethod = Acoustic_Transform_Procedures.RealEarToHa1;
                    }

                    break;
                case Transducer_Type.UCL_Measurement:
                case Transducer_Type.TDH:
                case Transducer_Type.INSERT_TIP:
                case Transducer_Type.INSERT_EARMOLD:
                case Transducer_Type.LS0:
                    break;
                default:
                    throw new ArgumentException("Unhandled DSLv5 Custom RECD type " + TargetInputs.TransducerTypeDSLIO_v5);
            }

            dslioWrapper.SetAcousticTransformProceduresForRECD((int)transformMethod);
        }

        /// <summary>
        /// Whole years come from integer division: 239 months gives 19 and Pediatric, while 240
        /// months gives 20 and Adult.
        /// </summary>
        internal static Client_Type DSLClientType(int dslAgeInMonths)
        {
            return (dslAgeInMonths / 12) >= 20 ? Client_Type.Adult : Client_Type.Pediatric;
        }

        internal void SetAcousticTransformProcedureForRECD(DslioMain dslioWrapper)
        {
            // NotSpecified is sent as CustomRECDRealEar; any other value is passed on as given.
            if (TargetInputs.AcousticTransformProcedureForRECD == Acoustic_Transform_Procedures.NotSpecified)
            {
                dslioWrapper.SetAcousticTransformProceduresForRECD((int)Acoustic_Transform_Procedures.CustomRECDRealEar);
            }
            else
            {
                dslioWrapper.SetAcousticTransformProceduresForRECD((int)TargetInputs.AcousticTransformProcedureForRECD);
            }
        }
    }
}
