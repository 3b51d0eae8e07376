using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.ModelCalculations
{
    /// <summary>
    /// Max output of a Tatra instrument: the modelled output for a pure tone at the model's
    /// head-room input level, at the given frequencies and at two edge points (a lower and an
    /// upper frequency) that a smoothing of the curve needs beyond its ends.
    /// </summary>
    public class MaxOutputTatraModelCalculation : ITatraModelCalculation
    {
        private readonly HIAInstrument m_hiaInstrument;
        private readonly int[] m_frequencies;
        private readonly int m_inputLevel;

        public MaxOutputTatraModelCalculation(HIAInstrument hiaInstrument, int[] frequencies, int lowerEdgeFrequency, int upperEdgeFrequency)
        {
            m_hiaInstrument = hiaInstrument;
            m_inputLevel = hiaInstrument.Model.HeadRoomInputLevel;
            var points = new SortedSet<int>(frequencies);
            points.Add(lowerEdgeFrequency);
            points.Add(upperEdgeFrequency);
            m_frequencies = points.ToArray();
        }

        /// <summary>
        /// The modelled max output of the memory at the frequencies and the two edge points,
        /// lowest first.
        /// </summary>
        public CurveCalculation GetPointsForMaxOutputCurveSmoothing(int memoryIndex)
        {
            var input = new Curve(m_frequencies);
            input.SetAllTo(m_inputLevel);

            IModel model = m_hiaInstrument.EngineeringInstrument.Model;
            SortedList<int, double> output = model.CalculateResponse(ModelCalculationType.AcousticOutput, StimulisMode.Puretone, memoryIndex, input, m_inputLevel, false);
            return new FixedFrequencySetCurveCalculation(new FixedFrequencySetCurve(output), "Max Output",
                string.Format(CultureInfo.InvariantCulture, "{0} dB SPL {1}", m_inputLevel, InputStimulus.Sinusoid));
        }

        public void CalculateToInstrumentOutput(CurveCalculation outputCalculation, ModelCalculation modelCalculation, AudiologyMetadata metadata)
        {
            outputCalculation.SetResult(GetPointsForMaxOutputCurveSmoothing(modelCalculation.MemoryIndex));
        }

        /// <summary>
        /// The pure tone reaches the ear at its level at every frequency.
        /// </summary>
        public FixedFrequencySetCurve GetInputForDirectPath(int[] frequencies)
        {
            var input = new FixedFrequencySetCurve(frequencies);
            input.SetAllTo(m_inputLevel);
            return input;
        }

        /// <summary>
        /// Lays the modelled points onto the frequencies of the calculation.
        /// </summary>
        public void InterpolateToAllFrequencies(CurveCalculation outputCalculation, int[] frequencies)
        {
            outputCalculation.SetResult(new FixedFrequencySetCurveCalculation(new FixedFrequencySetCurve(outputCalculation.GetResult(), frequencies), "Interpolate Max Output", string.Empty));
        }

        public void ApplyDisplaySmoothing(CurveCalculation outputCalculation, ModelCalculation modelCalculation)
        {
            // The max output is a pure-tone curve: the speech and noise display smoothing does not apply.
        }

        public void ApplyModelModifications(CurveCalculation outputCalculation, ModelCalculation modelCalculation, AudiologyMetadata metadata)
        {
            // The model modifications are offsets of the speech and noise responses; the max output takes none.
        }

        /// <summary>
        /// The input of the pure tone, flat at its level.
        /// </summary>
        public CurveCalculation CreateInputCalculationForConversionToGain(ModelCalculation modelCalculation, AudiologyMetadata metadata)
        {
            return new FixedFrequencySetCurveCalculation(GetInputForDirectPath(modelCalculation.Frequencies), "Unaided Input", string.Empty);
        }
    }
}
