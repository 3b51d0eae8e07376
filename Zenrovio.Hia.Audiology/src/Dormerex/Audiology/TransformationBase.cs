using DSLIOWrapper;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology
{
     /// <summary>
     /// reflects the current Realization of the functions for the transformation and will initiallize the frequencySetProvider for every one of its children
     /// </summary>
    public abstract class TransformationBase
    {

        /// <summary>
        /// Assigned once in the constructor and readonly afterwards, so derived classes all see the
        /// provider they were created with.
        /// </summary>
        public readonly IFrequencySetProvider FrequencySetProvider;
        #region constructor

        /// <summary>
        /// Constructor passes the frequencySet for the class
        /// </summary>
        public TransformationBase(IFrequencySetProvider frequencySetProvider)
        {
            FrequencySetProvider = frequencySetProvider;
        }

        #endregion

        #region methods

        /// <summary>
        /// creates the maximum available high resolution curve
        /// </summary>
        /// <returns>curve</returns>
        public abstract Curve CreateHighResolutionCurveForCorrections();

        /// <summary>
        /// creates the maximum available low  resolution curve
        /// </summary>
        /// <returns>curve</returns>
        public abstract Curve CreateLowResolutionCurveForDisplay();
        /// <summary>
        /// creates a curve that matches the deminsions in on axis of the specific product
        /// </summary>
        /// <returns>a curve</returns>
        public abstract Curve CreateCurveForInput();
        /// <summary>
        /// returns an int array of default 1/3 octave frequencies that are displayed
        /// </summary>
        public abstract int[] GetTargetDisplayFrequencies();

        /// <summary>
        /// returns decimal array of default expansion settings used when performing a convert to audiogram
        /// </summary>
        public abstract double[] GetDSL5CompressionExpansionValues { get; }
        /// <summary>
        /// returns an int array of default frequencies used with dsl5 expansion/compression when performing the conver to audiogram
        /// </summary>
        public abstract int[] GetDSL5CompressionExpansionFrequencies { get; }

        /// <summary>
        /// returns a decimal array of crossover frequencies
        /// </summary>
        public abstract double[] GetDSLChannelCrossOverFrequencies { get; }

        

        /// <summary>
        /// corrects the audiologyCurve using the RECD to create an aided curve
        /// </summary>
        /// <returns>Curve</returns>
        public abstract Curve CorrectAudilogyCurveUsingRECD(AudiologyMetadata config);

        /// <summary>
        /// corrects the audiologyCurve using the REUG to create an ungainded curve
        /// </summary>
        /// <returns>Curve</returns>
        public abstract Curve CorrectAudilogyCurveUsingREUG(AudiologyMetadata config);
        /// <summary>
        /// corrects the audiologyCurve using the REIG to correct for the levels used during an engenius
        /// </summary>
        /// <returns>Curve</returns>
        public abstract Curve CorrectAudilogyCurveUsingMLE(AudiologyMetadata config);

        /// <summary>
        /// converts the spesific sinusoid curve type to a corrected speech curve
        /// </summary>
        /// <returns>Curve</returns>
        public abstract Curve ConvertLinearTargetInSinusoidToSpeech(Curve sinusoid);
        /// <summary>
        /// converts the spesific sinusoid curve type to an interpolated high resolution curve
        /// </summary>
        public abstract Curve InterpolateLinearTarget(Curve curve);

        /// <summary>
        /// Interpolate any missing data on the given curve
        /// </summary>
        public abstract void InterpolateMissing(Curve curve);

        /// <summary>
        /// returns the verification signal
        /// </summary>
        public abstract Verification_Signal VerificationSignal { get; }

        /// <summary>
        /// By default there is no vent-in data, so callers must handle null unless a derived class
        /// overrides this.
        /// </summary>
        public virtual Curve GetVentInData(AudiologyMetadata filter)
        {
            return null;
        }

        /// <summary>
        /// Real-ear insertion gain is the aided response minus the unaided ear gain minus the
        /// input, with the subtractions done in that order. For example, 90 - 15 - 65 = 10 dB at
        /// one frequency.
        /// </summary>
        public Curve Convert_Real_Ear_Aided_Response_To_Real_Ear_Insertion_Gain(Curve rear, Curve inputCurve, Curve reug)
        {
            return rear.SubtractCurve(reug).SubtractCurve(inputCurve);
        }

        /// <summary>
        /// The exact inverse of the method above: insertion gain plus unaided ear gain plus input.
        /// For example, 10 + 15 + 65 = 90 dB.
        /// </summary>
        public Curve Convert_Real_Ear_Insertion_Gain_To_Real_Ear_Aided_Response(Curve reig, Curve inputLevels,Curve reug)
        {
            return reig.AddCurve(reug).AddCurve(inputLevels);
        }

        #endregion methods

    }
}
