/*
 * Models one channel of a spectrum that the memory model's crossover frequencies split into
 * adjacent channels, mapping the channel onto a run of fixed-width DSP bands and deriving gain and
 * output figures for it. The constructor computes the band limits from the crossover list and
 * stores them, so the band-index properties show the crossovers as they were at construction
 * unless a Calculate method is called again. Threshold, compression-limit and maximum-gain lookups
 * go through the memory model's parameter values or input-point models and are cached in
 * flag/value pairs on first use. Input-dependent gains are queried at the channel's geometric
 * center frequency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Engineering.Instrument.Roxo
{
    /// <summary>
    /// Roxo 100 Channel Model
    /// </summary>
    internal class Roxo100ChannelModel
    {
        /// <summary>
        /// Each flag/value pair caches one lookup. Nothing in this class clears a flag, so the
        /// first value read is kept for the life of the object even if the memory model's
        /// parameters change later.
        /// </summary>
        private bool _getExpansionThresholdPerInputToLevelKnown = false;
        private double _getExpansionThresholdPerInputToLevelValue = 0;
        
        private bool _getCompressionThresholdPerInputToLevelKnown = false;
        private double _getCompressionThresholdPerInputToLevelValue = 0;

        private bool _getMaxChannelOutputGainKnown = false;
        private double _getMaxChannelOutputGainValue = 0;

        private bool _getOutputCompressionLimitKnown = false;
        private double _getOutputCompressionLimitValue = 0;

        #region Private Properties
        private Roxo100MemoryModel _memoryModel;
        private int _channelIndex;
        /// <summary>
        /// Band indices count 500 Hz DSP bands from 0 upward. The augmented range widens the plain
        /// range by one band at each inner crossover, so neighbouring channels overlap there.
        /// </summary>
        private int _highestDspBandIndex;
        private int _highestDspBandIndexInAugmentedChannel;
        private int _lowestDspBandIndex;
        private int _lowestDspBandIndexInAugmentedChannel;
        private int _centerFrequency;

        private const int _SAMPLING_FREQUENCY_Hz = 16000;
        private const int _FFT_SIZE = 32;
        /// <summary>
        /// Integer arithmetic gives 16000 / 2 - 16000 / 32 / 2 = 8000 - 250 = 7750 Hz, half a band
        /// below the Nyquist frequency. This is the upper edge used for the last channel.
        /// </summary>
        private const int _MAX_FREQUENCY_Hz = _SAMPLING_FREQUENCY_Hz / 2 - _SAMPLING_FREQUENCY_Hz / _FFT_SIZE / 2;
        #endregion // Private Properties

        #region Public Constructors

        /// <summary>
        /// The memory model must already hold its crossover list and root model, because the band
        /// limits are computed here from them.
        /// </summary>
        public Roxo100ChannelModel(Roxo100MemoryModel memoryModel, int channelIndex)
        {
            this._memoryModel = memoryModel;
            this._channelIndex = channelIndex;
            // These calls must come after the two assignments above, since each reads
            // _channelIndex and _memoryModel. They fill the band-index fields as side effects.
            this.CalculateHighestDspBandIndex();
            this.CalculateLowestDspBandIndex();
            this.CalculateHighestDspBandIndexInAugmentedChannel();
            this.CalculateLowestDspBandIndexInAugmentedChannel();
            this._centerFrequency = Roxo100ModelMath.GetGeometricCenterFrequencyFromChannel(channelIndex);
        }
        #endregion // Public Constructors

        #region Public Properties
        /// <summary>
        /// The memory model associted with the channel
        /// </summary>
        public Roxo100MemoryModel MemoryModel
        {
            get
            {
                return this._memoryModel;
            }
        }

        /// <summary>
        /// The Channel index of the Roxo channel.
        /// </summary>
        public int ChannelIndex
        {
            get
            {
                return this._channelIndex;
            }
        }

        /// <summary>
        /// The Highest Dsp band index of the channel. This is the band index of the highest band of this channel.
        /// </summary>
        public int HighestDspBandIndex
        {
            get
            {
                return this._highestDspBandIndex;
            }
        }

        /// <summary>
        /// The Highest Dsp band index in Augmented channel of the channel.
        /// </summary>
        public int HighestDspBandIndexInAugmentedChannel
        {
            get
            {
                return this._highestDspBandIndexInAugmentedChannel;
            }
        }

        /// <summary>
        /// The Lowest DSP Band index of the channel
        /// </summary>
        public int LowestDspBandIndex
        {
            get
            {
                return this._lowestDspBandIndex;
            }
        }

        /// <summary>
        /// The Lowest Dsp band index in Augmented channel of the channel.
        /// </summary>
        public int LowestDspBandIndexInAugmentedChannel
        {
            get
            {
                return this._lowestDspBandIndexInAugmentedChannel;
            }
        }

        /// <summary>
        /// Geometric center frequency of the channel, calculated from the channel index.
        /// </summary>
        public int CenterFrequency
        {
            get
            {
                return this._centerFrequency;
            }
        }
        #endregion // Public Properties

        #region Public methods

        #region Utility methods

        /// <summary>
        /// Returns a constant 500 Hz, the width used for every band-index and band-count
        /// calculation in this class.
        /// </summary>
        public int CalculateBandBandwidth()
        {
            int bandBandwidth = 500;
            return bandBandwidth;
        }

        public int CalcChannelMinimumFrequency()
        {
            int cFreqMinChan;

            // Channel 0 has no crossover below it, so its lower edge is fixed at 100 Hz. Any other
            // channel starts at the crossover shared with the channel below,
            // CrossoverFrequencies[i - 1].
            if (_channelIndex == 0)
            {
                cFreqMinChan = 100;
            }
            else
            {
                cFreqMinChan = _memoryModel.CrossoverFrequencies[_channelIndex - 1];
            }
            return cFreqMinChan;
        }

        public int CalcChannelMaximumFrequency()
        {
            int cFreqMaxChan;

            // Every channel except the last ends at its own crossover. The last channel runs up to
            // 7750 Hz, so the crossover list needs NumberOfChannels - 1 entries.
            if (_channelIndex < _memoryModel.RootModel.NumberOfChannels - 1)
            {
                cFreqMaxChan = _memoryModel.CrossoverFrequencies[_channelIndex];
            }
            else
            {
                cFreqMaxChan = _MAX_FREQUENCY_Hz;
            }
            return cFreqMaxChan;
        }

        public int CalculateNumberOfBandsInChannel()
        {
            int numberOfBands;
            // The division is done in double so that a partial band counts. For example, channel 0
            // with a crossover at 1500 Hz gives (1500 - 100) / 500 = 2.8, and Math.Ceiling rounds
            // that up to 3 bands.
            Double cRes = (CalcChannelMaximumFrequency() - CalcChannelMinimumFrequency()) / (Double)CalculateBandBandwidth();
            numberOfBands = Convert.ToInt32(Math.Ceiling(cRes));

            return numberOfBands;
        }

        /// <summary>
        /// Calcualtes the highest band index of the channel
        /// </summary>
        /// <returns>Returns the band index of the highest band of this channel.</returns>
        public int CalculateHighestDspBandIndex()
        {
            if (_channelIndex < _memoryModel.RootModel.NumberOfChannels - 1)
            {
                // Integer division maps the crossover to the last band wholly below it. For a 1500
                // Hz crossover: (1500 - 250) / 500 = 2. For 1750 Hz: 1500 / 500 = 3.
                _highestDspBandIndex = ( _memoryModel.CrossoverFrequencies[_channelIndex] - CalculateBandBandwidth() / 2 ) / CalculateBandBandwidth();
            }
            else
            {
                // The last channel owns every band up to the top of the DSP band range.
                _highestDspBandIndex = _memoryModel.RootModel.NumberOfDspBands - 1;
            }

            return _highestDspBandIndex;
        }

        /// <summary>
        /// Calculates the highest dsp band in augmented channel of the channel.
        /// </summary>
        /// <returns>The dsp band Index of the highest dsp band in the augmented channel.</returns>
        public int CalculateHighestDspBandIndexInAugmentedChannel()
        {
            if (_channelIndex < _memoryModel.RootModel.NumberOfChannels - 1)
            {
                // The same calculation plus one, so the augmented channel takes in the first band
                // of the channel above. A 1500 Hz crossover gives 3. The last channel gets no
                // extra band because there is nothing above it.
                _highestDspBandIndexInAugmentedChannel = (_memoryModel.CrossoverFrequencies[_channelIndex] - CalculateBandBandwidth() / 2) / CalculateBandBandwidth() + 1;
            }
            else
            {
                _highestDspBandIndexInAugmentedChannel = _memoryModel.RootModel.NumberOfDspBands - 1;
            }

            return _highestDspBandIndexInAugmentedChannel;
        }

        /// <summary>
        /// Calcualtes the Lowest Dsp Band index in the Channel.
        /// </summary>
        /// <returns>The Lowest band index of the channel.</returns>
        public int CalculateLowestDspBandIndex()
        {
            if (_channelIndex > 0)
            {
                // Adding half a band before dividing starts the channel one band above the
                // previous channel's highest band, so plain ranges neither overlap nor leave a
                // gap. A 1500 Hz crossover gives (1500 + 250) / 500 = 3, against 2 as the highest
                // band of the channel below.
                _lowestDspBandIndex = (_memoryModel.CrossoverFrequencies[_channelIndex - 1] + CalculateBandBandwidth() / 2) / CalculateBandBandwidth();
            }
            else
            {
                _lowestDspBandIndex = 0;
            }

            return _lowestDspBandIndex;
        }

        /// <summary>
        /// Calculates the first band index of the channel in the augmented channel. This will only be different from the channel only for middle setting.
        /// </summary>
        /// <returns>The dsp Band Index of the lowest frequency in the channel</returns>
        public int CalculateLowestDspBandIndexInAugmentedChannel()
        {
            if (_channelIndex > 0)
            {
                // One band lower than the plain lowest index, so the channel reaches into the band
                // below the crossover. A 1500 Hz crossover gives 2. Channel 0 stays at 0.
                _lowestDspBandIndexInAugmentedChannel = (_memoryModel.CrossoverFrequencies[_channelIndex - 1] + CalculateBandBandwidth() / 2) / CalculateBandBandwidth() - 1;
            }
            else
            {
                _lowestDspBandIndexInAugmentedChannel = 0;
            }

            return _lowestDspBandIndexInAugmentedChannel;
        }
        #endregion // Utility methdods

        /// <summary>
        /// Reads the per-channel parameter for the memory model's MemoryType on first call, then
        /// serves the cached copy.
        /// </summary>
        public double GetExpansionThresholdPerInputToLevel()
        {
            if (!_getExpansionThresholdPerInputToLevelKnown)
            {
                double expansionPerInputToLevel = _memoryModel.ParamValues.GetParamValue(
                    _memoryModel.MemoryType, ParamIdentifier.ExpansionThresholdPerInputToLevel, _channelIndex);

                _getExpansionThresholdPerInputToLevelValue = expansionPerInputToLevel;
                _getExpansionThresholdPerInputToLevelKnown = true;
            }

            return _getExpansionThresholdPerInputToLevelValue;
        }

        public double GetCompressionThresholdPerInputToLevel()
        {
            if (!_getCompressionThresholdPerInputToLevelKnown)
            {
                double compressionPerInputToLevel = _memoryModel.ParamValues.GetParamValue(
                    _memoryModel.MemoryType, ParamIdentifier.CompressionThresholdPerInputToLevel, _channelIndex);

                _getCompressionThresholdPerInputToLevelValue = compressionPerInputToLevel;
                _getCompressionThresholdPerInputToLevelKnown = true;
            }

            return _getCompressionThresholdPerInputToLevelValue;
        }

        /// <summary>
        /// Virtual, so a subclass can replace the search. The result is cached like the threshold
        /// lookups.
        /// </summary>
        public virtual double GetMaxChannelOutputGain()
        {
            if (!_getMaxChannelOutputGainKnown)
            {
                // This starting value acts as a floor. If no equalizer frequency falls inside the
                // channel's range, -200 is returned and cached.
                double maxGain = -200;

                System.Collections.Generic.SortedList<int, Double> vals = _memoryModel.RootModel.ModelData.GetValueSet(ModelDataComponent.OutputEqualizerLerp);
                int chMin = CalcChannelMinimumFrequency();
                int chMax = CalcChannelMaximumFrequency();
                List<int> keysUsed = new List<int>();
                foreach (int freq in vals.Keys)
                {
                    // Both bounds are inclusive, so a frequency lying exactly on a crossover
                    // counts for both neighbouring channels.
                    if (freq >= chMin && freq <= chMax)
                    {
                        keysUsed.Add(freq);
                        // The gain is taken from the input-point model at input level 0 for each
                        // frequency in range.
                        double gain = _memoryModel.GetInputPointModel(freq, 0).GetDigitalStageOutputToSystemOutput();
                        if (gain > maxGain)
                        {
                            maxGain = gain;
                        }
                    }
                }

                _getMaxChannelOutputGainValue = maxGain;
                _getMaxChannelOutputGainKnown = true;
            }

            return _getMaxChannelOutputGainValue;
        }

        /// <summary>
        /// Not cached. Every call re-reads the root model's peak output and sensitivity data, but
        /// this channel's compression limit comes from the cache.
        /// </summary>
        public virtual double GetMaximumSystemOutput()
        {
            double peakOutput = _memoryModel.RootModel.PeakOutput;
            double outputCompressionLimit = GetOutputCompressionLimitValue();

            double maximumAutogainReceiverGain = _memoryModel.RootModel.GetMaxReceiverSensitivity();

            // The flat response is looked up at the center frequency that the root model reports
            // for the default layout of this channel index. It is not taken at this channel's own
            // _centerFrequency.
            int defaultTunedChannel = _memoryModel.RootModel.GetCenterFrequencyOfDefaultChannel(_channelIndex);
            double flatFrequencyResponse = _memoryModel.RootModel.ModelData.GetValue(ModelDataComponent.OutputEqualizerLerp, defaultTunedChannel);

            int maximumAutogainReceiverFrequency = _memoryModel.RootModel.GetMaxReceiverSensitivityFrequency();

            // and find it's channel index:
            int maximumAutogainReceiverChannelIndex = _memoryModel.ChannelIndexForFrequency(maximumAutogainReceiverFrequency);

            // Read fresh on every call and not cached. If this channel holds the
            // maximum-sensitivity frequency, the compression-limit difference below is zero.
            double outputCompressionLimitInMaximumAutogainReceiverChannel = _memoryModel.ParamValues.GetParamValue(
                _memoryModel.MemoryType, ParamIdentifier.ChannelOutputCompression, maximumAutogainReceiverChannelIndex);

            // Peak output is shifted by this channel's compression limit relative to the limit
            // of the maximum receiver sensitivity channel, and by the flat response at the
            // default channel's center relative to the maximum receiver sensitivity.
            double maximumOutputField = peakOutput + (outputCompressionLimit - outputCompressionLimitInMaximumAutogainReceiverChannel)
                                + (flatFrequencyResponse - maximumAutogainReceiverGain);

            return maximumOutputField;
        }

        /// <summary>
        /// Builds an input-point model at the channel's geometric center for the given input level
        /// and returns its analog gain.
        /// </summary>
        public virtual double GetSystemAnalogGain(double input)
        {
            return _memoryModel.GetInputPointModel(_centerFrequency, input).GetSystemAnalogGainPerFrequency();
        }

        public virtual double GetSystemAnalogGainForChannel(double input)
        {
            return _memoryModel.GetInputPointModel(_centerFrequency, input).GetSystemAnalogGainPerFrequency();
        }

        /// <summary>
        /// Passes the channel index through, so the input-point model can give the level-detect
        /// figure for this channel rather than for its frequency alone.
        /// </summary>
        public virtual double GetSystemInputToLevelDetectForChannel(double input)
        {
            return _memoryModel.GetInputPointModel(_centerFrequency, input).GetSystemInputToLevelDetectForChannel(_channelIndex);
        }

        /// <summary>
        /// Same center-frequency input point as GetSystemAnalogGain, but returns the figure that
        /// leaves out saturation.
        /// </summary>
        public virtual double GetSystemAnalogGainWithoutSaturation(double input)
        {
            return _memoryModel.GetInputPointModel(_centerFrequency, input).GetSystemAnalogGainWithoutSaturation();
        }
        #endregion // Public methods

        /// <summary>
        /// Caches the ChannelOutputCompression parameter for this channel. GetMaximumSystemOutput
        /// reads it through here.
        /// </summary>
        private double GetOutputCompressionLimitValue()
        {
            if (!_getOutputCompressionLimitKnown)
            {
                _getOutputCompressionLimitValue = _memoryModel.ParamValues.GetParamValue(
                    _memoryModel.MemoryType, ParamIdentifier.ChannelOutputCompression, _channelIndex);

                _getOutputCompressionLimitKnown = true;
            }

            return _getOutputCompressionLimitValue;
        }
    }
}
