
/*
 * Tesla-model level and gain calculations for the EngineeringInstrument held in Instrument. Nearly
 * every method takes a memory number and comes as two overloads: one on Broadband100Stimulus and
 * one on PuretoneTo10KHzStimulus[]. Signal-path levels come back as Broadband100Stimulus. Results
 * aimed at the level detector shrink to Broadband24Stimulus, or to a single float for one channel.
 * A few members have only a broadband form, only a puretone form, or no memory argument.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    public interface ITeslaModelCalculation
    {
        /// <summary>
        /// Settable, so callers can point the same calculator at another instrument.
        /// </summary>
        EngineeringInstrument Instrument{ get; set; }
        Broadband100Stimulus CalculateAcousticOutput(Broadband100Stimulus input, int memory);
        PuretoneTo10KHzStimulus[] CalculateAcousticOutput(PuretoneTo10KHzStimulus[] input, int memory);
        /// <summary>
        /// The broadband form takes no input stimulus, only memory. The puretone form takes tone
        /// identifiers rather than measured values.
        /// </summary>
        Broadband100Stimulus CalculateDigitalStageOutputLevel(int memory);
        PuretoneTo10KHzStimulus[] CalculateDigitalStageOutputLevel(PuretoneTo10KHz[] tone, int memory);
        Broadband100Stimulus CalculateInputStageLevel(Broadband100Stimulus input, int memory);
        PuretoneTo10KHzStimulus[] CalculateInputStageLevel(PuretoneTo10KHzStimulus[] input, int memory);
        Broadband100Stimulus CalculateOutputStageLevel(Broadband100Stimulus input, int memory);
        PuretoneTo10KHzStimulus[] CalculateOutputStageLevel(PuretoneTo10KHzStimulus[] input, int memory);
        /// <summary>
        /// Input is Broadband100Stimulus but output is Broadband24Stimulus. The puretone overload
        /// keeps the PuretoneTo10KHzStimulus[] shape on both sides.
        /// </summary>
        Broadband24Stimulus CalculateInputToLevelDetect(Broadband100Stimulus input, int memory);
        PuretoneTo10KHzStimulus[] CalculateInputToLevelDetect(PuretoneTo10KHzStimulus[] input, int memory);
        /// <summary>
        /// Single-channel forms that return a bare float. One overload is keyed by Broadband24 and
        /// one by Broadband16To10KHz.
        /// </summary>
        float CalculateInputToLevelDetectForChannel(Broadband24 channel, int memory);
        float CalculateInputToLevelDetectForChannel(Broadband16To10KHz channel, int memory);
        Broadband100Stimulus CalculateElectricalInputLevel(Broadband100Stimulus input, int memory);
        PuretoneTo10KHzStimulus[] CalculateElectricalInputLevel(PuretoneTo10KHzStimulus[] input, int memory);
        /// <summary>
        /// This calculation has only a puretone overload.
        /// </summary>
        PuretoneTo10KHzStimulus[] CalculateDigitalStageGainForSpeechAcousticTranslation(PuretoneTo10KHzStimulus[] input, int memory);
        /// <summary>
        /// Same input-to-output narrowing as CalculateInputToLevelDetect: Broadband100Stimulus in,
        /// Broadband24Stimulus out.
        /// </summary>
        Broadband24Stimulus CalculateFirmwareInputToDetectorLevel(Broadband100Stimulus input, int memory);
        PuretoneTo10KHzStimulus[] CalculateFirmwareInputToDetectorLevel(PuretoneTo10KHzStimulus[] input, int memory);
        Broadband100Stimulus CalculateFirmwareInputToHearingInstrumentOutputLevel(Broadband100Stimulus input, int memory);
        PuretoneTo10KHzStimulus[] CalculateFirmwareInputToHearingInstrumentOutputLevel(PuretoneTo10KHzStimulus[] input, int memory);
        Broadband100Stimulus CalculateElectricalGain(Broadband100Stimulus input, int memory);
        PuretoneTo10KHzStimulus[] CalculateElectricalGain(PuretoneTo10KHzStimulus[] input, int memory);
        /// <summary>
        /// This one and the next have only a broadband overload.
        /// </summary>
        Broadband100Stimulus CalculateMicrophonePlusElectricalInputGain(Broadband100Stimulus input, int memory);
        Broadband100Stimulus CalculateElectricalInputToLevelDetectGainForSpeechAcousticTranslation(Broadband100Stimulus input, int memory);
        Broadband100Stimulus CalculateFirmwareInputToReceiverInput(Broadband100Stimulus input, int memory);
        PuretoneTo10KHzStimulus[] CalculateFirmwareInputToReceiverInput(PuretoneTo10KHzStimulus[] input, int memory);
        /// <summary>
        /// Both inputs are Broadband24Stimulus, and two Broadband100Stimulus results come back
        /// through out parameters. An implementation must assign both before it returns.
        /// </summary>
        void CalculateMicrophoneOutputAndReceiverInput(Broadband24Stimulus detectorLevels, Broadband24Stimulus gain, int memory, out Broadband100Stimulus micOutput, out Broadband100Stimulus receiverInput);
        float CalculateFullAnalogWithoutSaturationConsideration(PuretoneTo10KHz frequency, int memory);
        /// <summary>
        /// Unlike most members, this one and the next take only a channel and no memory.
        /// </summary>
        float CalculateHiOutputLevelMinOclThreshold_dBSPL(Broadband24 channel);
        float CalculateGainAtCompressionThresholdAcousticToDigitalDifference(Broadband24 channel);
        PuretoneTo10KHzStimulus[] CalculateMicrophoneInputToReceiverInput(PuretoneTo10KHzStimulus[] inputs, int memory);
        /// <summary>
        /// Takes only memory and yields a Broadband24Stimulus.
        /// </summary>
        Broadband24Stimulus CalculateApproximateOCLGain(int memory);
    }
}
