namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// A target generator for one firmware platform (Roxo, Tatra, Tesla, competitive fit). The
    /// fitting rules visit it: each rule's CalculateFormula calls GenerateTarget with itself, and
    /// the overload for the rule's class writes the rule's TargetData. GetDisplayCurves turns that
    /// data into the soft, average and loud curves to show.
    /// </summary>
    internal interface IFittingRuleGeneration
    {
        /// <summary>
        /// The platform's transformations (RECD, REUG, MLE, interpolation, display frequencies).
        /// </summary>
        TransformationBase Transformations { get; }

        /// <summary>
        /// Whether NAL-R targets are limited by the maximum-output target on this platform.
        /// </summary>
        bool EnforceUpperLimitsForNAL_R { get; }

        void GenerateTarget(ElrotoNonLinearRule elroto);

        void GenerateTarget(IntellifitRule intellifitRule);

        void GenerateTarget(MaxAIRule maxAIRule);

        void GenerateTarget(MusicZenrovioRule musicRule);

        void GenerateTarget(MedtronicRule rule);

        void GenerateTarget(NALNonLinear2Rule nalNonLinear2);

        void GenerateTarget(NALNonLinearRule nalNonLinear);

        void GenerateTarget(LinearFittingRule rule);

        void GenerateTarget(Dslio5Rule dsl5Rule);

        void AdditionalGreenerCorrections(Greener greenerRule, Curve realEarInsertionGain, int level);

        void AdditionalNalNonLinearZenrovioCorrections(Curve realEarInsertionGain, int level, TargetInputs targetInputs);

        Curve AdjustMaxTargetCurve(Curve maxTargetCurve);

        Curve[] GetDisplayCurves(TargetInputs targetInputs, TargetData targetData, FittingRule rule);
    }
}
