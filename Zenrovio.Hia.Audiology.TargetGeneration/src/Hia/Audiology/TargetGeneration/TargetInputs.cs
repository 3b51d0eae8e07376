using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DSLIOWrapper;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// Everything a fitting rule reads to compute a target for one ear: the audiogram and the
    /// other thresholds, the instrument (family, style, channels, acoustics), the input levels
    /// and the settings of the prescription libraries. The rules also record in it the terms they
    /// computed in (NativeInputStimulus, NativeTargetMode).
    /// </summary>
    public class TargetInputs : ICloneable
    {
        private Curve m_customRecdCurve;
        private Curve m_customRecdNonInterpolatedCurve;
        private Curve m_customReugCurve;
        private Curve m_customReugNonInterpolatedCurve;
        private Curve m_customnHLToeHLConversionCurve;
        private Curve m_customnHLToeHLConversionNonInterpolatedCurve;

        /// <summary>
        /// Soft, average and loud speech at 50, 65 and 80 dB SPL, a normal listening environment,
        /// an unspecified client type, and threshold curves on the audiogram frequencies with
        /// every point missing.
        /// </summary>
        public TargetInputs()
        {
            SoftLevel = Constants.SOFT_INPUT_LEVEL_MUSIC;
            AverageLevel = Constants.AVERAGE_INPUT_LEVEL_MUSIC;
            LoudLevel = Constants.LOUD_INPUT_LEVEL_MUSIC;
            MemoryEnvironment = MemoryEnvironment.Normal;
            ClientType = Client_Type.None;
            ReceiverPartName = string.Empty;
            Audiogram = NoThresholds();
            BoneThreshHolds = NoThresholds();
            UCLThreadHolds = NoThresholds();
            OtherSideAudiogram = NoThresholds();
            OtherSideBoneThreshHolds = NoThresholds();
            ThresholdTypes = new Dictionary<int, AudiogramPointType>();
            BoneThresholdTypes = new Dictionary<int, AudiogramPointType>();
            OtherSideThresholdTypes = new Dictionary<int, AudiogramPointType>();
            OtherSideBoneThresholdTypes = new Dictionary<int, AudiogramPointType>();
            DSLv5Wrapper = new DslioMain();
        }

        #region Thresholds

        /// <summary>
        /// Air-conduction thresholds (dB HL) by frequency.
        /// </summary>
        public Curve Audiogram { get; set; }

        public Curve BoneThreshHolds { get; set; }

        /// <summary>
        /// The measured uncomfortable levels (dB HL).
        /// </summary>
        public Curve UCLThreadHolds { get; set; }

        /// <summary>
        /// The measured UCLs as the maximum-output target reads them: the UCL curve.
        /// </summary>
        public Curve MeasuredUCL
        {
            get { return UCLThreadHolds; }
        }

        public Curve InSituUCLThreshHolds { get; set; }

        public Curve OtherSideAudiogram { get; set; }

        public Curve OtherSideBoneThreshHolds { get; set; }

        /// <summary>
        /// The point type (response, no response, ...) of each threshold, by frequency.
        /// </summary>
        public IDictionary<int, AudiogramPointType> ThresholdTypes { get; set; }

        public IDictionary<int, AudiogramPointType> BoneThresholdTypes { get; set; }

        public IDictionary<int, AudiogramPointType> OtherSideThresholdTypes { get; set; }

        public IDictionary<int, AudiogramPointType> OtherSideBoneThresholdTypes { get; set; }

        public DateTime BirthDate { get; set; }

        public Gender Gender { get; set; }

        public Client_Type ClientType { get; set; }

        #endregion

        #region Instrument

        public ProductFamily ProductFamily { get; set; }

        public ProductFamilyGroup ProductFamilyGroup
        {
            get { return ProductFamily.GetProductFamilyGroup(); }
        }

        public Firmware Firmware
        {
            get { return ProductFamily.ToFirmware(); }
        }

        public IFrequencySetProvider FrequencySetProvider { get; set; }

        public Style Style { get; set; }

        public FitDepth FitDepth { get; set; }

        public int Channels { get; set; }

        public bool OpenEar { get; set; }

        public AcousticPlumbingItem Earhook { get; set; }

        public IAcousticOption AcousticOptionWithVent { get; set; }

        public string ReceiverPartName { get; set; }

        public MemoryEnvironment MemoryEnvironment { get; set; }

        public bool IsCrosFitting { get; set; }

        /// <summary>
        /// Key - receiver part name, value - the maximum 2cc gain at 500 Hz and 8 kHz.
        /// </summary>
        public IDictionary<string, double[]> Max2ccGainAllowed { get; set; }

        #endregion

        #region Levels and target kind

        public int SoftLevel { get; set; }

        public int AverageLevel { get; set; }

        public int LoudLevel { get; set; }

        /// <summary>
        /// Soft, average and loud level, in target-curve order; setting it sets the three.
        /// </summary>
        public int[] InputLevels
        {
            get { return new[] { SoftLevel, AverageLevel, LoudLevel }; }
            set
            {
                SoftLevel = value[Constants.SOFT_LEVEL_INDEX];
                AverageLevel = value[Constants.AVERAGE_LEVEL_INDEX];
                LoudLevel = value[Constants.LOUD_LEVEL_INDEX];
            }
        }

        public InputStimulus InputStimulus { get; set; }

        public TargetMode Mode { get; set; }

        public Coupler Coupler { get; set; }

        public CouplerTargetType CouplerTargetType { get; set; }

        public TargetType DesiredTargetType { get; set; }

        /// <summary>
        /// The stimulus the current rule computes its targets for.
        /// </summary>
        public InputStimulus NativeInputStimulus { get; set; }

        /// <summary>
        /// Whether the current rule computes gain or output.
        /// </summary>
        public TargetMode NativeTargetMode { get; set; }

        public int ReserveGain { get; set; }

        public bool UsingBinCorretion { get; set; }

        /// <summary>
        /// The difference between the ears taken off the targets with the binaural correction.
        /// </summary>
        public int BinauralCorrection { get; set; }

        /// <summary>
        /// Percent of the air-bone gap added to the targets.
        /// </summary>
        public double AirBoneGapPercent { get; set; }

        public bool ApplyOffsetsForMatrixRank { get; set; }

        public bool ApplySpatialHearingOffsets { get; set; }

        public bool ApplySteepHighFrequencyRollOff { get; set; }

        public bool IsWidebandOCL { get; set; }

        public bool UseFittingFormulaTransformFunctions { get; set; }

        public bool DebugTarget { get; set; }

        public int MaximumOutputType { get; set; }

        public int SpeechSpectrumType { get; set; }

        public int CompressionType { get; set; }

        public int TransducerType { get; set; }

        public int HearingAidTransformType { get; set; }

        public int PrescriptionType { get; set; }

        public int TransformType { get; set; }

        public Curve CompressionThresholds { get; set; }

        #endregion

        #region Acoustic transforms

        public Acoustic_Transform_Type AcousticTransformType { get; set; }

        public Acoustic_Transform_Procedures AcousticTransformProcedureForRECD { get; set; }

        public Acoustic_Transform_Procedures AcousticTransformProcedureForREUG { get; set; }

        public Curve MeasuredRECDCurve { get; set; }

        /// <summary>
        /// True when a measured RECD with at least one valid point is set.
        /// </summary>
        public bool UsingMeasuredRECDData
        {
            get { return MeasuredRECDCurve != null && MeasuredRECDCurve.CountOfValid > 0; }
        }

        public bool UsingCustomRecdData { get; set; }

        public bool UsingCustomReugData { get; set; }

        public bool UsingCustomReugForAutoREMData { get; set; }

        /// <summary>
        /// The custom RECD with its gaps filled (log-frequency interpolation between the valid
        /// points); the curve as set is kept as CustomRecdNonInterpolatedCurve.
        /// </summary>
        public Curve CustomRecdCurve
        {
            get { return m_customRecdCurve; }
            set
            {
                m_customRecdNonInterpolatedCurve = value;
                m_customRecdCurve = Interpolated(value);
            }
        }

        public Curve CustomRecdNonInterpolatedCurve
        {
            get { return m_customRecdNonInterpolatedCurve; }
        }

        /// <summary>
        /// The custom REUG with its gaps filled; the curve as set is kept as
        /// CustomReugNonInterpolatedCurve.
        /// </summary>
        public Curve CustomReugCurve
        {
            get { return m_customReugCurve; }
            set
            {
                m_customReugNonInterpolatedCurve = value;
                m_customReugCurve = Interpolated(value);
            }
        }

        public Curve CustomReugNonInterpolatedCurve
        {
            get { return m_customReugNonInterpolatedCurve; }
        }

        public Curve CustomReugForAutoREMCurve { get; set; }

        /// <summary>
        /// The custom nHL-to-eHL conversion with its gaps filled; the curve as set is kept as
        /// CustomnHLToeHLConversionNonInterpolatedCurve.
        /// </summary>
        public Curve CustomnHLToeHLConversionCurve
        {
            get { return m_customnHLToeHLConversionCurve; }
            set
            {
                m_customnHLToeHLConversionNonInterpolatedCurve = value;
                m_customnHLToeHLConversionCurve = Interpolated(value);
            }
        }

        public Curve CustomnHLToeHLConversionNonInterpolatedCurve
        {
            get { return m_customnHLToeHLConversionNonInterpolatedCurve; }
        }

        public Curve AdvancedRealEarModelError { get; set; }

        public Curve AutoRealEarModelError { get; set; }

        #endregion

        #region DSL and NAL settings

        /// <summary>
        /// The DSL v5 library wrapper of this ear.
        /// </summary>
        public DslioMain DSLv5Wrapper { get; private set; }

        public Transducer_Type TransducerTypeDSLIO_v5 { get; set; }

        public Binaural_Type BinauralType { get; set; }

        public Circuit_Type CircuitType { get; set; }

        public Verification_Format VerificationFormat { get; set; }

        public Program_Type ProgramType { get; set; }

        public Verification_Signal VerificationSignal { get; set; }

        public Venting_Size VentingSize { get; set; }

        public Signal_Level SignalLevel { get; set; }

        public Output_Methods OutputMethods { get; set; }

        public Coupling Coupling { get; set; }

        /// <summary>
        /// Thresholds in nHL (from ABR) rather than dB HL.
        /// </summary>
        public bool Use_nHL { get; set; }

        public bool UseZenrovioLTASS { get; set; }

        public bool UseZenrovioRollHighAndLowFrequencyRollOff { get; set; }

        public bool UseZenrovioCompressionThresholds { get; set; }

        public NAL_COUPLER_TYPE StandardAidCouplerType { get; set; }

        public NalVent Vent { get; set; }

        public NalTubing Tubing { get; set; }

        public int WideBandCompressionThreshold { get; set; }

        public NalLimiting Limiting { get; set; }

        public Recd_Coupler_Type RECDCouplerType { get; set; }

        public NalMic MicLocation { get; set; }

        public NalDirectionality Directionality { get; set; }

        public Nal_BandWidth BandWidth { get; set; }

        #endregion

        /// <summary>
        /// The metadata the transformations look up RECD, REUG, MLE and offsets with, for a
        /// formula: the instrument and acoustics, the transform types of the procedures, and the
        /// measured and custom curves in use.
        /// </summary>
        public AudiologyMetadata GetAudiologyMetadata(FittingFormula fittingFormula)
        {
            ModelingVent vent = AcousticOptionWithVent != null ? AcousticOptionWithVent.Vent : ModelingVent.Unknown;
            Connector connector = AcousticOptionWithVent != null ? AcousticOptionWithVent.ConnectorType : Connector.None;

            return new AudiologyMetadata(Earhook, Style, FitDepth, ProductFamily, fittingFormula,
                GetRecdType(AcousticTransformProcedureForRECD), Corrections.GetReugType(AcousticTransformProcedureForREUG),
                ClientType, BirthDate, vent, OpenEar,
                UsingMeasuredRECDData ? MeasuredRECDCurve : null,
                AdvancedRealEarModelError, AutoRealEarModelError,
                UsingCustomRecdData ? CustomRecdCurve : null,
                UsingCustomReugData ? CustomReugCurve : null,
                UsingCustomReugForAutoREMData ? CustomReugForAutoREMCurve : null,
                DSLv5Wrapper, Gender, connector, TransducerTypeDSLIO_v5)
            {
                ReceiverPartName = ReceiverPartName,
                ChannelCount = Channels,
                EarbudType = AcousticOptionWithVent != null ? AcousticOptionWithVent.EarbudType : EarbudType.Unknown
            };
        }

        /// <summary>
        /// A copy whose curves and tables are copies too, so changes to either do not reach the
        /// other. The DSL v5 wrapper is shared.
        /// </summary>
        public object Clone()
        {
            var clone = (TargetInputs)MemberwiseClone();
            clone.Audiogram = CloneOf(Audiogram);
            clone.BoneThreshHolds = CloneOf(BoneThreshHolds);
            clone.UCLThreadHolds = CloneOf(UCLThreadHolds);
            clone.InSituUCLThreshHolds = CloneOf(InSituUCLThreshHolds);
            clone.OtherSideAudiogram = CloneOf(OtherSideAudiogram);
            clone.OtherSideBoneThreshHolds = CloneOf(OtherSideBoneThreshHolds);
            clone.MeasuredRECDCurve = CloneOf(MeasuredRECDCurve);
            clone.CompressionThresholds = CloneOf(CompressionThresholds);
            clone.AdvancedRealEarModelError = CloneOf(AdvancedRealEarModelError);
            clone.AutoRealEarModelError = CloneOf(AutoRealEarModelError);
            clone.CustomReugForAutoREMCurve = CloneOf(CustomReugForAutoREMCurve);
            clone.m_customRecdCurve = CloneOf(m_customRecdCurve);
            clone.m_customRecdNonInterpolatedCurve = CloneOf(m_customRecdNonInterpolatedCurve);
            clone.m_customReugCurve = CloneOf(m_customReugCurve);
            clone.m_customReugNonInterpolatedCurve = CloneOf(m_customReugNonInterpolatedCurve);
            clone.m_customnHLToeHLConversionCurve = CloneOf(m_customnHLToeHLConversionCurve);
            clone.m_customnHLToeHLConversionNonInterpolatedCurve = CloneOf(m_customnHLToeHLConversionNonInterpolatedCurve);
            clone.ThresholdTypes = new Dictionary<int, AudiogramPointType>(ThresholdTypes);
            clone.BoneThresholdTypes = new Dictionary<int, AudiogramPointType>(BoneThresholdTypes);
            clone.OtherSideThresholdTypes = new Dictionary<int, AudiogramPointType>(OtherSideThresholdTypes);
            clone.OtherSideBoneThresholdTypes = new Dictionary<int, AudiogramPointType>(OtherSideBoneThresholdTypes);
            return clone;
        }

        /// <summary>
        /// The inputs, one per line, for the trace output.
        /// </summary>
        public string TargetInputsDump()
        {
            var dump = new StringBuilder();
            Append(dump, "ProductFamily", ProductFamily);
            Append(dump, "Style", Style);
            Append(dump, "FitDepth", FitDepth);
            Append(dump, "Channels", Channels);
            Append(dump, "OpenEar", OpenEar);
            Append(dump, "MemoryEnvironment", MemoryEnvironment);
            Append(dump, "InputLevels", string.Join(",", InputLevels.Select(level => level.ToString(CultureInfo.InvariantCulture))));
            Append(dump, "InputStimulus", InputStimulus);
            Append(dump, "Mode", Mode);
            Append(dump, "Coupler", Coupler);
            Append(dump, "CouplerTargetType", CouplerTargetType);
            Append(dump, "DesiredTargetType", DesiredTargetType);
            Append(dump, "ReserveGain", ReserveGain);
            Append(dump, "BinauralCorrection", UsingBinCorretion ? BinauralCorrection.ToString(CultureInfo.InvariantCulture) : "off");
            Append(dump, "AirBoneGapPercent", AirBoneGapPercent);
            Append(dump, "BirthDate", BirthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            Append(dump, "Audiogram", Audiogram);
            Append(dump, "BoneThresholds", BoneThreshHolds);
            Append(dump, "UCL", UCLThreadHolds);
            Append(dump, "MeasuredRECD", MeasuredRECDCurve);
            return dump.ToString();
        }

        private static void Append(StringBuilder dump, string name, object value)
        {
            dump.Append(name).Append(": ").AppendLine(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The RECD type a transform procedure measures; procedures that are no RECD measurement
        /// use the average RECD.
        /// </summary>
        private static Recd_Type GetRecdType(Acoustic_Transform_Procedures procedure)
        {
            switch (procedure)
            {
                case Acoustic_Transform_Procedures.IRE:
                    return Recd_Type.IRE;
                case Acoustic_Transform_Procedures.HA1_TIP:
                    return Recd_Type.HA1_FoamPlug;
                case Acoustic_Transform_Procedures.HA2_TIP:
                    return Recd_Type.HA2_FoamPlug;
                case Acoustic_Transform_Procedures.HA1_MOLD:
                    return Recd_Type.HA1_EarMold;
                case Acoustic_Transform_Procedures.HA2_MOLD:
                    return Recd_Type.HA2_EarMold;
                case Acoustic_Transform_Procedures.ARE:
                    return Recd_Type.ARE;
                case Acoustic_Transform_Procedures.AutoREM:
                    return Recd_Type.AutoREM;
                default:
                    return Recd_Type.Average;
            }
        }

        private static Curve NoThresholds()
        {
            return new Curve(Zenrovio.Hia.Audiology.Audiogram.FREQUENCIES);
        }

        private static Curve CloneOf(Curve curve)
        {
            return curve == null ? null : curve.CloneCurve();
        }

        private static Curve Interpolated(Curve curve)
        {
            if (curve == null)
            {
                return null;
            }

            Curve interpolated = curve.CloneCurve();
            if (interpolated.CountOfValid >= 2)
            {
                interpolated.InterpolateMissingUsingLog10();
            }
            return interpolated;
        }
    }
}
