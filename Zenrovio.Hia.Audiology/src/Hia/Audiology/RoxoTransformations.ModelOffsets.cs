using System.Linq;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// The offsets the Roxo model adaptor applies to speech input and directional memories, and
    /// its coupler-gain to insertion-gain conversion.
    /// </summary>
    public partial class RoxoTransformations
    {
        /// <summary>
        /// The audiometric speech equalization (input SPL to speech HL) at the correction
        /// frequencies: the offsets are 0 dB.
        /// </summary>
        public Curve GetSpeechOffsets()
        {
            return CreateZeroCorrectionCurve();
        }

        /// <summary>
        /// The speech offsets of the augmented channels at the correction frequencies: the
        /// offsets are 0 dB.
        /// </summary>
        public Curve GetSpeechOffsetsForAugmentedChannels()
        {
            return CreateZeroCorrectionCurve();
        }

        /// <summary>
        /// The directional microphone correction for the given fitting: 0 dB.
        /// </summary>
        public Curve GetDirectionalCorrection(AudiologyMetadata metadata)
        {
            return CreateZeroCorrectionCurve();
        }

        /// <summary>
        /// Turns a 2cc coupler gain curve, in place, into real-ear insertion gain: plus RECD and
        /// MLE, minus REUG (the gain form of <see cref="Convert_2cc_Coupler_SPL_To_Real_Ear_Insertion_Gain"/>).
        /// A frequency that any curve lacks becomes NO_DATA.
        /// </summary>
        public Curve Convert_2ccCouplerGain_To_RealEarInsertionGain(Curve couplerGain, Curve recd, Curve reug, Curve mle)
        {
            return couplerGain.AddCurve(recd).AddCurve(mle).SubtractCurve(reug);
        }

        private Curve CreateZeroCorrectionCurve()
        {
            Curve curve = CreateHighResolutionCurveForCorrections();
            foreach (int frequency in curve.Keys.ToArray())
            {
                curve[frequency] = 0;
            }
            return curve;
        }
    }
}
