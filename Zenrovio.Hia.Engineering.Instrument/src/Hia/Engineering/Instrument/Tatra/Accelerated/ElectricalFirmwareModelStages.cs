/*
 * String constants naming model stages. Each value equals its constant's identifier, so nameof on
 * the constant yields the same string. The constants can serve as stage keys or labels shared
 * between code that names a stage and code that looks it up.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    static public class ElectricalFirmwareModelStages
    {
        /// <summary>
        /// Broadband stages, listed as firmware input, fast log mean, OCL envelope, MEC gain, OCL
        /// channel gain, steady-state gain, firmware output and receiver input.
        /// </summary>
        public const string CalcFirmwareInputBroadband = "CalcFirmwareInputBroadband";
        public const string CalcFastLogMeanBroadband = "CalcFastLogMeanBroadband";
        public const string CalcOCLEnvelope = "CalcOCLEnvelope";
        public const string CalcMECGain = "CalcMECGain";
        public const string CalcOCLChannelGain = "CalcOCLChannelGain";
        public const string CalcSteadyStateGain = "CalcSteadyStateGain";
        public const string CalcFirmwareOutputBroadband = "CalcFirmwareOutputBroadband";
        public const string CalcReceiverInputBroadband = "CalcReceiverInputBroadband";
        /// <summary>
        /// Puretone variants exist only for firmware input, fast log mean, firmware output and
        /// receiver input.
        /// </summary>
        public const string CalcFirmwareInputPuretone = "CalcFirmwareInputPuretone";
        public const string CalcFastLogMeanPuretone = "CalcFastLogMeanPuretone";
        public const string CalcFirmwareOutputPuretone = "CalcFirmwareOutputPuretone";
        public const string CalcReceiverInputPuretone = "CalcReceiverInputPuretone";
        /// <summary>
        /// The power and four-segment MEC stages have no broadband or puretone split.
        /// </summary>
        public const string CalcFirmwareInputTotalPower = "CalcFirmwareInputTotalPower";
        public const string CalcFirmwareInputPower = "CalcFirmwareInputPower";
        public const string CalcFirmwareInputFourSegmentMEC = "CalcFirmwareInputFourSegmentMEC";
        public const string CalcFirmwareOutputFourSegmentMEC = "CalcFirmwareOutputFourSegmentMEC";
    }
}
