/*
 * Models the electrical path between measured acoustic levels and firmware signal levels, in two
 * classes that share the ElectricalFirmwareTatraCommon base and its _frequencyHz grid. The input
 * class keeps an 80-point input transfer curve, four preamplifier gain indices and four decimation
 * gains, and folds index 0 of the gains into one cached dB offset. The output class keeps two
 * 80-point curves, one toward a receiver and one toward a transformer. Each class's SetParameter
 * and GetParameter match parameter records by label to these fields, and its Calculate methods add
 * the curves to level vectors.
 */
using System;
using System.Collections.Generic;

using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;


using Zenrovio.Hia.Engineering.Firmware.Tatra;
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Every constructor path runs LF_Init, so the curves, gain arrays and cached gain exist before
    /// any parameter or level call.
    /// </summary>
    public class ElectricalFirmwareTatraInput : ElectricalFirmwareTatraCommon
    {
        #region Public Methods

        public ElectricalFirmwareTatraInput()
        {
            LF_Init();
        }

        internal Vecfun ElectricalInputTransfer
        {
            get { return _electricalInputTransfer; }
        }

        /// <summary>
        /// Returns how many records were applied. Records with other labels, a wrong type or a
        /// wrong size are skipped silently, so an empty array returns 0. A repeated label is
        /// applied and counted each time, and the last one wins.
        /// </summary>
        public uint SetParameter(ElectricalFirmwareTatraParameter[] electricalFirmwareParameter)
        {
            uint successfulCount = 0;
                     
            for (int inputParameterIndex = 0; inputParameterIndex < electricalFirmwareParameter.Length; inputParameterIndex++)
            {
                ElectricalFirmwareTatraParameterLabel idCode = electricalFirmwareParameter[inputParameterIndex].ParameterLabel;
                switch (idCode)
                {
                    case ElectricalFirmwareTatraParameterLabel.ElectricalInputTransfer:
                        // The list size must be 80, the same length LF_Init gives the transfer
                        // Vecfun.
                        if ((electricalFirmwareParameter[inputParameterIndex].GetParameterType != ElectricalFirmwareTatraParameterType.List) ||
                            (electricalFirmwareParameter[inputParameterIndex].GetParameterSize != 80))
                        {
                            break;
                        }
                        bool wasSet = false;
                        // wasSet reports whether the list was mapped onto _frequencyHz; when it
                        // stays false the record is not counted.
                        electricalFirmwareParameter[inputParameterIndex].SetListValueVecfun(_frequencyHz, ref _electricalInputTransfer, ref wasSet);
                        if (!wasSet)
                        {
                            break;
                        }
                        successfulCount++;
                        break;

                    case ElectricalFirmwareTatraParameterLabel.ADC0DecimationFilterGainForAIX:
                        {
                            // This size check uses LC_N_PREAMP_VALUE, so the record must carry one
                            // double per channel (4).
                            if ((electricalFirmwareParameter[inputParameterIndex].GetParameterType != ElectricalFirmwareTatraParameterType.Double) ||
                            (electricalFirmwareParameter[inputParameterIndex].GetParameterSize != LC_N_PREAMP_VALUE))
                            {
                                break;
                            }
                            // Puts the record's Vecfun in place of the current per-channel
                            // decimation gains, so the cached gain must be recomputed right after.
                            _decimationFilterGaindB = electricalFirmwareParameter[inputParameterIndex].DoubleValueVecfun;
                            LF_CalcElectricalInputGain();
                            successfulCount++;
                            break;
                        }
                    case ElectricalFirmwareTatraParameterLabel.ADC0PreamplifierGainForAIX:
                        {
                            if ((electricalFirmwareParameter[inputParameterIndex].GetParameterType != ElectricalFirmwareTatraParameterType.Double) ||
                            (electricalFirmwareParameter[inputParameterIndex].GetParameterSize != LC_N_PREAMP_VALUE))
                            {
                                break;
                            }
                            double[] preAampValues = electricalFirmwareParameter[inputParameterIndex].DoubleValue;
                            // The doubles are truncated to uint. Only element 0 feeds the gain
                            // lookup, and a value above 7 there makes LF_CalcElectricalInputGain
                            // throw IndexOutOfRangeException.
                            for (uint i = 0; i < LC_N_PREAMP_VALUE; i++)
                            {
                                _preAmpGainIndex[i] = (uint)preAampValues[i];
                            }
                            LF_CalcElectricalInputGain();
                            successfulCount++;
                            break;
                        }                        
                    default:
                        break;
                }
            }


            return successfulCount;
        }

        /// <summary>
        /// Writes current values into each record whose label is known and counts them. Unlike
        /// SetParameter, it does not check the record's type or size.
        /// </summary>
        public uint GetParameter(ref ElectricalFirmwareTatraParameter[] electricalFirmwareParameter)
        {
            uint resultsCount = 0;
            for (int outResultsIndex = 0; outResultsIndex < electricalFirmwareParameter.Length; outResultsIndex++)
            {
                ElectricalFirmwareTatraParameterLabel idCode = electricalFirmwareParameter[outResultsIndex].ParameterLabel;
                switch (idCode)
                {
                    case ElectricalFirmwareTatraParameterLabel.ElectricalInputTransfer:
                        electricalFirmwareParameter[outResultsIndex].GetListValue(_frequencyHz, _electricalInputTransfer);
                        resultsCount++;
                        break;
                    case ElectricalFirmwareTatraParameterLabel.ADC0DecimationFilterGainForAIX:
                        {
                            {
                                electricalFirmwareParameter[outResultsIndex].DoubleValueVecfun = _decimationFilterGaindB;
                                resultsCount++;
                                break;
                            }
                        }
                    case ElectricalFirmwareTatraParameterLabel.ADC0PreamplifierGainForAIX:
                        {
                            // Converts the stored uint indices back to doubles, so a value set as
                            // 3.7 reads back as 3.
                            double[] preAampValues = new double[_preAmpGainIndex.Length];
                            for (uint i = 0; i < _preAmpGainIndex.Length; i++)
                            {
                                preAampValues[i] = _preAmpGainIndex[i];
                            }

                            electricalFirmwareParameter[outResultsIndex].DoubleValue = preAampValues;
                            resultsCount++;
                            break;
                        }                        
                    default:
                        break;

                }
            }
            return resultsCount;
        }

        /// <summary>
        /// Computes the level in dB at the firmware input: microphone level plus input transfer
        /// plus electrical gain. Example: a microphone level of -40 dB, a transfer of 2 dB at the
        /// chosen tone and the default gain of 20.649 dB give -17.351 dB.
        /// </summary>
        public void CalculateFirmwareInputLevel(Vecfun microphoneOutputLeveldB, uint[] toneIndex, ref Vecfun firmwareInputLeveldB)
        {
	        // The output is overwritten from the microphone level first, so its earlier contents
	        // do not matter.
	        firmwareInputLeveldB.FloatCopy(microphoneOutputLeveldB.GetLength, 0, 0, microphoneOutputLeveldB);
	        if (toneIndex == null)
	        {
		        // With no tone list, the curve is added bin by bin over the output's length, so
		        // the microphone vector is expected to follow the same 80-point grid.
		        firmwareInputLeveldB.FloatAccumulation(firmwareInputLeveldB.GetLength, 0, 0, _electricalInputTransfer);
            }
	        else
	        {
		        for (uint i = 0 ; i < toneIndex.Length ; i++)
		        {
			        // With a tone list, output element i takes the transfer at frequency bin
			        // toneIndex[i]. Each index must be below 80, and the list must be no longer
			        // than the output.
			        firmwareInputLeveldB.array[i] += _electricalInputTransfer.array[toneIndex[i]];
                 }
            }
	        // The same scalar gain is added to every element, after the transfer, because both
	        // terms are in dB.
	        firmwareInputLeveldB.FloatAddValue(microphoneOutputLeveldB.GetLength, 0, _electicalInputGaindB);
        }
       
        #endregion

        #region Private Methods

        private void LF_Init()
        {
            // 80 points, matching the size that SetParameter requires for list parameters.
            _electricalInputTransfer = new Vecfun(80);

            _preAmpGainIndex = new uint[LC_N_PREAMP_VALUE];

            // One decimation gain per channel, sized to match LC_N_PREAMP_VALUE (4).
            _decimationFilterGaindB = new Vecfun(4);

            // Every channel starts at preamp index 4 and a decimation gain of -0.351 dB.
            for (uint i = 0 ; i < LC_N_PREAMP_VALUE ; i++)
            {
                _preAmpGainIndex[i] = LC_PREAMP_GAIN_INDEX;
                _decimationFilterGaindB.FloatSetValue(LC_DECIMATION_GAIN, i);
            }

            // Fills _electicalInputGaindB, which CalculateFirmwareInputLevel adds without checking
            // it.
            LF_CalcElectricalInputGain();

        }

        /// <summary>
        /// Only channel 0 is used: the preamp gain in dB is looked up by index and added to that
        /// channel's decimation gain. With the defaults, index 4 gives 21 dB, and 21 - 0.351 =
        /// 20.649 dB.
        /// </summary>
        private void LF_CalcElectricalInputGain()
        {
            // Table position is the preamp index, from 0 (0 dB) to 7 (30 dB).
            float[] preAmpGains = new float[] { 0f, 12f, 15f, 18f, 21f, 24f, 27f, 30f };
            _electicalInputGaindB = preAmpGains[_preAmpGainIndex[0]] + _decimationFilterGaindB.array[0];
        }

        #endregion

        #region Private Definitions

        private const uint LC_PREAMP_GAIN_INDEX = 4;
        private const float LC_DECIMATION_GAIN = -0.351f;
        private const uint LC_N_PREAMP_VALUE = 4;

        #endregion

        #region Private Data Types



        #endregion

        #region Private Variables

        private Vecfun _electricalInputTransfer;
        /// <summary>
        /// Cached sum that is valid only after LF_CalcElectricalInputGain runs following each
        /// change to the two gain fields below.
        /// </summary>
        private float _electicalInputGaindB;
        /// <summary>
        /// Table indices into preAmpGains, not gains in dB.
        /// </summary>
        private uint[] _preAmpGainIndex;
        private Vecfun _decimationFilterGaindB;

        public const float VERY_LOW_LEVEL_DBV = -200f;

        #endregion
    }


    /// <summary>
    /// Same parameter pattern as the input class, with two transfer curves and no scalar gain.
    /// </summary>
    public class ElectricalFirmwareTatraOutput : ElectricalFirmwareTatraCommon
    {
        #region Public Methods

        public ElectricalFirmwareTatraOutput()
        {
            LF_Init();
        }
        internal Vecfun ElectricalOutputTransferReceiver
        {
            get { return _electricalOutputTransferReceiverdB; }
        }
        /// <summary>
        /// Both labels require a List of size 80, and a record counts only when the list was
        /// applied to _frequencyHz.
        /// </summary>
        public uint SetParameter(ElectricalFirmwareTatraParameter[] electricalFirmwareParameter)
        {
            uint successfulCount = 0;

            for (int inputParameterIndex = 0; inputParameterIndex < electricalFirmwareParameter.Length; inputParameterIndex++)
            {
                ElectricalFirmwareTatraParameterLabel idCode = electricalFirmwareParameter[inputParameterIndex].ParameterLabel;
                switch (idCode)
                {
                    case ElectricalFirmwareTatraParameterLabel.ElectricalOutputToReceiverTransfer:
                        if ((electricalFirmwareParameter[inputParameterIndex].GetParameterType != ElectricalFirmwareTatraParameterType.List) ||
                        (electricalFirmwareParameter[inputParameterIndex].GetParameterSize != 80))
                        {
                            break;
                        }
                        bool wasSet = false;
                        electricalFirmwareParameter[inputParameterIndex].SetListValueVecfun(_frequencyHz, ref _electricalOutputTransferReceiverdB, ref wasSet);
                        if (!wasSet)
                        {
                            break;
                        }
                        successfulCount++;
                        break;

                    case ElectricalFirmwareTatraParameterLabel.ElectricalOutputToTranformerTransfer:
                        if ((electricalFirmwareParameter[inputParameterIndex].GetParameterType != ElectricalFirmwareTatraParameterType.List) ||
                       (electricalFirmwareParameter[inputParameterIndex].GetParameterSize != 80))
                        {
                            break;
                        }
                        bool wasSetTransformer = false;
                        electricalFirmwareParameter[inputParameterIndex].SetListValueVecfun(_frequencyHz, ref _electricalOutputTransferTransformerdB, ref wasSetTransformer);
                        if (!wasSetTransformer)
                        {
                            break;
                        }
                        successfulCount++;
                        break;
                    default:
                        break;
                }
            }


            return successfulCount;
        }
        /// <summary>
        /// Fills both curve labels with no type or size check and counts each match.
        /// </summary>
        public uint GetParameter(ref ElectricalFirmwareTatraParameter[] electricalFirmwareParameter)
        {
            uint resultsCount = 0;
            for (int outResultsIndex = 0; outResultsIndex < electricalFirmwareParameter.Length; outResultsIndex++)
            {
                ElectricalFirmwareTatraParameterLabel idCode = electricalFirmwareParameter[outResultsIndex].ParameterLabel;
                switch (idCode)
                {
                    case ElectricalFirmwareTatraParameterLabel.ElectricalOutputToReceiverTransfer:
                        {
                            electricalFirmwareParameter[outResultsIndex].GetListValue(_frequencyHz, _electricalOutputTransferReceiverdB);
                            resultsCount++;
                            break;
                        }
                    case ElectricalFirmwareTatraParameterLabel.ElectricalOutputToTranformerTransfer:
                        {
                            electricalFirmwareParameter[outResultsIndex].GetListValue(_frequencyHz, _electricalOutputTransferTransformerdB);
                            resultsCount++;
                            break;
                        }
                    default:
                        break;

                }
            }
            return resultsCount;
        }

        /// <summary>
        /// Copies the firmware output level and adds the receiver curve, either over the whole
        /// vector or at the tone bins. No gain offset is applied, unlike the input path.
        /// </summary>
        public void CalculateReceiverInputLevel(Vecfun firmwareOutputLeveldBFS, uint[] toneIndex, ref Vecfun receiverInputLeveldBV)
        {
            receiverInputLeveldBV.FloatCopy(firmwareOutputLeveldBFS.GetLength, 0, 0, firmwareOutputLeveldBFS);
            if (toneIndex == null)
            {
                receiverInputLeveldBV.FloatAccumulation(receiverInputLeveldBV.GetLength, 0, 0, _electricalOutputTransferReceiverdB);
            }
            else
            {
                // Output element i takes the curve value at bin toneIndex[i]. Each index must be
                // below 80.
                for (uint i = 0; i < toneIndex.Length; i++)
                {
                    receiverInputLeveldBV.array[i] += _electricalOutputTransferReceiverdB.array[toneIndex[i]];
                }
            }

        }
        /// <summary>
        /// Same as CalculateReceiverInputLevel, but it uses the transformer curve.
        /// </summary>
        public void CalculateTransformerOutputLevel(Vecfun firmwareOutputLeveldBFS, uint[] toneIndex, ref Vecfun transformerOutputLeveldBV)
        {
            transformerOutputLeveldBV.FloatCopy(firmwareOutputLeveldBFS.GetLength, 0, 0, firmwareOutputLeveldBFS);
            if (toneIndex == null)
            {
                transformerOutputLeveldBV.FloatAccumulation(transformerOutputLeveldBV.GetLength, 0, 0, _electricalOutputTransferTransformerdB);
            }
            else
            {
                for (uint i = 0; i < toneIndex.Length; i++)
                {
                    transformerOutputLeveldBV.array[i] += _electricalOutputTransferTransformerdB.array[toneIndex[i]];
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Both curves get 80 points, so the size-80 list checks in SetParameter and the tone-bin
        /// lookups match them.
        /// </summary>
        private void LF_Init()
        {
            _electricalOutputTransferReceiverdB = new Vecfun(80);
            _electricalOutputTransferTransformerdB = new Vecfun(80);
        }

        #endregion

        #region Private Data Types

        #endregion
        #region Private Variables

        private Vecfun _electricalOutputTransferReceiverdB;
        private Vecfun _electricalOutputTransferTransformerdB;

        #endregion

    }

}
