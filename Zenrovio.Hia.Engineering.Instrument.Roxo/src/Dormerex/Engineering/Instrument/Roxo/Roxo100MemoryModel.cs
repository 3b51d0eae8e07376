using System;
using System.Collections.Generic;

using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Roxo
{
    /// <summary>
    /// Describes the model within a model as it pertains to memory.
    /// </summary>
    class Roxo100MemoryModel
    {
        #region Field Variables

        /// <summary>
        /// The fitting preamp gain is a fixed 18 dB and takes no setting.
        /// </summary>
        private const double _getPreampGainValue = 18;
        protected IParameterValues _paramValues;
        private MemoryTypeID? _paramResponseShapingMemoryID;
        private MemoryTypeID? _paramDirFullOnGainSettingsMemoryID;
        private MemoryTypeID? _paramReceiverLinearitySettingsMemoryID;
        /// <summary>
        /// Input points are cached one per frequency, so asking for a new level at the same
        /// frequency replaces the earlier model.
        /// </summary>
        private Dictionary<int, Roxo100InputPointModel> _inputPointModelSet = new Dictionary<int, Roxo100InputPointModel>();
        private Dictionary<int, Roxo100ChannelModel> _channelModelSet;
        private Roxo100ModelCalculation _rootModel;
        private MemoryTypeID _memoryTypeID;
        private int[] _crossoverFrequencies;
        private int[] _bandChannelIndex;
        private int[] _augmentedChannelIndex;
        private double _fakeVCOffset;
        /// <summary>
        /// This maps the volume control parameter value, used as an index 0 to 31, to a gain in dB:
        /// 2 dB steps from -32 up to -10, then 1 dB steps up to +10. An index of 21 gives 0 dB; an
        /// index outside 0 to 31 throws an error.
        /// </summary>
        private int[] nVolumeLookup = { -32, -30, -28, -26, -24, -22, -20, -18, -16, -14, -12, -10,
                                                 -9, -8, -7, -6, -5, -4, -3, -2, 
                                                 -1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10};

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of the Roxo100MemoryModel type.
        /// </summary>
        /// <param name="model">The ModelCalculation to which the current instance belongs.</param>
        /// <param name="memoryTypeID">The MemoryType of the current instance.</param>
        public Roxo100MemoryModel(Roxo100ModelCalculation model, MemoryTypeID memoryTypeID)
        {
            _rootModel = model;
            _memoryTypeID = memoryTypeID;
            // The number passed here is only an initial capacity; the dictionary still grows to
            // hold every channel.
            _channelModelSet = new Dictionary<int, Roxo100ChannelModel>(_rootModel.NumberOfChannels - 1);

            _paramValues = _rootModel.Instrument.FirmwareData.ParameterValues;
            //FP 110068: Response Shaping (formerly IGS Tilt) Introduced
            if (model.Instrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.FWDefVersionOrela_1_5_0) >= 0) //ROXO-249
            {
                _paramResponseShapingMemoryID = MemoryTypeID.ParamIGSTilt;
                _paramDirFullOnGainSettingsMemoryID = MemoryTypeID.ParamDirFullOnGainSettings;
                // These memory IDs stay null on older firmware, and null is how the input point
                // model knows to fall back to defaults.
                _paramReceiverLinearitySettingsMemoryID = MemoryTypeID.ParamRecieverLinearitySettings;
            }

            _bandChannelIndex = new int[_rootModel.NumberOfDspBands];
            _augmentedChannelIndex = new int[_rootModel.NumberOfDspBands];

            for (int i = 0; i < (_rootModel.NumberOfDspBands); i++)
            {
                // The band-to-channel map is built once, at construction, and later crossover or
                // channel changes do not update it.
                _bandChannelIndex[i] = this.GetChannelIndex(i);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the model of which this model is a model.
        /// </summary>
        public Roxo100ModelCalculation RootModel
        {
            get 
            {
                return _rootModel;
            }
        }

        /// <summary>
        /// Gets the MemoryType of the current instance.
        /// </summary>
        public MemoryTypeID MemoryType
        {
            get 
            {
                return _memoryTypeID;
            }
        }

        /// <summary>
        /// Paramter for modifying VC values in VB
        /// </summary>
        public double FakeVCOffset
        {
            get
            {
                return _fakeVCOffset;
            }

            set
            {
                _fakeVCOffset = value;
            }
        }

        /// <summary>
        /// Gets the ParamValues associated with this model.
        /// </summary>
        public IParameterValues ParamValues
        {
            get 
            {
                return _paramValues;
            }
        }

        /// <summary>
        /// Param Response Shaping Memory ID
        /// </summary>
        public MemoryTypeID? ParamResponseShapingMemoryID
        {
            get
            {
                return _paramResponseShapingMemoryID;
            }
        }

        /// <summary>
        /// Param Directionality Full-On Gain Settings Memory ID
        /// </summary>
        public MemoryTypeID? ParamDirFullOnGainSettingsMemoryID
        {
            get
            {
                return _paramDirFullOnGainSettingsMemoryID;
            }
        }

        /// <summary>
        /// Param Receiver Linearity Settings Memory ID
        /// </summary>
        public MemoryTypeID? ParamReceiverLinearitySettingsMemoryID
        {
            get
            {
                return _paramReceiverLinearitySettingsMemoryID;
            }
        }

        /// <summary>
        /// Gets the channel index associated with each band index.
        /// </summary>
        public int[] BandChannelIndex
        {
            get
            { 
                return _bandChannelIndex; 
            }
        }

        /// <summary>
        /// Gets the model for the specified channel index.
        /// </summary>
        /// <param name="channelIndex">The 0-based index of the channel for which to get the corresponding model.</param>
        public Roxo100ChannelModel GetChannelModel(int channelIndex)
        {
            if (channelIndex < 0 || channelIndex >= _rootModel.NumberOfChannels)
                throw new ArgumentException("Invalid channel index specified.");

            Roxo100ChannelModel newModel = null;

            // Channel models are created on first request and cached, so each channel index has
            // one shared instance.
            if (_channelModelSet.ContainsKey(channelIndex))
            {
                newModel = _channelModelSet[channelIndex];
            }

            if (newModel == null)
            {
                newModel = CreateChannelModel(channelIndex);
                _channelModelSet[channelIndex] = newModel;
            }

            return newModel;
        }

        /// <summary>
        /// Gets the model for the input point specified.
        /// </summary>
        /// <param name="inputFrequency">The frequency value of the specific input point being modeled.</param>
        /// <param name="inputLevel">The level value of the specific input point being modeled.</param>
        public Roxo100InputPointModel GetInputPointModel(int inputFrequency, double inputLevel)
        {
            Roxo100InputPointModel inputPointModel = null;
            if (_inputPointModelSet.ContainsKey(inputFrequency))
            {
                inputPointModel = _inputPointModelSet[inputFrequency];
            }

            // The cached model is reused only when its level matches exactly, so levels that
            // differ slightly because of rounding each build a fresh model.
            if (inputPointModel == null || inputPointModel.Level != inputLevel)
            {
                inputPointModel = CreateInputPointModel(inputFrequency, inputLevel);
                _inputPointModelSet[inputFrequency] = inputPointModel;
            }

            return inputPointModel;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the Crossover Frequencies.
        /// </summary>
        public int[] CrossoverFrequencies
        {
            get
            {
                //Cache the crossover frequencies the first time this method is accessed
                if (_crossoverFrequencies == null)
                {
                    // One channel has no crossovers, which gives an empty array; with zero
                    // channels the length is negative and this throws an error.
                    _crossoverFrequencies = new int[RootModel.NumberOfChannels - 1];

                    for (int i = 0; i < _crossoverFrequencies.Length; i++)
                    {
                        // The crossovers are read once and cached, so later changes to the
                        // crossover parameters are not seen here.
                        _crossoverFrequencies[i] = Convert.ToInt32(_rootModel.Instrument.ParamValues.GetParamValue(
                            MemoryTypeID.ParamCrossoverFrequencies, ParamIdentifier.CrossoverFrequencies, i));
                    }
                }

                return _crossoverFrequencies;
            }
        }

        /// <summary>
        /// Determines the 0-based channel index for the specified frequency.
        /// </summary>
        /// <param name="frequency">The frequency for which to determine the channel index.</param>
        /// <returns>A 0-based channel index value.</returns>
        public virtual int ChannelIndexForFrequency(int frequency)
        {
            if (frequency < 100 || frequency > 8000)
                throw new ArgumentException("The frequency is not in the supported range.");
            
            int channelIndex = 0;
            //1 channel scenario, special case 
            if (_rootModel.NumberOfChannels == 1)
            {
                channelIndex = 0; // Only 1 channel
            }
            else
            {
                bool found = false;
                for (int channel = 0; channel < CrossoverFrequencies.Length; channel++)
                {
                    // A frequency up to 1 Hz above a crossover still counts as the lower channel.
                    if (frequency <= (CrossoverFrequencies[channel] + 1)) //dep: WR201 Tech Variable Crossover - 00049
                    {
                        channelIndex = channel;
                        found = true;
                        break;
                    }
                }
                
                // A frequency above every crossover falls into the highest channel.
                if (!found)
                    channelIndex = _rootModel.NumberOfChannels - 1;
            }
            return channelIndex;
        }

        /// <summary>
        /// Gets the fixed gain of the preamplifier.
        /// </summary>
        /// <returns>18 dB.</returns>
        public virtual double GetPreampGain()
        {
            return _getPreampGainValue;
        }

        /// <summary>
        /// Gets the volume control of the model.
        /// </summary>
        public virtual double CalcGetVolumeControlValue()
        {
            int volumeControlFromVolumeControl = System.Convert.ToInt32(_paramValues.GetParamValue(_memoryTypeID,
                ParamIdentifier.VolumeControl, 0));

            // The parameter value is used directly as the lookup index.
            return (nVolumeLookup[volumeControlFromVolumeControl]);
        }

        /// <summary>
        /// Creates a new instance of the Roxo100ChannelModel type.
        /// </summary>
        /// <param name="channelIndex">The 0-based channel index for which to create the model.</param>
        private Roxo100ChannelModel CreateChannelModel(int channelIndex)
        {
            return new Roxo100ChannelModel(this, channelIndex);
        }

        /// <summary>
        /// Creates the model of an input point.
        /// </summary>
        /// <param name="inputFrequency">The frequency of the input point.</param>
        /// <param name="inputLevel">The level of the input point.</param>
        private Roxo100InputPointModel CreateInputPointModel(int inputFrequency, double inputLevel)
        {
            return new Roxo100InputPointModel(this, inputFrequency, inputLevel);
        }

        /// <summary>
        /// Determines the channel index from the provided band index.
        /// </summary>
        /// <param name="bandIndex">The band index for which to determine channel index.</param>
        public int GetChannelIndex(int bandIndex)
        {
            if (bandIndex < 0 || bandIndex >= _rootModel.NumberOfDspBands)
                throw new ArgumentException("Invalid band index specified.");

            int channelIndex = -1;

            for (int i = 0; i < _rootModel.NumberOfChannels; i++)
            {
                // This assumes channels are in band order with rising HighestDspBandIndex; the
                // first channel whose top band reaches the band is the one that holds it.
                if (bandIndex <= GetChannelModel(i).HighestDspBandIndex)
                {
                    channelIndex = i;
                    break;
                }
            }

            // This is reached only when the band is above the top band of the highest channel.
            if(channelIndex == -1)
                throw new InvalidOperationException("Unexpected failure to retrieve band index.");

            return channelIndex;
        }

        /// <summary>
        /// Gets the system input saturation level.
        /// </summary>
        /// <returns>system input saturation level in 110dBSPL.</returns>
        private double GetSystemInputSaturationLevel()
        {
            return 110;
        }

        /// <summary>
        /// Subtract the saturation level from the specified level and return the result.
        /// </summary>
        /// <param name="level">The baseline level to normalize the conversion to.</param>
        private double ApplySystemInputToLevelDetectConversion(double level)
        {
            double saturatedLevel = GetSystemInputSaturationLevel();
            // Levels are measured against the 110 dB SPL saturation level. For example, 90 dB SPL
            // becomes -20.
            double converted = level - saturatedLevel;
            return converted;
        }

        #endregion
    }
}
