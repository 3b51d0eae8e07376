using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Contains inputs to the MaxStableGainCalculator
    /// </summary>
    public class MaxStableGainInputs
    {   
        #region Data Members

        /// <summary>
        /// Every array setter in this class except nWhichTapToUpdate copies into a new array, so
        /// later changes to the caller's array do not reach this object. The getters return the
        /// stored array itself. Assigning null to any of these properties throws, because the
        /// setter reads value.Length.
        /// </summary>
        private double[] _stimulus;
        private double[] _measuredOmniResponse;
        private double[] _measuredDirResponse;
        private double[] _measuredFrontDipoleResponse;
        private double[] _measuredRearDipoleResponse;

        private double[] _outputCalibrationdB;
        private double[] _microphoneFrequencyResponseCalibrationdB;
        private double _stimulusLeveldBFS;

        private double[] _steeringVector;
        private double[] _gainCompVector;

        // JMA vars
        private double _betaInit;
        private double[] _jma_Omni_Weights;
        private double[] _jma_Front_Dipole_Weights;
        private double[] _jma_Rear_Dipole_Weights;

        // FBC vars
        private uint _nBulkDelay;
        private uint[] _nTapToUpdate;
        private uint _nCoefRound;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor used for JMA Only and FBC Init. Frequency dependant gain is not provided as it's assumed this information is already part of the input stimulus.
        /// </summary>
        public MaxStableGainInputs()
        {
            // LF_Init sets the tap array to 16 entries that are all 1.
            LF_Init();
        }

        /// <summary>
        /// Used for traditional MSG calculation. Assumes no steering vector or gain compensation vector is provided
        /// </summary>
        public MaxStableGainInputs(double[] stimulus,
                                   double[] measuredOmniResponse,
                                   double[] measuredDirResponse,
                                   double[] outputCalibrationdB,
                                   double[] microphoneFrequencyResponseCalibrationdB,
                                   double stimulusLeveldBFS)
        {
            Stimulus = stimulus;
            MeasuredOmniResponse = measuredOmniResponse;
            MeasuredDirResponse = measuredDirResponse;
            OutputCalibrationdB = outputCalibrationdB;
            MicrophoneFrequencyResponseCalibrationdB = microphoneFrequencyResponseCalibrationdB;
            StimulusLeveldBFS = stimulusLeveldBFS;
            // This overload has no steering or gain compensation input, so both become 32-element
            // zero arrays. The setters copy them again, and the stored arrays end up as separate
            // zero arrays.
            _steeringVector = new double[32];
            _gainCompVector = new double[32];
            SteeringVector = _steeringVector;
            GainCompVector = _gainCompVector;

            LF_Init();
        }

        /// <summary>
        /// Used for traditional MSG calculation or FBC Init. 
        /// Both steering vector and gain compensation vector are provided.
        /// </summary>
        public MaxStableGainInputs(double[] stimulus,
                                    double[] measuredOmniResponse,
                                    double[] measuredDirResponse,
                                    double[] steeringVector,
                                    double[] gainCompVector,
                                    double[] outputCalibrationdB,
                                    double[] microphoneFrequencyResponseCalibrationdB,
                                    double[] gainCompensationdB,
                                    double stimulusLeveldBFS)
        {
            // Every array argument that goes to a property setter must be non-null, because each
            // setter reads value.Length.
            Stimulus = stimulus;
            MeasuredOmniResponse = measuredOmniResponse;
            MeasuredDirResponse = measuredDirResponse;
            OutputCalibrationdB = outputCalibrationdB;
            MicrophoneFrequencyResponseCalibrationdB = microphoneFrequencyResponseCalibrationdB;
            StimulusLeveldBFS = stimulusLeveldBFS;
            SteeringVector = steeringVector;
            GainCompVector = gainCompVector;

            LF_Init();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Steering vector used for modifying the LF response in directionality vs. gain optimization test.
        /// </summary>
        public double[] SteeringVector
        {
            get
            {
                return _steeringVector;
            }
            set
            {
                _steeringVector = new double[value.Length];
                value.CopyTo(_steeringVector, 0);
            }
        }

        /// <summary>
        /// Gain comp vector so fbcGain does not exceed required maximum power output
        /// </summary>
        public double[] GainCompVector
        {
            get
            {
                return _gainCompVector;
            }
            set
            {
                _gainCompVector = new double[value.Length];
                value.CopyTo(_gainCompVector, 0);
            }
        }

        // JMA Properties
        /// <summary>
        /// Initial BETA value used for JMA weights generation
        /// </summary>
        public double BetaInit
        {
            get
            {
                return _betaInit;
            }
            set
            {
                _betaInit = value;
            }
        }

        /// <summary>
        /// Initial derived JMA weight for omni response. Only used for JMA config file production.
        /// </summary>
        public double[] JMA_Omni_Weights
        {
            get
            {
                return _jma_Omni_Weights;
            }
            set
            {
                _jma_Omni_Weights = new double[value.Length];
                value.CopyTo(_jma_Omni_Weights, 0);
            }
        }

        /// <summary>
        /// Initial derived JMA weight for front dipole response. Only used for JMA config file production.
        /// </summary>
        public double[] JMA_Front_Dipole_Weights
        {
            get
            {
                return _jma_Front_Dipole_Weights;
            }
            set
            {
                _jma_Front_Dipole_Weights = new double[value.Length];
                value.CopyTo(_jma_Front_Dipole_Weights, 0);
            }
        }

        /// <summary>
        /// Initial derived JMA weight for rear dipole response. Only used for JMA config file production.
        /// </summary>
        public double[] JMA_Rear_Dipole_Weights
        {
            get
            {
                return _jma_Rear_Dipole_Weights;
            }
            set
            {
                _jma_Rear_Dipole_Weights = new double[value.Length];
                value.CopyTo(_jma_Rear_Dipole_Weights, 0);
            }
        }
        #endregion

        #region Stimulus
        /// <summary>
        /// Stimulus used to compute impulse response
        /// </summary>
        public double[] Stimulus
        {
            get
            {
                return _stimulus;
            }
            set
            {
                _stimulus = new double[value.Length];
                value.CopyTo(_stimulus, 0);
            }
        }

        public double[] MeasuredOmniResponse
        {
            get
            {
                return _measuredOmniResponse;
            }
            set
            {
                _measuredOmniResponse = new double[value.Length];
                value.CopyTo(_measuredOmniResponse, 0);
            }
        }
        /// <summary>
        /// Directional (Dipole) response
        /// </summary>
        public double[] MeasuredDirResponse
        {
            get
            {
                return _measuredDirResponse;
            }
            set
            {
                _measuredDirResponse = new double[value.Length];
                value.CopyTo(_measuredDirResponse, 0);
            }
        }

        public double[] MeasuredFrontDipoleResponse
        {
            get
            {
                return _measuredFrontDipoleResponse;
            }
            set
            {
                _measuredFrontDipoleResponse = new double[value.Length];
                value.CopyTo(_measuredFrontDipoleResponse, 0);
            }
        }

        public double[] MeasuredRearDipoleResponse
        {
            get
            {
                return _measuredRearDipoleResponse;
            }
            set
            {
                _measuredRearDipoleResponse = new double[value.Length];
                value.CopyTo(_measuredRearDipoleResponse, 0);
            }
        }
        #endregion
        /// <summary>
        /// Output calibration levels from DSPout.cal
        /// </summary>
        public double[] OutputCalibrationdB
        {
            get
            {
                return _outputCalibrationdB;
            }
            set
            {
                _outputCalibrationdB = new double[value.Length];
                value.CopyTo(_outputCalibrationdB, 0);
            }
        }

        /// <summary>
        /// Microphone response from the calibration program.
        /// </summary>
        public double[] MicrophoneFrequencyResponseCalibrationdB
        {
            get
            {
                return _microphoneFrequencyResponseCalibrationdB;
            }
            set
            {
                _microphoneFrequencyResponseCalibrationdB = new double[value.Length];
                value.CopyTo(_microphoneFrequencyResponseCalibrationdB, 0);
            }
        }
        
        /// <summary>
        /// Stimulus level used during MSG test.
        /// </summary>
        public double StimulusLeveldBFS
        {
            get
            {
                return _stimulusLeveldBFS;
            }
            set
            {
                _stimulusLeveldBFS = value;
            }
        }
        #region FBC Only Properties
        /// <summary>
        /// Number of bulk delay memories determined in the FLInitializeFbc95 code. Typically 1 or 2. Used during FBC Only
        /// </summary>
        public uint nBulkDelay
        {
            get
            {
                return _nBulkDelay;
            }
            set
            {
                _nBulkDelay = value;
            }
        }

        /// <summary>
        /// Number of taps to update in an NLMS residual filter. Only used for FBC
        /// </summary>
        public uint nTapToUpdate
        {
            get
            {
                uint numTaps = 0;

                // This returns one past the highest index that holds 1, not the number of ones.
                // For example, {1,0,1,0} gives 3, and all zeros or an empty array gives 0.
                for (uint idx = 0; idx < _nTapToUpdate.Length; idx++)
                {
                    if (_nTapToUpdate[idx] == 1)
                    {
                        numTaps = idx + 1;
                    }
                }

                return numTaps;
            }
            set
            {
                // Setting n builds n entries that are all 1, so reading the property back returns
                // n. Setting 0 leaves an empty array.
                _nTapToUpdate = new uint[value];

                for (uint idx = 0; idx < value; idx++)
                {
                    _nTapToUpdate[idx] = 1;
                }
            }
        }

        public uint[] nWhichTapToUpdate
        {
            get
            {
                return _nTapToUpdate;
            }
            set
            {
                // The caller's array is stored without a copy, so later writes by the caller
                // change which taps are reported.
                _nTapToUpdate = value;
            }
        }

        /// <summary>
        /// Number of FBC coefficients to round. Only used during FBC
        /// </summary>
        public uint nCoefRound
        {
            get
            {
                return _nCoefRound;
            }
            set
            {
                _nCoefRound = value;
            }
        }
        #endregion

        #region MaxStableGain Only Properties
        /// <summary>
        /// Front Omni Impulse response from MSG
        /// </summary>
        public double[] FrontOmniImpulseResponse { get; set; }

        /// <summary>
        /// Rear Omni Impulse response from MSG
        /// </summary>
        public double[] RearOmniImpulseResponse { get; set; }

        /// <summary>
        /// Complex number of the steering vector per frequency
        /// </summary>
        public System.Numerics.Complex[] SteeringVectorComplex { get; set; }

        /// <summary>
        /// Number of wola dB scaling for MSG
        /// </summary>
        public double WolaDbScale { get; set; }

        /// <summary>
        /// Array containing the per frequency error levels
        /// </summary>
        public double[] ErledB { get; set; }

        /// <summary>
        /// List container containing the intermediate success values from MSG
        /// </summary>
        public List<bool> IntermediateSuccessValue { get; set; }

        public int NumberOfChannels { get; set; }
        #endregion

        /// <summary>
        /// Initializes various properties that are not assumed to be changed at this time.
        /// </summary>
        [SuppressMessage("SonarLint", "S1854:Unread \"local variables\" should be removed", Justification = "Data is needed")]
        private void LF_Init()
        {
            uint[] tapsToUpdate = new uint[16];

            for (uint i = 0; i < tapsToUpdate.Length; i++)
            {
                tapsToUpdate[i] = 1;
            }
            _nTapToUpdate = tapsToUpdate;

            // Every constructor starts from these defaults: no bulk delay and 100 coefficients to
            // round.
            _nBulkDelay = 0;
            _nCoefRound = 100;
        }
    }
}
