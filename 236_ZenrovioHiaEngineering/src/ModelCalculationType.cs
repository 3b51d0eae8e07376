using System.Reflection;
namespace Zenrovio.Hia.Engineering
{
    [Obfuscation(Exclude = true)]
    public enum ModelCalculationType
    {
        dBFullAnalog,
        dBFullAnalogForFrequency,
        dBFullAnalogForChannel,
        AcousticOutput,
        InputToLevelDetect,
        InputToLevelDetectForChannel,
        DigitalOutputToSystemOutput,
        AnalysisFilterbankOutputGain,
        AnalysisFilterbankOutputChannelLevel,
        DigitalStageGain,
        MaximumDigitalGainEffect,
        InputStageGain,
        OutputStageGain,
        OutputSaturationGain,
        OutputStageGainFromdBSPL,
        GetMaxCompressionGain,
        GetCompressionGainWithVC,
        FullAnalogWithoutSaturationConsideration,
        FullAnalogWithoutSaturationConsiderationAndWithoutAcousticPlumbingOffsets,
        FullAnalogWithoutSaturationConsiderationForChannel,
        ElectricalGain,
        MaxChannelDigitalToOutputGain,
        DigitalStageOutputLevel,
        DigitalStageOutputLevelWithoutAcousticPlumbingOffsets,
        HiOutputLevelMinOclThreshold_dBSPL,
        GainAtCompressionThresholdAcousticToDigitalDifference,
        InputStageLevel,
        OutputStageLevel,
        ElectricalInputLevel,
        ReceiverOutputLevelFromDetectorLevel,
        MicrophonePlusElectricalInputGain,
        MicrophoneOutputAndReceiverInput,
        ElectricalInputToLevelDetectGainForSpeechAcousticTranslation,
        DigitalStageGainForSpeechAcousticTranslation,
        FirmwareInputToDetectorLevel,
        FirmwareInputToHearingInstrumentOutputLevel,
        InputToLevelDetectForWOLAChannel,
        ApproximatedOCLGain
    }
}
