using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// One calculation of the instrument model: a calculation type for one memory at the given
    /// input levels, run by the model's adapter.
    /// </summary>
    public partial class ModelCalculation
    {
        private readonly Model m_model;

        public ModelCalculation(Model model, AudiologyModelCalculationType calculationType, ModelConsumerType consumerType, int memoryIndex, int[] inputLevels)
            : this(model, calculationType, consumerType, null, 0, memoryIndex, inputLevels)
        {
        }

        /// <summary>
        /// A calculation driven by the given input stimulus: its third-octave spectrum (null for
        /// the stimulus of the calculation type) and its overall level in dB SPL.
        /// </summary>
        public ModelCalculation(Model model, AudiologyModelCalculationType calculationType, ModelConsumerType consumerType,
                                Curve inputStimulus3rdOctaveCurve, int inputStimulusLevel, int memoryIndex, int[] inputLevels)
            : this(model, calculationType, consumerType, inputStimulus3rdOctaveCurve, inputStimulusLevel, memoryIndex, false, inputLevels)
        {
        }

        public ModelCalculation(Model model, AudiologyModelCalculationType calculationType, ModelConsumerType consumerType,
                                Curve inputStimulus3rdOctaveCurve, int inputStimulusLevel, int memoryIndex, bool allowCurveCaching, int[] inputLevels)
        {
            m_model = model;
            CalculationType = calculationType;
            ConsumerType = consumerType;
            InputStimulus3rdOctaveCurve = inputStimulus3rdOctaveCurve;
            InputStimulusLevel = inputStimulusLevel;
            MemoryIndex = memoryIndex;
            AllowCurveCaching = allowCurveCaching;
            InputLevels = inputLevels;
        }

        public AudiologyModelCalculationType CalculationType { get; private set; }

        public ModelConsumerType ConsumerType { get; private set; }

        public int MemoryIndex { get; private set; }

        public int[] InputLevels { get; private set; }

        /// <summary>
        /// The third-octave spectrum of the input stimulus, or null when the calculation type
        /// gives the stimulus.
        /// </summary>
        public Curve InputStimulus3rdOctaveCurve { get; private set; }

        /// <summary>
        /// The overall level of InputStimulus3rdOctaveCurve in dB SPL.
        /// </summary>
        public int InputStimulusLevel { get; private set; }

        public InputStimulus InputStimulus { get; set; }

        /// <summary>
        /// The frequencies the model calculates at.
        /// </summary>
        public int[] Frequencies { get; set; }

        /// <summary>
        /// The frequencies of the result, when they differ from Frequencies.
        /// </summary>
        public int[] OutputFrequencies { get; set; }

        public Coupler Coupler { get; set; }

        public ViewMode ViewMode { get; set; }

        /// <summary>
        /// True leaves the vent's effect on the sound coming in through the vent out of the model.
        /// </summary>
        public bool VentInDataOff { get; set; }

        /// <summary>
        /// True leaves the vent's effect on the amplified sound going out through the vent out of
        /// the model.
        /// </summary>
        public bool VentOutDataOff { get; set; }

        /// <summary>
        /// True lets the adapter reuse curves it calculated for an earlier calculation.
        /// </summary>
        public bool AllowCurveCaching { get; set; }

        /// <summary>
        /// Takes the settings a caller can change (stimulus, frequencies, coupler, view, vent and
        /// caching) from another calculation; the type, consumer, memory and input levels stay.
        /// </summary>
        public void CopyParametersFrom(ModelCalculation other)
        {
            InputStimulus3rdOctaveCurve = other.InputStimulus3rdOctaveCurve;
            InputStimulusLevel = other.InputStimulusLevel;
            InputStimulus = other.InputStimulus;
            Frequencies = other.Frequencies;
            OutputFrequencies = other.OutputFrequencies;
            Coupler = other.Coupler;
            ViewMode = other.ViewMode;
            VentInDataOff = other.VentInDataOff;
            VentOutDataOff = other.VentOutDataOff;
            AllowCurveCaching = other.AllowCurveCaching;
        }

        /// <summary>
        /// Runs the calculation; the result holds one curve calculation per input level.
        /// </summary>
        public Dictionary<int, CurveCalculation> Calculate()
        {
            return m_model.PerformModelCalculation(this);
        }

        /// <summary>
        /// Runs a calculation of one input level and returns its curve calculation.
        /// </summary>
        public CurveCalculation CalculateSingleResult()
        {
            if (InputLevels == null || InputLevels.Length != 1)
            {
                throw new InvalidOperationException("A single result needs exactly one input level.");
            }
            return Calculate()[InputLevels[0]];
        }
    }
}
