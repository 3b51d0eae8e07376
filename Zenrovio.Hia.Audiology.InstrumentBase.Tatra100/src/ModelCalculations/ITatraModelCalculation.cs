using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.ModelCalculations
{
    /// <summary>
    /// Interface to manipulate model calculations for BestFit and Output indicator curves.
    /// </summary>
    public interface ITatraModelCalculation
    {
        /// <summary>
        /// Calculates to instrument output.
        /// </summary>
        /// <param name="outputCalculation">The output calculation.</param>
        /// <param name="modelCalculation">The model calculation.</param>
        /// <param name="metadata">Instrument metadata read from FittingSession.</param>
        void CalculateToInstrumentOutput(CurveCalculation outputCalculation, ModelCalculation modelCalculation, AudiologyMetadata metadata);

        /// <summary>
        /// Gets a fixed frequency set curve with the direct path gain total.
        /// </summary>
        /// <param name="frequencies">The frequencies.</param>
        /// <returns>A set of values for direct path gain.</returns>
        FixedFrequencySetCurve GetInputForDirectPath(int[] frequencies);

        /// <summary>
        /// Interpolates the output curve to all frequencies.
        /// </summary>
        /// <param name="outputCalculation">The output calculation.</param>
        /// <param name="frequencies">The frequencies.</param>
        void InterpolateToAllFrequencies(CurveCalculation outputCalculation, int[] frequencies);

        /// <summary>
        /// Applies display smoothing to the frequency response.
        /// </summary>
        /// <param name="outputCalculation">The output calculation.</param>
        /// <param name="modelCalculation">The model calculation.</param>
        void ApplyDisplaySmoothing(CurveCalculation outputCalculation, ModelCalculation modelCalculation);

        /// <summary>
        /// Applies model modifications.
        /// </summary>
        /// <param name="outputCalculation">The output calculation.</param>
        /// <param name="modelCalculation">The model calculation.</param>
        /// <param name="metadata">Instrument metadata read from FittingSession.</param>
        void ApplyModelModifications(CurveCalculation outputCalculation, ModelCalculation modelCalculation, AudiologyMetadata metadata);

        /// <summary>
        /// Creates the input calculation for conversion to gain.
        /// </summary>
        /// <param name="modelCalculation">The model calculation.</param>
        /// <param name="metadata">Instrument metadata read from FittingSession.</param>
        CurveCalculation CreateInputCalculationForConversionToGain(ModelCalculation modelCalculation, AudiologyMetadata metadata);
    }
}
