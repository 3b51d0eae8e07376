namespace Zenrovio.Hia.Audiology
{
    public partial class RoxoTransformations
    {
        /// <summary>
        /// 2cc coupler SPL from insertion gain: the real-ear aided response (insertion gain plus
        /// open-ear gain plus input) less the RECD, taken at the microphone input (less the
        /// microphone location effect). For example, 20 + 65 + 12 - 8 - 3 = 86 dB. The curve passed
        /// is changed in place and returned.
        /// </summary>
        public Curve Convert_Real_Ear_Insertion_Gain_To_2cc_Coupler_SPL(Curve reig, Curve inputLevels, Curve recd, Curve reug, Curve mle)
        {
            return reig.AddCurve(inputLevels).AddCurve(reug).SubtractCurve(recd).SubtractCurve(mle);
        }

        /// <summary>
        /// The inverse of the method above: 86 - 65 - 12 + 8 + 3 = 20 dB.
        /// </summary>
        public Curve Convert_2cc_Coupler_SPL_To_Real_Ear_Insertion_Gain(Curve couplerSpl, Curve inputLevels, Curve recd, Curve reug, Curve mle)
        {
            return couplerSpl.SubtractCurve(inputLevels).SubtractCurve(reug).AddCurve(recd).AddCurve(mle);
        }
    }
}
