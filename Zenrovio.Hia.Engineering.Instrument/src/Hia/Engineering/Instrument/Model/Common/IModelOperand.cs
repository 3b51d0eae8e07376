/*
 * The properties a model pass reads and writes between its stages. Broadband firmware-input values
 * are Broadband80Stimulus, and the later stage values are Broadband16Stimulus. Each has a puretone
 * counterpart: a stimulus array for firmware input, and a float[,] table from the fast log mean
 * onward.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    /// <summary>
    /// Internal, so only code in this assembly can implement or use it.
    /// </summary>
    internal interface IModelOperand
    {
        Broadband80Stimulus FirmwareInput { get; set; }
        Broadband80Stimulus FirmwareInputPower { get; set; }
        /// <summary>
        /// The Finer variants sit beside their plain forms, so an implementer must set both.
        /// </summary>
        Broadband80Stimulus FirmwareInputPowerFiner { get; set; }
        Broadband16Stimulus FastLogMean { get; set; }
        Broadband16Stimulus FastLogMeanFiner { get; set; }
        Broadband16Stimulus OCLEnvelopeLeveldB { get; set; }
        Broadband16Stimulus MECGaindB { get; set; }
        Broadband16Stimulus OCLChannelGain { get; set; }
        Broadband16Stimulus SteadyStateGainPower { get; set; }
        Broadband16Stimulus SteadyStateGain { get; set; }

        /// <summary>
        /// One stimulus per tone here, unlike the float[,] tables below. The shown code does not
        /// fix which dimension of those tables is the tone.
        /// </summary>
        PuretoneStimulus[] PuretoneFirmwareInput { get; set; }
        PuretoneStimulus[] PuretoneFirmwareInputPower { get; set; }
        PuretoneStimulus[] PuretoneFirmwareInputPowerFiner { get; set; }

        float[,] PuretoneFastLogMean { get; set; }
        float[,] PuretoneFastLogMeanFiner { get; set; }
        float[,] PuretoneOCLEnvelopeLeveldB { get; set; }
        float[,] PuretoneMECGain { get; set; }
        float[,] PuretoneOCLChanneGain { get; set; }
        float[,] PuretoneSteadyStateGain { get; set; }
        float[,] PuretoneSteadyStateGainPower { get; set; }
    }
}
