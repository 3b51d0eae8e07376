namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// Implements the Tatra Target Visitor class.
    /// </summary>
    internal class TatraTopazOneAndTwoTargetVisitor : TatraTargetVisitor
    {
        /// <summary>
        /// Frequency handling comes entirely from the base visitor; this subclass changes only the
        /// eSTAT offset.
        /// </summary>
        public TatraTopazOneAndTwoTargetVisitor(IFrequencySetProvider frequencySetProvider) : base(frequencySetProvider)
        {
        }

        /// <summary>
        /// Calculates insertiongain  + TATRA ITC/ITE eSTAT offset
        /// </summary>
        /// <param name="fittingRule">NAL fitting rule</param>
        /// <param name="currentInputLevel">Input level used to index the CurveSet</param>
        /// <param name="insertionGain">Insertion Gain curve</param>
        /// <returns>insertiongain  + TATRA ITC/ITE eSTAT offset</returns>
        protected override Curve eSTATOffset(FittingRule fittingRule, int currentInputLevel, Curve insertionGain)
        {
            // The base offset for this rule and level is computed first, then lifted by a flat 3
            // dB, so a base value of 10 dB becomes 13 dB.
            var calculatedEstatOffset = base.eSTATOffset(fittingRule, currentInputLevel, insertionGain);

            // Workaround for OMN1 development build where TATRA target points were
            // 3 dB lower than equilalent Topaz sets.  Hence + 3dB for Topaz

            calculatedEstatOffset.AddCurve(3);

            return calculatedEstatOffset;
        }
    }
}
