namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// A curve calculation whose result stays on the frequency set it was created with.
    /// </summary>
    public class FixedFrequencySetCurveCalculation : CurveCalculation
    {
        public FixedFrequencySetCurveCalculation(Curve curve, string staticDescription, string dynamicMetadata)
            : base(curve, staticDescription, dynamicMetadata)
        {
        }

        /// <summary>
        /// Takes over the values the given curve holds (and holds valid) at this result's
        /// frequencies; the other points keep their values.
        /// </summary>
        public override void CopyValuesFrom(Curve curve)
        {
            Curve result = GetResult().CloneCurve();
            result.CopyValuesFrom(curve);
            SetResult(new CurveCalculation(result, StaticDescription, DynamicMetadata));
        }
    }
}
