/*
 * Answers Roxo 100 model queries. Each public result method builds a Roxo100MemoryModel for the
 * memory asked about and passes it, with a key and an input level, to the private Calculate.
 * Calculate picks a channel model when the key is a channel index, or an input point model when
 * the key is a frequency, depending on the calculation type. The set methods share one memory
 * model across all of their elements. Parameter-independent frequency models are cached for the
 * lifetime of this object, while the band filter taps sit in static fields shared by every
 * instance. GetVector and the receiver sensitivity helpers read the model data sets directly,
 * without any memory model.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Roxo
{
    /// <summary>
    /// Root of the Roxo 100 model: holds the instrument and its model data, and answers each
    /// calculation type from a memory model built for the memory asked about. A memory model is
    /// built afresh for every request, so parameter changes are always seen; within one request
    /// its input point and channel models are reused.
    /// </summary>
    public class Roxo100ModelCalculation : IModelCalculation
    {
        /// <summary>
        /// Real and imaginary taps of the DSP band filter, taken from the model data.
        /// </summary>
        internal static double[] _dfBandFltrRl;
        internal static double[] _dfBandFltrIm;

        /// <summary>
        /// Calculation type and electrical input level of the request being answered.
        /// </summary>
        internal ModelCalculationType _modelCalculationType;
        /// <summary>
        /// Calculate writes this only in the ElectricalInputLevel case and never clears it, so it
        /// holds the last electrical level requested.
        /// </summary>
        internal double _electricalInputLevel;

        private readonly EngineeringInstrument _instrument;
        private readonly ModelData _modelData;
        /// <summary>
        /// Unlike the memory models, this cache lives as long as this object, so each frequency's
        /// model is built once and then reused by every later request.
        /// </summary>
        private readonly Dictionary<int, Roxo100ParamIndependentFrequencyModel> _frequencyModels = new Dictionary<int, Roxo100ParamIndependentFrequencyModel>();

        public Roxo100ModelCalculation(EngineeringInstrument instrument, ModelData modelData)
        {
            // Both arguments are checked before anything is stored, so the properties and
            // calculations never meet a null instrument or null model data.
            if (instrument == null)
                throw new ArgumentNullException("instrument");
            if (modelData == null)
                throw new ArgumentNullException("modelData");

            _instrument = instrument;
            _modelData = modelData;

            // The taps are static, so each construction whose model data holds both filter
            // components replaces them for all instances. Model data lacking either component
            // leaves the taps of an earlier instance in place, or null if none was set.
            if (modelData.Contains(ModelDataComponent.BandFilterReal) && modelData.Contains(ModelDataComponent.BandFilterImaginary))
            {
                // The values of a SortedList come in ascending key order, so the taps are ordered
                // by their keys and copied into new arrays.
                _dfBandFltrRl = new List<double>(modelData.GetValueSet(ModelDataComponent.BandFilterReal).Values).ToArray();
                _dfBandFltrIm = new List<double>(modelData.GetValueSet(ModelDataComponent.BandFilterImaginary).Values).ToArray();
            }
        }

        public EngineeringInstrument Instrument
        {
            get { return _instrument; }
        }

        public ModelData ModelData
        {
            get { return _modelData; }
        }

        /// <summary>
        /// Only a BTE carries earhook receiver gain data.
        /// </summary>
        public bool IsBte
        {
            get { return _modelData.Contains(ModelDataComponent.EarhookReceiverGain); }
        }

        public int NumberOfChannels
        {
            get { return (int)RoxoChannelIndex.ChannelCount; }
        }

        /// <summary>
        /// 500 Hz DSP bands from 0 to 8000 Hz.
        /// </summary>
        public int NumberOfDspBands
        {
            get { return 16; }
        }

        public double PeakOutput
        {
            get { return _modelData.GetValue(ModelDataComponent.MaximumSpl); }
        }

        internal Roxo100ParamIndependentFrequencyModel GetParamIndependentFrequencyModel(int frequency)
        {
            Roxo100ParamIndependentFrequencyModel model;
            // A frequency not seen yet gets a new model, which is stored before it is returned, so
            // later calls for the same frequency return that same instance.
            if (!_frequencyModels.TryGetValue(frequency, out model))
            {
                model = new Roxo100ParamIndependentFrequencyModel(this, frequency);
                _frequencyModels[frequency] = model;
            }
            return model;
        }

        /// <summary>
        /// The values of a model data set whose keys are key * 100 + element index.
        /// </summary>
        public double[] GetVector(ModelDataComponent component, int key)
        {
            List<double> vector = new List<double>();
            SortedList<int, double> set = _modelData.GetValueSet(component);
            // The loop stops at the first missing index. For key 3 it reads 300, 301, 302 and so
            // on while those keys exist, so values after a gap are ignored, and a missing 300
            // gives an empty array.
            for (int index = 0; set.ContainsKey(key * 100 + index); index++)
            {
                vector.Add(set[key * 100 + index]);
            }
            return vector.ToArray();
        }

        /// <summary>
        /// The receiver sensitivity at its highest point.
        /// </summary>
        public double GetMaxReceiverSensitivity()
        {
            return _modelData.GetValue(ModelDataComponent.ReceiverSensitivity, GetMaxReceiverSensitivityFrequency());
        }

        /// <summary>
        /// The frequency at which the receiver sensitivity is highest; the lowest one on a tie.
        /// </summary>
        public int GetMaxReceiverSensitivityFrequency()
        {
            SortedList<int, double> receiver = _modelData.GetValueSet(ModelDataComponent.ReceiverSensitivity);
            // A SortedList keeps its keys in ascending order, so the search starts at the lowest
            // frequency. An empty set throws here. With {500: 100, 1000: 105, 2000: 105} the
            // result is 1000.
            int frequency = receiver.Keys[0];
            foreach (KeyValuePair<int, double> point in receiver)
            {
                // The strict comparison means a later frequency with an equal value never replaces
                // the current one.
                if (point.Value > receiver[frequency])
                {
                    frequency = point.Key;
                }
            }
            return frequency;
        }

        /// <summary>
        /// Center frequency of the channel with the default crossovers.
        /// </summary>
        public int GetCenterFrequencyOfDefaultChannel(int channelIndex)
        {
            return Roxo100ModelMath.GetGeometricCenterFrequencyFromChannel(channelIndex);
        }

        #region IModelCalculation Members

        public double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, double inputLevel)
        {
            // Each call builds its own memory model, so separate calls share nothing but the
            // cached frequency models.
            return Calculate(new Roxo100MemoryModel(this, memoryIndex), calculationType, key, inputLevel);
        }

        /// <summary>
        /// The frequency is used only when the key is -1.
        /// </summary>
        public double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, int frequency, double inputLevel)
        {
            // For example, key -1 with frequency 1000 asks for key 1000, while any other key is
            // passed on as it is and the frequency is ignored.
            return GetResultValue(calculationType, memoryIndex, key == -1 ? frequency : key, inputLevel);
        }

        public void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int frequency, double inputLevel, ref ModelElement[] elements)
        {
            // One memory model serves all elements, so its input point and channel models are
            // reused across the whole set. Elements whose key is -1 all use the one frequency
            // argument.
            Roxo100MemoryModel memoryModel = new Roxo100MemoryModel(this, memoryIndex);
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i].Value = Calculate(memoryModel, calculationType, elements[i].Key == -1 ? frequency : elements[i].Key, inputLevel);
            }
        }

        public void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements)
        {
            // This overload calculates with no fake VC offset.
            GetResultSet(calculationType, memoryIndex, ref elements, 0);
        }

        /// <summary>
        /// Fills the outputs of every element: one value a frequency, at the element's single
        /// input level or at the input level given for that frequency.
        /// </summary>
        public void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements, double fakeVCOffset)
        {
            Roxo100MemoryModel memoryModel = new Roxo100MemoryModel(this, memoryIndex);
            // The offset is set before the loop, so every element and frequency in this call is
            // calculated with the same offset.
            memoryModel.FakeVCOffset = fakeVCOffset;
            for (int e = 0; e < elements.Length; e++)
            {
                int[] frequencies = elements[e].Frequencies;
                // Outputs is allocated only when null. An existing array is reused as it is and
                // must have a slot for every frequency, or the write below throws.
                if (elements[e].Outputs == null)
                {
                    elements[e].Outputs = new double[frequencies.Length];
                }
                for (int i = 0; i < frequencies.Length; i++)
                {
                    // When the element has more than one input, MultipleInputs is read at the same
                    // index as Frequencies, so it needs one entry for each frequency.
                    double input = elements[e].IsSingleInput() ? elements[e].SingleInput : elements[e].MultipleInputs[i];
                    elements[e].Outputs[i] = Calculate(memoryModel, calculationType, frequencies[i], input);
                }
            }
        }

        public ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, ModelElement point)
        {
            throw new NotImplementedException();
        }

        public ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, int channelIndex)
        {
            throw new NotImplementedException();
        }

        public SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve)
        {
            throw new NotImplementedException();
        }

        public SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve, int overallInputLevel, bool cacheResult = true)
        {
            throw new NotImplementedException();
        }

        public SortedList<int, double>[] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double>[] inputCurves)
        {
            throw new NotImplementedException();
        }

        public void CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, double[] inputCurves1, double[] inputCurves2, out ModelElement[] outputCurves1, out ModelElement[] outputCurves2)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// One value of the model. The key is the frequency, or the channel index for the channel
        /// calculations; the input is the level in dB SPL (the electrical level in dBV for
        /// ElectricalInputToDigitalLevel).
        /// </summary>
        private double Calculate(Roxo100MemoryModel memoryModel, ModelCalculationType calculationType, int key, double input)
        {
            // The type is stored in an internal field before any model is asked, and it stays set
            // after the call returns.
            _modelCalculationType = calculationType;

            // These channel cases use the key as a channel index. They return before any input
            // point model is built.
            switch (calculationType)
            {
                case ModelCalculationType.dBFullAnalogForChannel:
                    return memoryModel.GetChannelModel(key).GetSystemAnalogGainForChannel(input);
                case ModelCalculationType.InputToLevelDetectForChannel:
                    return memoryModel.GetChannelModel(key).GetSystemInputToLevelDetectForChannel(input);
                case ModelCalculationType.FullAnalogWithoutSaturationConsiderationForChannel:
                    return memoryModel.GetChannelModel(key).GetSystemAnalogGainWithoutSaturation(input);
                case ModelCalculationType.MaxChannelDigitalToOutputGain:
                    return memoryModel.GetChannelModel(key).GetMaxChannelOutputGain();
                case ModelCalculationType.HiOutputLevelMinOclThreshold_dBSPL:
                    return memoryModel.GetChannelModel(key).GetMaximumSystemOutput();
                case ModelCalculationType.ElectricalInputLevel:
                    {
                        // The electrical level takes the place of the acoustic one, so the input
                        // point itself sits at 0.
                        _electricalInputLevel = input;
                        // Here the key is still a frequency. The result is the input stage gain
                        // plus the digital stage gain at that point.
                        Roxo100InputPointModel electricalPoint = memoryModel.GetInputPointModel(key, 0);
                        return electricalPoint.GetInputStageGain() + electricalPoint.GetDigitalStageGain();
                    }
            }

            // From here on the key is a frequency and the input is an acoustic level in dB SPL.
            // One input point model serves whichever case below matches.
            Roxo100InputPointModel inputPoint = memoryModel.GetInputPointModel(key, input);
            switch (calculationType)
            {
                case ModelCalculationType.AcousticOutput:
                    return inputPoint.GetSystemOutput();
                case ModelCalculationType.dBFullAnalog:
                case ModelCalculationType.dBFullAnalogForFrequency:
                    return inputPoint.GetSystemAnalogGainPerFrequency();
                case ModelCalculationType.InputToLevelDetect:
                    // The frequency is mapped to the channel that holds it, and the level detect
                    // value is taken for that channel.
                    return inputPoint.GetSystemInputToLevelDetectForChannel(memoryModel.ChannelIndexForFrequency(key));
                case ModelCalculationType.DigitalOutputToSystemOutput:
                    return inputPoint.GetDigitalStageOutputToSystemOutput();
                case ModelCalculationType.AnalysisFilterbankOutputGain:
                    return inputPoint.GetAnalysisFilterbankOutputGain();
                case ModelCalculationType.AnalysisFilterbankOutputChannelLevel:
                    return inputPoint.GetAnalysisFilterbankOutputChannelLevel();
                case ModelCalculationType.DigitalStageGain:
                    return inputPoint.GetDigitalStageGain();
                case ModelCalculationType.InputStageGain:
                    return inputPoint.GetInputStageGain();
                case ModelCalculationType.OutputStageGain:
                case ModelCalculationType.OutputStageGainFromdBSPL:
                    return inputPoint.GetOutputStageGainFromdBSPL();
                case ModelCalculationType.OutputSaturationGain:
                    return inputPoint.GetOutputSaturationGainFromdBSPL();
                case ModelCalculationType.GetMaxCompressionGain:
                    return inputPoint.GetMaxCompressionGain();
                case ModelCalculationType.GetCompressionGainWithVC:
                    return inputPoint.GetCompressionGain();
                case ModelCalculationType.FullAnalogWithoutSaturationConsideration:
                    return inputPoint.GetSystemAnalogGainWithoutSaturation(true);
                case ModelCalculationType.FullAnalogWithoutSaturationConsiderationAndWithoutAcousticPlumbingOffsets:
                    return inputPoint.GetSystemAnalogGainWithoutSaturation(false);
                case ModelCalculationType.ElectricalGain:
                    return inputPoint.GetElectricalGain();
                case ModelCalculationType.DigitalStageOutputLevel:
                    return inputPoint.GetDigitalStageOutputLevel(true);
                case ModelCalculationType.DigitalStageOutputLevelWithoutAcousticPlumbingOffsets:
                    return inputPoint.GetDigitalStageOutputLevel(false);
            }

            // A type that matches neither switch ends here, after the input point model has
            // already been built.
            throw new ArgumentException("Unsupported or unrecognized ModelCalculationType");
        }
    }
}
