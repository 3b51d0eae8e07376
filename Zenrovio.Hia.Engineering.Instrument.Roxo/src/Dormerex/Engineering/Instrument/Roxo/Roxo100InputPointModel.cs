using System;
using System.Linq;
using System.Globalization;

using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Data;

namespace Zenrovio.Hia.Engineering.Instrument.Roxo
{
    /// <summary>
    /// Represents a specific input point (level, freq) and the associated signal path attributes.
    /// </summary>
    class Roxo100InputPointModel
    {
        #region Field Variables

        /// <summary>
        /// Each cached value below is paired with a Known flag, because zero and negative values
        /// are valid results and cannot be used to mark "not yet computed".
        /// </summary>
        private bool _getIGSKnown = false;
        private double _getIGSValue;
        private bool _getMaxCompressionGainKnown = false;
        private double _getMaxCompressionGainValue;
        private bool _getInputStageGainKnown = false;
        private double _getInputStageGainValue;
        private bool _getInputStageGainWithoutMicrophoneKnown = false;
        private double _getInputStageGainWithoutMicrophoneValue;
        /// <summary>
        /// These fields are written only as side effects of GetDigitalStageGain, so their getters
        /// must call it first; read directly they hold zero or stale values.
        /// </summary>
        private double _getOCLChannelGaindBValue;
        private double _getAnalysisFilterbankOutputChannelLeveldBValue;
        private double _getCompressionChannelLeveldBValue;
        private double _getCompressionChannelGaindBValue;
        private double _getAnalysisFilterbankOutputGaindBValue;
        private bool _getInputStageCalibrationGainKnown = false;
        private double _getInputStageCalibrationGainValue;
        /// <summary>
        /// This field is overwritten on every GetDirectionalCompensation call, so it holds the
        /// compensation of the last band asked for, not of this input point.
        /// </summary>
        private double _getDirectionalCompensationValue;
        private Roxo100MemoryModel _memoryModel;
        private int _frequency;
        private double _level;

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiates a new instance of the Roxo100InputPoint object.
        /// </summary>
        /// <param name="memoryModel">The parent memory model to which this input point models belongs.</param>
        /// <param name="inputFrequency">The frequency of the input point.</param>
        /// <param name="inputLevel">The level of the input point.</param>
        public Roxo100InputPointModel(Roxo100MemoryModel memoryModel, int inputFrequency, double inputLevel)
        {
            //Verify that the specified input frequency is a supported frequency
            if (!Enum.IsDefined(typeof(FrequencyStep), inputFrequency))
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, 
                    "Unsupported frequency specified [{0}].", inputFrequency.ToString(CultureInfo.InvariantCulture)));

            // The memory model is stored without a null check; every gain method goes through it
            // and its RootModel, so a null here fails only on first use.
            _memoryModel = memoryModel;
            _frequency = inputFrequency;
            _level = inputLevel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the memory model to which this input point model belongs.
        /// </summary>
        public Roxo100MemoryModel MemoryModel
        {
            get
            {
                return _memoryModel;
            }
        }

        /// <summary>
        /// Gets the frequency of the input point.
        /// </summary>
        public int Frequency
        {
            get
            {
                return _frequency;
            }
        }

        /// <summary>
        /// Gets the level of the input point.
        /// </summary>
        public double Level
        {
            get
            {
                return _level;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the output of the input stage of the signal path. This output is the gain of the preamp, 
        /// switch, and analog filter in dBV. This output is not dependent upon the input point (Level, 
        /// Frequency) used.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns>A double value.</returns>
        public virtual double GetSystemInputToLevelDetectForChannel(int channelIndex)
        {
            // The analysis gain is the complex sum of the band filter taps of every DSP band in
            // the input point's channel, so adjacent bands add with phase and can partly cancel.
            Complex analysisFilterbankGain = GetAnalysisFilterbankChannelGain();

            double filterbankGain = analysisFilterbankGain.Magnitude();
            double FilterbankGain_dB = AudiologicalNumber.ConvertLinearToLogarithmic(filterbankGain);
            // A filter sum of exactly zero gives negative infinity in dB, which would poison the
            // addition below; a very large finite negative level keeps the result usable in
            // comparisons.
            if (double.NegativeInfinity == FilterbankGain_dB)
            {
                FilterbankGain_dB = -320000; // use huge negative value instead.
            }

            // The channelIndex argument is never read; the channel always comes from this input
            // point's frequency.
            double sysGain = GetInputStageGain();
            double sysToLevelDetGain = sysGain + FilterbankGain_dB;
            return sysToLevelDetGain;
        }

        /// <summary>
        /// Gets the output level in the model of a specific channel of the analysis filter bank for the input
        /// point being evaluated.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetAnalysisFilterbankOutputChannelLevel()
        {
            // The digital stage pass fills every cached level and gain field as it runs, so its
            // return value is ignored here and only the side effect is needed.
            GetDigitalStageGain();
            return _getAnalysisFilterbankOutputChannelLeveldBValue;
        }


        /// <summary>
        /// Gets the analysis filterbank output gain of a channel for the input point being evaluated.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetAnalysisFilterbankOutputGain()
        {
            GetDigitalStageGain();
            return _getAnalysisFilterbankOutputGaindBValue;
        }

        /// <summary>
        /// Gets the post compression level in the model of a specific channel for the input point being
        /// evaluated.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetCompressionLevel()
        {
            GetDigitalStageGain();
            return _getCompressionChannelLeveldBValue;
        }

        /// <summary>
        /// Gets the compression gain in the model of a specific channel for the input point being evaluated.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetCompressionGain()
        {
            GetDigitalStageGain();
            return _getCompressionChannelGaindBValue;
        }

        /// <summary>
        /// Gets the adjusted compression gain in the model for the OCL channel for the input point being
        /// evaluated.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetOCLChannelGain()
        {
            GetDigitalStageGain();
            return _getOCLChannelGaindBValue;
        }

        /// <summary>
        /// Gets the output saturation gain of the model for the input point being evaluated.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetOutputSaturationGainFromdBSPL()
        {
            double inputStageGain = GetInputStageGain();
            double digitalStageGain = GetDigitalStageGain();
            // The analog level is the tone level at the DSP output; the frequency model needs it
            // because output saturation depends on level. For example, 60 dB SPL plus 20 dB input
            // gain plus 15 dB digital gain gives 95.
            double analogLevel = this._level + inputStageGain + digitalStageGain;

            double value = MemoryModel.RootModel.GetParamIndependentFrequencyModel(_frequency).
                GetOutputSaturationGain(analogLevel);

            return value;
        }

        /// <summary>
        /// Gets the output stage gain of the model for the input point being evaluted.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetOutputStageGainFromdBSPL()
        {
            double inputStageGain = GetInputStageGain();
            double digitalStageGain = GetDigitalStageGain();
            double analogLevel = this._level + inputStageGain + digitalStageGain;

            double value = MemoryModel.RootModel.GetParamIndependentFrequencyModel(_frequency).
                GetOutputStageGain(analogLevel);

            return value;
        }
        /// <summary>
        /// Gets the IGS value for this input point.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetIGS()
        {
            // The IGS is computed once per input point, at the DSP band that holds this frequency,
            // and is reused after that.
            if (!_getIGSKnown)
            {
                int dspBandIndex = Roxo100ModelMath.GetBandFromFrequency(_frequency);
                 _getIGSValue = GetInsertionGainSmoothing(dspBandIndex);

                _getIGSKnown = true;
            }
            return _getIGSValue;
        }

        /// <summary>
        /// Gets the maximum compression gain of the model for the band of the input point under evaluation.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetMaxCompressionGain()
        {
            if (!_getMaxCompressionGainKnown)
            {
                int dspBandIndex = Roxo100ModelMath.GetBandFromFrequency(_frequency);
                // The maximum compression gain is a per-channel parameter, so the band is first
                // mapped to its compression channel.
                int compressionChannelIndex = _memoryModel.BandChannelIndex[dspBandIndex];
                _getMaxCompressionGainValue = MemoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                    ParamIdentifier.CompMaxGain, compressionChannelIndex);
                _getMaxCompressionGainKnown = true;
            }
            return _getMaxCompressionGainValue;
        }
             

        /// <summary>
        /// Gets the output of the electrical acoustic model for the input point under evaluation as an output
        /// level to coupler (digital Level (dB SPL) + input stage gain (dB) + digital stage gain (dB) + output
        /// stage gain (dB)).
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetSystemOutput()
        {
            double inputStageGain = GetInputStageGain();
            double digitalStageGain = GetDigitalStageGain();
            double analogLevel = this._level + inputStageGain + digitalStageGain;
            
            double value = MemoryModel.RootModel.GetParamIndependentFrequencyModel(_frequency).
                GetOutputStageGain(analogLevel);

            // The system output adds the output stage gain back onto the analog level, which gives
            // an absolute output level rather than a gain.
            double output = analogLevel + value;

            return output;
        }

        /// <summary>
        /// Gets the gain of the electrical acoustics model for the input point under evaluation.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetElectricalGain()
        {
            // The electrical path leaves out the microphone on input and the receiver on output,
            // so the result is an electrical level instead of an acoustic one.
            double inputStageGain = GetInputStageGainWithoutMicrophone();
            double digitalStageGain = GetDigitalStageGain();

            double value = MemoryModel.RootModel.GetParamIndependentFrequencyModel(_frequency).
                GetOutputStageGainWithoutReceiver(_level + inputStageGain + digitalStageGain);

            double electricalGain = _level + inputStageGain + digitalStageGain + value;

            return electricalGain;
        }

        /// <summary>
        /// Gets the output of the input stage of the signal path (preamp gain + preamp switch losses + 
        /// microphone sensitivity). This output is dependent upon the input point used.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetInputStageGain()
        {
            if (!_getInputStageGainKnown)
            {
                //Get variable pre-amp gains
                double preampGain = this._memoryModel.RootModel.ModelData.GetValue(ModelDataComponent.PreAmpGainPerFrequency, this.Frequency); //180098-002
                double preampSwitchGain = this._memoryModel.RootModel.ModelData.GetValue(ModelDataComponent.PreAmpSwitchInsertionLossPerFrequency);
                double fittingPreampGain = _memoryModel.GetPreampGain();

                // In electrical-input mode the configured electrical input level takes the place
                // of microphone sensitivity and calibration, so the two modes cache different
                // stage gains.
                if (MemoryModel.RootModel._modelCalculationType == ModelCalculationType.ElectricalInputLevel)
                {
                    _getInputStageGainValue = MemoryModel.RootModel._electricalInputLevel + fittingPreampGain + preampGain + preampSwitchGain;
                }
                else
                {
                    // The calibration gain is always taken at 1000 Hz and cached, so it is the
                    // same for every frequency within one input point.
                    double InputStageCalibrationGain = GetInputStageCalibrationGain();
                    double microphoneSensitivity = MemoryModel.RootModel.GetParamIndependentFrequencyModel(_frequency).
                        GetCalculatedMicrophoneSensitivity();

                    _getInputStageGainValue = microphoneSensitivity + fittingPreampGain + preampGain + preampSwitchGain
                        + InputStageCalibrationGain;

                }
                // The gain is cached for the life of this input point; later changes to preamp
                // data or calculation mode are not picked up until a new input point model is
                // created.
                _getInputStageGainKnown = true;
            }

            return _getInputStageGainValue;
        }

        /// <summary>
        /// Gets the output of the input stage of the signal path. This output is dependent upon the input 
        /// point used.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetInputStageGainWithoutMicrophone()
        {
            if (!_getInputStageGainWithoutMicrophoneKnown)
            {
                //Get variable pre-amp gains
                double preampGain = this._memoryModel.RootModel.ModelData.GetValue(ModelDataComponent.PreAmpGainPerFrequency, this.Frequency); //180098-002
                double preampSwitchGain = this._memoryModel.RootModel.ModelData.GetValue(ModelDataComponent.PreAmpSwitchInsertionLossPerFrequency);
                double fittingPreampGain = _memoryModel.GetPreampGain();

                _getInputStageGainWithoutMicrophoneValue = fittingPreampGain + preampGain + preampSwitchGain;

                // This call also overwrites the cached full input stage gain with the
                // microphone-free value and marks it known. A later GetInputStageGain on the same
                // instance then returns the value without the microphone.
                _getInputStageGainValue = _getInputStageGainWithoutMicrophoneValue;
                _getInputStageGainKnown = true;
                _getInputStageGainWithoutMicrophoneKnown = true;
            }

            return _getInputStageGainWithoutMicrophoneValue;
        }

        /// <summary>
        /// Gets the output of the receiver when the digital level is 120 dBFS. This output (dB SPL model analog 
        /// to coupler) is not dependent upon the input point (Level, Frequency) used.
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetDigitalStageOutputLevel()
        {
            // The default path includes earhook offsets.
            return this.GetDigitalStageOutputLevel(true);// Default case will read from registers.
        }

        /// <summary>
        /// Gets the output of the receiver when the digital level is 120 dBFS. This output (dB SPL model 
        /// analog to coupler) is not dependent upon the input point (Level, Frequency) used.
        /// </summary>
        /// <param name="bIncludeEarhookOffsets">true to include earhook gain offsets; otherwise, false.</param>
        /// <returns>A double value.</returns>
        public virtual double GetDigitalStageOutputLevel(bool bIncludeEarhookOffsets)
        {
            double receiverSensitivity = MemoryModel.RootModel.GetParamIndependentFrequencyModel(_frequency).
                GetCalculatedReceiverSensitivity(bIncludeEarhookOffsets);
            double digitalOutputOffset = MemoryModel.RootModel.ModelData.GetValue(ModelDataComponent.DigitalOutputOffset);

            return (digitalOutputOffset + receiverSensitivity);
        }

        /// <summary>
        /// Gets total output of the DSP at the input point being evaluated. 
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetDigitalStageGain()
        {
            Roxo100ModelCalculation rootModelCalc = _memoryModel.RootModel;
            int numberOfDspBands = rootModelCalc.NumberOfDspBands;
            int numOfChannels = rootModelCalc.NumberOfChannels;
            int bandStart, channelIndex, channelHiBandIndex, channelLoBandIndex;
            double[] arrCFiltersCharacteristics;

            // The signal to the digital section comes in at 'mode level' for this input point.
            int inputFrequency = Frequency;
            int dspBandIndexForInputPoint = Roxo100ModelMath.GetBandFromFrequency(inputFrequency);
            int compCIIndexForInputPoint = _memoryModel.BandChannelIndex[dspBandIndexForInputPoint];
            // Only channels within three of the input point's channel are evaluated, clamped to
            // the valid range. For example, with channel 1 of 16 this gives channels 0 to 4;
            // arrays outside that range stay at zero or null.
            int channelIdxLo = Math.Max(compCIIndexForInputPoint - 3, 0);
            int channelIdxHi = Math.Min(compCIIndexForInputPoint + 3, numOfChannels - 1);
            int dspBandIdxLoBandStartChannelLo = _memoryModel.GetChannelModel(channelIdxLo).LowestDspBandIndexInAugmentedChannel;
            int dspBandIdxHighBandEndChannelHi = _memoryModel.GetChannelModel(channelIdxHi).HighestDspBandIndexInAugmentedChannel;

            // The input level is turned into a linear amplitude so that it can scale the complex
            // band filter responses below.
            double dInpntLevel = AudiologicalNumber.ConvertLogarithmicToLinear(_level + GetInputStageGain());
            double[] arrFlterbankMatchFilter = rootModelCalc.GetVector(ModelDataComponent.FilterbankMatchedFilterDSP, Frequency);

            Complex[] arrFlterbankDspComplexCoefficient = new Complex[numberOfDspBands];
            Complex[] arrFlterbankCoefficientMagComplex = new Complex[numberOfDspBands];
            // Only bands covered by the augmented span of the edge channels are filled; a band
            // outside that span is a null Complex entry, and a channel whose band range reaches
            // past it would fail.
            for (bandStart = dspBandIdxLoBandStartChannelLo; bandStart <= dspBandIdxHighBandEndChannelHi; bandStart++)
            {
                arrFlterbankDspComplexCoefficient[bandStart] = GetBandFilter(bandStart, (FrequencyStep)Frequency);
                arrFlterbankCoefficientMagComplex[bandStart] = new Complex(dInpntLevel, 0) *
                    arrFlterbankDspComplexCoefficient[bandStart];
            }

            double[] arrFilterbankAnalGaines = new double[numOfChannels];
            for (channelIndex = channelIdxLo; channelIndex <= channelIdxHi; channelIndex++)
            {
                arrCFiltersCharacteristics = rootModelCalc.GetVector(ModelDataComponent.CompCFilterCharacteristics, channelIndex);
                // Element 0 is the first band of the channel and element 1 the last; the names are
                // swapped relative to the loop bounds, but the loop uses them in that order.
                channelHiBandIndex = (int)arrCFiltersCharacteristics[0];
                channelLoBandIndex = (int)arrCFiltersCharacteristics[1];

                Complex cnStageSumCh = new Complex(0);
                for (bandStart = channelHiBandIndex; bandStart <= channelLoBandIndex; bandStart++)
                {
                    // Each band's complex value is squared before summing, so 10·log10 of the
                    // magnitude gives the channel power in dB.
                    cnStageSumCh += arrFlterbankCoefficientMagComplex[bandStart] * arrFlterbankCoefficientMagComplex[bandStart];
                }

                // An empty or fully cancelled sum gives log10(0), which is negative infinity;
                // nothing here clamps it.
                arrFilterbankAnalGaines[channelIndex] = (10 * Math.Log10(cnStageSumCh.Magnitude()));
            }
            this._getAnalysisFilterbankOutputChannelLeveldBValue = arrFilterbankAnalGaines[compCIIndexForInputPoint];
            // The analysis output gain is the channel level minus the level that entered the
            // digital stage.
            this._getAnalysisFilterbankOutputGaindBValue = arrFilterbankAnalGaines[compCIIndexForInputPoint] - (_level + GetInputStageGain());

            double[] arrCmpstGains = new double[numOfChannels];
            //   Compression fns will be called twice. Once to obtain Comp Gain and Adj Comp Gain separately
            //   and then again to multiply them as a scalar to each signal. If an issue with overflow is 
            //   suspected then should redesign this to use arrays for different gain sets.
            for (channelIndex = channelIdxLo; channelIndex <= channelIdxHi; channelIndex++)
            {
                arrCmpstGains[channelIndex] = GetChannelCompressionGainWithVC(arrFilterbankAnalGaines[channelIndex], channelIndex);
            }
            this._getCompressionChannelGaindBValue = arrCmpstGains[compCIIndexForInputPoint];
            // The stored compression "level" is the channel gain plus the tone level; it does not
            // include the input stage gain.
            this._getCompressionChannelLeveldBValue = this._getCompressionChannelGaindBValue + _level;

            double dblEqGain, dblInsertionGainSmoothing, dblDirectionalComperstationGain;
            double[] arrSumNormalFis = new double[numberOfDspBands];
            double[] arrCompCoeficient = new double[numberOfDspBands];

            for (bandStart = dspBandIdxLoBandStartChannelLo; bandStart <= dspBandIdxHighBandEndChannelHi; bandStart++)
            {
                dblEqGain = GetEqualizationGain(bandStart);
                dblInsertionGainSmoothing = GetInsertionGainSmoothing(bandStart); //ROXO-249
                dblDirectionalComperstationGain = GetDirectionalCompensation(bandStart);
                arrSumNormalFis[bandStart] = dblEqGain + dblInsertionGainSmoothing + dblDirectionalComperstationGain;
            }

            bool isDirectional = IsDirectional();
            // This initial value is only a placeholder; it is replaced per band whenever the
            // device is directional.
            double dblMaxFullOnGain = double.MinValue;

            double[] arrDirGains = new double[numberOfDspBands];
            double[] arrDirGainsLinear = new double[numberOfDspBands];
            for (bandStart = dspBandIdxLoBandStartChannelLo; bandStart <= dspBandIdxHighBandEndChannelHi; bandStart++)
            {
                if (isDirectional)
                {
                    dblMaxFullOnGain = GetMaxDirectionalFullOnGain(bandStart);

                    // The directional gain only cuts, never boosts: it is the amount by which the
                    // input point's compression gain plus this band's EQ, IGS and compensation
                    // goes over the full-on gain cap. For example, a cap of 30 against a total of
                    // 35 gives -5 dB.
                    arrDirGains[bandStart] = Math.Min(dblMaxFullOnGain - (arrCmpstGains[compCIIndexForInputPoint] + arrSumNormalFis[bandStart]), 0);
                }
                else
                {
                    arrDirGains[bandStart] = 0;
                }
                arrDirGainsLinear[bandStart] = AudiologicalNumber.ConvertLogarithmicToLinear(arrDirGains[bandStart]);
            }

            double[] arrAnalGain = new double[numberOfDspBands];
            Complex[] arrcmplxAnlCoeficient = new Complex[numberOfDspBands];
            for (bandStart = dspBandIdxLoBandStartChannelLo; bandStart <= dspBandIdxHighBandEndChannelHi; bandStart++)
            {
                arrAnalGain[bandStart] = AudiologicalNumber.ConvertLogarithmicToLinear(arrSumNormalFis[bandStart] + arrDirGains[bandStart]);
                arrcmplxAnlCoeficient[bandStart] = arrFlterbankCoefficientMagComplex[bandStart] * new Complex(arrAnalGain[bandStart], 0);
            }

            Complex[] arrSnthStage = new Complex[numOfChannels];

            double[] logSynthesisGains = new double[numOfChannels];
            for (channelIndex = channelIdxLo; channelIndex <= channelIdxHi; channelIndex++)
            {
                arrCFiltersCharacteristics = rootModelCalc.GetVector(ModelDataComponent.CompCFilterCharacteristics, channelIndex);
                channelHiBandIndex = (int)arrCFiltersCharacteristics[0];
                channelLoBandIndex = (int)arrCFiltersCharacteristics[1];

                arrSnthStage[channelIndex] = new Complex(0);
                for (bandStart = channelHiBandIndex; bandStart <= channelLoBandIndex; bandStart++)
                {
                    arrSnthStage[channelIndex] = arrSnthStage[channelIndex] + arrcmplxAnlCoeficient[bandStart] * arrcmplxAnlCoeficient[bandStart];
                }

                // The synthesis level is measured after per-band EQ and directional gain but
                // before compression, which is added in the next loop.
                logSynthesisGains[channelIndex] = (10 * Math.Log10(arrSnthStage[channelIndex].Magnitude()));
            }

            double channelMPO, compressionChannelGain;
            double[] arrOCLAddjuctGains = new double[numOfChannels];
            double[] arrOCLAddjuctGainsLin = new double[numOfChannels];
            for (channelIndex = channelIdxLo; channelIndex <= channelIdxHi; channelIndex++)
            {
                channelMPO = _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType, ParamIdentifier.ChModelMPO, channelIndex);
                compressionChannelGain = logSynthesisGains[channelIndex] + arrCmpstGains[channelIndex];

                // The output limiter pulls a channel back to its MPO. For example, 5 dB of
                // synthesis plus 40 dB of compression against an MPO of 42 gives -3 dB; at or
                // below the MPO the gain is 0 dB.
                if (compressionChannelGain > channelMPO)
                {
                    arrOCLAddjuctGains[channelIndex] = -1 * compressionChannelGain + channelMPO;
                }
                else
                {
                    arrOCLAddjuctGains[channelIndex] = 0;
                }
            }
            this._getOCLChannelGaindBValue = arrOCLAddjuctGains[compCIIndexForInputPoint];

            double[] arrOCLAddjuctGainsLinear = new double[numberOfDspBands];
            for (bandStart = dspBandIdxLoBandStartChannelLo; bandStart <= dspBandIdxHighBandEndChannelHi; bandStart++)
            {
                // Loop for dsp bands for each channel
                channelIndex = _memoryModel.BandChannelIndex[bandStart];
                arrOCLAddjuctGainsLinear[bandStart] = AudiologicalNumber.ConvertLogarithmicToLinear(arrCmpstGains[channelIndex] +
                    arrOCLAddjuctGains[channelIndex]);
            }

            // Outputs are Dsp Band adjusted - Ocl adjusted - Analog Gain  
            dspBandIdxLoBandStartChannelLo = Math.Max(dspBandIndexForInputPoint - 1, 0);
            dspBandIdxHighBandEndChannelHi = Math.Min(dspBandIndexForInputPoint + 1, numberOfDspBands - 1);
            Complex cnDigitalGain = new Complex(0, 0);
            for (bandStart = dspBandIdxLoBandStartChannelLo; bandStart <= dspBandIdxHighBandEndChannelHi; bandStart++)
            {
                // The channel index computed here is not used in the sum below.
                channelIndex = _memoryModel.GetChannelIndex(bandStart);
                // Band responses are summed as complex values before taking the magnitude, so the
                // phase between the neighbouring bands affects the final digital gain.
                cnDigitalGain = cnDigitalGain + arrFlterbankDspComplexCoefficient[bandStart] * new Complex(arrAnalGain[bandStart], 0) * new Complex(arrOCLAddjuctGainsLinear[bandStart], 0);
            }

            return AudiologicalNumber.ConvertLinearToLogarithmic(cnDigitalGain.Magnitude());
        }

        /// <summary>
        /// Gets the difference returned by the FIR filter when the DSP received a 120 dB(FS) tone for the
        /// channel of the input point being evaluated.
        /// </summary>
        /// <returns>A complex value.</returns>
        private Complex GetAnalysisFilterbankChannelGain()
        {
            // Unlike GetDigitalStageGain, this adds the raw complex taps without squaring them,
            // which gives an amplitude response of the channel rather than a power.
            Complex sum = new Complex(0);
            Roxo100MemoryModel memoryModel = MemoryModel;
            Roxo100ModelCalculation rootModel = memoryModel.RootModel;
            int numBands = memoryModel.RootModel.NumberOfDspBands;
            int nBand = Roxo100ModelMath.GetBandFromFrequency(_frequency);
            int nIndex = _memoryModel.BandChannelIndex[nBand];
            double[] arrChHiLo = rootModel.GetVector(ModelDataComponent.CompCFilterCharacteristics, nIndex);
            int nBandStart = (int)arrChHiLo[0];
            int nBandEnd = (int)arrChHiLo[1];

            for (int i = nBandStart; i <= nBandEnd; i++)
            {
                Complex cn = GetBandFilter(i, (FrequencyStep)_frequency);
                sum = cn + sum;
            }
            return sum;
        }

        protected virtual Complex GetBandFilter(int dspBandIndex, FrequencyStep frequencyStep)
        {
            int nZeroLocation = 0;
            int nTaps = 97;
            double[] drFTaps = Roxo100ModelCalculation._dfBandFltrRl;
            double[] drFTapsIm = Roxo100ModelCalculation._dfBandFltrIm;

            if (frequencyStep == FrequencyStep.F125hz)
            {
                // The tap picked is the filter centre, 48, moved by a frequency offset and by 20
                // taps for each band. For example, 125 Hz in band 0 gives 53 and in band 3 gives
                // -7, which is then clamped to 0.
                nZeroLocation = (nTaps - 1) / 2 + 5 - 20 * dspBandIndex;
            }
            else if (frequencyStep == FrequencyStep.F250hz)
            {
                nZeroLocation = (nTaps - 1) / 2 + 10 - 20 * dspBandIndex;
            }
            else if (frequencyStep == FrequencyStep.F750hz)
            {
                nZeroLocation = (nTaps - 1) / 2 + 30 - 20 * dspBandIndex;
            }
            else
            {
                // For other supported frequencies, the offset grows by 4 taps for every 100 Hz
                // above 100 Hz. For example, 1000 Hz in band 2 gives 48+4-40+36=48.
                nZeroLocation = (nTaps - 1) / 2 + 4 - 20 * dspBandIndex + ((int)frequencyStep / 100 - 1) * 4;
            }

            // Clamping keeps the index inside the 97-tap tables, so bands far from the tone read
            // the edge tap instead of going out of range.
            if (nZeroLocation > nTaps - 1)
            {
                nZeroLocation = nTaps - 1;
            }
            else if (nZeroLocation < 0)
            {
                nZeroLocation = 0;
            }
            return new Complex(drFTaps[nZeroLocation], drFTapsIm[nZeroLocation]);
        }

        /// <summary>
        /// Gets the Compression Gain value for the specified channel and input level with the Volume Control setting.
        /// </summary>
        /// <param name="inputChannelLeveldB">The channel level.</param>
        /// <param name="channelIndex">The 0-based channel index value.</param>
        public virtual double GetChannelCompressionGainWithVC(double inputChannelLeveldB, int channelIndex)
        {
            double maxChannelGain = _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                ParamIdentifier.CompMaxGain, channelIndex);

            // ROXO-566 R11, ROXO-748 R30 Fix
            // Ignore clipping -- if dBspl > 160, it is a clear case that the linear device will clip the input.
            if (this._level > 160)
            {
                return maxChannelGain; // i.e. no more than the Comp Max Gain value.
            }

            double compGain;
            // The volume control lookup value and the external offset are both added after the
            // compression curve and before the maximum gain limit.
            double vcGain = _memoryModel.CalcGetVolumeControlValue() + _memoryModel.FakeVCOffset;

            double fThreshold = _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                ParamIdentifier.CompLowThreshold, channelIndex);
            double fIntvlThreshold = _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                ParamIdentifier.CompIntvlThresh, channelIndex);
            double fUpperThreshold = _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                ParamIdentifier.CompUpperThreshold, channelIndex);

            if (inputChannelLeveldB < fThreshold)
            {
                double fIntvlGainAtkThr = _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                    ParamIdentifier.CompIntvlGain, channelIndex);
                // Below the lower threshold the ratio is fixed at 1:1, so the slope is zero and
                // the gain stays at the interval gain. This is linear operation, not expansion.
                double fAppliedExpCmpRatio = 1.0;
                double fGaindBabvIntvlThreshold = 1.0 / fAppliedExpCmpRatio - 1.0;

                compGain = fIntvlGainAtkThr + (fGaindBabvIntvlThreshold * (inputChannelLeveldB - fThreshold));
            }
            else if (inputChannelLeveldB >= fIntvlThreshold)
            {
                double fGainAtkUpThr = _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                    ParamIdentifier.CompUpperGain, channelIndex);
                double fAppliedCompRatio = _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                    ParamIdentifier.CompUpperRatio, channelIndex);
                // The slope in dB gain per dB of input is 1/ratio - 1. For example, a ratio of 2
                // gives -0.5, so 10 dB above the threshold loses 5 dB of gain. A ratio of 0 makes
                // the slope infinite.
                double fGaindBabvUpperThreshold = 1.0 / fAppliedCompRatio - 1.0;

                compGain = fGainAtkUpThr + (fGaindBabvUpperThreshold * (inputChannelLeveldB - fIntvlThreshold));
            }
            else
            {
                double fGainAtkLowThr = _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                    ParamIdentifier.CompIntvlGain, channelIndex);
                double fAppliedIntvlCmpRatio = _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                    ParamIdentifier.CompIntvlRatio, channelIndex);
                double fGaindBabvIntvlThreshold = 1.0 / fAppliedIntvlCmpRatio - 1.0;

                compGain = fGainAtkLowThr + (fGaindBabvIntvlThreshold * (inputChannelLeveldB - fThreshold));
            }

            // The maximum channel gain caps the sum after the volume control is applied, so a
            // volume increase cannot push the gain past it.
            return Math.Min(compGain + vcGain, maxChannelGain); 
        }

        /// <summary>
        /// Gets the EQ gain of the model for a DSP band at the input point being evaluated. 
        /// </summary>
        /// <param name="dspBandIndex">The 0-based DSP band index.</param>
        /// <returns>A double value.</returns>
        public virtual double GetEqualizationGain(int dspBandIndex)
        {
            // ROXO-566
            // Ignore clipping if dBspl > 160 because no equalization gain madness can save us
            if (_level > 160.0)
                return 0.0;

            return _memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType, ParamIdentifier.EqualizationBandGain, 
                dspBandIndex);
        }

        /// <summary>
        /// Gets the output of the digital stage of the signal path minus the output of the input stage; the
        /// difference is the output of the output stage (receiver at mode level for the input point being 
        /// evaluated and the receiver linearity effect).
        /// </summary>
        /// <returns>A double value.</returns>
        public virtual double GetDigitalStageOutputToSystemOutput()
        {
            double inputStageGain = GetInputStageGain();
            double digitalStageGain = GetDigitalStageGain();

            double outputStageGain = MemoryModel.RootModel.GetParamIndependentFrequencyModel(_frequency).
                GetOutputStageGain(this._level + inputStageGain + digitalStageGain);

            return outputStageGain;
        }

        /// <summary>
        /// Retrieves the software model's version of IGS value for the specified inputFrequency.
        /// </summary>
        /// <returns>The Insertion Gain Smoothing value as a floating point number.</returns>
        public double GetInsertionGainSmoothing(int dspBandIndex)
        {
            // Response shaping exists only from this firmware definition version on; below it, or
            // with no memory ID, the IGS is 0 dB.
            if (_memoryModel.RootModel.Instrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.FWDefVersionOrela_1_5_0) >= 0) //ROXO-249
            {
                if (_memoryModel.ParamResponseShapingMemoryID != null)
                {
                    return (double)_memoryModel.ParamValues.GetParamValue(_memoryModel.ParamResponseShapingMemoryID.Value,
                        ParamIdentifier.IGS, dspBandIndex);
                }
            }

            return 0.0;
        }


        // ROXO-982
        /// <summary>
        /// Retrieves the Max Full On Gain.
        /// </summary>
        /// <returns>double - the Max Full On Gain</returns>
        public double GetMaxDirectionalFullOnGain(int dspBandIndex)
        {

            if (_memoryModel.RootModel.Instrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.FWDefVersionOrela_1_5_0) >= 0) //ROXO-249
            {
                if (_memoryModel.ParamDirFullOnGainSettingsMemoryID != null)
                {
                    return (double)_memoryModel.ParamValues.GetParamValue(_memoryModel.ParamDirFullOnGainSettingsMemoryID.Value,
                        ParamIdentifier.DirectionalFullOnGain, dspBandIndex);
                }
            }

            // Without directional full-on settings, 100 dB serves as a cap high enough that the
            // directional gain is always 0 dB.
            return 100;
        }

        /// <summary>
        /// Gets the gain from the Offset damper to the Microphone cartridge output terminal in the model for the input point being evaluated.
        /// </summary>
        /// <returns>The input stage calibration gain.</returns>
        public virtual double GetInputStageCalibrationGain()
        {
            if (!_getInputStageCalibrationGainKnown)
            {
                //Get variable pre-amp gains
                double preampGain = this._memoryModel.RootModel.ModelData.GetValue(ModelDataComponent.PreAmpGainPerFrequency, 1000); //180098-003
                double preampSwitchGain = this._memoryModel.RootModel.ModelData.GetValue(ModelDataComponent.PreAmpSwitchInsertionLossPerFrequency);
                double fittingPreampGain = _memoryModel.GetPreampGain();
                double microphoneSensitivity = MemoryModel.RootModel.GetParamIndependentFrequencyModel(1000).
                    GetCalculatedMicrophoneSensitivity(); //180098-003

                // The calibration gain maps the 1000 Hz input chain to -110 dB overall. For
                // example, a sensitivity of -40 with gains of 18, 10 and -1 gives -110-(-13) =
                // -97.
                _getInputStageCalibrationGainValue = -110 - (microphoneSensitivity + fittingPreampGain + preampGain + preampSwitchGain);

                _getInputStageCalibrationGainKnown = true;
            }

            return _getInputStageCalibrationGainValue;
        }

        /// <summary>
        /// Indicates if the device is directional for the specific input point model.
        /// </summary>
        /// <returns>True if directional; otherwise false</returns>
        private bool IsDirectional()
        {
            // Additional checking added based on ETHUB-120 Defect.
            //Updated now according to Bug 1407
            bool blnEnabled = _memoryModel.RootModel.Instrument.IsFeatureEnabled(EngineeringInstrumentFeature.MicManager);
            int directionalFlag = (int)_memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                    ParamIdentifier.IsDirectional, 0);
            bool blnIsDirectional = directionalFlag == 1;
            // This reports directional only when the mic manager feature is off; with it on,
            // directional handling here is turned off.
            return (!blnEnabled && blnIsDirectional);
        }

        /// <summary>
        /// Gets the Directional Gain Compensation value for the channel that contains the band.
        /// </summary>
        /// <param name="dspBandIndex">Indicates the band that will be used to calculate the Directional value.</param> 
        public virtual double GetDirectionalCompensation(int dspBandIndex)
        {
            if (this._level > 160)
            {
                return 0;
            }

            // The wind parameter may not exist on a device; a missing wrapper counts as inactive
            // rather than throwing an error.
            ParameterWrapper pair1 = ParameterWrapper.Create(_memoryModel.ParamValues, _memoryModel.MemoryType, ParamIdentifier.VBDirWindActive, 0);
           
            int VBDirActive1NoActive0 = pair1 != null ? (int)pair1.Value : 0;
            
            int lowFrequencyFlag = (int)_memoryModel.ParamValues.GetParamValue(_memoryModel.MemoryType,
                    ParamIdentifier.ROXO_DirLowFreqRollOffIsOn, 0);
            bool b1VBDirActive = VBDirActive1NoActive0 == 1;

            if (IsDirectional() && b1VBDirActive)
            {
                switch (lowFrequencyFlag)
                {
                    case 0:
                        _getDirectionalCompensationValue = _memoryModel.RootModel.ModelData.GetValue(ModelDataComponent.WindCompensationLow, dspBandIndex);
                        break;
                    case 1:
                        _getDirectionalCompensationValue = _memoryModel.RootModel.ModelData.GetValue(ModelDataComponent.WindCompensationHigh, dspBandIndex);
                        break;
                    default:
                        // A roll-off flag other than 0 or 1 is rejected here, but only while
                        // directional and wind are both active; otherwise the flag is never
                        // checked.
                        throw new EngineeringException("Directionality Low Frequency Roll Off Flag was not a valid Flag value '0 or 1' and was not evaluated.");
                }
            }
            else
            {
                _getDirectionalCompensationValue = 0;
            }

            return _getDirectionalCompensationValue;
        }

        /// <summary>
        /// Gets the linear output gain for a specific frequency and level model of an instrument. Saturation is not 
        /// taken into account when calculating the output.
        /// </summary>
        public virtual double GetSystemAnalogGainWithoutSaturation()
        {
            return GetSystemAnalogGainWithoutSaturation(true);// Default case will read from registers/params.
        }

        /// <summary>
        /// Gets the linear output gain for a specific frequency and level model of an instrument. Saturation is not 
        /// taken into account when calculating the output.
        /// </summary>
        /// <param name="includeEarhookOffsets">Determine whether to include earhook offsets while calculating.</param>
        public virtual double GetSystemAnalogGainWithoutSaturation(bool includeEarhookOffsets)
        {
            double inputStageGain = GetInputStageGain();

            // Only the input stage gain is passed as the level, so the digital stage is left out
            // and the tone level is not used.
            double outputStageGain = MemoryModel.RootModel.GetParamIndependentFrequencyModel(this.Frequency).
                GetOutputStageGain(inputStageGain, includeEarhookOffsets);

            return (inputStageGain + outputStageGain); 
        }


        /// <summary>
        /// Returns the sum of the input and output stage gains per frequency.
        /// </summary>
        /// <returns>A delta.</returns>
        public virtual double GetSystemAnalogGainPerFrequency()
        {
            double inputStageGain = GetInputStageGain();

            double value = MemoryModel.RootModel.GetParamIndependentFrequencyModel(_frequency).
                GetOutputStageGain(inputStageGain);
            double systemOutput = value + inputStageGain;
            return systemOutput;
        }
        #endregion
    }
}
