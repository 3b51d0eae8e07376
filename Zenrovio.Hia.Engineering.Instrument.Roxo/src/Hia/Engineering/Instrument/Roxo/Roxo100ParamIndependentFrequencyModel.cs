/*
 * Answers per-frequency sensitivity, saturation and gain queries for one FrequencyStep by reading
 * values from the root model's ModelData. The plain microphone, receiver and channel-gain getters
 * convert the stored decibels to linear factors and memoize them, as does the calculated
 * microphone sensitivity. The receiver and output-stage methods stay in decibels and reread the
 * data on every call. Output-stage gain is built from GetOutputSaturationGain and
 * GetCalculatedReceiverSensitivity, which also depend on whether the root model reports a BTE
 * device.
 */
using System;
using Zenrovio.Hia.Engineering.Instrument.Roxo;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Engineering.Instrument.Roxo {
    internal class Roxo100ParamIndependentFrequencyModel {
        /// <summary>
        /// Each Known flag marks that its value has been fetched; once set it is never cleared, so
        /// later changes to the root model's data are not seen by that getter.
        /// </summary>
        private bool _getMicrophoneSensitivityKnown = false;
        private double _getMicrophoneSensitivityValue = 0.0;

        private bool _getReceiverSensitivityKnown = false;
        private double _getReceiverSensitivityValue = 0.0;

        private bool _getCircuitChannelGainKnown = false;
        private double _getCircuitChannelGainValue = 0.0;

        private double _getCalculatedReceiverSensitivityValue = 0.0;

        private bool _getCalculatedMicrophoneSensitivityKnown = false;
        private double _getCalculatedMicrophoneSensitivityValue = 0.0;

        /// <summary>
        /// Supplies ModelData and IsBte; every value this class returns comes from it.
        /// </summary>
        private Roxo100ModelCalculation _rootModel;

        private int _frequency;

        public Roxo100ParamIndependentFrequencyModel(Roxo100ModelCalculation rootModel, int frequency) {
            // Rejects frequencies that are not FrequencyStep values, so every lookup below uses a
            // defined step.
            if (!Enum.IsDefined(typeof(FrequencyStep), frequency)) {
                throw new ArgumentException("Unsupported frequency specified.");
            }

            _rootModel = rootModel;

            _frequency = frequency;
        }

        public int Frequency {
            get { return _frequency; }
        }

        public virtual double GetMicrophoneSensitivity() {
            if (!_getMicrophoneSensitivityKnown) {
                double gainInDecibels = _rootModel.ModelData.GetValue(ModelDataComponent.MicrophoneSensitivity, this.Frequency);

                // Stored and returned as a linear factor, unlike the decibel results of the
                // calculated methods below.
                _getMicrophoneSensitivityValue = AudiologicalNumber.ConvertLogarithmicToLinear(gainInDecibels);

                _getMicrophoneSensitivityKnown = true;
            }

            return _getMicrophoneSensitivityValue;
        }

        public virtual double GetReceiverSensitivity() {
            if (!_getReceiverSensitivityKnown) {
                double gainInDecibels = _rootModel.ModelData.GetValue(ModelDataComponent.ReceiverSensitivity, this.Frequency);

                _getReceiverSensitivityValue = AudiologicalNumber.ConvertLogarithmicToLinear(gainInDecibels);

                _getReceiverSensitivityKnown = true;
            }

            return _getReceiverSensitivityValue;
        }

        public virtual double GetCircuitChannelGain() {
            if (!_getCircuitChannelGainKnown) {
                // Uses the field directly; it equals Frequency, so the lookup matches the other
                // getters.
                double gainInDecibels = _rootModel.ModelData.GetValue(ModelDataComponent.CircuitChannelGain, _frequency);

                _getCircuitChannelGainValue = AudiologicalNumber.ConvertLogarithmicToLinear(gainInDecibels);

                _getCircuitChannelGainKnown = true;
            }

            return _getCircuitChannelGainValue;
        }

        /// <summary>
        /// Defaults to including the earhook offsets in the receiver term.
        /// </summary>
        public virtual double GetOutputStageGain(double level_dBV) {
            return GetOutputStageGain(level_dBV, true);
        }

        public virtual double GetOutputStageGain(double level_dBV, bool includeEarhookOffsets) {
            double outputStageAnalogGainInDecibels = _rootModel.ModelData.GetValue(ModelDataComponent.OutputStageAnalogGain);

             // The saturation term always uses the earhook-inclusive receiver sensitivity; only
             // the third term follows includeEarhookOffsets.
             double outputSaturationGainInDecibels = GetOutputSaturationGain(level_dBV);
            double receiverSensitivity = GetCalculatedReceiverSensitivity(includeEarhookOffsets);
            return outputStageAnalogGainInDecibels + outputSaturationGainInDecibels + receiverSensitivity;
        }

        /// <summary>
        /// Returns the stored analog output-stage gain alone, without the saturation or receiver
        /// terms of GetOutputStageGain.
        /// </summary>
        public virtual double GetOutputStageGainWithoutReceiver(double inputLevel) {
            return _rootModel.ModelData.GetValue(ModelDataComponent.OutputStageAnalogGain);
        }

        public double GetOutputSaturationGain(double level_dBV) {
            double outputStageAnalogGainInDecibels = _rootModel.ModelData.GetValue(ModelDataComponent.OutputStageAnalogGain);

            double receiverSaturation = GetReceiverSaturation();

            double receiverSensitivity = GetCalculatedReceiverSensitivity();

            // overTheTop is the level reaching the receiver. For analog gain 10, sensitivity 100
            // and level -20 it is 90, so a saturation of 85 gives -5 and a saturation of 95 gives
            // 0.
            double overTheTop = (outputStageAnalogGainInDecibels + receiverSensitivity) + level_dBV;

            return Math.Min(receiverSaturation - overTheTop, 0); ;
        }

        public double GetReceiverSaturation() {
            double earhookOutputSaturation = 0;
            // For BTE devices the earhook receiver gain raises the saturation limit, just as it
            // raises the sensitivity.
            if (_rootModel.IsBte) {
                earhookOutputSaturation = _rootModel.ModelData.GetValue(ModelDataComponent.EarhookReceiverGain, this.Frequency);
            }
            return _rootModel.ModelData.GetValue(ModelDataComponent.ReceiverSaturation, this.Frequency) + earhookOutputSaturation;
        }

        public double GetCalculatedReceiverSensitivity() {
            return GetCalculatedReceiverSensitivity(true);
        }

        public double GetCalculatedReceiverSensitivity(bool includeEarhookOffsets) {
            double receiverSensitivity = _rootModel.ModelData.GetValue(ModelDataComponent.ReceiverSensitivity, this.Frequency);

            double earhookReceiverGain = 0;
            if (_rootModel.IsBte && includeEarhookOffsets) {
                earhookReceiverGain = _rootModel.ModelData.GetValue(ModelDataComponent.EarhookReceiverGain, this.Frequency);
            }

            // The factory offset is added whatever includeEarhookOffsets says; only the
            // frequency-dependent earhook gain is switched.
            double factoryEarhookOffset = _rootModel.ModelData.GetValue(ModelDataComponent.FactoryEarhookOffset);

            _getCalculatedReceiverSensitivityValue = (receiverSensitivity + earhookReceiverGain + factoryEarhookOffset);

            return _getCalculatedReceiverSensitivityValue;
        }

        public double GetCalculatedMicrophoneSensitivity() {
            if (!_getCalculatedMicrophoneSensitivityKnown) {
                double microphoneSensitivity = _rootModel.ModelData.GetValue(ModelDataComponent.MicrophoneSensitivity, this.Frequency);
                // The same FactoryEarhookOffset that receiver sensitivity adds is subtracted here,
                // and the difference stays in decibels.
                double factoryMicOffset = _rootModel.ModelData.GetValue(ModelDataComponent.FactoryEarhookOffset);

                _getCalculatedMicrophoneSensitivityValue = microphoneSensitivity - factoryMicOffset;

                _getCalculatedMicrophoneSensitivityKnown = true;
            }

            return _getCalculatedMicrophoneSensitivityValue;
        }

    }
}
