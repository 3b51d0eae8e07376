/*
 * Models a hearing instrument's level path from the sound at the microphone, through the
 * electrical firmware stages, to sound at the receiver, for both a broadband spectrum of 100 Hz
 * bins and arrays of pure tones. The constructor builds two named block chains. Each chain has a
 * microphone-output block, then the blocks supplied by ElectricalFirmwareModel_Tesla, then an
 * acoustic-output block. The public methods either run a whole chain or run a named start-to-end
 * range of it through ExecutePart. All methods share one mutable TeslaModelParameters instance:
 * most write CurrentMemory, and some briefly override limiting, calibration or firmware parameters
 * and then restore them. Instrument must be assigned before any calculation, because its setter
 * creates that parameters object.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Tesla.Accelerated
{
    /// <summary>
    /// Implements the Tesla model calculations on top of the two block chains. Each overload pair
    /// offers a broadband form that works per 100 Hz bin and a pure-tone form that works per tone.
    /// </summary>
    public class AcousticModel_Tesla : ITeslaModelCalculation, IModelCalculationInternal<TeslaModelParameters>, IModelCalculationInternal
    {
        /// <summary>
        /// Instrument whose parameters and firmware limits feed the model; replaced only through
        /// the Instrument setter.
        /// </summary>
        private EngineeringInstrument _instrument;
        /// <summary>
        /// Shared parameter set read by every block of both chains and by the firmware model; it
        /// stays null until Instrument is set.
        /// </summary>
        private TeslaModelParameters _parameters;
        /// <summary>
        /// Supplies the firmware block sequences inserted between the microphone and
        /// acoustic-output blocks, and reads the same parameter instance as this class.
        /// </summary>
        private readonly ElectricalFirmwareModel_Tesla _electricalFirmwareModel;
        /// <summary>
        /// Broadband chain: blocks take and return per-bin vectors, except the firmware blocks,
        /// which may yield a ModelOperand.
        /// </summary>
        private readonly SealedModelBlockCollection<Broadband100Stimulus, TeslaModelParameters, Broadband100Stimulus> _broadbandModel;
        private readonly SealedModelBlockCollection<PuretoneTo10KHzStimulus[], TeslaModelParameters, PuretoneTo10KHzStimulus[]> _puretoneModel;
        /// <summary>
        /// Cache of the 24 per-channel results of CalculateHiOutputLevelMinOclThreshold_dBSPL; null
        /// means it must be recomputed.
        /// </summary>
        private Broadband24Stimulus _hiOutputLevelMinOclThreshold_dbSPL;
        /// <summary>
        /// OCLPlusOffset value in force when the cache was filled; a different current offset
        /// invalidates the cache.
        /// </summary>
        private float _oclPlusThresholdInLastCalculation;
        /// <summary>
        /// One centre frequency in Hz per Broadband24 channel, indexed by channel number (24
        /// entries); used to place one test tone per channel.
        /// </summary>
        private static readonly int[] ChannelCenterFrequencies = { 200, 500, 800, 1100, 1400, 1700, 2000, 2300, 2700, 3000, 3300, 3600, 3900, 4200, 4500, 4800, 5200, 5600, 6300, 6900, 7500, 8100, 8800, 9400 };

        public EngineeringInstrument Instrument
        {
            get { return _instrument; }
            set
            {
                // A null instrument would leave the parameters without a source, so it is rejected
                // before any state changes.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _instrument = value;
                // Cached results belong to the previous instrument and are recomputed on next use.
                _hiOutputLevelMinOclThreshold_dbSPL = null;
                // A new parameter object replaces the old one, so any memory selection or
                // overrides made on the previous instrument do not carry over.
                _parameters = new TeslaModelParameters(_instrument, true, false, 6);
                // The firmware blocks read parameters through the firmware model, so it must get
                // this same instance to agree with the other blocks.
                _electricalFirmwareModel.Parameters = _parameters;
            }
        }

        /// <summary>
        /// Builds both chains once; the lambdas read parameters only when executed, so they follow
        /// whatever instance is in effect at run time.
        /// </summary>
        public AcousticModel_Tesla()
        {
            _electricalFirmwareModel = new ElectricalFirmwareModel_Tesla();
                // Broadband model
                _broadbandModel = ModelBlockCollection
                    .Begin<Broadband100Stimulus, TeslaModelParameters>()
                .Add<Broadband100Stimulus>("CalculateMicOutput", (input, parameters) =>
                    {
                        // Per-bin microphone plumbing gain from the current memory's parameters.
                        Broadband100Stimulus micPlumbingGain = parameters.MicrophoneSensitivity;
                        float microphoneScaling = TeslaConstants.ModelCorrectionFactor - TeslaConstants.MicLevelUsedToMeasuredbV; // Cal values are given in dBFS at the mic input.
                        // Bin-wise sum; for example, a 60 dB input with -3 dB sensitivity in a bin
                        // gives 57 plus the scaling term in that bin.
                        Broadband100Stimulus microphoneInput = input + micPlumbingGain + microphoneScaling;
                        // Keeps the microphone-stage result in LastTeslaResults so it can be read
                        // after a run.
                        LastTeslaResults.MicrophoneInput = microphoneInput;
                        return microphoneInput;
                    })
                    .Add<Broadband100Stimulus>(_electricalFirmwareModel.BroadbandModelBlocks)
                    .Add<Broadband100Stimulus>("CalcAcousticOutput", (input, parameters) =>
                        {
                            Broadband100Stimulus receiverPlumbingGain = parameters.ReceiverSensitivity;
                            Broadband100Stimulus maxOutputByReceiver = parameters.SystemSaturation;
                            bool limitToSaturation = parameters.LimitToSaturation;
                            Broadband100Stimulus acousticPlumbingItemGain = parameters.AcousticPlumbingItemGain;

                            // Adds back MicLevelUsedToMeasuredbV, which the microphone block
                            // subtracted, so the pair cancels across a full run.
                            Broadband100Stimulus output = input + receiverPlumbingGain + TeslaConstants.MicLevelUsedToMeasuredbV;
                            // Bin-wise minimum against the receiver's saturation curve.
                            Broadband100Stimulus max = VectorMath.Min(output, maxOutputByReceiver);
                            // The clipped curve is used only while LimitToSaturation is set;
                            // several methods clear it briefly to get the unclipped stage gain.
                            Broadband100Stimulus limited = limitToSaturation ? max : output;
                            // Plumbing gain is applied after limiting, so it is never clipped.
                            // Example: output 120, saturation 115, limiting on gives 115, and
                            // plumbing +2 gives 117.
                            Broadband100Stimulus final = limited + acousticPlumbingItemGain;

                            LastTeslaResults.AcousticOutput = final;

                            return final;
                        })
                    .End();

                // Puretone model
                _puretoneModel = ModelBlockCollection
                    .Begin<PuretoneTo10KHzStimulus[], TeslaModelParameters>()
                    .Add<PuretoneTo10KHzStimulus[]>("CalculateMicOutput", (input, parameters) =>
                    {
                        // A single tone is widened into a full spectrum in which only that tone
                        // has a value, so the firmware blocks always see every tone.
                        if (input.Length == 1)
                        {
                            input = MakeSpectrum(input.First());
                        }

                        Broadband100Stimulus micPlumbingGain = parameters.MicrophoneSensitivity;
                        float microphoneScaling = TeslaConstants.ModelCorrectionFactor - TeslaConstants.MicLevelUsedToMeasuredbV; // Cal values are given in dBFS at the mic input.

                        for (int i = 0; i < input.Length; i++)
                        {
                            // The tone's enum value is used directly as the bin index into the
                            // sensitivity vector. Values are updated in place in the array being
                            // passed along, which is the caller's array when it holds more than
                            // one tone.
                            input[i].Value += micPlumbingGain[(int)input[i].Tone] + microphoneScaling;
                        }

                        return input;
                    })
                    .Add<PuretoneTo10KHzStimulus[]>(_electricalFirmwareModel.PuretoneModelBlocks)
                    .Add<PuretoneTo10KHzStimulus[]>("CalcAcousticOutput", (input, parameters) =>
                        {
                            // Unlike the microphone block, this block writes into a new array and
                            // leaves its input untouched.
                            PuretoneTo10KHzStimulus[] result = new PuretoneTo10KHzStimulus[input.Length];
                            float[] receiverPlumbingGain = parameters.ReceiverSensitivity.Data;
                            float[] maxOutputByReceiver = parameters.SystemSaturation.Data;
                            bool limitToSaturation = parameters.LimitToSaturation;
                            float[] acousticPlumbingItemGain = parameters.AcousticPlumbingItemGain.Data;

                            for (int i = 0; i < input.Length; i++)
                            {
                                // Tone enum value doubles as the index into each per-bin parameter
                                // array, as in the microphone block.
                                int tone = (int)input[i].Tone;
                                // Same sequence as the broadband block, applied to one tone:
                                // receiver gain and the constant are added, the result is clipped
                                // if limiting is on, and plumbing gain is added after clipping.
                                float output = input[i].Value + receiverPlumbingGain[tone] + TeslaConstants.MicLevelUsedToMeasuredbV;
                                float max = Math.Min(output, maxOutputByReceiver[tone]);
                                float limited = limitToSaturation ? max : output;
                                float final = limited + acousticPlumbingItemGain[tone];

                                result[i] = new PuretoneTo10KHzStimulus(input[i].Tone, final);
                            }

                            return result;
                        })
                    .End();

        }

        /// <summary>
        /// Builds one entry per PuretoneTo10KHz value, in the order Enum.GetValues returns them,
        /// carrying the given tone's value and 0 for every other tone.
        /// </summary>
        private PuretoneTo10KHzStimulus[] MakeSpectrum(PuretoneTo10KHzStimulus puretoneTo10KHzStimulus)
        {
            Array values = Enum.GetValues(typeof(PuretoneTo10KHz));
            var spectrum = new PuretoneTo10KHzStimulus[values.Length];
            int idx = 0;
            foreach (PuretoneTo10KHz value in values)
            {
                // Tones are compared by enum value, so an input tone outside the enum is matched
                // nowhere and every entry gets 0.
                float tonValue = (puretoneTo10KHzStimulus.Tone == value) ? puretoneTo10KHzStimulus.Value : 0;
                spectrum[idx] = new PuretoneTo10KHzStimulus(value, tonValue);
                idx++;
            }
            return spectrum;
        }
        /// <summary>
        /// Runs the whole broadband chain, from microphone to acoustic output, for the given
        /// memory.
        /// </summary>
        public Broadband100Stimulus CalculateAcousticOutput(Broadband100Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            Broadband100Stimulus output = _broadbandModel.Execute(input, _parameters);

            return output;
        }

        /// <summary>
        /// Runs the full pure-tone chain once per input tone. Each run sees one tone, which the
        /// microphone block widens into a spectrum, so tones cannot affect each other's firmware
        /// processing.
        /// </summary>
        public PuretoneTo10KHzStimulus[] CalculateAcousticOutput(PuretoneTo10KHzStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;

                // To keep with legacy model implementation we need to calculate each of the tones independently
                // and isolate the ITE2 tone output
                List<PuretoneTo10KHzStimulus> outputList = new List<PuretoneTo10KHzStimulus>();
                int length = input.Length;
                for (int i = 0; i < length; i++)
                {
                    PuretoneTo10KHzStimulus puretoneStimulus = input[i];
                    // A one-element array always triggers the spectrum expansion in the microphone
                    // block.
                    PuretoneTo10KHzStimulus[] puretoneOutputSpectrum = _puretoneModel.Execute(new[] { puretoneStimulus }, _parameters);
                    // From the full output spectrum, only the entry for the tone that was fed in
                    // is kept. For example, with inputs 1 kHz and 2 kHz, the 1 kHz entry comes
                    // from the first run and the 2 kHz entry from the second.
                    var puretoneOutputSpectrumArray = puretoneOutputSpectrum.Where(x => x.Tone == puretoneStimulus.Tone);
                    // First throws InvalidOperationException if the output spectrum has no entry
                    // for that tone.
                    outputList.Add(puretoneOutputSpectrumArray.First());
                }

            return outputList.ToArray();
        }

        /// <summary>
        /// Gives the digital-stage output level: the receiver-input stage on a default stimulus,
        /// plus the unclipped acoustic-output stage gain on a default stimulus.
        /// </summary>
        public Broadband100Stimulus CalculateDigitalStageOutputLevel(int memory)
        {
            _parameters.CurrentMemory = memory;

            Broadband100Stimulus receiverInput = _broadbandModel.ExecutePart<Broadband100Stimulus, Broadband100Stimulus>(new Broadband100Stimulus(), _parameters, "CalcReceiverInputBroadband", "CalcReceiverInputBroadband");

            bool isLimiting = _parameters.LimitToSaturation;
            // Limiting is switched off so the stage gain is not cut by SystemSaturation; the
            // caller's setting is put back right after.
            _parameters.LimitToSaturation = false;
            Broadband100Stimulus acousticOutput = _broadbandModel.ExecutePart<Broadband100Stimulus, Broadband100Stimulus>(new Broadband100Stimulus(), _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
            _parameters.LimitToSaturation = isLimiting;

            // The two stage results are added bin by bin.
            return receiverInput + acousticOutput;
        }

        public PuretoneTo10KHzStimulus[] CalculateDigitalStageOutputLevel(PuretoneTo10KHz[] tones, int memory)
        {
            _parameters.CurrentMemory = memory;

            // Each requested tone is given a value of 0, so each stage's output is its gain at
            // that tone.
            PuretoneTo10KHzStimulus[] inputs = tones.Select(tone => new PuretoneTo10KHzStimulus(tone, 0)).ToArray();
            PuretoneTo10KHzStimulus[] receiverInput = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(inputs, _parameters, "CalcReceiverInputPuretone", "CalcReceiverInputPuretone");

            bool isLimiting = _parameters.LimitToSaturation;
            _parameters.LimitToSaturation = false;
            // A fresh zero-valued array is built for the acoustic stage rather than reusing
            // inputs.
            PuretoneTo10KHzStimulus[] acousticOutput = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(tones.Select(tone => new PuretoneTo10KHzStimulus(tone, 0)).ToArray(), _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
            _parameters.LimitToSaturation = isLimiting;

            // The receiver-input array is reused as the result and updated in place. This relies
            // on both stage outputs keeping the order and length of tones.
            PuretoneTo10KHzStimulus[] digitalOutputLevels = receiverInput;
            for (int i = 0; i < tones.Length; i++)
            {
                digitalOutputLevels[i].Value += acousticOutput[i].Value;
            }

            return digitalOutputLevels;
        }

        /// <summary>
        /// Runs only the microphone-output block, with CalibrationAdjustment held at 0 during the
        /// run and restored afterwards.
        /// </summary>
        public Broadband100Stimulus CalculateInputStageLevel(Broadband100Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            float calibrationAdjustment = _parameters.CalibrationAdjustment;
            _parameters.CalibrationAdjustment = 0;
            Broadband100Stimulus result = _broadbandModel.ExecutePart<Broadband100Stimulus, Broadband100Stimulus>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");
            _parameters.CalibrationAdjustment = calibrationAdjustment;
            return result;
        }

        /// <summary>
        /// Pure-tone form of the input-stage level: CalibrationAdjustment is zeroed only while the
        /// microphone block runs. A single tone comes back widened to a full spectrum.
        /// </summary>
        public PuretoneTo10KHzStimulus[] CalculateInputStageLevel(PuretoneTo10KHzStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            float calibrationAdjustment = _parameters.CalibrationAdjustment;
            _parameters.CalibrationAdjustment = 0;
            PuretoneTo10KHzStimulus[] result = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");
            _parameters.CalibrationAdjustment = calibrationAdjustment;
            return result;
        }

        /// <summary>
        /// Runs only the acoustic-output block, so the result is clipped whenever LimitToSaturation
        /// is currently set.
        /// </summary>
        public Broadband100Stimulus CalculateOutputStageLevel(Broadband100Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _broadbandModel.ExecutePart<Broadband100Stimulus, Broadband100Stimulus>(input, _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
        }

        public PuretoneTo10KHzStimulus[] CalculateOutputStageLevel(PuretoneTo10KHzStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(input, _parameters, "CalcAcousticOutput", "CalcAcousticOutput"); 
        }

        /// <summary>
        /// Runs from the microphone block through the fast log-mean block and returns the 24
        /// channel detector levels from the resulting operand.
        /// </summary>
        public Broadband24Stimulus CalculateInputToLevelDetect(Broadband100Stimulus input, int memory)  // aka "DetectorLevels
        {
            _parameters.CurrentMemory = memory;
            ElectricalFirmwareModel_Tesla.ModelOperand data = _broadbandModel.ExecutePart<Broadband100Stimulus, ElectricalFirmwareModel_Tesla.ModelOperand>(input, _parameters, "CalculateMicOutput", "CalcFastLogMeanBroadband");
            return data.FastLogMean;
        }

        /// <summary>
        /// Pure-tone form of the detector levels: the 24 channel levels are returned as 24 tones at
        /// the channel centre frequencies, whatever tones were passed in.
        /// </summary>
        public PuretoneTo10KHzStimulus[] CalculateInputToLevelDetect(PuretoneTo10KHzStimulus[] input, int memory)
        {
            int[] channelsInHz = ChannelCenterFrequencies;

            _parameters.CurrentMemory = memory;
            ElectricalFirmwareModel_Tesla.ModelOperand data = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], ElectricalFirmwareModel_Tesla.ModelOperand>(input, _parameters, "CalculateMicOutput", "CalcFastLogMeanPuretone");
            Broadband24Stimulus detectorLevels = data.FastLogMean;
            var pureToneLevelDetector = new PuretoneTo10KHzStimulus[channelsInHz.Length];

            for (int i = 0; i < channelsInHz.Length; i++)
            {
                // Channel i's centre frequency becomes the tone and detector level i becomes its
                // value; for example, channel 0 maps to a 200 Hz tone.
                pureToneLevelDetector[i] = new PuretoneTo10KHzStimulus((channelsInHz[i]).PureToneTo10KHz(), 0) { Value = detectorLevels[i] };
            }

            return (pureToneLevelDetector);
        }

        public float CalculateInputToLevelDetectForChannel(Broadband24 channel, int memory)
        {
            // Integer division turns the channel frequency into a 100 Hz bin index; for example, a
            // 1100 Hz channel gives bin 11.
            int indexTo100Hz = channel.Frequency() / 100;
            // Uses the current parameters and the given calibration level; the memory argument is
            // not applied to the parameters here.
            return InputToLevelDetectForChannelInternal(indexTo100Hz, -26.9f);
        }

        /// <summary>
        /// Same computation for the 16-channel band set, with its own calibration level.
        /// </summary>
        public float CalculateInputToLevelDetectForChannel(Broadband16To10KHz channel, int memory)
        {
            int indexTo100Hz = channel.Frequency() / 100;
            return InputToLevelDetectForChannelInternal(indexTo100Hz, -25);
        }

        /// <summary>
        /// Combines the hybrid input response with microphone sensitivity, takes that curve
        /// relative to its 1 kHz bin, reads the requested bin, subtracts the calibration level and
        /// adds 85.
        /// </summary>
        private float InputToLevelDetectForChannelInternal(int indexTo100Hz, float calLevel_dBFS)
        {
            // For Final firmware the mix filter takes the mic level in the 1kHz band.
            Broadband100Stimulus res = _parameters.HybridInputResponse;
            Broadband100Stimulus sens = _parameters.MicrophoneSensitivity;
            Broadband100Stimulus sum = res + sens;
            const Broadband100 refFreq = Broadband100._1KHz;
            int refIndexTo100Hz = refFreq.Frequency() / 100;
            float refValue = sum[refIndexTo100Hz];
            // Normalising to the 1 kHz value makes the 1 kHz bin read 0, so other bins are
            // expressed relative to the reference band.
            Broadband100Stimulus diff = sum - refValue;
            float micDetectorLevelOfCal = diff[indexTo100Hz];
            // Example: a sum of 10 at 1 kHz and 12 at bin 11 gives a difference of 2; with a
            // calibration level of -26.9, the result is 2 + 26.9 + 85 = 113.9.
            float res2 = micDetectorLevelOfCal - calLevel_dBFS + 85f;
            return res2;
        }

        /// <summary>
        /// Starts at the firmware-input block, skipping the microphone stage. It does not set
        /// CurrentMemory, so it uses whichever memory the last call selected.
        /// </summary>
        public Broadband24Stimulus CalculateDetectorLevels(Broadband100Stimulus input) // aka "DetectorLevels
        {
            ElectricalFirmwareModel_Tesla.ModelOperand data = _broadbandModel.ExecutePart<Broadband100Stimulus, ElectricalFirmwareModel_Tesla.ModelOperand>(input, _parameters, "CalcFirmwareInputBroadband", "CalcFastLogMeanBroadband");
            return data.FastLogMean;
        }

        /// <summary>
        /// Returns the firmware-input level with the calibration adjustment taken back out.
        /// </summary>
        public Broadband100Stimulus CalculateElectricalInputLevel(Broadband100Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            ElectricalFirmwareModel_Tesla.ModelOperand data = _broadbandModel.ExecutePart<Broadband100Stimulus, ElectricalFirmwareModel_Tesla.ModelOperand>(input, _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband");
            return data.FirmwareInput - _parameters.CalibrationAdjustment;
        }

        /// <summary>
        /// Pure-tone form: subtracts the calibration adjustment from each tone's firmware-input
        /// level and keeps the tones.
        /// </summary>
        public PuretoneTo10KHzStimulus[] CalculateElectricalInputLevel(PuretoneTo10KHzStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            ElectricalFirmwareModel_Tesla.ModelOperand data = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], ElectricalFirmwareModel_Tesla.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone");
            return data.PuretoneFirmwareInput.Select(value => new PuretoneTo10KHzStimulus(value.Tone, value.Value - _parameters.CalibrationAdjustment)).ToArray();
        }

        /// <summary>
        /// Computes per-tone digital-stage gain. The input goes through the microphone stage, then
        /// the firmware output is measured one tone at a time, and the firmware-input level is
        /// subtracted from it.
        /// </summary>
        public PuretoneTo10KHzStimulus[] CalculateDigitalStageGainForSpeechAcousticTranslation(PuretoneTo10KHzStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;

            PuretoneTo10KHzStimulus[] micOutput = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");
            // The firmware-input level is computed from the microphone output, so the final
            // difference covers only the firmware stages after the input stage.
            PuretoneTo10KHzStimulus[] electricalInputGain = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], ElectricalFirmwareModel_Tesla.ModelOperand>(micOutput, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;

            // To keep with legacy model implementation we need to calculate each of the tones independently
            // and isolate the ITE2 tone output
            List<PuretoneTo10KHzStimulus> digitalOutList = new List<PuretoneTo10KHzStimulus>();
            for (int i = 0; i < micOutput.Length; i++)
            {
                var puretoneStimulus = micOutput[i];
                // Each tone is run alone, starting at the firmware-input block and ending at the
                // firmware-output block, so the microphone block's spectrum expansion does not
                // happen in this range.
                var puretoneOutputSpectrum = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(new[] { puretoneStimulus }, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareOutputBroadband");
                var puretoneOutputSpectrumArray = puretoneOutputSpectrum.Where(x => x.Tone == puretoneStimulus.Tone);
                digitalOutList.Add(puretoneOutputSpectrumArray.First());
            }
            PuretoneTo10KHzStimulus[] digitalOut = digitalOutList.ToArray();
            // Subtracts the two arrays element by element; the per-tone list and
            // electricalInputGain must line up in order and length.
            return VectorMath.Subtract(digitalOut, electricalInputGain);
        }

        /// <summary>
        /// Treats input as a level already at the firmware input and maps it to the 24 channel
        /// detector levels.
        /// </summary>
        public Broadband24Stimulus CalculateFirmwareInputToDetectorLevel(Broadband100Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            // Firmware-input stage response to a default stimulus; it is used as a per-bin offset.
            Broadband100Stimulus basePowerAdjust = _broadbandModel.ExecutePart<Broadband100Stimulus, ElectricalFirmwareModel_Tesla.ModelOperand>(new Broadband100Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;

            // The offset is subtracted first because the next run passes through the
            // firmware-input stage again.
            Broadband100Stimulus adjustedInput = input - basePowerAdjust;

            // Runs from the firmware input through the fast log-mean block on the offset input.
            ElectricalFirmwareModel_Tesla.ModelOperand data = _broadbandModel.ExecutePart<Broadband100Stimulus, ElectricalFirmwareModel_Tesla.ModelOperand>(adjustedInput, _parameters, "CalcFirmwareInputBroadband", "CalcFastLogMeanBroadband");
            return data.FastLogMean;
        }

        /// <summary>
        /// Pure-tone form: the per-tone firmware-input gain, measured on input itself, is
        /// subtracted before the detector run. Each tone's level is then taken as its largest
        /// channel detector level.
        /// </summary>
        public PuretoneTo10KHzStimulus[] CalculateFirmwareInputToDetectorLevel(PuretoneTo10KHzStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;

            var electricalInputGain = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], ElectricalFirmwareModel_Tesla.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;

            IEnumerable<PuretoneTo10KHzStimulus> inputAfterElecGain = Enumerable.Range(0, input.Length).Select(idx => new PuretoneTo10KHzStimulus(input[idx].Tone, input[idx].Value - electricalInputGain[idx].Value));

            // Two-dimensional result, indexed by input tone and then by Broadband24 channel.
            float[,] data = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], ElectricalFirmwareModel_Tesla.ModelOperand>(inputAfterElecGain.ToArray(), _parameters, "CalcFirmwareInputPuretone", "CalcFastLogMeanPuretone").PuretoneFastLogMean;
            var detectorLevels = new PuretoneTo10KHzStimulus[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                // The maximum starts at 0, so a tone whose channel levels are all negative reports
                // 0. Example: channel levels -5, 3 and 1 give 3.
                float max = 0;
                for (int j = 0; j < Enumerator<Broadband24>.Length; j++)
                {
                    max = Math.Max(max, data[i, j]);
                }
                detectorLevels[i] = new PuretoneTo10KHzStimulus(input[i].Tone, max);
            }
            return detectorLevels;
        }

        /// <summary>
        /// Treats input as a firmware-input level, cancels the firmware-input stage offset, runs to
        /// the receiver input, and converts to output level using receiver sensitivity and a fixed
        /// 74 dB.
        /// </summary>
        public Broadband100Stimulus CalculateFirmwareInputToHearingInstrumentOutputLevel(Broadband100Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;

            Broadband100Stimulus basePowerAdjust = _broadbandModel.ExecutePart<Broadband100Stimulus, ElectricalFirmwareModel_Tesla.ModelOperand>(new Broadband100Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;

            Broadband100Stimulus adjustedInput = input - basePowerAdjust;

            Broadband100Stimulus data = _broadbandModel.ExecutePart<Broadband100Stimulus, Broadband100Stimulus>(adjustedInput, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");

            return data + _parameters.ReceiverSensitivity + 74f; //  74dB is max full scale dBspl output on Vic hardware.
        }

        /// <summary>
        /// Pure-tone form: the per-tone firmware-input gain is measured on input itself and
        /// subtracted, then the receiver-input result gets receiver sensitivity plus 74 dB.
        /// </summary>
        public PuretoneTo10KHzStimulus[] CalculateFirmwareInputToHearingInstrumentOutputLevel(PuretoneTo10KHzStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;

            var electricalInputGain = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], ElectricalFirmwareModel_Tesla.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;

            PuretoneTo10KHzStimulus[] inputAfterElecGain = Enumerable.Range(0, input.Length).Select(index => new PuretoneTo10KHzStimulus(input[index].Tone, input[index].Value - electricalInputGain[index].Value)).ToArray();

            var data = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(inputAfterElecGain, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone");

            for (int i = 0; i < data.Length; i++)
            {
                // Receiver sensitivity is indexed by the tone's enum value, in the same way as the
                // chain blocks.
                data[i].Value += _parameters.ReceiverSensitivity.Data[(int)data[i].Tone] + 74f; //  74dB is max full scale dBspl output on Vic hardware.
            }

            return data;
        }

        /// <summary>
        /// Electrical gain here means the range from the firmware-input block to the receiver-input
        /// block, with no microphone or acoustic stages.
        /// </summary>
        public Broadband100Stimulus CalculateElectricalGain(Broadband100Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;

            return _broadbandModel.ExecutePart<Broadband100Stimulus, Broadband100Stimulus>(input, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
        }

        /// <summary>
        /// Pure-tone form of the firmware-input to receiver-input run.
        /// </summary>
        public PuretoneTo10KHzStimulus[] CalculateElectricalGain(PuretoneTo10KHzStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;

            return _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(input, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone");
        }

        /// <summary>
        /// Combines microphone sensitivity, without the measurement level, with the firmware-input
        /// stage offset for a default stimulus, less the calibration adjustment. The result does
        /// not depend on input.
        /// </summary>
        public Broadband100Stimulus CalculateMicrophonePlusElectricalInputGain(Broadband100Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;

            Broadband100Stimulus basePowerAdjust = _broadbandModel.ExecutePart<Broadband100Stimulus, ElectricalFirmwareModel_Tesla.ModelOperand>(new Broadband100Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;

            Broadband100Stimulus micSensitivity = _parameters.MicrophoneSensitivity;

            return micSensitivity - TeslaConstants.MicLevelUsedToMeasuredbV + basePowerAdjust - _parameters.CalibrationAdjustment;
        }

        /// <summary>
        /// This calculation is not provided for this model and always throws NotSupportedException.
        /// </summary>
        public Broadband100Stimulus CalculateElectricalInputToLevelDetectGainForSpeechAcousticTranslation(Broadband100Stimulus input, int memory)
        {
            throw new NotSupportedException("This ModelCalculationType is not supported. Please contact Alex Morgan if you need this model calculation");
        }

        /// <summary>
        /// Same block range as CalculateElectricalGain, from firmware input to receiver input.
        /// </summary>
        public Broadband100Stimulus CalculateFirmwareInputToReceiverInput(Broadband100Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _broadbandModel.ExecutePart<Broadband100Stimulus, Broadband100Stimulus>(input, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
        }

        /// <summary>
        /// Pure-tone form of the firmware-input to receiver-input run.
        /// </summary>
        public PuretoneTo10KHzStimulus[] CalculateFirmwareInputToReceiverInput(PuretoneTo10KHzStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(input, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone");
        }

        /// <summary>
        /// Derives the microphone output that yields the given detector levels. It then runs the
        /// firmware from the firmware-output block to the receiver input, using the supplied
        /// per-channel gain in place of the gain the model would compute.
        /// </summary>
        public void CalculateMicrophoneOutputAndReceiverInput(Broadband24Stimulus detectorLevels, Broadband24Stimulus gain, int memory, out Broadband100Stimulus micOutput, out Broadband100Stimulus receiverInput)
        {
            _parameters.CurrentMemory = memory;
            // The microphone output includes CalibrationAdjustment, which is later removed from
            // receiverInput.
            micOutput = CalculateMicrophoneOutputLevelFromDetectorLevel(detectorLevels);

            // Runs only the firmware-input block to get both the firmware input and its power for
            // the operand below.
            ElectricalFirmwareModel_Tesla.ModelOperand adjustedInput = _broadbandModel.ExecutePart<Broadband100Stimulus, ElectricalFirmwareModel_Tesla.ModelOperand>(micOutput, _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband");
            // Starts at the firmware-output block with a hand-built operand, so OCLChannelGain
            // comes from the caller and is not recomputed from levels.
            receiverInput = _broadbandModel.ExecutePart<ElectricalFirmwareModel_Tesla.ModelOperand, Broadband100Stimulus>(new ElectricalFirmwareModel_Tesla.ModelOperand
                                                                                                                          {
                                                                                                                              OCLChannelGain = gain,
                                                                                                                              FirmwareInput = adjustedInput.FirmwareInput,
                                                                                                                              FirmwareInputPower = adjustedInput.FirmwareInputPower
                                                                                                                          }, _parameters, "CalcFirmwareOutputBroadband", "CalcReceiverInputBroadband");

            receiverInput = receiverInput - _parameters.CalibrationAdjustment;
        }

        /// <summary>
        /// Returns the full unclipped analog gain at one tone. It sums microphone plumbing,
        /// absolute digital input-stage gain, receiver-input stage gain at 0 input, and acoustic
        /// stage gain without limiting.
        /// </summary>
        public float CalculateFullAnalogWithoutSaturationConsideration(PuretoneTo10KHz frequency, int memory)
        {
            _parameters.CurrentMemory = memory;

            // Fixed 50 dB level at the microphone, used to probe the firmware-input stage.
            const float micInputLevel = 50;
            float plumbing_dB = _parameters.MicrophoneSensitivity[(int)frequency] - TeslaConstants.MicLevelUsedToMeasuredbV;
            float outputLevelToMic_dBFSpl = plumbing_dB + micInputLevel;
            float firmwareInput_dBFS_per_FSin_Root_dbFS = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], ElectricalFirmwareModel_Tesla.ModelOperand>(new[] { new PuretoneTo10KHzStimulus(frequency, outputLevelToMic_dBFSpl) }, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput[0].Value;
            // Firmware-input gain relative to the level at the microphone, without calibration.
            // Example: plumbing -2 gives 48 at the microphone; a firmware input of 40 with
            // calibration 1 gives 40 - 48 - 1 = -9.
            float absDgsGain_dB = firmwareInput_dBFS_per_FSin_Root_dbFS - outputLevelToMic_dBFSpl - _parameters.CalibrationAdjustment;
            float firmwareInDBpp = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(new[] { new PuretoneTo10KHzStimulus(frequency, 0) }, _parameters, "CalcReceiverInputPuretone", "CalcReceiverInputPuretone")[0].Value;

            bool isLimiting = _parameters.LimitToSaturation;
            // Limiting is switched off so saturation does not reduce the acoustic stage gain; the
            // previous setting is restored right after.
            _parameters.LimitToSaturation = false;
            float acousticOutput = _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(new[] { new PuretoneTo10KHzStimulus(frequency, 0) }, _parameters, "CalcAcousticOutput", "CalcAcousticOutput")[0].Value;
            _parameters.LimitToSaturation = isLimiting;

            return plumbing_dB + absDgsGain_dB + firmwareInDBpp + acousticOutput;
        }

        /// <summary>
        /// Measures the acoustic output per channel with several firmware parameters forced, caches
        /// the 24 results, and returns the one for the given channel. It recomputes only when the
        /// cache is empty or OCLPlusOffset has changed.
        /// </summary>
        public float CalculateHiOutputLevelMinOclThreshold_dBSPL(Broadband24 channel)
        {
            int channelCount = Enumerator<Broadband24>.Length;

            // Parameters returns the same instance as _parameters, so both names read the same
            // offset.
            if (_hiOutputLevelMinOclThreshold_dbSPL == null || _oclPlusThresholdInLastCalculation != Parameters.OCLPlusOffset)
            {
                // Clearing first means a failed recomputation leaves the cache empty, so the next
                // call tries again.
                _hiOutputLevelMinOclThreshold_dbSPL = null;
                // Current values are snapshotted so the finally block can write them back after
                // the forced settings.
                var oclIn = _parameters.OCLThreshold.ToArray();

                var gtk1 = _parameters.GTK1.ToArray();
                var gtk2 = _parameters.GTK2.ToArray();
                var gtk3 = _parameters.GTK3.ToArray();
                var cr3 = _parameters.CR3.ToArray();
                var oclPlusOffsetIn = _parameters.OCLPlusOffset;
                var vcPositionIn = _parameters.VolumeControlPosition;
                // Minimum allowed value of parameter 117 from the Final memory's firmware data,
                // used as the forced value below.
                var minVolumeControlPosition = (float)_instrument.FirmwareData.GetMinValue(MemoryTypeID.Final, (ParamIdentifier)117, 0);
                // Full on ocl on each channel
                for (int i = 0; i < channelCount; i++)
                {
                    // Overrides are written for every channel of the Final memory before the
                    // measurement.
                    _parameters.Set((ParamIdentifier)117, MemoryTypeID.Final, i, minVolumeControlPosition, true);
                    _parameters.Set((ParamIdentifier)9313, MemoryTypeID.Final, i, 20, true);
                    _parameters.Set((ParamIdentifier)9314, MemoryTypeID.Final, i, 20, true);
                    _parameters.Set((ParamIdentifier)9315, MemoryTypeID.Final, i, 20, true);
                    _parameters.Set((ParamIdentifier)9311, MemoryTypeID.Final, i, 1, true);
                }
                _parameters.Set((ParamIdentifier)127, MemoryTypeID.Final, 0, 21, true);

                try
                {
                    // One 110 dB tone per channel at that channel's centre frequency, run in
                    // memory 0. Through CalculateAcousticOutput, each tone is processed on its
                    // own, and CurrentMemory stays 0 afterwards.
                    var acousticOutput = CalculateAcousticOutput(Enumerator<Broadband24>.Values.Select(c => new PuretoneTo10KHzStimulus(c.Frequency().PureToneTo10KHz(), 110)).ToArray(), 0);
                    _hiOutputLevelMinOclThreshold_dbSPL = new Broadband24Stimulus(acousticOutput.Select(value => value.Value));
                    // Records the offset that the cache was built with.
                    _oclPlusThresholdInLastCalculation = Parameters.OCLPlusOffset;
                }
                finally
                {
                    // Runs even if the measurement throws, so the forced values do not stay in the
                    // parameters.
                    for (int i = 0; i < channelCount; i++)
                    {
                        // Parameter 117 receives the OCLThreshold snapshot less the OCLPlusOffset
                        // snapshot for each channel.
                        _parameters.Set((ParamIdentifier)117, MemoryTypeID.Final, i, oclIn[i] - oclPlusOffsetIn, true);
                        _parameters.Set((ParamIdentifier)9313, MemoryTypeID.Final, i, gtk1[i], true);
                        _parameters.Set((ParamIdentifier)9314, MemoryTypeID.Final, i, gtk2[i], true);
                        _parameters.Set((ParamIdentifier)9315, MemoryTypeID.Final, i, gtk3[i], true);
                        _parameters.Set((ParamIdentifier)9311, MemoryTypeID.Final, i, cr3[i], false);
                    }

                    _parameters.Set((ParamIdentifier)127, MemoryTypeID.Final, 0, vcPositionIn, true); // VC position
                }
            }
            // Indexes the cache by the channel's enum value.
            return _hiOutputLevelMinOclThreshold_dbSPL[(int)channel];
        }

        /// <summary>
        /// Forces parameters 9311 to 9315 on every channel, measures the acoustic output of a 50 dB
        /// tone at the channel's centre frequency in memory 0, and returns that gain minus 20.
        /// </summary>
        public float CalculateGainAtCompressionThresholdAcousticToDigitalDifference(Broadband24 channel)
        {
            var voriginal = new Broadband24StimulusDouble();
            var porlOriginal = new Broadband24StimulusDouble();
            var porhOriginal = new Broadband24StimulusDouble();
            var wbOriginal = new Broadband24StimulusDouble();
            var ratio = new Broadband24StimulusDouble();
            try
            {
                // CurrentMemory is set to 0 for the measurement and is not restored afterwards.
                _parameters.CurrentMemory = 0;

                const double cr = 1;
                const float minPoorOne = 20;

                // The maximum of 9312 at index 0 is applied to all channels.
                double ratioToUse = _instrument.FirmwareData.GetMaxValue(MemoryTypeID.Final, (ParamIdentifier)9312, 0);

                for (int i = 0; i < Enumerator<Broadband24>.Length; i++)
                {
                    // Originals are read from the instrument, not from _parameters, and the
                    // finally block writes them back through _parameters.
                    voriginal[i] = _instrument.GetParamValue(MemoryTypeID.Final, (ParamIdentifier)9311, i);
                    _parameters.Set((ParamIdentifier)9311, MemoryTypeID.Final, i, (float)cr, true);

                    ratio[i] = _instrument.GetParamValue(MemoryTypeID.Final, (ParamIdentifier)9312, i);
                    _parameters.Set((ParamIdentifier)9312, MemoryTypeID.Final, i, (float ) ratioToUse, true);

                    porlOriginal[i] = _instrument.GetParamValue(MemoryTypeID.Final, (ParamIdentifier)9313, i);
                    _parameters.Set((ParamIdentifier)9313, MemoryTypeID.Final, i, minPoorOne, true);

                    porhOriginal[i] = _instrument.GetParamValue(MemoryTypeID.Final, (ParamIdentifier)9314, i);
                    _parameters.Set((ParamIdentifier)9314, MemoryTypeID.Final, i, minPoorOne, true);

                    wbOriginal[i] = _instrument.GetParamValue(MemoryTypeID.Final, (ParamIdentifier)9315, i);
                    _parameters.Set((ParamIdentifier)9315, MemoryTypeID.Final, i, minPoorOne, true);
                }

                const float micLevel = 50;
                // A single tone at the requested channel's centre frequency, taken from
                // ChannelCenterFrequencies by the channel's index.
                PuretoneTo10KHzStimulus result = (CalculateAcousticOutput(new[] { new PuretoneTo10KHzStimulus(ChannelCenterFrequencies[(int)channel].PureToneTo10KHz(), micLevel) }, 0))[0];
                float compThreshAndMinDigitalGain = result.Value - micLevel;

                // Example: an output of 95 dB for the 50 dB tone gives 45 dB of gain, and
                // subtracting 20 returns 25.
                return compThreshAndMinDigitalGain - minPoorOne;
            }
            finally
            {
                // Restores all five parameters on every channel, whether or not the measurement
                // threw.
                for (int i = 0; i < Enumerator<Broadband24>.Length; i++)
                {
                    _parameters.Set((ParamIdentifier)9311, MemoryTypeID.Final, i, (float)voriginal[i], true);
                    _parameters.Set((ParamIdentifier)9312, MemoryTypeID.Final, i, (float)ratio[i], true);
                    _parameters.Set((ParamIdentifier)9313, MemoryTypeID.Final, i, (float)porlOriginal[i], true);
                    _parameters.Set((ParamIdentifier)9314, MemoryTypeID.Final, i, (float)porhOriginal[i], true);
                    _parameters.Set((ParamIdentifier)9315, MemoryTypeID.Final, i, (float)wbOriginal[i], true);
                }
            }
        }

        /// <summary>
        /// Runs the pure-tone chain from the microphone block to the receiver input, skipping the
        /// acoustic-output block.
        /// </summary>
        public PuretoneTo10KHzStimulus[] CalculateMicrophoneInputToReceiverInput(PuretoneTo10KHzStimulus[] inputs, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneTo10KHzStimulus[], PuretoneTo10KHzStimulus[]>(inputs, _parameters, "CalculateMicOutput", "CalcReceiverInputPuretone");
        }

        /// <summary>
        /// Same parameter instance the chains use, so changes made through it affect every later
        /// calculation.
        /// </summary>
        public TeslaModelParameters Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Runs the firmware-input to receiver-input range for the PuretoneStimulus type, using the
        /// pure-tone chain.
        /// </summary>
        public PuretoneStimulus[] CalculateFirmwareInputToReceiverInput(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone");
        }

        public Broadband100Stimulus CalculateReceiverInput(Broadband100Stimulus input)
        {
            // Params have already been set just need to call the method - making it public to allow setting of an Injected FBI Gain for 5700 Instruments
            return _broadbandModel.ExecutePart<Broadband100Stimulus, Broadband100Stimulus>(input, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
        }

        /// <summary>
        /// Searches for the microphone output level that reproduces the given detector levels. It
        /// starts from the detector levels spread over 100 Hz bins and repeatedly shifts all bins
        /// by the difference in total power.
        /// </summary>
        public Broadband100Stimulus CalculateMicrophoneOutputLevelFromDetectorLevel(Broadband24Stimulus detectorLevels)
        {
            // From SharedFittingFunctions.MicLevelFromDetectorLevelAccelerated
            Broadband100Stimulus micOutputLevel = detectorLevels.ToBroadband100(true); // preserving IEC4117 behavior
            // Firmware-input stage offset for a default stimulus; it is removed from the starting
            // estimate.
            Broadband100Stimulus basePowerAdjust = _broadbandModel.ExecutePart<Broadband100Stimulus, ElectricalFirmwareModel_Tesla.ModelOperand>(new Broadband100Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            micOutputLevel = micOutputLevel - basePowerAdjust;

            // Total power of the target levels: each dB value is turned into power, and the powers
            // are summed. Two channels at 60 dB give 2e6.
            float powerSum = VectorMath.Pow(10f, detectorLevels * 0.1f).Sum();

            // Back to dB: 2e6 gives about 63.01. The 1E-10 keeps Log10 finite when every level is
            // very low.
            powerSum = (float)(10.0 * Math.Log10(powerSum + 1E-10f));
            float delta = float.MaxValue;

            uint count = 0;
            // The loop runs at most 10 passes and continues only while delta exceeds 0.01, so any
            // delta of 0.01 or less, including a negative one, ends it.
            while (count++ < 10 && delta > 0.01f)
            {
                Broadband24Stimulus recalcLevels = CalculateDetectorLevels(micOutputLevel);
                // Difference between the target total and the total recomputed from the current
                // estimate, in dB.
                delta = -10 * (float)Math.Log10(VectorMath.Pow(10f, recalcLevels * 0.1f).Sum() + 1E-10f) + powerSum;
                // The same dB correction is added to every bin, which keeps the spectral shape and
                // moves only the overall level.
                micOutputLevel = micOutputLevel + delta;
            }
            // Calibration adjustment is added to the converged level.
            return micOutputLevel + _parameters.CalibrationAdjustment;
        }

        /// <summary>
        /// Runs any named block range of the broadband chain. RequestedFrequencies is stored on the
        /// shared parameters and stays in effect for later calls, including null when the argument
        /// is omitted.
        /// </summary>
        public TOut2 ExecutePartBroadband<TIn2, TOut2>(TIn2 data, string startBlock, string endBlock, int memory, int[] frequencies = null)
        {
            _parameters.CurrentMemory = memory;
            _parameters.RequestedFrequencies = frequencies;
            return _broadbandModel.ExecutePart<TIn2, TOut2>(data, _parameters, startBlock, endBlock);
        }

        /// <summary>
        /// Runs any named block range of the pure-tone chain; RequestedFrequencies is left as it
        /// is.
        /// </summary>
        public TOut2 ExecutePartPuretone<TIn2, TOut2>(TIn2 data, string startBlock, string endBlock, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<TIn2, TOut2>(data, _parameters, startBlock, endBlock);
        }

        /// <summary>
        /// Estimates the per-channel OCL gain in closed form, without running the chains.
        /// </summary>
        public Broadband24Stimulus CalculateApproximateOCLGain(int memory)
        {
            _parameters.CurrentMemory = memory;
            // Sums the powers of TK3 values less 6 dB. Two channels at 66 give 10^6 each, so the
            // sum is 2e6.
            double proximitySum = _parameters.TK3.Select(tk3 => Math.Pow(10.0d, (tk3 - 6) / 10)).Sum();
            // Adds 3 dB to the summed level: 2e6 gives 63.01 + 3 = 66.01. If TK3 is empty,
            // Log10(0) gives negative infinity, and every gain becomes positive infinity.
            float mecoTotalLeveldB = (float)(3 + (10 * Math.Log10(proximitySum)));
            float[] channelWeightingdB = TeslaConstants.WBWeightedOCLThresholds;
            // Each channel's OCL threshold is shifted by its fixed weighting from
            // WBWeightedOCLThresholds.
            float[] effectiveOcl = _parameters.OCLThreshold.Select((ocl, i) => ocl + channelWeightingdB[i]).ToArray();
            Broadband24Stimulus fogShaping = _parameters.FOGShaping;
            float vcGain = _parameters.VolumeControlGain;
            // Per-channel gain is the effective OCL less the total level, the channel's FOG
            // shaping, the volume control gain and the broadband correction factor.
            IEnumerable<float> oclGaindB = effectiveOcl.Select((eOCL, i) => eOCL - mecoTotalLeveldB - fogShaping[i] - vcGain - TeslaConstants.BroadbandModelCorrectionFactor);
            Broadband24Stimulus result = new Broadband24Stimulus(oclGaindB);
            return result;
        }
    }
}
