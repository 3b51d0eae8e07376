using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// One ear's target: the Target object, the inputs it computes from, and the fitting formula
    /// and audiogram of that ear. Reading Target puts the current inputs, the ear's thresholds
    /// from the audiogram and the formula into the Target and recalculates it.
    /// </summary>
    public class TargetSideWrapper
    {
        private readonly Side m_side;
        private readonly Target m_target;
        private TargetInputs m_targetInputs;

        /// <summary>
        /// The formula starts Undefined, so the target computes nothing until one is set.
        /// </summary>
        public TargetSideWrapper(Side side, bool enableTargetGenerationLogging)
        {
            m_side = side;
            m_target = new Target(enableTargetGenerationLogging);
            FittingFormula = FittingFormula.Undefined;
        }

        /// <summary>
        /// The audiogram of both ears; this ear's curves are read from it.
        /// </summary>
        public Audiogram Audiogram { get; set; }

        public FittingFormula FittingFormula { get; set; }

        /// <summary>
        /// The inputs the target computes from. The object is shared, not copied, so later changes
        /// to it reach the target.
        /// </summary>
        public TargetInputs TargetInputs
        {
            get { return m_targetInputs; }
            set
            {
                m_targetInputs = value;
                if (value != null)
                {
                    m_target.Inputs = value;
                }
            }
        }

        public Acoustic_Transform_Procedures AcousticTrnFormRECD { get; set; }

        public Acoustic_Transform_Procedures AcousticTrnFormREUG { get; set; }

        public bool UseZenrovioLTASS { get; set; }

        public bool UseZenrovioRollHighAndLowFrequencyRollOff { get; set; }

        public bool UseZenrovioCompressionThresholds { get; set; }

        /// <summary>
        /// Whether ABR thresholds are entered in nHL or eHL.
        /// </summary>
        public ABR_nHL_eHL ABR_nHL_eHL { get; set; }

        /// <summary>
        /// True when the thresholds come from ABR; with nHL thresholds the targets use nHL.
        /// </summary>
        public bool UsingABR { get; set; }

        /// <summary>
        /// The target of this ear, recalculated from the current inputs, audiogram and formula.
        /// Without inputs it is the target as it stands.
        /// </summary>
        public Target Target
        {
            get
            {
                if (m_targetInputs == null)
                {
                    return m_target;
                }

                if (Audiogram != null)
                {
                    ApplyAudiogram(m_targetInputs);
                }

                m_targetInputs.AcousticTransformProcedureForRECD = AcousticTrnFormRECD;
                m_targetInputs.AcousticTransformProcedureForREUG = AcousticTrnFormREUG;
                m_targetInputs.UseZenrovioLTASS = UseZenrovioLTASS;
                m_targetInputs.UseZenrovioRollHighAndLowFrequencyRollOff = UseZenrovioRollHighAndLowFrequencyRollOff;
                m_targetInputs.UseZenrovioCompressionThresholds = UseZenrovioCompressionThresholds;
                m_targetInputs.Use_nHL = UsingABR && ABR_nHL_eHL == ABR_nHL_eHL.nHL;

                m_target.Inputs = m_targetInputs;
                // Setting the family rebuilds the target generator for it.
                m_target.ProductFamily = m_targetInputs.ProductFamily;
                // A new formula recalculates as it is set; otherwise the inputs are recalculated here.
                FittingFormula formulaBefore = m_target.FittingRule;
                m_target.FittingRule = FittingFormula;
                if (m_target.FittingRule == formulaBefore)
                {
                    m_target.Refresh();
                }
                return m_target;
            }
        }

        /// <summary>
        /// This ear's air (or, for formulas that fit to them, bone) thresholds, bone thresholds,
        /// UCLs and in-situ UCLs, the other ear's thresholds, and the point types of each.
        /// </summary>
        private void ApplyAudiogram(TargetInputs inputs)
        {
            Side otherSide = m_side == Side.Left ? Side.Right : Side.Left;

            AudiogramCurve thresholds = Audiogram.GetATLOrBoneThresholdCurve(m_side, FittingFormula);
            AudiogramCurve boneThresholds = Audiogram.GetBoneThresholdCurve(m_side);
            AudiogramCurve otherSideThresholds = Audiogram.GetATLOrBoneThresholdCurve(otherSide, FittingFormula);
            AudiogramCurve otherSideBoneThresholds = Audiogram.GetBoneThresholdCurve(otherSide);

            inputs.Audiogram = Audiogram.TranslateATLCurve(thresholds);
            inputs.BoneThreshHolds = Audiogram.TranslateBoneThresholdCurve(boneThresholds);
            inputs.UCLThreadHolds = Audiogram.TranslateUCLCurve(Audiogram.GetUCLCurve(m_side));
            inputs.InSituUCLThreshHolds = Audiogram.TranslateInSituUCLCurve(Audiogram.GetInSituUCLCurve(m_side));
            inputs.OtherSideAudiogram = Audiogram.TranslateATLCurve(otherSideThresholds);
            inputs.OtherSideBoneThreshHolds = Audiogram.TranslateBoneThresholdCurve(otherSideBoneThresholds);
            inputs.ThresholdTypes = PointTypes(thresholds);
            inputs.BoneThresholdTypes = PointTypes(boneThresholds);
            inputs.OtherSideThresholdTypes = PointTypes(otherSideThresholds);
            inputs.OtherSideBoneThresholdTypes = PointTypes(otherSideBoneThresholds);
        }

        private static IDictionary<int, AudiogramPointType> PointTypes(AudiogramCurve curve)
        {
            var pointTypes = new Dictionary<int, AudiogramPointType>();
            if (curve != null)
            {
                foreach (KeyValuePair<int, AudiogramPoint> point in curve)
                {
                    pointTypes[point.Key] = point.Value.AudiogramPointType;
                }
            }
            return pointTypes;
        }
    }
}
