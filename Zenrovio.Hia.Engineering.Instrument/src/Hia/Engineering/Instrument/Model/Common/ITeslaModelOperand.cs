/*
 * Tesla counterpart of IModelOperand. Broadband firmware values are Broadband100Stimulus and
 * detector-side values are Broadband24Stimulus. It drops the Finer and OCL envelope members and
 * adds a TotalInputLevel scalar.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    internal interface ITeslaModelOperand
    {
        Broadband100Stimulus FirmwareInput { get; set; }
        Broadband100Stimulus FirmwareInputPower { get; set; }
        Broadband24Stimulus FastLogMean { get; set; }
        Broadband24Stimulus MECGaindB { get; set; }
        Broadband24Stimulus OCLChannelGain { get; set; }
        Broadband24Stimulus SteadyStateGainPower { get; set; }
        Broadband24Stimulus SteadyStateGain { get; set; }

        /// <summary>
        /// A single float, with no counterpart in IModelOperand.
        /// </summary>
        float TotalInputLevel { get; set; }

        PuretoneTo10KHzStimulus[] PuretoneFirmwareInput { get; set; }
        PuretoneTo10KHzStimulus[] PuretoneFirmwareInputPower { get; set; }

        /// <summary>
        /// Puretone stages after firmware input are float[,] tables, as in IModelOperand.
        /// </summary>
        float[,] PuretoneFastLogMean { get; set; }
        float[,] PuretoneMECGain { get; set; }
        float[,] PuretoneOCLChanneGain { get; set; }
        float[,] PuretoneSteadyStateGain { get; set; }
        float[,] PuretoneSteadyStateGainPower { get; set; }
    }
}
