/*
 * Contract for a staged hearing-instrument model: most calculations come as a pair, a broadband
 * overload over Broadband80Stimulus and a pure-tone overload over PuretoneStimulus arrays, and
 * most take a memory number. The stage in each method name marks where in the chain the level is
 * taken, from electrical input and level detection through the digital stage to receiver input and
 * acoustic output. An EngineeringInstrument is attached through a settable property. Internal
 * interfaces let implementations run one segment of the chain between two named blocks.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    public interface IModelCalculation
    {
        Broadband80Stimulus CalculateAcousticOutput(Broadband80Stimulus input, int memory);
        PuretoneStimulus[] CalculateAcousticOutput(PuretoneStimulus[] input, int memory);

        /// <summary>
        /// Unlike the other pairs, the broadband overload takes no input stimulus, only the memory,
        /// and the pure-tone overload takes Puretone values instead of stimuli.
        /// </summary>
        Broadband80Stimulus CalculateDigitalStageOutputLevel(int memory);
        PuretoneStimulus[] CalculateDigitalStageOutputLevel(Puretone[] tone, int memory);


        Broadband80Stimulus CalculateInputStageLevel(Broadband80Stimulus input, int memory);
        PuretoneStimulus[] CalculateInputStageLevel(PuretoneStimulus[] input, int memory);


        Broadband80Stimulus CalculateOutputStageLevel(Broadband80Stimulus input, int memory);
        PuretoneStimulus[] CalculateOutputStageLevel(PuretoneStimulus[] input, int memory);


        /// <summary>
        /// Level-detect results come back as Broadband16Stimulus even when the input is
        /// Broadband80Stimulus.
        /// </summary>
        Broadband16Stimulus CalculateInputToLevelDetect(Broadband80Stimulus input, int memory);
        PuretoneStimulus[] CalculateInputToLevelDetect(PuretoneStimulus[] input, int memory);
        float CalculateInputToLevelDetectForChannel(Broadband16 channel, int memory);

       
        Broadband80Stimulus CalculateElectricalInputLevel(Broadband80Stimulus input, int memory);
        PuretoneStimulus[] CalculateElectricalInputLevel(PuretoneStimulus[] input, int memory);

        PuretoneStimulus[] CalculateDigitalStageGainForSpeechAcousticTranslation(PuretoneStimulus[] input, int memory);

        Broadband16Stimulus CalculateFirmwareInputToDetectorLevel(Broadband80Stimulus input, int memory);
        PuretoneStimulus[] CalculateFirmwareInputToDetectorLevel(PuretoneStimulus[] input, int memory);


        Broadband80Stimulus CalculateFirmwareInputToHearingInstrumentOutputLevel(Broadband80Stimulus input, int memory);
        PuretoneStimulus[] CalculateFirmwareInputToHearingInstrumentOutputLevel(PuretoneStimulus[] input, int memory);


        Broadband80Stimulus CalculateElectricalGain(Broadband80Stimulus input, int memory);
        PuretoneStimulus[] CalculateElectricalGain(PuretoneStimulus[] input, int memory);

        Broadband80Stimulus CalculateMicrophonePlusElectricalInputGain(Broadband80Stimulus input, int memory);
        Broadband80Stimulus CalculateElectricalInputToLevelDetectGainForSpeechAcousticTranslation
            (Broadband80Stimulus input, int memory);

        PuretoneStimulus[] CalculateMicrophoneInputToReceiverInput(PuretoneStimulus[] inputs, int memory  );

        Broadband80Stimulus CalculateFirmwareInputToReceiverInput(Broadband80Stimulus input, int memory);
        PuretoneStimulus[] CalculateFirmwareInputToReceiverInput(PuretoneStimulus[] input, int memory);

        /// <summary>
        /// Takes Broadband16Stimulus detector levels and gain and returns both microphone output
        /// and receiver input as Broadband80Stimulus values through out parameters.
        /// </summary>
        void CalculateMicrophoneOutputAndReceiverInput(Broadband16Stimulus detectorLevels, Broadband16Stimulus gain,
            int memory, out Broadband80Stimulus micOutput, out Broadband80Stimulus receiverInput);

        float CalculateFullAnalogWithoutSaturationConsideration(Puretone frequency, int memory);

        /// <summary>
        /// Depends only on the channel; unlike most methods here it takes no memory argument.
        /// </summary>
        float CalculateHiOutputLevelMinOclThreshold_dBSPL(Broadband16 channel);

        float CalculateGainAtCompressionThresholdAcousticToDigitalDifference(Broadband16 channel);

        EngineeringInstrument Instrument { get; set; }
    }

    internal interface IModelCalculationInternal
    {
        /// <summary>
        /// Runs the chain from startBlock to endBlock for one memory, with frequencies optional and
        /// null by default; because TOut2 appears only in the return type, callers must give both
        /// type arguments explicitly.
        /// </summary>
        TOut2 ExecutePartBroadband<TIn2, TOut2>(TIn2 data, string startBlock, string endBlock, int memory, 
            int[] frequencies = null);
        TOut2 ExecutePartPuretone<TIn2, TOut2>(TIn2 data, string startBlock, string endBlock, int memory);
    }

    /// <summary>
    /// The out modifier makes TParams covariant, so an implementation over a derived parameter type
    /// can stand where a base parameter type is expected.
    /// </summary>
    internal interface IModelCalculationInternal<out TParams> : IModelCalculationInternal
    {
        TParams Parameters { get; }
    }
}
